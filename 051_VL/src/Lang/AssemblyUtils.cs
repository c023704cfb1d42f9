/*
 * Locates assembly and native library files on disk and caches each answer in static dictionaries
 * guarded by locks. An assembly identity is read from a rooted .dll or .exe path and is cached per
 * path, failures included. That identity is what lets a directory lookup accept a candidate file
 * only when it matches the requested name. Native search folders are built per base folder from
 * fixed layouts, such as architecture subfolders, OS-versioned runtimes folders and lib/native
 * trees, and only folders that exist are kept. A deep lookup keeps one Resolver per base directory
 * and returns the newest matching file found anywhere below it.
 */
using System.Collections.Immutable;
using System.Reflection;
using System.Runtime;
using System.Runtime.InteropServices;
using Microsoft.CodeAnalysis;
using VL.Core.Utils;
using VL.Lang.Symbols;

namespace VL.Lang
{
    static partial class AssemblyUtils
    {
        /// <summary>
        /// The order matters where files are probed, since .dll is tried before .exe.
        /// </summary>
        public static readonly string[] AssemblyExtensions = new[] { ".dll", ".exe" };

        public static bool IsAssemblyFile(string filePath)
        {
            foreach (var ext in AssemblyExtensions)
            {
                if (filePath.EndsWith(ext, StringComparison.OrdinalIgnoreCase))
                    return true;
            }

            return false;
        }

        /// <summary>
        /// Keyed by the exact path string, so two spellings of the same file get separate entries.
        /// </summary>
        private static readonly Dictionary<string, AssemblyIdentity> knownIdentities = new Dictionary<string, AssemblyIdentity>();

        public static AssemblyIdentity GetAssemblyIdentity(string assemblyFile)
        {
            AssemblyIdentity result;
            if (TryGetAssemblyIdentity(assemblyFile, out result))
                return result;
            return null;
        }

        /// <summary>
        /// Compute runs inside the lock, so concurrent callers wait for each other. A null result
        /// is stored as well, so a path that failed once keeps returning false without the disk
        /// being checked again.
        /// </summary>
        public static bool TryGetAssemblyIdentity(string assemblyFile, out AssemblyIdentity identity)
        {
            AssemblyIdentity Compute()
            {
                // All three conditions must hold, otherwise the identity is null; for example, a
                // relative path or one ending in .txt is rejected without any file access.
                if (IsAssemblyFile(assemblyFile) && Path.IsPathRooted(assemblyFile) && File.Exists(assemblyFile))
                {
                    try
                    {
                        // Reading a file that is not a managed assembly throws, and the catch
                        // turns that into a null result.
                        if (AssemblyIdentity.TryParseDisplayName(AssemblyName.GetAssemblyName(assemblyFile).FullName, out var id))
                            return id;
                    }
                    catch (Exception)
                    {
                    }
                }
                return null;
            }

            lock (knownIdentities)
            {
                if (!knownIdentities.TryGetValue(assemblyFile, out identity))
                {
                    knownIdentities.Add(assemblyFile, identity = Compute());
                }
                return identity != null;
            }
        }

        /// <summary>
        /// Probes directory/name.dll and then directory/name.exe; the first candidate whose
        /// identity satisfies the reference match wins, and the file name alone is not enough.
        /// </summary>
        public static bool TryGetAssemblyInDirectory(string assemblyName, string directory, out string assemblyFile)
        {
            var comparer = DesktopAssemblyIdentityComparer.Default;

            var basePath = Path.Combine(directory, assemblyName);

            foreach (var ext in AssemblyExtensions)
            {
                var candidateFile = basePath + ext;
                if (TryGetAssemblyIdentity(candidateFile, out var id) && comparer.ReferenceMatchesDefinition(assemblyName, id))
                    {
                    assemblyFile = candidateFile;
                    return true;
                }
            }

            assemblyFile = null;
            return false;
        }

        /// <summary>
        /// Caches the search folders per base folder; folders created later are not added to an
        /// existing entry.
        /// </summary>
        static readonly Dictionary<string, ImmutableArray<string>> nativePaths = new Dictionary<string, ImmutableArray<string>>();

        internal static string CombineWithArchitecture(string path) => Path.Combine(path, GetArchitectureName());

        /// <summary>
        /// For an x64 process this gives "x64", so CombineWithArchitecture("lib-native") yields
        /// "lib-native/x64".
        /// </summary>
        internal static string GetArchitectureName() => RuntimeInformation.ProcessArchitecture.ToString().ToLower();

