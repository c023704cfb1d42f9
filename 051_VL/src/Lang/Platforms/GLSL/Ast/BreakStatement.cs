/*
 * GLSL break statement node, carrying nothing beyond its Break kind.
 */
namespace VL.Lang.Platforms.GLSL.Ast
{
    class BreakStatement : Statement
    {
        public BreakStatement()
            : base(StatementType.Break)
        {
        }
    }
}
