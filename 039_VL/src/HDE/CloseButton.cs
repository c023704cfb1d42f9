using System.Drawing;
using VL.Lib.Graphics.Drawing;
using VL.PatchEditor.Utils;

namespace VL.HDE
{
    public class CloseButton : Button
    {
        public Color XColor;

        public CloseButton()
        {
            this.XColor = 50.ToGrey();
        }

        public override void Render(Graphics drawingSession)
        {
            base.Render(drawingSession);

            // Both diagonals stop 4 units inside each corner, so the X always sits inside the
            // button's rectangle.
            int inset = 4;
            using (var pen = new Pen(XColor, Settings.DIPToPixel(1f)))
            {
                drawingSession.DrawLineDIP(pen,
                    new PointF(this.InteractionRect.Left + inset, this.InteractionRect.Top + inset),
                    new PointF(this.InteractionRect.Right - inset, this.InteractionRect.Bottom - inset));
                drawingSession.DrawLineDIP(pen,
                    new PointF(this.InteractionRect.Right - inset, this.InteractionRect.Top + inset),
                    new PointF(this.InteractionRect.Left + inset, this.InteractionRect.Bottom - inset));
            }
        }
    }
}
