using System.Drawing;

namespace VL.Core.Viewer;

public static class Constants
{
    /// <summary>
    /// A new SizeF of 80 by 80 is created on every read.
    /// </summary>
    public static SizeF MinimumRegionSize
    {
        get { return new SizeF(80, 80); }
    }
}
