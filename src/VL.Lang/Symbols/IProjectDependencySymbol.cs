namespace VL.Lang.Symbols
{
    /// <summary>
    /// A dependency on a C# project.
    /// </summary>
    public interface IProjectDependencySymbol : IFileDependencySymbol
    {
    }
}
