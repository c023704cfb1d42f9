using System.Collections.Concurrent;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.CompilerServices;
using System.Collections.Immutable;

namespace VL.Lang.Symbols;

/// <summary>
/// Dependency reads the front of Path via Peek.
/// </summary>
public record LayerEntry(ISymbolSource SymbolSource, bool IsFriend, ImmutableQueue<SymbolSourceReference> Path)
{
    /// <summary>
    /// Gets the last symbol provider path entry, which describes the depedency the symbol originates from.
    /// </summary>
    public ISymbolSource Dependency => Path.IsEmpty ? SymbolSource : Path.Peek().ReferencedSymbolSource;

    public bool IsForeign => SymbolSource.IsForeign;

    public override string ToString()
    {
        // An empty path makes Dependency the source itself, so only its identifier prints;
        // otherwise the output looks like "Dep -> Source".
        var text = Dependency != SymbolSource ? $"{Dependency.Identifier} -> {SymbolSource.Identifier}" : SymbolSource.Identifier;

        return IsFriend ? $"{text} (friend)" : text;
    }
}
