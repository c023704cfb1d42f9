using System;

namespace VL.AppServices.CompilerServices.CustomRegion
{
    /// <summary>
    /// The kinds of control points a custom region offers on its border.
    /// </summary>
    [Flags]
    public enum SupportedBorderControlPoints
    {
        None = 0,
        Border = 1,
        Accumulator = 2,
        Splicer = 4,
    }
}
