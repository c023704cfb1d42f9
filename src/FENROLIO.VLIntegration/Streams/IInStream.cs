namespace FENROLIO.Utils.Streams
{
    /// <summary>
    /// A stream of slices an evaluator reads (an input pin).
    /// </summary>
    public interface IInStream
    {
        int Length { get; }
    }

    public interface IInStream<T> : IInStream
    {
        IStreamReader<T> GetReader();
    }
}
