using System.Collections.Immutable;
using VL.Core;
using VL.Model;

namespace VL.Lang.Symbols
{
    /// <summary>
    /// A concrete (non-parameter) type symbol; type instances carry Arguments while Definition
    /// points back to the generic declaration.
    /// </summary>
    public interface IConcreteTypeSymbol : ITypeSymbol
    {
        ImmutableArray<ITypeSymbol> Arguments { get; }

        IConcreteTypeSymbol? ContainingType { get; }

        IConcreteTypeSymbol Definition { get; }

        ImmutableArray<IFieldDefinitionSymbol> Fields { get; }

        bool IsBoundToType { get; }

        bool IsGeneric { get; }

        bool IsImmutableDefinition { get; }

        bool IsNested { get; }

        bool IsTypeInstance { get; }

        bool IsValueType { get; }

        bool IsAbstract { get; }

        bool IsInterface { get; }

        bool IsStatic { get; }

        bool IsTuple { get; }

        bool IsAllowedInTypeConstraint { get; }

        bool IsSealed { get; }

        bool IsRefLikeType { get; }

        uint Rank { get; }

        /// <summary>
        /// Defaults to a dummy symbol rather than null, so callers get a non-null value even for
        /// types that are not enums.
        /// </summary>
        IConcreteTypeSymbol EnumUnderlyingType { get; }

        ImmutableArray<IConcreteTypeSymbol> NestedTypes { get; }

        ImmutableArray<IOperationDefinitionSymbol> OperationDefinitions { get; }

        /// <summary>
        /// Defaults to empty, so implementers only override this when they actually expose
        /// properties.
        /// </summary>
        ImmutableArray<IPropertySymbol> Properties { get; }

        ImmutableArray<ITypeParameterSymbol> Parameters { get; }

        ImmutableArray<INodeDefinitionSymbol> NodeParameters { get; }

        /// <summary>
        /// Gets a value indicating whether the type arguments of this type are specified or inferred.
        /// </summary>
        /// <remarks>
        /// When a generic type is declared we register its specialization with inferred type arguments.
        /// However this specialization isn't fully specified. It depends on the code it is used in.
        /// This property helps us identifying whether we have to adapt a generic node or not.
        /// </remarks>
        bool TypeParametersAreExplicitIfAny { get; }

        bool IsUnmanagedType { get; }

        IMonadicTypeFilter? MonadicTypeFilter { get; }

        bool ImplementsMonadicValueInterfaceDirectly { get; }

        ImmutableArray<ISlotSymbol> Slots { get; }
    }

    /// <summary>
    /// The default bodies of IConcreteTypeSymbol's members (net48 has no default interface members: implementers that
    /// had no own member forward to these).
    /// </summary>
    public static class IConcreteTypeSymbolDefaults
    {
        public static IConcreteTypeSymbol EnumUnderlyingType(IConcreteTypeSymbol self) => Dummy.TypeSymbol;
        public static ImmutableArray<IPropertySymbol> Properties(IConcreteTypeSymbol self) => ImmutableArray<IPropertySymbol>.Empty;
        public static bool IsUnmanagedType(IConcreteTypeSymbol self) => false;
        public static IMonadicTypeFilter? MonadicTypeFilter(IConcreteTypeSymbol self) => null;
        public static bool ImplementsMonadicValueInterfaceDirectly(IConcreteTypeSymbol self) => false;
        public static ImmutableArray<ISlotSymbol> Slots(IConcreteTypeSymbol self) => ImmutableArray<ISlotSymbol>.Empty;
    }
}
