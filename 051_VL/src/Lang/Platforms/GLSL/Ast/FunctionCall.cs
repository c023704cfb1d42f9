/*
 * GLSL call expression node whose type is the called function's return type. All constructors lead
 * into the one that takes hasThis. When hasThis is true, the first argument is split off as
 * ThisArgument and the rest form Arguments. Otherwise every argument goes to Arguments and
 * ThisArgument is null. IsInfix is read from the function definition on each access.
 */
using System.Collections.Generic;
using System.Linq;

namespace VL.Lang.Platforms.GLSL.Ast
{
    /// <summary>
    /// Represents a function call.
    /// </summary>
    class FunctionCall : Expression
    {
        public FunctionCall(FunctionDefinition function, IEnumerable<Expression> arguments)
            : this(function, hasThis: false, arguments: arguments)
        {
        }

        /// <summary>
        /// The cast makes the call bind to the IEnumerable constructor instead of this params one.
        /// </summary>
        public FunctionCall(FunctionDefinition function, params Expression[] arguments)
            : this(function, arguments: (IEnumerable<Expression>)arguments)
        {
        }

        /// <summary>
        /// Argument is a this pointer.
        /// </summary>
        public FunctionCall(FunctionDefinition function, bool hasThis, IEnumerable<Expression> arguments)
            : base(function.ReturnType, ExpressionType.Call)
        {
            this.Function = function;
            // With hasThis, the arguments (a, b, c) give ThisArgument a and Arguments [b, c]. An
            // empty sequence makes First throw InvalidOperationException.
            var args = hasThis ? arguments.Skip(1) : arguments;
            this.Arguments = new List<Expression>(args);
            this.ThisArgument = hasThis ? arguments.First() : null;
        }

        public FunctionCall(FunctionDefinition function, bool hasThis, params Expression[] arguments)
            : this(function, hasThis, arguments: (IEnumerable<Expression>)arguments)
        {
        }

        public FunctionDefinition Function { get; private set; }
        public List<Expression> Arguments { get; private set; }
        public Expression ThisArgument { get; private set; }
        public bool IsInfix { get { return Function.IsInfix; } }
    }
}
