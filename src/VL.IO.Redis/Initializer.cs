using VL.Core;
using VL.Core.CompilerServices;

[assembly: AssemblyInitializer(typeof(_VL_.IO.Redis.Initializer))]

namespace _VL_.IO.Redis
{
    /// <summary>
    /// The initializer of the C# half of the Redis library (020 depends on it): registers the client
    /// and its binding models with the factory.
    /// </summary>
    public sealed class Initializer : AssemblyInitializer<Initializer>
    {
        protected override void RegisterServices(IVLFactory factory)
        {
            factory.RegisterType(typeof(global::VL.IO.Redis.RedisClient), "RedisClient", "IO.Redis", null);
            factory.RegisterType(typeof(global::VL.IO.Redis.BindingModel), "BindingModel", "IO.Redis", null);
            base.RegisterServices(factory);
        }
    }
}
