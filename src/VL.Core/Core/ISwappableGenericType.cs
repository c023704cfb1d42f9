using System;

namespace VL.Core
{
    /// <summary>
    /// A generic helper object that can rebuild itself as an instance of the same generic type
    /// closed over the swapped type arguments.
    /// </summary>
    public interface ISwappableGenericType
    {
        object Swap(Type newType, Swapper swapObject);
    }
}
