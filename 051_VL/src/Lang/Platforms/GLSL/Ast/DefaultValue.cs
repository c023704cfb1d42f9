/*
 * GLSL expression node for the default value of the given type.
 */
namespace VL.Lang.Platforms.GLSL.Ast
{
    class DefaultValue : Expression
    {
        public DefaultValue(Type type)
            : base(type, ExpressionType.Default)
        {
        }
    }
}
