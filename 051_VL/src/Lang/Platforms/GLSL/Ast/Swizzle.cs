/*
 * GLSL vector swizzle node made of a vector expression and an access string that selects
 * components. The result type is supplied by the caller, not derived from the vector.
 */
using System;
namespace VL.Lang.Platforms.GLSL.Ast
{
    class Swizzle : Expression
    {
        public Swizzle(Expression vector, string access, Type type)
            : base(type, ExpressionType.Swizzle)
        {
            Vector = vector;
            Access = access;
        }

        public Expression Vector { get; private set; }
        public string Access { get; private set; }
    }
}
