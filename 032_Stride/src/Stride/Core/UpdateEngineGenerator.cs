/*
 * Registers serializers for the fifteen enumerations of VL.Stride.TextureFX with Stride's
 * serialization system as soon as the module loads, and declares those enumerations. Initialize
 * builds one AssemblySerializers for this assembly and fills its "Default" profile with one entry
 * per enum. Each entry pairs an ObjectId and the enum type with an EnumSerializer for that type.
 * It then adds four empty profiles, hands everything to DataSerializerFactory and registers the
 * assembly in AssemblyRegistry. The DataSerializerGlobal attributes on the factory class name the
 * same fifteen type and serializer pairs, so a new enum needs an attribute and a profile entry
 * kept in step.
 */
using System;
using System.Reflection;
using System.Runtime.InteropServices;
using Stride.Core;
using Stride.Core.Reflection;
using Stride.Core.Serialization;
using Stride.Core.Serialization.Serializers;

namespace Stride.Core
{
    /// <summary>
    /// A marker attribute with no members, so it carries no data and only its presence on a target
    /// can mean anything; the TextureFX namespace refers to it through a using alias of the same
    /// name.
    /// </summary>
    [System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Auto, CharSet = System.Runtime.InteropServices.CharSet.Auto)]
    public class AssemblyProcessedAttribute : System.Attribute
    {
    }
}
namespace Stride.Core.DataSerializers
{
    // Each DataSerializerGlobal attribute below binds one TextureFX enum to EnumSerializer of that
    // same enum in the "Default" profile with generic mode None; the fifteen attributes match,
    // type for type, the fifteen entries that Initialize puts into the Default profile.
    [System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Auto, CharSet = System.Runtime.InteropServices.CharSet.Auto)]
    [Stride.Core.Serialization.DataSerializerGlobalAttribute(typeof(Stride.Core.Serialization.Serializers.EnumSerializer<global::VL.Stride.TextureFX.BumpType>), typeof(global::VL.Stride.TextureFX.BumpType), Stride.Core.Serialization.DataSerializerGenericMode.None, false, false, Profile = "Default")]
    [Stride.Core.Serialization.DataSerializerGlobalAttribute(typeof(Stride.Core.Serialization.Serializers.EnumSerializer<global::VL.Stride.TextureFX.ChannelKeyingType>), typeof(global::VL.Stride.TextureFX.ChannelKeyingType), Stride.Core.Serialization.DataSerializerGenericMode.None, false, false, Profile = "Default")]
    [Stride.Core.Serialization.DataSerializerGlobalAttribute(typeof(Stride.Core.Serialization.Serializers.EnumSerializer<global::VL.Stride.TextureFX.ConvertColorType>), typeof(global::VL.Stride.TextureFX.ConvertColorType), Stride.Core.Serialization.DataSerializerGenericMode.None, false, false, Profile = "Default")]
    [Stride.Core.Serialization.DataSerializerGlobalAttribute(typeof(Stride.Core.Serialization.Serializers.EnumSerializer<global::VL.Stride.TextureFX.MapColorType>), typeof(global::VL.Stride.TextureFX.MapColorType), Stride.Core.Serialization.DataSerializerGenericMode.None, false, false, Profile = "Default")]
    [Stride.Core.Serialization.DataSerializerGlobalAttribute(typeof(Stride.Core.Serialization.Serializers.EnumSerializer<global::VL.Stride.TextureFX.GlowType>), typeof(global::VL.Stride.TextureFX.GlowType), Stride.Core.Serialization.DataSerializerGenericMode.None, false, false, Profile = "Default")]
    [Stride.Core.Serialization.DataSerializerGlobalAttribute(typeof(Stride.Core.Serialization.Serializers.EnumSerializer<global::VL.Stride.TextureFX.HaloType>), typeof(global::VL.Stride.TextureFX.HaloType), Stride.Core.Serialization.DataSerializerGenericMode.None, false, false, Profile = "Default")]
    [Stride.Core.Serialization.DataSerializerGlobalAttribute(typeof(Stride.Core.Serialization.Serializers.EnumSerializer<global::VL.Stride.TextureFX.LevelsClampType>), typeof(global::VL.Stride.TextureFX.LevelsClampType), Stride.Core.Serialization.DataSerializerGenericMode.None, false, false, Profile = "Default")]
    [Stride.Core.Serialization.DataSerializerGlobalAttribute(typeof(Stride.Core.Serialization.Serializers.EnumSerializer<global::VL.Stride.TextureFX.LomographType>), typeof(global::VL.Stride.TextureFX.LomographType), Stride.Core.Serialization.DataSerializerGenericMode.None, false, false, Profile = "Default")]
    [Stride.Core.Serialization.DataSerializerGlobalAttribute(typeof(Stride.Core.Serialization.Serializers.EnumSerializer<global::VL.Stride.TextureFX.NoiseType>), typeof(global::VL.Stride.TextureFX.NoiseType), Stride.Core.Serialization.DataSerializerGenericMode.None, false, false, Profile = "Default")]
    [Stride.Core.Serialization.DataSerializerGlobalAttribute(typeof(Stride.Core.Serialization.Serializers.EnumSerializer<global::VL.Stride.TextureFX.PaletteType>), typeof(global::VL.Stride.TextureFX.PaletteType), Stride.Core.Serialization.DataSerializerGenericMode.None, false, false, Profile = "Default")]
    [Stride.Core.Serialization.DataSerializerGlobalAttribute(typeof(Stride.Core.Serialization.Serializers.EnumSerializer<global::VL.Stride.TextureFX.CoordinatesType>), typeof(global::VL.Stride.TextureFX.CoordinatesType), Stride.Core.Serialization.DataSerializerGenericMode.None, false, false, Profile = "Default")]
    [Stride.Core.Serialization.DataSerializerGlobalAttribute(typeof(Stride.Core.Serialization.Serializers.EnumSerializer<global::VL.Stride.TextureFX.TunnelType>), typeof(global::VL.Stride.TextureFX.TunnelType), Stride.Core.Serialization.DataSerializerGenericMode.None, false, false, Profile = "Default")]
    [Stride.Core.Serialization.DataSerializerGlobalAttribute(typeof(Stride.Core.Serialization.Serializers.EnumSerializer<global::VL.Stride.TextureFX.RoundingType>), typeof(global::VL.Stride.TextureFX.RoundingType), Stride.Core.Serialization.DataSerializerGenericMode.None, false, false, Profile = "Default")]
    [Stride.Core.Serialization.DataSerializerGlobalAttribute(typeof(Stride.Core.Serialization.Serializers.EnumSerializer<global::VL.Stride.TextureFX.BlurPasses>), typeof(global::VL.Stride.TextureFX.BlurPasses), Stride.Core.Serialization.DataSerializerGenericMode.None, false, false, Profile = "Default")]
    [Stride.Core.Serialization.DataSerializerGlobalAttribute(typeof(Stride.Core.Serialization.Serializers.EnumSerializer<global::VL.Stride.TextureFX.MorphologyType>), typeof(global::VL.Stride.TextureFX.MorphologyType), Stride.Core.Serialization.DataSerializerGenericMode.None, false, false, Profile = "Default")]
    public static class VL_Stride_TextureFXSerializerFactory
    {
        // Carries both Stride's ModuleInitializer and the runtime's ModuleInitializer attribute;
        // the runtime one makes the CLR run this method once when the module loads, before any of
        // its types are used, so the serializers are registered before any of these enums can be
        // serialized.
        [Stride.Core.ModuleInitializer]
        [System.Runtime.CompilerServices.ModuleInitializer]
        internal static void Initialize()
        {
            // The collection initializer adds one module to Modules, the module that holds the
            // type VL_StrideSerializerFactory, next to this assembly, which is passed to the
            // constructor.
            var assemblySerializers = new Stride.Core.Serialization.AssemblySerializers(typeof(VL_Stride_TextureFXSerializerFactory).GetTypeInfo().Assembly)
            {
                Modules =
                {
                    typeof(VL_StrideSerializerFactory).GetTypeInfo().Module
                }
            };
            // Entry order here follows the attribute list, not the order in which the enums are
            // declared; each entry maps an ObjectId and an enum type to its serializer, and a type
            // left out here has no serializer in this profile.
            assemblySerializers.Profiles["Default"] = new Stride.Core.Serialization.AssemblySerializersPerProfile()
            {
                new Stride.Core.Serialization.AssemblySerializerEntry(new Stride.Core.Storage.ObjectId(2522377093, 468994344, 3448503465, 2171688019), typeof(global::VL.Stride.TextureFX.BumpType), typeof(Stride.Core.Serialization.Serializers.EnumSerializer<global::VL.Stride.TextureFX.BumpType>)),
                new Stride.Core.Serialization.AssemblySerializerEntry(new Stride.Core.Storage.ObjectId(1923261683, 1370945564, 3495725710, 394441171), typeof(global::VL.Stride.TextureFX.ChannelKeyingType), typeof(Stride.Core.Serialization.Serializers.EnumSerializer<global::VL.Stride.TextureFX.ChannelKeyingType>)),
                new Stride.Core.Serialization.AssemblySerializerEntry(new Stride.Core.Storage.ObjectId(1101662142, 1594226605, 1916079699, 2038195557), typeof(global::VL.Stride.TextureFX.ConvertColorType), typeof(Stride.Core.Serialization.Serializers.EnumSerializer<global::VL.Stride.TextureFX.ConvertColorType>)),
                new Stride.Core.Serialization.AssemblySerializerEntry(new Stride.Core.Storage.ObjectId(3101633803, 3168992960, 2609502283, 1636284304), typeof(global::VL.Stride.TextureFX.MapColorType), typeof(Stride.Core.Serialization.Serializers.EnumSerializer<global::VL.Stride.TextureFX.MapColorType>)),
                new Stride.Core.Serialization.AssemblySerializerEntry(new Stride.Core.Storage.ObjectId(2403098308, 3871408485, 378999324, 2831726854), typeof(global::VL.Stride.TextureFX.GlowType), typeof(Stride.Core.Serialization.Serializers.EnumSerializer<global::VL.Stride.TextureFX.GlowType>)),
                new Stride.Core.Serialization.AssemblySerializerEntry(new Stride.Core.Storage.ObjectId(128353922, 844743513, 1083253442, 1363424582), typeof(global::VL.Stride.TextureFX.HaloType), typeof(Stride.Core.Serialization.Serializers.EnumSerializer<global::VL.Stride.TextureFX.HaloType>)),
                new Stride.Core.Serialization.AssemblySerializerEntry(new Stride.Core.Storage.ObjectId(160131656, 3690988905, 2698766155, 3835569337), typeof(global::VL.Stride.TextureFX.LevelsClampType), typeof(Stride.Core.Serialization.Serializers.EnumSerializer<global::VL.Stride.TextureFX.LevelsClampType>)),
                new Stride.Core.Serialization.AssemblySerializerEntry(new Stride.Core.Storage.ObjectId(3369328220, 270680769, 3247237756, 1107611639), typeof(global::VL.Stride.TextureFX.LomographType), typeof(Stride.Core.Serialization.Serializers.EnumSerializer<global::VL.Stride.TextureFX.LomographType>)),
                new Stride.Core.Serialization.AssemblySerializerEntry(new Stride.Core.Storage.ObjectId(1849734237, 2284016009, 1197272960, 3824030408), typeof(global::VL.Stride.TextureFX.NoiseType), typeof(Stride.Core.Serialization.Serializers.EnumSerializer<global::VL.Stride.TextureFX.NoiseType>)),
                new Stride.Core.Serialization.AssemblySerializerEntry(new Stride.Core.Storage.ObjectId(2742498129, 728499472, 2752432819, 873290327), typeof(global::VL.Stride.TextureFX.PaletteType), typeof(Stride.Core.Serialization.Serializers.EnumSerializer<global::VL.Stride.TextureFX.PaletteType>)),
                new Stride.Core.Serialization.AssemblySerializerEntry(new Stride.Core.Storage.ObjectId(1718224507, 763765245, 2934969249, 2241235225), typeof(global::VL.Stride.TextureFX.CoordinatesType), typeof(Stride.Core.Serialization.Serializers.EnumSerializer<global::VL.Stride.TextureFX.CoordinatesType>)),
                new Stride.Core.Serialization.AssemblySerializerEntry(new Stride.Core.Storage.ObjectId(807298813, 145033054, 1152124817, 4100858507), typeof(global::VL.Stride.TextureFX.TunnelType), typeof(Stride.Core.Serialization.Serializers.EnumSerializer<global::VL.Stride.TextureFX.TunnelType>)),
                new Stride.Core.Serialization.AssemblySerializerEntry(new Stride.Core.Storage.ObjectId(685315405, 2609435708, 3653200857, 2791537352), typeof(global::VL.Stride.TextureFX.RoundingType), typeof(Stride.Core.Serialization.Serializers.EnumSerializer<global::VL.Stride.TextureFX.RoundingType>)),
                new Stride.Core.Serialization.AssemblySerializerEntry(new Stride.Core.Storage.ObjectId(942446728, 2036102650, 274850809, 970947417), typeof(global::VL.Stride.TextureFX.BlurPasses), typeof(Stride.Core.Serialization.Serializers.EnumSerializer<global::VL.Stride.TextureFX.BlurPasses>)),
                new Stride.Core.Serialization.AssemblySerializerEntry(new Stride.Core.Storage.ObjectId(799380652, 700401470, 4048101149, 1561710387), typeof(global::VL.Stride.TextureFX.MorphologyType), typeof(Stride.Core.Serialization.Serializers.EnumSerializer<global::VL.Stride.TextureFX.MorphologyType>))
            };
            // Hash, Content, Clone and AssetClone get empty profiles, so this assembly adds no
            // serializers to those profiles; only Default holds entries.
            assemblySerializers.Profiles["Hash"] = new Stride.Core.Serialization.AssemblySerializersPerProfile();
            assemblySerializers.Profiles["Content"] = new Stride.Core.Serialization.AssemblySerializersPerProfile();
            assemblySerializers.Profiles["Clone"] = new Stride.Core.Serialization.AssemblySerializersPerProfile();
            assemblySerializers.Profiles["AssetClone"] = new Stride.Core.Serialization.AssemblySerializersPerProfile();
            // Registration happens only after all five profiles are filled, so the factory
            // receives the complete set at once; entries added to assemblySerializers after this
            // call are not part of that registration.
            Stride.Core.Serialization.DataSerializerFactory.RegisterSerializationAssembly(assemblySerializers);
            {
                // Registers the assembly under the single category "engine"; the surrounding
                // braces only open a nested scope and change nothing at run time.
                Stride.Core.Reflection.AssemblyRegistry.Register(typeof(VL_Stride_TextureFXSerializerFactory).GetTypeInfo().Assembly, new string[] {
                    "engine"});
            }
        }
    }
}
namespace VL.Stride.TextureFX
{
    /// <summary>
    /// Members take the implicit values 0, 1 and 2 in order, so OnePass is 0 and ThreePasses is 2;
    /// inserting a member before an existing one changes that member's numeric value.
    /// </summary>
    public enum BlurPasses
    {
        OnePass, TwoPasses, ThreePasses
    }

