/*
 * Collects the files under a directory tree down to a chosen depth, and converts between absolute
 * paths and paths relative to a folder. Where listing a directory throws
 * UnauthorizedAccessException, that directory contributes nothing and the walk carries on.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace VL.Lang
{
    public static class PathUtils
    {
        /// <summary>
        /// The whole result list is built before returning, so callers get a filled list rather
        /// than a lazy walk.
        /// </summary>
        public static IEnumerable<FileInfo> SafeEnumerateFiles(this DirectoryInfo target, string pattern = "*.*", int maxDepth = int.MaxValue)
        {
            var result = new List<FileInfo>();
            var stack = new Stack<(DirectoryInfo _dir, int _depth)>();
            // The root starts with the full depth budget and each level down uses one. With
            // maxDepth 0 only target's own files are read; with maxDepth 1 its immediate
            // subdirectories are read as well.
            stack.Push((target, maxDepth));

            while (stack.Any())
            {
                var (directory, depth) = stack.Pop();
                var files = getFiles(directory, pattern);
                result.AddRange(files);

                if (depth > 0)
                {
                    foreach (var subdirectory in getSubdirectories(directory))
                    {
                        stack.Push((subdirectory, depth - 1));
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// When the call throws UnauthorizedAccessException, an empty sequence takes its place so
        /// the walk goes on with the other directories.
        /// </summary>
        static IEnumerable<FileInfo> getFiles(DirectoryInfo directory, string pattern)
        {
            try
            {
                return directory.EnumerateFiles(pattern, SearchOption.TopDirectoryOnly);
            }
            catch (UnauthorizedAccessException)
            {
                return Enumerable.Empty<FileInfo>();
            }
        }

        /// <summary>
        /// When the call throws UnauthorizedAccessException, no subdirectories are returned, so
        /// that branch is not descended.
        /// </summary>
        static IEnumerable<DirectoryInfo> getSubdirectories(DirectoryInfo directory)
        {
            try
            {
                return directory.EnumerateDirectories("*", SearchOption.TopDirectoryOnly);
            }
            catch (UnauthorizedAccessException)
            {
                return Enumerable.Empty<DirectoryInfo>();
            }
        }

        public static string GetRelativePath(string folder, string file)
        {
            if (folder == file)
                return "";

            // The trailing separator makes Uri treat folder as a directory. For example, folder
            // C:\a and file C:\a\b\c.vl give b\c.vl on Windows.
            if (!folder.EndsWith(Path.DirectorySeparatorChar))
                folder += Path.DirectorySeparatorChar;

            // Both arguments must be absolute, because the Uri constructor with UriKind.Absolute
            // rejects relative paths. Unescaping turns sequences such as %20 back into their
            // characters.
            var url = Uri.UnescapeDataString(new Uri(folder, UriKind.Absolute).MakeRelativeUri(new Uri(file, UriKind.Absolute)).ToString());
            if (url.StartsWith("./"))
                url = url.Substring(2);
            return url.Replace('/', Path.DirectorySeparatorChar);
        }

        public static string GetFullPathIfRooted(string path)
        {
            // Null, empty or whitespace input comes back unchanged. Only rooted paths are
            // normalized; relative ones pass through as they are.
            if (string.IsNullOrWhiteSpace(path))
                return path;

            if (Path.IsPathRooted(path))
                return Path.GetFullPath(path);

            return path;
        }
    }
}
