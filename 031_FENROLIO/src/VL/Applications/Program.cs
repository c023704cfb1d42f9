/*
 * Sets up the process (debugger, TLS, invariant culture, WinForms DPI) and builds a session
 * manager from the command-line arguments. Depending on the configuration, it attaches a boygroup
 * server or a boygroup client before running the message loop. The server is an HTTP/2 Kestrel
 * host serving MagicOnion services, and it starts once the initial solution has loaded. The client
 * opens one gRPC channel and mounts the server's files under a path prefix. It then keeps a
 * streaming hub connection open, reconnecting after faults or timeouts until cancellation or a
 * normal disconnect.
 */
using System.Windows.Forms;
using System.Diagnostics;
using System.Net;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.VisualStudio.Threading;
using VL.AppServices;
using VL.Core;
using VL.Core.Boygrouping;
using VL.Core.CompilerServices;
using VL.HDE.PatchEditor;
using VL.Lib.IO;
using VL.Model;
using VL.UI.Forms;
using FENROLIO.Boygroup;
using System.Threading.Channels;
using MagicOnion.Client;
using Grpc.Net.Client;
using Grpc.Net.Client.Configuration;
using VL.Lang;
using Microsoft.Extensions.Logging;
using Grpc.Core;
using Grpc.AspNetCore.Server;
using Microsoft.AspNetCore.Server.Kestrel.Core;
using MagicOnion.Server;
using System.Globalization;


namespace VL.Applications;

internal sealed class Program
{
    [STAThread]
    public static void Main(string[] args)
    {
        // Checks the raw arguments first so a debugger can attach before any setup runs.
        if (args.Contains("--launch-debugger"))
        {
            Debugger.Launch();
        }

        ExportedAppHost.EnsureStrongCryptoAndDefaultTlsIsEnabled();

        // Sets both the defaults for new threads and the current thread, so parsing and formatting
        // do not depend on the machine's locale.
        UseInvariantCulture();

        Application.EnableVisualStyles();
        Application.SetCompatibleTextRenderingDefault(defaultValue: false);
        Application.SetHighDpiMode(HighDpiMode.PerMonitorV2);

        using var sessionManager = new SessionManager(args);

        var d = sessionManager.Configuration;

        // Default to the current directory
        var workingDirectory = d.WorkingDirectory ?? Environment.CurrentDirectory;

        if (d.IsServer)
        {
            if (!IPEndPoint.TryParse(d.BindingAddress, out var endPoint))
            {
                if (!IPAddress.TryParse(d.BindingAddress, out var ipAddress))
                    throw new ArgumentException("Invalid binding address: " + d.BindingAddress);

                endPoint = new IPEndPoint(ipAddress, BoygroupUtils.DefaultPort);
            }
            if (endPoint.Port <= 0)
                endPoint = new IPEndPoint(endPoint.Address, BoygroupUtils.DefaultPort);
             
            var documentManager = new DocumentManager(sessionManager, workingDirectory, isServer: true);

            // The server is built only after the initial solution has loaded. The event supplies
            // the session and the token that later stops the host.
            sessionManager.OnInitialSolutionLoaded += (s, e) => CreateServerAsync(e.Item1, documentManager, endPoint, e.Item2);
        }
        else if (d.IsClient)
        {
            var serverAddress = BoygroupUtils.ParseServerAddress(d.ServerAddress);
          
            // The client attaches on OnInitialized, before any solution is loaded, because its
            // documents come from the server.
            sessionManager.OnInitialized += (s, e) => CreateClientAsync(sessionManager, e.Item1, workingDirectory, serverAddress, e.Item2);
        };

        sessionManager.Run();
    }

    static void UseInvariantCulture()
    {
        var invariantCulture = CultureInfo.InvariantCulture;
        CultureInfo.DefaultThreadCurrentCulture = invariantCulture;
        CultureInfo.DefaultThreadCurrentUICulture = invariantCulture;
        Thread.CurrentThread.CurrentCulture = invariantCulture;
        Thread.CurrentThread.CurrentUICulture = invariantCulture;
    }
    
    static async Task CreateServerAsync(VLSession session, DocumentManager documentManager, IPEndPoint endPoint, CancellationToken cancellationToken)
    {
        session.DefaultLogger.LogInformation("Starting boygroup server on {EndPoint} with working directory {WorkingDirectory}", endPoint, documentManager.WorkingDirectory);
   
        var builder = WebApplication.CreateSlimBuilder();
        // Only HTTP/2 is offered on this endpoint, which gRPC calls require.
        builder.WebHost.ConfigureKestrel(options =>
        {
            // Setup a HTTP/2 endpoint
            options.Listen(endPoint, o => o.Protocols = HttpProtocols.Http2);
        });
        // Host logging is silent unless boygroup logging is enabled, in which case the host shares
        // the session's logger factory.
        builder.Logging.ClearProviders();
        if (session.SessionConfiguration.EnableBoygroupLogging)
            builder.Services.AddSingleton<ILoggerFactory>(session.LoggerFactory);

        builder.Services.AddGrpc(o =>
        {
            // Null removes the size limits in both directions, so large messages such as zipped
            // application folders are not rejected.
            o.MaxSendMessageSize = null;
            o.MaxReceiveMessageSize = null;
        });
        builder.Services.AddMagicOnion(o => o.IsReturnExceptionStackTraceInErrorDetail = true);
        // Registered as singletons so the MagicOnion services and BoygroupContext receive them
        // through their constructors.
        builder.Services.AddSingleton(session);
        builder.Services.AddSingleton(documentManager);
        builder.Services.AddSingleton<BoygroupContext>();

        var app = builder.Build();
        app.MapMagicOnionService();
        var context = app.Services.GetService<BoygroupContext>()!;

        // Lets the session query the server's status through the context created by the host.
        session.Services.RegisterService<IBoygroupServerStatusProvider>(context);
        
        await app.StartAsync(cancellationToken);

        // Cancelling the session's token stops the host.
        cancellationToken.Register(async () =>
        {
            session.DefaultLogger.LogInformation("Shutting down boygroup server...");
            await app.StopAsync();
        });
    }

