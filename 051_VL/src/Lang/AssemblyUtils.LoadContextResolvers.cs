/*
 * Hooks assembly load contexts into custom assembly resolution. Each InstallResolver overload
 * subscribes a managed handler to a context's Resolving event and a native handler to its
 * ResolvingUnmanagedDll event, then returns a disposable that removes those same handlers. The
 * dev-host overload first tries the assemblies of the latest target compilation and then falls
 * back to the solution's lock file resolver. The lock file overload uses that resolver alone. For
 * managed names, an assembly already loaded in the context is reused before anything is loaded
 * from a resolved path; native names have an extra libEGL fallback into the VL.Core.Skia package.
 */
using System.Collections.Immutable;
using System.Reflection;
using System.Runtime;
using System.Runtime.InteropServices;
using System.Runtime.Loader;
using System.Runtime.Versioning;
using VL.Core.Utils;
using VL.Lang.Symbols;

namespace VL.Lang
{
    static partial class AssemblyUtils
    {

        public static IDisposable InstallResolver(this AssemblyLoadContext assemblyLoadContext, DevEnvHost devHost)
        {
            return assemblyLoadContext.InstallResolver(
                (alc, assemblyName) =>
                {
                    // LatestTargetCompilation is read again on every resolve, so a newer
                    // compilation changes what later lookups find; when there is no compilation,
                    // the null-conditional falls through to the lock file.
                    var rawAssembly = devHost.LatestTargetCompilation?.Assemblies.FirstOrDefault(a => AssemblyName.ReferenceMatchesDefinition(assemblyName, a.Name));
                    if (rawAssembly != null)
                        return rawAssembly.Load(alc);

                    // When the solution has no lock file resolver, this yields null, meaning this
                    // handler did not resolve the name.
                    return devHost.CurrentSolution.LockFileResolver?.ResolveAssembly(alc, assemblyName);
                },
                (a, lib) => devHost.CurrentSolution.LockFileResolver?.ResolveUnmanagedDll(a, lib) ?? default);
        }

        /// <summary>
        /// For scripting (fenrolio)
        /// </summary>
        public static IDisposable InstallResolver(this AssemblyLoadContext assemblyLoadContext, LockFileResolver lockFileResolver)
        {
            return assemblyLoadContext.InstallResolver(lockFileResolver.ResolveAssembly, lockFileResolver.ResolveUnmanagedDll);
        }

        public static IDisposable InstallResolver(this AssemblyLoadContext assemblyLoadContext, Func<AssemblyLoadContext, AssemblyName, Assembly> resolve, Func<Assembly, string, IntPtr> resolveUnmanged)
        {
            assemblyLoadContext.Resolving += resolve;
            assemblyLoadContext.ResolvingUnmanagedDll += resolveUnmanged;

            // Dispose removes exactly the delegate instances that were added above; a freshly
            // created lambda would not match them, and the handlers would stay attached.
            return System.Reactive.Disposables.Disposable.Create(assemblyLoadContext, a =>
            {
                a.Resolving -= resolve;
                a.ResolvingUnmanagedDll -= resolveUnmanged;
            });
        }

        static Assembly ResolveAssembly(this LockFileResolver lockFileResolver, AssemblyLoadContext assemblyLoadContext, AssemblyName assemblyName)
        {
            // The context's loaded assemblies are checked first, so a matching name returns the
            // existing instance instead of loading the same file a second time.
            var alreadyLoaded = assemblyLoadContext.Assemblies.FirstOrDefault(a => AssemblyName.ReferenceMatchesDefinition(assemblyName, a.GetName()));
            if (alreadyLoaded != null)
                return alreadyLoaded;

            // Causes recursion issues
            if (assemblyName.Name == "System.Reflection.Metadata.resources")
                return null;

            if (lockFileResolver.ResolveAssemblyToPath(assemblyName) is string path)
                return assemblyLoadContext.LoadFromAssemblyPath(path);

            return null;
        }

        static IntPtr ResolveUnmanagedDll(this LockFileResolver lockFileResolver, Assembly assembly, string nativeLibName)
        {
            // Finding a path and loading it are separate steps: if no path is found, or
            // NativeLibrary.TryLoad fails on the path, the method returns a zero handle, which
            // means not resolved.
            var nativeDllPath = lockFileResolver.ResolveNativeDllToPath(nativeLibName);

            // Handle missing EGL dlls from AngleSharp on Windows
            if (nativeDllPath is null && nativeLibName == "libEGL" && lockFileResolver.TryGetPackage("VL.Core.Skia", out var skiaPackage))
                nativeDllPath = Path.Combine(skiaPackage.PackagePath, "runtimes", RuntimeIdentifier.Current, "native", "libEGL.dll");

            if (nativeDllPath != null && NativeLibrary.TryLoad(nativeDllPath, out var nativeLib))
                return nativeLib;

            return default;
        }
    }
}
