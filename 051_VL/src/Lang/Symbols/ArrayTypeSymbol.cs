/*
 * Defines the concrete type-symbol kinds for arrays, delegates, enums, interfaces and foreign
 * types, each a ConcreteTypeSymbol with no parent symbol unless one is passed in. Array, func,
 * interface and foreign types turn type arguments into their matching instance symbol through
 * CreateInstance, while enums throw. All five classes implement both Dispatch overloads, so a
 * symbol visitor or type visitor reaches the overload for the exact class. Element, pin and base
 * types are read positionally from the inherited Parameters or DirectSuperTypes lists, so those
 * lists must already hold the expected entries.
 */
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;
using VL.Core;
using VL.Model;

namespace VL.Lang.Symbols
{
    public class ArrayTypeSymbol : ConcreteTypeSymbol, IArrayTypeSymbol
    {
        /// <summary>
        /// Sized arrays; the other constructor leaves Size null, which the renderer treats as an
        /// unsized array.
        /// </summary>
        public ArrayTypeSymbol(NameAndVersion name, Category parentCategory, int size)
            : base(
                  kind: ElementKind.ArrayType, 
                  parent: null, 
                  name: name, 
                  parentCategory: parentCategory)
        {
            Size = size;
        }

        public ArrayTypeSymbol(NameAndVersion name, Category parentCategory)
            : base(
                  kind: ElementKind.ArrayType,
                  parent: null,
                  name: name,
                  parentCategory: parentCategory)
        {
        }

        public int? Size { get; private set; }

        /// <summary>
        /// The element type is the first type parameter, so Parameters must hold at least one entry
        /// before this is read.
        /// </summary>
        public ITypeSymbol ElementType => Parameters[0];

        /// <summary>
        /// containingType is ignored; an array instance depends only on this definition and its
        /// arguments.
        /// </summary>
        public override ConcreteTypeInstanceSymbol CreateInstance(IReadOnlyList<ITypeSymbol> arguments, IConcreteTypeSymbol containingType)
        {
            return new ArrayTypeInstanceSymbol(this, arguments);
        }

        public override T Dispatch<T>(ISymbolVisitor<T> visitor)
        {
            return visitor.Visit(this);
        }

        public override T Dispatch<T>(ITypeVisitor<T> visitor)
        {
            return visitor.Visit(this);
        }
    }

    /// <summary>
    /// Delegate type with a fixed number of input and output pins whose types are its type
    /// parameters, inputs first.
    /// </summary>
    public class FuncTypeSymbol : ConcreteTypeSymbol, IFuncTypeSymbol
    {
        IOperationDefinitionSymbol _regionDefinition;

        /// <summary>
        /// The name comes from the pin counts, so two func types with the same counts share a name.
        /// </summary>
        private FuncTypeSymbol(Category category, int inputCount, int outputCount)
            : base(
                  kind: ElementKind.FuncType,
                  parent: null,
                  name: NameAndVersion.GetNameForDelegate(inputCount, outputCount), 
                  parentCategory: category)
        {
            InputCount = inputCount;
            OutputCount = outputCount;
        }

        /// <summary>
        /// Func types here are never instances of another func type, so there is no definition to
        /// point to.
        /// </summary>
        public IFuncTypeSymbol Definition => null;
        public int InputCount { get; private set; }
        public int OutputCount { get; private set; }
        /// <summary>
        /// With InputCount 2 and OutputCount 1, PinCount is 3; InputTypes are Parameters[0..1] and
        /// OutputTypes is Parameters[2].
        /// </summary>
        public int PinCount => InputCount + OutputCount;
        public IReadOnlyList<ITypeSymbol> PinTypes => Parameters;
        public IEnumerable<ITypeSymbol> InputTypes => PinTypes.Take(InputCount);
        public IEnumerable<ITypeSymbol> OutputTypes => PinTypes.Skip(InputCount).Take(OutputCount);

        /// <summary>
        /// Built on first read by GetDelegateRegionDefinition, which always returns a new object,
        /// and cached so later reads return the same region definition.
        /// </summary>
        public IOperationDefinitionSymbol DelegateRegionDefinition
        {
            get
            {
                if (_regionDefinition == null)
                    _regionDefinition = this.GetDelegateRegionDefinition();
                return _regionDefinition;
            }
        }

