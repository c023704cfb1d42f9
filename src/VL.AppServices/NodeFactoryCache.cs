using System;

namespace VL.AppServices
{
    /// <summary>
    /// Holds the node factories a host created, so hosts running on behalf of another share them;
    /// disposing it disposes them.
    /// </summary>
    public abstract class NodeFactoryCache : IDisposable
    {
        public abstract void Dispose();
    }
}
