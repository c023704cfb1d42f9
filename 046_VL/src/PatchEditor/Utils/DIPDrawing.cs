/*
 * Graphics extension methods whose inputs are in device-independent units: each one converts
 * coordinates, sizes or rectangles through Settings.DIPToPixel and then calls the matching GDI+
 * method. DIPFont works with them by storing a Font already scaled to pixels, which the string
 * helpers pass on unchanged. The span overload draws several differently coloured strings side by
 * side on one line.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using System.Linq;
using VL.Core.Properties;
namespace VL.PatchEditor.Utils
{
    public static class DIPDrawing
    {
        static void DrawCenteredCircle(this Graphics g, Pen pen, float centerX, float centerY, float size)
        {
            // Converts centre and diameter into the bounding box GDI+ expects: centre (10,10) with
            // size 8 gives an ellipse at (6,6) sized 8×8. It works in whatever units it receives,
            // so the DIP versions convert first.
            var offset = size / 2;
            g.DrawEllipse(pen, centerX-offset, centerY-offset, size, size);
        }
        static void FillCenteredCircle(this Graphics g, Brush brush, float centerX, float centerY, float size)
        {
            var offset = size / 2;
            g.FillEllipse(brush, centerX - offset, centerY - offset, size, size);
        }

        public static void DrawLineDIP(this Graphics g, Pen pen, float x1, float y1, float x2, float y2)
        {
            g.DrawLine(pen, Settings.DIPToPixel(x1), Settings.DIPToPixel(y1), Settings.DIPToPixel(x2), Settings.DIPToPixel(y2));
        }

        public static void DrawLineDIP(this Graphics g, Pen pen, PointF pt1, PointF pt2)
        {
            g.DrawLine(pen, Settings.DIPToPixel(pt1), Settings.DIPToPixel(pt2));
        }

        public static void DrawClosedCurveDIP(this Graphics g, Pen pen, PointF[] points)
        {
            // Converts each point before drawing.
            g.DrawClosedCurve(pen, points.Select(p => Settings.DIPToPixel(p)).ToArray());
        }
        public static void DrawRectangleDIP(this Graphics g, Pen pen, float x, float y, float width, float height)
        {
            g.DrawRectangle(pen, Settings.DIPToPixel(x), Settings.DIPToPixel(y), Settings.DIPToPixel(width), Settings.DIPToPixel(height));
        }
        public static void FillRectangleDIP(this Graphics g, Brush brush, float x, float y, float width, float height)
        {
            g.FillRectangle(brush, Settings.DIPToPixel(x), Settings.DIPToPixel(y), Settings.DIPToPixel(width), Settings.DIPToPixel(height));
        }
        public static void FillRectangleDIP(this Graphics g, Brush brush, RectangleF rect)
        {
            g.FillRectangle(brush, Settings.DIPToPixel(rect));
        }
        public static void FillCenteredCircleDIP(this Graphics g, Brush brush, float centerX, float centerY, float size)
        {
            g.FillCenteredCircle(brush, Settings.DIPToPixel(centerX), Settings.DIPToPixel(centerY), Settings.DIPToPixel(size));
        }
        public static void DrawCenteredCircleDIP(this Graphics g, Pen pen, float centerX, float centerY, float size)
        {
            g.DrawCenteredCircle(pen, Settings.DIPToPixel(centerX), Settings.DIPToPixel(centerY), Settings.DIPToPixel(size));
        }
        public static void DrawStringDIP(this Graphics g, string s, DIPFont font, Brush brush, RectangleF layoutRectangle, StringFormat format)
        {
            // font.Font is already in pixels, so only the layout rect is converted.
            g.DrawString(s, font.Font, brush, Settings.DIPToPixel(layoutRectangle), format);
        }
        public static void DrawStringDIP(this Graphics g, string s, DIPFont font, Brush brush, RectangleF layoutRectangle)
        {
            g.DrawString(s, font.Font, brush, Settings.DIPToPixel(layoutRectangle));
        }
        public static void DrawStringDIP(this Graphics g, string s, DIPFont font, Brush brush, float x, float y)
        {
            g.DrawString(s, font.Font, brush, Settings.DIPToPixel(x), Settings.DIPToPixel(y));
        }

        /// <summary>
        /// One run of text with its own brush, for the span overload.
        /// </summary>
        public struct TextSpan
        {
            public string Text;
            public Brush Brush;

            public TextSpan(string text, Brush brush)
            {
                this.Text = text;
                this.Brush = brush;
            }
        }

        public static void DrawStringDIP(this Graphics g, DIPFont font, RectangleF rect, IEnumerable<TextSpan> spans, StringFormat format)
        {
            // After this conversion, all measuring and shifting happens in pixels.
            rect = Settings.DIPToPixel(rect);
            var x = rect.X;
            foreach (var item in spans)
            {
                // Measured with unlimited width so a long span is not wrapped. The rect then moves
                // right by that width and shrinks: x 0 with width 100, after a span 30 wide,
                // becomes x 30 with width 70.
                var w = g.MeasureString(item.Text, font.Font, int.MaxValue, format).Width;
                g.DrawString(item.Text, font.Font, item.Brush, rect, format);

                x += w;
                rect = new RectangleF(rect.X + w, rect.Y, rect.Width - w, rect.Height);
            }
        }
    }

    public class DIPFont
    {
        /// <summary>
        /// Write-only: assigning a font sized in DIP records DIPSize, computes PixelSize and builds
        /// Font with the same family, style and unit at the pixel size. The conversion runs only in
        /// this setter.
        /// </summary>
        public Font FontInDIP { set 
            {
                DIPSize = value.Size;
                PixelSize = Settings.DIPToPixel(value.Size);
                Font = new Font(value.FontFamily, PixelSize, value.Style, value.Unit, value.GdiCharSet, value.GdiVerticalFont);
            } 
        }
        public Font Font { get; private set; }
        /// <summary>
        /// Button uses DIPSize to centre its label vertically.
        /// </summary>
        public float DIPSize { get; private set; }
        public float PixelSize { get; private set; }
    }
}
