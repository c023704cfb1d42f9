/*
 * Bundles a point, a button, a hover flag, a width limit and an alignment into one struct, which
 * is copied when passed.
 */
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using VL.Model;

namespace VL.HDE.SymbolBrowsers
{
    public struct InteractionArgs
    {
        public Point Point;
        public Button Button;
        public bool Hovered;
        public int MaxWidth;
        public ContentAlignment Alignment;

        public InteractionArgs(Point point, Button button, bool hovered, int maxWidth, ContentAlignment alignment)
        {
            Point = point;
            Button = button;
            Hovered = hovered;
            MaxWidth = maxWidth;
            Alignment = alignment;
        }

        /// <summary>
        /// Yields null when Button is null or not a ChoiceButton, so callers must check the result.
        /// </summary>
        public IChoice Choice => (Button as ChoiceButton)?.Choice;
    }
}
