/*
 * Converts SkiaSharp colors to Stride colors by scaling each 0–255 channel to 0–1, so 128 becomes
 * about 0.502.
 */
using SkiaSharp;
using Stride.Core.Mathematics;

namespace VL.Core.Viewer
{
    static class Utils
    {
        public static Color4 ToStrideColor(this SKColor color)
        {
            return new Color4(
                color.Red / 255f,
                color.Green / 255f,
                color.Blue / 255f,
                color.Alpha / 255f);
        }
    }
}
