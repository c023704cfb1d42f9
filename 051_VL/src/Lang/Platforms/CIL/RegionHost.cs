/*
 * Adapts a node plugin to the symbol interfaces the language uses for node definitions. Pins come
 * from the plugin's input and output descriptions and are cached on first access, and type
 * parameters are gathered from the pin types. Region members forward to the plugin only when it is
 * also a region plugin, otherwise they fall back to dummies, false or none. Compiling, expanding,
 * delegating and per-node messages are forwarded only when the plugin implements the matching
 * optional interface; otherwise they add nothing, return empty results or return the host itself.
 */
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;
using Microsoft.Cci;

using VL.Model;
using VL.Lang.Symbols;
using VL.Core.Symbols;
using static VL.Lang.Symbols.PatchAndDataflowHelpers;
using static VL.Lang.Symbols.ReferenceSymbolHelpers;

namespace VL.Lang.Platforms.CIL
{
    class RegionHost : INodeDefinitionSymbol, IExpandingNodeDefinition, IDelegatingNodeDefinition, INodeDefinitionSymbolWithMessages, IPluginHost
    {        
        protected readonly ModuleSymbolSource FSymbolSource;
        private readonly INodePlugin FPlugin;
        private readonly IRegionPlugin FRegionPlugin;
        /// <summary>
        /// These three arrays are filled lazily through CacheNoLock by the virtual Get methods, so
        /// subclasses change pins or type parameters by overriding those methods.
        /// </summary>
        private ImmutableArray<IPinDefinitionSymbol> FInputs;
        private ImmutableArray<IPinDefinitionSymbol> FOutputs;
        private ImmutableArray<ITypeParameterSymbol> FTypeParameters;
        private NameAndVersion FName;
        private SymbolSmell FSmell;
        private IPatch FPatchDescription;

        public RegionHost(ModuleSymbolSource symbolSource, INodePlugin plugin)
        {
            FSymbolSource = symbolSource;
            FPlugin = plugin;
            FRegionPlugin = plugin as IRegionPlugin;
            // The plugin name is split into a name with version and a smell. Smell later adds the
            // smell of the parent category to this one.
            NameVersionAndSmell.Split(FPlugin.Name, out FName, out FSmell);
        }

        public virtual IPatchSymbol Body => Dummy.PatchSymbol;
        public virtual IPatch RawBody => null;
        public INodePlugin NodePlugin => FPlugin;

