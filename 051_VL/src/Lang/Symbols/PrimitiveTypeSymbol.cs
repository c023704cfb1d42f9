/*
 * Defines primitive type symbols: a base class that derives a System.TypeCode from its element
 * kind, numeric types with settable Min and Max that default to the Math category, and the string
 * type. Primitive types reject instantiation with type arguments.
 */
using System.Collections.Generic;
using VL.Core;
using VL.Model;

namespace VL.Lang.Symbols
{
    public class PrimitiveTypeSymbol : ConcreteTypeSymbol, IPrimitiveTypeSymbol
    {
        public PrimitiveTypeSymbol(ElementKind kind, NameAndVersion name, Category parentCategory)
            : base(kind, parent: null, name: name, parentCategory: parentCategory)
        {
        }

        /// <summary>
        /// Keeps only the low five bits of the element kind, a value from 0 to 31, and casts it to
        /// TypeCode.
        /// </summary>
        public System.TypeCode TypeCode { get { return (System.TypeCode)((uint)Kind & 0x1Fu); } }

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

    /// <summary>
    /// NumericTypeSymbol overrides only the type-visitor dispatch; symbol visitors reach the
    /// inherited PrimitiveTypeSymbol overload.
    /// </summary>
    public class NumericTypeSymbol : PrimitiveTypeSymbol, INumericTypeSymbol
    {
        public NumericTypeSymbol(ElementKind kind, NameAndVersion name, Category parentCategory = null)
            : base(kind, name, parentCategory ?? Category.Math)
        {
        }

        /// <summary>
        /// Min and Max are plain settable values and default to 0 until assigned.
        /// </summary>
        public double Min { get; set; }
        public double Max { get; set; }

        public override T Dispatch<T>(ITypeVisitor<T> visitor)
        {
            return visitor.Visit(this);
        }
    }

    public class StringTypeSymbol : PrimitiveTypeSymbol, IStringTypeSymbol
    {
        /// <summary>
        /// Kind, name and category are fixed, so every instance describes the same String type.
        /// </summary>
        public StringTypeSymbol()
            : base(ElementKind.StringType, "String", Category.Primitive)
        {
        }

        public bool IsFileName { get; set; }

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
