namespace VL.Skia
{
    /// <summary>Where a line of text sits vertically against its position.</summary>
    public enum VerticalTextAlignment
    {
        Top,
        Center,
        Baseline,
        Bottom
    }
}
