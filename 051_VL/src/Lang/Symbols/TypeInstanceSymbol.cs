/*
 * Presents an original concrete type symbol as a type instance whose direct supertypes come from
 * subclasses, with interfaces filtered from them. Object equality funnels into the typed Equals,
 * which subclasses implement together with GetHashCode.
 */
using System.Collections.Generic;
using System.Linq;
using System.Collections.Immutable;
using System.ComponentModel.Design;

namespace VL.Lang.Symbols
{
    public abstract class TypeInstanceSymbol : DefinitionInstanceSymbol, ITypeSymbol
    {
        public TypeInstanceSymbol(IConcreteTypeSymbol orginalSymbol) : base(orginalSymbol)
        {
        }

        public SpecialType SpecialType => OriginalSymbol.SpecialType;

        /// <summary>
        /// Re-filtered on each enumeration, so it tracks DirectSuperTypes.
        /// </summary>
        public IEnumerable<IConcreteTypeSymbol> Interfaces => DirectSuperTypes.Where(t => t.IsInterface());

        public abstract ImmutableArray<IConcreteTypeSymbol> DirectSuperTypes { get; }

        public ITypeSymbol OriginalSymbol => FOriginalSymbol as ITypeSymbol;

        public override ISymbol Parent => null;

        public sealed override bool Equals(object obj)
        {
            // Non-ITypeSymbol arguments arrive as null.
            return Equals(obj as ITypeSymbol);
        }

        public abstract override int GetHashCode();

        public abstract bool Equals(ITypeSymbol other);
    }
}
