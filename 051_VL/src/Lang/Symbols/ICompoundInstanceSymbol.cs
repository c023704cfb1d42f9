/*
 * An internal compound symbol that also exposes an original symbol.
 */
using System.Collections.Immutable;

using VL.Core;

namespace VL.Lang.Symbols;

internal interface ICompoundInstanceSymbol : ICompoundSymbol
{
    public ISymbol OriginalSymbol { get; }
}
