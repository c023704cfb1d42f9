// Stand-in for MagicOnion.Client (not served for net48): MagicOnionClient.Create makes a proxy of a service interface
// whose calls go to the server over the stand-in transport; StreamingHubClient.ConnectAsync joins a streaming hub,
// dispatches the server's calls to the receiver by method name and reports how the connection ended.
using System;
using System.Collections.Concurrent;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using Grpc.Core;
using Grpc.Net.Client;
using MagicOnion.Internal;

namespace MagicOnion.Client;

public enum DisconnectionType
{
    CompletedNormally,
    Faulted,
    TimedOut,
}

public readonly record struct DisconnectionReason(DisconnectionType Type, Exception Exception);

public static class MagicOnionClient
{
    public static T Create<T>(GrpcChannel channel) where T : IService<T>
    {
        var proxy = DispatchProxy.Create<T, ServiceClientProxy>();
        ((ServiceClientProxy)(object)proxy).Initialize(channel, typeof(T));
        return proxy;
    }
}

public static class StreamingHubClient
{
    /// <summary>
    /// The host argument is ignored in this stub, while the real client passes it to the duplex
    /// streaming call it opens for the hub.
    /// </summary>
    public static async Task<TStreamingHub> ConnectAsync<TStreamingHub, TReceiver>(GrpcChannel channel, TReceiver receiver, string host = null, CancellationToken cancellationToken = default)
        where TStreamingHub : IStreamingHub<TStreamingHub, TReceiver>
    {
        var connection = await Connection.ConnectAsync(channel, cancellationToken).ConfigureAwait(false);
        connection.Send(Frame.Create(FrameKind.HubConnect, typeof(TStreamingHub).FullName));
        var proxy = DispatchProxy.Create<TStreamingHub, HubClientProxy>();
        ((HubClientProxy)(object)proxy).Start(connection, typeof(TStreamingHub), receiver, typeof(TReceiver));
        return proxy;
    }
}

/// <summary>Calls of a service interface (unary, server streaming, client streaming), one connection per call.</summary>
public class ServiceClientProxy : DispatchProxy
{
    static readonly MethodInfo unary = typeof(ServiceClientProxy).GetMethod(nameof(UnaryAsync), BindingFlags.NonPublic | BindingFlags.Instance);
    static readonly MethodInfo serverStreaming = typeof(ServiceClientProxy).GetMethod(nameof(ServerStreamingAsync), BindingFlags.NonPublic | BindingFlags.Instance);
    static readonly MethodInfo clientStreaming = typeof(ServiceClientProxy).GetMethod(nameof(ClientStreamingAsync), BindingFlags.NonPublic | BindingFlags.Instance);

    GrpcChannel channel;
    Type serviceInterface;

    internal void Initialize(GrpcChannel channel, Type serviceInterface)
    {
        this.channel = channel;
        this.serviceInterface = serviceInterface;
    }

    protected override object Invoke(MethodInfo method, object[] args)
    {
        var returnType = method.ReturnType;
        var definition = returnType.IsGenericType ? returnType.GetGenericTypeDefinition() : null;
        if (definition == typeof(UnaryResult<>))
            return unary.MakeGenericMethod(returnType.GetGenericArguments()).Invoke(this, [method, args]);
        var inner = definition == typeof(Task<>) ? returnType.GetGenericArguments()[0] : null;
        if (inner is { IsGenericType: true } && inner.GetGenericTypeDefinition() == typeof(ServerStreamingResult<>))
            return serverStreaming.MakeGenericMethod(inner.GetGenericArguments()).Invoke(this, [method, args]);
        if (inner is { IsGenericType: true } && inner.GetGenericTypeDefinition() == typeof(ClientStreamingResult<,>))
            return clientStreaming.MakeGenericMethod(inner.GetGenericArguments()).Invoke(this, [method]);
        // This stub throws for methods returning DuplexStreamingResult, which MagicOnion serves as
        // duplex streaming calls.
        throw new NotSupportedException($"{method.Name}: return type {returnType} is no MagicOnion call");
    }

    async Task<Connection> StartCallAsync(FrameKind kind, MethodInfo method, object[] args)
    {
        // Every call opens a new TCP connection in this stub, whereas the real client sends its
        // calls over the gRPC connection of the given channel.
        var connection = await Connection.ConnectAsync(channel, default).ConfigureAwait(false);
        connection.Send(Frame.Create(kind, Serialization.NameOf(serviceInterface, method), 0, Serialization.SerializeArguments(method, args)));
        return connection;
    }

    UnaryResult<T> UnaryAsync<T>(MethodInfo method, object[] args) => new UnaryResult<T>(CallAsync<T>(method, args));

