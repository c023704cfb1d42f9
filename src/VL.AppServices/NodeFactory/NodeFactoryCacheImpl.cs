namespace VL.AppServices.NodeFactory
{
    /// <summary>
    /// Node factory cache of the development environment (the factories themselves are collected per
    /// compilation by the node factory registry; nothing is held here beyond the host's lifetime).
    /// </summary>
    internal sealed class NodeFactoryCacheImpl : NodeFactoryCache
    {
        public override void Dispose()
        {
        }
    }
}
