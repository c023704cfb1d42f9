namespace VL.Lang.Symbols
{
    /// <summary>
    /// Patch queries of the editor (026 CanvasView.Decision picks the sub-patch holding a picked element).
    /// </summary>
    public static class PatchSymbolExtensions
    {
        /// <summary>
        /// True if the symbol stands somewhere inside the patch (the patch is one of its parents).
        /// </summary>
        public static bool Contains(this IPatchSymbol patch, ISymbol symbol)
        {
            for (var s = symbol?.Parent; s != null; s = s.Parent)
                if (s == patch)
                    return true;
            return false;
        }
    }
}
