/*
 * Kinds of GLSL expression nodes, passed by the node constructors to the Expression base. They
 * cover unary and binary operators, array creation, indexing and length, and further kinds such as
 * calls, swizzles, bound variables, defaults, assignments and conversions.
 */
namespace VL.Lang.Platforms.GLSL.Ast
{
    internal enum ExpressionType
    {
        Negate,
        Not,
        ArrayLength,
        CreateArray,
        Add,
        Subtract,
        Multiply,
        Divide,
        Modulo,
        And,
        Or,
        ExclusiveOr,
        LessThan,
        LessThanOrEqual,
        GreaterThan,
        GreaterThanOrEqual,
        Equal,
        NotEqual,
        ArrayIndex,
        RightShift,
        LeftShift,
        Conditional,
        Constant,
        Parameter,
        Swizzle,
        MemberAccess,
        Call,
        Bound,
        Default,
        Assignment,
        Conversion,
    }
}
