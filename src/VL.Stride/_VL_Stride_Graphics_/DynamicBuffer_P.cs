using System;
using System.Collections.Generic;
using System.Linq;
using VL.Core;
using Buffer = global::Stride.Graphics.Buffer;

namespace _VL_Stride_Graphics_.Stride.Buffers
{
    /// <summary>
    /// A buffer whose elements are the data given each frame (on the engine stand-in: in memory).
    /// New Object tells when a new buffer was made (the first time).
    /// </summary>
    public sealed class DynamicBuffer_P : IDisposable
    {
        Buffer buffer;

        public static DynamicBuffer_P Create(NodeContext Node_Context) => new DynamicBuffer_P();

        public static DynamicBuffer_P CreateDefault() => new DynamicBuffer_P();

        public DynamicBuffer_P Update<TSeq, TAdaptive>(TSeq Data, int Structure_Byte_Stride, int Element_Count, bool Is_Structured, bool Is_Raw,
            bool Is_Vertex, bool Is_Index, bool Is_Unordered_Access, bool Apply, out Buffer Buffer, out bool New_Object)
        {
            New_Object = buffer is null;
            buffer ??= new Buffer(new float[0]);
            if (Apply && Data is IEnumerable<float> values)
                buffer.Data = values.ToArray();
            Buffer = buffer;
            return this;
        }

        public void Dispose()
        {
        }
    }
}
