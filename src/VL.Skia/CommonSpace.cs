namespace VL.Skia
{
    /// <summary>
    /// The space a layer is drawn in: device independent pixels, origin centered or top left.
    /// </summary>
    public enum CommonSpace
    {
        DIP,
        DIPTopLeft,
    }
}
