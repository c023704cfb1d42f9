using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using VL.Stride.Graphics;

namespace _VL_Stride_Graphics_.Stride.Utils
{
    /// <summary>Mark of the adaptive implementations that can write a sequence into graphics data.</summary>
    public interface IAdaptiveSetGraphicsData<TSeq>
    {
    }

    public static class _Operations_
    {
        /// <summary>Puts the bytes of the data into the provider with the given layout (in bytes).</summary>
        public static void SetGraphicsData<TSeq, T, TAdaptive>(MemoryDataProvider Input, TSeq Data, int Offset_In_Bytes, int Size_In_Bytes, int Element_Size_In_Bytes,
            int Row_Size_In_Bytes, int Slice_Size_In_Bytes, out MemoryDataProvider Output)
            where T : struct
        {
            var values = (Data as IEnumerable<T>)?.ToArray() ?? new T[0];
            var bytes = MemoryMarshal.AsBytes(values.AsSpan()).ToArray();
            Output = Input ?? new MemoryDataProvider();
            Output.Data = bytes;
            Output.OffsetInBytes = Offset_In_Bytes;
            Output.SizeInBytes = Size_In_Bytes > 0 ? Size_In_Bytes : bytes.Length;
            Output.ElementSizeInBytes = Element_Size_In_Bytes;
            Output.RowSizeInBytes = Row_Size_In_Bytes;
            Output.SliceSizeInBytes = Slice_Size_In_Bytes;
        }
    }
}
