using Stride.Core.Mathematics;
using SkiaSharp;

namespace VL.Core.Viewer
{
    /// <summary>
    /// Drawing style contract. The With methods return an IStyle with one member replaced; callers
    /// should use that result rather than expect the receiver to change.
    /// </summary>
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

        /// <summary>
        /// A null Fill gives the default Color4, all components zero, rather than throwing.
        /// </summary>
        Color4 FillColor
        {
            get
            {
                var skPaint = Fill;
                return skPaint == null ? new Color4() : skPaint.Color.ToStrideColor();
            }
        }

        /// <summary>
        /// Same rule as FillColor: a null Stroke gives the all-zero default color.
        /// </summary>
        Color4 StrokeColor
        {
            get
            {
                var skPaint = Stroke;
                return skPaint == null ? new Color4() : skPaint.Color.ToStrideColor();
            }
        }
    }
}
