/*
 * Describes a node that assigns an imported field's value. An instance field gets a this-input
 * carrying the object and a this-output returning it, while a static field only takes the Value
 * input. The node name is the field's node name with "Set" prefixed to its name part and its
 * version part kept.
 */
using VL.Core.Utils;
using Microsoft.CodeAnalysis;
using System;
using System.Collections.Immutable;
using Microsoft.CodeAnalysis.CSharp.Syntax;
using VL.Core;
using VL.Lang.Symbols;
using VL.Model;
using static VL.Lang.Symbols.DummyExtensions;

namespace VL.Lang.Platforms.Roslyn
{
    sealed class ImportedFieldSetNodeDefinitionSymbol : ImportedNodeDefinitionSymbol<IFieldSymbol>, IOperationDefinitionSymbol
    {
        public override string Name { get; }

        public ImportedFieldSetNodeDefinitionSymbol(ImportedConcreteTypeSymbol containingType, IFieldSymbol fieldDefinition) 
            : base(containingType, fieldDefinition)
        {
            Name = GetName();
        }

        public IOperationDefinitionSymbol ImplementationOf => Dummy.OperationDefinitionSymbol;

        public bool IsAbstract => false;

        public bool IsDefaultFragment => false;

        public override bool IsBoundToType => true;

        public bool IsOverride => false;

        public bool IsTracingEnabled => false;

        public bool IsVirtual => false;

        protected override ElementKind GetKind()
        {
            return ElementKind.OperationFlag;
        }

        public override MemberType MemberType => MemberType.FieldSetter;

        /// <summary>
        /// A field setter has no type parameters of its own.
        /// </summary>
        public override ImmutableArray<VL.Lang.Symbols.ITypeParameterSymbol> TypeParameters => ImmutableArray<VL.Lang.Symbols.ITypeParameterSymbol>.Empty;

        protected override bool GetTypesAreResolveable()
        {
            return Symbol.Type.TypeKind != TypeKind.Error;
        }

        public override T Dispatch<T>(ISymbolVisitor<T> visitor)
        {
            return visitor.Visit(this);
        }

        protected override ImmutableArray<IPinDefinitionSymbol> CreateInputs()
        {
            using var builder = VL.Core.Utils.Pooled.GetArrayBuilder<IPinDefinitionSymbol>();
            if (!Symbol.IsStatic)
            {
                // The this-input comes first, so Value is the second input for instance fields and
                // the only one for static fields.
                builder.Value.Add(CreateThisPin(ContainingType, isInput: true, isOptional: false));
            }
            // The Value pin is present in every case and is typed with the field's declared type.
            builder.Value.Add(new Lang.Symbols.Mutable.PinDefinitionSymbol(this, ElementKind.InputPin, "Value", SymbolSourceProvider.GetTypeSymbol(Symbol.Type, true)));
            return builder.ToImmutableAndFree();
        }

        protected override ImmutableArray<IPinDefinitionSymbol> CreateOutputs()
        {
            using var builder = VL.Core.Utils.Pooled.GetArrayBuilder<IPinDefinitionSymbol>();
            if (!Symbol.IsStatic)
            {
                // Instance setters pass the object on through a this-output; static setters have
                // no outputs.
                builder.Value.Add(CreateThisPin(ContainingType, isInput: false, isOptional: false));
            }
            return builder.ToImmutableAndFree();
        }

        string GetName()
        {
            // A node name whose name part is Count becomes SetCount, carrying over the same
            // version part.
            var nameAndVersion = (Model.NameAndVersion)ImportHelper.GetNodeName(Symbol);
            return (string)new Model.NameAndVersion("Set" + nameAndVersion.NamePart, nameAndVersion.VersionPart);
        }
    }
}
