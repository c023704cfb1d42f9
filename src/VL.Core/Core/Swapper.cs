using System;

namespace VL.Core
{
    /// <summary>
    /// Turns a value of an old (swapped out) type into a value of the new type, used when hot swap
    /// carries state over into freshly compiled types.
    /// </summary>
    public delegate object Swapper(object value, Type newType);
}
