/*
 * GLSL expression node that creates a fixed-size array. Its type is an ArrayType built from the
 * element type and size, and both are also kept as separate properties.
 */
using System;
namespace VL.Lang.Platforms.GLSL.Ast
{
    class CreateArray : Expression
    {
        public CreateArray(Type elementType, int size)
            : base(new ArrayType(elementType, size), ExpressionType.CreateArray)
        {
            ElementType = elementType;
            Size = size;
        }

        public Type ElementType { get; private set; }
        public int Size { get; private set; }
    }
}
