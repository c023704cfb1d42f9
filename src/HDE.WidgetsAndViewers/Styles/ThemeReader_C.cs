using System;
using VL.Core;
using _VL_Themes_.Graphics.Themes;

namespace _HDE_StylesAndSettings_.HDE.Styles
{
    /// <summary>
    /// The editor's colour theme for windows drawn with ImGui/Skia (the plug-ins' windows follow the
    /// editor): the editor's dark theme.
    /// </summary>
    public sealed class ThemeReader_C : IDisposable
    {
        readonly ColorTheme_R theme = ColorTheme_R.CreateDefault();

        public static ThemeReader_C Create(NodeContext Node_Context) => new ThemeReader_C();

        public static ThemeReader_C CreateDefault() => new ThemeReader_C();

        public ThemeReader_C Split(out ColorTheme_R Theme)
        {
            Theme = theme;
            return this;
        }

        public void Dispose()
        {
        }
    }
}
