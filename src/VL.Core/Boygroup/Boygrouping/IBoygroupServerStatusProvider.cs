using System.Collections.Immutable;

namespace VL.Core.Boygrouping
{
    /// <summary>
    /// Registered in the session's services while it runs as boygroup server.
    /// </summary>
    public interface IBoygroupServerStatusProvider
    {
        /// <summary>The clients connected now.</summary>
        ImmutableArray<BoygroupClientInfo> ConnectedClients { get; }

        /// <summary>Every client that joined since the server started.</summary>
        ImmutableArray<BoygroupClientInfo> AllClients { get; }
    }
}
