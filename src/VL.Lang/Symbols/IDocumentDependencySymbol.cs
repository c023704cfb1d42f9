namespace VL.Lang.Symbols
{
    /// <summary>
    /// A dependency on another .vl document.
    /// </summary>
    public interface IDocumentDependencySymbol : IFileDependencySymbol
    {
    }
}
