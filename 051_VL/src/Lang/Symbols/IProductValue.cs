/*
 * Product value that exposes the values of its fields in sequence.
 */
using System.Collections.Generic;

namespace VL.Lang.Symbols
{
    public interface IProductValue : IValue
    {
        IEnumerable<IValue> Fields { get; }
    }
}
