/*
 * Substitutes a single type parameter by a type and exposes that pair as a read-only dictionary
 * with exactly one entry, so code expecting a general type map can consume it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;

namespace VL.Lang.Symbols
{
    /// <summary>
    /// Represents a mapping from one type to another.
    /// </summary>
    public sealed class TypeMapping : IEquatable<TypeMapping>, IReadOnlyDictionary<ITypeSymbol, ITypeSymbol>
    {
        public TypeMapping(ITypeParameterSymbol substFrom, ITypeSymbol substTo)
        {
            SubstFrom = substFrom;
            SubstTo = substTo;
        }

        public ITypeParameterSymbol SubstFrom;

        public ITypeSymbol SubstTo;

        /// <summary>
        /// XOR of both parts: equal mappings hash equally, and a mapping with the two types swapped
        /// gets the same hash too.
        /// </summary>
        public override int GetHashCode() => SubstFrom.GetHashCode() ^ SubstTo.GetHashCode();

        public override bool Equals(object obj) => Equals(obj as TypeMapping);

        public bool Equals(TypeMapping other) => other != null && SubstFrom.Equals(other.SubstFrom) && SubstTo.Equals(other.SubstTo);

        public override string ToString() => string.Format("{0} will be replaced by {1}", SubstFrom, SubstTo);

        IEnumerable<ITypeSymbol> IReadOnlyDictionary<ITypeSymbol, ITypeSymbol>.Keys { get { yield return SubstFrom; } }
        IEnumerable<ITypeSymbol> IReadOnlyDictionary<ITypeSymbol, ITypeSymbol>.Values { get { yield return SubstTo; } }

        int IReadOnlyCollection<KeyValuePair<ITypeSymbol, ITypeSymbol>>.Count => 1;

        /// <summary>
        /// The key test uses ==, which on these interface types compares references, while Equals
        /// compares SubstFrom through its Equals method.
        /// </summary>
        ITypeSymbol IReadOnlyDictionary<ITypeSymbol, ITypeSymbol>.this[ITypeSymbol key] => key == SubstFrom ? SubstTo : throw new KeyNotFoundException();

        bool IReadOnlyDictionary<ITypeSymbol, ITypeSymbol>.ContainsKey(ITypeSymbol key) => key == SubstFrom;

        bool IReadOnlyDictionary<ITypeSymbol, ITypeSymbol>.TryGetValue(ITypeSymbol key, [MaybeNullWhen(false)] out ITypeSymbol value)
        {
            if (key == SubstFrom)
            {
                value = SubstTo;
                return true;
            }
            // value is null on a miss despite its non-null type, as the MaybeNullWhen(false)
            // attribute declares.
            value = null;
            return false;
        }

        IEnumerator<KeyValuePair<ITypeSymbol, ITypeSymbol>> IEnumerable<KeyValuePair<ITypeSymbol, ITypeSymbol>>.GetEnumerator()
        {
            // Both enumerators yield the same single pair, matching the Count of 1.
            yield return new KeyValuePair<ITypeSymbol, ITypeSymbol>(SubstFrom, SubstTo);
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            yield return new KeyValuePair<ITypeSymbol, ITypeSymbol>(SubstFrom, SubstTo);
        }
    }
}
