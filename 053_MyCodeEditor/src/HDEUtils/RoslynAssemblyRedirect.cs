using System;
using System.Linq;
using System.Reflection;

namespace MyCodeEditor.HDEUtils
{
    /// <summary>
    /// Intercepts assembly loading and attempts to provide the correct Roslyn version
    /// </summary>
    internal static class RoslynAssemblyRedirect
    {
        private static bool _initialized;

        /// <summary>
        /// Subscribes once per process; the flag prevents duplicate handlers.
        /// </summary>
        public static void EnsureInitialized()
        {
            if (_initialized) return;
            _initialized = true;

            // Subscribe to AssemblyResolve
            AppDomain.CurrentDomain.AssemblyResolve += OnAssemblyResolve;
        }

        /// <summary>
        /// Runs only when normal binding fails; returning null lets other resolvers or the failure
        /// proceed.
        /// </summary>
        private static Assembly? OnAssemblyResolve(object? sender, ResolveEventArgs args)
        {
            // Requests outside Microsoft.CodeAnalysis are declined straight away.
            var requestedName = new AssemblyName(args.Name);
            
            // Only handle Microsoft.CodeAnalysis assemblies
            if (requestedName.Name?.StartsWith("Microsoft.CodeAnalysis", StringComparison.OrdinalIgnoreCase) != true)
                return null;

            // Use the first already loaded 4.11.x or 4.12.x version with the same name
            var loadedAssembly = AppDomain.CurrentDomain.GetAssemblies()
                .FirstOrDefault(a =>
                {
                    // An assembly whose name cannot be read is skipped instead of aborting the
                    // search.
                    try
                    {
                        var name = a.GetName();
                        // Matches on name and major 4 with minor 11 or 12, so a request for any
                        // version is satisfied by such an already loaded copy.
                        return 
                            name.Name == requestedName.Name &&  // Exact same assembly name
                            name.Version != null &&
                            name.Version.Major == 4 &&
                            (name.Version.Minor == 11 || name.Version.Minor == 12); // Accept 4.11.x or 4.12.x
                    }
                    catch
                    {
                        return false;
                    }
                });

            return loadedAssembly;
        }
    }
}
