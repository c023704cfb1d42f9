/*
 * A streaming hub that clients join with a name and version, then receive IBoygroupClient
 * callbacks.
 */
using MagicOnion;
using System.Threading.Tasks;

namespace FENROLIO.Boygroup;

public interface IBoygroupHub : IStreamingHub<IBoygroupHub, IBoygroupClient>
{
    ValueTask JoinAsync(string Name, string Version);
}
