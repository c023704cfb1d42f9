using System;

namespace VL.Lib.FENROLIO
{
    /// <summary>
    /// Describes the data of a dynamic GPU buffer (FENROLIO.DirectX); Empty describes none.
    /// </summary>
    [Serializable]
    public sealed class DynamicBufferDescription
    {
        public static readonly DynamicBufferDescription Empty = new DynamicBufferDescription();
    }
}
