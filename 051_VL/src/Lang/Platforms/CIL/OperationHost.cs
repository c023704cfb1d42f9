/*
 * Wraps one operation of a process plugin as an operation definition symbol. Pins, name and
 * messages come from RegionHost, and the operation-specific members return fixed answers: atomic,
 * never inlined, not abstract, not static and not traced.
 */
using System.Collections.Generic;
using System.Linq;
using Microsoft.Cci;

using VL.Model;
using VL.Lang.Symbols;
using VL.Core.Symbols;

namespace VL.Lang.Platforms.CIL
{
    class OperationHost : RegionHost, IOperationDefinitionSymbol
    {
        public OperationHost(ModuleSymbolSource symbolSource, INodePlugin plugin) : base(symbolSource, plugin)
        {
        }

        public IOperationDefinitionSymbol ImplementationOf => Dummy.OperationDefinitionSymbol;

        public IOperationDefinitionSymbol ForwardedOperation => Dummy.OperationDefinitionSymbol;

        public bool IsAbstract => false;

        public override bool IsAtomic => true;

        public bool IsInterfaceOperation => false;

        public bool IsStatic => false;

        public bool IsTracingEnabled => false;

        public bool NeverInline => true;

        public IEnumerable<IConcreteTypeSymbol> PrivateHelperTypes => Enumerable.Empty<IConcreteTypeSymbol>();

        /// <summary>
        /// The base class would offer PatchDescription here; overriding to empty means an operation
        /// node never gets region patches.
        /// </summary>
        public override IEnumerable<IPatch> InnerPatches => Enumerable.Empty<IPatch>();
    }
}
