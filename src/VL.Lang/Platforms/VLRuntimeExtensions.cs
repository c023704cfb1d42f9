using System;
using VL.Core;

namespace VL.Lang.Platforms
{
    /// <summary>
    /// IVLRuntime members the runtime instances call: the runtime (IVLRuntime service) of the current
    /// app host, and persistent messages of the runtime host.
    /// </summary>
    public static class VLRuntimeExtensions
    {
        extension(IVLRuntime)
        {
            /// <summary>
            /// The runtime of the current app host; null when no host is current or it has none.
            /// </summary>
            public static IVLRuntime? Current => AppHost.Current?.Services.GetService<IVLRuntime>();
        }

        extension(IVLRuntime runtime)
        {
            /// <summary>
            /// Shows the message until the returned disposable is disposed.
            /// </summary>
            public IDisposable AddPersistentMessage(Message message) => ((RuntimeHost)runtime).AddPersistentMessage(message);
        }
    }
}
