/*
 * Builds the tooltip colours and paints from the editor's style catalog on every Update. It reads
 * the tooltip font, patch and selection entries. From them it creates a text paint, the background
 * fill, border stroke and selection fill paints, and four colours. It returns them both as one
 * TooltipPaints_C and as separate ref outputs.
 */
using System;
using SkiaSharp;
using Stride.Core.Mathematics;
using VL.Core;
using VL.Core.Viewer;
using _HDE_StylesAndSettings_.HDE.Styles;
using _VL_Skia_.Graphics.Skia;

namespace _HDE_WidgetsAndViewers_.HDE.Viewers
{
    /// <summary>
    /// The tooltip paints of the editor's style sheet, as the tooltip window uses them: background the
    /// patch fill, text the tooltip font (its stroke colour, else its fill), selection the selection style.
    /// </summary>
    public sealed class TooltipPaint_P : IDisposable
    {
        /// <summary>
        /// The node context is not used.
        /// </summary>
        public static TooltipPaint_P Create(NodeContext Node_Context) => new TooltipPaint_P();

        public static TooltipPaint_P CreateDefault() => new TooltipPaint_P();

        public TooltipPaint_P Update(ref TooltipPaints_C Styles, ref SkiaPaint_R Tooltip_Text, ref Color4 Background_Color, ref Color4 Background_Border_Color,
            ref Color4 Selection_Color, ref Color4 Selection_Border_Color, ref SkiaPaint_R Background, ref SkiaPaint_R Text, ref SkiaPaint_R Border, ref SkiaPaint_R Selection)
        {
            var styles = VL.Core.Viewer.Styles.Instance;
            var font = styles.Catalog(".tooltip-font");
            var patch = styles.Catalog(".patch");
            var selection = styles.Catalog(".selection");
            // The text colour is taken from the font's stroke, or from its fill when there is no
            // stroke.
            var textColor = (font.Stroke ?? font.Fill).Color;

            var textPaint = new SKPaint { IsAntialias = true, Color = textColor, Style = SKPaintStyle.Fill };
            // Typeface and size are copied only when the entry's font is an SKFont. Otherwise the
            // paint keeps its defaults.
            if (font.Font is SKFont f)
            {
                textPaint.Typeface = f.Typeface;
                textPaint.TextSize = f.Size;
            }
            var p = new TooltipPaints_C();
            p.BackgroundColor = ToColor(patch.Fill.Color);
            // With no patch stroke, the border falls back to the tooltip font's fill colour, not
            // the patch fill. The Border paint below uses the same fallback.
            p.BackgroundBorderColor = ToColor((patch.Stroke ?? font.Fill).Color);
            p.SelectionColor = ToColor(selection.Fill.Color);
            p.SelectionBorderColor = ToColor((selection.Stroke ?? selection.Fill).Color);
            // TooltipText and Text are the same paint object.
            p.TooltipText = p.Text = SkiaPaint_R.FromSKPaint(textPaint);
            p.Background = SkiaPaint_R.FromSKPaint(new SKPaint { IsAntialias = true, Color = patch.Fill.Color, Style = SKPaintStyle.Fill });
            p.Border = SkiaPaint_R.FromSKPaint(new SKPaint { IsAntialias = true, Color = (patch.Stroke ?? font.Fill).Color, Style = SKPaintStyle.Stroke });
            p.Selection = SkiaPaint_R.FromSKPaint(new SKPaint { IsAntialias = true, Color = selection.Fill.Color, Style = SKPaintStyle.Fill });

            // The combined struct is assigned first, and then each ref output is copied from it,
            // so both carry the same values.
            Styles = p;
            Tooltip_Text = p.TooltipText;
            Background_Color = p.BackgroundColor;
            Background_Border_Color = p.BackgroundBorderColor;
            Selection_Color = p.SelectionColor;
            Selection_Border_Color = p.SelectionBorderColor;
            Background = p.Background;
            Text = p.Text;
            Border = p.Border;
            Selection = p.Selection;
            return this;
        }

        /// <summary>
        /// Scales each 0–255 channel to 0–1. For example, (255, 128, 0, 255) becomes (1, 0.502, 0,
        /// 1).
        /// </summary>
        static Color4 ToColor(SKColor c) => new Color4(c.Red / 255f, c.Green / 255f, c.Blue / 255f, c.Alpha / 255f);

        public void Dispose()
        {
        }
    }
}
