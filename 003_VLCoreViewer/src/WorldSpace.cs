/*
 * Declares the line styles available for striking through and underlining text.
 */
using System.Numerics;
using VL.Core;

namespace VL.Core.Viewer
{
    public enum StrikeThroughStyle
    {
        None,
        Solid
    }

    public enum UnderlineStyle
    {
        None,
        Gapped,
        Solid
    }
}