    /// <summary>
    /// Directional is 0 and Point is 1.
    /// </summary>
    public enum BumpType
    {
        Directional, Point
    }

    /// <summary>
    /// Six members numbered 0 to 5 from Alpha to Saturation, for example Luma is 4.
    /// </summary>
    public enum ChannelKeyingType
    {
        Alpha,
        Red, 
        Green, 
        Blue, 
        Luma, 
        Saturation
    }

    /// <summary>
    /// Values run 0 to 3 in declaration order, so HSVtoRGB is 0 and RGBtoHSL is 3; the first two
    /// members and the last two members are mirror pairs of each other.
    /// </summary>
    public enum ConvertColorType
    {
        HSVtoRGB,
        HSLtoRGB,
        RGBtoHSV,
        RGBtoHSL
    }

    /// <summary>
    /// Cartesian is 0 and Polar is 1.
    /// </summary>
    public enum CoordinatesType
    {
        Cartesian,
        Polar
    }

    /// <summary>
    /// Pre is 0, Glow is 1 and Mix is 2.
    /// </summary>
    public enum GlowType
    {
        Pre,
        Glow,
        Mix
    }

    /// <summary>
    /// Smooth is 0 and Linear is 1; the trailing comma after Linear is allowed by C# and adds no
    /// member.
    /// </summary>
    public enum HaloType
    {
        Smooth,
        Linear,
    }

