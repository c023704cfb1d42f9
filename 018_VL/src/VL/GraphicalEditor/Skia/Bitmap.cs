/*
 * Draws an image file as a graph element, scaled from its decoded pixel size to a settable display
 * size. The Aspect mode decides whether a new size is taken as given or whether one side is
 * derived from the other to keep the image's proportions. Render applies the matching scale, but
 * only when the element has a fill.
 */
using System.Drawing;

using VL.Core.Viewer.GraphicalEditor;
using Topten.RichTextKit;
using SkiaSharp;

namespace VL.GraphicalEditor.Skia
{
    public class Bitmap : GraphElement, VL.Core.Viewer.GraphicalEditor.IBitmap
    {
        private SizeF FOriginalSize;
        private SKBitmap FBitmap = new SKBitmap();
        private SizeF FSize;

        public Bitmap(GraphEditor g, string filename) : base(g)
        {
            Reload(filename);
        }

        public override SizeF Size
        {
            get
            {
                return FSize;
            }
            set
            {
                if (FSize != value)
                {
                    switch (Aspect)
                    {
                        case Aspect.Fixed:
                            FSize = value;
                            break;
                        case Aspect.AdjustHeight:
                            // Example: with an original size of 200 x 100, setting the width to 50
                            // gives a factor of 0.25 and a height of 25, and the requested height
                            // is ignored.
                            float factor = value.Width / FOriginalSize.Width;
                            FSize = new SizeF(value.Width, FOriginalSize.Height * factor);
                            break;
                        case Aspect.AdjustWidth:
                            factor = value.Height / FOriginalSize.Height;
                            FSize = new SizeF(FOriginalSize.Width * factor, value.Height);
                            break;
                    }

                    Invalidate();
                }
            }
        }

        public Aspect Aspect { get; set; }

        public override bool IntersectsWith(RectangleF rect)
        {
            return false;
        }

        protected override void Render(SKCanvas canvas)
        {
            // Nothing is drawn unless a fill is set, because the fill paint is what draws the
            // image.
            if (FHasFill)
            {
                var topLeft = GetTopLeft(Position);
                var scaleX = FSize.Width / FOriginalSize.Width;
                var scaleY = FSize.Height / FOriginalSize.Height;

                if (Aspect == Aspect.AdjustHeight)
                {
                    scaleY = scaleX;
                }
                else if (Aspect == Aspect.AdjustWidth)
                {
                    scaleX = scaleY;
                }

                // The scale and offset map the whole source image rectangle onto the destination,
                // so the pixels land at topLeft with the size held in FSize.
                var matrix = SKMatrix.CreateScaleTranslation(scaleX, scaleY, topLeft.X, topLeft.Y);
                var sourceRect = new SKRect(0, 0, FOriginalSize.Width, FOriginalSize.Height);
                var destRect = matrix.MapRect(sourceRect);

                canvas.DrawBitmap(FBitmap, sourceRect, destRect, this.FFillPaint);
            }
        }

        public void Reload(string filename)
        {
            // Reloading replaces the image and resets the display size to its pixel dimensions,
            // which drops any size set earlier.
            FBitmap = SKBitmap.Decode(filename);
            FOriginalSize = new SizeF(FBitmap.Width, FBitmap.Height);
            FSize = FOriginalSize;
        }
    }

}
