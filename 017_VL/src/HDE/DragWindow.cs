/*
 * Lets the user drag a WinForms window by pressing anywhere in it. On MouseDown, a non-focusable
 * rectangle covering the form records the pointer in screen coordinates. While that record exists,
 * MouseMove shifts the form by each movement delta, and MouseUp clears the record. Also defines a
 * rectangle given by its four edges.
 */
using System.Windows.Forms;
using Stride.Core.Mathematics;
using VL.Lib.Collections;
using VL.Lib.IO.Notifications;
using VL.Lib.Graphics.Drawing;
using SkiaSharp;
using VL.PatchEditor.Utils;
using VL.Lang.View;

namespace VL.HDE
{
    public class DragWindow : Rectangle
    {

        Vector2? lastp = null;
        Form F;

        public DragWindow(Form f)
        {
            F = f;
            // Spans -10000 to 90000 on both axes so it covers the whole form.
            this.InteractionRect = new RectangleF(-10000, -10000, 100000, 100000);
        }

        public override bool CanBeFocused => false;

        public override void MouseDown(Vector2 p)
        {
            lastp = GetGlobalPositon(p);
        }

        public override void MouseMove(Vector2 p)
        {
            if (lastp.HasValue)
            {
                var currentP = GetGlobalPositon(p);
                // The delta is taken in screen coordinates because the form itself moves under the
                // pointer. The int casts truncate fractional movement.
                var delta = currentP - lastp.Value;
                F.Left = F.Left + (int)delta.X;
                F.Top = F.Top + (int)delta.Y; 
                lastp = currentP;
            }
        }

        Vector2 GetGlobalPositon(Vector2 p)
        {
            return F.LogicalToDeviceUnits(p) + F.Location.ToVector2();
        }

        public override void MouseUp(Vector2 p)
        {
            lastp = null;
        }
    }

    public struct AnchoredRectangle
    {
        public float Left { get; set; }
        public float Top { get; set; }
        public float Bottom { get; set; }
        public float Right { get; set; }

        public RectangleF ToRectangleF()
        {
            // There is no ordering check: Left 10, Right 30, Top 5, Bottom 25 gives a width and
            // height of 20, and Right below Left gives a negative width.
            return new RectangleF(Left, Top, Right - Left, Bottom - Top);
        }
    }
}
