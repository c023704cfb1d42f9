using VL.Core.CompilerServices;

[assembly: AssemblyInitializer(typeof(VL.Lib.VL_Core_Initializer))]

namespace VL.Lib
{
    /// <summary>
    /// The initializer of VL.Core; the libraries built on VL.Core run it first (as a dependency or
    /// through Init).
    /// </summary>
    public sealed class VL_Core_Initializer : AssemblyInitializer<VL_Core_Initializer>
    {
    }
}
