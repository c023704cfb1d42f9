using VL.Core.CompilerServices;

[assembly: AssemblyInitializer(typeof(_VL_CoreLib_.LMFQrbYrtQvO4pn4vSywS3Initializer))]
// The library's nodes: its public types as they are (the package VL.CoreLib forwards the assembly to the documents that depend on it).
[assembly: VL.Core.Import.ImportAsIs]

namespace _VL_CoreLib_
{
    /// <summary>
    /// The initializer of the CoreLib assembly; the libraries and apps built on CoreLib run it
    /// first (as a dependency or through Init).
    /// </summary>
    public sealed class LMFQrbYrtQvO4pn4vSywS3Initializer : AssemblyInitializer<LMFQrbYrtQvO4pn4vSywS3Initializer>
    {
    }
}
