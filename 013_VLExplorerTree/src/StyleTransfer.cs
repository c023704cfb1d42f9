/*
 * Converts entries of the shared CommonStyles instance, which are SkiaSharp paints and typefaces,
 * into WPF brushes and font families for XAML styling. Each getter builds a new object on every
 * access.
 */
using System.Windows.Media;
using SkiaSharp;
using VL.Core.Viewer;
using VL.UI.Core;
using VL.UI.Core.Viewer;

namespace VL.ExplorerTree
{
    public static class StyleTransfer
    {
        /// <summary>
        /// The plain control background comes from the Patch style.
        /// </summary>
        public static SolidColorBrush Control => ToMediaBrush(CommonStyles.Instance.Patch);

        public static SolidColorBrush ControlSelected => ToMediaBrush(CommonStyles.Instance.ControlSelected);

        public static SolidColorBrush ControlHovered => ToMediaBrush(CommonStyles.Instance.ControlHovered);

        public static SolidColorBrush ControlFont => ToMediaBrush(CommonStyles.Instance.ControlFont);

        public static FontFamily ControlFontFamily => ToMediaFontFamily(CommonStyles.Instance.ControlFont.Font.Typeface);

        public static double ControlFontSize => 12;

        private static SolidColorBrush ToMediaBrush(this IStyle s)
        {
            return new SolidColorBrush(s.Fill.Color.ToMediaColor());
        }

        static FontFamily ToMediaFontFamily(this SKTypeface ff)
        {
            return new FontFamily(ff.FamilyName);
        }

        private static SolidColorBrush ToMediaBrush(this SKPaint db)
        {
            return new SolidColorBrush(db.Color.ToMediaColor());
        }

        private static Color ToMediaColor(this SKColor dc)
        {
            // Copies the four 8-bit channels unchanged; for example, SKColor with alpha 255 and
            // red, green and blue 30 becomes the WPF color with the same values.
            return Color.FromArgb(dc.Alpha, dc.Red, dc.Green, dc.Blue);
        }
    }
}
