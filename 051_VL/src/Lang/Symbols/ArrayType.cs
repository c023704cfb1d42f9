/*
 * Describes array types in the symbol model, optionally with a fixed size. On a definition the
 * element type comes from the first type parameter, and on an instance from the first argument.
 * Instances made through ConcreteType.CreateInstance keep the size, the short rendering shows
 * arrays in brackets, and the symbol source is always the global host.
 */
using System;
using System.Linq;
using System.Text;

namespace VL.Lang.Symbols
{
    public class ArrayType : ConcreteType
    {
        public int? Size
        {
            get;
            private set;
        }

        public ArrayType(Category parentCategory, int size)
            : base(parentCategory)
        {
            Size = size;
        }

        public ArrayType(Category parentCategory)
            : base(parentCategory)
        {
        }

        public Type ElementType
        {
            get
            {
                // Index 0 means an array definition needs at least one type parameter and an
                // instance at least one argument; otherwise this throws.
                return IsTypeInstance ? Arguments[0] : Parameters[0];
            }
        }

        internal override void AppendToRendering<T>(SymbolRendering r, StringBuilder b)
        {
            // With short spreads, an element rendering as Float32 with size 4 gives "[Float32,
            // Size: 4]", and without a size gives "[Float32]". Otherwise the generic ConcreteType
            // rendering is used.
            if (r.ShortSpreads)
            {
                b.Append("[");
                ElementType.AppendToRendering<Type>(r, b);
                if (Size != null)
                {
                    b.Append(", Size: ");
                    b.Append(Size);
                }
                b.Append("]");
            }
            else
            {
                base.AppendToRendering<T>(r, b);
            }
        }

        protected override ConcreteType CreateInstance(Category parentCategory)
        {
            // Copying the size means every instance of a sized array definition is sized too.
            if (Size.HasValue)
                return new ArrayType(parentCategory, Size.Value);
            return new ArrayType(parentCategory);
        }

        public override ISymbolSource SymbolSource
        {
            get { return SymbolHost.GSymbolHost; }
        }

        public override T Dispatch<T>(ITypeVisitor<T> visitor)
        {
            return visitor.Visit(this);
        }
    }
}
