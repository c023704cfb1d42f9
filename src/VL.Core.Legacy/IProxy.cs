namespace VL.Core
{
    /// <summary>
    /// A proxy of the oldest code generation (Impl/Proxy): stands for its target, the instance that
    /// holds the state, and takes the new one when an operation returns a new instance.
    /// </summary>
    public interface IProxy
    {
        IVLObject Target { get; set; }

        ProxyFactory Factory { get; set; }

        bool IsDisposed { get; }
    }
}
