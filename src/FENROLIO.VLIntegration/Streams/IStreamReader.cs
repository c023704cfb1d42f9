using System;

namespace FENROLIO.Utils.Streams
{
    /// <summary>
    /// Reads a stream from its start; stride is how far the position moves after each slice read.
    /// </summary>
    public interface IStreamReader<T> : IDisposable
    {
        bool Eos { get; }

        int Position { get; set; }

        int Length { get; }

        T Read(int stride = 1);

        /// <summary>
        /// Reads up to length slices into buffer from index on; returns how many were read.
        /// </summary>
        int Read(T[] buffer, int index, int length, int stride = 1);

        void Reset();
    }
}
