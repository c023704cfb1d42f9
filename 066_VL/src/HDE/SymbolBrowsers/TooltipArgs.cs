/*
 * Carries what is needed to show or hide a tooltip: view, screen point, text, alignment, border
 * and width.
 */
using System.Drawing;
using VL.Lang.PublicAPI;

namespace VL.HDE.SymbolBrowsers
{
    public struct TooltipArgs
    {
        public object view;
        public Point screenPoint;
        public string text;
        public ContentAlignment alignment;
        public bool showBorder;
        public int maxWidth;
        public bool show;
    }
}
