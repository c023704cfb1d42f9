namespace VL.Lib.Mathematics
{
    /// <summary>
    /// How a rectangle is fitted to a reference aspect ratio (FixAspectRatio): FitIn keeps it inside,
    /// FitOut covers it, Stretch leaves it as it is.
    /// </summary>
    public enum SizeMode
    {
        Stretch,
        FitIn,
        FitOut,
        /// <summary>The size as given (the image layers; the image's own size otherwise).</summary>
        Size,
    }
}
