// Stand-in for the serializer factories generated into the Stride engine assemblies
// (Stride.Engine, Stride.Video, BulletSharp, Stride.Physics, Stride.Navigation, Stride.Particles,
// Stride.UI): named by VL.Stride factories to list those modules beside their own.
namespace Stride.Core.DataSerializers
{
    public static class Stride_EngineSerializerFactory { }
    public static class Stride_VideoSerializerFactory { }
    public static class BulletSharp_NetStandardSerializerFactory { }
    public static class Stride_PhysicsSerializerFactory { }
    public static class Stride_NavigationSerializerFactory { }
    public static class Stride_ParticlesSerializerFactory { }
    public static class Stride_UISerializerFactory { }
}
