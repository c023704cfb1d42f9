/*
 * Tags what an IChoice stands for, grouped into categories, types, nodes, fields and accumulators,
 * layers, and pins, pads and field or accumulator accessors. Unset comes first, so it is the
 * default value zero.
 */
namespace VL.Lang.Symbols
{
    public enum ChoiceKind
    {
        Unset,
        Category,
        CategoryPath,

        AnyType,
        NullType,
        ProductType,
        NumericType,
        FuncType,
        EnumType,
        TextType,
        ArrayType,
        InterfaceType,
        StaticInterfaceType,
        ForeignType,
        TypeParameter,

        AnyNode,
        OperationNode,
        ProcessNode,
        HigherOrderNode,
        HigherOrderRegion,

        Field,
        Accumulator,

        Layer,

        AnyPin,
        InputPin,
        OutputPin,
        InputPad,
        OutputPad,
        GetField,
        SetField,
        GetAccumulator,
        SetAccumulator,
    }
}
