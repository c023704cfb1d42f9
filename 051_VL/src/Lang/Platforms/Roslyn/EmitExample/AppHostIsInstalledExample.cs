/*
 * Makes an AppHost current for the span of a using block, but only if none is current yet. It does
 * this in three places: a static method that reads AppHost.Current beforehand, an instance method
 * that asks the object for its own host, and disposal.
 */
using System;
using VL.Core;

namespace VL.Lang.Platforms.Roslyn.EmitExample
{
    class AppHostIsInstalledExample : PatchedObject, IDisposable
    {
        public AppHostIsInstalledExample(NodeContext nodeContext) : base(nodeContext)
        {
        }

        static void StaticExample()
        {
            // Read outside the local function, so Run uses the host that was current when
            // StaticExample ran, not whatever is current when Run executes.
            var fallback = AppHost.Current;

            void Run()
            {
                using (fallback.MakeCurrentIfNone())
                {
                }
            }
        }

        void InstanceExample()
        {
            void Run()
            {
                using (__GetAppHost__().MakeCurrentIfNone())
                {
                }
            }
        }

        void IDisposable.Dispose()
        {
            using (__GetAppHost__().MakeCurrentIfNone())
            {
            }
        }
    }
}
