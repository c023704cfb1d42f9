/*
 * Disposes the input unless it is null, then hands the same reference on.
 */
namespace _CoreLibBasics_.Primitive.IDisposable
{
    public static class _Operations_
    {
        public static void Dispose(global::System.IDisposable Input, out global::System.IDisposable Output)
        {
            Input?.Dispose();
            Output = Input;
        }
    }
}
