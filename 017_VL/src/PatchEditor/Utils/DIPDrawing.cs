/*
 * Extension methods on System.Drawing.Graphics that take coordinates, sizes and rectangles in
 * device-independent units. They pass each value through DIPHelpers.DIPToPixel and then call the
 * matching Graphics primitive with pixel values. The private circle helpers turn a center and
 * diameter into the bounding box that GDI+ expects, and the public centered-circle, styled and
 * multi-span text methods are built on the converted primitives. Styled methods fill first and
 * outline second, using a brush and pen taken from an IStyle. Overloads taking a Stride RectangleF
 * turn it into a System.Drawing rectangle with ToDrawingRect and forward to the System.Drawing
 * overload. DIPFont holds a font rebuilt at pixel size, so text drawn here matches the converted
 * layout rectangles.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Linq;

using VL.Core.Viewer;
using VL.UI.Core;
using Stride.Core.Mathematics;
using RectangleF = System.Drawing.RectangleF;
using static VL.HDE.StyleExtensions;

namespace VL.PatchEditor.Utils
{
    public static class DIPDrawing
    {
        /// <summary>
        /// Expects pixel values; the bounding box starts half the diameter up and left of the
        /// center, so center (20, 20) with size 10 gives a 10x10 box at (15, 15).
        /// </summary>
        static void DrawCenteredCircle(this Graphics g, Pen pen, float centerX, float centerY, float size)
        {
            float radius = size / 2;
            g.DrawEllipse(pen, centerX - radius, centerY - radius, size, size);
        }

        /// <summary>
        /// Same bounding-box arithmetic as DrawCenteredCircle, but filled with the brush instead of
        /// outlined.
        /// </summary>
        static void FillCenteredCircle(this Graphics g, Brush brush, float centerX, float centerY, float size)
        {
            float radius = size / 2;
            g.FillEllipse(brush, centerX - radius, centerY - radius, size, size);
        }

        #region Systems.Drawing Functions in DIP

        /// <summary>
        /// Each endpoint coordinate is converted on its own before the line is drawn in pixel
        /// space.
        /// </summary>
        public static void DrawLineDIP(this Graphics g, Pen pen, float x1, float y1, float x2, float y2)
        {
            g.DrawLine(pen, 
                DIPHelpers.DIPToPixel(x1), 
                DIPHelpers.DIPToPixel(y1), 
                DIPHelpers.DIPToPixel(x2), 
                DIPHelpers.DIPToPixel(y2));
        }

        /// <summary>
        /// (x1, y1) and (x2, y2) are opposite corners of the pie's bounding box, not a position and
        /// a size; width and height come from the converted corners, so left 10 and right 50 in
        /// pixels give a width of 40. The angles are passed on unconverted because they are in
        /// degrees.
        /// </summary>
        public static void DrawPieDIP(this Graphics g, Pen pen, float x1, float y1, float x2, float y2, float startAngle, float sweepAngle)
        {
            float left = DIPHelpers.DIPToPixel(x1),
                top = DIPHelpers.DIPToPixel(y1),
                right = DIPHelpers.DIPToPixel(x2),
                bottom = DIPHelpers.DIPToPixel(y2);
            
            g.DrawPie(pen, left, top, right - left, bottom - top, startAngle, sweepAngle);
        }

        public static void DrawLineDIP(this Graphics g, Pen pen, PointF pt1, PointF pt2)
        {
            g.DrawLine(pen, 
                DIPHelpers.DIPToPixel(pt1), 
                DIPHelpers.DIPToPixel(pt2));
        }

        /// <summary>
        /// The sequence is projected into a pixel array before drawing, so it is enumerated once
        /// here.
        /// </summary>
        public static void DrawLinesDIP(this Graphics g, Pen pen, IEnumerable<PointF> pts)
        {
            g.DrawLines(pen, 
                pts.Select(p => DIPHelpers.DIPToPixel(p)).ToArray());
        }

        /// <summary>
        /// Tuples are wrapped as PointF so they get the same point conversion as the PointF
        /// overload.
        /// </summary>
        public static void DrawLinesDIP(this Graphics g, Pen pen, IEnumerable<(float x,float y)> coords)
        {
            g.DrawLines(pen,
                coords.Select(p => DIPHelpers.DIPToPixel(new PointF(p.x, p.y))).ToArray());
        }

        public static void DrawClosedCurveDIP(this Graphics g, Pen pen, PointF[] points)
        {
            g.DrawClosedCurve(pen, 
                points.Select(p => DIPHelpers.DIPToPixel(p)).ToArray());
        }

        public static void DrawPolygonDIP(this Graphics g, Pen pen, PointF[] points)
        {
            g.DrawPolygon(pen,
                points.Select(p => DIPHelpers.DIPToPixel(p)).ToArray());
        }

        public static void DrawPolygonDIP(this Graphics g, Pen pen, IEnumerable<(float x, float y)> coords)
        {
            g.DrawPolygon(pen,
                coords.Select(p => DIPHelpers.DIPToPixel(new PointF(p.x, p.y))).ToArray());
        }

        public static void FillPolygonDIP(this Graphics g, Brush brush, IEnumerable<(float x, float y)> coords)
        {
            g.FillPolygon(brush,
                coords.Select(p => DIPHelpers.DIPToPixel(new PointF(p.x, p.y))).ToArray());
        }

        /// <summary>
        /// Unlike DrawPieDIP, width and height here are sizes and are converted directly rather
        /// than derived from two corners.
        /// </summary>
        public static void DrawRectangleDIP(this Graphics g, Pen pen, float x, float y, float width, float height)
        {
            g.DrawRectangle(pen,
                DIPHelpers.DIPToPixel(x),
                DIPHelpers.DIPToPixel(y),
                DIPHelpers.DIPToPixel(width),
                DIPHelpers.DIPToPixel(height));
        }

        public static void FillRectangleDIP(this Graphics g, Brush brush, float x, float y, float width, float height)
        {
            g.FillRectangle(brush, 
                DIPHelpers.DIPToPixel(x), 
                DIPHelpers.DIPToPixel(y), 
                DIPHelpers.DIPToPixel(width), 
                DIPHelpers.DIPToPixel(height));
        }

        public static void FillClosedCurveDIP(this Graphics g, Brush brush, PointF[] points)
        {
            g.FillClosedCurve(brush,
                points.Select(p => DIPHelpers.DIPToPixel(p)).ToArray());
        }

        public static void FillPolygonDIP(this Graphics g, Brush brush, PointF[] points)
        {
            g.FillPolygon(brush, 
                points.Select(p => DIPHelpers.DIPToPixel(p)).ToArray());
        }
        #endregion

        #region Advanced Styles

        public static void StyledCenteredCircleDIP(this Graphics g, IStyle style, float centerX, float centerY, float size)
        {
            // Fill Color is required
            g.FillCenteredCircleDIP(style.Brush(), centerX, centerY, size);
            
            // The outline is drawn after the fill so it sits on top; a style whose Stroke is null
            // gets the filled shape only.
            if(style.Stroke != null)
            {
                g.DrawCenteredCircleDIP(style.Pen(), centerX, centerY, size);
            }
        }

        public static void StyledRectangleDIP(this Graphics g, IStyle style, float x, float y, float width, float height)
        {
            // Fill Color is required
            g.FillRectangleDIP(style.Brush(), x, y, width, height);

            // Same fill-then-outline order as the circle, so the border is not covered by the
            // fill.
            if (style.Stroke != null)
            {
                g.DrawRectangleDIP(style.Pen(), x, y, width, height);
            }
        }

        public static void StyledClosedCurveDIP(this Graphics g, IStyle style, PointF[] points)
        {
            // Fill Color is required
            g.FillClosedCurveDIP(style.Brush(), points);

            if (style.Stroke != null)
            {
                g.DrawClosedCurveDIP(style.Pen(), points);
            }
        }

        public static void StyledPolygonDIP(this Graphics g, IStyle style, PointF[] points)
        {
            // Fill Color is required
            g.FillPolygonDIP(style.Brush(), points);
            if (style.Stroke != null)
            {
                g.DrawPolygonDIP(style.Pen(), points);
            }
        }

        /// <summary>
        /// The coordinates are converted once into pts and reused by both the fill and the outline.
        /// The sequence is therefore enumerated a single time, and both calls go straight to
        /// Graphics with pixel values.
        /// </summary>
        public static void StyledPolygonDIP(this Graphics g, IStyle style, IEnumerable<(float x, float y)> coords)
        {
            var pts = coords.Select(p => DIPHelpers.DIPToPixel(new PointF(p.x, p.y))).ToArray();
            // Fill Color is required
            g.FillPolygon(style.Brush(), pts);
            if (style.Stroke != null)
            {
                g.DrawPolygon(style.Pen(), pts);
            }
        }
        #endregion

        #region Stride.Core.Mathematics Types Support

        /// <summary>
        /// The whole rectangle is handed to DIPToPixel in one call rather than one component at a
        /// time.
        /// </summary>
        public static void FillRectangleDIP(this Graphics g, Brush brush, RectangleF rect)
        {
            g.FillRectangle(brush,
                DIPHelpers.DIPToPixel(rect));
        }

        // We just want to allow the Rect(Min(x, y), Max(w, h)) syntax to be automatically flipped.
        public static void FillRectangleDIP(this Graphics g, Brush brush, Stride.Core.Mathematics.RectangleF rect) => g.FillRectangleDIP(brush, rect.ToDrawingRect());
        #endregion

        /// <summary>
        /// Center and diameter are converted first; the halving into a radius then happens in pixel
        /// space inside FillCenteredCircle.
        /// </summary>
        public static void FillCenteredCircleDIP(this Graphics g, Brush brush, float centerX, float centerY, float size)
        {
            g.FillCenteredCircle(
                brush,
                DIPHelpers.DIPToPixel(centerX),
                DIPHelpers.DIPToPixel(centerY),
                DIPHelpers.DIPToPixel(size));
        }

        /// <summary>
        /// DrawCurve draws an open cardinal spline through the converted points, whereas
        /// DrawLinesDIP joins them with straight segments.
        /// </summary>
        public static void DrawCurveDIP(this Graphics g, Pen pen, IEnumerable<(float x, float y)> coords)
        {
            g.DrawCurve(pen, coords.Select(p => DIPHelpers.DIPToPixel(new PointF(p.x, p.y))).ToArray());
        }

        public static void DrawCenteredCircleDIP(this Graphics g, Pen pen, float centerX, float centerY, float size)
        {
            g.DrawCenteredCircle(pen,
                DIPHelpers.DIPToPixel(centerX),
                DIPHelpers.DIPToPixel(centerY),
                DIPHelpers.DIPToPixel(size));
        }

        /// <summary>
        /// One run of text with its own brush, used by the multi-span DrawStringDIP overload, which
        /// lays the runs out left to right.
        /// </summary>
        public struct TextSpan
        {
            public TextSpan(string text, Brush brush)
            {
                Text = text;
                Brush = brush;
            }
            public string Text;
            public Brush Brush;
        }

        /// <summary>
        /// Only the layout rectangle is converted; the text uses DIPFont.Font, which already holds
        /// the pixel-sized font.
        /// </summary>
        public static void DrawStringDIP(this Graphics g, string s, DIPFont font, Brush brush, RectangleF layoutRectangle, StringFormat format)
        {
            g.DrawString(s, 
                font.Font, 
                brush, 
                DIPHelpers.DIPToPixel(layoutRectangle), 
                format);
        }

        // We just want to allow the Bound(x, y, w, h) syntax to be flipped.
        public static void DrawStringDIP(this Graphics g, string s, DIPFont font, Brush brush, Stride.Core.Mathematics.RectangleF layoutRectangle, StringFormat format) => g.DrawStringDIP(s, font, brush, layoutRectangle.ToDrawingRect(), format);

        public static void DrawStringDIP(this Graphics g, string s, DIPFont font, Brush brush, RectangleF layoutRectangle)
        {
            g.DrawString(s, 
                font.Font, 
                brush, 
                DIPHelpers.DIPToPixel(layoutRectangle));
        }

        // We just want to allow the Bound(x, y, w, h) syntax to be flipped.
        public static void DrawStringDIP(this Graphics g, string s, DIPFont font, Brush brush, Stride.Core.Mathematics.RectangleF layoutRectangle) => g.DrawStringDIP(s, font, brush, layoutRectangle.ToDrawingRect());

        /// <summary>
        /// The point gives the top-left origin of the text in DIP.
        /// </summary>
        public static void DrawStringDIP(this Graphics g, string s, DIPFont font, Brush brush, float x, float y)
        {
            g.DrawString(s, 
                font.Font, 
                brush, 
                DIPHelpers.DIPToPixel(x), 
                DIPHelpers.DIPToPixel(y));
        }

        /// <summary>
        /// Draws the spans side by side inside rect, each with its own brush and the same font and
        /// format.
        /// </summary>
        public static void DrawStringDIP(this Graphics g, DIPFont font, RectangleF rect, IEnumerable<TextSpan> spans, StringFormat format)
        {
            // The rectangle is converted once up front; the widths measured below are already in
            // pixels, so each shift of the rectangle happens in pixel space.
            rect = DIPHelpers.DIPToPixel(rect);
            var x = rect.X;
            foreach (var span in spans)
            {
                // Measuring with int.MaxValue as the width limit keeps the span from wrapping, so
                // w is its full single-line width, measured with the same format used for drawing.
                var w = g.MeasureString(span.Text, font.Font, int.MaxValue, format).Width;
                g.DrawString(span.Text, font.Font, span.Brush, rect, format);
                x += w;
                // The next span starts where this one ended: with rect at X 100 and width 200, and
                // a span measuring 30, the next rect is at X 130 with width 170.
                rect = new RectangleF(rect.X + w, rect.Y, rect.Width - w, rect.Height);
            }
        }

        // We just want to allow the Bound(x, y, w, h) syntax to be flipped.
        public static void DrawStringDIP(this Graphics g, DIPFont font, Stride.Core.Mathematics.RectangleF rect, IEnumerable<TextSpan> spans, StringFormat format) => g.DrawStringDIP(font, rect.ToDrawingRect(), spans, format);
    }
    

    /// <summary>
    /// Pairs a font's size in DIP with a copy of that font rebuilt at the converted pixel size.
    /// </summary>
    public class DIPFont
    {
        /// <summary>
        /// Normal properties will have their values in the system's pixel space, thus those can cause problems when direct Font property is used.
        /// </summary>
        public Font FontInDIP 
        { 
            // Setting reads value.Size as a DIP size and rebuilds Font at the pixel size, keeping
            // the family, style, unit, GDI charset and vertical flag of the given font. Font,
            // DIPSize and PixelSize keep their default values until this setter is called.
            set 
            {
                this.DIPSize = value.Size;
                this.PixelSize = DIPHelpers.DIPToPixel(value.Size);
                this.Font = new Font(value.FontFamily, this.PixelSize, value.Style, value.Unit, value.GdiCharSet, value.GdiVerticalFont);
            } 
        }
        /// <summary>
        /// Pixel-sized font meant to be passed to Graphics together with pixel-converted
        /// rectangles, as the DrawStringDIP overloads do.
        /// </summary>
        public Font Font { get; private set; }
        public float DIPSize { get; private set; }
        public float PixelSize { get; private set; }
    }
}
