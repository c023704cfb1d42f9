/*
 * A circular element that fills a 2r by 2r box starting at Position, the same box GlobalBounds
 * reports. Rendering strokes the outline in the pen color and then paints the fill over it in the
 * brush color. Either step is skipped when its color is null.
 */
using System.Drawing;
using CrossGraphics;
using VL.Core.Viewer;
using VL.Core.Viewer.GraphicalEditor;

namespace VL.GraphicalEditor.CG
{
    public class Circle : GraphElement, ICircle
    {
        private float radius;

        public Circle(GraphEditor g) : base(g)
        {
            Radius = 5;
        }

        /// <summary>
        /// With the default radius of 5, the element reports a size of 10 by 10.
        /// </summary>
        public override SizeF Size => new SizeF(2 * radius, 2 * radius);

        public float Radius
        {
            get
            {
                return radius;
            }
            set
            {
                if (value != radius)
                {
                    radius = value;
                    Invalidate();
                }
            }
        }


        protected override void Render(IGraphics graphics)
        {
            if (penColor != null)
            {
                graphics.SetColor(penColor);
                graphics.DrawOval(Position.X, Position.Y, Size.Width, Size.Height, Pen.Width);
            }
            if (brushColor != null)
            {
                graphics.SetColor(brushColor);
                graphics.FillOval(Position.X, Position.Y, Size.Width, Size.Height);
            }
        }
    }
}
