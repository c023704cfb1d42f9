/*
 * Hands on a copy of the input paint set up for text: typeface, size, colour, horizontal
 * alignment, antialiasing and fill style. The vertical alignment is recorded for that copy in a
 * weak side table, and Text_P reads it back through VerticalAlignmentOf when it renders.
 */
using System.Runtime.CompilerServices;
using SkiaSharp;
using Stride.Core.Mathematics;
using VL.Core;
using VL.Lib.Text;
using VL.Skia;

namespace _VL_Skia_.Graphics.Skia.Text
{
    /// <summary>
    /// Sets the font (family, style, size), colour and paragraph alignment of a paint for text. The
    /// vertical alignment is kept with the paint for the text layers.
    /// </summary>
    public sealed class FontAndParagraph_P
    {
        /// <summary>
        /// Keyed weakly by the paint object, so an entry lasts only as long as its paint; the
        /// values are boxed VerticalTextAlignment.
        /// </summary>
        internal static readonly ConditionalWeakTable<SKPaint, object> VerticalAlignments = new ConditionalWeakTable<SKPaint, object>();

        public static FontAndParagraph_P Create(NodeContext Node_Context) => new FontAndParagraph_P();

        public static FontAndParagraph_P CreateDefault() => new FontAndParagraph_P();

        public FontAndParagraph_P Update(SkiaPaint_R Input, FontList Family_Name, SKTypefaceStyle Font_Style, float Size, Color4 Color, float Line_Spacing,
            SKTextAlign Text_Align, VerticalTextAlignment Vertical_Alignment, bool Antialias_Off, ref SkiaPaint_R Output)
        {
            Output = SkiaPaint_R.With(Input, paint =>
            {
                // The Bold and Italic flags pick the weight and slant, and the width stays normal;
                // a null family passes a null name on to Skia.
                paint.Typeface = SKTypeface.FromFamilyName(Family_Name?.Value,
                    Font_Style.HasFlag(SKTypefaceStyle.Bold) ? SKFontStyleWeight.Bold : SKFontStyleWeight.Normal, SKFontStyleWidth.Normal,
                    Font_Style.HasFlag(SKTypefaceStyle.Italic) ? SKFontStyleSlant.Italic : SKFontStyleSlant.Upright);
                paint.TextSize = Size;
                paint.Color = SkiaPaint_R.ToSKColor(Color);
                paint.TextAlign = Text_Align;
                paint.IsAntialias = !Antialias_Off;
                paint.Style = SKPaintStyle.Fill;
                // ConditionalWeakTable.Add throws when the key is already present; here the key is
                // the clone that With has just made, so it is new.
                VerticalAlignments.Add(paint, Vertical_Alignment);
            });
            return this;
        }

        /// <summary>
        /// Null paints, and paints that never passed through this node, read as Baseline.
        /// </summary>
        internal static VerticalTextAlignment VerticalAlignmentOf(SKPaint paint) =>
            paint != null && VerticalAlignments.TryGetValue(paint, out var alignment) ? (VerticalTextAlignment)alignment : VerticalTextAlignment.Baseline;
    }
}
