/*
 * Drawable rectangle built on DefaultInteractionRect: fill colour, border colour and border width
 * are plain properties, and DrawRectangle paints them inset inside InteractionRect. Button sets
 * these properties in its own Render before calling DrawRectangle.
 */
using System.Drawing;
using VL.Lib.Graphics.Drawing;
using VL.PatchEditor.Utils;

namespace VL.HDE
{
    public class Rectangle : DefaultInteractionRect
    {
        /// <summary>
        /// Disabled by default; Button re-enables itself in its constructor.
        /// </summary>
        public Rectangle() => Enabled = false;

        public bool Fill { get; set; }
        public Color FillColor { get; set; }
        public Color BorderColor { get; set; }
        public float BorderWidth { get; set; }

        protected void DrawRectangle(Graphics g)
        {
            // Fill and border are both inset 1 DIP on each side: a rect at (0,0) sized 20×10 is
            // drawn at (1,1) sized 18×8.
            if (Fill)
            {
                using var b = new SolidBrush(this.FillColor);
                g.FillRectangleDIP(b, InteractionRect.X + 1, InteractionRect.Y + 1, InteractionRect.Width - 2, InteractionRect.Height - 2);
            }

            if (BorderWidth != 0f)
            {
                // BorderWidth is converted to pixels here because the DIP helpers convert only
                // coordinates, not pen width; a zero width skips the border.
                using var p = new Pen(BorderColor, Core.Properties.Settings.DIPToPixel(BorderWidth));
                g.DrawRectangleDIP(p, InteractionRect.X + 1, InteractionRect.Y + 1, InteractionRect.Width - 2, InteractionRect.Height - 2); // Make it smaller a 1px on all sides to have correct hit tesing
            }
        }

        public override void Render(Graphics drawingSession)
        {
            DrawRectangle(drawingSession);
        }
    }
}
