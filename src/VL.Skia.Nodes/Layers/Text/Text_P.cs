/*
 * Keeps the text, position, paint and enabled flag on Update and reports the measured size of the
 * text. Render moves the baseline according to the vertical alignment that FontAndParagraph_P
 * recorded for the paint.
 */
using SkiaSharp;
using Stride.Core.Mathematics;
using VL.Core;
using VL.Lib.Collections;
using VL.Lib.Mathematics;
using VL.Skia;
using _VL_Skia_.Graphics.Skia.Text;

namespace _VL_Skia_.Graphics.Skia.Layers.Text
{
    /// <summary>
    /// Draws a line of text at a position, aligned horizontally by the paint's text alignment and
    /// vertically by the alignment FontAndParagraph gave the paint. Text Bounds gives its measured size.
    /// </summary>
    public sealed class Text_P : ILayer
    {
        Vector2 position;
        string text;
        SkiaPaint_R paint;
        bool enabled;

        public static Text_P Create(NodeContext Node_Context) => new Text_P();

        public static Text_P CreateDefault() => new Text_P();

        public Text_P Update(Vector2 Position, Vector2 Size, RectangleAnchor Anchor, string Text, SkiaPaint_R Paint, bool Enabled, ref ILayer Output, ref Spread<Vector2> Text_Bounds)
        {
            position = Position;
            // Null text becomes empty, so MeasureText and DrawText always get a string.
            text = Text ?? string.Empty;
            paint = Paint;
            enabled = Enabled;
            var p = (paint ?? SkiaPaint_R.CreateDefault()).Paint;
            // Holds one entry: the advance width from MeasureText and the line height from
            // FontSpacing, both taken from the paint that Render will use.
            Text_Bounds = Spread.Create(new Vector2(p.MeasureText(text), p.FontSpacing));
            Output = this;
            return this;
        }

        public void Render(CallerInfo caller)
        {
            if (!enabled)
                return;
            var p = (paint ?? SkiaPaint_R.CreateDefault()).Paint;
            var metrics = p.FontMetrics;
            float y;
            // Skia's Ascent is negative. With position.Y 100, Ascent -12 and Descent 4, Top gives
            // 112, Center 104 and Bottom 96; Baseline, which is also what a paint without a
            // recorded alignment gets, gives 100.
            switch (FontAndParagraph_P.VerticalAlignmentOf(p))
            {
                case VerticalTextAlignment.Top: y = position.Y - metrics.Ascent; break;
                case VerticalTextAlignment.Center: y = position.Y - (metrics.Ascent + metrics.Descent) / 2; break;
                case VerticalTextAlignment.Bottom: y = position.Y - metrics.Descent; break;
                default: y = position.Y; break;
            }
            caller.Canvas.DrawText(text, position.X, y, p);
        }
    }
}
