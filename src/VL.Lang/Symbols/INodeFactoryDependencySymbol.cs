namespace VL.Lang.Symbols
{
    /// <summary>
    /// A dependency on a node factory.
    /// </summary>
    public interface INodeFactoryDependencySymbol : IDependencySymbol
    {
    }
}
