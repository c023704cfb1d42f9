/*
 * Kinds of GLSL statement nodes, which subclasses pass to the Statement base.
 */
namespace VL.Lang.Platforms.GLSL.Ast
{
    enum StatementType
    {
        Expression,
        Block,

        Return,
        Break,

        LocalDeclaration,

        Switch,
        Conditional,

        For
    }
}
