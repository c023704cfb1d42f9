/*
 * Scales coordinates, sizes and rectangles between device-independent units and pixels, for both
 * System.Drawing and Stride types. All conversions except LogicalToDeviceScalingFactor use one
 * screen scale that is measured once and then cached.
 */
using System;
using System.Drawing;
using Stride.Core.Mathematics;
using RectangleF = System.Drawing.RectangleF;
using Rectangle = System.Drawing.Rectangle;

namespace VL.UI.Core
{
    /// <summary>
    /// Converts device-independent units (1/96 inch) to pixels of the screen's dpi and back.
    /// </summary>
    public static class DIPHelpers
    {
        /// <summary>
        /// The screen dpi is read on first use only, so later dpi changes do not affect Scale. For
        /// example, at 144 dpi the scale is 1.5, and 10 units become 15 pixels.
        /// </summary>
        static readonly Lazy<float> scale = new Lazy<float>(() =>
        {
            try
            {
                using (var g = Graphics.FromHwnd(IntPtr.Zero))
                    return g.DpiX / 96f;
            }
            catch (Exception)
            {
                // If the screen's dpi cannot be read, no scaling is applied.
                return 1f;
            }
        });

        /// <summary>Pixels per device-independent unit.</summary>
        public static float Scale => scale.Value;

        public static float DIPToPixel(this float value) => value * Scale;

        /// <summary>Device pixels per logical unit of the control (its dpi / 96).</summary>
        public static float LogicalToDeviceScalingFactor(this System.Windows.Forms.Control control)
        {
            // This measures the given control's own dpi on every call and does not use the cached
            // screen scale.
            using (var g = control.CreateGraphics())
                return g.DpiX / 96f;
        }
        public static PointF DIPToPixel(this PointF value) => new PointF(value.X * Scale, value.Y * Scale);
        public static SizeF DIPToPixel(this SizeF value) => new SizeF(value.Width * Scale, value.Height * Scale);
        public static RectangleF DIPToPixel(this RectangleF value) => new RectangleF(value.X * Scale, value.Y * Scale, value.Width * Scale, value.Height * Scale);
        public static Vector2 DIPToPixel(this Vector2 value) => value * Scale;

        public static Stride.Core.Mathematics.RectangleF DIPToPixel(this Stride.Core.Mathematics.RectangleF value)
            => new Stride.Core.Mathematics.RectangleF(value.X * Scale, value.Y * Scale, value.Width * Scale, value.Height * Scale);

        /// <summary>
        /// This is the inverse of DIPToPixel. At scale 1.5, 15 pixels give back 10 units.
        /// </summary>
        public static float PixelToDIP(float value) => value / Scale;

        /// <summary>Pixels to device-independent units.</summary>
        public static Stride.Core.Mathematics.RectangleF DIP(this Stride.Core.Mathematics.RectangleF value)
            => new Stride.Core.Mathematics.RectangleF(value.X / Scale, value.Y / Scale, value.Width / Scale, value.Height / Scale);
        public static RectangleF PixelToDIP(RectangleF value) => new RectangleF(value.X / Scale, value.Y / Scale, value.Width / Scale, value.Height / Scale);
        /// <summary>
        /// The Rectangle is converted implicitly to a RectangleF, so fractional results are kept.
        /// </summary>
        public static RectangleF DIP(this Rectangle value) => PixelToDIP(value);
        /// <summary>
        /// Each of X, Y, Width and Height is rounded separately. At scale 1.25, X = 3 becomes 3.75
        /// and is rounded to 4.
        /// </summary>
        public static Rectangle DIPToPixel(this Rectangle value) => Rectangle.Round(DIPToPixel((RectangleF)value));
    }
}