        public static ImmutableArray<string> GetNativePaths(string folder)
        {
            lock (nativePaths)
            {
                if (!nativePaths.TryGetValue(folder, out var paths))
                {
                    nativePaths.Add(folder, paths = ImmutableArray.CreateRange(EnumeratePlatformFolders()));
                }
                return paths;
            }

            IEnumerable<string> EnumeratePlatformFolders()
            {
                // The pooled set removes duplicate folders while keeping insertion order, which is
                // the order the folders are returned in.
                var set = Pooled.GetHashSet<string>();
                static IEnumerable<string> tryGetFolder(string folder, string nativeLibBaseDir, bool appendArchitecture)
                {
                    var lower = appendArchitecture ? CombineWithArchitecture(nativeLibBaseDir) : nativeLibBaseDir;
                    var dir = Path.Combine(folder, lower);
                    if (Directory.Exists(dir))
                        yield return dir;
                }

                foreach (var platformFolder in tryGetFolder(folder, @"lib-native", true))
                    set.Add(platformFolder);

                foreach (var platformFolder in tryGetFolder(folder, @"NativeDlls", true))
                    set.Add(platformFolder);
                {
                    // Let's add win platform specific paths - let's add more flavors if necessary
                    string winPlatformLower = "";
                    var platformFound = false;
                    // The OS version prefix selects the versioned folder name. When no prefix
                    // matches, the name stays empty and the probe looks for
                    // runtimes/-<arch>/native.
                    var windowsVersion = Environment.OSVersion.Version.ToString();
                    if (windowsVersion.StartsWith("10"))
                    {
                        winPlatformLower = "win10";
                    }
                    else if (windowsVersion.StartsWith("6.3"))
                    {
                        winPlatformLower = "win81";
                    }
                    else if (windowsVersion.StartsWith("6.2"))
                    {
                        winPlatformLower = "win8";
                    }
                    else if (windowsVersion.StartsWith("6.1"))
                    {
                        winPlatformLower = "win7";
                    }

                    foreach (var platformFolder in tryGetFolder(folder, Path.Combine("runtimes", $"{winPlatformLower}-{GetArchitectureName()}", "native"), false))
                    {
                        if (set.Add(platformFolder))
                            platformFound = true;
                    }
                    // The generic win-<arch> folder is added only when the versioned folder
                    // contributed no new entry.
                    if (!platformFound)
                    {
                        foreach (var platformFolder in tryGetFolder(folder, Path.Combine("runtimes", $"win-{GetArchitectureName()}", "native"), false))
                            set.Add(platformFolder);
                    }
                }

                foreach (var platformFolder in tryGetFolder(folder, @"support", true))
                    set.Add(platformFolder);

                // This architecture-specific release folder is probed only for X64 and X86
                // processes.
                if (RuntimeInformation.ProcessArchitecture == Architecture.X64)
                {
                    foreach (var platformFolder in tryGetFolder(folder, Path.Combine("lib", "native", "amd64", "release"), false))
                        set.Add(platformFolder);
                }
                else if (RuntimeInformation.ProcessArchitecture == Architecture.X86)
                {
                    foreach (var platformFolder in tryGetFolder(folder, Path.Combine("lib", "native", "x86", "release"), false))
                        set.Add(platformFolder);
                }

                return set.ToImmutableArrayAndFree();
            }
        }

        static Dictionary<string, Resolver> resolvers = new Dictionary<string, Resolver>();

        /// <summary>
        /// A single Resolver per base path is created under the lock and then reused for every file
        /// name asked about below that path.
        /// </summary>
        public static bool TryGetAssemblyInDirectoryDeep(string basePath, string assemblyFileName, out string path)
        {
            lock (resolvers)
            {
                if (!resolvers.TryGetValue(basePath, out var resolver))
                {
                    resolvers.Add(basePath, resolver = new Resolver(basePath));
                }
                path = resolver.Resolve(assemblyFileName);
                return path != null;
            }
        }

        class Resolver
        {
            private readonly string documentDirectory;
            private readonly Dictionary<string, string> resolvedAssemblies = new Dictionary<string, string>();

            public Resolver(string documentDirectory)
            {
                this.documentDirectory = documentDirectory;
            }

            public string Resolve(string assemblyFileName)
            {
                lock (resolvedAssemblies)
                {
                    // Results are cached per file name, including null, so a file that is added
                    // later is not found through this Resolver.
                    if (!resolvedAssemblies.TryGetValue(assemblyFileName, out var path))
                    {
                        resolvedAssemblies.Add(assemblyFileName, path = DoResolve(assemblyFileName));
                    }
                    return path;
                }
            }

            private string DoResolve(string assemblyFileName)
            {
                var dirInfo = new DirectoryInfo(documentDirectory);
                if (dirInfo.Exists)
                {
                    // Searches all subdirectories using the file name as the pattern, drops files
                    // inside obj folders, and takes the most recently written match; for example,
                    // a copy written later beats an older copy elsewhere in the tree.
                    var fileInfo = dirInfo.EnumerateFiles(assemblyFileName, SearchOption.AllDirectories)
                        // Apparently Rider was always creating some $patch$ folders which broke some people's apps
                        .Where(f => !f.DirectoryName.Contains($"{Path.DirectorySeparatorChar}obj{Path.DirectorySeparatorChar}"))
                        .OrderBy(f => f.LastWriteTime)
                        .LastOrDefault();
                    if (fileInfo != null)
                    {
                        return fileInfo.FullName;
                    }
                }

                // Reached when the directory does not exist or no file matched.
                return null;
            }
        }
    }
}