    async Task<T> CallAsync<T>(MethodInfo method, object[] args)
    {
        using var connection = await StartCallAsync(FrameKind.Unary, method, args).ConfigureAwait(false);
        var frame = await connection.ReadAsync().ConfigureAwait(false);
        if (frame?.FrameKind != FrameKind.Result)
            throw Serialization.ToException(frame);
        return Serialization.Deserialize<T>(frame.Args[0]);
    }

    async Task<ServerStreamingResult<T>> ServerStreamingAsync<T>(MethodInfo method, object[] args) =>
        new ServerStreamingResult<T>(await StartCallAsync(FrameKind.ServerStreaming, method, args).ConfigureAwait(false));

    async Task<ClientStreamingResult<TRequest, TResponse>> ClientStreamingAsync<TRequest, TResponse>(MethodInfo method) =>
        new ClientStreamingResult<TRequest, TResponse>(await StartCallAsync(FrameKind.ClientStreaming, method, []).ConfigureAwait(false));
}

/// <summary>A joined streaming hub: hub calls go to the server, the server's calls go to the receiver.</summary>
public class HubClientProxy : DispatchProxy
{
    readonly ConcurrentDictionary<int, TaskCompletionSource<bool>> pending = new();
    readonly TaskCompletionSource<DisconnectionReason> disconnected = new(TaskCreationOptions.RunContinuationsAsynchronously);
    Connection connection;
    Type hubInterface;
    int nextId;
    volatile bool disposed;

    internal void Start(Connection connection, Type hubInterface, object receiver, Type receiverInterface)
    {
        this.connection = connection;
        this.hubInterface = hubInterface;
        Task.Run(() => ReceiveAsync(receiver, receiverInterface));
    }

    async Task ReceiveAsync(object receiver, Type receiverInterface)
    {
        var reason = new DisconnectionReason(DisconnectionType.CompletedNormally, null);
        try
        {
            while (true)
            {
                var frame = await connection.ReadAsync().ConfigureAwait(false);
                if (frame is null)
                {
                    if (!disposed)
                        reason = new DisconnectionReason(DisconnectionType.Faulted, Serialization.ToException(null));
                    break;
                }
                if (frame.FrameKind == FrameKind.HubCompleted)
                    break;
                if (frame.FrameKind == FrameKind.ReceiverCall)
                {
                    var method = Serialization.FindMethod(receiverInterface, frame.Name, frame.Args.Length);
                    try
                    {
                        method.Invoke(receiver, Serialization.DeserializeArguments(method, frame.Args));
                    }
                    catch (TargetInvocationException e)
                    {
                        System.Diagnostics.Trace.TraceError($"{receiverInterface.Name}.{frame.Name}: {e.InnerException}");
                    }
                }
                else if (pending.TryRemove(frame.Id, out var call))
                {
                    if (frame.FrameKind == FrameKind.Result)
                        call.TrySetResult(true);
                    else
                        call.TrySetException(Serialization.ToException(frame));
                }
            }
        }
        catch (Exception e)
        {
            if (!disposed)
                reason = new DisconnectionReason(DisconnectionType.Faulted, e);
        }
        connection.Dispose();
        foreach (var call in pending.Values)
            call.TrySetException(Serialization.ToException(null));
        disconnected.TrySetResult(reason);
    }

    protected override object Invoke(MethodInfo method, object[] args)
    {
        switch (method.Name)
        {
            case nameof(IStreamingHub<IDummyHub, object>.DisposeAsync) when args.Length == 0:
                disposed = true;
                return connection.CloseAsync();
            case nameof(IStreamingHub<IDummyHub, object>.WaitForDisconnectAsync) when args.Length == 0:
                return disconnected.Task;
        }

        var id = Interlocked.Increment(ref nextId);
        var call = new TaskCompletionSource<bool>(TaskCreationOptions.RunContinuationsAsynchronously);
        pending[id] = call;
        connection.Send(Frame.Create(FrameKind.HubCall, method.Name, id, Serialization.SerializeArguments(method, args)));
        if (disconnected.Task.IsCompleted && pending.TryRemove(id, out _))
            call.TrySetException(Serialization.ToException(null));
        if (method.ReturnType == typeof(ValueTask))
            return new ValueTask(call.Task);
        if (method.ReturnType == typeof(Task))
            return (Task)call.Task;
        // Hub methods returning Task<T> or ValueTask<T> throw here, while MagicOnion hubs may
        // return a value that the real client deserializes and hands to the caller.
        throw new NotSupportedException($"{hubInterface.Name}.{method.Name}: hub methods return Task or ValueTask");
    }

    interface IDummyHub : IStreamingHub<IDummyHub, object>
    {
    }
}
