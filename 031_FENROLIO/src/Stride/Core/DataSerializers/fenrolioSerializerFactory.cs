/*
 * Registers this assembly with Stride serialization by building an AssemblySerializers set that
 * also covers the modules holding VL.Core.AppHost and Stride's AssemblySerializers, then
 * registering that set with DataSerializerFactory and the assembly under the "engine" category.
 */
using System.Reflection;
using Stride.Core.Reflection;
using Stride.Core.Serialization;

namespace Stride.Core.DataSerializers;

public static class fenrolioSerializerFactory
{
    internal static void Initialize()
    {
        var serializers = new Stride.Core.Serialization.AssemblySerializers(typeof(fenrolioSerializerFactory).GetTypeInfo().Assembly);

        serializers.Modules.Add(typeof(VL.Core.AppHost).GetTypeInfo().Module);
        serializers.Modules.Add(typeof(Stride.Core.Serialization.AssemblySerializers).GetTypeInfo().Module);

        // Assigns a new, separate per-profile set to the Default profile before the serializers
        // are registered.
        serializers.Profiles["Default"] = new AssemblySerializersPerProfile();
        DataSerializerFactory.RegisterSerializationAssembly(serializers);

        // Register assembly to the registry
        AssemblyRegistry.Register(typeof(fenrolioSerializerFactory).GetTypeInfo().Assembly, new[] { "engine" });
    }
}
