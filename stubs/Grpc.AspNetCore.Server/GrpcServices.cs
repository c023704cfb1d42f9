// Stand-in for Grpc.AspNetCore.Server's AddGrpc (ASP.NET Core 8 gRPC hosting is not served for net48): registers the
// gRPC service options; the stand-in transport (stubs/MagicOnion) does not limit message sizes.
using System;
using Grpc.AspNetCore.Server;

namespace Grpc.AspNetCore.Server
{
    public sealed class GrpcServiceOptions
    {
        public int? MaxSendMessageSize { get; set; }

        public int? MaxReceiveMessageSize { get; set; }
    }
}

namespace Microsoft.Extensions.DependencyInjection
{
    public static class GrpcServicesExtensions
    {
        public static IServiceCollection AddGrpc(this IServiceCollection services, Action<GrpcServiceOptions> configureOptions)
        {
            var options = new GrpcServiceOptions();
            configureOptions?.Invoke(options);
            return services.AddSingleton(options);
        }
    }
}
