/*
 * GLSL return statement node that holds the returned expression as given.
 */
namespace VL.Lang.Platforms.GLSL.Ast
{
    class ReturnStatement : Statement
    {
        public ReturnStatement(Expression returnExpression)
            : base(StatementType.Return)
        {
            this.Expression = returnExpression;
        }

        public Expression Expression { get; private set; }
    }
}
