// Stand-in for Grpc.Net.Client's GrpcChannelOptions (not served for net48): the options the boygroup client sets.
// MaxRetryAttempts, MaxReconnectBackoff and ServiceConfig drive the connection retries of GrpcChannel; message sizes
// are not limited by the stand-in transport.
using System;
using Grpc.Net.Client.Configuration;
using Microsoft.Extensions.Logging;

namespace Grpc.Net.Client;

public sealed class GrpcChannelOptions
{
    public bool DisposeHttpClient { get; set; }

    public ILoggerFactory LoggerFactory { get; set; }

    public int? MaxRetryAttempts { get; set; } = 5;

    public TimeSpan? MaxReconnectBackoff { get; set; }

    public ServiceConfig ServiceConfig { get; set; }

    public int? MaxReceiveMessageSize { get; set; }

    public int? MaxSendMessageSize { get; set; }
}
