// Stand-in for Grpc.Net.Client's GrpcChannel (the package needs .NET Core's HTTP/2 client; not served for net48).
// The channel names the server (host and port of the address); each call of the MagicOnion stand-in opens a TCP
// connection to it, retrying while the server is unavailable as the channel's default RetryPolicy says.
using System;
using System.Linq;
using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;
using Grpc.Core;
using Grpc.Net.Client.Configuration;

namespace Grpc.Net.Client;

public sealed class GrpcChannel : IDisposable
{
    GrpcChannel(Uri address, GrpcChannelOptions options)
    {
        Address = address;
        Options = options;
    }

    public Uri Address { get; }

    public GrpcChannelOptions Options { get; }

    public static GrpcChannel ForAddress(Uri address, GrpcChannelOptions channelOptions) => new GrpcChannel(address, channelOptions ?? new GrpcChannelOptions());

    public static GrpcChannel ForAddress(string address, GrpcChannelOptions channelOptions = null) => ForAddress(new Uri(address), channelOptions);

    public void Dispose()
    {
    }

    /// <summary>
    /// Connects to the server. A refused connection is status Unavailable: retried with exponential backoff when the
    /// default method config's retry policy lists Unavailable (at most MaxAttempts and the channel's MaxRetryAttempts
    /// tries), else thrown as RpcException.
    /// </summary>
    internal async Task<TcpClient> ConnectAsync(CancellationToken cancellationToken)
    {
        var policy = Options.ServiceConfig?.MethodConfigs
            .FirstOrDefault(m => m.Names.Any(n => n.Service == null && n.Method == null))?.RetryPolicy;
        var retry = policy != null && policy.RetryableStatusCodes.Contains(StatusCode.Unavailable);
        var maxAttempts = retry ? Math.Min(policy.MaxAttempts ?? 1, Options.MaxRetryAttempts ?? 5) : 1;
        var backoff = policy?.InitialBackoff ?? TimeSpan.Zero;
        var maxBackoff = policy?.MaxBackoff ?? TimeSpan.Zero;
        if (Options.MaxReconnectBackoff is { } r && r < maxBackoff)
            maxBackoff = r;

        for (var attempt = 1; ; attempt++)
        {
            cancellationToken.ThrowIfCancellationRequested();
            var client = new TcpClient(Address.HostNameType == UriHostNameType.IPv6 ? AddressFamily.InterNetworkV6 : AddressFamily.InterNetwork) { NoDelay = true };
            try
            {
                await client.ConnectAsync(Address.Host, Address.Port).ConfigureAwait(false);
                return client;
            }
            catch (SocketException e)
            {
                client.Dispose();
                if (attempt >= maxAttempts)
                    throw new RpcException(new Status(StatusCode.Unavailable, $"Error connecting to {Address}: {e.Message}", e));
            }

            await Task.Delay(backoff, cancellationToken).ConfigureAwait(false);
            backoff = TimeSpan.FromTicks(Math.Min((long)(backoff.Ticks * (policy.BackoffMultiplier ?? 1)), maxBackoff.Ticks));
        }
    }
}
