/*
 * Master patch whose parent is a patched type forward. It is created with no root patch and has no
 * parent node.
 */
using VL.Model;

namespace VL.Lang.Symbols
{
    /// <summary>
    /// The master patch of a type forward.
    /// </summary>
    internal sealed class TypeForwardMasterPatchSymbol : MasterPatchSymbol
    {
        public TypeForwardMasterPatchSymbol(
            DocSymbols document,
            PatchedTypeForwardSymbol forward,
            INodeDefinition definition,
            IPatch patch)
            : base(document, forward, patch, null)
        {
        }

        public new PatchedTypeForwardSymbol Parent => (FParent as PatchedTypeForwardSymbol)!;

        public override PatchedNodeSymbol? ParentNode => null;
    }
}
