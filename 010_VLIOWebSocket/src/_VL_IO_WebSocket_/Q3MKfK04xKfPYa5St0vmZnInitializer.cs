using System.Runtime.CompilerServices;
using VL.Core;
using VL.Core.CompilerServices;
using VL.Lib.Collections;

[assembly: AssemblyInitializer(typeof(_VL_IO_WebSocket_.Q3MKfK04xKfPYa5St0vmZnInitializer))]

namespace _VL_IO_WebSocket_
{
    /// <summary>
    /// This class represents a compiled VL document and is the entry point of the primary patch inside.
    /// </summary>
    public sealed class Q3MKfK04xKfPYa5St0vmZnInitializer : PatchedAssemblyInitializer<Q3MKfK04xKfPYa5St0vmZnInitializer>
    {
        /// <summary>
        /// Declares what must be loaded before this document's patches can run; the base call comes
        /// last so the core library and search path are registered first.
        /// </summary>
        public sealed override void CollectDependencies(DependencyCollector collector)
        {
            // The core library supplies the primitive operations that the adaptive implementations
            // in this package call into.
            collector.AddDependency(AssemblyInitializer<_VL_CoreLib_.LMFQrbYrtQvO4pn4vSywS3Initializer>.Default);
            // Registers the package folder under an empty key so the host can resolve files
            // relative to it.
            collector.AddPath("", "VL.IO.WebSocket");
            
            base.CollectDependencies(collector);
        }
        
        public sealed override void Configure(AppHost appHost)
        {
            base.Configure(appHost);
        }
    }
}
