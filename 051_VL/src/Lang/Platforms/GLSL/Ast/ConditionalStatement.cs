/*
 * GLSL if/else statement node that pairs a condition expression with a true-branch statement and a
 * false-branch statement. The constructor stores all three as given and does no null checks.
 */
namespace VL.Lang.Platforms.GLSL.Ast
{
    class ConditionalStatement : Statement
    {
        public ConditionalStatement(Expression condition, Statement trueBranch, Statement falseBranch)
            : base(StatementType.Conditional)
        {
            Condition = condition;
            TrueBranch = trueBranch;
            FalseBranch = falseBranch;
        }

        public Expression Condition { get; private set; }
        public Statement TrueBranch { get; private set; }
        public Statement FalseBranch { get; private set; }
    }
}
