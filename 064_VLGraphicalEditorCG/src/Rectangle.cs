/*
 * A rectangle element with optional rounded corners. Its size is set through IRectangle, and it is
 * drawn at Position with a fill first and an outline over it.
 */
using System.Drawing;
using CrossGraphics;
using VL.Core.Viewer.GraphicalEditor;

namespace VL.GraphicalEditor.CG
{
    public class Rectangle : GraphElement, IRectangle
    {
        SizeF size;
        float cornerRadius;

        public Rectangle(GraphEditor g) : base(g)
        {
        }

        public override SizeF Size => size;

        /// <summary>
        /// Settable only through the interface; the public Size override is read-only.
        /// </summary>
        SizeF IRectangle.Size
        {
            get
            {
                return size;
            }
            set
            {
                if (size != value)
                {
                    size = value;
                    Invalidate();
                }
            }
        }

        public float CornerRadius
        {
            get
            {
                return cornerRadius;
            }
            set
            {
                if (value != cornerRadius)
                {
                    cornerRadius = value;
                    Invalidate();
                }
            }
        }

        protected override void Render(IGraphics graphics)
        {
            if (Brush != null)
            {
                var rect = new RectangleF(Position, Size);
                if (brushColor != null)
                {
                    graphics.SetColor(brushColor);
                    // A radius of zero or less draws square corners.
                    if (cornerRadius > 0)
                        graphics.FillRoundedRect(rect, cornerRadius);
                    else
                        graphics.FillRect(rect);
                }
                else
                {
                    // For a non-solid brush no color is set, so the fill uses whatever color the
                    // graphics last received.
                    if (cornerRadius > 0)
                        graphics.FillRoundedRect(rect, cornerRadius);
                    else
                        graphics.FillRect(rect);
                }
            }
            if (Pen != null)
            {
                // The outline box moves up and left by half the pen width without changing size.
                // For example, Position (10, 10) with a 2-pixel pen strokes from (9, 9).
                var rect = new RectangleF(Position.X - Pen.Width / 2, Position.Y - Pen.Width / 2, Size.Width, Size.Height);
                // penColor is non-null here, because the Pen setter sets it whenever Pen is
                // non-null.
                graphics.SetColor(penColor);
                if (cornerRadius > 0)
                    graphics.DrawRoundedRect(rect, cornerRadius, Pen.Width);
                else
                    graphics.DrawRect(rect, Pen.Width);
            }
        }
    }
}
