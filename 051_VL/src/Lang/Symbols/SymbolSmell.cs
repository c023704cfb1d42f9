/*
 * Marks symbols with distinct bit values, so flags can be combined; for example, HiddenOrInternal
 * is 8 | 16 = 24.
 */
namespace VL.Lang.Symbols;

public enum SymbolSmell
{
    Default = 0,
    Obsolete = 1,
    Experimental = 2,
    Advanced = 4,
    Hidden = 8,
    Internal = 16,

    HiddenOrInternal = 8 | 16,

    External = 256,
    Adaptive = 512,
}
