/*
 * GLSL for-loop statement node made of init statements, a condition, increment statements and a
 * block body. Both constructors copy the init and increment sequences into new lists, so later
 * changes to the sequences passed in do not reach the node.
 */
using System.Collections.Generic;
using System.Linq;

namespace VL.Lang.Platforms.GLSL.Ast
{
    class ForStatement : Statement
    {
        /// <summary>
        /// Shorthand for a while-style loop: the init and increment lists are empty, which leaves
        /// only the condition and the body.
        /// </summary>
        public ForStatement(Expression condition, BlockStatement body)
            : this(Enumerable.Empty<Statement>(), condition, Enumerable.Empty<Statement>(), body)
        {

        }

        public ForStatement(
            IEnumerable<Statement> initStatements,
            Expression condition,
            IEnumerable<Statement> incrementStatements,
            BlockStatement body) : base(StatementType.For)
        {
            InitStatements = initStatements.ToList();
            Condition = condition;
            IncrementStatements = incrementStatements.ToList();
            Body = body;
        }

        public List<Statement> InitStatements { get; private set; }
        public Expression Condition { get; private set; }
        public List<Statement> IncrementStatements { get; private set; }
        public BlockStatement Body { get; private set; }
    }
}
