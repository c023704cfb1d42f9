/*
 * Defines instance symbols for product, array, function, interface and foreign types, each pairing
 * a type definition with concrete type arguments and exposing that definition under its specific
 * interface. It also defines a TypeVisitor base class. Each instance's Dispatch overloads cast it
 * to its specific interface so the matching Visit overload runs. In TypeVisitor, any overload that
 * is not overridden passes the call up to a more general one, ending in default(T).
 */
using System.Collections.Generic;
using System.Linq;
using VL.Model;

namespace VL.Lang.Symbols
{
    class ProductTypeInstanceSymbol : ConcreteTypeInstanceSymbol, IProductTypeSymbol
    {
        public ProductTypeInstanceSymbol(IProductTypeSymbol definition, IEnumerable<ITypeSymbol> arguments, IConcreteTypeSymbol containingType) : base(definition, arguments, containingType)
        {
        }

        public new IProductTypeSymbol Definition
        {
            get
            {
                return (IProductTypeSymbol)base.Definition;
            }
        }

        /// <summary>
        /// Two Dispatch overrides exist because symbol visitors and type visitors are separate
        /// interfaces, and each must reach the product overload.
        /// </summary>
        public override T Dispatch<T>(ISymbolVisitor<T> visitor)
        {
            return visitor.Visit((IProductTypeSymbol)this);
        }

        public override T Dispatch<T>(ITypeVisitor<T> visitor)
        {
            return visitor.Visit((IProductTypeSymbol)this);
        }
    }

    class ArrayTypeInstanceSymbol : ConcreteTypeInstanceSymbol, IArrayTypeSymbol
    {
        /// <summary>
        /// Array and function instances pass null as the containing type, unlike the product,
        /// interface and foreign instances.
        /// </summary>
        public ArrayTypeInstanceSymbol(IArrayTypeSymbol definition, IEnumerable<ITypeSymbol> arguments) : base(definition, arguments, null)
        {
        }

        public new IArrayTypeSymbol Definition
        {
            get
            {
                return (IArrayTypeSymbol)base.Definition;
            }
        }

        /// <summary>
        /// The size comes from the definition, not from the type arguments.
        /// </summary>
        public int? Size
        {
            get
            {
                return Definition.Size;
            }
        }

        public ITypeSymbol ElementType
        {
            get
            {
                // The element type is the first type argument, and indexing throws if Arguments is
                // empty.
                return Arguments[0];
            }
        }

        public override T Dispatch<T>(ISymbolVisitor<T> visitor)
        {
            return visitor.Visit((IArrayTypeSymbol)this);
        }

        public override T Dispatch<T>(ITypeVisitor<T> visitor)
        {
            return visitor.Visit((IArrayTypeSymbol)this);
        }
    }

    class FuncTypeInstanceSymbol : ConcreteTypeInstanceSymbol, IFuncTypeSymbol
    {
        public FuncTypeInstanceSymbol(IFuncTypeSymbol definition, IEnumerable<ITypeSymbol> arguments) : base(definition, arguments, null)
        {
        }

        public new IFuncTypeSymbol Definition
        {
            get
            {
                return (IFuncTypeSymbol)base.Definition;
            }
        }


        public int InputCount
        {
            get
            {
                return Definition.InputCount;
            }
        }

        public int OutputCount
        {
            get
            {
                return Definition.OutputCount;
            }
        }

        public int PinCount
        {
            get
            {
                return Definition.PinCount;
            }
        }

        /// <summary>
        /// All type arguments serve as pin types, inputs first and then outputs. Example: with
        /// InputCount 2, OutputCount 1 and arguments [A, B, R], InputTypes yields A and B and
        /// OutputTypes yields R.
        /// </summary>
        public IReadOnlyList<ITypeSymbol> PinTypes => Arguments;

        public IEnumerable<ITypeSymbol> InputTypes =>  PinTypes.Take(InputCount);

        public IEnumerable<ITypeSymbol> OutputTypes => PinTypes.Skip(InputCount).Take(OutputCount);
        
        private IOperationDefinitionSymbol _regionDefinition;
        public IOperationDefinitionSymbol DelegateRegionDefinition
        {
            get
            {
                if (_regionDefinition == null)
                {
                    // The definition's region is specialized for this instance on first read and
                    // kept in _regionDefinition for later reads.
                    _regionDefinition = Definition.DelegateRegionDefinition.Specialize(this);
                }
                return _regionDefinition;
            }
        }



