/*
 * GLSL statement node holding an ordered list of statements. The list starts empty, and callers
 * append to it after construction.
 */
using System.Collections.Generic;

namespace VL.Lang.Platforms.GLSL.Ast
{
    class BlockStatement : Statement
    {
        public BlockStatement()
            : base(StatementType.Block)
        {
            Statements = new List<Statement>();
        }

        public List<Statement> Statements { get; private set; }
    }
}
