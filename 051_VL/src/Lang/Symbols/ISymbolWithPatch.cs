using VL.Lang.Symbols;
using VL.Model;

namespace VL.Lang.Symbols
{
    /// <summary>
    /// Gives access to the patch reference of a symbol.
    /// </summary>
    internal interface ISymbolWithPatch
    {
        PatchReferenceSymbol PatchReference { get; }
    }
}
