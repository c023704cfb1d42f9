/*
 * A MagicOnion service that streams a zip in chunks and returns startup arguments for a server
 * address.
 */
using MagicOnion;
using System.Threading.Tasks;

namespace FENROLIO.Boygroup;

public interface IBootstrapperService : IService<IBootstrapperService>
{
    Task<ServerStreamingResult<Chunk>> GetZipAsync();

    UnaryResult<StartupArguments> GetStartupArgsAsync(string serverAddress);
}
