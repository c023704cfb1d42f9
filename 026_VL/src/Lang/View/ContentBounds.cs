/*
 * Holds an optional rectangle together with a PumpItUp flag.
 */
using System.Drawing;
using VL.Model;

namespace VL.Lang.View
{
    internal struct ContentBounds
    {
        public RectangleF? Bounds { get; set; }
        public bool PumpItUp { get; set; }
    }
}
