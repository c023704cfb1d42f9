namespace _CoreLibBasics_.Primitive.String
{
    public static partial class _Operations_
    {
        public static void OperatorPlus(string Input, string Input_2, out string Output) => Output = Input + Input_2;

        /// <summary>Any text is a string: it is handed on, and parsing succeeds where there is one.</summary>
        public static void TryParse(string Input, out string Value, out bool Success)
        {
            Value = Input;
            Success = Input != null;
        }
    }
}
