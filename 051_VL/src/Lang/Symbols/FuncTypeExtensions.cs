/*
 * Builds patch templates and the delegate region definition for a func type from the type's single
 * operation definition. FuncTypeSymbol calls GetDelegateRegionDefinition lazily and caches the
 * result.
 */
using System;
using System.Linq;
using VL.Core;
using VL.Lib.Collections;
using VL.Model;

namespace VL.Lang.Symbols
{
    public static class FuncTypeExtensions
    {
        /// <summary>
        /// Single throws unless the func type has exactly one operation definition; that operation
        /// becomes a stateless-or-stateful subpatch template aligned by pin index.
        /// </summary>
        public static IPatchTemplate CreateTemplate(this IFuncTypeSymbol type, NameAndVersion name, ITypeSymbol stateType)
        {
            return type.OperationDefinitions.Single().ToTemplate(name, stateType, alignPinsByIndex: true);
        }

        /// <summary>
        /// Builds a region definition named "Delegate" bound to the func type, exposing the
        /// delegate as an output pin and holding one "Update" subpatch template.
        /// </summary>
        internal static IOperationDefinitionSymbol GetDelegateRegionDefinition(this IFuncTypeSymbol type)
        {
            var regionDefinition = new OperationDefinitionSymbol(parent: null, name: "Delegate", parentCategory: type.DefaultCategoryForNodes)
            {
                ContainingType = type,
                IsBoundToType = true,
                Kind = ElementKind.Delegate,
                SymbolSource = type.SymbolSource
            };

            // add interface type pin
            regionDefinition.AddPin(new PinDefinitionSymbol(regionDefinition, ElementKind.OutputPin, "Functionality", type));

            // add update subpatch
            var operation = type.OperationDefinitions.Single();
            // A null state type makes PatchTemplate.ToTemplate mark the Update template with
            // StatelessPatchFlag.
            regionDefinition.Templates = regionDefinition.Templates.Add(operation.ToTemplate("Update", stateType: null, alignPinsByIndex: true));

            return regionDefinition;
        }
    }
}
