/*
 * Extension method that wraps an input stream's reader in a cyclic reader.
 */
namespace FENROLIO.Utils.Streams
{
    public static class StreamUtils
    {
        public static CyclicStreamReader<T> GetCyclicReader<T>(this IInStream<T> stream) => new CyclicStreamReader<T>(stream.GetReader());
    }
}
