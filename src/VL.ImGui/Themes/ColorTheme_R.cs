using Stride.Core.Mathematics;

namespace _VL_Themes_.Graphics.Themes
{
    /// <summary>
    /// A colour theme: eleven tones (grays from clear to dark, a fixed gray, crimson, light blue, green) and six
    /// accent colours. The patches read it with Split and Accent; DefaultStyle turns it into an ImGui style.
    /// </summary>
    public sealed class ColorTheme_R
    {
        readonly Color4[] tones;
        readonly Color4[] accents;

        public ColorTheme_R(Color4[] tones, Color4[] accents)
        {
            this.tones = tones;
            this.accents = accents;
        }

        /// <summary>The default theme: grays from light (L3) to dark (D3), saturated signal and accent colours.</summary>
        public static ColorTheme_R CreateDefault() => new ColorTheme_R(
            new[]
            {
                new Color4(0f, 0f, 0f, 0f),
                new Color4(0.90f, 0.90f, 0.90f, 1f),
                new Color4(0.70f, 0.70f, 0.70f, 1f),
                new Color4(0.45f, 0.45f, 0.45f, 1f),
                new Color4(0.25f, 0.25f, 0.25f, 1f),
                new Color4(0.18f, 0.18f, 0.18f, 1f),
                new Color4(0.12f, 0.12f, 0.12f, 1f),
                new Color4(0.50f, 0.50f, 0.50f, 1f),
                new Color4(0.86f, 0.08f, 0.24f, 1f),
                new Color4(0.55f, 0.75f, 0.95f, 1f),
                new Color4(0.40f, 0.80f, 0.40f, 1f),
            },
            new[]
            {
                new Color4(0.00f, 0.60f, 0.90f, 1f),
                new Color4(0.95f, 0.60f, 0.10f, 1f),
                new Color4(0.60f, 0.35f, 0.90f, 1f),
                new Color4(0.20f, 0.80f, 0.60f, 1f),
                new Color4(0.00f, 0.40f, 0.60f, 1f),
                new Color4(0.90f, 0.30f, 0.50f, 1f),
            });

        public void Split(out Color4 GrayClear, out Color4 GrayL3, out Color4 GrayL2, out Color4 GrayL1, out Color4 GrayD1, out Color4 GrayD2,
            out Color4 GrayD3, out Color4 GrayFixed, out Color4 Crimson, out Color4 LightBlue, out Color4 Green)
        {
            GrayClear = tones[0];
            GrayL3 = tones[1];
            GrayL2 = tones[2];
            GrayL1 = tones[3];
            GrayD1 = tones[4];
            GrayD2 = tones[5];
            GrayD3 = tones[6];
            GrayFixed = tones[7];
            Crimson = tones[8];
            LightBlue = tones[9];
            Green = tones[10];
        }

        /// <summary>The background of a window in this theme: the surface tone ImGui windows are filled with (GrayL3).</summary>
        public void Background_(out Color4 Background) => Background = tones[1];

        public void Accent(out Color4 Accent1, out Color4 Accent2, out Color4 Accent3, out Color4 Accent4, out Color4 Accent5, out Color4 Accent6)
        {
            Accent1 = accents[0];
            Accent2 = accents[1];
            Accent3 = accents[2];
            Accent4 = accents[3];
            Accent5 = accents[4];
            Accent6 = accents[5];
        }
    }
}
