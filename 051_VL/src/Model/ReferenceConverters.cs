/*
 * Converts choices and references from the VL.Lang.Model namespace into their VL.Model
 * counterparts. A switch maps each choice kind to an element kind. Each IChoice is routed by its
 * runtime type to a node, type, category or plain choice converter. Node and type references are
 * rebuilt choice by choice, with type arguments converted recursively and the last category,
 * package and symbol source copied over. Every reference entry point returns null for a null
 * input.
 */
using System;
using System.Linq;
using Microsoft.CodeAnalysis.Shared.Extensions;
using ChoiceKind = VL.Lang.Model.ChoiceKind;

namespace VL.Model
{
    public static class ReferenceConverters
    {
        /// <summary>
        /// The mapping is many-to-one, so it cannot be reversed. Unset, NullType,
        /// StaticInterfaceType, Layer, InputPad, OutputPad and any unlisted kind all give None.
        /// Field, Pad, GetField and SetField all give PadOrFieldFlag, and Accumulator,
        /// GetAccumulator and SetAccumulator all give AccumulatorControlPoint.
        /// </summary>
        public static ElementKind ToNew(this ChoiceKind ck)
        {
            switch (ck)
            {
                case ChoiceKind.Unset:
                    return ElementKind.None;
                    case ChoiceKind.Category:
                    return ElementKind.Category;
                case ChoiceKind.CategoryPath:
                    return ElementKind.FullCategory;
                // Broad choices such as AnyType, ProductType, NumericType and InterfaceType map to
                // flag values rather than to one specific kind.
                case ChoiceKind.AnyType:
                    return ElementKind.TypeFlag;
                case ChoiceKind.NullType:
                    return ElementKind.None;
                case ChoiceKind.ProductType:
                    return ElementKind.ContainerTypeFlag;
                case ChoiceKind.NumericType:
                    return ElementKind.PrimitiveTypeFlag;
                case ChoiceKind.FuncType:
                    return ElementKind.FuncType;
                case ChoiceKind.EnumType:
                    return ElementKind.EnumType;
                case ChoiceKind.TextType:
                    return ElementKind.StringType;
                case ChoiceKind.ArrayType:
                    return ElementKind.ArrayType;
                case ChoiceKind.InterfaceType:
                    return ElementKind.InterfaceTypeFlag;
                case ChoiceKind.StaticInterfaceType:
                    return ElementKind.None;
                case ChoiceKind.ForeignType: // Reference to a welltype without any context
                    return ElementKind.ForeignTypeFlag;
                case ChoiceKind.TypeParameter:
                    return ElementKind.TypeParameter;
                
                // AnyNode combines two flags, so its result has both NodeFlag and ApplicationFlag
                // set. ToNewNoderef later filters converted choices on NodeFlag.
                case ChoiceKind.AnyNode:
                    return ElementKind.NodeFlag | ElementKind.ApplicationFlag;
                case ChoiceKind.OperationNode:
                    return ElementKind.OperationNode;
                case ChoiceKind.ProcessNode:
                    return ElementKind.ProcessNode;
                case ChoiceKind.HigherOrderNode:
                    return ElementKind.NodeFlag;
                case ChoiceKind.HigherOrderRegion:
                    return ElementKind.RegionFlag;
                case ChoiceKind.Field:
                    return ElementKind.PadOrFieldFlag;
                case ChoiceKind.Accumulator:
                    return ElementKind.AccumulatorControlPoint;
                case ChoiceKind.Layer:
                    return ElementKind.None;
                
                case ChoiceKind.AnyPin:
                    return ElementKind.PinFlag;
                case ChoiceKind.InputPin:
                    return ElementKind.InputPin;
                case ChoiceKind.OutputPin:
                    return ElementKind.OutputPin;

                case ChoiceKind.Pad:
                    return ElementKind.PadOrFieldFlag;
                case ChoiceKind.InputPad:
                    return ElementKind.None;
                case ChoiceKind.OutputPad:
                    return ElementKind.None;

                case ChoiceKind.GetField:
                    return ElementKind.PadOrFieldFlag;
                case ChoiceKind.SetField:
                    return ElementKind.PadOrFieldFlag;
                
                case ChoiceKind.GetAccumulator:
                    return ElementKind.AccumulatorControlPoint;
                case ChoiceKind.SetAccumulator:
                    return ElementKind.AccumulatorControlPoint;

                case ChoiceKind.Nuget: // Reference to a NuGet package
                    return ElementKind.Package;

                case ChoiceKind.ForEachLoopRegion:
                    return ElementKind.ForEachLoop;
                case ChoiceKind.ForLoopRegion:
                    return ElementKind.ForLoop;
                case ChoiceKind.IfRegion:
                    return ElementKind.If;

                case ChoiceKind.DelegateRegion:
                    return ElementKind.Delegate;

                case ChoiceKind.ValueBox:
                    return ElementKind.PadWithValueBox;

                case ChoiceKind.ClassDefinition:
                    return ElementKind.ClassDefinition;
                case ChoiceKind.RecordDefinition:
                    return ElementKind.RecordDefinition;
                case ChoiceKind.OperationDefinition:
                    return ElementKind.OperationDefinition;
                case ChoiceKind.Document:
                    return ElementKind.Document;
                case ChoiceKind.Solution:
                    return ElementKind.Solution;

                // Unknown kinds fall back to None instead of throwing, unlike the IChoice
                // converter below.
                default:
                    return ElementKind.None;
            }
        }
        
