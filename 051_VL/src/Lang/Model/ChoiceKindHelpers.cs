/*
 * Extension methods on ChoiceKind that give each kind a display label and sort kinds into
 * overlapping groups: pins, pads, types, node containers, nodes, regions and a few narrower sets.
 * Each method is a pure lookup or test with no shared state, so they can be called in any order.
 * The groups overlap as written. For example, NumericType counts both as a type and as a node
 * container, and ForLoopRegion is a region, a loop and unambiguous. Choice.ToString uses the label
 * method to build text such as "Numeric: Float32".
 */
using System;

namespace VL.Lang.Model
{
    public static class ChoiceKindHelpers
    {
        /// <summary>
        /// Maps a kind to the text shown to users, which can differ from the enum name. For
        /// example, StaticInterfaceType reads "Type Class", Field reads "Property" and Layer reads
        /// "Operation Definition".
        /// </summary>
        public static string ChoiceToString(this ChoiceKind choice)
        {
            switch (choice)
            {
                // Unset yields an empty string, so Choice.ToString on an unset choice starts with
                // ": ".
                case ChoiceKind.Unset: return "";
                case ChoiceKind.Category: return "Category";
                case ChoiceKind.CategoryPath: return "CategoryPath";
                case ChoiceKind.AnyType: return "Type";
                case ChoiceKind.NullType: return "Null Type";
                case ChoiceKind.ProductType: return "Product Type";
                case ChoiceKind.NumericType: return "Numeric";
                case ChoiceKind.FuncType: return "Function";
                case ChoiceKind.EnumType: return "Enumeration";
                case ChoiceKind.TextType: return "Text";
                case ChoiceKind.ArrayType: return "Array";
                case ChoiceKind.InterfaceType: return "Interface";
                case ChoiceKind.StaticInterfaceType: return "Type Class";
                case ChoiceKind.ForeignType: return "Foreign Type";
                case ChoiceKind.TypeParameter: return "Type Parameter";
                case ChoiceKind.AnyNode: return "Node";
                case ChoiceKind.OperationNode: return "Operation";
                case ChoiceKind.ProcessNode: return "Process";
                case ChoiceKind.HigherOrderNode: return "as Node";
                case ChoiceKind.HigherOrderRegion: return "as Region";
                case ChoiceKind.Field: return "Property";
                case ChoiceKind.Accumulator: return "Accumulator";
                case ChoiceKind.Layer: return "Operation Definition";
                case ChoiceKind.AnyPin: return "Pin";
                case ChoiceKind.InputPin: return "Input";
                case ChoiceKind.OutputPin: return "Output";
                case ChoiceKind.Pad: return "Pad";
                case ChoiceKind.InputPad: return "Inlet";
                case ChoiceKind.OutputPad: return "Outlet";
                case ChoiceKind.GetField: return "Getter";
                case ChoiceKind.SetField: return "Setter";
                case ChoiceKind.GetAccumulator: return "Accumulator Getter";
                case ChoiceKind.SetAccumulator: return "Accumulator Setter";
                case ChoiceKind.Nuget: return "Nuget Package";
                case ChoiceKind.ForLoopRegion: return "Loop";
                case ChoiceKind.ForEachLoopRegion: return "For Each";
                case ChoiceKind.DelegateRegion: return "Delegate";
                case ChoiceKind.IfRegion: return "If";
                case ChoiceKind.ValueBox: return "Value Box";

                // Any kind without a case here throws, including ClassDefinition and Solution,
                // which IsUnambiguous tests. A new ChoiceKind member needs a case before it can be
                // printed.
                default: throw new NotImplementedException();
            }
        }

        /// <summary>
        /// True for the generic pin kind and both directed pin kinds; pads are tested separately by
        /// IsPad.
        /// </summary>
        public static bool IsPin(this ChoiceKind choice)
        {
            return (choice == ChoiceKind.AnyPin || choice == ChoiceKind.InputPin || choice == ChoiceKind.OutputPin);
        }

