/*
 * GLSL expression node that converts an inner expression to the given target type, which becomes
 * the node's type.
 */
namespace VL.Lang.Platforms.GLSL.Ast
{
    class Conversion : Expression
    {
        public Conversion(Type type, Expression innerExpression)
            : base(type, ExpressionType.Conversion)
        {
            InnerExpression = innerExpression;
        }

        public Expression InnerExpression { get; private set; }
    }
}
