using System;
using System.Collections.Immutable;
using System.IO;
using System.Threading.Tasks;

namespace VL.Core
{
    /// <summary>
    /// The session's file system: the local disc, with other file systems mounted under a path prefix (a boygroup
    /// client mounts the server's working directory under \\host\boygroup\ and its own working directory). A mounted
    /// file system receives the path relative to the mount, with '/' separators (UNC-style prefixes work on Linux too).
    /// </summary>
    public sealed class VirtualFileSystem : IFileSystem
    {
        ImmutableArray<(string Prefix, IFileSystem FileSystem)> mounts = ImmutableArray<(string, IFileSystem)>.Empty;

        /// <summary>
        /// Mounts the file system under the prefix and under the local directory it stands for.
        /// </summary>
        public void RegisterFileSystem(string prefix, string localDirectory, IFileSystem fileSystem)
        {
            var builder = mounts.ToBuilder();
            builder.Add((WithSeparator(prefix), fileSystem));
            if (!string.IsNullOrEmpty(localDirectory))
                builder.Add((WithSeparator(Path.GetFullPath(localDirectory)), fileSystem));
            mounts = builder.ToImmutable();
        }

        static string WithSeparator(string directory) =>
            directory.EndsWith("\\") || directory.EndsWith("/") ? directory : directory + Path.DirectorySeparatorChar;

        bool TryResolve(string path, out IFileSystem fileSystem, out string relativePath)
        {
            foreach (var (prefix, mounted) in mounts)
            {
                if (path.StartsWith(prefix, StringComparison.OrdinalIgnoreCase))
                {
                    fileSystem = mounted;
                    relativePath = path.Substring(prefix.Length).Replace('\\', '/');
                    return true;
                }
            }
            fileSystem = null;
            relativePath = null;
            return false;
        }

        public ValueTask<bool> FileExistsAsync(string filePath) =>
            TryResolve(filePath, out var fileSystem, out var relativePath)
                ? fileSystem.FileExistsAsync(relativePath)
                : new ValueTask<bool>(File.Exists(filePath));

        public ValueTask<Stream> OpenReadAsync(string filePath) =>
            TryResolve(filePath, out var fileSystem, out var relativePath)
                ? fileSystem.OpenReadAsync(relativePath)
                : new ValueTask<Stream>(File.OpenRead(filePath));
    }
}
