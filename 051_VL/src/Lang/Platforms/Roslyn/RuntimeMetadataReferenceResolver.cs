using System.Collections.Immutable;
using Microsoft.CodeAnalysis;
using Microsoft.Extensions.Logging;

namespace VL.Lang.Platforms.Roslyn;

/// <summary>
/// A simple metadata reference resolver that works with the host platform.
/// </summary>
class RuntimeMetadataReferenceResolver : MetadataReferenceResolver, IEquatable<RuntimeMetadataReferenceResolver>
{
    private readonly Platform _platform;
    private readonly ILogger _logger;
    private readonly LockFileResolver? _lockFileResolver;
    private readonly EmittedAssemblyStore? assemblyStore;
    private readonly object syncRoot = new();
    private readonly Dictionary<AssemblyIdentity, PortableExecutableReference> references = new();
    private readonly HashSet<string> dependencies = new();

    public RuntimeMetadataReferenceResolver(Platform platform, LockFileResolver lockFileResolver = null, EmittedAssemblyStore? assemblyStore = null)
    {
        _platform = platform;
        _logger = platform.Logger;
        _lockFileResolver = lockFileResolver;
        this.assemblyStore = assemblyStore;
    }

    /// <summary>
    /// Makes Roslyn call ResolveMissingAssembly for references that the compilation did not list.
    /// </summary>
    public override bool ResolveMissingAssemblies => true;

    public LockFileResolver LockFileResolver => _lockFileResolver;

    /// <summary>
    /// Equality is by reference only; the constant hash is consistent with that.
    /// </summary>
    public bool Equals(RuntimeMetadataReferenceResolver other) => other == this;
    public override bool Equals(object other) => Equals(other as RuntimeMetadataReferenceResolver);
    public override int GetHashCode() => 0;

    public void RegisterDependency(string path)
    {
        lock (syncRoot)
        {
            dependencies.Add(path);
        }
    }

    public override PortableExecutableReference ResolveMissingAssembly(MetadataReference definition, AssemblyIdentity referenceIdentity)
    {
        lock (syncRoot)
        {
            // Null results are cached too, so an assembly that cannot be found is not searched for
            // again for the same identity.
            if (!references.TryGetValue(referenceIdentity, out var result))
            {
                result = ResolveMissingAssemblyCore(definition, referenceIdentity);
                references[referenceIdentity] = result;
            }
            return result;
        }
    }

    /// <summary>
    /// Tries the sources in a fixed order: the CoreLib redirect, emitted assemblies, earlier
    /// results, packages, the lock file or the folder of the referencing file, and finally
    /// registered dependencies.
    /// </summary>
    private PortableExecutableReference? ResolveMissingAssemblyCore(MetadataReference definition, AssemblyIdentity referenceIdentity)
    {
        string GetBasePath(MetadataReference d)
        {
            if (d is PortableExecutableReference per && per.FilePath != null)
            {
                return Path.GetDirectoryName(per.FilePath);
            }
            return null;
        }

        // This can happen if the reference is pointing to a .NET Core runtime assembly instead of a reference assembly
        if (referenceIdentity.Name == "System.Private.CoreLib")
        {
            // Better check if we're loading in the past, can happen in old documents
            _logger.LogDebug($"{definition.Display} is referencing the runtime assembly {referenceIdentity.Name} instead of the reference assembly {_platform.SystemRuntimeSymbolSource.MetadataReference.Display}");
            // References to System.Private.CoreLib are redirected to the platform's System.Runtime
            // reference assembly.
            return _platform.SystemRuntimeSymbolSource.MetadataReference;
        }

        // Resolve via our emitted assemblies. In case the reference was compiled using a different CoreLib it will definitivly fail due to a version mismatch. But so be it.
        if (assemblyStore != null && assemblyStore.TryGetByAssemblyName(referenceIdentity.Name, out var entry))
            return entry.MetadataReference;

        // Version-tolerant identity matching, so a reference can match a definition with a higher
        // version.
        var comparer = DesktopAssemblyIdentityComparer.Default;

        // Try to obtain the missing assembly from previously resolved references
        foreach (var global in this.references)
        {
            // compare assembly identities using the comparer already constructed by CommonReferenceManager
            if (comparer.ReferenceMatchesDefinition(referenceIdentity, global.Key) && global.Value != null)
            {
                // Null entries cached for failed lookups are skipped.
                return global.Value;
            }
        }

        // Try to resolve via the package references. They are the most precise.
        if (_platform.PackageProvider != null)
        {
            // Only the first library registered under the assembly name is used.
            foreach (var t in _platform.PackageProvider.LibrariesByAssemblyName[referenceIdentity.Name])
            {
                // Got to use a path that contains the content hash
                return _platform.LoadMetadataReference(t.path);
            }
        }

        // Last we try to resolve types from dependency.json when no package reference could be found for it. Might happen for native platform dependencies.
        var basePath = GetBasePath(definition);
        // With a lock file resolver, the folder of the referencing assembly is only a hint passed
        // to it; the direct folder search runs only without one.
        if (_lockFileResolver != null)
        {
            var path = _lockFileResolver.ResolveAssemblyToPath(referenceIdentity, false, basePath);
            if (path != null)
                return _platform.LoadMetadataReference(path);
        }
        else
        {
            // A null base path, from an in-memory reference, skips the folder search.
            if (basePath != null && AssemblyUtils.TryGetAssemblyInDirectory(referenceIdentity.Name, basePath, out var file))
            {
                return _platform.LoadMetadataReference(file);
            }
        }

        // As last option we search for the assembly beside registered dependencies
        foreach (var dependency in dependencies)
        {
            if (AssemblyUtils.TryGetAssemblyIdentity(dependency, out var depIdentity))
            {
                if (comparer.ReferenceMatchesDefinition(referenceIdentity, depIdentity))
                {
                    return _platform.LoadMetadataReference(dependency);
                }
            }
        }

        // Null lets Roslyn report the assembly as unresolved; the caller caches this result.
        return null;
    }

    public override ImmutableArray<PortableExecutableReference> ResolveReference(string reference, string baseFilePath, MetadataReferenceProperties properties)
    {
        // There's nothing special we need to do here since all references should be resolved via manifests
        return ImmutableArray<PortableExecutableReference>.Empty;
    }
}
