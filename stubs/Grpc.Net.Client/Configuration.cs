// Stand-in for Grpc.Net.Client.Configuration (not served for net48): the service config with the retry policy the
// boygroup client sets (read by GrpcChannel.ConnectAsync).
using System;
using System.Collections.Generic;
using Grpc.Core;

namespace Grpc.Net.Client.Configuration;

public sealed class ServiceConfig
{
    public IList<MethodConfig> MethodConfigs { get; } = new List<MethodConfig>();
}

public sealed class MethodConfig
{
    public IList<MethodName> Names { get; } = new List<MethodName>();

    public RetryPolicy RetryPolicy { get; set; }
}

public sealed class MethodName
{
    /// <summary>Matches every method of every service.</summary>
    public static readonly MethodName Default = new MethodName();

    public string Service { get; set; }

    public string Method { get; set; }
}

public sealed class RetryPolicy
{
    public int? MaxAttempts { get; set; }

    public TimeSpan? InitialBackoff { get; set; }

    public TimeSpan? MaxBackoff { get; set; }

    public double? BackoffMultiplier { get; set; }

    public IList<StatusCode> RetryableStatusCodes { get; } = new List<StatusCode>();
}
