using System;

namespace VL.Core
{
    /// <summary>
    /// How a symbol shows in the node browser. Flags: a symbol may carry several.
    /// </summary>
    [Flags]
    public enum SymbolSmell
    {
        Default = 0,
        Obsolete = 1,
        Experimental = 2,
        Advanced = 4,
        Hidden = 8,
        Internal = 16,
        HiddenOrInternal = Hidden | Internal,
        External = 256,
        Adaptive = 512,
        Recursive = 1024,
    }
}
