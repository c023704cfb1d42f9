namespace VL.HDE.PatchEditor
{
    /// <summary>
    /// Which patch of a document ShowDocument opens: the application patch, the definitions patch, or whichever the
    /// document has (Auto).
    /// </summary>
    public enum ShowSpecialPatch
    {
        Auto,
        App,
        Def,
    }
}
