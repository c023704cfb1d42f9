// Stand-in for Hef.Math.Interpreter (package not served): evaluates an arithmetic expression typed into a number
// box (numbers, + - * / %, parentheses) with the framework's own expression evaluator (DataTable.Compute).
using System;
using System.Data;
using System.Globalization;

namespace Hef.Math
{
    public class Interpreter
    {
        readonly DataTable table = new DataTable { Locale = CultureInfo.InvariantCulture };

        /// <summary>
        /// The value of the expression; throws (EvaluateException, SyntaxErrorException ...) when it is none.
        /// </summary>
        public double Calculate(string expression)
        {
            return Convert.ToDouble(table.Compute(expression, null), CultureInfo.InvariantCulture);
        }
    }
}
