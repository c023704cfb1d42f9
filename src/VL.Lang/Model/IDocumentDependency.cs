namespace VL.Model
{
    /// <summary>
    /// A dependency on another .vl document.
    /// </summary>
    public interface IDocumentDependency : IFileDependency
    {
    }
}
