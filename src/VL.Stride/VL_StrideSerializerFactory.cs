/*
 * Runs once when the module loads, before any of its other code. It registers this assembly's
 * serializers with Stride's serialization factory, together with the engine's module, and then
 * records the assembly in the engine category.
 */
using System.Reflection;
using Stride.Core.Reflection;
using Stride.Core.Serialization;

// Serializer factory of the VL.Stride assembly; the factories of VL.Stride.TextureFX and
// VL.Stride.HDE list its module beside their own.
namespace Stride.Core.DataSerializers
{
    public static class VL_StrideSerializerFactory
    {
        [System.Runtime.CompilerServices.ModuleInitializer]
        internal static void Initialize()
        {
            var serializers = new AssemblySerializers(typeof(VL_StrideSerializerFactory).GetTypeInfo().Assembly);
            serializers.Modules.Add(typeof(Stride_EngineSerializerFactory).GetTypeInfo().Module);
            // Each named profile gets a fresh per-profile set here, and nothing is added to any of
            // them in this method.
            serializers.Profiles["Default"] = new AssemblySerializersPerProfile();
            serializers.Profiles["Hash"] = new AssemblySerializersPerProfile();
            serializers.Profiles["Content"] = new AssemblySerializersPerProfile();
            serializers.Profiles["Clone"] = new AssemblySerializersPerProfile();
            serializers.Profiles["AssetClone"] = new AssemblySerializersPerProfile();
            DataSerializerFactory.RegisterSerializationAssembly(serializers);

            AssemblyRegistry.Register(typeof(VL_StrideSerializerFactory).GetTypeInfo().Assembly, AssemblyCommonCategories.Engine);
        }
    }
}
