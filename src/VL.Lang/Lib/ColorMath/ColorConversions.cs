using System;
using Stride.Core.Mathematics;

namespace VL.Lib.ColorMath
{
    /// <summary>
    /// Conversions between RGBA and HSV (hue, saturation, value and alpha all in 0..1), as the document converters
    /// (frame colour matching) and the editor's colour editor use them.
    /// </summary>
    public static class ColorConversions
    {
        public static void ToHSV(Color4 color, out float hue, out float saturation, out float value, out float alpha)
        {
            var r = color.R;
            var g = color.G;
            var b = color.B;
            var max = Math.Max(r, Math.Max(g, b));
            var min = Math.Min(r, Math.Min(g, b));
            var delta = max - min;

            value = max;
            saturation = max > 0 ? delta / max : 0;
            alpha = color.A;

            if (delta <= 0)
            {
                hue = 0;
                return;
            }

            float h;
            if (max == r)
                h = (g - b) / delta;
            else if (max == g)
                h = 2 + (b - r) / delta;
            else
                h = 4 + (r - g) / delta;
            h /= 6;
            if (h < 0)
                h += 1;
            hue = h;
        }

        /// <summary>
        /// The HSV form as a vector (X hue, Y saturation, Z value, W alpha).
        /// </summary>
        public static Vector4 ToHSV(Color4 color)
        {
            ToHSV(color, out var h, out var s, out var v, out var a);
            return new Vector4(h, s, v, a);
        }

        public static Color4 FromHSV(float hue, float saturation, float value, float alpha)
        {
            var h = (hue - (float)Math.Floor(hue)) * 6;
            var sector = (int)Math.Floor(h) % 6;
            var f = h - (float)Math.Floor(h);
            var p = value * (1 - saturation);
            var q = value * (1 - saturation * f);
            var t = value * (1 - saturation * (1 - f));
            switch (sector)
            {
                case 0: return new Color4(value, t, p, alpha);
                case 1: return new Color4(q, value, p, alpha);
                case 2: return new Color4(p, value, t, alpha);
                case 3: return new Color4(p, q, value, alpha);
                case 4: return new Color4(t, p, value, alpha);
                default: return new Color4(value, p, q, alpha);
            }
        }
    }
}
