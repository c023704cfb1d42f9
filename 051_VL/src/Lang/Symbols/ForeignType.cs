/*
 * Concrete type kind with no members of its own; its CreateInstance(Category) yields another
 * foreign type, and it passes itself to the visitor's Visit.
 */
namespace VL.Lang.Symbols
{
    public class ForeignType : ConcreteType
    {
        public ForeignType(Category parentCategory)
            : base(parentCategory)
        {
        }

        protected override ConcreteType CreateInstance(Category parentCategory)
        {
            return new ForeignType(parentCategory);
        }

        public override T Dispatch<T>(ITypeVisitor<T> visitor)
        {
            return visitor.Visit(this);
        }
    }
}