        /// <summary>
        /// Dispatches on the runtime type of old to the matching lambda. A category reference
        /// converts its outer reference through this same method, so a chain of outer categories is
        /// rebuilt recursively and stops at a null outer reference. A plain Choice keeps only its
        /// kind, name and Fixed, with null passed for the other two arguments. Any other IChoice
        /// type throws NotSupportedException.
        /// </summary>
        public static IChoice ToNew(this VL.Lang.Model.IChoice old) =>
            old == null ? null : ((object)old).TypeSwitch((VL.Lang.Model.NodeReference r) => (IChoice)r.ToNewNoderef(), 
                (VL.Lang.Model.TypeReference t) => t.ToNewTypeRef(),
                (VL.Lang.Model.CategoryReference cr) => new CategoryReference(cr.Name, (CategoryReference)((VL.Lang.Model.IChoice)cr.OuterCategoryReference).ToNew(), cr.NeedsToBeDirectParent, cr.IsGlobal), 
                (VL.Lang.Model.FullNameCategoryReference cr) => new FullNameCategoryReference(cr.DotSeparatedString),
                (VL.Lang.Model.Choice c) => new Choice(c.Kind.ToNew(), c.Name, null, c.Fixed, null),
                _ => throw new NotSupportedException()
                );

        /// <summary>
        /// Choices are converted in their original order, so the new reference keeps the same
        /// choice sequence as the old one.
        /// </summary>
        public static NodeReference ToNewNoderef(this VL.Lang.Model.NodeReference old)
        {
            if (old == null)
                return null;

            var result = new NodeReference();
            foreach (var choice in old.Choices)
                result.AddChoice(choice.ToNew());

            result.LastCategoryFullName = old.LastCategoryFullName;
            result.LastPackageId = old.LastPackageId;
            result.LastSymbolSource = old.LastSymbolSource;

            // Workaround for applications whose type information might be still wrong
            var applications = result.Choices
                .Where(c => c.Kind.HasFlag(ElementKind.NodeFlag))
                .Memoize();
            // When more than one converted choice carries NodeFlag, exactly one of them must be an
            // application, or Single throws. That choice's kind is masked to clear its two highest
            // bits and keep every lower flag. Memoize stops Many and Single from each enumerating
            // the filter separately.
            if (applications.Many())
                (applications.Single(c => c.Kind.IsAnyApplication()) as Choice).Kind &= (ElementKind)0x3FFFFFFFFFFFFFFFUL;

            return result;
        }

        /// <summary>
        /// The cast to the interface makes the call bind to the ITypeSymbolReference overload;
        /// without it, the call would resolve to this method and recurse endlessly. The cast back
        /// is valid because a TypeReference input comes back as a TypeReference, and a null input
        /// comes back as null.
        /// </summary>
        public static TypeReference ToNewTypeRef(this VL.Lang.Model.TypeReference old)
        {
            return (TypeReference)((VL.Lang.Model.ITypeSymbolReference)old).ToNewTypeRef();
        }
        
        /// <summary>
        /// Only two cases are handled. A TypeReference becomes an App-kind TypeReference. Anything
        /// else is cast to TypeParameterReference, which throws InvalidCastException for any other
        /// implementation.
        /// </summary>
        public static ITypeSymbolReference ToNewTypeRef(this VL.Lang.Model.ITypeSymbolReference old)
        {
            if (old == null)
                return null;

            if (old is VL.Lang.Model.TypeReference vlApp)
            {
                var result = new TypeReference(TypeReferenceKind.App);
                foreach (var choice in vlApp.Choices)
                    result.AddChoice(choice.ToNew());

                // Each type argument passes through this same method, so nested generic arguments
                // are converted to any depth.
                result.TypeArguments = old.TypeArguments.Select(t => t.ToNewTypeRef()).ToArray();

                result.LastCategoryFullName = vlApp.LastCategoryFullName;
                result.LastPackageId = vlApp.LastPackageId;
                result.LastSymbolSource = vlApp.LastSymbolSource;
                return result;
            }

            // Only Fixed carries over to the new type parameter reference; no choices or Last
            // properties are copied.
            var vlParam = (VL.Lang.Model.TypeParameterReference)old;
            return new TypeParameterReference
            {
                Fixed = vlParam.Fixed
            };
        }
    }
}
