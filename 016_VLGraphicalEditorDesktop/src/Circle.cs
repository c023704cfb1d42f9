/*
 * A circle element whose bounds are a square of side 2 × Radius with Position as its top-left
 * corner, so a circle of radius 5 at (10, 10) spans (10, 10) to (20, 20). Radius starts at 5 and
 * asks for a repaint only when it actually changes.
 */
using System.Drawing;

namespace VL.GraphicalEditor.Desktop
{
    public class Circle : GraphElement, VL.Core.Viewer.GraphicalEditor.ICircle
    {
        float radius;
        
        public Circle(GraphEditor g)
            : base(g)
        {
            Radius = 5;
        }

        public override SizeF Size
        {
            // we need bounds, which is eleipse with diameter....
            get { return new SizeF(2 * radius, 2 * radius); }
        }

        public float Radius
        {
            get { return radius; }

            set
            {
                if (value != radius)
                {
                    radius = value;
                    Invalidate();
                }
            }
        }

        protected override void Render(Graphics graphics)
        {
            var state = graphics.Save();
            // Save and Restore keep this smoothing change from reaching siblings. The fill is
            // painted after the outline, so it covers the inner half of the stroke.
            graphics.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.HighQuality;
            if (Pen != null)
            {
                graphics.DrawEllipse(Pen, this.Position.X, this.Position.Y, Size.Width, Size.Height);
            }
            if (Brush != null)
            {
                graphics.FillEllipse(Brush, this.Position.X, this.Position.Y, Size.Width, Size.Height);
            }
            graphics.Restore(state);
        }
    }
}
