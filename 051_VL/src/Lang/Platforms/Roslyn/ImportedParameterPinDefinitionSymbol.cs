/*
 * Builds a pin definition from an imported method parameter, resolving name, kind, visibility and
 * default value from the parameter, an optional pin attribute and, for property accessors, the
 * property itself. The constructor settles the attribute and name once: an attribute name wins,
 * then the property's member name for direct imports of property accessors, then the parameter's
 * own pin name. Default values are computed lazily, first from a C# optional value, then a
 * DefaultValueAttribute, then a serialized default value attribute on inputs. Exposition and
 * pin-group settings come from the pin attribute when there is one and from the base otherwise.
 */
using Microsoft.CodeAnalysis;
using System;
using System.Linq;
using VL.Core;
using VL.Core.Import;
using VL.Lang.Symbols;
using VL.Model;

namespace VL.Lang.Platforms.Roslyn
{
    sealed class ImportedParameterPinDefinitionSymbol : ImportedPinDefinitionSymbol<IParameterSymbol>, IImportedPinDefinitionSymbol
    {
        readonly Lazy<CompileTimeValue> _defaultValue;
        readonly bool _isState;
        readonly PinAttribute _pinAttribute;

        public ImportedParameterPinDefinitionSymbol(ImportedOperationDefinitionSymbol containingNode, IParameterSymbol parameterDefinition) : base(containingNode.SymbolSource, containingNode, parameterDefinition)
        {
            // Read from the parameter first, so a property accessor's parameter can fall back to
            // the property's attribute below.
            _pinAttribute = parameterDefinition.GetAttributes().GetImportPinAttribute();
            if (SymbolSource is DirectImportSymbolSource)
            {
                if (containingNode is ImportedPropertyOperationDefinitionSymbol property)
                {
                    // A property accessor's parameter is named after the property rather than
                    // after the parameter itself.
                    Name = ImportHelper.MemberNameToPinName(property.PropertySymbol.MetadataName);

                    if (_pinAttribute is null)
                        _pinAttribute = property.PropertySymbol.GetAttributes().GetImportPinAttribute();
                }
            }
            if (_pinAttribute is not null)
            {
                if (_pinAttribute.Name is not null)
                    Name = _pinAttribute.Name;
                // The attribute can only switch a pin to state; _isState otherwise stays false.
                if (_pinAttribute.IsState)
                    _isState = true;
            }
            if (Name is null)
                Name = ImportHelper.GetPinName(parameterDefinition);
            // Lazy, so attribute inspection and enum conversion run only when DefaultValue is
            // read.
            _defaultValue = new Lazy<CompileTimeValue>(GetDefaultValue);
        }

        /// <summary>
        /// The constructor only accepts an ImportedOperationDefinitionSymbol, so this cast always
        /// succeeds.
        /// </summary>
        public new ImportedOperationDefinitionSymbol ContainingNode => base.ContainingNode as ImportedOperationDefinitionSymbol;

        public override CompileTimeValue DefaultValue => _defaultValue.Value;

        public override string Name { get; }

        public override int Ordinal => Symbol.Ordinal;

        protected override ElementKind GetKind()
        {
            // Out parameters become outputs and every other parameter an input; the this parameter
            // of an extension method is a state input even without IsState.
            if (Symbol.RefKind == RefKind.Out)
                return _isState ? ElementKind.StateOutputPin : ElementKind.OutputPin;

            return _isState || IsExplicitThis ? ElementKind.StateInputPin : ElementKind.InputPin;
        }

        /// <summary>
        /// Cached in a nullable field; true only for ordinal 0 of an extension method, which is its
        /// this parameter.
        /// </summary>
        public bool IsExplicitThis => isExplicitThis ?? (isExplicitThis = Symbol.Ordinal == 0 && ContainingNode.Symbol.IsExtensionMethod).Value;
        bool? isExplicitThis;

        public override bool IsUnused => Symbol.Type.TypeKind == TypeKind.Error;

        protected override string GetSummary()
        {
            // Pins of a property node reuse the property's summary instead of a param entry.
            if (ContainingNode is ImportedPropertyOperationDefinitionSymbol)
                return ContainingNode.Summary;

            // The param doc entry is looked up by metadata name, and references inside it are
            // rewritten using the node's parameter name map.
            var docElement = ContainingNode.GetDocEntry("param", MetadataName);
            if (docElement is null)
                return null;
            return ImportHelper.ReplaceRefs(docElement, ContainingNode.GetParameterNameMap(), Platform.CurrentRoslynCompilationForDoc);
        }

        public override ParameterModifier Modifier
        {
            get
            {
                switch (Symbol.RefKind)
                {
                    case RefKind.None:
                        return ParameterModifier.None;
                    case RefKind.Ref:
                        return ParameterModifier.@ref;
                    case RefKind.Out:
                        return ParameterModifier.@out;
                    case RefKind.In:
                        return ParameterModifier.@in;
                    case RefKind.RefReadOnlyParameter:
                        return ParameterModifier.refreadonly;
                    default:
                        // Any RefKind not listed above throws.
                        throw new NotImplementedException();
                }
            }
        }

