using System;

namespace VL.Lib.Basics.Resources
{
    /// <summary>
    /// Hands out a resource for a while: the resource is only used between GetHandle and the
    /// disposal of the handle.
    /// </summary>
    public interface IResourceProvider<out T>
    {
        IResourceHandle<T> GetHandle();
    }

    /// <summary>
    /// The borrowed resource; disposing the handle gives it back to its provider.
    /// </summary>
    public interface IResourceHandle<out T> : IDisposable
    {
        T Resource { get; }
    }
}
