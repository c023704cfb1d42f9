namespace VL.Model
{
    /// <summary>
    /// A dependency on a C# project.
    /// </summary>
    public interface IProjectDependency : IFileDependency
    {
    }
}
