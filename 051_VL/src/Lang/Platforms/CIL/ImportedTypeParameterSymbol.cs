/*
 * Represents the generic parameters of imported types and methods as type parameter symbols. The
 * symbol that declares a parameter is looked up lazily through the importer: the type subclass
 * looks up the declaring type and the method subclass looks up the declaring operation. Parent,
 * containing type and category are all taken from that declaring symbol. Constraints are turned
 * into type constraints, skipping the System.ValueType constraint and any constraint type the
 * importer cannot map.
 */
using System.Collections.Generic;
using System.Collections.Immutable;
using Cecil = Microsoft.Cci;

using VL.Lang.Symbols;
using VL.Model;

namespace VL.Lang.Platforms.CIL
{
    abstract class ImportedTypeParameterSymbol : ImportedTypeSymbol, ITypeParameterSymbol
    {
        public new Cecil.IGenericParameter Definition => base.Definition as Cecil.IGenericParameter;

        public sealed override uint InternedKey => Definition.InternedKey;

        ImportedCategorizableSymbol FDefiningSymbol = null;
        /// <summary>
        /// Resolved on first access through the subclass's GetDefiningSymbol and then reused.
        /// </summary>
        public ImportedCategorizableSymbol DefiningSymbol => InterlockedHelper.CacheNoLock(ref FDefiningSymbol, GetDefiningSymbol);

        public override ElementKind Kind => ElementKind.TypeParameter;

        public bool IsContraVariant => Definition.Variance == Cecil.TypeParameterVariance.Contravariant;

        public bool IsCoVariant => Definition.Variance == Cecil.TypeParameterVariance.Covariant;

        public override bool IsUnused => false;

        public bool MustBeImmutable => false;

        public bool MustBeReferenceType => Definition.MustBeReferenceType;

        public bool MustBeValueType => Definition.MustBeValueType;

        /// <summary>
        /// Parent is the declaring type or operation rather than a namespace or module.
        /// </summary>
        public override ISymbol Parent => DefiningSymbol;

        public ImportedTypeParameterSymbol(Importer importer, Cecil.IGenericParameter typeParameter)
            : base(importer, typeParameter)
        {
        }

        protected abstract ImportedCategorizableSymbol GetDefiningSymbol();

        ImmutableArray<TypeConstraint> _typeConstraints;
        public ImmutableArray<TypeConstraint> TypeConstraints => InterlockedHelper.CacheNoLock(ref _typeConstraints, GetTypeConstraints);

        IEnumerable<TypeConstraint> GetTypeConstraints()
        {
            foreach (var c in Definition.Constraints)
            {
                // The value-type constraint is skipped here because the struct requirement is
                // already reported through MustBeValueType.
                if (Helpers.IsSame(c, Host.PlatformType.SystemValueType))
                {
                    continue;
                }

                var ct = Importer.GetTypeSymbol(c);
                // A constraint type the importer returns null for is dropped instead of producing
                // a constraint with no type.
                if (ct != null)
                {
                    yield return new TypeConstraint(this, ct, isNegated: false);
                }
            }
        }

        public override T Dispatch<T>(ISymbolVisitor<T> visitor)
        {
            return visitor.Visit(this);
        }
    }

    sealed class ImportedGenericTypeParameterSymbol : ImportedTypeParameterSymbol
    {
        public new Cecil.IGenericTypeParameter Definition => base.Definition as Cecil.IGenericTypeParameter;

        /// <summary>
        /// Yields null when the declaring type did not import as a concrete type symbol.
        /// </summary>
        public new ImportedConcreteTypeSymbol DefiningSymbol => base.DefiningSymbol as ImportedConcreteTypeSymbol;

        public override ImportedConcreteTypeSymbol ContainingType => DefiningSymbol;

        public ImportedGenericTypeParameterSymbol(Importer importer, Cecil.IGenericTypeParameter typeParameter)
            : base(importer, typeParameter)
        {
        }
        protected override ImportedCategorizableSymbol GetDefiningSymbol()
        {
            return Importer.GetImportedTypeSymbol(Definition.DefiningType) as ImportedCategorizableSymbol;
        }

        protected override CategoryAndSmell GetCategory()
        {
            // Falls back to the root category when no containing type is available.
            return ContainingType?.DefaultCategoryForNodes ?? CategoryAndSmell.Root;
        }
    }

    sealed class ImportedGenericMethodParameterSymbol : ImportedTypeParameterSymbol
    {
        /// <summary>
        /// The parameter belongs to the same type that contains its declaring operation.
        /// </summary>
        public override ImportedConcreteTypeSymbol ContainingType => DefiningSymbol.ContainingType;

        public new Cecil.IGenericMethodParameter Definition => base.Definition as Cecil.IGenericMethodParameter;

        public new ImportedOperationDefinitionSymbol DefiningSymbol => base.DefiningSymbol as ImportedOperationDefinitionSymbol;

        public ImportedGenericMethodParameterSymbol(Importer importer, Cecil.IGenericMethodParameter typeParameter)
            : base(importer, typeParameter)
        {
        }

        protected override ImportedCategorizableSymbol GetDefiningSymbol()
        {
            return Importer.GetImportedNodeSymbol(Definition.DefiningMethod);
        }

        protected override CategoryAndSmell GetCategory()
        {
            // Uses the default node category of the declaring operation.
            return DefiningSymbol.DefaultCategoryForNodes;
        }
    }
}
