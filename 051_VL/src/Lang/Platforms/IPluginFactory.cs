/*
 * Contracts between node plugins and the code that hosts them. A host exposes the node definition
 * currently being built. A pin is described by name, kind, type, default value, visibility and
 * fragment id. A plugin can hand a node over either to another node definition or to another
 * plugin. A factory yields the plugins it provides, given a service provider and the platform
 * types.
 */
using System;
using System.Collections.Generic;
using VL.Core;
using VL.Lang.Symbols;
using VL.Model;

namespace VL.Lang.Platforms
{
    public interface IPluginHost
    {
        INodeDefinitionSymbol CurrentDefinition { get; }
    }

    public interface IPinDescription : IInfo
    {
        string Name { get; }

        ElementKind Kind { get; }

        ITypeSymbol Type { get; }

        object DefaultValue { get; }

        PinVisibility Visibility { get; }

        string FragmentId { get; }
    }

    public interface IDelegatesToNodeDefinition : INodePlugin
    {
        INodeDefinitionSymbol DelegateTo(IPluginHost host, IScope scope, INode node);
    }

    public interface IDelegatesToOtherPlugin : INodePlugin
    {
        /// <summary>
        /// Return this same plugin instance to decline the hand-off; RegionHost only wraps a result
        /// that is a different instance.
        /// </summary>
        INodePlugin DelegateTo(IPluginHost host, IScope scope, INode node, INodeDefinitionSymbol expandingNodeDefinition);
    }

    public interface IPluginFactory
    {
        IEnumerable<INodePlugin> GetPlugins(IServiceProvider serviceProvider, IPlatformTypes platformTypes);
    }
}
