/*
 * Represents an independent patch nested inside a patched node. It is built from the root patch's
 * document symbols and always requires a name.
 */
using VL.Model;

namespace VL.Lang.Symbols
{
    /// <summary>
    /// A multi-step indy patch.
    /// </summary>
    sealed class AnonymousIndyPatchymbol : IndyPatchSymbol
    {
        public AnonymousIndyPatchymbol(PatchedNodeSymbol parent, IPatch? patch, PatchSymbol rootPatch)
            : base(rootPatch.DocSymbols, parent, patch, rootPatch)
        {
        }

        /// <summary>
        /// The `as` cast gives null when the stored parent is not a patched node; the
        /// null-forgiving operator only silences the compiler warning.
        /// </summary>
        public new PatchedNodeSymbol Parent => (FParent as PatchedNodeSymbol)!;

        public override PatchedNodeSymbol ParentNode => Parent;

        public override bool IsNameRequired => true;
    }
}
