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
        /// <summary>
        /// The editor's name for "not specified": what a region gets when nothing is specified
        /// (border control points).
        /// </summary>
        Indifferent = Border,
    }
}
