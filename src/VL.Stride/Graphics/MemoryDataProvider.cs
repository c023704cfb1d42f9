using System;

namespace VL.Stride.Graphics
{
    /// <summary>Data held in memory with its layout in bytes (offset, size, element, row and slice sizes).</summary>
    public class MemoryDataProvider : IGraphicsDataProvider
    {
        public ReadOnlyMemory<byte> Data { get; set; }
        public int OffsetInBytes { get; set; }
        public int SizeInBytes { get; set; }
        public int ElementSizeInBytes { get; set; }
        public int RowSizeInBytes { get; set; }
        public int SliceSizeInBytes { get; set; }
    }
}
