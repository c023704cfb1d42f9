/*
 * Mutable type-definition symbol that holds its fields, operations, type parameters, node
 * parameters and direct super types as settable immutable arrays. Several explicit interface
 * members forward to shared default helpers with this, so their answers follow whatever state has
 * been set here. Generic-ness comes from Parameters, nesting from ContainingType, and Interfaces
 * is filtered from DirectSuperTypes. Equality is reference identity, and visitors receive the
 * symbol through the IConcreteTypeSymbol overload.
 */
using System.Collections;
using System.Collections.Immutable;
using System.Linq;
using ImmutableObjectGraph;
using VL.Model;
using VL.Core;
using System.Collections.Generic;

namespace VL.Lang.Symbols.Mutable
{
    public sealed class ConcreteTypeSymbol : DefinitionSymbol, IConcreteTypeSymbol
    {
        /// <summary>
        /// The explicit members from here through EnumUnderlyingType hold no state of their own:
        /// each passes this to the matching static Defaults helper, so their results change
        /// whenever the settable properties below change.
        /// </summary>
        global::VL.Lang.Symbols.SpecialType global::VL.Lang.Symbols.ITypeSymbol.SpecialType => global::VL.Lang.Symbols.ITypeSymbolDefaults.SpecialType(this);

        global::System.Collections.Immutable.ImmutableArray<global::VL.Lang.Symbols.ISlotSymbol> global::VL.Lang.Symbols.IConcreteTypeSymbol.Slots => global::VL.Lang.Symbols.IConcreteTypeSymbolDefaults.Slots(this);

        bool global::VL.Lang.Symbols.IConcreteTypeSymbol.ImplementsMonadicValueInterfaceDirectly => global::VL.Lang.Symbols.IConcreteTypeSymbolDefaults.ImplementsMonadicValueInterfaceDirectly(this);

        global::VL.Core.IMonadicTypeFilter? global::VL.Lang.Symbols.IConcreteTypeSymbol.MonadicTypeFilter => global::VL.Lang.Symbols.IConcreteTypeSymbolDefaults.MonadicTypeFilter(this);

        bool global::VL.Lang.Symbols.IConcreteTypeSymbol.IsUnmanagedType => global::VL.Lang.Symbols.IConcreteTypeSymbolDefaults.IsUnmanagedType(this);

        global::System.Collections.Immutable.ImmutableArray<global::VL.Lang.Symbols.IPropertySymbol> global::VL.Lang.Symbols.IConcreteTypeSymbol.Properties => global::VL.Lang.Symbols.IConcreteTypeSymbolDefaults.Properties(this);

        global::VL.Lang.Symbols.IConcreteTypeSymbol global::VL.Lang.Symbols.IConcreteTypeSymbol.EnumUnderlyingType => global::VL.Lang.Symbols.IConcreteTypeSymbolDefaults.EnumUnderlyingType(this);

        /// <summary>
        /// The child arrays start as Empty rather than a default ImmutableArray, so Length, Add or
        /// enumeration work on a fresh symbol; a default ImmutableArray would throw on those.
        /// </summary>
        [ChildrenCollection]
        public ImmutableArray<IFieldDefinitionSymbol> Fields { get; set; } = ImmutableArray<IFieldDefinitionSymbol>.Empty;

        [ChildrenCollection]
        public ImmutableArray<IOperationDefinitionSymbol> OperationDefinitions { get; set; } = ImmutableArray<IOperationDefinitionSymbol>.Empty;

        [ChildrenCollection]
        public ImmutableArray<ITypeParameterSymbol> Parameters { get; set; } = ImmutableArray<ITypeParameterSymbol>.Empty;

        [ChildrenCollection]
        public ImmutableArray<INodeDefinitionSymbol> NodeParameters { get; set; } = ImmutableArray<INodeDefinitionSymbol>.Empty;

        /// <summary>
        /// Only the direct super types
        /// </summary>
        [IgnoreForEquality]
        public ImmutableArray<IConcreteTypeSymbol> DirectSuperTypes { get; set; } = ImmutableArray<IConcreteTypeSymbol>.Empty;

        /// <summary>
        /// Converts the string to NameAndVersion with an explicit cast and chains to the other
        /// constructor, where the DefinitionSymbol base rejects an empty name.
        /// </summary>
        public ConcreteTypeSymbol(ElementKind kind, ISymbol parent, string name, Category parentCategory)
            : this(kind, parent, (NameAndVersion)name, parentCategory)
        {
        }

        public ConcreteTypeSymbol(ElementKind kind, ISymbol parent, NameAndVersion name, Category parentCategory) 
            : base(kind, parent, name, parentCategory)
        {
        }

        /// <summary>
        /// This symbol is a definition and not an instantiation, so it has no type arguments, no
        /// separate Definition and IsTypeInstance is false.
        /// </summary>
        public ImmutableArray<ITypeSymbol> Arguments => ImmutableArray<ITypeSymbol>.Empty;

        public IConcreteTypeSymbol ContainingType { get; set; }

        public IConcreteTypeSymbol Definition => null;

        public bool IsAllowedInTypeConstraint { get; set; }

        public bool IsBoundToType { get; set; }

        public bool IsRefLikeType { get; set; }

        /// <summary>
        /// Derived on each read, e.g. two entries in Parameters give true and an empty array gives
        /// false.
        /// </summary>
        public bool IsGeneric => Parameters.Length > 0;

        public bool IsImmutableDefinition { get; set; }

        public bool IsNested => ContainingType != null;

        public bool IsTypeInstance => false;

        public bool IsValueType { get; set; }

        public bool IsAbstract { get; set; }

        public bool IsInterface { get; set; }

        public bool IsSealed { get; set; }

        public bool IsStatic { get; set; }

        public bool IsTuple { get; set; }

        public uint Rank { get; set; }

        public ImmutableArray<IConcreteTypeSymbol> NestedTypes => ImmutableArray<IConcreteTypeSymbol>.Empty;

        /// <summary>
        /// A lazy filter over the current DirectSuperTypes, re-evaluated on every enumeration, so
        /// it reflects later assignments to that array.
        /// </summary>
        public IEnumerable<IConcreteTypeSymbol> Interfaces => DirectSuperTypes.Where(t => t.IsInterface);

        public IOperationDefinitionSymbol DefaultOperation { get; set; }

        public bool TypeParametersAreExplicitIfAny { get; set; }

        /// <summary>
        /// Any ITypeSymbol that is not a ConcreteTypeSymbol becomes null through the as-cast and
        /// compares unequal, because this is never reference-equal to null.
        /// </summary>
        public bool Equals(ITypeSymbol other) => Equals(other as ConcreteTypeSymbol);

        /// <summary>
        /// Identity only: two symbols with the same name, kind and members are still unequal.
        /// </summary>
        public bool Equals(ConcreteTypeSymbol other) => ReferenceEquals(this, other);

        public override T Dispatch<T>(ISymbolVisitor<T> visitor)
        {
            // The cast picks the IConcreteTypeSymbol overload of Visit at compile time, so
            // visitors handle this as a concrete type.
            return visitor.Visit(this as IConcreteTypeSymbol);
        }
    }
}
