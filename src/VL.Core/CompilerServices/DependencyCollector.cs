using System.Collections.Generic;
using VL.AppServices;

namespace VL.Core.CompilerServices
{
    /// <summary>
    /// Collects the initializers a library depends on, each once, the dependencies before the
    /// ones depending on them, and the package paths they name.
    /// </summary>
    public sealed class DependencyCollector
    {
        readonly HashSet<AssemblyInitializer> visited = new HashSet<AssemblyInitializer>();
        readonly List<AssemblyInitializer> initializers = new List<AssemblyInitializer>();
        readonly List<(string PackageId, string Path)> paths = new List<(string, string)>();

        public DependencyCollector(AppHost appHost)
        {
            AppHost = appHost;
        }

        public AppHost AppHost { get; }

        /// <summary>
        /// The initializers in the order they run: dependencies first.
        /// </summary>
        public IReadOnlyList<AssemblyInitializer> Initializers => initializers;

        public IReadOnlyList<(string PackageId, string Path)> Paths => paths;

        public void AddDependency(AssemblyInitializer initializer)
        {
            if (initializer is null || !visited.Add(initializer))
                return;
            initializer.CollectDependencies(this);
            initializers.Add(initializer);
        }

        /// <summary>
        /// Records where the files of a package are found (a path relative to the assembly).
        /// </summary>
        public void AddPath(string packageId, string path)
        {
            paths.Add((packageId, path));
        }

        /// <summary>
        /// Registers the collected paths and configures the host with each initializer not yet run
        /// for it, in dependency order.
        /// </summary>
        internal void ConfigureAll()
        {
            foreach (var (packageId, path) in paths)
                CompilationHelper.RegisterPath(AppHost.Factory, packageId, path);
            foreach (var initializer in initializers)
                if (AppHost.ConfiguredInitializers.Add(initializer))
                    initializer.Configure(AppHost);
        }
    }
}
