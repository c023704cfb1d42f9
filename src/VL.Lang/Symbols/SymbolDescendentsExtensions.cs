using System.Collections.Generic;

namespace VL.Lang.Symbols
{
    public static class SymbolDescendentsExtensions
    {
        /// <summary>
        /// The symbol and every symbol below it, as built by the given compilation (the one the symbol is part of;
        /// DynamicEnumMonitor walks a removed symbol of the previous compilation).
        /// </summary>
        public static IEnumerable<ISymbol> GetSelfAndDescendents(this ISymbol symbol, PreCompilation compilation)
        {
            yield return symbol;
            if (symbol is ICompoundSymbol compound)
                foreach (var d in compound.GetDescendents())
                    yield return d;
        }
    }
}
