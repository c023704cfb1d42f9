/*
 * Builds Roslyn metadata references for assembly files, preferring a "refs" folder of reference
 * assemblies that sits beside this library. File references are created once per path string and
 * cached under a lock, while stream references are created fresh on each call. Both paths pass
 * through WithAlias. WithAlias gives every reference its own extern alias from one process-wide
 * counter, except strong-named mscorlib and System.* assemblies.
 */
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using Microsoft.CodeAnalysis;
using Microsoft.Win32;

namespace VL.Lang.Platforms.Roslyn
{
    static class MetadataUtils
    {
        static readonly string s_refsFolder;
        static readonly Dictionary<string, string> s_referenceAssemblies;

        static Dictionary<string, PortableExecutableReference> cache = new Dictionary<string, PortableExecutableReference>();

        static MetadataUtils()
        {
            // Reference assemblies are looked up once, in a refs folder beside the assembly that
            // holds AssemblySymbolSource, and are keyed by bare file name with case ignored.
            var directory = new DirectoryInfo(Path.Combine(Path.GetDirectoryName(typeof(AssemblySymbolSource).Assembly.Location), "refs"));
            s_referenceAssemblies = directory.Exists ? directory.EnumerateFiles().ToDictionary(f => f.Name, f => f.FullName, StringComparer.OrdinalIgnoreCase) : new Dictionary<string, string>();
            s_refsFolder = directory.Exists ? directory.FullName : null;
        }

        public static bool TryGetReferenceAssemblyPath(string assemblyFile, out string referenceAssemblyFile)
        {
            // Matches on file name alone, so a path in any directory that ends in Foo.dll finds
            // refs\Foo.dll.
            return s_referenceAssemblies.TryGetValue(Path.GetFileName(assemblyFile), out referenceAssemblyFile);
        }

        public static PortableExecutableReference CreateMetadataReference(string assemblyFile)
        {
            lock (cache)
            {
                // Keyed by the path string exactly as passed, so two spellings of one file get
                // separate entries and separate aliases.
                if (!cache.TryGetValue(assemblyFile, out var metadata))
                {
                    if (s_referenceAssemblies.ContainsKey(Path.GetFileName(assemblyFile)))
                    {
                        // A file named like one in refs must be loaded from the refs folder
                        // itself; s_refsFolder is non-null here because the map is only filled
                        // when that folder exists.
                        if (!assemblyFile.StartsWith(s_refsFolder))
                            throw new InvalidOperationException("Attempt to load runtime assembly while there is a reference assembly available!");
                    }

                    var xmlFile = XmlDocUtils.GetXmlDocFile(assemblyFile);
                    var documentation = xmlFile != null ? XmlDocumentationProvider.CreateFromFile(xmlFile) : null;

                    AssemblyIdentity.TryParseDisplayName(AssemblyName.GetAssemblyName(assemblyFile).FullName, out var parsedName);

                    var refs = AssemblyMetadata.CreateFromFile(assemblyFile);

                    var displayName = parsedName.GetDisplayName(false);
                    var fileFullName = Path.GetFullPath(assemblyFile);
                    var portableExecutableReference = refs.GetReference(documentation, filePath: fileFullName, display: displayName);
                    return cache[assemblyFile] = WithAlias(parsedName, portableExecutableReference);
                }
                return metadata;
            }
        }

        /// <summary>
        /// Neither cached nor locked: each call builds a new reference and, unless WithAlias
        /// exempts the identity, a new alias.
        /// </summary>
        public static PortableExecutableReference CreateMetadataReference(AssemblyIdentity identity, Stream stream, DocumentationProvider documentation = default, string filePath = default) =>
            WithAlias(identity, MetadataReference.CreateFromStream(stream, documentation: documentation, filePath: filePath));

        public static string Normalize(string location)
        {
            // Unfortunately VB is still using URIs for specifying assembly references
            if (string.IsNullOrEmpty(location))
            {
                return null;
            }

            if (location.StartsWith("file://", StringComparison.OrdinalIgnoreCase))
            {
                var uri = new Uri(location, UriKind.Absolute);
                return uri.LocalPath;
            }

            return location;
        }

        static PortableExecutableReference WithAlias(AssemblyIdentity identity, PortableExecutableReference reference)
        {
            if (identity.IsStrongName)
            {
                // Super fragile check.
                if (identity.Name == "mscorlib" // System.Private.CoreLib, Version=4.0.0.0, Culture=neutral, PublicKeyToken=7cec85d7bea7798e
                    || identity.Name.StartsWith("System."))
                {
                    // System assemblies are strong named to one of three keys - we won't need to rebind or redirect them
                    return reference;
                }
            }

            // Interlocked keeps aliases unique because the stream overload runs outside the cache
            // lock; the first two aliased references get "e1" and "e2".
            var alias = $"{ProjectNameSyntaxGenerator.ExternAlias}{Interlocked.Increment(ref externAliasCount)}";
            return reference.WithAliases(ImmutableArray.Create(alias));
        }

        static int externAliasCount = 0;
    }
}