    static async Task CreateClientAsync(SessionManager sessionManager, VLSession session, string workingDirectory, Uri serverAddress, CancellationToken cancellationToken)
    {
        session.DefaultLogger.LogInformation("Connecting to boygroup server at {ServerAddress} with working directory {WorkingDirectory}", serverAddress, workingDirectory);

        var addr = serverAddress;
        // Using declarations are disposed in reverse order, so this channel outlives the boygroup
        // client declared below.
        using var channel = CreateGrpcChannel(addr, session.SessionConfiguration.EnableBoygroupLogging ? session.LoggerFactory : null);

        var bootstrapperClient = MagicOnionClient.Create<IBootstrapperService>(channel);
        var fsClient = MagicOnionClient.Create<IFileSystemService>(channel);
        var fileSystem = new BoygroupFileSystem(fsClient);
        // Remote paths get this prefix so they read as UNC paths; a server at host "pc1" gives
        // "\\pc1\boygroup\".
        var fileSystemPrefix = @"\\" + addr.Host + @"\boygroup\";

        //// If we're a client and the solution is running in a different place, also register a virtual file system there
        VirtualFileSystem vfs = (VirtualFileSystem)sessionManager.Session.FileSystem;
        // Maps the prefix onto the local working directory, with file access going through the
        // server's file-system service.
        vfs.RegisterFileSystem(fileSystemPrefix, workingDirectory, fileSystem);

        var documentManager = new DocumentManager(sessionManager, fileSystemPrefix, false);
         
        // The client's DisposeAsync completes its edit channel and waits for the pending updates
        // when the method returns.
        await using var boygroupClient = new BoygroupClient(sessionManager, session, vfs, documentManager, fileSystemPrefix, cancellationToken)
        {
            ServerAddress = serverAddress.ToString(),
            WorkingDirectory = workingDirectory
        };

        session.Services.RegisterService<IBoygroupClientStatusProvider>(boygroupClient);

        // Each pass opens a new hub connection on the same channel and announces this machine's
        // name and version. IsConnected is true only while the hub stays connected.
        do
        {
            var boygroup = await StreamingHubClient.ConnectAsync<IBoygroupHub, IBoygroupClient>(channel, boygroupClient, cancellationToken: cancellationToken);
            try
            {
                await boygroup.JoinAsync(Environment.MachineName, VersionUtils.Current.ToString());

                boygroupClient.IsConnected = true;
                var disconnectReason = await boygroup.WaitForDisconnectAsync();
                boygroupClient.IsConnected = false;
                // A normal disconnect ends the method and the client. A fault or timeout, or any
                // other disconnect type, falls through to the loop and reconnects unless
                // cancellation was requested.
                switch (disconnectReason.Type)
                {
                    case DisconnectionType.CompletedNormally:
                        session.DefaultLogger.LogInformation("Disconnected from server. Shutting down...");
                        return;

                    case DisconnectionType.Faulted:
                        session.DefaultLogger.LogError(disconnectReason.Exception, "Disconnected from server due to an error. Will try to reconnect...");
                        break;

                    case DisconnectionType.TimedOut:
                        session.DefaultLogger.LogWarning("Disconnected from server due to timeout. Will try to reconnect...");
                        break;
                }
            }
            finally
            {
                if (boygroup != null)
                    await boygroup.DisposeAsync();
            }

        }
        while (!cancellationToken.IsCancellationRequested);
    }

    static GrpcChannel CreateGrpcChannel(Uri serverAddress, ILoggerFactory? loggerFactory)
    {
        // Retries have no limit. Backoff for Unavailable calls grows 1, 2, 4, 8 seconds, then
        // stays at 8. MethodName.Default applies the policy to every method.
        return GrpcChannel.ForAddress(serverAddress, new GrpcChannelOptions
        {
            DisposeHttpClient = true,
            LoggerFactory = loggerFactory,
            // Handle unstable connection gracefully by retrying forever
            MaxRetryAttempts = int.MaxValue,
            MaxReconnectBackoff = TimeSpan.FromSeconds(8),

            // Forces MagicOnion to retry forever
            ServiceConfig = new ServiceConfig()
            {
                MethodConfigs =
                {
                    new MethodConfig
                    {
                        Names = { MethodName.Default },
                        RetryPolicy = new RetryPolicy
                        {
                            MaxAttempts = int.MaxValue,
                            InitialBackoff = TimeSpan.FromSeconds(1),
                            MaxBackoff = TimeSpan.FromSeconds(8),
                            BackoffMultiplier = 2,
                            RetryableStatusCodes = { StatusCode.Unavailable },
                        },
                    },
                },
            },
            MaxReceiveMessageSize = null,
            MaxSendMessageSize = null,
        });
    }
}
