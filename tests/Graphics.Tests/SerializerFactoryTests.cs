/*
 * Runs the module constructor of each VL.Stride library assembly, which registers it with Stride's
 * DataSerializerFactory and AssemblyRegistry. Each test then checks the modules, profiles and
 * serializers recorded for that assembly.
 */
using System.Linq;
using System.Reflection;
using Stride.Core.DataSerializers;
using Stride.Core.Reflection;
using Stride.Core.Serialization;
using Xunit;

namespace Graphics.Tests
{
    /// <summary>Serializer factories of the VL.Stride libraries (014, 045, 032) register on module load.</summary>
    public class SerializerFactoryTests
    {
        [Fact]
        public void DefaultAssetsRegistersItsAssemblyWithEngineModulesAndEmptyProfiles()
        {
            var assembly = typeof(VL_Stride_DefaultAssetsSerializerFactory).Assembly;
            // The runtime runs a module constructor at most once, so calling it when the assembly
            // has already registered adds nothing.
            System.Runtime.CompilerServices.RuntimeHelpers.RunModuleConstructor(assembly.ManifestModule.ModuleHandle);

            // Single demands exactly one registration entry for the assembly.
            var registered = DataSerializerFactory.RegisteredAssemblies.Single(a => a.Assembly == assembly);
            Assert.Contains(typeof(Stride_EngineSerializerFactory).Module, registered.Modules);
            // The profile names are sorted before comparing, so their order in the registration
            // does not matter.
            Assert.Equal(new[] { "Clone", "Content", "Default", "Hash" }, registered.Profiles.Keys.OrderBy(k => k));
            Assert.All(registered.Profiles.Values, p => Assert.Empty(p));
            Assert.Contains(assembly, AssemblyRegistry.Find(AssemblyCommonCategories.Engine));
        }
    
        [Fact]
        public void TextureFXRegistersAnEnumSerializerForEveryEnumItDeclares()
        {
            var assembly = typeof(VL_Stride_TextureFXSerializerFactory).Assembly;
            System.Runtime.CompilerServices.RuntimeHelpers.RunModuleConstructor(assembly.ManifestModule.ModuleHandle);

            var declared = typeof(VL_Stride_TextureFXSerializerFactory).GetCustomAttributes<DataSerializerGlobalAttribute>().ToList();
            // Each of the 15 DataSerializerGlobal attributes on the factory type names a data type
            // and its serializer.
            Assert.Equal(15, declared.Count);
            foreach (var attribute in declared)
            {
                // The entry is nullable, and NotNull checks that the data type is known in the
                // Default profile.
                var entry = DataSerializerFactory.GetSerializer("Default", attribute.DataType);
                Assert.NotNull(entry);
                Assert.Equal(attribute.SerializerType, entry.Value.SerializerType);
            }
            // BlurPasses is one such enum and gets Stride's generic EnumSerializer.
            Assert.Equal(typeof(Stride.Core.Serialization.Serializers.EnumSerializer<VL.Stride.TextureFX.BlurPasses>), DataSerializerFactory.GetSerializer("Default", typeof(VL.Stride.TextureFX.BlurPasses)).Value.SerializerType);

            var registered = DataSerializerFactory.RegisteredAssemblies.Single(a => a.Assembly == assembly);
            Assert.Contains(typeof(VL_StrideSerializerFactory).Module, registered.Modules);
            // Indexing the profiles also requires each of the four names to exist.
            Assert.All(new[] { "Hash", "Content", "Clone", "AssetClone" }, p => Assert.Empty(registered.Profiles[p]));
            Assert.Contains(assembly, AssemblyRegistry.Find("engine"));
        }

        [Fact]
        public void HDERegistersWithTheVLStrideModule()
        {
            var assembly = typeof(VL_Stride_HDESerializerFactory).Assembly;
            System.Runtime.CompilerServices.RuntimeHelpers.RunModuleConstructor(assembly.ManifestModule.ModuleHandle);

            var registered = DataSerializerFactory.RegisteredAssemblies.Single(a => a.Assembly == assembly);
            // Equal here requires the VL.Stride module to be the only one.
            Assert.Equal(new[] { typeof(VL_StrideSerializerFactory).Module }, registered.Modules);
            Assert.Equal(5, registered.Profiles.Count);
            Assert.Contains(assembly, AssemblyRegistry.Find(AssemblyCommonCategories.Engine));
        }
}
}
