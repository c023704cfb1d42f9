namespace VL.Lang.View
{
    /// <summary>
    /// The names of the SVG icons VL.Core.Viewer.Icons loads (Icons.GetSvg(nameof(Icon.X)) picks one).
    /// </summary>
    enum Icon
    {
        HasPatch,
        Screenshot,
        Record1,
        Record2,
        Collaps1,
        Collaps2,
        Check1,
        Check2,
        Lock1,
        Lock2,
        Plus,
        Open,
        Palette,
    }
}
