using SkiaSharp;

namespace _VL_Skia_.Graphics.Skia
{
    /// <summary>
    /// A paint as a value: the paint nodes never change a paint they get, they hand on a changed
    /// copy.
    /// </summary>
    public sealed class SkiaPaint_R
    {
        SkiaPaint_R(SKPaint paint)
        {
            Paint = paint;
        }

        public SKPaint Paint { get; }

        /// <summary>A paint over a copy of the given SKPaint (the editor's styles hand their paints on this way).</summary>
        public static SkiaPaint_R FromSKPaint(SKPaint paint) => new SkiaPaint_R(paint.Clone());

        /// <summary>An antialiased fill in black.</summary>
        public static SkiaPaint_R CreateDefault() => new SkiaPaint_R(new SKPaint { IsAntialias = true, Style = SKPaintStyle.Fill, Color = SKColors.Black });

        /// <summary>A copy of the paint (of the default paint when null) changed by the action.</summary>
        internal static SkiaPaint_R With(SkiaPaint_R input, System.Action<SKPaint> change)
        {
            var paint = (input ?? CreateDefault()).Paint.Clone();
            change(paint);
            return new SkiaPaint_R(paint);
        }

        internal static SKColor ToSKColor(Stride.Core.Mathematics.Color4 color) => new SKColor(ToByte(color.R), ToByte(color.G), ToByte(color.B), ToByte(color.A));

        static byte ToByte(float value) => (byte)System.Math.Round(System.Math.Max(0, System.Math.Min(1, value)) * 255);
    }
}
