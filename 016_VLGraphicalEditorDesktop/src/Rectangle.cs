/*
 * An axis-aligned box at Position whose size can be set only through the IRectangle interface; the
 * public Size override just reads it. The Brush fills the whole box and the Pen outline is inset
 * by half its width, so the stroke stays inside the bounds.
 */
using System.Drawing;

using VL.Core.Viewer.GraphicalEditor;

namespace VL.GraphicalEditor.Desktop
{
    public class Rectangle : GraphElement, IRectangle
    {
        private float cornerRadius;
        private SizeF size;

        public Rectangle(GraphEditor g)
            : base(g)
        { }

        public override SizeF Size
        {
            get
            {
                return size;
            }
        }

        SizeF IRectangle.Size
        {
            get { return size; }
            set
            {
                if (size != value)
                {
                    // GlobalBounds reads Size, so hit testing follows the new size at once.
                    size = value;
                    Invalidate();
                }
            }
        }

        public float CornerRadius
        {
            get { return cornerRadius; }
            set
            {
                if (value != cornerRadius)
                {
                    cornerRadius = value;
                    Invalidate();
                }
            }
        }

        protected override void Render(Graphics graphics)
        {
            var rect = new RectangleF(Position, Size);
            if (Brush != null)
            {
                graphics.FillRectangle(Brush, rect);
            }
            if (Pen != null)
            {
                // E.g. a box at (0, 0) sized 10 × 10 with a 2-pixel pen is stroked along (1, 1, 8,
                // 8), and the stroke's outer edge meets the fill's edge at 0 and 10.
                var offset = Pen.Width / 2;
                rect.Inflate(-offset, -offset);
                graphics.DrawRectangle(Pen, rect.X, rect.Y, rect.Width, rect.Height);
            }
        }
    }
}
