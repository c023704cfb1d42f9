/*
 * Wraps a Roslyn field symbol as a VL field definition. Constness, constant value and staticness
 * are read straight from the Roslyn symbol, the VL type is looked up once and cached, and the
 * category comes from the containing type.
 */
using Microsoft.CodeAnalysis;
using VL.Core;
using VL.Lang.Symbols;
using VL.Model;

namespace VL.Lang.Platforms.Roslyn
{
    internal sealed class ImportedFieldDefinitionSymbol : ImportedDefinitionSymbol<IFieldSymbol>, IFieldDefinitionSymbol
    {
        private VL.Lang.Symbols.ITypeSymbol _type;

        public ImportedFieldDefinitionSymbol(ImportedConcreteTypeSymbol containingType, IFieldSymbol fieldDefinition)
            : base(containingType.SymbolSource, containingType, fieldDefinition)
        {
            ContainingType = containingType;
            Name = fieldDefinition.MetadataName;
        }

        public override string Name { get; }

        public ImportedConcreteTypeSymbol ContainingType { get; }

        public bool IsCompileTimeConstant => Symbol.IsConst;

        /// <summary>
        /// Uses HasConstantValue rather than IsConst, and yields null when Roslyn has no constant
        /// value for the field.
        /// </summary>
        public object CompileTimeValue => Symbol.HasConstantValue ? Symbol.ConstantValue : null;

        public bool IsSpecialized => false;

        public bool IsStatic => Symbol.IsStatic;

        /// <summary>
        /// The first non-null lookup result is cached in _type; a null result is not cached, so the
        /// lookup runs again on the next read.
        /// </summary>
        public VL.Lang.Symbols.ITypeSymbol Type => _type ?? (_type = SymbolSourceProvider.GetTypeSymbol(Symbol.Type, getResolvable: true));

        public IFieldDefinitionSymbol UnspecializedVersion => null;

        protected override ElementKind GetKind() => ElementKind.PadOrFieldFlag;

        /// <summary>
        /// The field counts as unused when Roslyn could not bind its type and reports it as an
        /// error type.
        /// </summary>
        public override bool IsUnused => Symbol.Type.TypeKind == TypeKind.Error;

        IConcreteTypeSymbol IFieldDefinitionSymbol.ContainingType => ContainingType;

        public override T Dispatch<T>(ISymbolVisitor<T> visitor) => visitor.Visit(this);

        protected override CategoryAndSmell? GetCategory(bool isOriginal) => ContainingType.DefaultCategoryForNodes;
    }
}
