/*
 * Provides a do-nothing drawing and SkiaSharp helpers that build stroke and fill paints and fonts,
 * draw polygons, circles and styled shapes, and lay out runs of text. The styled helpers always
 * fill first, then stroke with the style's antialiased stroke paint, but only when the style has a
 * Stroke. The curve and polygon helpers all go through DrawPolygon, which builds a temporary path
 * on each call. The paint and font factories return new disposable objects that the caller then
 * owns.
 */
using SkiaSharp;
using Stride.Core.Mathematics;
using System.Collections.Immutable;
using VL.Core;
using VL.Core.Viewer;
using VL.PatchEditor.Utils;
using VL.Skia;

namespace VL.Lib.Graphics.Drawing
{
    public static class DrawingEx
    {
        /// <summary>
        /// Shared no-op drawing: Render does nothing, so it can be passed wherever a drawing is
        /// required but nothing should appear.
        /// </summary>
        public static readonly IDrawing Empty = new EmptyDrawing();

        class EmptyDrawing : IDrawing
        {
            public void Render(CallerInfo callerInfo)
            {
            }
        }
    }
}
namespace VL.PatchEditor.Utils
{
    public static class Extensions
    {
        /// <summary>
        /// Copies position and size component by component into a GDI+ rectangle.
        /// </summary>
        public static System.Drawing.RectangleF ToDrawingRect(this RectangleF r)
        {
            return new System.Drawing.RectangleF(r.X, r.Y, r.Width, r.Height);
        }
    }


    /// <summary>
    /// Temporary helpers while refactoring from GDI+ to SkiaSharp.
    /// </summary>
    public static class DrawingHelpers
    {
        /// <summary>
        /// Stroke paint with butt caps and miter joins; a miter limit of 1 makes practically every
        /// corner fall back to a bevel instead of a pointed spike.
        /// </summary>
        public static SKPaint CreatePen(SKColor color, float strokeWidth)
        {
            return new SKPaint
            {
                Color = color,
                StrokeWidth = strokeWidth,

                IsStroke = true,
                IsAntialias = true,

                StrokeCap = SKStrokeCap.Butt,
                StrokeJoin = SKStrokeJoin.Miter,
                StrokeMiter = 1,

                BlendMode = SKBlendMode.SrcOver,
            };
        }

        public static SKPaint CreatePen(System.Drawing.Color color, float strokeWidth)
        {
            return CreatePen(color.ToSKColor(), strokeWidth);
        }


        /// <summary>
        /// Fill paint with antialiasing turned off, so filled edges stay hard and pixel-aligned.
        /// </summary>
        public static SKPaint CreateBrush(SKColor color)
        {
            return new SKPaint
            {
                Color = color,

                IsStroke = false,
                IsAntialias = false
            };
        }

        public static SKPaint CreateBrush(System.Drawing.Color color)
        {
            return CreateBrush(color.ToSKColor());
        }


        /// <summary>
        /// Font set up for subpixel positioning, normal hinting with forced auto-hinting, baseline
        /// snapping and antialiased glyph edges.
        /// </summary>
        public static SKFont CreateFont(SKTypeface typeface, float size)
        {
            return new SKFont(typeface, size)
            {
                Subpixel = true,
                Hinting = SKFontHinting.Normal,
                BaselineSnap = true,
                Edging = SKFontEdging.Antialias,
                ForceAutoHinting = true,
            };
        }

        public static SKFont CreateFont(string name, float size)
        {
            return CreateFont(SKTypeface.FromFamilyName(name), size);
        }


        /// <summary>
        /// Despite the name, this draws straight segments between the points with no smoothing, and
        /// it always closes the shape.
        /// </summary>
        public static void DrawClosedCurve(this SKCanvas g, SKPaint paint, SKPoint[] points)
        {
            g.DrawPolygon(paint, points, true);
        }

        public static void DrawPolygon(this SKCanvas g, SKPaint paint, SKPoint[] points, bool close = true)
        {
            // The path lives only for this call; close decides whether a final edge runs back to
            // the first point.
            using var path = new SKPath();
            path.AddPoly(points, close);
            g.DrawPath(path, paint);
        }


