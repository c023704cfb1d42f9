/*
 * Extension methods on ChoiceKind turn a kind into its display text and sort kinds into groups:
 * pins, pads, types, node containers, nodes and higher-order decisions. The groups overlap.
 * NullType, ProductType, NumericType, ForeignType and StaticInterfaceType count both as types and
 * as node containers, while Category and CategoryPath are containers but not types. None of the
 * methods keeps state, so they can be called in any order.
 */
using System;
namespace VL.Lang.Symbols
{
    public static class ChoiceKindHelpers
    {
        /// <summary>
        /// Maps each kind to the text shown to the user, which often differs from the member name:
        /// StaticInterfaceType gives "Type Class", Layer gives "Operation Definition" and
        /// HigherOrderNode gives "as Node". Unset gives an empty string.
        /// </summary>
        public static string ChoiceToString(this ChoiceKind choice)
        {
            switch (choice)
            {
                case ChoiceKind.Unset:
                    return "";
                case ChoiceKind.Category:
                    return "Category";
                case ChoiceKind.CategoryPath:
                    return "CategoryPath";
                case ChoiceKind.AnyType:
                    return "Type";
                case ChoiceKind.NullType:
                    return "Null Type";
                case ChoiceKind.ProductType:
                    return "Product Type";
                case ChoiceKind.NumericType:
                    return "Numeric";
                case ChoiceKind.FuncType:
                    return "Function";
                case ChoiceKind.EnumType:
                    return "Enumeration";
                case ChoiceKind.TextType:
                    return "Text";
                case ChoiceKind.ArrayType:
                    return "Array";
                case ChoiceKind.InterfaceType:
                    return "Interface";
                case ChoiceKind.StaticInterfaceType:
                    return "Type Class";
                case ChoiceKind.ForeignType:
                    return "Foreign Type";
                case ChoiceKind.TypeParameter:
                    return "Type Parameter";
                case ChoiceKind.AnyNode:
                    return "Node";
                case ChoiceKind.OperationNode:
                    return "Operation";
                case ChoiceKind.ProcessNode:
                    return "Process";
                case ChoiceKind.HigherOrderNode:
                    return "as Node";
                case ChoiceKind.HigherOrderRegion:
                    return "as Region";
                case ChoiceKind.Field:
                    return "Property";
                case ChoiceKind.Accumulator:
                    return "Accumulator";
                case ChoiceKind.Layer:
                    return "Operation Definition";
                case ChoiceKind.AnyPin:
                    return "Pin";
                case ChoiceKind.InputPin:
                    return "Input";
                case ChoiceKind.OutputPin:
                    return "Output";
                case ChoiceKind.InputPad:
                    return "Inlet";
                case ChoiceKind.OutputPad:
                    return "Outlet";
                case ChoiceKind.GetField:
                    return "Getter";
                case ChoiceKind.SetField:
                    return "Setter";
                case ChoiceKind.GetAccumulator:
                    return "Accumulator Getter";
                case ChoiceKind.SetAccumulator:
                    return "Accumulator Setter";
                // Any kind not listed above throws, so a new ChoiceKind member needs its own case
                // before it can be displayed.
                default:
                    throw new NotImplementedException();
            }
        }

        /// <summary>
        /// AnyPin counts as a pin alongside the two directed pins; the pads below form a separate
        /// group.
        /// </summary>
        public static bool IsPin(this ChoiceKind choice)
        {
            return choice == ChoiceKind.AnyPin
                || choice == ChoiceKind.InputPin
                || choice == ChoiceKind.OutputPin;
        }

        /// <summary>
        /// Field and accumulator getters and setters are grouped with inlets and outlets as pads,
        /// not as pins.
        /// </summary>
        public static bool IsPad(this ChoiceKind choice)
        {
            return choice == ChoiceKind.InputPad
                || choice == ChoiceKind.OutputPad
                || choice == ChoiceKind.GetField
                || choice == ChoiceKind.SetField
                || choice == ChoiceKind.GetAccumulator
                || choice == ChoiceKind.SetAccumulator;
        }

        /// <summary>
        /// Covers AnyType, TypeParameter and the ten specific type kinds; category, node, pin and
        /// pad kinds return false.
        /// </summary>
        public static bool IsType(this ChoiceKind choice)
        {
            return choice == ChoiceKind.AnyType
                || choice == ChoiceKind.NullType
                || choice == ChoiceKind.ProductType
                || choice == ChoiceKind.FuncType
                || choice == ChoiceKind.NumericType
                || choice == ChoiceKind.TypeParameter
                || choice == ChoiceKind.EnumType
                || choice == ChoiceKind.TextType
                || choice == ChoiceKind.ArrayType
                || choice == ChoiceKind.InterfaceType
                || choice == ChoiceKind.StaticInterfaceType
                || choice == ChoiceKind.ForeignType
                ;
        }

        /// <summary>
        /// True for the two category kinds and five of the type kinds; FuncType, EnumType,
        /// TextType, ArrayType, InterfaceType and TypeParameter are excluded even though IsType
        /// accepts them.
        /// </summary>
        public static bool IsNodeContainer(this ChoiceKind choice)
        {
            return choice == ChoiceKind.Category
                || choice == ChoiceKind.CategoryPath
                || choice == ChoiceKind.NullType
                || choice == ChoiceKind.ProductType
                || choice == ChoiceKind.NumericType
                || choice == ChoiceKind.ForeignType
                || choice == ChoiceKind.StaticInterfaceType
                ;
        }

        /// <summary>
        /// AnyNode is included with the two concrete node kinds, so a choice not yet narrowed to
        /// operation or process still counts as a node.
        /// </summary>
        public static bool IsNode(this ChoiceKind choice)
        {
            return choice == ChoiceKind.AnyNode
                || choice == ChoiceKind.OperationNode
                || choice == ChoiceKind.ProcessNode
                ;
        }

        /// <summary>
        /// Only the node-versus-region pair, shown as "as Node" and "as Region", counts.
        /// </summary>
        public static bool IsHigherOrderKindDecision(this ChoiceKind choice)
        {
            return choice == ChoiceKind.HigherOrderNode
                || choice == ChoiceKind.HigherOrderRegion
                ;
        }
    }
}
