/*
 * GLSL expression node that refers to a variable declared earlier. It takes its type from the
 * variable definition it wraps.
 */
using System;

namespace VL.Lang.Platforms.GLSL.Ast
{
    /// <summary>
    /// A previously declared variable.
    /// </summary>
    class BoundExpression : Expression
    {
        public BoundExpression(VariableDefinition definition)
            : base(definition.Type, ExpressionType.Bound)
        {
            this.Definition = definition;
        }

        public VariableDefinition Definition { get; private set; }
    }
}
