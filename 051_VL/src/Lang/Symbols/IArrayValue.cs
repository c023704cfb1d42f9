/*
 * Array value exposing its element values and their count.
 */
using System.Collections.Generic;

namespace VL.Lang.Symbols
{
    public interface IArrayValue : IValue
    {
        IEnumerable<IValue> Values { get; }
        int Count { get; }
    }
}
