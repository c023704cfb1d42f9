// Stand-in for MagicOnion.Server (not served for net48): ServiceBase and StreamingHubBase with the contexts the
// boygroup services use, AddMagicOnion/MapMagicOnionService, and the host that serves every ServiceBase/StreamingHubBase
// class of the loaded assemblies on the connections of the ASP.NET Core stand-in (see Transport.cs).
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;
using Cysharp.Runtime.Multicast;
using Cysharp.Runtime.Multicast.InMemory;
using Grpc.Core;
using MagicOnion.Client;
using MagicOnion.Internal;
using MagicOnion.Server.Hubs;
using Microsoft.AspNetCore.Builder;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Logging.Abstractions;

namespace MagicOnion.Server
{
    public sealed class MagicOnionServerOptions
    {
        public bool IsReturnExceptionStackTraceInErrorDetail { get; set; }
    }

    public abstract class ServiceBase<TServiceInterface> : IService<TServiceInterface>, IServiceInstance
        where TServiceInterface : IService<TServiceInterface>
    {
        Connection IServiceInstance.Connection { get; set; }

        Connection Connection => ((IServiceInstance)this).Connection;

        protected ServerStreamingContext<TResponse> GetServerStreamingContext<TResponse>() => new ServerStreamingContext<TResponse>(Connection);

        protected ClientStreamingContext<TRequest, TResponse> GetClientStreamingContext<TRequest, TResponse>() => new ClientStreamingContext<TRequest, TResponse>(Connection);
    }

    internal interface IServiceInstance
    {
        Connection Connection { get; set; }
    }

    public sealed class ServerStreamingContext<TResponse>
    {
        readonly Connection connection;

        internal ServerStreamingContext(Connection connection) => this.connection = connection;

        public Task WriteAsync(TResponse value)
        {
            connection.Send(Frame.Create(FrameKind.Item, args: Serialization.Serialize(value)));
            return Task.CompletedTask;
        }

        public ServerStreamingResult<TResponse> Result() => new ServerStreamingResult<TResponse>(null);
    }

    public sealed class ClientStreamingContext<TRequest, TResponse>
    {
        readonly Connection connection;

        internal ClientStreamingContext(Connection connection) => this.connection = connection;

        public async IAsyncEnumerable<TRequest> ReadAllAsync([EnumeratorCancellation] CancellationToken cancellationToken = default)
        {
            while (true)
            {
                var frame = await connection.ReadAsync(cancellationToken).ConfigureAwait(false);
                if (frame?.FrameKind == FrameKind.End)
                    yield break;
                if (frame?.FrameKind != FrameKind.Item)
                    throw Serialization.ToException(frame);
                yield return Serialization.Deserialize<TRequest>(frame.Args[0]);
            }
        }

        public ClientStreamingResult<TRequest, TResponse> Result(TResponse result) => new ClientStreamingResult<TRequest, TResponse>(result);
    }

    /// <summary>The connection a service or hub instance serves.</summary>
    public class ServiceContext
    {
        internal ServiceContext(Guid contextId, ServerCallContext callContext)
        {
            ContextId = contextId;
            CallContext = callContext;
        }

        public Guid ContextId { get; }

        public ServerCallContext CallContext { get; }
    }

    /// <summary>The call context of a stand-in connection: its peer and cancellation.</summary>
    sealed class StandInCallContext(string method, string peer, CancellationToken cancellationToken) : ServerCallContext
    {
        protected override string MethodCore => method;
        protected override string HostCore => "";
        protected override string PeerCore => peer;
        protected override DateTime DeadlineCore => DateTime.MaxValue;
        /// <summary>
        /// The request headers are always empty here, unlike a gRPC server call, whose request
        /// headers carry the metadata the client sent.
        /// </summary>
        protected override Metadata RequestHeadersCore { get; } = new Metadata();
        protected override CancellationToken CancellationTokenCore => cancellationToken;
        protected override Metadata ResponseTrailersCore { get; } = new Metadata();
        protected override Status StatusCore { get; set; }
        protected override WriteOptions WriteOptionsCore { get; set; }
        protected override AuthContext AuthContextCore => new AuthContext(null, new Dictionary<string, List<AuthProperty>>());
        /// <summary>
        /// This throws NotSupportedException here, whereas gRPC returns a token that passes the
        /// call's deadline and cancellation on to child calls.
        /// </summary>
        protected override ContextPropagationToken CreatePropagationTokenCore(ContextPropagationOptions options) => throw new NotSupportedException();
        protected override Task WriteResponseHeadersAsyncCore(Metadata responseHeaders) => Task.CompletedTask;
    }

