/*
 * Gives access to a scope's symbol sources, platform, platform types, both compilations, type
 * parameters and document symbols.
 */
using System.Collections.Immutable;

using VL.Lang.Symbols;

namespace VL.Lang.Symbols
{
    public interface IScope
    {
        ISymbolSource AllSymbolsInScope { get; }
        IPlatformTypes PlatformTypes { get; }
        ISymbolSource AllSymbolsInScopePlusLocalForeign { get; }
        ISymbolSource LocalForeignSymbols { get; }
        IPlatform Platform  { get; }
        PreCompilation Compilation { get; }
        ITargetCompilation TargetCompilation { get; }
        /// <summary>
        /// Returns the symbol source for a named file, and the flag chooses whether the extended
        /// scope is used.
        /// </summary>
        ISymbolSource GetSymbolSourceForFile(string name, bool extendedScope);

        ImmutableHashSet<ITypeParameterSymbol> TypeParameters { get; }
        DocSymbols DocumentSymbols { get; }
    }
}
