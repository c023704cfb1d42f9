/*
 * Draws the base button look, then an X from corner to corner, inset 4 units, on the SkiaSharp
 * canvas taken from CallerInfo.
 */
using SkiaSharp;
using VL.Lib.Graphics.Drawing;
using VL.PatchEditor.Utils;
using VL.Skia;

namespace VL.HDE
{
    public class CloseButton : Button
    {
        public SKColor XColor;

        public CloseButton()
        {
            this.XColor = 50.ToGrey();
        }

        public override void Render(CallerInfo callerInfo)
        {
            base.Render(callerInfo);
            var drawingSession = callerInfo.Canvas;

            int inset = 4;
            // The canvas already works in DIP units (the renderer scales it), so the pen is 1 unit wide.
            using (var pen = DrawingHelpers.CreatePen(XColor, 1f))
            {
                // Example: an 18 by 18 rectangle gives two diagonals spanning its central 10 by 10
                // square, crossing at the centre.
                drawingSession.DrawLine(this.InteractionRect.Left + inset, this.InteractionRect.Top + inset,
                    this.InteractionRect.Right - inset, this.InteractionRect.Bottom - inset, pen);
                drawingSession.DrawLine(this.InteractionRect.Right - inset, this.InteractionRect.Top + inset,
                    this.InteractionRect.Left + inset, this.InteractionRect.Bottom - inset, pen);
            }
        }
    }
}
