/*
 * GLSL statement node that evaluates a single expression as a standalone statement.
 */
namespace VL.Lang.Platforms.GLSL.Ast
{
    class ExpressionStatement : Statement
    {
        public ExpressionStatement(Expression expression)
            : base(StatementType.Expression)
        {
            this.Expression = expression;
        }

        public Expression Expression { get; private set; }
    }
}
