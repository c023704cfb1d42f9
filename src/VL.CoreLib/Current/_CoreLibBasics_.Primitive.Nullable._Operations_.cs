/*
 * Wraps a struct value in a nullable, so the result always has a value and HasValue is true.
 */
namespace _CoreLibBasics_.Primitive.Nullable
{
    public static class _Operations_
    {
        /// <summary>A nullable holding the value.</summary>
        public static void Create<T>(global::VL.Core.NodeContext Node_Context, T Value, out T? Output) where T : struct
        {
            Output = Value;
        }
    }
}
