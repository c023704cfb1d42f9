/*
 * Presents a process plugin as a process definition symbol. It adds the state type and one
 * OperationHost per plugin operation to the shared node-host behaviour.
 */
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;
using VL.Lang.Symbols;
using VL.Lang.Symbols.Mutable;
using VL.Model;

namespace VL.Lang.Platforms
{
    class ProcessHost : NodePluginHost, IProcessDefinitionSymbol
    {
        readonly IProcessPlugin FPlugin;

        public ProcessHost(ISymbolSource symbolSource, IPlatformTypes platformTypes, IProcessPlugin plugin) : base(symbolSource, platformTypes, plugin)
        {
            this.FPlugin = plugin;
        }

        /// <summary>
        /// Resolves the plugin's CLR state type through PlatformTypes and casts it to a concrete
        /// type symbol.
        /// </summary>
        public IConcreteTypeSymbol StateType => (IConcreteTypeSymbol)PlatformTypes.GetTypeSymbol(FPlugin.StateType);

        /// <summary>
        /// Null when StateType is null; otherwise the state type, uninstantiated and unspecialized.
        /// </summary>
        public IConcreteTypeSymbol TargetType => StateType?.UninstantiateAndUnspecialize();

        public override IEnumerable<IPatch> GetPatchDescriptions(INode node) => Enumerable.Empty<IPatch>();

        // Structural

        ImmutableArray<IOperationDefinitionSymbol> FOperations;
        /// <summary>
        /// Built on first read, one OperationHost per plugin operation, each sharing this host's
        /// symbol source and platform types.
        /// </summary>
        public ImmutableArray<IOperationDefinitionSymbol> Operations => FOperations.IsDefault ? InterlockedHelper.Init(ref FOperations, GetOperations()) : FOperations;
        IEnumerable<IOperationDefinitionSymbol> GetOperations()
        {
            foreach (var plugin in FPlugin.Operations)
                yield return new OperationHost(this.FSymbolSource, this.PlatformTypes, plugin);
        }
    }

    
}