        /// <summary>
        /// Counts field and accumulator getters and setters as pads, alongside inlets and outlets.
        /// </summary>
        public static bool IsPad(this ChoiceKind choice)
        {
            return (choice == ChoiceKind.InputPad || choice == ChoiceKind.OutputPad || choice == ChoiceKind.GetField || 
                choice == ChoiceKind.SetField || choice == ChoiceKind.GetAccumulator || choice == ChoiceKind.SetAccumulator);
        }

        /// <summary>
        /// Covers every type kind including TypeParameter; Category and CategoryPath are not types
        /// here.
        /// </summary>
        public static bool IsType(this ChoiceKind choice)
        {
            return (
                choice == ChoiceKind.AnyType ||
                choice == ChoiceKind.NullType ||
                choice == ChoiceKind.ProductType ||
                choice == ChoiceKind.FuncType ||
                choice == ChoiceKind.NumericType ||
                choice == ChoiceKind.TypeParameter ||
                choice == ChoiceKind.EnumType ||
                choice == ChoiceKind.TextType ||
                choice == ChoiceKind.ArrayType ||
                choice == ChoiceKind.InterfaceType ||
                choice == ChoiceKind.StaticInterfaceType ||
                choice == ChoiceKind.ForeignType);
        }

        /// <summary>
        /// Kinds whose choices can hold nodes: the two category kinds plus just the null, product,
        /// numeric, foreign and type-class type kinds. So EnumType and TextType are types but not
        /// node containers.
        /// </summary>
        public static bool IsNodeContainer(this ChoiceKind choice)
        {
            return (
                choice == ChoiceKind.Category ||
                choice == ChoiceKind.CategoryPath ||
                choice == ChoiceKind.NullType ||
                choice == ChoiceKind.ProductType ||
                choice == ChoiceKind.NumericType ||
                choice == ChoiceKind.ForeignType ||
                choice == ChoiceKind.StaticInterfaceType);
        }

        /// <summary>
        /// ValueBox counts as a node. HigherOrderNode does not; it is tested by
        /// IsHigherOrderKindDecision instead.
        /// </summary>
        public static bool IsNode(this ChoiceKind choice)
        {
            return (
                choice == ChoiceKind.AnyNode ||
                choice == ChoiceKind.OperationNode ||
                choice == ChoiceKind.ProcessNode ||
                choice == ChoiceKind.ValueBox);
        }

        /// <summary>
        /// HigherOrderRegion is a region here and also a higher-order decision.
        /// </summary>
        public static bool IsRegion(this ChoiceKind choice)
        {
            return (
                choice == ChoiceKind.DelegateRegion ||
                choice == ChoiceKind.ForEachLoopRegion ||
                choice == ChoiceKind.ForLoopRegion ||
                choice == ChoiceKind.HigherOrderRegion ||
                choice == ChoiceKind.IfRegion);
        }

        /// <summary>
        /// The two loop kinds, both also regions under IsRegion.
        /// </summary>
        public static bool IsLoop(this ChoiceKind choice)
        {
            return (
                choice == ChoiceKind.ForEachLoopRegion ||
                choice == ChoiceKind.ForLoopRegion);
        }

        public static bool IsIfThen(this ChoiceKind choice)
        {
            return (
                choice == ChoiceKind.IfRegion);
        }

        /// <summary>
        /// True for the two kinds whose labels read "as Node" and "as Region".
        /// </summary>
        public static bool IsHigherOrderKindDecision(this ChoiceKind choice)
        {
            return (choice == ChoiceKind.HigherOrderNode || choice == ChoiceKind.HigherOrderRegion);
        }

        /// <summary>
        /// Definition, solution and document kinds plus four concrete region kinds;
        /// HigherOrderRegion is not included.
        /// </summary>
        public static bool IsUnambiguous(this ChoiceKind choice)
        {
            return (choice == ChoiceKind.ClassDefinition || 
                choice == ChoiceKind.OperationDefinition || 
                choice == ChoiceKind.ProcessDefinition || 
                choice == ChoiceKind.RecordDefinition || 
                choice == ChoiceKind.Solution || 
                choice == ChoiceKind.Document || 
                choice == ChoiceKind.DelegateRegion || 
                choice == ChoiceKind.IfRegion || 
                choice == ChoiceKind.ForEachLoopRegion ||
                choice == ChoiceKind.ForLoopRegion);
        }
    }
}