    /// <summary>
    /// Serves the calls arriving on the connections of the web application: a request frame names the interface and
    /// method; the method runs on a new instance of the class implementing that interface (constructed from the
    /// application's services) and its result goes back.
    /// </summary>
    internal sealed class MagicOnionHost
    {
        static readonly MethodInfo unary = typeof(MagicOnionHost).GetMethod(nameof(ReplyUnaryAsync), BindingFlags.NonPublic | BindingFlags.Static);
        static readonly MethodInfo serverStreaming = typeof(MagicOnionHost).GetMethod(nameof(ReplyServerStreamingAsync), BindingFlags.NonPublic | BindingFlags.Static);
        static readonly MethodInfo clientStreaming = typeof(MagicOnionHost).GetMethod(nameof(ReplyClientStreamingAsync), BindingFlags.NonPublic | BindingFlags.Static);

        readonly IServiceProvider services;
        readonly MagicOnionServerOptions options;
        readonly ILogger logger;
        readonly Dictionary<string, (Type Interface, Type Implementation)> implementations = new();
        readonly ConcurrentDictionary<Connection, bool> hubConnections = new();

        public MagicOnionHost(IServiceProvider services)
        {
            this.services = services;
            options = services.GetService<MagicOnionServerOptions>() ?? new MagicOnionServerOptions();
            // The application's logger factory (the server registers the session's when boygroup logging is on).
            logger = services.GetService<ILoggerFactory>()?.CreateLogger("MagicOnion") ?? NullLogger.Instance;
            // Dynamic assemblies hold the client proxies (DispatchProxy), which implement the interfaces too.
            foreach (var type in AppDomain.CurrentDomain.GetAssemblies().Where(a => !a.IsDynamic).SelectMany(GetLoadableTypes))
            {
                if (type.IsAbstract || !type.IsClass)
                    continue;
                foreach (var i in type.GetInterfaces())
                {
                    if (i.IsGenericType && (i.GetGenericTypeDefinition() == typeof(IService<>) || i.GetGenericTypeDefinition() == typeof(IStreamingHub<,>))
                        && i.GetGenericArguments()[0].IsAssignableFrom(type))
                        implementations[i.GetGenericArguments()[0].FullName] = (i.GetGenericArguments()[0], type);
                }
            }
            services.GetService<IHostApplicationLifetime>()?.ApplicationStopping.Register(() =>
            {
                // Hubs end normally when the server stops.
                foreach (var connection in hubConnections.Keys)
                {
                    connection.Send(Frame.Create(FrameKind.HubCompleted));
                    _ = connection.CloseAsync();
                }
            });
        }

        static IEnumerable<Type> GetLoadableTypes(Assembly assembly)
        {
            try
            {
                return assembly.GetTypes();
            }
            catch (ReflectionTypeLoadException e)
            {
                return e.Types.Where(t => t != null);
            }
            catch (Exception)
            {
                return [];
            }
        }

