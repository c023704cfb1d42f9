using System.IO;
using System.Threading.Tasks;

namespace VL.Core
{
    /// <summary>
    /// A file system the session reads files through: the local disc, or (on a boygroup client) the working directory
    /// of the boygroup server.
    /// </summary>
    public interface IFileSystem
    {
        ValueTask<bool> FileExistsAsync(string filePath);

        ValueTask<Stream> OpenReadAsync(string filePath);
    }

    public static class FileSystemExtensions
    {
        /// <summary>
        /// Opens the file for reading, or returns null when it does not exist.
        /// </summary>
        public static async ValueTask<Stream> OpenReadOrNullAsync(this IFileSystem fileSystem, string filePath)
        {
            if (!await fileSystem.FileExistsAsync(filePath).ConfigureAwait(false))
                return null;
            return await fileSystem.OpenReadAsync(filePath).ConfigureAwait(false);
        }
    }
}
