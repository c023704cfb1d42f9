/*
 * Draws an axis-aligned, optionally rounded rectangle of stored Size at its anchored Position,
 * with an optional checker background, fill and stroke. Changes to Size and CornerRadius request a
 * redraw. The stroke rectangle is moved inward or outward according to StrokePosition.
 */
using System.Drawing;
using SkiaSharp;
using VL.Skia;

namespace VL.GraphicalEditor.Skia
{
    public class Rectangle : GraphElement, VL.Core.Viewer.GraphicalEditor.IRectangle
    {
        private SizeF FSize;
        private float FCornerRadius;

        public Rectangle(GraphEditor g) : base(g)
        {
        }

        public override SizeF Size
        {
            get
            {
                return FSize;
            }
            set
            {
                if (this.FSize != value)
                {
                    this.FSize = value;
                    Invalidate();
                }
            }
        }

        public float CornerRadius
        {
            get
            {
                return FCornerRadius;
            }
            set
            {
                if (value != FCornerRadius)
                {
                    FCornerRadius = value;
                    Invalidate();
                }
            }
        }

        protected override void Render(SKCanvas canvas)
        {
            // The rectangle is placed in the parent's coordinates at the top-left derived from
            // Position and Anchor. The checker is drawn first so the fill and stroke lie over it.
            var rect = new RectangleF(GetTopLeft(Position), Size).ToSKRect();
            DrawChecker(canvas, rect);
            if (FHasFill)
            {
                if (FCornerRadius > 0f)
                {
                    canvas.DrawRoundRect(rect, this.CornerRadius, this.CornerRadius, FFillPaint);
                }
                else
                {
                    canvas.DrawRect(rect, FFillPaint);
                }
            }

            if (FHasStroke)
            {
                // Skia centers a stroke on the edge, so moving the edge by half the stroke width
                // puts the whole stroke inside or outside the shape. Example: width 4 with Inside
                // shrinks the rect by 2 on each side, so the stroke covers exactly the outer 4
                // pixels of the filled area. Any other StrokePosition strokes centered on the
                // edge. The fill was already drawn with the unchanged rect.
                switch (FStrokePosition)
                {
                    case VL.Core.Viewer.GraphicalEditor.StrokePosition.Inside:
                        rect.Inflate(-FStrokePaint.StrokeWidth / 2, -FStrokePaint.StrokeWidth / 2);
                        break;
                    case VL.Core.Viewer.GraphicalEditor.StrokePosition.Outside:
                        rect.Inflate(FStrokePaint.StrokeWidth / 2, FStrokePaint.StrokeWidth / 2);
                        break;
                    default:
                        break;
                }

                // The stroke uses the same corner radius as the fill, even after the rect has been
                // inflated.
                if (FCornerRadius > 0f)
                {
                    canvas.DrawRoundRect(rect, this.CornerRadius, this.CornerRadius, FStrokePaint);
                }
                else
                {
                    canvas.DrawRect(rect, FStrokePaint);
                }
            }
        }
    }
}
