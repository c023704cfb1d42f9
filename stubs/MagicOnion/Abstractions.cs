// Stand-in for MagicOnion.Abstractions/MagicOnion.Shared (not served for net48): the service and hub interfaces and
// the call results the boygroup code uses (IService, IStreamingHub, UnaryResult, ServerStreamingResult,
// ClientStreamingResult). Results carry the stand-in's TCP call (see Transport.cs).
using System;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;
using Grpc.Core;
using MagicOnion.Client;
using MagicOnion.Internal;

namespace MagicOnion;

public interface IServiceMarker
{
}

public interface IService<TSelf> : IServiceMarker where TSelf : IService<TSelf>
{
}

public interface IStreamingHubMarker
{
}

public interface IStreamingHub<TSelf, TReceiver> : IStreamingHubMarker where TSelf : IStreamingHub<TSelf, TReceiver>
{
    /// <summary>Client side: leaves the hub and closes the connection.</summary>
    Task DisposeAsync();

    /// <summary>Client side: completes when the connection ends, saying why.</summary>
    Task<DisconnectionReason> WaitForDisconnectAsync();
}

/// <summary>The result of a unary call: awaitable, and the return type of async service methods.</summary>
[AsyncMethodBuilder(typeof(UnaryResultMethodBuilder<>))]
public readonly struct UnaryResult<T>
{
    readonly Task<T> task;
    readonly T value;

    public UnaryResult(T value)
    {
        this.value = value;
        task = null;
    }

    public UnaryResult(Task<T> task)
    {
        this.task = task;
        value = default;
    }

    public Task<T> ResponseAsync => task ?? Task.FromResult(value);

    public TaskAwaiter<T> GetAwaiter() => ResponseAsync.GetAwaiter();
}

public struct UnaryResultMethodBuilder<T>
{
    AsyncTaskMethodBuilder<T> builder;

    public static UnaryResultMethodBuilder<T> Create() => new UnaryResultMethodBuilder<T> { builder = AsyncTaskMethodBuilder<T>.Create() };

    public UnaryResult<T> Task => new UnaryResult<T>(builder.Task);

    public void Start<TStateMachine>(ref TStateMachine stateMachine) where TStateMachine : IAsyncStateMachine => builder.Start(ref stateMachine);

    public void SetStateMachine(IAsyncStateMachine stateMachine) => builder.SetStateMachine(stateMachine);

    public void SetResult(T result) => builder.SetResult(result);

    public void SetException(Exception exception) => builder.SetException(exception);

    public void AwaitOnCompleted<TAwaiter, TStateMachine>(ref TAwaiter awaiter, ref TStateMachine stateMachine)
        where TAwaiter : INotifyCompletion where TStateMachine : IAsyncStateMachine => builder.AwaitOnCompleted(ref awaiter, ref stateMachine);

    public void AwaitUnsafeOnCompleted<TAwaiter, TStateMachine>(ref TAwaiter awaiter, ref TStateMachine stateMachine)
        where TAwaiter : ICriticalNotifyCompletion where TStateMachine : IAsyncStateMachine => builder.AwaitUnsafeOnCompleted(ref awaiter, ref stateMachine);
}

/// <summary>
/// A server streaming call. Client side: ResponseStream reads the items the server writes; Dispose ends the call.
/// Server side: the value ServerStreamingContext.Result returns once all items are written.
/// </summary>
public sealed class ServerStreamingResult<TResponse> : IDisposable
{
    readonly Connection connection;

    internal ServerStreamingResult(Connection connection)
    {
        this.connection = connection;
        ResponseStream = connection is null ? null : new Reader(connection);
    }

    public IAsyncStreamReader<TResponse> ResponseStream { get; }

    public void Dispose() => connection?.Dispose();

    sealed class Reader(Connection connection) : IAsyncStreamReader<TResponse>
    {
        public TResponse Current { get; private set; }

        public async Task<bool> MoveNext(CancellationToken cancellationToken)
        {
            var frame = await connection.ReadAsync(cancellationToken).ConfigureAwait(false);
            switch (frame?.FrameKind)
            {
                case FrameKind.Item:
                    Current = Serialization.Deserialize<TResponse>(frame.Args[0]);
                    return true;
                case FrameKind.End:
                    return false;
                default:
                    throw Serialization.ToException(frame);
            }
        }
    }
}

/// <summary>
/// A client streaming call. Client side: RequestStream writes the items, CompleteAsync ends them, ResponseAsync is the
/// server's answer. Server side: the value ClientStreamingContext.Result returns, holding the answer.
/// </summary>
public sealed class ClientStreamingResult<TRequest, TResponse> : IDisposable
{
    readonly Connection connection;
    internal readonly TResponse RawValue;

    internal ClientStreamingResult(TResponse rawValue)
    {
        RawValue = rawValue;
        ResponseAsync = Task.FromResult(rawValue);
    }

    internal ClientStreamingResult(Connection connection)
    {
        this.connection = connection;
        RequestStream = new Writer(connection);
        ResponseAsync = ReadResponseAsync();
    }

    public IClientStreamWriter<TRequest> RequestStream { get; }

    public Task<TResponse> ResponseAsync { get; }

    async Task<TResponse> ReadResponseAsync()
    {
        var frame = await connection.ReadAsync().ConfigureAwait(false);
        if (frame?.FrameKind != FrameKind.Result)
            throw Serialization.ToException(frame);
        return Serialization.Deserialize<TResponse>(frame.Args[0]);
    }

    public void Dispose() => connection?.Dispose();

    sealed class Writer(Connection connection) : IClientStreamWriter<TRequest>
    {
        public WriteOptions WriteOptions { get; set; }

        public Task WriteAsync(TRequest message)
        {
            connection.Send(Frame.Create(FrameKind.Item, args: Serialization.Serialize(message)));
            return Task.CompletedTask;
        }

        public Task CompleteAsync()
        {
            connection.Send(Frame.Create(FrameKind.End));
            return Task.CompletedTask;
        }
    }
}