        public async Task HandleAsync(Connection connection, CancellationToken cancellationToken)
        {
            using (connection)
            {
                var request = await connection.ReadAsync(cancellationToken).ConfigureAwait(false);
                if (request is null)
                    return;
                try
                {
                    if (request.FrameKind == FrameKind.HubConnect)
                    {
                        await ServeHubAsync(connection, request.Name, cancellationToken).ConfigureAwait(false);
                        return;
                    }

                    var separator = request.Name.LastIndexOf('/');
                    var (serviceInterface, implementation) = Find(request.Name.Substring(0, separator));
                    var method = Serialization.FindMethod(serviceInterface, request.Name.Substring(separator + 1), request.Args.Length);
                    var instance = ActivatorUtilities.CreateInstance(services, implementation);
                    ((IServiceInstance)instance).Connection = connection;
                    var result = Invoke(method, instance, Serialization.DeserializeArguments(method, request.Args));

                    var returnType = method.ReturnType;
                    var inner = returnType.IsGenericType ? returnType.GetGenericArguments()[0] : null;
                    if (returnType.GetGenericTypeDefinition() == typeof(UnaryResult<>))
                        await ((Task)unary.MakeGenericMethod(returnType.GetGenericArguments()).Invoke(null, [connection, result])).ConfigureAwait(false);
                    else if (inner.GetGenericTypeDefinition() == typeof(ServerStreamingResult<>))
                        await ((Task)serverStreaming.MakeGenericMethod(inner.GetGenericArguments()).Invoke(null, [connection, result])).ConfigureAwait(false);
                    else
                        await ((Task)clientStreaming.MakeGenericMethod(inner.GetGenericArguments()).Invoke(null, [connection, result])).ConfigureAwait(false);
                }
                catch (Exception e)
                {
                    // Only the exception's message or full text is sent, so an RpcException's own
                    // status code is lost, whereas MagicOnion returns that status code to the
                    // client.
                    connection.Send(Frame.Create(FrameKind.Error, options.IsReturnExceptionStackTraceInErrorDetail ? e.ToString() : e.Message));
                }
                await connection.CloseAsync().ConfigureAwait(false);
            }
        }

        (Type Interface, Type Implementation) Find(string interfaceName) =>
            implementations.TryGetValue(interfaceName, out var found)
                ? found
                : throw new RpcException(new Status(StatusCode.Unimplemented, $"Service {interfaceName} not found"));

        static object Invoke(MethodInfo method, object instance, object[] args)
        {
            try
            {
                return method.Invoke(instance, args);
            }
            catch (TargetInvocationException e) when (e.InnerException != null)
            {
                System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw();
                throw;
            }
        }

        static async Task ReplyUnaryAsync<T>(Connection connection, UnaryResult<T> result) =>
            connection.Send(Frame.Create(FrameKind.Result, args: Serialization.Serialize(await result)));

        static async Task ReplyServerStreamingAsync<T>(Connection connection, Task<ServerStreamingResult<T>> result)
        {
            await result.ConfigureAwait(false);
            connection.Send(Frame.Create(FrameKind.End));
        }

        static async Task ReplyClientStreamingAsync<TRequest, TResponse>(Connection connection, Task<ClientStreamingResult<TRequest, TResponse>> result) =>
            connection.Send(Frame.Create(FrameKind.Result, args: Serialization.Serialize((await result.ConfigureAwait(false)).RawValue)));

        async Task ServeHubAsync(Connection connection, string hubInterfaceName, CancellationToken cancellationToken)
        {
            var (hubInterface, implementation) = Find(hubInterfaceName);
            var hub = (IStreamingHubInstance)ActivatorUtilities.CreateInstance(services, implementation);
            var receiverInterface = hubInterface.GetInterfaces()
                .First(i => i.IsGenericType && i.GetGenericTypeDefinition() == typeof(IStreamingHub<,>)).GetGenericArguments()[1];
            hub.Initialize(new ServiceContext(Guid.NewGuid(), new StandInCallContext(hubInterfaceName, connection.Peer, cancellationToken)),
                ReceiverProxy.Create(receiverInterface, connection));

            hubConnections[connection] = true;
            logger.LogInformation("{Hub} connected: {ContextId} from {Peer}", hubInterface.Name, hub.ContextId, connection.Peer);
            try
            {
                await hub.OnConnected().ConfigureAwait(false);
                while (await connection.ReadAsync(cancellationToken).ConfigureAwait(false) is { } frame)
                {
                    if (frame.FrameKind != FrameKind.HubCall)
                        continue;
                    try
                    {
                        var method = Serialization.FindMethod(hubInterface, frame.Name, frame.Args.Length);
                        logger.LogInformation("{Hub}.{Method} called by {ContextId}", hubInterface.Name, method.Name, hub.ContextId);
                        var result = Invoke(method, hub, Serialization.DeserializeArguments(method, frame.Args));
                        if (result is ValueTask valueTask)
                            await valueTask.ConfigureAwait(false);
                        else if (result is Task task)
                            await task.ConfigureAwait(false);
                        // The result frame carries no value, so a hub method's return value is
                        // dropped here, whereas MagicOnion sends it back to the caller.
                        connection.Send(Frame.Create(FrameKind.Result, id: frame.Id));
                    }
                    catch (Exception e)
                    {
                        connection.Send(Frame.Create(FrameKind.Error, options.IsReturnExceptionStackTraceInErrorDetail ? e.ToString() : e.Message, frame.Id));
                    }
                }
            }
            catch (Exception) when (!cancellationToken.IsCancellationRequested)
            {
                // The client went away without closing (reset): it is disconnected as well.
            }
            finally
            {
                hubConnections.TryRemove(connection, out _);
                logger.LogInformation("{Hub} disconnected: {ContextId}", hubInterface.Name, hub.ContextId);
                await hub.OnDisconnected().ConfigureAwait(false);
            }
        }
    }

