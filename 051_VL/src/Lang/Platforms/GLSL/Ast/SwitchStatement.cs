/*
 * GLSL switch statement node made of a selector expression and its cases. The cases are copied
 * into a new list whether they arrive as a sequence or as params, and the params constructor's
 * cast makes it bind to the sequence constructor.
 */
using System.Collections.Generic;

namespace VL.Lang.Platforms.GLSL.Ast
{
    class SwitchStatement : Statement
    {
        public SwitchStatement(Expression expression, IEnumerable<SwitchCase> cases)
            : base(StatementType.Switch)
        {
            this.Expression = expression;
            Cases = new List<SwitchCase>(cases);
        }

        public SwitchStatement(Expression expression, params SwitchCase[] cases)
            : this(expression, (IEnumerable<SwitchCase>)cases)
        {
        }

        public Expression Expression { get; private set; }
        public List<SwitchCase> Cases { get; private set; }
    }
}
