using System.Collections.Generic;

namespace _CoreLibBasics_.Primitive.String
{
    // Current-generation operations (out-form) the Firmata library (047) calls.
    public static partial class _Operations_
    {
        public static void Concat(string Input, string Input_2, out string Output) => Output = string.Concat(Input, Input_2);

        public static void NewLine(out string Output) => Output = global::System.Environment.NewLine;

        /// <summary>The strings with the separator between them.</summary>
        public static void Join(string Separator, IEnumerable<string> Input, out string Output) => Output = string.Join(Separator ?? "", Input ?? new string[0]);
    }
}
