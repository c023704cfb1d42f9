using System;

namespace VL.Model
{
    /// <summary>
    /// Missing helper of VL.Lang, written from its callers (ModelExtensions): hands the value to a function
    /// inside a fluent chain.
    /// </summary>
    public static class SelfExtensions
    {
        public static TResult Self<T, TResult>(this T self, Func<T, TResult> func) => func(self);
    }
}
