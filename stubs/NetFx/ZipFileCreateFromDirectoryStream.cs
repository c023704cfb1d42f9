// Fills ZipFile.CreateFromDirectory(string, Stream, CompressionLevel, bool) (.NET 8), missing on net48: zips the files
// of the directory and its subdirectories (relative entry names, '/' separators) into the stream, which stays open.
using System.IO.Compression;

namespace System.IO
{
    public static class ZipFileCreateFromDirectoryStreamExtensions
    {
        extension(ZipFile)
        {
            public static void CreateFromDirectory(string sourceDirectoryName, Stream destination, CompressionLevel compressionLevel, bool includeBaseDirectory)
            {
                var source = new DirectoryInfo(Path.GetFullPath(sourceDirectoryName));
                var basePath = includeBaseDirectory && source.Parent != null ? source.Parent.FullName : source.FullName;
                using var archive = new ZipArchive(destination, ZipArchiveMode.Create, leaveOpen: true);
                foreach (var file in source.EnumerateFiles("*", SearchOption.AllDirectories))
                {
                    var entryName = file.FullName.Substring(basePath.Length).TrimStart(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar).Replace(Path.DirectorySeparatorChar, '/');
                    archive.CreateEntryFromFile(file.FullName, entryName, compressionLevel);
                }
            }
        }
    }
}
