namespace VL.Lang.Symbols
{
    /// <summary>
    /// ISymbol.DocSymbols, read on any symbol (PatchInstanceSymbol reads it on the patch it instantiates): the symbols of the
    /// document the symbol stands in — its own where it has them, else its parent's; null for none.
    /// </summary>
    public static class SymbolDocSymbolsExtensions
    {
        extension(ISymbol symbol)
        {
            public DocSymbols? DocSymbols => symbol switch
            {
                IDefinitionSymbol d => d.DocSymbols,
                PatchedSymbol p => p.DocSymbols,
                _ => symbol.Parent?.DocSymbols
            };
        }
    }
}