        public static void DrawRectangle(this SKCanvas g, SKPaint paint, float x, float y, float width, float height)
        {
            g.DrawRect(x, y, width, height, paint);
        }


        /// <summary>
        /// Size is the diameter, not the radius; the fill is drawn before the optional stroke so
        /// the outline stays on top.
        /// </summary>
        public static void StyledCenteredCircle(this SKCanvas g, IStyle style, float centerX, float centerY, float size)
        {
            g.DrawCenteredCircle(style.Fill, centerX, centerY, size);
            if (style.Stroke != null)
            {
                g.DrawCenteredCircle(style.StrokeAntiAlias, centerX, centerY, size);
            }
        }

        public static void StyledRectangle(this SKCanvas g, IStyle style, float x, float y, float width, float height)
        {
            g.DrawRectangle(style.Fill, x, y, width, height);
            if (style.Stroke != null)
            {
                g.DrawRectangle(style.StrokeAntiAlias, x, y, width, height);
            }
        }


        public static void StyledClosedCurve(this SKCanvas g, IStyle style, SKPoint[] points)
        {
            g.DrawClosedCurve(style.Fill, points);
            if (style.Stroke != null)
            {
                g.DrawClosedCurve(style.StrokeAntiAlias, points);
            }
        }

        public static void StyledPolygon(this SKCanvas g, IStyle style, SKPoint[] points, bool close = true)
        {
            g.DrawPolygon(style.Fill, points, close);
            if (style.Stroke != null)
            {
                g.DrawPolygon(style.StrokeAntiAlias, points, close);
            }
        }

        /// <summary>
        /// Straight segments as well, but left open unless close is passed.
        /// </summary>
        public static void DrawCurve(this SKCanvas g, SKPaint paint, SKPoint[] coords, bool close = false)
        {
            g.DrawPolygon(paint, coords, close);
        }


        /// <summary>
        /// Antialiasing is forced on only for this circle and then restored, so the caller's shared
        /// paint keeps its setting. Example: size 10 gives radius 5.
        /// </summary>
        public static void DrawCenteredCircle(this SKCanvas g, SKPaint paint, float centerX, float centerY, float size)
        {
            var radius = size / 2;
            var anti = paint.IsAntialias;
            paint.IsAntialias = true;
            g.DrawCircle(centerX, centerY, radius, paint);
            paint.IsAntialias = anti;
        }


        /// <summary>
        /// One run of text with its own paint and font, drawn by DrawText one after another along a
        /// single line.
        /// </summary>
        public struct TextSpan
        {
            public string Text;
            public SKPaint Paint;
            public SKFont Font;

            public TextSpan(string text, SKPaint paint, SKFont font)
            {
                Text = text;
                Paint = paint;
                Font = font;
            }
        }

        /// <summary>
        /// Draws the spans left to right on a shared baseline. Each span advances x by its measured
        /// width plus a 0.3 gap. Rect only tracks the remaining width; its Y and Height are carried
        /// along unchanged and nothing is clipped. The check runs after drawing, so the span that
        /// pushes the width below 10 is still drawn in full. Example: width 50, first span measures
        /// 20, so x moves 20.3 and 29.7 remains; a second span of 25 leaves 4.4, and drawing stops.
        /// </summary>
        public static void DrawText(this SKCanvas g, RectangleF rect, float x, float baseline, System.Collections.Generic.IEnumerable<TextSpan> spans)
        {
            foreach (var span in spans)
            {
                var glyphs = span.Font.Typeface.GetGlyphs(span.Text);
                float delta = span.Font.MeasureText(glyphs);

                g.DrawText(span.Text, x, baseline, span.Font, span.Paint);

                delta += 0.3f;

                x += delta;
                rect = new RectangleF(x, rect.Y, rect.Width - delta, rect.Height);
                if (rect.Width < 10)
                    return;
            }
        }

    }
}
