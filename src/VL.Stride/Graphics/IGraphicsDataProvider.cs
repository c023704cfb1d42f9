namespace VL.Stride.Graphics
{
    /// <summary>Data to upload into a buffer or texture (its bytes and their layout).</summary>
    public interface IGraphicsDataProvider
    {
        int SizeInBytes { get; }
    }
}
