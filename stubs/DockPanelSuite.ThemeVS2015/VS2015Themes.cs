// Stand-in for DockPanelSuite.ThemeVS2015 (package not served; the core package holds no public theme and DockPanel
// needs one to show): the VS2015 dark and light themes take the core library's own built-in theme (its dock pane caption,
// tab strip, auto-hide strip, indicators; it has no palette, see below). The editor replaces the palette with its style colours
// (026 DockThemes), so dark and light differ only in what the editor leaves to the base palette.
using System;
using System.Reflection;

namespace WeifenLuo.WinFormsUI.Docking
{
    public abstract class VS2015ThemeBase : ThemeBase
    {
        static ThemeBase builtIn;

        /// <summary>The core library's internal default theme.</summary>
        internal static ThemeBase BuiltIn => builtIn ??= (ThemeBase)Activator.CreateInstance(
            typeof(ThemeBase).Assembly.GetType("WeifenLuo.WinFormsUI.Docking.DefaultTheme", throwOnError: true), nonPublic: true);

        protected VS2015ThemeBase()
        {
            var source = BuiltIn;
            // Every factory of the built-in theme's extender (caption, strips, indicators, windows).
            foreach (var property in typeof(DockPanelExtender).GetProperties(BindingFlags.Instance | BindingFlags.Public))
                if (property.CanRead && property.CanWrite)
                    property.SetValue(Extender, property.GetValue(source.Extender));
            Skin = source.Skin;
            // The built-in theme has no palette: start from an empty one (every colour Color.Empty); the editor overrides
            // the colours it shows (026 DockThemes copies this palette and sets its style colours on top).
            ColorPalette = source.ColorPalette ?? new DockPanelColorPalette(new EmptyPaletteFactory());
            ImageService = source.ImageService;
            PaintingService = source.PaintingService;
            ToolStripRenderer = (System.Windows.Forms.ToolStripRenderer)typeof(ThemeBase)
                .GetProperty("ToolStripRenderer", BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public)?.GetValue(source);
        }
    }

    sealed class EmptyPaletteFactory : IPaletteFactory
    {
        public void Initialize(DockPanelColorPalette palette)
        {
        }
    }

    public class VS2015DarkTheme : VS2015ThemeBase
    {
    }

    public class VS2015LightTheme : VS2015ThemeBase
    {
    }
}
