// Stand-in transport of the MagicOnion stand-in (MagicOnion runs over gRPC/HTTP2, not served for net48): length-
// prefixed MessagePack frames over a TCP connection. A frame names its kind, a method ("Interface/Method" for a
// request) and carries its arguments, each serialized by the declared parameter type (both ends share the interfaces).
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.IO;
using System.Linq;
using System.Net.Sockets;
using System.Reflection;
using System.Threading;
using System.Threading.Channels;
using System.Threading.Tasks;
using Grpc.Core;
using MessagePack;
using MessagePack.Formatters;
using MessagePack.Resolvers;

namespace MagicOnion.Internal;

internal enum FrameKind
{
    Unary = 1, ServerStreaming = 2, ClientStreaming = 3, HubConnect = 4,
    Result = 10, Error = 11, Item = 12, End = 13,
    HubCall = 20, ReceiverCall = 21, HubCompleted = 22,
}

[MessagePackObject]
public sealed class Frame
{
    [Key(0)] public int Kind { get; set; }
    [Key(1)] public string Name { get; set; }
    [Key(2)] public int Id { get; set; }
    [Key(3)] public byte[][] Args { get; set; }

    [IgnoreMember] internal FrameKind FrameKind => (FrameKind)Kind;

    internal static Frame Create(FrameKind kind, string name = null, int id = 0, params byte[][] args) =>
        new Frame { Kind = (int)kind, Name = name, Id = id, Args = args ?? Array.Empty<byte[]>() };
}

internal static class Serialization
{
    /// <summary>Attributed types as MagicOnion serializes them; other types (EnumerationOptions) contractless.</summary>
    public static readonly MessagePackSerializerOptions Options = MessagePackSerializerOptions.Standard.WithResolver(
        CompositeResolver.Create(ImmutableCollectionResolver.Instance, ContractlessStandardResolverAllowPrivate.Instance));

    public static byte[] Serialize(Type type, object value) => MessagePackSerializer.Serialize(type, value, Options);

    public static object Deserialize(Type type, byte[] bytes) => MessagePackSerializer.Deserialize(type, bytes, Options);

    public static byte[] Serialize<T>(T value) => MessagePackSerializer.Serialize(value, Options);

    public static T Deserialize<T>(byte[] bytes) => MessagePackSerializer.Deserialize<T>(bytes, Options);

    public static byte[][] SerializeArguments(MethodInfo method, object[] args)
    {
        var parameters = method.GetParameters();
        var result = new byte[parameters.Length][];
        for (var i = 0; i < parameters.Length; i++)
            result[i] = Serialize(parameters[i].ParameterType, args[i]);
        return result;
    }

    public static object[] DeserializeArguments(MethodInfo method, byte[][] args)
    {
        var parameters = method.GetParameters();
        var result = new object[parameters.Length];
        for (var i = 0; i < parameters.Length; i++)
            result[i] = Deserialize(parameters[i].ParameterType, args[i]);
        return result;
    }

    public static string NameOf(Type serviceInterface, MethodInfo method) => serviceInterface.FullName + "/" + method.Name;

    /// <summary>The interface method a request names (by name and argument count).</summary>
    public static MethodInfo FindMethod(Type serviceInterface, string methodName, int argumentCount) =>
        new[] { serviceInterface }.Concat(serviceInterface.GetInterfaces())
            .SelectMany(i => i.GetMethods())
            .FirstOrDefault(m => m.Name == methodName && m.GetParameters().Length == argumentCount)
        ?? throw new RpcException(new Status(StatusCode.Unimplemented, $"Method {serviceInterface.FullName}/{methodName} not found"));

    public static RpcException ToException(Frame frame) => frame is null
        ? new RpcException(new Status(StatusCode.Unavailable, "The connection was closed"))
        : new RpcException(new Status(StatusCode.Unknown, frame.Name));
}

/// <summary>
/// Formatters for ImmutableArray/ImmutableList (MessagePack.ImmutableCollection is not served).
/// </summary>
internal sealed class ImmutableCollectionResolver : IFormatterResolver
{
    public static readonly ImmutableCollectionResolver Instance = new ImmutableCollectionResolver();

    public IMessagePackFormatter<T> GetFormatter<T>() => Cache<T>.Formatter;

    static class Cache<T>
    {
        public static readonly IMessagePackFormatter<T> Formatter = Create();

        static IMessagePackFormatter<T> Create()
        {
            var type = typeof(T);
            if (!type.IsGenericType)
                return null;
            var definition = type.GetGenericTypeDefinition();
            if (definition == typeof(ImmutableArray<>))
                return (IMessagePackFormatter<T>)Activator.CreateInstance(typeof(ImmutableArrayFormatter<>).MakeGenericType(type.GetGenericArguments()));
            if (definition == typeof(ImmutableList<>))
                return (IMessagePackFormatter<T>)Activator.CreateInstance(typeof(ImmutableListFormatter<>).MakeGenericType(type.GetGenericArguments()));
            return null;
        }
    }

    sealed class ImmutableArrayFormatter<T> : IMessagePackFormatter<ImmutableArray<T>>
    {
        public void Serialize(ref MessagePackWriter writer, ImmutableArray<T> value, MessagePackSerializerOptions options)
        {
            if (value.IsDefault)
            {
                writer.WriteNil();
                return;
            }
            var formatter = options.Resolver.GetFormatterWithVerify<T>();
            writer.WriteArrayHeader(value.Length);
            foreach (var item in value)
                formatter.Serialize(ref writer, item, options);
        }

