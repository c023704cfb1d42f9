using NuGet;
using System;
using System.Collections.Generic;
using System.Linq;

namespace NuGetAssemblyLoader
{
    /// <summary>
    /// Provides utility methods to modify the system PATH environment variable
    /// </summary>
    public static class EnvironmentPath
    {
        /// <summary>
        /// Gets the current system path
        /// </summary>
        public static string GetPath
        {
            get
            {
                // When PATH is unset, this returns an empty string, so the appended value starts
                // with a separator.
                return Environment.GetEnvironmentVariable("PATH") ?? String.Empty;
            }
        }

        /// <summary>
        /// Adds a path entry (directory) to the PATH (system environment) variable
        /// </summary>
        public static void AddToPath(string path)
        {
            Environment.SetEnvironmentVariable("PATH", GetPath + System.IO.Path.PathSeparator + path);
        }

        private static HashSet<IPackage> AddedPackages = new HashSet<IPackage>();
        public static void AddPackage(NuGet.IPackage package)
        {
            // Runs at most once per package: a package already in the set returns here, so its
            // folder is never appended twice. Which packages count as the same depends on how
            // IPackage implements equality.
            if (!AddedPackages.Add(package))
                return;

            // Looks in lib-native before NativeDlls, under x64 or x86 to match the process's
            // bitness. Only files that exist on disk can give a folder.
            var file =
                (package.GetFiles(System.IO.Path.Combine("lib-native", Environment.Is64BitProcess ? "x64" : "x86"))
                .OfType<PhysicalPackageFile>().FirstOrDefault() ??
                package.GetFiles(System.IO.Path.Combine("NativeDlls", Environment.Is64BitProcess ? "x64" : "x86"))
                .OfType<PhysicalPackageFile>().FirstOrDefault());

            if (file != null)
            {
                AddToPath(System.IO.Path.GetDirectoryName(file.SourcePath));
            }
        }
    }
}
