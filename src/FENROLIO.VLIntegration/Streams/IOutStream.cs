namespace FENROLIO.Utils.Streams
{
    /// <summary>
    /// A stream of slices an evaluator writes (an output pin); set Length before taking the writer.
    /// </summary>
    public interface IOutStream
    {
        int Length { get; set; }
    }

    public interface IOutStream<T> : IOutStream
    {
        IStreamWriter<T> GetWriter();
    }
}
