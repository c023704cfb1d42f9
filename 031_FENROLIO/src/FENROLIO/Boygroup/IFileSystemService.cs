/*
 * Remote file-system operations over MagicOnion: existence checks, hashing, creating and listing
 * directories, and file transfer as Chunk streams, server-to-client for reads and client-to-server
 * for writes, with each write returning a bool result.
 */
using MagicOnion;
using System.IO;
using System.Threading.Tasks;

namespace FENROLIO.Boygroup;

public interface IFileSystemService : IService<IFileSystemService>
{
    UnaryResult<string> GetHashCodeAsync(string filePath);
    UnaryResult<bool> FileExistsAsync(string filePath);
    UnaryResult<bool> DirectoryExistsAsync(string directory);
    UnaryResult<string> CreateDirectoryAsync(string directoryPath);
    UnaryResult<string[]> EnumerateFilesAsync(string directory, string searchPattern, EnumerationOptions options);
    /// <returns><see cref="Chunk"/></returns>
    Task<ServerStreamingResult<Chunk>> GetFileAsync(string filePath);
    /// <param name="message"><see cref="Chunk"/></param>
    /// <returns>bool</returns>
    Task<ClientStreamingResult<Chunk, bool>> WriteFileAsync();
}
