/*
 * Graph element that draws an SVG picture scaled to its Size and tinted with its fill and stroke
 * paints. The Size setter uses Aspect to decide whether a requested size is taken as is or one
 * side is derived from the picture's cull rectangle. Render recomputes the scale factors from that
 * same cull rectangle on every draw.
 */
using System;
using System.Drawing;
using VL.Core.Viewer.GraphicalEditor;
using VL.Skia;
using SkiaSharp;
using SkiaSharp.Extended.Svg;

namespace VL.GraphicalEditor.Skia
{
    public class Svg : GraphElement, ISvg
    {
        private SizeF FSize;
        private SKSvg FSvg = new SKSvg();

        public Svg(GraphEditor g, SKSvg svg) : base(g)
        {
            FStrokePaint.IsAntialias = true;
            FFillPaint.IsAntialias = true;

            FSvg = svg;
            
            // The initial size is the picture's own cull rectangle, which means a scale of 1 on
            // both axes.
            FSize = FSvg.Picture.CullRect.Size.ToDrawingSize();
        }

        public override SizeF Size 
        { 
            get { return FSize; }
            set 
            {
                if (FSize != value)
                {
                    var baseSize = FSvg.Picture.CullRect.Size;
                    // Stretch takes the size as given. UniformWidth keeps the requested width and
                    // scales the base height by the same factor, and UniformHeight does the
                    // reverse. Example: a 100x50 base with UniformWidth and a requested width of
                    // 200 gives factor 2 and size 200x100.
                    switch (Aspect)
                    {
                        case Aspect.Stretch:
                            FSize = value;
                            break;
                        case Aspect.UniformWidth:
                            {
                                var factor = value.Width / baseSize.Width;
                                FSize = new SizeF(value.Width, baseSize.Height * factor);
                                break;
                            }
                        case Aspect.UniformHeight:
                            {
                                var factor = value.Height / baseSize.Height;
                                FSize = new SizeF(baseSize.Width * factor, value.Height);
                                break;
                            }
                    }
                    
                    // Invalidate runs only when the requested size differs from the current one.
                    Invalidate();
                }
            }
        }
        public Aspect Aspect { get; set; }

        public override bool IntersectsWith(RectangleF rect)
        {
            return false;
        }

        public void Reload(string filename)
        {
            throw new NotSupportedException();
        }

        protected override void Render(SKCanvas canvas)
        {
            var topLeft = GetTopLeft(Position);

            var baseSize = FSvg.Picture.CullRect.Size;
            var factorX = FSize.Width / baseSize.Width;
            var factorY = FSize.Height / baseSize.Height;
            // In the uniform modes one factor is copied to the other, so the picture keeps its
            // proportions.
            if (Aspect == Aspect.UniformWidth)
            {
                factorY = factorX;
            }
            else if (Aspect == Aspect.UniformHeight)
            {
                factorX = factorY;
            }
            var matrix = SKMatrix.CreateScaleTranslation(factorX, factorY, topLeft.X, topLeft.Y);
            
            if (FHasFill)
            {
                // SrcIn with a constant color paints the paint's color wherever the picture has
                // coverage, keeping its alpha, so the SVG's own colors are replaced by the tint.
                FFillPaint.ColorFilter = SKColorFilter.CreateBlendMode(FFillPaint.Color, SKBlendMode.SrcIn);
                canvas.DrawPicture(FSvg.Picture, ref matrix, FFillPaint);
            }
            // Fill and stroke each draw the whole picture; when both are enabled, the stroke tint
            // is drawn on top.
            if (FHasStroke)
            {
                FStrokePaint.ColorFilter = SKColorFilter.CreateBlendMode(FStrokePaint.Color, SKBlendMode.SrcIn);
                canvas.DrawPicture(FSvg.Picture, ref matrix, FStrokePaint);
            }
        }
    }
}
