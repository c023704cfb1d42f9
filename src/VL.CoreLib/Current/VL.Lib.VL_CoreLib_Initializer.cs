using VL.Core.CompilerServices;

namespace VL.Lib
{
    /// <summary>
    /// The initializer of CoreLib's hand-written half (VL.Lib.*), which the Redis library names as a
    /// dependency; it lives in the CoreLib assembly beside the generated CoreLib's initializer.
    /// </summary>
    public sealed class VL_CoreLib_Initializer : AssemblyInitializer<VL_CoreLib_Initializer>
    {
    }
}
