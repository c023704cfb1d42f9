using System.Globalization;

namespace _CoreLibBasics_.Primitive.Integer32
{
    public static partial class _Operations_
    {
        /// <summary>Parses an integer written in the invariant culture; 0 and Success false when it does not parse.</summary>
        public static void TryParse(string String_In, out int Value_Out, out bool Success_Out)
        {
            Success_Out = int.TryParse(String_In, NumberStyles.Integer, CultureInfo.InvariantCulture, out Value_Out);
        }
    }
}
