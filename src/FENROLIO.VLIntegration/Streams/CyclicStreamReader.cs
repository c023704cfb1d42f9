using System;

namespace FENROLIO.Utils.Streams
{
    /// <summary>
    /// Reads a stream over and over: past its end it starts again at its start, so a shorter input
    /// fills any number of slices (an empty stream reads as default values).
    /// </summary>
    public sealed class CyclicStreamReader<T> : IDisposable
    {
        readonly IStreamReader<T> reader;

        public CyclicStreamReader(IStreamReader<T> reader)
        {
            this.reader = reader;
        }

        public T Read(int stride = 1)
        {
            if (reader.Length == 0)
                return default;
            if (reader.Eos)
                reader.Position %= reader.Length;
            var result = reader.Read(1);
            if (stride != 1)
                reader.Position = (reader.Position - 1 + stride) % reader.Length;
            return result;
        }

        public int Read(T[] buffer, int index, int length, int stride = 1)
        {
            for (int i = 0; i < length; i++)
                buffer[index + i] = Read(stride);
            return length;
        }

        public void Reset() => reader.Reset();

        public void Dispose() => reader.Dispose();
    }
}
