namespace _CoreLibBasics_.Primitive.String
{
    // Current-generation String.Replace (out form) that VL.Audio.UI (009) calls.
    public static partial class _Operations_
    {
        /// <summary>Every occurrence of Old Value replaced by New Value (an empty Old Value changes nothing).</summary>
        public static void Replace(string Input, string Old_Value, string New_Value, out string Result)
            => Result = string.IsNullOrEmpty(Input) || string.IsNullOrEmpty(Old_Value) ? Input : Input.Replace(Old_Value, New_Value ?? "");
    }
}
