namespace VL.Model
{
    /// <summary>
    /// A dependency on a node factory.
    /// </summary>
    public interface INodeFactoryDependency : IDependency
    {
    }
}
