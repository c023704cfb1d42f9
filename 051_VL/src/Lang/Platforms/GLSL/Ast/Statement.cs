/*
 * Base GLSL statement node, recording only which statement kind the subclass is.
 */
namespace VL.Lang.Platforms.GLSL.Ast
{
    class Statement
    {
        public Statement(StatementType nodeType)
        {
            NodeType = nodeType;
        }

        public StatementType NodeType { get; private set; }
    }
}
