using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;
using System.Runtime.InteropServices;
using System.Runtime.Versioning;
using VL.Core;
using VL.Lang.Symbols;
using VL.Model;
using VL.Lang.Platforms.CIL.Cci;
using Microsoft.Cci;
using Microsoft.Cci.MutableCodeModel;

namespace VL.Lang.Platforms.CIL
{
    /// <summary>
    /// Plugins implementing this report diagnostics per placed node symbol, in addition to the
    /// static Messages every plugin exposes.
    /// </summary>
    public interface IPluginWithMessages : INodePlugin
    {
        IEnumerable<Message> GetMessages(INodeSymbol nodeSymbol);
    }

    /// <summary>
    /// Instead of expanding or emitting itself, the plugin names an existing node definition that
    /// the node is compiled as.
    /// </summary>
    public interface IDelegatesToNodeDefinition : INodePlugin
    {
        INodeDefinitionSymbol DelegateTo(IPluginHost host, IScope scope, INode node);
    }

    /// <summary>
    /// Resolves to another plugin, which can depend on the node definition currently being
    /// expanded.
    /// </summary>
    public interface IDelegatesToOtherPlugin : INodePlugin
    {
        INodePlugin DelegateTo(IPluginHost host, IScope scope, INode node, INodeDefinitionSymbol expandingNodeDefinition);
    }

    /// <summary>
    /// Gives plugins access to the definition being compiled and a way to turn a plugin into a
    /// definition symbol.
    /// </summary>
    public interface IPluginHost
    {
        INodeDefinitionSymbol CurrentDefinition { get; }
        INodeDefinitionSymbol Instantiate(INodePlugin plugin);
    }

    public interface IExpandingPlugin : INodePlugin
    {
        /// <summary>
        /// When true the plugin only reserves a node and its expansion is not meant as the final
        /// code.
        /// </summary>
        bool IsPlaceholder { get; }
        /// <summary>
        /// Returns model elements that replace the node inside the patch; the wiring describes how
        /// its pins connect.
        /// </summary>
        IEnumerable<IElement> Expand(IPluginHost host, IScope scope, IPatch patch, INode node, Wiring wiring);
    }

    public interface IEmittingPlugin : INodePlugin
    {
        /// <summary>
        /// Appends the node's code to the given statement list; statement order there is execution
        /// order.
        /// </summary>
        void Emit(IPatchCompiler compiler, IPatchSymbol patch, INodeSymbol node, List<IStatement> statements);
    }

    /// <summary>
    /// A region plugin is meant to parallelize an inner patch.
    /// </summary>
    public interface IRegionPlugin : INodePlugin
    {
        /// <summary>
        /// Element kinds a region may be applied to.
        /// </summary>
        IEnumerable<ElementKind> ApplicationKinds { get; }

        /// <summary>
        /// Set this to true if the region is synchronous e.g. it will wait for background threads to complete before returning from its update.
        /// </summary>
        bool IsSynchronous { get; }

        /// <summary>
        /// Set this to true if the region will execute the loop body only once e.g. background threads write to memory that will be read in the simulation loop.
        /// </summary>
        bool ExecutesOnlyOnce { get; }

        /// <summary>
        /// Set this to true if the region only passes the subsequent input states to the inner patch in case the previous has completed. Everything else should be rejected. Don't wait! This is important when chaining and nesting multiple regions.
        /// </summary>
        bool IsAtomic { get; }

        /// <summary>
        /// The control points that are supported. Use this to limit the kinds of supported output control points.
        /// </summary>
        ControlPointKind SupportedBorderControlPoints { get; }

        /// <summary>
        /// Generic parameter standing for the state the region keeps between updates.
        /// </summary>
        ITypeParameterSymbol RegionStateType { get; }

        /// <summary>
        /// Meant to get the API right. Use patchSymbol.GetControlPointType.
        /// </summary>
        ITypeSymbol GetControlPointType(IBorderControlPointSymbol cp, ITypeSymbol innerType);

        /// <summary>
        /// Exposes the API of the region.
        /// </summary>
        IPatch PatchDescription { get; }
    }