        public override ConcreteTypeInstanceSymbol CreateInstance(IReadOnlyList<ITypeSymbol> arguments, IConcreteTypeSymbol containingType)
        {
            return new FuncTypeInstanceSymbol(definition: this, arguments: arguments);
        }

        public override T Dispatch<T>(ISymbolVisitor<T> visitor)
        {
            return visitor.Visit(this);
        }

        public override T Dispatch<T>(ITypeVisitor<T> visitor)
        {
            return visitor.Visit(this);
        }
    }

    /// <summary>
    /// Enum type whose single direct supertype is the underlying base type given at construction.
    /// </summary>
    public class EnumTypeSymbol : ConcreteTypeSymbol, IEnumTypeSymbol
    {
        public EnumTypeSymbol(IConcreteTypeSymbol baseType, NameAndVersion name, Category parentCategory)
            : base(kind: ElementKind.EnumType,
                  parent: null,
                  name: name,
                  parentCategory: parentCategory)
        {
            this.DirectSuperTypesOfDefinition = ImmutableArray.Create(baseType);
        }

        /// <summary>
        /// Not set by the constructor, so it stays null until a caller assigns the entries.
        /// </summary>
        public IEnumerable<EnumEntry> Entries { get; set; }

        /// <summary>
        /// Reads the first direct supertype, the one supplied as baseType.
        /// </summary>
        public IConcreteTypeSymbol BaseType => DirectSuperTypes[0];

        /// <summary>
        /// Enums take no type arguments, so instantiation is rejected.
        /// </summary>
        public override ConcreteTypeInstanceSymbol CreateInstance(IReadOnlyList<ITypeSymbol> arguments, IConcreteTypeSymbol containingType)
        {
            throw new System.NotSupportedException();
        }

        public override T Dispatch<T>(ISymbolVisitor<T> visitor)
        {
            return visitor.Visit(this);
        }

        public override T Dispatch<T>(ITypeVisitor<T> visitor)
        {
            return visitor.Visit(this);
        }
    }

    public class InterfaceTypeSymbol : ConcreteTypeSymbol, IInterfaceTypeSymbol
    {
        public InterfaceTypeSymbol(ElementKind kind, NameAndVersion name, Category parentCategory, ISymbol parent = null) 
            : base(kind, parent, name, parentCategory)
        {
        }

        /// <summary>
        /// Only code inside this assembly can set the import flag; it starts false.
        /// </summary>
        public bool IsFullyImported
        {
            get; internal set;
        }

        public override ConcreteTypeInstanceSymbol CreateInstance(IReadOnlyList<ITypeSymbol> arguments, IConcreteTypeSymbol containingType)
        {
            return new InterfaceTypeInstanceSymbol(this, arguments, containingType);
        }

        public override T Dispatch<T>(ISymbolVisitor<T> visitor)
        {
            return visitor.Visit(this);
        }

        public override T Dispatch<T>(ITypeVisitor<T> visitor)
        {
            return visitor.Visit(this);
        }
    }

    public class ForeignTypeSymbol : ConcreteTypeSymbol, IForeignTypeSymbol
    {
        /// <summary>
        /// Unlike the array, func and enum types, interface and foreign types take their element
        /// kind and an optional parent from the caller.
        /// </summary>
        public ForeignTypeSymbol(ElementKind kind, NameAndVersion name, Category parentCategory, ISymbol parent = null)
            : base(kind, parent, name, parentCategory)
        {
        }

        public override ConcreteTypeInstanceSymbol CreateInstance(IReadOnlyList<ITypeSymbol> arguments, IConcreteTypeSymbol containingType)
        {
            return new ForeignTypeInstanceSymbol(this, arguments, containingType);
        }

        public override T Dispatch<T>(ISymbolVisitor<T> visitor)
        {
            return visitor.Visit(this);
        }

        public override T Dispatch<T>(ITypeVisitor<T> visitor)
        {
            return visitor.Visit(this);
        }
    }
}