        public override T Dispatch<T>(ISymbolVisitor<T> visitor)
        {
            return visitor.Visit((IFuncTypeSymbol)this);
        }

        public override T Dispatch<T>(ITypeVisitor<T> visitor)
        {
            return visitor.Visit((IFuncTypeSymbol)this);
        }
    }

    class InterfaceTypeInstanceSymbol : ConcreteTypeInstanceSymbol, IInterfaceTypeSymbol
    {
        public InterfaceTypeInstanceSymbol(IInterfaceTypeSymbol definition, IEnumerable<ITypeSymbol> arguments, IConcreteTypeSymbol containingType) : base(definition, arguments, containingType)
        {
        }

        public new IInterfaceTypeSymbol Definition
        {
            get
            {
                return (IInterfaceTypeSymbol)base.Definition;
            }
        }

        public bool IsFullyImported => Definition.IsFullyImported;

        public override T Dispatch<T>(ISymbolVisitor<T> visitor)
        {
            return visitor.Visit((IInterfaceTypeSymbol)this);
        }

        public override T Dispatch<T>(ITypeVisitor<T> visitor)
        {
            return visitor.Visit((IInterfaceTypeSymbol)this);
        }
    }

    class ForeignTypeInstanceSymbol : ConcreteTypeInstanceSymbol, IForeignTypeSymbol
    {
        public ForeignTypeInstanceSymbol(IForeignTypeSymbol definition, IEnumerable<ITypeSymbol> arguments, IConcreteTypeSymbol containingType) : base(definition, arguments, containingType)
        {
        }

        public new IForeignTypeSymbol Definition
        {
            get
            {
                return (IForeignTypeSymbol)base.Definition;
            }
        }

        public override T Dispatch<T>(ISymbolVisitor<T> visitor)
        {
            return visitor.Visit((IForeignTypeSymbol)this);
        }

        public override T Dispatch<T>(ITypeVisitor<T> visitor)
        {
            return visitor.Visit((IForeignTypeSymbol)this);
        }
    }

    /// <summary>
    /// TypeVisitor serving two purpose:
    /// 1) Because default interface methods are not available yet
    ///     we use this class as a base class for all type visitors
    ///     
    /// 2) A type visitor that visits all types that are not composite. If you want to visit 
    /// all pins and all types, then revert to the SymbolVisitor
    /// </summary>
    /// <typeparam name="T"></typeparam>
    public class TypeVisitor<T> : ITypeVisitor<T>
    {
        /// <summary>
        /// This is the end of every fallback chain, so a visitor that overrides nothing returns
        /// default(T), such as null or 0, for every type.
        /// </summary>
        public virtual T Visit(ITypeSymbol type)
        {
            return default(T);
        }

        public virtual T Visit(IConcreteTypeSymbol type)
        {
            return Visit((ITypeSymbol)type);
        }

        public virtual T Visit(IProductTypeSymbol type)
        {
            return Visit((IConcreteTypeSymbol)type);
        }

        public virtual T Visit(IArrayTypeSymbol type)
        {
            return Visit((IConcreteTypeSymbol)type);
        }

        public virtual T Visit(IPrimitiveTypeSymbol type)
        {
            return Visit((IConcreteTypeSymbol)type);
        }

        /// <summary>
        /// Example chain: a numeric type falls back to the primitive overload, then to the concrete
        /// overload, then to ITypeSymbol, and finally to default(T).
        /// </summary>
        public virtual T Visit(INumericTypeSymbol type)
        {
            return Visit((IPrimitiveTypeSymbol)type);
        }

        public virtual T Visit(IStringTypeSymbol type)
        {
            return Visit((IPrimitiveTypeSymbol)type);
        }

        public virtual T Visit(IEnumTypeSymbol type)
        {
            return Visit((IConcreteTypeSymbol)type);
        }

        public virtual T Visit(IFuncTypeSymbol type)
        {
            return Visit((IConcreteTypeSymbol)type);
        }

        /// <summary>
        /// Type parameters are not concrete types, so they skip the concrete overload and go
        /// straight to ITypeSymbol.
        /// </summary>
        public virtual T Visit(ITypeParameterSymbol type)
        {
            return Visit((ITypeSymbol)type);
        }

        public virtual T Visit(IInterfaceTypeSymbol type)
        {
            return Visit((IConcreteTypeSymbol)type);
        }

        public virtual T Visit(IForeignTypeSymbol type)
        {
            return Visit((IConcreteTypeSymbol)type);
        }
    }
}
