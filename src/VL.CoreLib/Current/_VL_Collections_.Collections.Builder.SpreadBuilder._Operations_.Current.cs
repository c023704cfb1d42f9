using System.Collections.Generic;
using VL.Core;
using VL.Lib.Collections;

namespace _VL_Collections_.Collections.Builder.SpreadBuilder
{
    // Current-generation operations (out-form), beside the older ones of 061.
    public static partial class _Operations_
    {
        public static void Create<T>(NodeContext Node_Context, int Initial_Capacity, out SpreadBuilder<T> Output) => Output = new SpreadBuilder<T>(Initial_Capacity);

        public static SpreadBuilder<T> CreateDefault<T>() => new SpreadBuilder<T>();

        public static void Add<T>(SpreadBuilder<T> Input, T Item, out SpreadBuilder<T> Output)
        {
            Input.Add(Item);
            Output = Input;
        }

        public static void AddRange<T>(SpreadBuilder<T> Input, IEnumerable<T> Items, out SpreadBuilder<T> Output)
        {
            Input.AddRange(Items);
            Output = Input;
        }

        public static void Clear<T>(SpreadBuilder<T> Input, out SpreadBuilder<T> Output)
        {
            Input.Clear();
            Output = Input;
        }

        /// <summary>The builder's items as a spread; the builder keeps them.</summary>
        public static void ToSpread<T>(SpreadBuilder<T> Input, out SpreadBuilder<T> Output, out Spread<T> Result)
        {
            Result = Input.ToSpread();
            Output = Input;
        }
    }
}
