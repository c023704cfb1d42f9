/*
 * Draws a display-only rectangle for an interaction area, optionally filled and outlined, using
 * the color and border width properties. It is disabled by default.
 */
using SkiaSharp;
using VL.Lib.Graphics.Drawing;
using VL.Lib.IO.Notifications;
using VL.PatchEditor.Utils;
using VL.Skia;

namespace VL.HDE
{
    public class Rectangle : DefaultInteractionRect
    {
        public bool Fill { get; set; }

        public SKColor FillColor { get; set; }

        public SKColor BorderColor { get; set; }

        public float BorderWidth { get; set; }

        public Rectangle()
        {
            Enabled = false;
        }

        protected void DrawRectangle(SKCanvas g)
        {
            // Fill and border are both inset by 1 on every side, so a 100-wide area is drawn 98
            // wide from X+1. Each brush and pen is disposed right after its draw.
            if (Fill)
                using (var brush = DrawingHelpers.CreateBrush(FillColor))
                    g.DrawRectangle(brush, InteractionRect.X + 1, InteractionRect.Y + 1, InteractionRect.Width - 2, InteractionRect.Height - 2);

            if (BorderWidth != 0f)
                using (var pen = DrawingHelpers.CreatePen(BorderColor, BorderWidth))
                    g.DrawRectangle(pen, InteractionRect.X + 1, InteractionRect.Y + 1, InteractionRect.Width - 2, InteractionRect.Height - 2);
        }

        public override void Render(CallerInfo drawingSession)
        {
            DrawRectangle(drawingSession.Canvas);
        }
    }
}
