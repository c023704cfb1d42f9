/*
 * Registers this assembly's serialization setup with Stride as soon as its module loads.
 * Initialize builds an AssemblySerializers for the assembly and links it to the modules that hold
 * several engine, video, physics, navigation, particles and UI serializer factories. It also adds
 * four empty profiles, hands the result to DataSerializerFactory, and finally registers the
 * assembly under the engine category.
 */
using System.Reflection;
using Stride.Core.DataSerializers;
using Stride.Core.Reflection;
using Stride.Core.Serialization;

namespace Stride.Core.DataSerializers
{
    public static class VL_Stride_DefaultAssetsSerializerFactory
    {
        /// <summary>
        /// The runtime runs this once before other code in the module, so nothing calls it
        /// explicitly.
        /// </summary>
        [System.Runtime.CompilerServices.ModuleInitializer]
        internal static void Initialize()
        {
            // Data serialization
            var assemblySerializers = new AssemblySerializers(typeof(VL_Stride_DefaultAssetsSerializerFactory).GetTypeInfo().Assembly);
            {
                // Each entry is the module that contains the named factory type.
                assemblySerializers.Modules.Add(typeof(Stride_EngineSerializerFactory).GetTypeInfo().Module);
                assemblySerializers.Modules.Add(typeof(Stride_VideoSerializerFactory).GetTypeInfo().Module);
                assemblySerializers.Modules.Add(typeof(BulletSharp_NetStandardSerializerFactory).GetTypeInfo().Module);
                assemblySerializers.Modules.Add(typeof(Stride_PhysicsSerializerFactory).GetTypeInfo().Module);
                assemblySerializers.Modules.Add(typeof(Stride_NavigationSerializerFactory).GetTypeInfo().Module);
                assemblySerializers.Modules.Add(typeof(Stride_ParticlesSerializerFactory).GetTypeInfo().Module);
                assemblySerializers.Modules.Add(typeof(Stride_UISerializerFactory).GetTypeInfo().Module);
                

                // Profiles are keyed by name and start empty.
                assemblySerializers.Profiles["Default"] = new AssemblySerializersPerProfile();
                assemblySerializers.Profiles["Hash"] = new AssemblySerializersPerProfile();
                assemblySerializers.Profiles["Content"] = new AssemblySerializersPerProfile();
                assemblySerializers.Profiles["Clone"] = new AssemblySerializersPerProfile();
            }
            // Registration happens only after the modules and profiles are filled in.
            DataSerializerFactory.RegisterSerializationAssembly(assemblySerializers);

            AssemblyRegistry.Register(typeof(VL_Stride_DefaultAssetsSerializerFactory).GetTypeInfo().Assembly, AssemblyCommonCategories.Engine);
        }
    }
}
