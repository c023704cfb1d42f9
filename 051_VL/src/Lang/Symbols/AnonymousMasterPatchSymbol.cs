/*
 * Represents a master patch nested below a patched compound and keeps the root patch it belongs
 * to. It has a parent node only when that compound is a patched node.
 */
using VL.Core.Utils;
using VL.Model;

namespace VL.Lang.Symbols
{
    /// <summary>
    /// A multi-step master patch.
    /// </summary>
    sealed class AnonymousMasterPatchSymbol : MasterPatchSymbol
    {
        public AnonymousMasterPatchSymbol(PatchedCompoundSymbol parent, IPatch? patch, PatchSymbol rootPatch)
            : base(rootPatch.DocSymbols, parent, patch, rootPatch)
        {
            RootPatch = rootPatch;
        }

        public PatchSymbol RootPatch { get; }

        public override PatchedNodeSymbol? ParentNode => FParent as PatchedNodeSymbol;
    }
}
