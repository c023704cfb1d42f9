using NuGet;
using System.IO;
using System.Linq;

namespace NuGetAssemblyLoader
{
    /// <summary>
    /// Finds the NuGet packages that files belong to.
    /// </summary>
    public static class AssemblyLoader
    {
        /// <summary>
        /// The package whose folder holds the file: the first folder up from the file that holds a
        /// package (.nupkg), read as that package; null if the file is in no package.
        /// </summary>
        public static IPackage FindPackageWithFile(string filePath)
        {
            if (string.IsNullOrEmpty(filePath))
                return null;
            var directory = Directory.Exists(filePath) ? new DirectoryInfo(filePath) : new FileInfo(filePath).Directory;
            for (; directory != null && directory.Exists; directory = directory.Parent)
            {
                var packageFile = directory.GetFiles("*.nupkg").FirstOrDefault();
                if (packageFile != null)
                    return new ZipPackage(packageFile.FullName);
            }
            return null;
        }
    }
}
