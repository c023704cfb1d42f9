using System;
using System.Collections.Generic;
using VL.Lang.Symbols;

namespace VL.Model
{
    /// <summary>
    /// A symbol found in a symbol source, with the source through which it was found. The symbol
    /// is made on first read. The default value stands for "nothing found" (IsDefault).
    /// </summary>
    public readonly struct Found<T> : IEquatable<Found<T>>
    {
        private readonly Lazy<T> lazySymbol;

        public Found(Func<T> getSymbol, ISymbolSource foundVia)
        {
            lazySymbol = new Lazy<T>(getSymbol);
            FoundVia = foundVia;
        }

        public T Symbol => lazySymbol is null ? default : lazySymbol.Value;

        public ISymbolSource FoundVia { get; }

        public bool IsDefault => lazySymbol is null;

        public bool Equals(Found<T> other) => EqualityComparer<T>.Default.Equals(Symbol, other.Symbol) && Equals(FoundVia, other.FoundVia);

        public override bool Equals(object obj) => obj is Found<T> other && Equals(other);

        public override int GetHashCode() => Symbol?.GetHashCode() ?? 0;
    }

    public static class Found
    {
        public static Found<T> Create<T>(Func<T> getSymbol, ISymbolSource foundVia)
            => new Found<T>(getSymbol, foundVia);
    }
}
