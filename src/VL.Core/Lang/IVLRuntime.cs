using System;

namespace VL.Core
{
    /// <summary>
    /// The runtime that runs the patches (registered as a service): maps an exception thrown by
    /// patched code back to the element it was thrown in.
    /// </summary>
    public interface IVLRuntime
    {
        bool TryGetLocation(Exception exception, out UniqueId id);
    }
}
