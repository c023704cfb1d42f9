/*
 * A MagicOnion service that gives a joining machine what it needs to start a client of this
 * session: a command line built from the session's own configuration, the executable's path and
 * hash, and a zip of the application's base directory, streamed in chunks.
 */
using MagicOnion;
using MagicOnion.Server;
using System.IO.Compression;
using VL.Core;
using VL.Model;

namespace FENROLIO.Boygroup
{
    public sealed class BootstrapperService : ServiceBase<IBootstrapperService>, IBootstrapperService
    {
        readonly VLSession session;
        readonly string workingDirectory;

        public BootstrapperService(VLSession session)
        {
            this.session = session;
            this.workingDirectory = BoygroupUtils.NormalizeWorkingDirectory(session.SessionConfiguration.WorkingDirectory ?? Environment.CurrentDirectory);
        }

        public async UnaryResult<StartupArguments> GetStartupArgsAsync(string serverAddress)
        {
            // The session's configuration is copied with client overrides. The given server
            // address is set, and the binding address, working directory and files to open are
            // cleared. The client debugger flag takes the place of the launch-debugger setting.
            var args = (session.SessionConfiguration with 
            { 
                AllowMultiple = true,
                ServerAddress = serverAddress, 
                BindingAddress = null,
                WorkingDirectory = null,
                FilesToOpen = System.Array.Empty<string>(), 
                LaunchDebugger = session.SessionConfiguration.LaunchDebuggerForClient
            }).FormatCommandLineArgs();
            var exePath = System.Windows.Forms.Application.ExecutablePath;
            var isRunning = false;
            var fileHash = FileUtils.GetExeHashCode(exePath);
            return new StartupArguments(System.Windows.Forms.Application.ExecutablePath, string.Join(" ", args), isRunning, fileHash);
        }

        public async Task<ServerStreamingResult<Chunk>> GetZipAsync()
        {
            var zipStream = new MemoryStream();
            try
            {
                ZipFile.CreateFromDirectory(AppDomain.CurrentDomain.BaseDirectory, zipStream, CompressionLevel.Fastest, false);
                // Rewinds the stream after the archive is written so the streaming helper reads it
                // from the start. The finally block disposes the buffer whether streaming
                // completes or throws.
                zipStream.Position = 0;
                return await FileSystemService.WriteToAsync(zipStream, GetServerStreamingContext<Chunk>());
            }
            finally
            {
                zipStream?.Dispose();
            }
        }
    }
}
