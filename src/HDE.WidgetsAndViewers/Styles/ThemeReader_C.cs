using System;
using SkiaSharp;
using Stride.Core.Mathematics;
using VL.Core;
using _VL_Themes_.Graphics.Themes;

namespace _HDE_StylesAndSettings_.HDE.Styles
{
    /// <summary>
    /// The editor's colour theme for windows drawn with ImGui/Skia, so the plug-ins' windows follow the
    /// editor: the surface tones run from the patch background (GrayL3) towards the text colour of the
    /// editor's style sheet (GrayD3); the signal and accent colours are those of the default theme.
    /// </summary>
    public sealed class ThemeReader_C : IDisposable
    {
        ColorTheme_R theme;
        SKColor background, text;

        public static ThemeReader_C Create(NodeContext Node_Context) => new ThemeReader_C();

        public static ThemeReader_C CreateDefault() => new ThemeReader_C();

        public ThemeReader_C Split(out ColorTheme_R Theme)
        {
            var styles = VL.Core.Viewer.Styles.Instance;
            var font = styles.Catalog(".tooltip-font");
            var patch = styles.Catalog(".patch").Fill.Color;
            var ink = (font.Stroke ?? font.Fill).Color;
            if (theme is null || patch != background || ink != text)
            {
                background = patch;
                text = ink;
                var bg = ToColor(patch);
                var fg = ToColor(ink);
                Color4 Tone(float amount) => Color4.Lerp(bg, fg, amount);
                var defaults = ColorTheme_R.CreateDefault();
                defaults.Split(out var clear, out _, out _, out _, out _, out _, out _, out var fixedGray, out var crimson, out var lightBlue, out var green);
                defaults.Accent(out var a1, out var a2, out var a3, out var a4, out var a5, out var a6);
                theme = new ColorTheme_R(
                    new[] { clear, Tone(0f), Tone(0.1f), Tone(0.25f), Tone(0.5f), Tone(0.75f), Tone(1f), fixedGray, crimson, lightBlue, green },
                    new[] { a1, a2, a3, a4, a5, a6 });
            }
            Theme = theme;
            return this;
        }

        static Color4 ToColor(SKColor c) => new Color4(c.Red / 255f, c.Green / 255f, c.Blue / 255f, c.Alpha / 255f);

        public void Dispose()
        {
        }
    }
}
