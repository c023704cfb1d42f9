// Stand-in for ASP.NET Core 8 hosting (WebApplication, Kestrel; not served for net48): a web application whose Kestrel
// endpoints are plain TCP listeners; each accepted connection goes to the handler that MapMagicOnionService sets
// (stubs/MagicOnion). HTTP protocols are not spoken: both ends are the stand-ins.
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Server.Kestrel.Core;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;

namespace Microsoft.AspNetCore.Builder
{
    public sealed class WebApplication
    {
        readonly List<IPEndPoint> endPoints;
        readonly ApplicationLifetime lifetime;
        readonly List<TcpListener> listeners = new();
        readonly CancellationTokenSource stopping = new();

        internal WebApplication(IServiceProvider services, List<IPEndPoint> endPoints)
        {
            Services = services;
            this.endPoints = endPoints;
            lifetime = (ApplicationLifetime)services.GetRequiredService<IHostApplicationLifetime>();
        }

        public IServiceProvider Services { get; }

        internal Func<TcpClient, CancellationToken, Task> ConnectionHandler { get; set; }

        public static WebApplicationBuilder CreateSlimBuilder() => new WebApplicationBuilder();

        /// <summary>Listens on the configured endpoints (throws when one cannot be bound) and accepts connections.</summary>
        public Task StartAsync(CancellationToken cancellationToken = default)
        {
            cancellationToken.ThrowIfCancellationRequested();
            foreach (var endPoint in endPoints)
            {
                var listener = new TcpListener(endPoint);
                listener.Start();
                listeners.Add(listener);
                _ = AcceptAsync(listener);
            }
            lifetime.NotifyStarted();
            return Task.CompletedTask;
        }

        async Task AcceptAsync(TcpListener listener)
        {
            while (!stopping.IsCancellationRequested)
            {
                TcpClient client;
                try
                {
                    client = await listener.AcceptTcpClientAsync().ConfigureAwait(false);
                }
                catch (Exception) when (stopping.IsCancellationRequested)
                {
                    return;
                }
                catch (SocketException)
                {
                    continue;
                }
                client.NoDelay = true;
                _ = Task.Run(async () =>
                {
                    try
                    {
                        if (ConnectionHandler != null)
                            await ConnectionHandler(client, stopping.Token).ConfigureAwait(false);
                    }
                    catch (Exception)
                    {
                        // A connection that fails ends alone.
                    }
                    finally
                    {
                        client.Dispose();
                    }
                });
            }
        }

        /// <summary>Signals stopping (ApplicationStopping), stops listening and ends the open connections.</summary>
        public async Task StopAsync(CancellationToken cancellationToken = default)
        {
            lifetime.StopApplication();
            foreach (var listener in listeners)
                listener.Stop();
            // Give what was sent on ApplicationStopping time to leave before the connections are cut.
            await Task.Delay(100, cancellationToken).ConfigureAwait(false);
            // Connections still open are cancelled after the fixed wait whether or not they have
            // finished. Kestrel instead lets in-flight requests complete within the host's
            // shutdown timeout.
            stopping.Cancel();
            lifetime.NotifyStopped();
        }
    }

    public sealed class WebApplicationBuilder
    {
        readonly LoggingBuilder logging;

        internal WebApplicationBuilder()
        {
            Services.AddLogging();
            logging = new LoggingBuilder(Services);
            Services.AddSingleton<IHostApplicationLifetime, ApplicationLifetime>();
        }

        public IServiceCollection Services { get; } = new ServiceCollection();

        public ConfigureWebHostBuilder WebHost { get; } = new ConfigureWebHostBuilder();

        public ILoggingBuilder Logging => logging;

        public WebApplication Build()
        {
            var endPoints = new List<IPEndPoint>();
            foreach (var configure in WebHost.KestrelConfigurations)
            {
                var options = new KestrelServerOptions();
                configure(options);
                endPoints.AddRange(options.EndPoints);
            }
            if (endPoints.Count == 0)
                endPoints.Add(new IPEndPoint(IPAddress.Loopback, 5000));
            return new WebApplication(Services.BuildServiceProvider(), endPoints);
        }

        sealed class LoggingBuilder(IServiceCollection services) : ILoggingBuilder
        {
            public IServiceCollection Services { get; } = services;
        }
    }

    public sealed class ConfigureWebHostBuilder
    {
        internal List<Action<KestrelServerOptions>> KestrelConfigurations { get; } = new();
    }

    sealed class ApplicationLifetime : IHostApplicationLifetime
    {
        readonly CancellationTokenSource started = new(), stopping = new(), stopped = new();

        public CancellationToken ApplicationStarted => started.Token;

        public CancellationToken ApplicationStopping => stopping.Token;

        public CancellationToken ApplicationStopped => stopped.Token;

        public void StopApplication()
        {
            if (!stopping.IsCancellationRequested)
                stopping.Cancel();
        }

        internal void NotifyStarted() => started.Cancel();

        internal void NotifyStopped() => stopped.Cancel();
    }
}

namespace Microsoft.AspNetCore.Hosting
{
    using Microsoft.AspNetCore.Builder;

    public static class WebHostBuilderKestrelExtensions
    {
        public static ConfigureWebHostBuilder ConfigureKestrel(this ConfigureWebHostBuilder hostBuilder, Action<KestrelServerOptions> options)
        {
            hostBuilder.KestrelConfigurations.Add(options);
            return hostBuilder;
        }
    }
}

namespace Microsoft.AspNetCore.Server.Kestrel.Core
{
    public enum HttpProtocols
    {
        None = 0,
        Http1 = 1,
        Http2 = 2,
        Http1AndHttp2 = 3,
    }

    public sealed class KestrelServerOptions
    {
        internal List<IPEndPoint> EndPoints { get; } = new();

        public void Listen(IPEndPoint endPoint, Action<ListenOptions> configure)
        {
            // The ListenOptions made here is dropped once configure returns, so a Protocols value
            // set on it has no effect in this stub. Kestrel, by contrast, serves the endpoint with
            // the protocols chosen there.
            configure?.Invoke(new ListenOptions(endPoint));
            EndPoints.Add(endPoint);
        }
    }

    public sealed class ListenOptions
    {
        internal ListenOptions(IPEndPoint endPoint) => IPEndPoint = endPoint;

        public IPEndPoint IPEndPoint { get; }

        public HttpProtocols Protocols { get; set; } = HttpProtocols.Http1AndHttp2;
    }
}