        public IEnumerable<ElementKind> ApplicationKinds
        {
            get
            {
                // A region plugin decides the application kinds entirely by itself.
                if (FRegionPlugin != null)
                {
                    foreach (var kind in FRegionPlugin.ApplicationKinds)
                        yield return kind;
                }
                else
                {
                    // At least provide a node kind application
                    yield return ElementKind.ProcessNode;
                    if (RegionStateType.IsNotDummy())
                    {
                        yield return ElementKind.ProcessStatefulRegion;
                    }
                    else if (Inputs.Any(p => p.Type.IsDelegate()))
                    {
                        // An input of delegate type lets the node also be applied as a region.
                        yield return ElementKind.ProcessRegion;
                    }
                }
            }
        }
        public IConcreteTypeSymbol ContainingType => null;
        public CategoryAndSmell DefaultCategoryForNodes => Category.GetCategoryAndSmell(Name, ParentCategory);
        public IReadOnlyCollection<IDefinitionSymbol> DirectlyReferencedDefinitions => Array.Empty<IDefinitionSymbol>();
        public DocSymbols DocSymbols => null;
        public IElement Element => null;
        public bool HiddenForGUI => false;
        public ImmutableArray<IPinDefinitionSymbol> Inputs => FInputs.CacheNoLock(GetInputs);
        public ImmutableArray<IPinDefinitionSymbol> Outputs => FOutputs.CacheNoLock(GetOutputs);
        public bool IsAdaptiveLeave => false;
        public bool IsBoundToType => false;
        public bool IsGeneric => TypeParameters.Any();
        public bool IsPatched => false;
        /// <summary>
        /// Any error message from the plugin marks the definition as unused.
        /// </summary>
        public bool IsUnused => this.Messages.Any(m => m.Severity == MessageSeverity.Error);
        public virtual bool IsAtomic => FRegionPlugin?.IsAtomic ?? false;
        public virtual bool IsPlaceholder => (FPlugin as IExpandingPlugin)?.IsPlaceholder ?? false;
        public bool IsRecursive => false;
        public bool IsForeign => true;
        public bool RegionIsSynchronous => FRegionPlugin?.IsSynchronous ?? false;
        public bool RegionExecutesOnlyOnce => FRegionPlugin?.ExecutesOnlyOnce ?? false;
        public ElementKind Kind => FPlugin.Kind;
        public IEnumerable<Message> Messages => FPlugin.Messages;
        public NameAndVersion Name => FName;
        /// <summary>
        /// The two smells are combined with a bitwise or, so a smell set on the category applies to
        /// every node in it.
        /// </summary>
        public SymbolSmell Smell => FSmell | ParentCategory.Smell;
        public INodeDefinition Node => null;
        public IReadOnlyList<INodeDefinitionSymbol> NodeParameters => Array.Empty<INodeDefinitionSymbol>();
        public ISymbol Parent => null;
        public CategoryAndSmell ParentCategory => Category.GetCategoryAndSmellForFullName(FPlugin.Category);
        public IPlatformTypes PlatformTypes => FSymbolSource.Importer.PlatformTypes;
        public ITypeParameterSymbol RegionStateType => FRegionPlugin?.RegionStateType ?? Dummy.TypeParameterSymbol;
        public bool ShowCategory => FPlugin.ShowCategory;
        /// <summary>
        /// Plugins that are not region plugins get the dummy patch, which InnerPatches then returns
        /// as its single entry.
        /// </summary>
        public IPatch PatchDescription => FPatchDescription.CacheNoLock(() => FRegionPlugin?.PatchDescription ?? Dummy.Patch);
        public ControlPointKind SupportedBorderControlPoints => FRegionPlugin?.SupportedBorderControlPoints ?? ControlPointKind.None;
        public ISymbolSource SymbolSource => FSymbolSource;

        public virtual IEnumerable<IPatch> InnerPatches => new[] { PatchDescription };
        public IReadOnlyList<ITypeSymbol> TypeArguments => Array.Empty<ITypeSymbol>();
        public IReadOnlyList<ITypeParameterSymbol> TypeParameters => FTypeParameters.CacheNoLock(GetTypeParameters);
        public string Summary => FPlugin.Summary;
        public string Remarks => FPlugin.Remarks;
        public ImmutableArray<string> Tags => FPlugin.Tags;
        public INodeDefinitionSymbol CurrentDefinition => this;
        uint ISymbol.TracingId => 0;
        string INamedSymbol.Name => Name;

        /// <summary>
        /// Only emitting plugins add statements; for any other plugin the list is left unchanged.
        /// </summary>
        public void Compile(IPatchCompiler compiler, IPatchSymbol patch, INodeSymbol node, List<IStatement> statements)
        {
            var compilingPlugin = FPlugin as IEmittingPlugin;
            compilingPlugin?.Emit(compiler, patch, node, statements);
        }

        protected virtual IEnumerable<IPinDefinitionSymbol> GetInputs()
        {
            return GetInputsFromPlugin();
        }

        protected virtual IEnumerable<IPinDefinitionSymbol> GetOutputs()
        {
            return GetOutputsFromPlugin();
        }

        protected virtual IEnumerable<ITypeParameterSymbol> GetTypeParameters()
        {
            // Uses a set, so a type variable that appears on several pins is listed once; the
            // order of the result is not specified.
            var res = new HashSet<ITypeParameterSymbol>();
            foreach (var p in GetPins(this))
            {
                p.Type.GetAllTypeVars(res: res);
            }
            return res;
        }

