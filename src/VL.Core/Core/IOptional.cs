using System;

namespace VL.Core
{
    /// <summary>
    /// An Optional&lt;T&gt; whose T is known only at run time.
    /// </summary>
    public interface IOptional
    {
        bool HasValue { get; }

        object Object { get; }

        Type Type { get; }
    }
}
