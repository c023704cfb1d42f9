/*
 * Represents constant values of the symbol model, each tied to its concrete type and visited
 * through IValueVisitor. Primitive, enum, product, foreign, array and function values wrap their
 * payload as given, except that lazy sequences are memoized. The extension methods read these
 * values back: Unbox goes through a singleton visitor that returns the raw object, the enum
 * helpers compare underlying values, and GetFieldValue finds a product field by its position in
 * the type's field list.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace VL.Lang.Symbols
{
    public abstract class Value : IValue
    {
        private readonly ConcreteType type;

        public abstract T Dispatch<T>(IValueVisitor<T> visitor);

        public Value(ConcreteType type)
        {
            this.type = type;
        }

        public ConcreteType Type => type;

        public override string ToString()
        {
            // Renders through Values.RenderAsString with no format and no format provider.
            return Symbols.Values.RenderAsString(this, null, null, 128);
        }
    }

    public class PrimitiveValue : Value, IPrimitiveValue, IFormattable
    {
        private readonly object value;

        public PrimitiveValue(ConcreteType type, object value) : base(type)
        {
            this.value = value;
        }

        public object Value => value;

        public override T Dispatch<T>(IValueVisitor<T> visitor)
        {
            // The value's type picks the visitor overload, checking Numeric first and then
            // StringType; a primitive of any other type throws NotImplementedException.
            var numeric = Type as Numeric;
            if (numeric != null)
            {
                return visitor.Visit(this, numeric);
            }

            var text = Type as StringType;
            if (text != null)
            {
                return visitor.Visit(this, text);
            }

            throw new NotImplementedException();
        }

        public string ToString(string format, IFormatProvider formatProvider)
        {
            return Values.RenderAsString(this, format, formatProvider, 128);
        }
    }

    public class EnumValue : Value, IEnumValue
    {
        private readonly IPrimitiveValue value;

        public EnumValue(EnumType type, IPrimitiveValue value) : base(type)
        {
            this.value = value;
        }

        public IPrimitiveValue Value => value;

        public override T Dispatch<T>(IValueVisitor<T> visitor)
        {
            return visitor.Visit(this);
        }
    }

    public class ProductValue : Value, IProductValue
    {
        private readonly IEnumerable<IValue> fields;

        public ProductValue(ProductType type, IEnumerable<IValue> fields) : base(type)
        {
            // Memoize keeps a lazy field sequence from being evaluated again on each read.
            this.fields = fields.Memoize();
        }

        public IEnumerable<IValue> Fields => fields;

        public override T Dispatch<T>(IValueVisitor<T> visitor)
        {
            return visitor.Visit(this);
        }
    }

    public class ForeignValue : Value, IForeignValue
    {
        private readonly object value;

        public ForeignValue(ConcreteType type, object value = null) : base(type)
        {
            this.value = value;
        }

        public object Value => value;

        public override T Dispatch<T>(IValueVisitor<T> visitor)
        {
            return visitor.Visit(this);
        }
    }

    public class ArrayValue : Value, IArrayValue
    {
        private readonly int count;
        private readonly IEnumerable<IValue> values;

        public ArrayValue(ArrayType type, int count, IEnumerable<IValue> values) : base(type)
        {
            // Count is stored as given and is not checked against the number of values.
            this.count = count;
            this.values = values.Memoize();
        }

        public int Count => count;

        public IEnumerable<IValue> Values => values;

        public override T Dispatch<T>(IValueVisitor<T> visitor)
        {
            return visitor.Visit(this);
        }
    }

    public class FuncValue : ForeignValue, IFuncValue
    {
        public FuncValue(FuncType type, object value = null): base(type, value)
        {
        }

        public override T Dispatch<T>(IValueVisitor<T> visitor)
        {
            return visitor.Visit(this);
        }
    }

    public static class ValueExtensions
    {
        public static EnumType.EnumEntry GetCurrentEntry(this IEnumValue value)
        {
            var enume = value.Type as EnumType;
            // Scans entries in order and returns the first whose underlying value equals this
            // one's by object.Equals. Boxed types must therefore match: an entry holding Int32 1
            // does not match a value holding Int64 1. Returns null when nothing matches.
            foreach (var entry in enume.Entries)
            {
                if (entry.Value.Value.Equals(value.Value.Value))
                {
                    return entry;
                }
            }
            return null;
        }

        public static bool Is(this IEnumValue value, object entry)
        {
            // Both sides must unbox to int, or the casts throw InvalidCastException; an enum value
            // whose primitive holds Int32 3 equals an entry of 3.
            return (int)Unbox((IValue)value) == (int)entry;
        }

        public static object Unbox(this IValue value)
        {
            return value.Dispatch(Unboxer.Instance);
        }

        public static T Unbox<T>(this IValue value)
        {
            return (T)Unbox(value);
        }

        public static IValue GetFieldValue(this IProductValue value, ProductTypeField field)
        {
            var type = value.Type as ProductType;
            var i = 0;
            // Fields are matched by reference, so a field taken from a definition does not match
            // the specialized field objects of an instance type. For a match at index 2, the
            // value's third field is returned.
            foreach (var f in type.Fields)
            {
                if((object)f == (object)field)
                    return value.Fields.Skip(i).First();
                i++;
            }
            throw new ArgumentException($"{field} is not a field of the type {type}.", nameof(field));
        }

        public static IValue GetFieldValue(this IProductValue value, string fieldName)
        {
            var type = value.Type as ProductType;
            // First throws InvalidOperationException when no field has that name; with duplicate
            // names, the first one wins.
            var field = type.Fields.First(f => f.Name == fieldName);
            return value.GetFieldValue(field);
        }

        private class Unboxer : ValueVisitor<object>
        {
            /// <summary>
            /// Single shared instance; the private constructor keeps any others from being made.
            /// </summary>
            public static readonly Unboxer Instance = new Unboxer();

            private Unboxer()
            {
            }

            public override object Visit(IPrimitiveValue value)
            {
                return value.Value;
            }

            public override object Visit(IEnumValue value)
            {
                // Unwraps an enum to its primitive and returns that primitive's raw object.
                return Visit(value.Value);
            }

            public override object Visit(IForeignValue value)
            {
                return value.Value;
            }
        }
    }
}
