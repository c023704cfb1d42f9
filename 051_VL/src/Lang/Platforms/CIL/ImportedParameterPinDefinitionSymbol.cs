/*
 * Describes one parameter of an imported method as a pin. Its kind follows from the parameter: out
 * parameters become outputs, the first parameter of an extension method becomes a state input, and
 * all others are plain inputs. The default value, type and summary are read from the Cci
 * definition and the XML documentation of the containing method.
 */
using System;
using System.Linq;
using Microsoft.Cci;
using VL.Lang.Symbols;
using VL.Model;
using static VL.Model.InterlockedHelper;

namespace VL.Lang.Platforms.CIL
{
    sealed class ImportedParameterPinDefinitionSymbol : ImportedPinDefinitionSymbol, IImportedParameterPinDefinitionSymbol
    {
        ICompileTimeValueSymbol _defaultValue;
        /// <summary>
        /// Backing fields for DefaultValue and IsExplicitThis; the nullable bool lets false be
        /// stored as a computed result.
        /// </summary>
        bool? _isExplicitThis;

        public ImportedParameterPinDefinitionSymbol(ImportedOperationDefinitionSymbol containingNode, IParameterDefinition parameterDefinition)
            : base(containingNode, parameterDefinition)
        {
        }

        public new IParameterDefinition Definition => base.Definition as IParameterDefinition;

        public new ImportedOperationDefinitionSymbol ContainingNode => base.ContainingNode as ImportedOperationDefinitionSymbol;

        public override ICompileTimeValueSymbol DefaultValue => CacheNoLock(ref _defaultValue, GetDefaultValue);

        public override ElementKind Kind
        {
            get 
            {
                if (!Definition.IsOut())
                {
                    if (IsExplicitThis)
                        return ElementKind.StateInputPin;
                    else
                        return ElementKind.InputPin;
                }
                else
                {
                    return ElementKind.OutputPin;
                }
            }
        }

        /// <summary>
        /// True only for parameter index 0 of an extension method, meaning the extended instance.
        /// </summary>
        public bool IsExplicitThis => CacheNoLock(ref _isExplicitThis, 
                                                    () => Definition.Index == 0 && 
                                                        ImportHelper.IsExtensionMethod(ContainingNode.Definition, Host));

        public override bool IsUnused => Definition.Type.ResolvedType is Dummy;

        IParameterDefinition IImportedParameterPinDefinitionSymbol.Definition => Definition;

        protected override string GetName() => ImportHelper.GetPinName(Definition, Importer.Host);
            
        private ICompileTimeValueSymbol GetDefaultValue()
        {
            if (Definition.HasDefaultValue)
            {
                var value = Definition.DefaultValue.Value;
                
                var type = Importer.GetTypeSymbol(Definition.Type);
                var clrType = Importer.Host.GetClrType(Definition.Type);
                // The stored default can have a runtime type that differs from the parameter's CLR
                // type; a null default is left as is.
                if (value != null && clrType is object && value.GetType() != clrType)
                {
                    // An enum parameter whose default is stored as the integer 2 becomes the enum
                    // member with value 2; other types go through Convert.ChangeType, so int 0 for
                    // a double parameter becomes 0.0.
                    if (clrType.IsEnum)
                       value = Enum.ToObject(clrType, value);
                    else
                        value = Convert.ChangeType(value, clrType);
                }

                return new Mutable.CompileTimeValueSymbol(this, type, value);
            }
            // Parameters without a default report the dummy value symbol.
            return Dummy.ValueSymbol;
        }

        protected override ITypeSymbol GetPinType() => Importer.GetTypeSymbol(Definition.Type);

        protected override string GetSummary()
        {
            // Looks up the containing method's documentation entry by its DocuId and takes the
            // param element whose name matches this parameter; the result is null when either is
            // missing.
            if (SymbolSource.DocuEntries.ValueOrDefault(ContainingNode.DocuId) is System.Xml.Linq.XElement el)
            {
                var param = el.Elements("param")
                    .FirstOrDefault(e => e.Attribute("name")?.Value == Definition.Name.Value);
                if (param != null)
                {
                    // Parameter references in the text are rewritten through the node's
                    // ParameterNameMap.
                    return ImportHelper.ReplaceRefs(param, ContainingNode.ParameterNameMap);
                }
            }

            return null;
        }
    }
}
