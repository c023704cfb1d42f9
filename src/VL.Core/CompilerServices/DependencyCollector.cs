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
        readonly List<(string PackageId, string Path, System.Reflection.Assembly Assembly)> paths = new List<(string, string, System.Reflection.Assembly)>();
        AssemblyInitializer current;

        public DependencyCollector(AppHost appHost)
        {
            AppHost = appHost;
        }

        public AppHost AppHost { get; }

        /// <summary>
        /// The initializers in the order they run: dependencies first.
        /// </summary>
        public IReadOnlyList<AssemblyInitializer> Initializers => initializers;

        public IReadOnlyList<(string PackageId, string Path, System.Reflection.Assembly Assembly)> Paths => paths;

        public void AddDependency(AssemblyInitializer initializer)
        {
            if (initializer is null || !visited.Add(initializer))
                return;
            var outer = current;
            current = initializer;
            initializer.CollectDependencies(this);
            current = outer;
            initializers.Add(initializer);
        }

        /// <summary>
        /// Records where the files of a package are found (a path relative to the assembly of the
        /// initializer naming it; generated initializers call AddPath("", "VL.IO.ArtNet"), and a
        /// live-compiled project names its document folders without a package id).
        /// </summary>
        public void AddPath(string path, string packageId = null)
        {
            paths.Add((packageId, path, current?.Assembly));
        }

        /// <summary>
        /// Registers the collected paths and configures the host with each initializer not yet run
        /// for it, in dependency order.
        /// </summary>
        internal void ConfigureAll()
        {
            foreach (var (packageId, path, assembly) in paths)
                CompilationHelper.RegisterPath(packageId, path, assembly);
            foreach (var initializer in initializers)
                if (AppHost.ConfiguredInitializers.Add(initializer))
                    initializer.Configure(AppHost);
        }
    }
}
