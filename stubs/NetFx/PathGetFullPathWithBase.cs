// Fills Path.GetFullPath(path, basePath) (.NET Core 2.1), missing on net48: the absolute path of a path taken
// relative to the given base directory (a rooted path stays as it is).
namespace System.IO
{
    public static class PathGetFullPathWithBaseExtensions
    {
        extension(Path)
        {
            public static string GetFullPath(string path, string basePath)
            {
                if (path is null)
                    throw new ArgumentNullException(nameof(path));
                if (basePath is null)
                    throw new ArgumentNullException(nameof(basePath));
                return Path.IsPathRooted(path) ? Path.GetFullPath(path) : Path.GetFullPath(Path.Combine(basePath, path));
            }
        }
    }
}
