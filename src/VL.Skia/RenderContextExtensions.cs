using VL.Core;

namespace VL.Skia
{
    /// <summary>
    /// The render context provider of an app host (the editor's session is one), kept as a
    /// service of the host.
    /// </summary>
    public static class RenderContextExtensions
    {
        public static RenderContextProvider GetRenderContextProvider(this AppHost appHost)
        {
            return appHost.Services.GetOrAddService(_ => new RenderContextProvider());
        }

        /// <summary>
        /// A provider that gives each thread its own context (as every provider does here, see
        /// <see cref="RenderContextProvider"/>).
        /// </summary>
        public static RenderContextProvider GetThreadLocalRenderContextProvider(this AppHost appHost)
        {
            return appHost.GetRenderContextProvider();
        }
    }
}
