using System;

namespace FENROLIO.Utils.Streams
{
    /// <summary>
    /// Writes a stream from its start; stride is how far the position moves after each slice written.
    /// </summary>
    public interface IStreamWriter<T> : IDisposable
    {
        bool Eos { get; }

        int Position { get; set; }

        int Length { get; }

        void Write(T value, int stride = 1);

        /// <summary>
        /// Writes length slices of buffer from index on; returns how many were written.
        /// </summary>
        int Write(T[] buffer, int index, int length, int stride = 1);

        void Reset();
    }
}