    /// <summary>
    /// None is 0, Top is 1, Bottom is 2 and Both is 3; none of these values is set explicitly, so
    /// Both is not a bit combination of Top and Bottom.
    /// </summary>
    public enum LevelsClampType
    {
        None,
        Top,
        Bottom,
        Both
    }

    /// <summary>
    /// Eight members numbered 0 to 7: One through Six take 0 to 5, Gray is 6 and Sepia is 7.
    /// </summary>
    public enum LomographType
    {
        One,
        Two,
        Three,
        Four,
        Five,
        Six,
        Gray,
        Sepia,
    }

    /// <summary>
    /// Ten members numbered 0 to 9, for example HueSaturation is 4 and RGBA is 9; appending keeps
    /// earlier values stable, while inserting shifts every later member.
    /// </summary>
    public enum MapColorType
    {
        Luma,
        Hue,
        Saturation,
        Value,
        HueSaturation,
        HueValue,
        SaturationValue,
        Tone,
        RedBlue,
        RGBA
    }
    /// <summary>
    /// Rectangle is 0, Diamond is 1 and Circle is 2.
    /// </summary>
    public enum MorphologyType
    {
        Rectangle,
        Diamond,
        Circle,
    }

    /// <summary>
    /// Each base kind is followed by a Grad variant, so every base kind has an even value and its
    /// Grad variant the next odd one: Perlin 0 and PerlinGrad 1, up to WorleyFast 6 and
    /// WorleyFastGrad 7.
    /// </summary>
    public enum NoiseType
    {
        Perlin,
        PerlinGrad,
        Value,
        ValueGrad,
        Simplex,
        SimplexGrad,
        WorleyFast,
        WorleyFastGrad,
    }

    /// <summary>
    /// HSL is 0, HSV is 1 and Radial is 2.
    /// </summary>
    public enum PaletteType
    {
        HSL, 
        HSV, 
        Radial
    }

    /// <summary>
    /// Round is 0, Floor is 1 and Ceil is 2.
    /// </summary>
    public enum RoundingType
    {
        Round,
        Floor,
        Ceil
    }

    /// <summary>
    /// Square is 0, Cylinder is 1 and Fly is 2.
    /// </summary>
    public enum TunnelType
    {
        Square, 
        Cylinder, 
        Fly
    }
}

/// <summary>
/// Declared in the global namespace; UpdateMain0 carries only Stride's ModuleInitializer attribute
/// and not the runtime's, and because its body is empty, running it has no effect.
/// </summary>
[System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Auto, CharSet = System.Runtime.InteropServices.CharSet.Auto)]
public class UpdateEngineAutoGenerated
{
    [Stride.Core.ModuleInitializer]
    internal static void UpdateMain0()
    {
    }
}
