/*
 * Defines choices as cloneable entries with a kind, a label and a fixed flag, and the kinds they
 * can take, running from categories and types through nodes, pads and patch constructs to
 * documents and solutions. Type symbol references add a name, version, type arguments, categories
 * and a compact rendering. Container references test whether a categorizable symbol lies inside
 * them.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using VL.Lang.Symbols;
using VL.Model;

namespace VL.Lang.Model
{
    public interface IChoice : ICloneable
    {
        ChoiceKind Kind { get; }

        string Label { get; }

        bool Fixed { get; }
    }

    /// <summary>
    /// Unset is the first member, so it is the default value of any field of this kind.
    /// </summary>
    public enum ChoiceKind
    {
        Unset,

        // Categories
        Category,
        CategoryPath,

        // Product Types
        AnyType,
        NullType,
        ProductType,
        NumericType,
        FuncType,
        EnumType,
        TextType,
        ArrayType,

        // Abstract Types
        InterfaceType,
        StaticInterfaceType,
        ForeignType,

        // Type Parameters
        TypeParameter,

        // Nodes
        AnyNode,
        OperationNode,
        ProcessNode,
        HigherOrderNode,
        HigherOrderRegion,

        // Pads
        Field,
        Accumulator,
        Layer,
        AnyPin,
        InputPin,
        OutputPin,
        Pad,
        InputPad,
        OutputPad,
        GetField,
        SetField,
        GetAccumulator,
        SetAccumulator,

        // Patches
        Nuget,
        ForEachLoopRegion,
        ForLoopRegion,
        IfRegion,
        DelegateRegion,
        ValueBox,
        ClassDefinition,
        RecordDefinition,
        OperationDefinition,
        ProcessDefinition,

        Document,
        Solution
    }

    /// <summary>
    /// Numbering starts at 1, so a default-initialized value is 0 and matches no named member.
    /// </summary>
    public enum TypeReferenceKind
    {
        App = 1,
        Def = 2,
        Any = 3,
    }

    #region Interfaces/Classes
    public interface ITypeSymbolReference : ISymbolReference
    {
        string Name { get; }
        string Version { get; }
        IEnumerable<ITypeSymbolReference> TypeArguments { get; }
        IEnumerable<IContainerReference> Categories { get; }
        string CompactRendering { get; }
    }

    public interface IContainerReference : IChoice
    {
        bool ContainsSymbol(ICategorizableSymbol symbol);
        /// <summary>
        /// Like the overload above, but it also reports through the out parameter whether the
        /// symbol is a direct child.
        /// </summary>
        bool ContainsSymbol(ICategorizableSymbol symbol, out bool symbolIsDirectChild);
        string DotSeparatedString { get; }
    }
#endregion
}
