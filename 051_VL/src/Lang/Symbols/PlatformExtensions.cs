/*
 * Blocking wrapper that runs a platform's asynchronous update to completion after checking both
 * arguments for null.
 */
using System;
using System.Threading.Tasks;
using VL.Lang;

namespace VL.Lang.Symbols
{
    public static class PlatformExtensions
    {
        public static void Update(this IPlatform platform, PreCompilation compilation)
        {
            if (platform == null)
                throw new ArgumentNullException("platform");

            if (compilation == null)
                throw new ArgumentNullException("compilation");

            // UpdateAsync runs on a thread-pool thread, so its awaits do not resume on the
            // caller's synchronization context while Wait blocks the caller. A failure inside it
            // surfaces from Wait wrapped in an AggregateException.
            var task = Task.Run(() => platform.UpdateAsync(compilation));
            task.Wait();
        }
    }
}
