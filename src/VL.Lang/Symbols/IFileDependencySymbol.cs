namespace VL.Lang.Symbols
{
    /// <summary>
    /// A dependency on a file (document, project or assembly).
    /// </summary>
    public interface IFileDependencySymbol : IDependencySymbol
    {
    }
}
