namespace VL.Lib.Collections
{
    /// <summary>
    /// Copying runs of bytes between arrays and byte builders, optionally in reverse order (to
    /// turn the machine's byte order into the other one).
    /// </summary>
    public static class ByteBuilderExtensions
    {
        /// <summary>
        /// Appends Count bytes of the array from Source Index on.
        /// </summary>
        public static void AddRangeArray(this SpreadBuilder<byte> builder, byte[] array, int count, int sourceIndex, bool reverse)
        {
            for (int i = 0; i < count; i++)
                builder.Add(array[sourceIndex + (reverse ? count - 1 - i : i)]);
        }

        /// <summary>
        /// Overwrites Count bytes from Start Index on with the array's bytes from Source Index on.
        /// </summary>
        public static void SetRangeArray(this SpreadBuilder<byte> builder, byte[] array, int startIndex, int count, int sourceIndex, bool reverse)
        {
            for (int i = 0; i < count; i++)
                builder[startIndex + i] = array[sourceIndex + (reverse ? count - 1 - i : i)];
        }

        /// <summary>
        /// Copies Count bytes from Start Index on into the array at Array Index; returns the array.
        /// </summary>
        public static byte[] CopyTo(this SpreadBuilder<byte> builder, byte[] array, int startIndex, int count, int arrayIndex, bool reverse)
        {
            for (int i = 0; i < count; i++)
                array[arrayIndex + (reverse ? count - 1 - i : i)] = builder[startIndex + i];
            return array;
        }
    }
}
