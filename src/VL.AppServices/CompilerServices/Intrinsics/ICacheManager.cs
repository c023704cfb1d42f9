using System.Runtime.CompilerServices;

namespace VL.AppServices.CompilerServices.Intrinsics
{
    /// <summary>
    /// The untyped view of a CacheManager, read when a hot swap carries a cache over into a manager
    /// of the new input and output tuple types.
    /// </summary>
    public interface ICacheManager
    {
        ITuple inputs { get; }
        object state { get; }
        ITuple outputs { get; }
        bool disposeOutputs { get; }
        bool initialized { get; }
    }
}
