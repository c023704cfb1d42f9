/*
 * Streaming hub that ties each connection to the shared BoygroupContext: connecting pushes the
 * current document states to the client, JoinAsync records its name, version and peer, and
 * disconnecting removes it.
 */
using MagicOnion;
using MagicOnion.Server.Hubs;

namespace FENROLIO.Boygroup;

public sealed class BoygroupHub(BoygroupContext context) : StreamingHubBase<IBoygroupHub, IBoygroupClient>, IBoygroupHub
{
    public ValueTask JoinAsync(string Name, string Version)
    {
        context.Join(Context.ContextId, Client, Name, Version, Context.CallContext.Peer);
        return default;
    }

    protected override ValueTask OnConnected()
    {
        Client.OnDocumentsUpdated(new ModelUpdate((VL.Model.SolutionUpdateKind)0xff, context.CurrentDocumentStates));
        return default;
    }

    protected override ValueTask OnDisconnected()
    {
        context.Leave(Context.ContextId, Client);
        return default;
    }
}
