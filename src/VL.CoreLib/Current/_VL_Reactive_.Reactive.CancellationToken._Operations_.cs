/*
 * Gives CancellationToken.None as the default token, which is never cancelled.
 */
namespace _VL_Reactive_.Reactive.CancellationToken
{
    public static class _Operations_
    {
        public static global::System.Threading.CancellationToken CreateDefault() => global::System.Threading.CancellationToken.None;
    }
}
