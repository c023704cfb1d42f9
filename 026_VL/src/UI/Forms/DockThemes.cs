/*
 * Builds the dock-panel theme for the WinForms docking library so that docked and floating windows
 * match the editor's own styles. FromCurrentStyle starts from the stock VS2015 dark or light
 * theme. It then uses reflection to replace three non-public parts of that theme: the color
 * palette, the image service and the tool strip renderer. PaletteFactory fills the new palette in
 * two steps: it copies every listed color from the stock palette, then overrides a subset with
 * colors from CommonStyles. The theme's extender also gets a factory, so floated panes become
 * CustomFloatWindow, which uses the patch background, shows in the taskbar and can get a dark
 * title bar.
 */
using System.Drawing;
using System.Runtime.CompilerServices;

using VL.Core.Utils;
using VL.Core.Viewer;
using VL.Skia;

using VL.UI.Core.Viewer;

using WeifenLuo.WinFormsUI.Docking;
using WeifenLuo.WinFormsUI.ThemeVS2012;

using static System.Windows.Forms.Control;
using static VL.Core.Utils.DarkTitleBarClass;

namespace VL.UI.Forms
{
    /// <summary>
    /// Only FromCurrentStyle is public. Each call builds a new theme, palette, image service and
    /// renderer, and colors are copied by value at build time, so a later style change only appears
    /// in themes built after it.
    /// </summary>
    static class DockThemes
    {
        /// <summary>
        /// These accessors call the non-public setters on ThemeBase. The names must match the
        /// library's setter names exactly, or the first call throws MissingMethodException.
        /// </summary>
        // [UnsafeAccessor] exists on .NET 8 only: the same non-public setters are called through reflection.
        static void SetColorPalette(ThemeBase c, DockPanelColorPalette value) => CallSetter(c, "set_ColorPalette", value);

        /// <summary>
        /// Uses the same reflection path as the palette setter; the value must be assignable to the
        /// setter's parameter type, or Invoke throws ArgumentException.
        /// </summary>
        static void SetImageService(ThemeBase c, IImageService value) => CallSetter(c, "set_ImageService", value);

        /// <summary>
        /// The full type name is spelled out because the using static directive imports only the
        /// static members of Control, not the System.Windows.Forms namespace.
        /// </summary>
        static void SetToolStripRenderer(ThemeBase c, System.Windows.Forms.ToolStripRenderer value) => CallSetter(c, "set_ToolStripRenderer", value);

        /// <summary>
        /// Looks up the setter on ThemeBase by its accessor method name ("set_" plus the property
        /// name), including non-public members, on every call; nothing is cached. The value goes in
        /// a one-element object array as Invoke expects, and any exception thrown inside the setter
        /// reaches the caller wrapped in TargetInvocationException.
        /// </summary>
        static void CallSetter(ThemeBase c, string name, object value)
            => (typeof(ThemeBase).GetMethod(name, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic)
                ?? throw new MissingMethodException(nameof(ThemeBase), name)).Invoke(c, new[] { value });

        /// <summary>
        /// The order of steps matters: the stock theme supplies the source palette, the palette is
        /// replaced, and only then are the image service and renderer created, so both are built
        /// after the swap.
        /// </summary>
        public static ThemeBase FromCurrentStyle()
        {
            // Enabled.Value picks the base theme: true gives the VS2015 dark theme, false the
            // light one. The "as ThemeBase" on one branch gives the conditional a common type.
            // Colors that PaletteFactory does not override come from this choice.
            var themeBase = Enabled.Value ?
                new VS2015DarkTheme() :
                new VS2015LightTheme() as ThemeBase;

            // Without this, floated panes would not be created by CustomFloatWindowFactory and
            // would lack the custom background, taskbar entry and dark title bar.
            themeBase.Extender.FloatWindowFactory = new CustomFloatWindowFactory();

            // themeBase.ColorPalette is read here, before the setter runs, so PaletteFactory keeps
            // the stock palette as its source. The new DockPanelColorPalette passes itself to
            // PaletteFactory.Initialize to be filled.
            SetColorPalette(themeBase, new DockPanelColorPalette(new PaletteFactory(themeBase.ColorPalette)));
            // Created after the palette swap, so anything the image service reads from themeBase
            // sees the replaced palette, not the stock one.
            SetImageService(themeBase, new ImageService(themeBase));
            // Unlike the read passed to PaletteFactory, this read of themeBase.ColorPalette
            // happens after the swap, so the renderer draws menus and tool strips with the
            // restyled colors. Its glass option for menu strips is switched off.
            SetToolStripRenderer(themeBase, new VisualStudioToolStripRenderer(themeBase.ColorPalette)
            {
                UseGlassOnMenuStrip = false
            });

            return themeBase;
        }

