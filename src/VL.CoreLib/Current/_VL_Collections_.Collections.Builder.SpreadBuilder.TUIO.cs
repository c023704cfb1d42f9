/*
 * Builds a spread step by step: Create or CreateDefault gives a builder, and Add, AddRange and
 * Clear pass that same instance along so calls chain on it.
 */
using System.Collections.Generic;
using VL.Core;
using VL.Lib.Collections;

namespace _VL_Collections_.Collections.Builder.SpreadBuilder
{
    // Current-generation operations (out-form) on a SpreadBuilder: the builder is changed in place
    // and handed on.
    public static partial class _Operations_
    {
        /// <summary>
        /// A negative capacity is raised to 0 before the builder is made.
        /// </summary>
        public static void Create<T>(NodeContext Node_Context, int Initial_Capacity, out SpreadBuilder<T> Output)
            => Output = new SpreadBuilder<T>(System.Math.Max(0, Initial_Capacity));

        public static SpreadBuilder<T> CreateDefault<T>() => new SpreadBuilder<T>();

        public static void Add<T>(SpreadBuilder<T> Input, T Item, out SpreadBuilder<T> Output)
        {
            Input.Add(Item);
            Output = Input;
        }

        public static void AddRange<T>(SpreadBuilder<T> Input, IEnumerable<T> Items, out SpreadBuilder<T> Output)
        {
            // A null Items sequence adds nothing instead of failing.
            if (Items != null)
                Input.AddRange(Items);
            Output = Input;
        }

        public static void Clear<T>(SpreadBuilder<T> Input, out SpreadBuilder<T> Output)
        {
            Input.Clear();
            Output = Input;
        }
    }
}
