/*
 * One case of a GLSL switch. It holds a constant label, a flag marking the default case, and its
 * body statements. The body is copied into a new list at construction, so later changes to the
 * passed sequence do not affect the case.
 */
using System.Collections.Generic;
using System.Linq;

namespace VL.Lang.Platforms.GLSL.Ast
{
    class SwitchCase
    {
        public SwitchCase(ConstantExpression expression, bool isDefault, IEnumerable<Statement> body)
        {
            this.Expression = expression;
            this.IsDefault = isDefault;
            Body = body.ToList();
        }

        public List<Statement> Body { get; private set; }
        public ConstantExpression Expression { get; private set; }
        public bool IsDefault { get; private set; }
    }
}
