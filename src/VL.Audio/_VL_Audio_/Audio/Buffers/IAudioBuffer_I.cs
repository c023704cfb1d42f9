namespace _VL_Audio_.Audio.Buffers
{
    /// <summary>A block of audio samples kept in memory (recorded or loaded).</summary>
    public interface IAudioBuffer_I
    {
        float[] Data { get; }
    }
}
