/*
 * A drawing style built from SkiaSharp paints, a font, and underline and strikethrough settings,
 * with With methods that each take one new value and return an IStyle. The extension block adds
 * FillColor and StrokeColor, which read the fill and stroke paint colors as Stride Color4 values.
 */
using Stride.Core.Mathematics;
using SkiaSharp;

namespace VL.Core.Viewer
{
    public interface IStyle
    {
        string Name { get; }
        SKPaint Fill { get; }
        SKPaint Stroke { get; }
        SKPaint StrokeAntiAlias { get; }
        SKPaint FillAntiAlias { get; }
        SKFont Font { get; }
        UnderlineStyle Underline { get; }
        StrikeThroughStyle StrikeThrough { get; }

        IStyle WithName(string value);
        IStyle WithFill(SKPaint value);
        IStyle WithStroke(SKPaint value);
        IStyle WithFont(SKFont value);
    }

    // FillColor and StrokeColor are extension members: net48 has no default interface members.
    public static class IStyleExtensions
    {
        extension(IStyle style)
        {
            public Color4 FillColor
            {
                get
                {
                    var skPaint = style.Fill;
                    // A null paint yields new Color4(), whose components are all zero, instead of
                    // throwing.
                    return skPaint == null ? new Color4() : skPaint.Color.ToStrideColor();
                }
            }

            public Color4 StrokeColor
            {
                get
                {
                    var skPaint = style.Stroke;
                    return skPaint == null ? new Color4() : skPaint.Color.ToStrideColor();
                }
            }
        }
    }
}
