/*
 * Draws a circle whose Size is always a square of twice the radius, anchored at its center by
 * default. The fill covers the disc. The stroke is placed outside, inside or on the edge by
 * shifting the radius by half the stroke width, because Skia centers a stroke on its path.
 */
using System.Drawing;
using VL.Core.Viewer.GraphicalEditor;
using Topten.RichTextKit;
using SkiaSharp;

namespace VL.GraphicalEditor.Skia
{
    public class Circle : GraphElement, VL.Core.Viewer.GraphicalEditor.ICircle
    {
        private float FRadius;

        public Circle(GraphEditor g) : base(g)
        {
            this.Radius = 5f;
            FFillPaint.IsAntialias = true;
            FStrokePaint.IsAntialias = true;

            Anchor = Anchor.CenterCenter;
        }

        public override SizeF Size
        {
            get
            {
                return new SizeF(2 * Radius, 2 * Radius);
            }
            set
            {
                // Only the width is used, so a non-square size gives a circle whose diameter
                // equals the width.
                Radius = value.Width / 2;
            }
        }

        public float Radius
        {
            get { return FRadius; }
            set
            {
                if (value != FRadius)
                {
                    FRadius = value;
                    Invalidate();
                }
            }
        }

        protected override void Render(SKCanvas canvas)
        {
            PointF topLeft = GetTopLeft(Position);
            if (FHasFill)
            {
                canvas.DrawCircle(topLeft.X + Radius, topLeft.Y + Radius, Radius, FFillPaint);
            }
            if (FHasStroke)
            {
                // Example: with radius 5 and stroke width 2, Outset draws at radius 6 and covers 5
                // to 7, while Inset draws at radius 4 and covers 3 to 5.
                var halfStrokeWidth = FStrokePaint.StrokeWidth / 2;
                switch (FStrokePosition)
                {
                    case StrokePosition.Outset:
                        canvas.DrawCircle(
                            topLeft.X + Radius, topLeft.Y + Radius, Radius + halfStrokeWidth, FStrokePaint);
                        break;
                    case StrokePosition.Inset:
                        canvas.DrawCircle(
                           topLeft.X + Radius, topLeft.Y + Radius, Radius - halfStrokeWidth, FStrokePaint);
                        break;
                    case StrokePosition.Center:
                        canvas.DrawCircle(
                            topLeft.X + Radius, topLeft.Y + Radius, Radius, FStrokePaint);
                        break;
                    // Any other stroke position draws no stroke.
                    default:
                        break;
                }
            }
        }
    }
}