        /// <summary>
        /// Fills a palette in two passes: first a copy of the stock palette, then overrides from
        /// the editor styles. Fields left out of the second pass keep the stock dark or light
        /// values.
        /// </summary>
        sealed class PaletteFactory : IPaletteFactory
        {
            /// <summary>
            /// The base theme's palette from before the swap; it is only read here, never modified.
            /// </summary>
            readonly DockPanelColorPalette original;

            public PaletteFactory(DockPanelColorPalette original)
            {
                this.original = original;
            }

            /// <summary>
            /// The copy pass must come first. The override pass assigns over many copied fields and
            /// also reads back values it set itself, so moving parts of it above the copy would
            /// leave stock colors where styled ones are expected.
            /// </summary>
            public void Initialize(DockPanelColorPalette palette)
            {
                // Copy pass: each assignment moves one color across, group by group, so every
                // field listed here starts out identical to the stock palette.
                palette.AutoHideStripDefault.Background = original.AutoHideStripDefault.Background;
                palette.AutoHideStripDefault.Border = original.AutoHideStripDefault.Border;
                palette.AutoHideStripDefault.Text = original.AutoHideStripDefault.Text;

                palette.AutoHideStripHovered.Background = original.AutoHideStripHovered.Background;
                palette.AutoHideStripHovered.Border = original.AutoHideStripHovered.Border;
                palette.AutoHideStripHovered.Text = original.AutoHideStripHovered.Text;

                palette.CommandBarMenuDefault.Background = original.CommandBarMenuDefault.Background;
                palette.CommandBarMenuDefault.Text = original.CommandBarMenuDefault.Text;

                palette.CommandBarMenuPopupDefault.Arrow = original.CommandBarMenuPopupDefault.Arrow;
                palette.CommandBarMenuPopupDefault.BackgroundBottom = original.CommandBarMenuPopupDefault.BackgroundBottom;
                palette.CommandBarMenuPopupDefault.BackgroundTop = original.CommandBarMenuPopupDefault.BackgroundTop;
                palette.CommandBarMenuPopupDefault.Border = original.CommandBarMenuPopupDefault.Border;
                palette.CommandBarMenuPopupDefault.Checkmark = original.CommandBarMenuPopupDefault.Checkmark;
                palette.CommandBarMenuPopupDefault.CheckmarkBackground = original.CommandBarMenuPopupDefault.CheckmarkBackground;
                palette.CommandBarMenuPopupDefault.IconBackground = original.CommandBarMenuPopupDefault.IconBackground;
                palette.CommandBarMenuPopupDefault.Separator = original.CommandBarMenuPopupDefault.Separator;

                palette.CommandBarMenuPopupDisabled.Checkmark = original.CommandBarMenuPopupDisabled.Checkmark;
                palette.CommandBarMenuPopupDisabled.CheckmarkBackground = original.CommandBarMenuPopupDisabled.CheckmarkBackground;
                palette.CommandBarMenuPopupDisabled.Text = original.CommandBarMenuPopupDisabled.Text;

                palette.CommandBarMenuPopupHovered.Arrow = original.CommandBarMenuPopupHovered.Arrow;
                palette.CommandBarMenuPopupHovered.Checkmark = original.CommandBarMenuPopupHovered.Checkmark;
                palette.CommandBarMenuPopupHovered.CheckmarkBackground = original.CommandBarMenuPopupHovered.CheckmarkBackground;
                palette.CommandBarMenuPopupHovered.ItemBackground = original.CommandBarMenuPopupHovered.ItemBackground;
                palette.CommandBarMenuPopupHovered.Text = original.CommandBarMenuPopupHovered.Text;

                palette.CommandBarMenuTopLevelHeaderHovered.Background = original.CommandBarMenuTopLevelHeaderHovered.Background;
                palette.CommandBarMenuTopLevelHeaderHovered.Border = original.CommandBarMenuTopLevelHeaderHovered.Border;
                palette.CommandBarMenuTopLevelHeaderHovered.Text = original.CommandBarMenuTopLevelHeaderHovered.Text;

                palette.CommandBarToolbarDefault.Background = original.CommandBarToolbarDefault.Background;
                palette.CommandBarToolbarDefault.Border = original.CommandBarToolbarDefault.Border;
                palette.CommandBarToolbarDefault.Grip = original.CommandBarToolbarDefault.Grip;
                palette.CommandBarToolbarDefault.OverflowButtonBackground = original.CommandBarToolbarDefault.OverflowButtonBackground;
                palette.CommandBarToolbarDefault.OverflowButtonGlyph = original.CommandBarToolbarDefault.OverflowButtonGlyph;
                palette.CommandBarToolbarDefault.Separator = original.CommandBarToolbarDefault.Separator;
                palette.CommandBarToolbarDefault.SeparatorAccent = original.CommandBarToolbarDefault.SeparatorAccent;
                palette.CommandBarToolbarDefault.Tray = original.CommandBarToolbarDefault.Tray;

                palette.CommandBarToolbarButtonChecked.Background = original.CommandBarToolbarButtonChecked.Background;
                palette.CommandBarToolbarButtonChecked.Border = original.CommandBarToolbarButtonChecked.Border;
                palette.CommandBarToolbarButtonChecked.Text = original.CommandBarToolbarButtonChecked.Text;

                palette.CommandBarToolbarButtonCheckedHovered.Border = original.CommandBarToolbarButtonCheckedHovered.Border;
                palette.CommandBarToolbarButtonCheckedHovered.Text = original.CommandBarToolbarButtonCheckedHovered.Text;

                palette.CommandBarToolbarButtonDefault.Arrow = original.CommandBarToolbarButtonDefault.Arrow;

                palette.CommandBarToolbarButtonHovered.Arrow = original.CommandBarToolbarButtonHovered.Arrow;
                palette.CommandBarToolbarButtonHovered.Separator = original.CommandBarToolbarButtonHovered.Separator;

                palette.CommandBarToolbarButtonPressed.Arrow = original.CommandBarToolbarButtonPressed.Arrow;
                palette.CommandBarToolbarButtonPressed.Background = original.CommandBarToolbarButtonPressed.Background;
                palette.CommandBarToolbarButtonPressed.Text = original.CommandBarToolbarButtonPressed.Text;

                palette.CommandBarToolbarOverflowHovered.Background = original.CommandBarToolbarOverflowHovered.Background;
                palette.CommandBarToolbarOverflowHovered.Glyph = original.CommandBarToolbarOverflowHovered.Glyph;

                palette.CommandBarToolbarOverflowPressed.Background = original.CommandBarToolbarOverflowPressed.Background;
                palette.CommandBarToolbarOverflowPressed.Glyph = original.CommandBarToolbarOverflowPressed.Glyph;

                palette.OverflowButtonDefault.Glyph = original.OverflowButtonDefault.Glyph;

                palette.OverflowButtonHovered.Background = original.OverflowButtonHovered.Background;
                palette.OverflowButtonHovered.Border = original.OverflowButtonHovered.Border;
                palette.OverflowButtonHovered.Glyph = original.OverflowButtonHovered.Glyph;

                palette.OverflowButtonPressed.Background = original.OverflowButtonPressed.Background;
                palette.OverflowButtonPressed.Border = original.OverflowButtonPressed.Border;
                palette.OverflowButtonPressed.Glyph = original.OverflowButtonPressed.Glyph;

                // TabSelectedInactive keeps all three stock colors, and TabSelectedActive keeps
                // its stock Button color. The remaining tab fields copied here are overridden
                // later.
                palette.TabSelectedActive.Background = original.TabSelectedActive.Background;
                palette.TabSelectedActive.Button = original.TabSelectedActive.Button;
                palette.TabSelectedActive.Text = original.TabSelectedActive.Text;

                palette.TabSelectedInactive.Background = original.TabSelectedInactive.Background;
                palette.TabSelectedInactive.Button = original.TabSelectedInactive.Button;
                palette.TabSelectedInactive.Text = original.TabSelectedInactive.Text;

                palette.TabUnselected.Text = original.TabUnselected.Text;
                palette.TabUnselected.Background = original.TabUnselected.Background;

                palette.TabUnselectedHovered.Background = original.TabUnselectedHovered.Background;
                palette.TabUnselectedHovered.Button = original.TabUnselectedHovered.Button;
                palette.TabUnselectedHovered.Text = original.TabUnselectedHovered.Text;

                palette.TabButtonSelectedActiveHovered.Background = original.TabButtonSelectedActiveHovered.Background;
                palette.TabButtonSelectedActiveHovered.Border = original.TabButtonSelectedActiveHovered.Border;
                palette.TabButtonSelectedActiveHovered.Glyph = original.TabButtonSelectedActiveHovered.Glyph;

                palette.TabButtonSelectedActivePressed.Background = original.TabButtonSelectedActivePressed.Background;
                palette.TabButtonSelectedActivePressed.Border = original.TabButtonSelectedActivePressed.Border;
                palette.TabButtonSelectedActivePressed.Glyph = original.TabButtonSelectedActivePressed.Glyph;

                palette.TabButtonSelectedInactiveHovered.Background = original.TabButtonSelectedInactiveHovered.Background;
                palette.TabButtonSelectedInactiveHovered.Border = original.TabButtonSelectedInactiveHovered.Border;
                palette.TabButtonSelectedInactiveHovered.Glyph = original.TabButtonSelectedInactiveHovered.Glyph;

                palette.TabButtonSelectedInactivePressed.Background = original.TabButtonSelectedInactivePressed.Background;
                palette.TabButtonSelectedInactivePressed.Border = original.TabButtonSelectedInactivePressed.Border;
                palette.TabButtonSelectedInactivePressed.Glyph = original.TabButtonSelectedInactivePressed.Glyph;

                palette.TabButtonUnselectedTabHoveredButtonHovered.Background = original.TabButtonUnselectedTabHoveredButtonHovered.Background;
                palette.TabButtonUnselectedTabHoveredButtonHovered.Border = original.TabButtonUnselectedTabHoveredButtonHovered.Border;
                palette.TabButtonUnselectedTabHoveredButtonHovered.Glyph = original.TabButtonUnselectedTabHoveredButtonHovered.Glyph;

                palette.TabButtonUnselectedTabHoveredButtonPressed.Background = original.TabButtonUnselectedTabHoveredButtonPressed.Background;
                palette.TabButtonUnselectedTabHoveredButtonPressed.Border = original.TabButtonUnselectedTabHoveredButtonPressed.Border;
                palette.TabButtonUnselectedTabHoveredButtonPressed.Glyph = original.TabButtonUnselectedTabHoveredButtonPressed.Glyph;

                palette.MainWindowActive.Background = original.MainWindowActive.Background;

                palette.MainWindowStatusBarDefault.Background = original.MainWindowStatusBarDefault.Background;
                palette.MainWindowStatusBarDefault.Highlight = original.MainWindowStatusBarDefault.Highlight;
                palette.MainWindowStatusBarDefault.HighlightText = original.MainWindowStatusBarDefault.HighlightText;
                palette.MainWindowStatusBarDefault.ResizeGrip = original.MainWindowStatusBarDefault.ResizeGrip;
                palette.MainWindowStatusBarDefault.ResizeGripAccent = original.MainWindowStatusBarDefault.ResizeGripAccent;
                palette.MainWindowStatusBarDefault.Text = original.MainWindowStatusBarDefault.Text;

                palette.ToolWindowCaptionActive.Background = original.ToolWindowCaptionActive.Background;
                palette.ToolWindowCaptionActive.Button = original.ToolWindowCaptionActive.Button;
                palette.ToolWindowCaptionActive.Grip = original.ToolWindowCaptionActive.Grip;
                palette.ToolWindowCaptionActive.Text = original.ToolWindowCaptionActive.Text;

                palette.ToolWindowCaptionInactive.Background = original.ToolWindowCaptionInactive.Background;
                palette.ToolWindowCaptionInactive.Button = original.ToolWindowCaptionInactive.Button;
                palette.ToolWindowCaptionInactive.Grip = original.ToolWindowCaptionInactive.Grip;
                palette.ToolWindowCaptionInactive.Text = original.ToolWindowCaptionInactive.Text;

                palette.ToolWindowCaptionButtonActiveHovered.Background = original.ToolWindowCaptionButtonActiveHovered.Background;
                palette.ToolWindowCaptionButtonActiveHovered.Border = original.ToolWindowCaptionButtonActiveHovered.Border;
                palette.ToolWindowCaptionButtonActiveHovered.Glyph = original.ToolWindowCaptionButtonActiveHovered.Glyph;

                palette.ToolWindowCaptionButtonPressed.Background = original.ToolWindowCaptionButtonPressed.Background;
                palette.ToolWindowCaptionButtonPressed.Border = original.ToolWindowCaptionButtonPressed.Border;
                palette.ToolWindowCaptionButtonPressed.Glyph = original.ToolWindowCaptionButtonPressed.Glyph;

                palette.ToolWindowCaptionButtonInactiveHovered.Background = original.ToolWindowCaptionButtonInactiveHovered.Background;
                palette.ToolWindowCaptionButtonInactiveHovered.Border = original.ToolWindowCaptionButtonInactiveHovered.Border;
                palette.ToolWindowCaptionButtonInactiveHovered.Glyph = original.ToolWindowCaptionButtonInactiveHovered.Glyph;

                palette.ToolWindowTabSelectedActive.Background = original.ToolWindowTabSelectedActive.Background;
                palette.ToolWindowTabSelectedActive.Text = original.ToolWindowTabSelectedActive.Text;

                palette.ToolWindowTabSelectedInactive.Background = original.ToolWindowTabSelectedInactive.Background;
                palette.ToolWindowTabSelectedInactive.Text = original.ToolWindowTabSelectedInactive.Text;

                palette.ToolWindowTabUnselected.Text = original.ToolWindowTabUnselected.Text;
                palette.ToolWindowTabUnselected.Background = original.ToolWindowTabUnselected.Background;

                palette.ToolWindowTabUnselectedHovered.Background = original.ToolWindowTabUnselectedHovered.Background;
                palette.ToolWindowTabUnselectedHovered.Text = original.ToolWindowTabUnselectedHovered.Text;

                // ToolWindowSeparator and ToolWindowBorder are single colors rather than groups.
                // The override pass never touches them, so they stay stock.
                palette.ToolWindowSeparator = original.ToolWindowSeparator;

                palette.ToolWindowBorder = original.ToolWindowBorder;

                // The DockTarget colors are only copied and never overridden, so this group keeps
                // the stock look.
                palette.DockTarget.Background = original.DockTarget.Background;
                palette.DockTarget.Border = original.DockTarget.Border;
                palette.DockTarget.ButtonBackground = original.DockTarget.ButtonBackground;
                palette.DockTarget.ButtonBorder = original.DockTarget.ButtonBorder;
                palette.DockTarget.GlyphBackground = original.DockTarget.GlyphBackground;
                palette.DockTarget.GlyphArrow = original.DockTarget.GlyphArrow;
                palette.DockTarget.GlyphBorder = original.DockTarget.GlyphBorder;


                // Override pass. Each style's fill or stroke color is converted with
                // ToDrawingColor into the System.Drawing.Color that the palette stores.
                var styles = CommonStyles.Instance;

                palette.MainWindowActive.Background = styles.Patch.Fill.Color.ToDrawingColor();
                // The background of the selected active tab comes from the Styles catalog entry
                // ".quad" instead of CommonStyles. Several tool-window colors further down copy
                // this value from the palette.
                palette.TabSelectedActive.Background = Styles.Instance.Catalog(".quad").Fill.Color.ToDrawingColor();
                palette.TabSelectedActive.Text = styles.ControlFont.Fill.Color.ToDrawingColor();
                palette.TabUnselected.Background = styles.Patch.Fill.Color.ToDrawingColor();
                palette.TabUnselected.Text = styles.ControlFontLight.Fill.Color.ToDrawingColor();
                palette.TabUnselectedHovered.Background = styles.Patch.Fill.Color.ToDrawingColor();
                palette.TabUnselectedHovered.Text = styles.ControlFont.Fill.Color.ToDrawingColor();
                // In a chained assignment every target gets the same single converted color. Here
                // every selected-tab button background and border, hovered or pressed, active or
                // inactive, uses NodeSelected.
                palette.TabButtonSelectedActiveHovered.Background
                    = palette.TabButtonSelectedActiveHovered.Border
                    = palette.TabButtonSelectedActivePressed.Background
                    = palette.TabButtonSelectedActivePressed.Border
                    = palette.TabButtonSelectedInactiveHovered.Background
                    = palette.TabButtonSelectedInactiveHovered.Border
                    = palette.TabButtonSelectedInactivePressed.Background
                    = palette.TabButtonSelectedInactivePressed.Border
                    = styles.NodeSelected.Fill.Color.ToDrawingColor();
                // Buttons on a hovered unselected tab take the patch color, which is also that
                // tab's background, so their background and border blend into the tab.
                palette.TabUnselectedHovered.Button
                    = palette.TabButtonUnselectedTabHoveredButtonHovered.Background
                    = palette.TabButtonUnselectedTabHoveredButtonHovered.Border
                    = palette.TabButtonUnselectedTabHoveredButtonPressed.Background
                    = palette.TabButtonUnselectedTabHoveredButtonPressed.Border
                    = styles.Patch.Fill.Color.ToDrawingColor();
                // Every tab button glyph uses ControlFont, the same color as the text of the
                // selected active tab.
                palette.TabButtonSelectedActiveHovered.Glyph
                    = palette.TabButtonSelectedActivePressed.Glyph
                    = palette.TabButtonSelectedInactiveHovered.Glyph
                    = palette.TabButtonSelectedInactivePressed.Glyph
                    = palette.TabButtonUnselectedTabHoveredButtonHovered.Glyph
                    = palette.TabButtonUnselectedTabHoveredButtonPressed.Glyph
                    = styles.ControlFont.Fill.Color.ToDrawingColor();
                // Overflow glyphs and dropdown arrows in their hovered, pressed and default
                // toolbar states also take ControlFont.
                palette.OverflowButtonHovered.Glyph
                    = palette.OverflowButtonPressed.Glyph
                    = palette.CommandBarToolbarOverflowHovered.Glyph
                    = palette.CommandBarToolbarDefault.OverflowButtonGlyph
                    = palette.CommandBarToolbarOverflowHovered.Glyph
                    = palette.CommandBarToolbarButtonHovered.Arrow
                    = palette.CommandBarMenuPopupHovered.Arrow
                    = palette.CommandBarToolbarButtonPressed.Arrow
                    = palette.CommandBarToolbarOverflowPressed.Glyph
                    = styles.ControlFont.Fill.Color.ToDrawingColor();
                // Overflow button hover and press backgrounds use Node.
                // OverflowButtonHovered.Border is not in this chain and keeps its stock color.
                palette.OverflowButtonHovered.Background
                    = palette.OverflowButtonPressed.Border
                    = palette.OverflowButtonPressed.Background
                    = styles.Node.Fill.Color.ToDrawingColor();
                // These reads of palette (not original) pick up values set earlier in this pass,
                // so this block must stay below them. For example, the active caption background
                // becomes the ".quad" color and its text becomes ControlFont.
                palette.ToolWindowCaptionActive.Background = palette.TabSelectedActive.Background;
                // Reassigns the stock caption button color explicitly, so the Button field ends up
                // stock no matter what the copy pass holds.
                palette.ToolWindowCaptionActive.Button = original.ToolWindowCaptionActive.Button;
                palette.ToolWindowCaptionActive.Grip = styles.NodeSelected.Fill.Color.ToDrawingColor();
                palette.ToolWindowCaptionActive.Text = palette.TabSelectedActive.Text;
                // The inactive caption uses the Control background with ControlFont text; the
                // grips of both captions use NodeSelected.
                palette.ToolWindowCaptionInactive.Background = styles.Control.Fill.Color.ToDrawingColor();
                palette.ToolWindowCaptionInactive.Button = original.ToolWindowCaptionInactive.Button;
                palette.ToolWindowCaptionInactive.Grip = styles.NodeSelected.Fill.Color.ToDrawingColor();
                palette.ToolWindowCaptionInactive.Text = styles.ControlFont.Fill.Color.ToDrawingColor(); ;
                palette.ToolWindowTabSelectedActive.Background = palette.TabSelectedActive.Background;
                palette.ToolWindowTabSelectedActive.Text = palette.TabSelectedActive.Text;
                // A selected but inactive tool-window tab gets the unselected background (patch)
                // with the selected text color (ControlFont). Its ControlFont text, rather than
                // ControlFontLight, sets it apart from an unselected tab.
                palette.ToolWindowTabSelectedInactive.Background = palette.TabUnselected.Background;
                palette.ToolWindowTabSelectedInactive.Text = palette.TabSelectedActive.Text;
                palette.ToolWindowTabUnselected.Background = palette.TabUnselected.Background;
                palette.ToolWindowTabUnselected.Text = palette.TabUnselected.Text;
                palette.ToolWindowTabUnselectedHovered.Background = palette.TabUnselectedHovered.Background;
                palette.ToolWindowTabUnselectedHovered.Text = palette.TabUnselectedHovered.Text;
                // Every hover and press state of the tool-window caption buttons shares
                // NodeSelected, the same color as the tab buttons and the caption grips.
                palette.ToolWindowCaptionButtonActiveHovered.Background
                    = palette.ToolWindowCaptionButtonActiveHovered.Border
                    = palette.ToolWindowCaptionButtonPressed.Background
                    = palette.ToolWindowCaptionButtonPressed.Border
                    = palette.ToolWindowCaptionButtonInactiveHovered.Background
                    = palette.ToolWindowCaptionButtonInactiveHovered.Border
                    = styles.NodeSelected.Fill.Color.ToDrawingColor();

                // Auto-hide strip: patch background in both states. On hover the border changes
                // from PinBar to the Accent stroke color, and the text changes from the stock
                // color to ControlFont.
                palette.AutoHideStripDefault.Background = styles.Patch.Fill.Color.ToDrawingColor();
                palette.AutoHideStripDefault.Border = styles.PinBar.Fill.Color.ToDrawingColor();
                palette.AutoHideStripDefault.Text = original.AutoHideStripDefault.Text;
                palette.AutoHideStripHovered.Background = styles.Patch.Fill.Color.ToDrawingColor();
                palette.AutoHideStripHovered.Border = styles.Accent.Stroke.Color.ToDrawingColor();
                palette.AutoHideStripHovered.Text = styles.ControlFont.Fill.Color.ToDrawingColor();
            }
        }

