namespace VL.UI.Core
{
    /// <summary>
    /// Converts window rectangles (System.Drawing) to the Stride rectangles of the HDE API and back.
    /// </summary>
    public static class StrideRectangleConversions
    {
        public static Stride.Core.Mathematics.RectangleF ToRectangleF(this System.Drawing.Rectangle r) => new Stride.Core.Mathematics.RectangleF(r.X, r.Y, r.Width, r.Height);

        public static Stride.Core.Mathematics.RectangleF ToStride(this System.Drawing.RectangleF r) => new Stride.Core.Mathematics.RectangleF(r.X, r.Y, r.Width, r.Height);

        /// <summary>Rounds to whole pixels.</summary>
        public static System.Drawing.Rectangle ToRectangle(this Stride.Core.Mathematics.RectangleF r)
            => System.Drawing.Rectangle.Round(new System.Drawing.RectangleF(r.X, r.Y, r.Width, r.Height));
    }
}
