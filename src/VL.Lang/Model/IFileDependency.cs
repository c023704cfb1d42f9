namespace VL.Model
{
    /// <summary>
    /// A dependency on a file at Location.
    /// </summary>
    public interface IFileDependency : IDependency
    {
    }
}
