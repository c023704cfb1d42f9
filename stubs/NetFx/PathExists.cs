// Fills Path.Exists (.NET 7), missing on net48: whether a file or a directory is at the path.
namespace System.IO
{
    public static class PathExistsExtensions
    {
        extension(Path)
        {
            public static bool Exists(string path) => !string.IsNullOrEmpty(path) && (File.Exists(path) || Directory.Exists(path));
        }
    }
}
