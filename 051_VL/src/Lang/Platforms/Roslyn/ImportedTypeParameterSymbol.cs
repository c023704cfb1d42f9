/*
 * Wraps a Roslyn type parameter of a generic method or type as a VL type parameter. Variance and
 * the special constraints are read directly from Roslyn. The listed constraint types are turned on
 * first read into subtype constraints whose symbol is the owning parent. The category is borrowed
 * from the parent when the parent is a definition symbol.
 */
using System.Collections.Immutable;
using Microsoft.CodeAnalysis;
using VL.Core;
using VL.Core.Utils;
using VL.Lang.Symbols;
using VL.Model;

namespace VL.Lang.Platforms.Roslyn
{
    /// <summary>
    /// Symbols for generic method and type parameters.
    /// </summary>
    internal sealed class ImportedTypeParameterSymbol : ImportedTypeSymbol<Microsoft.CodeAnalysis.ITypeParameterSymbol>, VL.Lang.Symbols.ITypeParameterSymbol
    {
        public ImportedTypeParameterSymbol(ISymbolSource symbolSource, ICategorizableSymbol parent, Microsoft.CodeAnalysis.ITypeParameterSymbol typeParameter)
            : base(symbolSource, parent, typeParameter)
        {
            Name = typeParameter.MetadataName;
        }

        public override string Name { get; }

        protected override ElementKind GetKind() => ElementKind.TypeParameter;

        /// <summary>
        /// Roslyn's In variance maps to contravariant and Out to covariant, so an invariant
        /// parameter reports false for both.
        /// </summary>
        public bool IsContraVariant => Symbol.Variance == global::Microsoft.CodeAnalysis.VarianceKind.In;

        public bool IsCoVariant => Symbol.Variance == global::Microsoft.CodeAnalysis.VarianceKind.Out;

        /// <summary>
        /// A type parameter is never reported as unused, whatever its constraints resolve to.
        /// </summary>
        public override bool IsUnused => false;

        public bool MustBeReferenceType => Symbol.HasReferenceTypeConstraint;

        public bool MustBeValueType => Symbol.HasValueTypeConstraint;

        public bool MustBeUnmanaged => Symbol.HasUnmanagedTypeConstraint;

        public bool MustHaveDefaultConstructor => Symbol.HasConstructorConstraint;

        private ImmutableArray<TypeConstraint> _typeConstraints;
        /// <summary>
        /// Built once from GetTypeConstraints, with a default array meaning "not built yet".
        /// </summary>
        public ImmutableArray<TypeConstraint> TypeConstraints => _typeConstraints.IsDefault ? InterlockedHelper.Init(ref _typeConstraints, GetTypeConstraints()) : _typeConstraints;

        public bool IsExplicit => false;

        private ImmutableArray<TypeConstraint> GetTypeConstraints()
        {
            var binder = Pooled.GetArrayBuilder<TypeConstraint>();

            foreach (var type in Symbol.ConstraintTypes)
            {
                // Special constraints also reported as constraint types, but we expose this information otherwise
                if (type.SpecialType == Microsoft.CodeAnalysis.SpecialType.System_ValueType)
                    continue;

                var vlType = SymbolSourceProvider.GetTypeSymbol(type, getResolvable: true);
                // Constraint types that cannot be mapped to a VL type are dropped, so the result
                // can hold fewer entries than ConstraintTypes.
                if (vlType is null)
                    continue;

                // For example, a parameter declared as T : IDisposable yields one constraint
                // saying T must be a subtype of the VL type for IDisposable, with the parent
                // recorded as its source.
                binder.Value.Add(new TypeConstraint(
                    this,
                    vlType,
                    relation: TypeConstraintRelation.Subtype,
                    symbol: Parent,
                    reason: ConstraintReason.TypeParameterConstraint));
            }
            // Returns the pooled builder after copying its contents, so the builder must not be
            // touched afterwards.
            return binder.ToImmutableAndFree();
        }

        public override T Dispatch<T>(ISymbolVisitor<T> visitor) => visitor.Visit(this);

        /// <summary>
        /// Yields null when the parent is not a definition symbol.
        /// </summary>
        protected override CategoryAndSmell? GetCategory(bool isOriginal) => (Parent as IDefinitionSymbol)?.DefaultCategoryForNodes;
    };
}
