using VL.Core;

namespace _VL_Audio_.Audio.Buffers
{
    /// <summary>An audio buffer: a fixed number of samples that writers fill and readers play or show.</summary>
    public sealed class Buffer_C : IAudioBuffer_I
    {
        public Buffer_C(float[] data)
        {
            Data = data ?? new float[0];
        }

        public float[] Data { get; }

        public static Buffer_C Create(NodeContext Node_Context, int Size) => new Buffer_C(new float[System.Math.Max(0, Size)]);

        public static Buffer_C CreateDefault() => new Buffer_C(new float[0]);
    }
}
