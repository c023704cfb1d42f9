/*
 * Wraps an imported CLR field as a field symbol, reading its name, staticness, constant value and
 * type from the Cci definition. Its parent, symbol source and default category all come from the
 * imported containing type.
 */
using System.Collections.Immutable;
using Microsoft.Cci;
using VL.Lang.Symbols;
using VL.Model;
using static VL.Model.InterlockedHelper;

namespace VL.Lang.Platforms.CIL
{
    sealed class ImportedFieldDefinitionSymbol : ImportedDefinitionSymbol, IFieldDefinitionSymbol
    {
        /// <summary>
        /// Backing field for Type, resolved through the importer on first access.
        /// </summary>
        ITypeSymbol _type;

        public ImportedFieldDefinitionSymbol(ImportedConcreteTypeSymbol containingType, IFieldDefinition fieldDefinition) : base(containingType.Importer, fieldDefinition)
        {
            ContainingType = containingType;
        }

        public new IFieldDefinition Definition => base.Definition as IFieldDefinition;

        public override uint InternedKey => Definition.InternedKey;

        public override ModuleSymbolSource SymbolSource => ContainingType.SymbolSource;

        public ImportedConcreteTypeSymbol ContainingType { get; }

        public bool IsCompileTimeConstant => Definition.IsCompileTimeConstant;

        /// <summary>
        /// Reads the value stored on the Cci definition each time it is accessed.
        /// </summary>
        public object CompileTimeValue => Definition.CompileTimeValue.Value;

        public bool IsManaged => false;

        public bool IsSpecialized => false;

        public bool IsStatic => Definition.IsStatic;

        public override ISymbol Parent => ContainingType;

        public ITypeSymbol Type => InterlockedHelper.CacheNoLock(ref _type, () => Importer.GetTypeSymbol(Definition.Type));

        public IFieldDefinitionSymbol UnspecializedVersion => null;

        public override ElementKind Kind => ElementKind.PadOrFieldFlag;

        /// <summary>
        /// A field whose type resolves to Dummy could not be imported and is therefore reported as
        /// unused.
        /// </summary>
        public override bool IsUnused => Definition.Type.ResolvedType is Dummy;

        IConcreteTypeSymbol IFieldDefinitionSymbol.ContainingType => ContainingType;

        /// <summary>
        /// Imported fields expose no initial value or slot through the interface.
        /// </summary>
        ICompileTimeValueSymbol IFieldDefinitionSymbol.InitialValue => null;

        ISlotSymbol IFieldDefinitionSymbol.Slot => null;

        public override T Dispatch<T>(ISymbolVisitor<T> visitor) => visitor.Visit((IFieldDefinitionSymbol)this);

        protected override CategoryAndSmell GetCategory() => ContainingType.DefaultCategoryForNodes;

        protected override string GetDocuId() => ImportHelper.GetDocuID(Definition);

        protected override string GetName() => Definition.Name.Value;

        public override bool Equals(ImportedCategorizableSymbol other) => base.Equals(other as ImportedFieldDefinitionSymbol);
    }
}
