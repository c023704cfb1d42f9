using System;

namespace Microsoft.CodeAnalysis
{
    /// <summary>
    /// The attribute instructs compiler to embed source code for a declaring
    /// type into the compiled binary.
    /// We should never embed attributes from Microsoft.CodeAnalysis.
    /// 
    /// Somehow the global project reference mechanism in the export fails for this attribute (when a VL doc contains microsoft code analysis imports)
    /// so we'll just embed those attributes back in already here.
    /// </summary>
    internal sealed class EmbeddedAttribute : Attribute
    {
    }
}
