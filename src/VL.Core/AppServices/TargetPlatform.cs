namespace VL.AppServices
{
    /// <summary>
    /// The language a compiled assembly came from; the session swaps new assemblies in one pass per language
    /// (C#, then VB, then F#).
    /// </summary>
    public enum TargetPlatform
    {
        RoslynCS,
        RoslynVB,
        RoslynFS,
    }
}
