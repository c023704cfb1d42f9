// Fill for System.Runtime.Loader.AssemblyDependencyResolver (missing on net48): resolves the managed and
// native dependencies of a component from the folder it lives in (net48 components ship no .deps.json).
using System.IO;
using System.Reflection;

namespace System.Runtime.Loader
{
    public sealed class AssemblyDependencyResolver
    {
        readonly string directory;

        public AssemblyDependencyResolver(string componentAssemblyPath)
        {
            if (componentAssemblyPath == null)
                throw new ArgumentNullException(nameof(componentAssemblyPath));
            directory = Path.GetDirectoryName(Path.GetFullPath(componentAssemblyPath));
        }

        public string ResolveAssemblyToPath(AssemblyName assemblyName)
        {
            foreach (var extension in new[] { ".dll", ".exe" })
            {
                // Only the simple name is probed in the component's folder, and culture is
                // ignored, so satellite assemblies in culture subfolders are not found, unlike
                // .NET's resolver.
                var path = Path.Combine(directory, assemblyName.Name + extension);
                if (File.Exists(path))
                    return path;
            }
            return null;
        }

        public string ResolveUnmanagedDllToPath(string unmanagedDllName)
        {
            foreach (var candidate in new[] { unmanagedDllName, unmanagedDllName + ".dll", "lib" + unmanagedDllName + ".so", unmanagedDllName + ".so", "lib" + unmanagedDllName + ".dylib" })
            {
                var path = Path.Combine(directory, candidate);
                if (File.Exists(path))
                    return path;
            }
            return null;
        }
    }
}
