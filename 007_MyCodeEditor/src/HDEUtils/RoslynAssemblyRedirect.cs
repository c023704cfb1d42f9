using System;
using System.IO;
using System.Reflection;

using System.Reflection;
using System.Runtime.Loader;

namespace MyCodeEditor.HDEUtils;

/// <summary>
/// Some profiles of the host can break the isolation of the main AppDomain,
/// causing even "isolated" code to identify a mismatched AppDomain even if these references exist in the other directory.
///
/// This tool will fix that by locating the .dll and placing it within the AppDomain's current Context.
/// </summary>
internal static class RoslynAssemblyRedirect
{
    private static string? _refsDir;

    /// <summary>
    /// Points resolution at the framework reference directory. It hooks both the load-context
    /// Resolving event and the AppDomain AssemblyResolve event, and both go through Resolve.
    /// </summary>
    public static void EnsureInitialized()
    {
        _refsDir = ReferenceAssemblies.FrameworkDirectory;

        AssemblyLoadContext.Default.Resolving += OnResolving;
        AppDomain.CurrentDomain.AssemblyResolve += OnAssemblyResolve; // fallback
    }

    private static System.Runtime.Loader.AssemblyLoadContext? GetContextSafe()
    {
        try
        {
            return System.Runtime.Loader.AssemblyLoadContext.GetLoadContext(typeof(EditorHelper).Assembly);
        }
        catch
        {
            return null;
        }
    }

    private static Assembly? OnAssemblyResolve(object? sender, ResolveEventArgs e) =>
        Resolve(new AssemblyName(e.Name));

    private static Assembly? OnResolving(System.Runtime.Loader.AssemblyLoadContext ctx, AssemblyName name) =>
        Resolve(name);

    /// <summary>
    /// Only looks for a file named after the simple assembly name plus ".dll". Version, culture and
    /// public key are not compared. Returning null leaves the request to other handlers.
    /// </summary>
    private static Assembly? Resolve(AssemblyName asmName)
    {
        if (_refsDir is null)
            return null;

        var name = asmName.Name;
        if (string.IsNullOrWhiteSpace(name))
            return null;

        var path = Path.Combine(_refsDir, name + ".dll");
        if (!File.Exists(path))
            return null;

        // Load failures return null rather than throwing out of the resolve event.
        try
        {
            return DefaultLoad(path);
        }
        catch
        {
            return null;
        }
    }

    /// <summary>
    /// Loads into the load context of the assembly containing EditorHelper when that context can be
    /// found. Otherwise it falls back to Assembly.LoadFrom.
    /// </summary>
    private static Assembly? DefaultLoad(string path)
    {
        var ctx = GetContextSafe();
        return ctx is null ? Assembly.LoadFrom(path) : ctx.LoadFromAssemblyPath(path);
    }
}
