/*
 * Primitive value that exposes its object value and supports IFormattable formatting.
 */
using System;

namespace VL.Lang.Symbols
{
    public interface IPrimitiveValue : IValue, IFormattable
    {
        object Value { get; }
    }
}
