/*
 * Describes one operation of a process plugin as an operation definition symbol. It reuses the
 * node host for pins and naming but is atomic, never inlined, has no patch or patch descriptions,
 * and is neither static, virtual, abstract nor an override.
 */
using System.Collections.Generic;
using System.Linq;
using VL.Lang.Symbols;
using VL.Model;

namespace VL.Lang.Platforms
{
    class OperationHost : NodePluginHost, IOperationDefinitionSymbol
    {
        readonly INodePlugin FPlugin;

        public OperationHost(ISymbolSource symbolSource, IPlatformTypes platformTypes, INodePlugin plugin) : base(symbolSource, platformTypes, plugin)
        {
            this.FPlugin = plugin;
        }

        public IOperationDefinitionSymbol ImplementationOf => Dummy.OperationDefinitionSymbol;

        public bool IsAbstract => false;

        /// <summary>
        /// Taken from the plugin, unlike the fixed flags around it.
        /// </summary>
        public bool IsDefaultFragment => FPlugin.IsDefaultFragment;

        public override bool IsAtomic => true;

        public bool IsOverride => false;

        public bool IsStatic => false;

        public bool IsTracingEnabled => false;

        public bool IsVirtual => false;

        public bool NeverInline => true;

        public IPatchSymbol GetPatch(PreCompilation compilation) => null;

        public override IEnumerable<IPatch> GetPatchDescriptions(INode node) => Enumerable.Empty<IPatch>();
    }
}
