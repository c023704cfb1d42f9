using System;

namespace VL.Core
{
    /// <summary>
    /// How a symbol shows in the node browser. Flags: a symbol may carry several.
    /// </summary>
    [Flags]
    public enum SymbolSmell : long
    {
        Default = 0,
        None = Default,
        Unspecified = Default,
        Obsolete = 1,
        Experimental = 2,
        Advanced = 4,
        Hidden = 8,
        Internal = 16,
        HiddenOrInternal = Hidden | Internal,
        External = 256,
        Adaptive = 512,
        Recursive = 1024,
        Shape = 1 << 11,
        Patched = 1 << 12,
        PartialApply = 1 << 13,
        Node = 1 << 14,
        IsUntyped = 1 << 15,
        Constructor = 1 << 16,
        AllowMutate = 1 << 17,
        GenericNodeType = 1 << 18,
        Primary = 1 << 19,
        Highlight = 1 << 20,
        Binder = 1 << 21,
        HighLevel = 1 << 21,
        Pad = 1 << 22,
        Element = 1 << 23,
        CanUpdateInPlaceInImmutableContext = 1 << 24,
        ProcessNode = 1 << 25,
        DontCache = 1 << 26,
        Relaxed = 1 << 27,
        Pure = 1 << 28,
        Initialization = 1 << 29,
        Pin = 1L << 30,
        Subpatch = 1 << 5,
        Class = 1 << 6,
        SideEffectingAny = 1 << 7,
        HasDocumentation = 1L << 32,
        Command = 1L << 33,
        Hub = 1L << 34,
        /// <summary>Other names callers use.</summary>
        LegacyFlag = Obsolete, IsObsolete = Obsolete, ExperimentalFlag = Experimental, AdvancedFlag = Advanced,
        InternalFlag = Internal, AdaptiveFlag = Adaptive, HiddenFlag = Hidden, Foreign = External,
        /// <summary>Generated or app symbols: hidden from the node browser (entry points are found by this).</summary>
        AutomaticallyGenerated = Hidden, Ugly = Hidden,
        AssemblyFlag = 1L << 35,
        IsLocal = 1L << 36,
        IsInvalid = 1L << 37,
        IsPlatformSpecific = 1L << 38,
        /// <summary>Smells the current generation's generated classes carry (002's audio plug-in).</summary>
        IsSingleton = 1L << 39,
        FluidControl = 1L << 40,
        Dynamic = 1L << 41,
        ReflectionOrCodeGen = 1L << 42,
        CreateDefaultIsWorking = 1L << 43,
        ApplicationState = 1L << 44,
        /// <summary>Smells of the OSC editor plug-in's (006) generated classes.</summary>
        Exotic = 1L << 45,
        IncompleteCode = 1L << 46,
        /// <summary>Of the Redis editor plug-in's (004) module view: made per session.</summary>
        Session = 1L << 47,
    }
}
