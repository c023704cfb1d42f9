/*
 * Groups a tooltip's screen point, text, alignment, border flag, maximum width and show flag into
 * one mutable struct, copied on each assignment.
 */
using System.Drawing;

namespace VL.HDE.SymbolBrowsers
{
    public struct TooltipArgs
    {
        public Point screenPoint;
        public string text;
        public ContentAlignment alignment;
        public bool showBorder;
        public int maxWidth;
        public bool show;
    }
}
