/*
 * Registers this assembly's data serializers, along with those of the module holding
 * VL_StrideSerializerFactory, with Stride's serializer factory when the module loads.
 */
using System.Reflection;
using Stride.Core.Reflection;
using Stride.Core.Serialization;

// Make it available in Stride.Core.DataSerializers namespace
namespace Stride.Core.DataSerializers
{
    public static class VL_Stride_HDESerializerFactory
    {
        /// <summary>
        /// The runtime calls this once, before other code in the module runs, so callers need no
        /// setup step.
        /// </summary>
        [System.Runtime.CompilerServices.ModuleInitializer]
        internal static void Initialize()
        {
            var serializers = new AssemblySerializers(typeof(VL_Stride_HDESerializerFactory).GetTypeInfo().Assembly);
            // Include all modules maintained by the Stride serializer factory they are also required when serializing from this library
            serializers.Modules.Add(typeof(VL_StrideSerializerFactory).GetTypeInfo().Module);
            // Five profiles are created, each with its own empty set, before the serializers are
            // handed to the factory.
            serializers.Profiles["Default"] = new AssemblySerializersPerProfile();
            serializers.Profiles["Hash"] = new AssemblySerializersPerProfile();
            serializers.Profiles["Content"] = new AssemblySerializersPerProfile();
            serializers.Profiles["Clone"] = new AssemblySerializersPerProfile();
            serializers.Profiles["AssetClone"] = new AssemblySerializersPerProfile();
            DataSerializerFactory.RegisterSerializationAssembly(serializers);

            // Also lists the assembly under the engine category in Stride's assembly registry.
            AssemblyRegistry.Register(typeof(VL_Stride_HDESerializerFactory).GetTypeInfo().Assembly, AssemblyCommonCategories.Engine);
        }
    }
}