        public override PinVisibility Visibility
        {
            get
            {
                if (_pinAttribute is not null)
                {
                    // The attribute's visibility wins only when it was set explicitly, that is
                    // when GetVisibility returns non-null.
                    if (_pinAttribute.GetVisibility() is not null)
                        return _pinAttribute.Visibility;
                }

                if (IsInput && ContainingNode.Symbol.MethodKind == MethodKind.Constructor)
                {
                    // A constructor's "Node Context" input is hidden when the type carries an
                    // import attribute; otherwise the base visibility applies.
                    if (Name == "Node Context")
                    {
                        if (ContainingNode.ContainingType.ImportAttribute is not null)
                        {
                            return PinVisibility.Hidden;
                        }
                    }
                }

                return base.Visibility;
            }
        }

        public override PinExpositionMode Exposition
        {
            get
            {
                if (_pinAttribute is not null)
                    return _pinAttribute.Exposition;
                return base.Exposition;
            }
        }

        public override PinGroupKind PinGroupKind
        {
            get
            {
                if (_pinAttribute is not null)
                    return _pinAttribute.PinGroupKind;
                return base.PinGroupKind;
            }
        }

        public override int PinGroupDefaultCount
        {
            get
            {
                if (_pinAttribute is not null)
                    return _pinAttribute.PinGroupDefaultCount;
                return base.PinGroupDefaultCount;
            }
        }

        public override PinGroupEditModes? PinGroupEditMode
        {
            get
            {
                if (_pinAttribute is not null)
                    return _pinAttribute.PinGroupEditMode;
                return base.PinGroupEditMode;
            }
        }

        CompileTimeValue GetDefaultValue()
        {
            // A C# optional parameter value takes precedence over any attribute.
            if (Symbol.HasExplicitDefaultValue)
            {
                return CreateCompileTimeValueFromMetadata(Symbol.ExplicitDefaultValue, Symbol.Type);
            }

            // Foreign sources skip the DefaultValueAttribute lookup; they and inputs without such
            // an attribute fall through to the serialized default value check.
            if (!SymbolSource.IsForeign && TryGetDefaultValueAttribute(out Microsoft.CodeAnalysis.AttributeData attributeData))
            {
                // The one-argument form, like [DefaultValue(5)], uses the constant directly; the
                // (Type, string) form is rebuilt as a real DefaultValueAttribute so its conversion
                // from text produces the value, and any other form yields no default.
                if (attributeData.ConstructorArguments.Length == 1)
                {
                    return CreateCompileTimeValueFromMetadata(attributeData.ConstructorArguments[0].Value, attributeData.ConstructorArguments[0].Type);
                }
                else if (attributeData.ConstructorArguments[0].Value is INamedTypeSymbol namedType)
                {
                    var type = SymbolSourceProvider.GetClrType(namedType);
                    var value = attributeData.ConstructorArguments[1].Value as string;

                    var defaultValue = new System.ComponentModel.DefaultValueAttribute(type, value);
                    return CreateCompileTimeValueFromMetadata(defaultValue.Value, namedType);
                }
            }
            else if (IsInput)
            {
                var serializedDefaultValueAttribute = Symbol.GetAttribute(Platform.SerializedDefaultValueAttribute);
                if (serializedDefaultValueAttribute is not null)
                {
                    var textValue = (string)serializedDefaultValueAttribute.ConstructorArguments[0].Value;
                    // The second constructor argument selects XML parsing; any value other than
                    // true keeps the raw text.
                    var isXml = serializedDefaultValueAttribute.ConstructorArguments[1].Value is true;
                    if (isXml)
                        return new CompileTimeValue(System.Xml.Linq.XElement.Parse(textValue));
                    else
                        return new CompileTimeValue(textValue);
                }
            }

            // Null means the pin has no default value.
            return null;
        }

        CompileTimeValue CreateCompileTimeValueFromMetadata(object value, Microsoft.CodeAnalysis.ITypeSymbol type)
        {
            // Metadata stores enum constants as their underlying integer, so a stored 2 is
            // converted back to the enum member whose value is 2.
            bool isEnum = type.TypeKind == TypeKind.Enum;
            if (isEnum && type is INamedTypeSymbol namedType)
                value = Enum.ToObject(SymbolSourceProvider.GetClrType(namedType), value);

            return CompileTimeValue.From(value);
        }


        protected override VL.Lang.Symbols.ITypeSymbol GetPinType() => SymbolSourceProvider.GetTypeSymbol(Symbol.Type, true);

        bool TryGetDefaultValueAttribute(out Microsoft.CodeAnalysis.AttributeData attributeData)
        {
            // For property accessors the attribute is sought on the property, so each pin of that
            // node sees the same attribute.
            if (ContainingNode is ImportedPropertyOperationDefinitionSymbol property)
            {
                attributeData = property.PropertySymbol.GetAttributes().FirstOrDefault(IsDefaultValueAttribute);
                return attributeData is not null;
            }
            else if (IsInput)
            {
                attributeData = Symbol.GetAttributes().FirstOrDefault(IsDefaultValueAttribute);
                return attributeData is not null;
            }
            attributeData = null;
            return false;

            static bool IsDefaultValueAttribute(Microsoft.CodeAnalysis.AttributeData attributeData)
            {
                // Matches by full metadata name rather than by symbol identity, so any attribute
                // with that full name is accepted.
                return attributeData.AttributeClass.GetFullMetadataName() == typeof(System.ComponentModel.DefaultValueAttribute).FullName;
            }
        }
    }
}
