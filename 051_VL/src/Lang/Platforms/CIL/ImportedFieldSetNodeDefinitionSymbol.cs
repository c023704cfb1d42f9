/*
 * Builds its pins from the Cci field definition and names itself by putting "Set" in front of the
 * base name while keeping the version part. Its interned key is the field's own key, the same one
 * ImportedFieldDefinitionSymbol reports.
 */
using System;
using System.Collections.Immutable;
using System.Collections.Generic;
using Microsoft.Cci;
using VL.Model;
using VL.Lang.Symbols;

namespace VL.Lang.Platforms.CIL
{
    /// <summary>
    /// Node that assigns an imported field: inputs are the instance (for non-static fields) and
    /// "Value", output is the instance again (for non-static fields).
    /// </summary>
    sealed class ImportedFieldSetNodeDefinitionSymbol : ImportedNodeDefinitionSymbol, IOperationDefinitionSymbol
    {
        public ImportedFieldSetNodeDefinitionSymbol(ImportedConcreteTypeSymbol containingType, IFieldDefinition fieldDefinition)
            : base(containingType, fieldDefinition, null)
        {
        }

        public new IFieldDefinition Definition => base.Definition as IFieldDefinition;

        public override uint InternedKey => Definition.InternedKey;

        public IOperationDefinitionSymbol ImplementationOf => null;

        public bool IsAbstract => false;

        public override bool IsBoundToType => true;

        public bool IsInterfaceOperation => false;

        public bool IsManaged => false;

        public bool IsStatic => Definition.IsStatic;

        public bool IsTracingEnabled => false;

        public override ElementKind Kind => ElementKind.OperationFlag;

        /// <summary>
        /// A field setter declares no type parameters of its own.
        /// </summary>
        public override ImmutableArray<ITypeParameterSymbol> TypeParameters => ImmutableArray<ITypeParameterSymbol>.Empty;

        /// <summary>
        /// Unused when the field's type could not be resolved.
        /// </summary>
        public override bool IsUnused => Definition.Type.ResolvedType is Dummy;

        public override T Dispatch<T>(ISymbolVisitor<T> visitor) => visitor.Visit((IOperationDefinitionSymbol)this);

        protected override IEnumerable<IPinDefinitionSymbol> CreateInputs()
        {
            // Static fields have no instance, so they get only the Value input.
            if (!Definition.IsStatic)
                yield return CreateThisPin(isInput: true);

            // The Value pin takes the field's declared type.
            yield return new Mutable.PinDefinitionSymbol(this, ElementKind.InputPin, "Value", Importer.GetTypeSymbol(Definition.Type))
            {
                IsForeign = true
            }; 
        }

        protected override IEnumerable<IPinDefinitionSymbol> CreateOutputs()
        {
            // Immutable types also get an instance output, so the written copy is returned.
            if (!Definition.IsStatic)
                yield return CreateThisPin(isInput: false);
        }

        protected override ImmutableArray<IPinDefinitionSymbol> CreateParameterPinMap() => ImmutableArray<IPinDefinitionSymbol>.Empty;

        protected override string GetName()
        {
            var name = (NameAndVersion)base.GetName();
            // A field whose name part is Radius becomes SetRadius, and its version part is carried
            // over unchanged.
            return (string)new NameAndVersion("Set" + name.NamePart, name.VersionPart);
        }

        public override bool Equals(ImportedCategorizableSymbol other) => base.Equals(other as ImportedFieldSetNodeDefinitionSymbol);
    }
}
