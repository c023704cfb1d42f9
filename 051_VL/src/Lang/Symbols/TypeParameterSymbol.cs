/*
 * Defines a type-parameter symbol carrying variance and constraint flags. Each public setter calls
 * ThrowIfFrozen before writing, and Copy goes through those setters. The internal ...ByCompiler
 * methods write backing fields directly and skip that check. SaveSetup snapshots IsUnused and
 * three constraint flags, and RestoreSetup writes them back only if a snapshot exists. Variance,
 * IsExplicit, MustBeUnmanaged and TypeConstraints are not part of the snapshot.
 */
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;
using VL.Core;
using VL.Model;
using VL.Lang.Symbols.Mutable;

namespace VL.Lang.Symbols
{
    public class TypeParameterSymbol : DefinitionSymbol, ITypeParameterSymbol
    {
        global::VL.Lang.Symbols.SpecialType global::VL.Lang.Symbols.ITypeSymbol.SpecialType => global::VL.Lang.Symbols.ITypeSymbolDefaults.SpecialType(this);

        /// <summary>
        /// Type parameters always sit in the root category. Constraints start as an empty array
        /// rather than a default ImmutableArray, so code can enumerate them straight away.
        /// </summary>
        public TypeParameterSymbol(ISymbol parent, string name, bool isForeign = false)
            : base(ElementKind.TypeParameter, parent, new NameAndVersion(name), Category.Root)
        {
            IsForeign = isForeign;
            TypeConstraints = ImmutableArray<TypeConstraint>.Empty;
        }

        /// <summary>
        /// Empty here. Interfaces filters this list, so a subclass must override it for interfaces
        /// to appear.
        /// </summary>
        public virtual ImmutableArray<IConcreteTypeSymbol> DirectSuperTypes => ImmutableArray<IConcreteTypeSymbol>.Empty;

        public IEnumerable<IConcreteTypeSymbol> Interfaces => DirectSuperTypes.Where(t => t.IsInterface());

        private bool FIsCoVariant;
        public bool IsCoVariant
        {
            get => FIsCoVariant;
            set
            {
                ThrowIfFrozen();
                FIsCoVariant = value;
            }
        }

        private bool FIsContraVariant;
        public bool IsContraVariant
        {
            get => FIsContraVariant;
            set
            {
                ThrowIfFrozen();
                FIsContraVariant = value;
            }
        }

        private bool FIsExplicit;
        public bool IsExplicit
        {
            get => FIsExplicit;
            set
            {
                ThrowIfFrozen();
                FIsExplicit = value;
            }
        }


        private bool FMustBeValueType;
        public bool MustBeValueType
        {
            get => FMustBeValueType;
            set
            {
                ThrowIfFrozen();
                FMustBeValueType = value;
            }
        }

        private bool FMustBeUnmanaged;
        public bool MustBeUnmanaged
        {
            get => FMustBeUnmanaged;
            set
            {
                ThrowIfFrozen();
                FMustBeUnmanaged = value;
            }
        }

        private bool FMustBeReferenceType;
        public bool MustBeReferenceType
        {
            get => FMustBeReferenceType;
            set
            {
                ThrowIfFrozen();
                FMustBeReferenceType = value;
            }
        }

        private bool FMustHaveDefaultConstructor;
        public bool MustHaveDefaultConstructor
        {
            get => FMustHaveDefaultConstructor;
            set
            {
                ThrowIfFrozen();
                FMustHaveDefaultConstructor = value;
            }
        }

        private ImmutableArray<TypeConstraint> FTypeConstraints;
        public ImmutableArray<TypeConstraint> TypeConstraints
        {
            get => FTypeConstraints;
            set
            {
                ThrowIfFrozen();
                FTypeConstraints = value;
            }
        }

        /// <summary>
        /// Compares references. Another type-parameter symbol with the same name is not equal.
        /// </summary>
        public bool Equals(ITypeSymbol other) => this == other;

        /// <summary>
        /// Copies the base data first, then each flag and the constraint list. Every assignment
        /// passes the frozen check, so the target must still be unfrozen.
        /// </summary>
        public void Copy(ITypeParameterSymbol typeParameter)
        {
            base.Copy(typeParameter);
            IsCoVariant = typeParameter.IsCoVariant;
            IsContraVariant = typeParameter.IsContraVariant;
            IsExplicit = typeParameter.IsExplicit;
            MustBeValueType = typeParameter.MustBeValueType;
            MustBeUnmanaged = typeParameter.MustBeUnmanaged;
            MustBeReferenceType = typeParameter.MustBeReferenceType;
            TypeConstraints = typeParameter.TypeConstraints;
            MustHaveDefaultConstructor = typeParameter.MustHaveDefaultConstructor;
        }

        public override T Dispatch<T>(ISymbolVisitor<T> visitor)
        {
            return visitor.Visit((ITypeParameterSymbol)this);
        }

        internal void SetIsUnusedByCompiler(bool isUnused)
            => FIsUnused = isUnused;

        internal void ClearTypeConstraintsByCompiler()
            => FTypeConstraints = FTypeConstraints.Clear();

        /// <summary>
        /// Clears both variance flags directly, which makes the parameter invariant even on a
        /// frozen symbol.
        /// </summary>
        internal void SetInvariantByCompiler()
        {
            FIsContraVariant = false;
            FIsCoVariant = false;
        }

        internal void SaveSetup()
        {
            FSetup = new TypeParameterSetup
            {
                IsUnused = FIsUnused,
                MustBeReferenceType = FMustBeReferenceType,
                MustBeValueType = FMustBeValueType,
                MustHaveDefaultConstructor = FMustHaveDefaultConstructor,
            };
        }

        internal void RestoreSetup() 
        {
            // With no earlier SaveSetup this does nothing and leaves the current values in place.
            if (FSetup.HasValue)
            {
                FIsUnused = FSetup.Value.IsUnused;
                FMustBeReferenceType = FSetup.Value.MustBeReferenceType;
                FMustBeValueType = FSetup.Value.MustBeValueType;
                FMustHaveDefaultConstructor = FSetup.Value.MustHaveDefaultConstructor;
            }         
        }
        internal struct TypeParameterSetup
        {
            public bool IsUnused;
            public bool MustBeReferenceType;
            public bool MustBeValueType;
            public bool MustHaveDefaultConstructor;
        }

        private TypeParameterSetup? FSetup;
    }
}
