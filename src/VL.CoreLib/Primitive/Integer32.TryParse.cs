using System.Globalization;

namespace _CoreLibBasics_.Primitive.Integer32
{
    public static partial class _Operations_
    {
        /// <summary>Parses an integer written in the invariant culture; Success false and 0 when it does not parse.</summary>
        public static void TryParse(string Input, out bool Success, out int Value)
        {
            Success = int.TryParse(Input, NumberStyles.Integer, CultureInfo.InvariantCulture, out Value);
        }
    }
}
