/*
 * GLSL expression node that assigns a source expression to a target. The node takes its type from
 * the target, not from the source.
 */
namespace VL.Lang.Platforms.GLSL.Ast
{
    class Assignment : Expression
    {
        public Assignment(Expression target, Expression source)
            : base(target.Type, ExpressionType.Assignment)
        {
            this.Target = target;
            this.Source = source;
        }

        public Expression Source { get; private set; }
        public Expression Target { get; private set; }
    }
}
