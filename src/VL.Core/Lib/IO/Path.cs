using System;

namespace VL.Lib.IO
{
    /// <summary>
    /// A file or directory path as a value (compared by its full text); the explicit casts turn it
    /// into and out of a string.
    /// </summary>
    [Serializable]
    public sealed class Path : IEquatable<Path>
    {
        public static readonly Path Default = new Path("");

        readonly string path;

        public Path(string path)
        {
            this.path = path ?? "";
        }

        public string DirectoryName => path.Length == 0 ? "" : System.IO.Path.GetDirectoryName(path) ?? "";

        /// <summary>Splits the path into its directory, its file name without extension and its extension (with the dot).</summary>
        public void Filename(out string Directory, out string Filename, out string Extension)
        {
            Directory = DirectoryName;
            Filename = System.IO.Path.GetFileNameWithoutExtension(path);
            Extension = System.IO.Path.GetExtension(path);
        }

        public bool Exists => System.IO.File.Exists(path) || System.IO.Directory.Exists(path);

        /// <summary>
        /// Whether the path is absolute (starts at a root).
        /// </summary>
        public bool IsRooted => System.IO.Path.IsPathRooted(path);

        /// <summary>This path relative to the directory of the base path (unchanged if it lies elsewhere on another root).</summary>
        public Path MakeRelative(Path basePath)
        {
            if (path.Length == 0 || basePath is null || basePath.path.Length == 0 || !System.IO.Path.IsPathRooted(path))
                return this;
            var baseUri = new Uri(System.IO.Path.GetFullPath(basePath.path).TrimEnd(System.IO.Path.DirectorySeparatorChar) + System.IO.Path.DirectorySeparatorChar);
            var uri = new Uri(System.IO.Path.GetFullPath(path));
            if (baseUri.Scheme != uri.Scheme)
                return this;
            var relative = Uri.UnescapeDataString(baseUri.MakeRelativeUri(uri).ToString()).Replace('/', System.IO.Path.DirectorySeparatorChar);
            return new Path(relative);
        }

        /// <summary>This path made absolute against the base directory (unchanged if already rooted).</summary>
        public Path MakeAbsolute(Path basePath)
        {
            if (System.IO.Path.IsPathRooted(path) || basePath is null)
                return this;
            return new Path(System.IO.Path.GetFullPath(System.IO.Path.Combine(basePath.path, path)));
        }

        public static explicit operator string(Path path) => path?.path;

        public static explicit operator Path(string path) => path is null ? null : new Path(path);

        public bool Equals(Path other) => other is not null && string.Equals(path, other.path, StringComparison.Ordinal);

        public override bool Equals(object obj) => obj is Path other && Equals(other);

        public override int GetHashCode() => path.GetHashCode();

        public static bool operator ==(Path a, Path b) => a is null ? b is null : a.Equals(b);

        public static bool operator !=(Path a, Path b) => !(a == b);

        public override string ToString() => path;
    }
}
