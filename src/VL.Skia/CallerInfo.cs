/*
 * Carries what a layer needs while it renders; the properties are set only when an instance is
 * created. AsTooltip and WithTransformation return shallow copies with one property changed, so a
 * layer can pass an altered CallerInfo downward while the caller's own instance stays as it was.
 */
using SkiaSharp;

namespace VL.Skia
{
    /// <summary>
    /// What a layer gets when it renders: the canvas, the (optional) GPU context, the viewport and
    /// the transformation into the caller's space.
    /// </summary>
    public sealed class CallerInfo
    {
        public SKCanvas Canvas { get; private set; }
        public GRContext GRContext { get; private set; }
        public SKRect ViewportBounds { get; private set; }
        /// <summary>
        /// Starts as the identity, so a CallerInfo made by InRenderer begins untransformed.
        /// </summary>
        public SKMatrix Transformation { get; private set; } = SKMatrix.Identity;
        public float ContentScale { get; private set; } = 1f;
        public bool IsTooltip { get; private set; }

        public static CallerInfo InRenderer(float ClipWidth, float ClipHeight, SKCanvas canvas, GRContext grContext, float contentScale = 1f)
        {
            // The viewport starts at the origin with the clip size; 800 by 600 gives the rectangle
            // 0, 0, 800, 600.
            return new CallerInfo()
            {
                Canvas = canvas,
                GRContext = grContext,
                ViewportBounds = SKRect.Create(ClipWidth, ClipHeight),
                ContentScale = contentScale,
            };
        }

        public CallerInfo AsTooltip
        {
            get
            {
                var c = (CallerInfo)MemberwiseClone();
                c.IsTooltip = true;
                return c;
            }
        }

        public CallerInfo WithTransformation(SKMatrix transformation)
        {
            var c = (CallerInfo)MemberwiseClone();
            c.Transformation = transformation;
            return c;
        }
    }
}
