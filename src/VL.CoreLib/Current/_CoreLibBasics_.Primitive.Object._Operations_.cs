/*
 * Basic object operations: a null of a reference type, a null test with both polarities, a
 * type-checked cast with a fallback, and a ToString that accepts null.
 */
namespace _CoreLibBasics_.Primitive.Object
{
    public static partial class _Operations_
    {
        public static void NULL<T>(out T Output) where T : class
        {
            Output = null;
        }

        public static void IsAssigned(object Input, out bool Result, out bool Not_Assigned)
        {
            Result = Input != null;
            Not_Assigned = !Result;
        }

        /// <summary>The input as T when it is one, else the given default.</summary>
        public static void CastAs<T>(object Input, T Default, out T Output, out bool Success)
        {
            Success = Input is T;
            Output = Success ? (T)Input : Default;
        }

        public static void ToString(object Input, out string Output)
        {
            // A null input, or a ToString that returns null, gives an empty string.
            Output = Input?.ToString() ?? "";
        }
    }
}