        /// <summary>
        /// The float window for every pane that the library floats through the factory installed on
        /// the theme's extender.
        /// </summary>
        sealed class CustomFloatWindow : FloatWindow
        {
            /// <summary>
            /// Both constructors mirror the base overloads and call InternalConstructor after the
            /// base constructor has run, so these settings override whatever the base set.
            /// </summary>
            public CustomFloatWindow(DockPanel dockPanel, DockPane pane)
                : base(dockPanel, pane)
            {
                InternalConstructor();
            }

            public CustomFloatWindow(DockPanel dockPanel, DockPane pane, Rectangle bounds)
                : base(dockPanel, pane, bounds)
            {
                InternalConstructor();
            }

            /// <summary>
            /// The patch background matches the main window, and the sizable border and taskbar
            /// entry make it behave like a normal top-level window. Clearing Owner detaches it from
            /// any owner form, because in WinForms an owned form stays in front of its owner and is
            /// minimized and closed with it.
            /// </summary>
            private void InternalConstructor()
            {
                BackColor = CommonStyles.Instance.Patch.Fill.Color.ToDrawingColor();
                FormBorderStyle = System.Windows.Forms.FormBorderStyle.Sizable;
                ShowInTaskbar = true;
                Owner = null;
            }

            /// <summary>
            /// Runs on every handle creation, including recreation after property changes, so the
            /// dark title bar is reapplied each time. Handle is valid here, and the call comes
            /// before base.OnHandleCreated, so HandleCreated subscribers already see the dark title
            /// bar.
            /// </summary>
            protected override void OnHandleCreated(System.EventArgs e)
            {
                if (DarkTitleBarClass.Enabled.Value)
                {
                    UseImmersiveDarkMode(Handle, true);
                }
                base.OnHandleCreated(e);
            }
        }

        /// <summary>
        /// Installed on the theme's extender. The overload with bounds passes the rectangle on to
        /// the base constructor; the other leaves placement to the base class.
        /// </summary>
        sealed class CustomFloatWindowFactory : DockPanelExtender.IFloatWindowFactory
        {
            public FloatWindow CreateFloatWindow(DockPanel dockPanel, DockPane pane, Rectangle bounds)
            {
                return new CustomFloatWindow(dockPanel, pane, bounds);
            }

            public FloatWindow CreateFloatWindow(DockPanel dockPanel, DockPane pane)
            {
                return new CustomFloatWindow(dockPanel, pane);
            }
        }
    }
}