        public ImmutableArray<T> Deserialize(ref MessagePackReader reader, MessagePackSerializerOptions options)
        {
            if (reader.TryReadNil())
                return default;
            var formatter = options.Resolver.GetFormatterWithVerify<T>();
            var count = reader.ReadArrayHeader();
            var builder = ImmutableArray.CreateBuilder<T>(count);
            for (var i = 0; i < count; i++)
                builder.Add(formatter.Deserialize(ref reader, options));
            return builder.MoveToImmutable();
        }
    }

    sealed class ImmutableListFormatter<T> : IMessagePackFormatter<ImmutableList<T>>
    {
        public void Serialize(ref MessagePackWriter writer, ImmutableList<T> value, MessagePackSerializerOptions options)
        {
            if (value is null)
            {
                writer.WriteNil();
                return;
            }
            var formatter = options.Resolver.GetFormatterWithVerify<T>();
            writer.WriteArrayHeader(value.Count);
            foreach (var item in value)
                formatter.Serialize(ref writer, item, options);
        }

        public ImmutableList<T> Deserialize(ref MessagePackReader reader, MessagePackSerializerOptions options)
        {
            if (reader.TryReadNil())
                return null;
            var formatter = options.Resolver.GetFormatterWithVerify<T>();
            var count = reader.ReadArrayHeader();
            var builder = ImmutableList.CreateBuilder<T>();
            for (var i = 0; i < count; i++)
                builder.Add(formatter.Deserialize(ref reader, options));
            return builder.ToImmutable();
        }
    }
}

/// <summary>
/// One TCP connection: frames are sent in order by a single writer loop and read one at a time.
/// </summary>
internal sealed class Connection : IDisposable
{
    readonly TcpClient client;
    readonly Stream stream;
    readonly Channel<Frame> outgoing = Channel.CreateUnbounded<Frame>(new UnboundedChannelOptions { SingleReader = true });
    readonly Task writer;

    public Connection(TcpClient client)
    {
        this.client = client;
        stream = client.GetStream();
        Peer = client.Client.RemoteEndPoint is System.Net.IPEndPoint ep
            ? (ep.AddressFamily == AddressFamily.InterNetworkV6 ? $"ipv6:[{ep.Address}]:{ep.Port}" : $"ipv4:{ep.Address}:{ep.Port}")
            : "unknown";
        writer = Task.Run(WriteLoopAsync);
    }

    /// <summary>The remote end in gRPC's form ("ipv4:127.0.0.1:50123").</summary>
    public string Peer { get; }

    /// <summary>
    /// The GrpcChannel.ConnectAsync used here yields a TcpClient, while the real Grpc.Net.Client
    /// method returns a plain Task and exposes no socket.
    /// </summary>
    public static async Task<Connection> ConnectAsync(Grpc.Net.Client.GrpcChannel channel, CancellationToken cancellationToken) =>
        new Connection(await channel.ConnectAsync(cancellationToken).ConfigureAwait(false));

    /// <summary>Queues a frame; frames leave in the order they were queued.</summary>
    public void Send(Frame frame) => outgoing.Writer.TryWrite(frame);

    async Task WriteLoopAsync()
    {
        try
        {
            var header = new byte[4];
            await foreach (var frame in outgoing.Reader.ReadAllAsync().ConfigureAwait(false))
            {
                var payload = MessagePackSerializer.Serialize(frame, Serialization.Options);
                header[0] = (byte)payload.Length; header[1] = (byte)(payload.Length >> 8); header[2] = (byte)(payload.Length >> 16); header[3] = (byte)(payload.Length >> 24);
                await stream.WriteAsync(header, 0, 4).ConfigureAwait(false);
                await stream.WriteAsync(payload, 0, payload.Length).ConfigureAwait(false);
                await stream.FlushAsync().ConfigureAwait(false);
            }
        }
        catch (Exception e)
        {
            outgoing.Writer.TryComplete(e);
            // A frame that cannot be sent ends the call: the reads of both ends fail.
            client.Dispose();
        }
    }

    /// <summary>The next frame, or null when the other end closed the connection.</summary>
    public async Task<Frame> ReadAsync(CancellationToken cancellationToken = default)
    {
        var header = new byte[4];
        if (!await ReadExactlyAsync(header, cancellationToken).ConfigureAwait(false))
            return null;
        var length = header[0] | header[1] << 8 | header[2] << 16 | header[3] << 24;
        var payload = new byte[length];
        if (!await ReadExactlyAsync(payload, cancellationToken).ConfigureAwait(false))
            throw new IOException("The connection was closed in the middle of a frame");
        return MessagePackSerializer.Deserialize<Frame>(payload, Serialization.Options);
    }

    async Task<bool> ReadExactlyAsync(byte[] buffer, CancellationToken cancellationToken)
    {
        var read = 0;
        using (cancellationToken.Register(Dispose))
        {
            while (read < buffer.Length)
            {
                var n = await stream.ReadAsync(buffer, read, buffer.Length - read, cancellationToken).ConfigureAwait(false);
                if (n == 0)
                {
                    if (read == 0)
                        return false;
                    throw new IOException("The connection was closed in the middle of a frame");
                }
                read += n;
            }
        }
        return true;
    }

    /// <summary>Writes what is queued, then closes the connection.</summary>
    public async Task CloseAsync()
    {
        outgoing.Writer.TryComplete();
        await Task.WhenAny(writer, Task.Delay(TimeSpan.FromSeconds(5))).ConfigureAwait(false);
        Dispose();
    }

    public void Dispose()
    {
        outgoing.Writer.TryComplete();
        client.Dispose();
    }
}
