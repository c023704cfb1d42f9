[assembly: global::VL.Core.CompilerServices.AssemblyInitializer(typeof(global::VL.Audio.Initialization))]

namespace VL.Audio
{
    /// <summary>
    /// Initializer of the VL.Audio library; the patched half of the library (_VL_Audio_) depends
    /// on it.
    /// </summary>
    public sealed class Initialization : VL.Core.CompilerServices.AssemblyInitializer<Initialization>
    {
    }
}
