// Fills Path.IsPathFullyQualified (.NET Core 2.1), missing on net48: whether the path names a location independent of
// the current drive or directory ("/x" on Unix; "C:\x" or "\\server\share" on Windows).
namespace System.IO
{
    public static class PathIsPathFullyQualifiedExtensions
    {
        extension(Path)
        {
            public static bool IsPathFullyQualified(string path)
            {
                if (path is null)
                    throw new ArgumentNullException(nameof(path));
                if (Path.DirectorySeparatorChar == '/')
                    return path.StartsWith("/", StringComparison.Ordinal);
                static bool IsSeparator(char c) => c == '\\' || c == '/';
                if (path.Length >= 2 && IsSeparator(path[0]) && IsSeparator(path[1]))
                    return true;
                return path.Length >= 3 && char.IsLetter(path[0]) && path[1] == ':' && IsSeparator(path[2]);
            }
        }
    }
}
