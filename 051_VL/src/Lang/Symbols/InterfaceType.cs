/*
 * Concrete type kind for interfaces that hands itself to either the visitor's immutable or its
 * mutable entry point.
 */
namespace VL.Lang.Symbols
{
    public class InterfaceType : ConcreteType
    {
        public InterfaceType(Category parentCategory)
            : base(parentCategory)
        {
        }

        protected override ConcreteType CreateInstance(Category parentCategory)
        {
            return new InterfaceType(parentCategory);
        }

        public override T Dispatch<T>(ITypeVisitor<T> visitor)
        {
            // Instances take this choice from their definition through HasImmutableDefinition, so
            // they are visited the same way as the definition.
            if (HasImmutableDefinition)
            {
                return visitor.VisitImmutable(this);
            }
            else
            {
                return visitor.VisitMutable(this);
            }
        }

        public bool IsFullyImported;
    }
}