    /// <summary>
    /// A process plugin bundles a state type with the operations that act on it.
    /// </summary>
    public interface IProcessPlugin : INodePlugin
    {
        IConcreteTypeSymbol StateType { get; }
        IEnumerable<INodePlugin> Operations { get; }
    }

    public interface INodeFactory
    {
        /// <summary>
        /// The already patched definitions are passed in so the factory can take them into account
        /// for this document.
        /// </summary>
        IEnumerable<INodeDefinition> GetDefinitions(IDocument document, IEnumerable<IDefinitionSymbol> patchedDefinitions);
    }

    internal interface IImporter
    {
        ITypeSymbol GetTypeSymbol(ITypeReference typeReference);
    }

    public interface INodePlugin : ITaggedInfo
    {
        NameAndVersion Name { get; }
        string Category { get; }
        ElementKind Kind { get; }
        bool ShowCategory { get; }
        IEnumerable<IPinDescription> Inputs { get; }
        IEnumerable<IPinDescription> Outputs { get; }
        IEnumerable<Message> Messages { get; }
    }

    public interface IPinDescription
    {
        string Name { get; }
        ElementKind Kind { get; }
        ITypeSymbol Type { get; }
        object DefaultValue { get; }
        PinVisibility Visibility { get; }
    }
}

namespace VL.Lang.Platforms.CIL
{
    public interface IPatchCompiler
    {
        /// <summary>
        /// The host environment.
        /// </summary>
        HostEnvironment Host { get; }

        /// <summary>
        /// The document containing the source.
        /// </summary>
        IPrimarySourceDocument Document { get; }

        /// <summary>
        /// In case we are within a node, this returns the inner node context.
        /// </summary>
        IExpression NodeContext { get; }

        /// <summary>
        /// The method that must be called to assert that state will be reinitialized on the next frame. This only needs to be called when contructing stateful values.
        /// </summary>
        IMethodDefinition NewIdentityMethod { get; }

        /// <summary>
        /// The instance of the type whose fields we're compiling.
        /// </summary>
        IExpression Instance { get; }

        /// <summary>
        /// The current block we're constructing statements within.
        /// </summary>
        BlockStatement CurrentBlock { get; }

        /// <summary>
        /// Global setting to switch to an alternative emit strategy. Now this is directly writing values on the shared state. The expected result should be the same.
        /// </summary>
        bool CollectValuesOnStack { get; }

        /// <summary>
        /// Maps compiler symbols and CLR types to CCI references for use in emitted code.
        /// </summary>
        ITypeReference GetType(ITypeSymbol typeSymbol);
        ITypeReference GetType(Type clrType);
        ITypeReference GetReturnType(IPatchSymbol patch);
        IFieldReference GetField(IFieldDefinitionSymbol fieldSymbol);

        /// <summary>
        /// Compiles a patch symbol by emitting code for nodes it contains.
        /// </summary>
        /// <param name="patch">The patch symbol to compile</param>
        /// <param name="statements">The final list of IL code for a collection of nodes.</param>
        /// <param name="state">Typically, the this state hook.</param>
        IBlockStatement Compile(IPatchSymbol patch, List<IStatement> statements, IExpression state);

        /// <summary>
        /// Each BeginScope must be matched by an EndScope; bindings and locals made in between
        /// belong to that scope.
        /// </summary>
        void BeginScope();
        void EndScope();

        ILocalDefinition CreateLocal(string name, ITypeReference type);

        /// <summary>
        /// Bind associates a symbol with the expression that yields its value; GetExpression later
        /// looks it up.
        /// </summary>
        IExpression GetExpression(object symbol);
        void Bind(object symbol, IExpression expression);

        IExpression Default(ITypeSymbol type);
        IExpression Default(ITypeReference type);
        IExpression Constant(ICompileTimeValueSymbol value);

        /// <summary>
        /// Arguments are keyed by pin definition, so each pin gets at most one expression.
        /// </summary>
        IExpression Call(IOperationDefinitionSymbol operation, IReadOnlyDictionary<IPinDefinitionSymbol, IExpression> arguments);
    }
}
