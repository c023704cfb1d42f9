/*
 * GLSL expression node that indexes an array. Its type is the array's element type, so the array
 * expression must have an ArrayType or the constructor's cast throws.
 */
using System;

namespace VL.Lang.Platforms.GLSL.Ast
{
    class ArrayIndexer : Expression
    {
        public ArrayIndexer(Expression array, Expression index)
            : base(((ArrayType)array.Type).ElementType, ExpressionType.ArrayIndex)
        {
            this.Array = array;
            this.Index = index;
        }

        public Expression Array { get; private set; }
        public Expression Index { get; private set; }
    }
}
