/*
 * Models the built-in numeric and boolean types as immutable value types, each tagged with a
 * BuiltinNumericType that maps to the matching System.TypeCode. Min and Max are plain settable
 * values, rendering shows only the name, and the symbol source is always the global host.
 */
using System;
using System.Text;
using VL.Core;

namespace VL.Lang.Symbols
{
    public class Numeric : ConcreteType
    {
        public readonly BuiltinNumericType Builtin;
        public Numeric(BuiltinNumericType builtin, Category parentCategory = null)
            : base(parentCategory ?? SymbolHost.GSymbolHost.MathCategory)
        {
            IsImmutableDefinition = true;
            IsValueType = true;
            Builtin = builtin;
        }

        protected override ConcreteType CreateInstance(Category parentCategory)
        {
            throw new NotImplementedException();
        }

        public override ISymbolSource SymbolSource
        {
            get
            {
                return SymbolHost.GSymbolHost;
            }
        }

        public double Min
        {
            get;
            set;
        }
        public double Max
        {
            get;
            set;
        }
        
        public TypeCode TypeCode
        {
            get
            {
                // Float32 and Float64 map to Single and Double; any other tag throws
                // NotImplementedException.
                switch (Builtin)
                {
                    case BuiltinNumericType.Boolean:
                        return TypeCode.Boolean;
                    case BuiltinNumericType.Byte:
                        return TypeCode.Byte;
                    case BuiltinNumericType.Int32:
                        return TypeCode.Int32;
                    case BuiltinNumericType.Int64:
                        return TypeCode.Int64;
                    case BuiltinNumericType.Float32:
                        return TypeCode.Single;
                    case BuiltinNumericType.Float64:
                        return TypeCode.Double;
                    default:
                        throw new NotImplementedException();
                }
            }
        }


        public override T Dispatch<T>(ITypeVisitor<T> visitor)
        {
            return visitor.Visit(this);
        }

        internal override void AppendToRendering<T>(SymbolRendering r, StringBuilder b)
        {
            // Shows only Name, so no parameter count or argument list from the base rendering
            // appears.
            b.Append(Name);
        }
    }
}