        IEnumerable<IPinDefinitionSymbol> GetInputsFromPlugin()
        {
            foreach (var input in FPlugin.Inputs)
            {
                // Each pin is marked foreign and takes its kind, name, type and visibility from
                // the plugin's description.
                var pin = new Mutable.PinDefinitionSymbol(this, input.Kind, input.Name, input.Type) { Visibility = input.Visibility, IsForeign = true };
                // Only a non-null default becomes a compile-time value; otherwise the pin's value
                // is left unset.
                if (input.DefaultValue != null)
                {
                    pin.Value = new Mutable.CompileTimeValueSymbol(this, input.Type, input.DefaultValue);
                }
                yield return pin;
            }
        }

        IEnumerable<IPinDefinitionSymbol> GetOutputsFromPlugin()
        {
            foreach (var output in FPlugin.Outputs)
            {
                yield return new Mutable.PinDefinitionSymbol(this, output.Kind, output.Name, output.Type) { Visibility = output.Visibility, IsForeign = true };
            }
        }

        #region INodeDefinitionSymbol

        public T Dispatch<T>(ISymbolVisitor<T> visitor)
        {
            return visitor.Visit(this);
        }

        public ITypeSymbol GetControlPointType(IBorderControlPointSymbol cp, ITypeSymbol innerType)
        {
            // A missing region plugin, or a null answer from it, gives the dummy type.
            return FRegionPlugin?.GetControlPointType(cp, innerType) ?? Dummy.TypeSymbol;
        }

        #endregion


        #region IExpandingNodeDefinition & IDelegatingNodeDefinition

        public INodeDefinitionSymbol Instantiate(INodePlugin plugin)
        {
            // Plain node plugins are wrapped as well; region members fall back to defaults.
            return new RegionHost(FSymbolSource, plugin);
        }
        
        /// <summary>
        /// Plugins that do not expand give no elements. ProcessHost overrides this with its own
        /// expansion.
        /// </summary>
        public virtual IEnumerable<IElement> Expand(IScope scope, IPatch patch, INode node, Wiring wiring)
        {
            var expandingPlugin = FPlugin as IExpandingPlugin;
            if (expandingPlugin != null)
                return expandingPlugin.Expand(this, scope, patch, node, wiring);
            return Enumerable.Empty<IElement>();
        }

        public INodeDefinitionSymbol DelegateTo(IScope scope, INode node, INodeDefinitionSymbol expandingNodeDefinition)
        {
            if (FPlugin is IDelegatesToOtherPlugin delegatesPlugin)
            {
                // The delegated plugin may be a region or a plain node plugin. Returning the
                // same instance means no delegation happened, so the check falls through to the
                // other delegation kind and then to this host.
                var newPlugin = (INodePlugin)delegatesPlugin.DelegateTo(this, scope, node, expandingNodeDefinition);
                if (!ReferenceEquals(newPlugin, delegatesPlugin))
                {
                    // The delegated plugin is wrapped in a new host. The cast above throws if the
                    // returned object is not a node plugin.
                    return new RegionHost(FSymbolSource, newPlugin);
                }
            }

            if (FPlugin is IDelegatesToNodeDefinition delegates)
            {
                // This result is returned as it is, with no further fallback.
                return delegates.DelegateTo(this, scope, node);
            }

            // Without any delegation, the host itself stays the definition.
            return this;
        }
        #endregion


        #region INodeDefinitionSymbolWithMessages
        /// <summary>
        /// Per-node messages come only from plugins that report them. They are separate from
        /// Messages, which hold the plugin's own messages.
        /// </summary>
        public IEnumerable<Message> GetMessagesFor(INodeSymbol node)
        {
            var messagesPlugin = FPlugin as IPluginWithMessages;
            if (messagesPlugin != null)
                return messagesPlugin.GetMessages(node);
            return Enumerable.Empty<Message>();
        }
        #endregion
    }
}
