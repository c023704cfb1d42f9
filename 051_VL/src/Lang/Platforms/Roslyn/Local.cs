/*
 * Pairs a name, an identifier and a VL symbol; ToString returns Identifier, so interpolating a
 * Local writes its identifier.
 */
using System.Collections.Immutable;

namespace VL.Lang.Platforms.Roslyn;

internal struct Local
{
    public string Name;
    public string Identifier;
    public VL.Lang.Symbols.INamedSymbol Symbol;

    public Local(string name, string identifier, VL.Lang.Symbols.INamedSymbol symbol)
    {
        Name = name;
        Identifier = identifier;
        Symbol = symbol;
    }

    public override string ToString()
    {
        return Identifier;
    }
}
