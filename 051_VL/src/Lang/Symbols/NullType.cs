/*
 * Immutable concrete type kind whose nodes go straight into the category it is created in, and
 * which passes itself to the visitor.
 */
using System;
using VL.Core;

namespace VL.Lang.Symbols
{
    public class NullType : ConcreteType
    {
        public NullType(Category parentCategory)
            : base(parentCategory)
        {
            IsImmutableDefinition = true;
            // Setting this here means the lookup in DefaultCategoryForNodes, which would use a
            // sub-category named after the type, never runs.
            DefaultCategoryForNodes = parentCategory;
        }

        protected override ConcreteType CreateInstance(Category parentCategory)
        {
            throw new NotImplementedException();
        }

        public override T Dispatch<T>(ITypeVisitor<T> visitor)
        {
            return visitor.Visit(this);
        }
    }
}