    /// <summary>The receiver of one hub client: each call is sent to that client.</summary>
    public class ReceiverProxy : DispatchProxy
    {
        Connection connection;

        internal static object Create(Type receiverInterface, Connection connection)
        {
            var proxy = typeof(DispatchProxy).GetMethod(nameof(DispatchProxy.Create)).MakeGenericMethod(receiverInterface, typeof(ReceiverProxy)).Invoke(null, null);
            ((ReceiverProxy)proxy).connection = connection;
            return proxy;
        }

        protected override object Invoke(MethodInfo method, object[] args)
        {
            connection.Send(Frame.Create(FrameKind.ReceiverCall, method.Name, 0, Serialization.SerializeArguments(method, args)));
            return null;
        }
    }
}

namespace MagicOnion.Server.Hubs
{
    internal interface IStreamingHubInstance
    {
        void Initialize(ServiceContext context, object client);
        Guid ContextId { get; }
        ValueTask OnConnected();
        ValueTask OnDisconnected();
    }

    public abstract class StreamingHubBase<THubInterface, TReceiver> : IStreamingHub<THubInterface, TReceiver>, IStreamingHubInstance
        where THubInterface : IStreamingHub<THubInterface, TReceiver>
    {
        protected ServiceContext Context { get; private set; }

        /// <summary>The connected client.</summary>
        protected TReceiver Client { get; private set; }

        protected virtual ValueTask OnConnected() => default;

        protected virtual ValueTask OnDisconnected() => default;

        void IStreamingHubInstance.Initialize(ServiceContext context, object client)
        {
            Context = context;
            Client = (TReceiver)client;
        }

        Guid IStreamingHubInstance.ContextId => Context.ContextId;

        ValueTask IStreamingHubInstance.OnConnected() => OnConnected();

        ValueTask IStreamingHubInstance.OnDisconnected() => OnDisconnected();

        Task IStreamingHub<THubInterface, TReceiver>.DisposeAsync() => throw new NotSupportedException("Invoke from client proxy only");

        Task<DisconnectionReason> IStreamingHub<THubInterface, TReceiver>.WaitForDisconnectAsync() => throw new NotSupportedException("Invoke from client proxy only");
    }
}

namespace Microsoft.Extensions.DependencyInjection
{
    using MagicOnion.Server;

    public static class MagicOnionServicesExtensions
    {
        public static IServiceCollection AddMagicOnion(this IServiceCollection services, Action<MagicOnionServerOptions> configureOptions = null)
        {
            var options = new MagicOnionServerOptions();
            configureOptions?.Invoke(options);
            services.AddSingleton(options);
            services.AddSingleton<IMulticastGroupProvider, InMemoryGroupProvider>();
            return services;
        }
    }
}

namespace Microsoft.AspNetCore.Builder
{
    using MagicOnion.Internal;
    using MagicOnion.Server;

    public static class MagicOnionEndpointRouteBuilderExtensions
    {
        /// <summary>Serves the application's MagicOnion services and hubs on its endpoint.</summary>
        public static WebApplication MapMagicOnionService(this WebApplication app)
        {
            var host = new MagicOnionHost(app.Services);
            // Setting the handler replaces any handler set before, so a second call discards the
            // first host, whereas the real method maps gRPC endpoints on the route builder.
            app.ConnectionHandler = (client, cancellationToken) => host.HandleAsync(new Connection(client), cancellationToken);
            return app;
        }
    }
}
