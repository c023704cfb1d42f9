/*
 * Enumerates six built-in numeric kinds, from Boolean to 64-bit float.
 */
using System;

namespace VL.Lang.Symbols
{
    public enum BuiltinNumericType
    {
        Boolean,
        Byte,
        Int32,
        Int64,
        Float32,
        Float64
    }
}
