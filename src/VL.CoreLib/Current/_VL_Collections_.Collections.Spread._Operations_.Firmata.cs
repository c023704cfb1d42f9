using System;
using System.Collections.Generic;
using System.Linq;
using VL.Lib.Collections;

namespace _VL_Collections_.Collections.Spread
{
    // Current-generation operations (out-form) the Firmata library (047) calls.
    public static partial class _Operations_
    {
        public static void Count<T>(Spread<T> Input, out int Count) => Count = Input?.Count ?? 0;

        /// <summary>The item at the index, wrapping around the count (the default of T on an empty spread).</summary>
        public static void GetItem<T>(Spread<T> Input, int Index, out T Item)
        {
            var count = Input?.Count ?? 0;
            Item = count == 0 ? default : Input[((Index % count) + count) % count];
        }

        /// <summary>The spread with the item at the index (wrapping around the count) replaced; an empty spread stays empty.</summary>
        public static void SetItem<T>(Spread<T> Input, int Index, T Item, out Spread<T> Output)
        {
            var count = Input?.Count ?? 0;
            if (count == 0)
            {
                Output = Input ?? Spread<T>.Empty;
                return;
            }
            var items = Input.ToArray();
            items[((Index % count) + count) % count] = Item;
            Output = items.ToSpread();
        }

        /// <summary>The first item (the default given when the spread is empty) and the rest.</summary>
        public static void SplitFirst<T>(Spread<T> Input, T Default, out Spread<T> Remainder, out T First)
        {
            var input = Input ?? Spread<T>.Empty;
            First = input.Count > 0 ? input[0] : Default;
            Remainder = input.Skip(1).ToSpread();
        }

        /// <summary>Two bytes from the offset as a 16-bit integer (0 where the spread is too short).</summary>
        public static void ToInt16(Spread<byte> Input, int Offset, bool Big_Endian, out short Output)
        {
            var input = Input ?? Spread<byte>.Empty;
            if (Offset < 0 || Offset + 2 > input.Count)
            {
                Output = 0;
                return;
            }
            var first = input[Offset];
            var second = input[Offset + 1];
            Output = Big_Endian ? (short)((first << 8) | second) : (short)((second << 8) | first);
        }

        /// <summary>The spread of the items of the node's pin group.</summary>
        public static void Cons<T>(Spread<T> Input, out Spread<T> Output) => Output = Input ?? Spread<T>.Empty;

        /// <summary>The sequences of the node's pin group one after the other.</summary>
        public static void Concat<T>(Spread<IEnumerable<T>> Input, out Spread<T> Output)
            => Output = (Input ?? Spread<IEnumerable<T>>.Empty).SelectMany(s => s ?? Enumerable.Empty<T>()).ToSpread();

        /// <summary>The spread with the item inserted at the index (clamped to 0 .. count).</summary>
        public static void InsertSlice<T>(Spread<T> Input, int Index, T Item, out Spread<T> Output)
        {
            var items = (Input ?? Spread<T>.Empty).ToList();
            items.Insert(Math.Max(0, Math.Min(Index, items.Count)), Item);
            Output = items.ToSpread();
        }

        public static void Add<T>(Spread<T> Input, T Item, out Spread<T> Output) => Output = (Input ?? Spread<T>.Empty).Concat(new[] { Item }).ToSpread();

        /// <summary>The items whose flag at the same index is true.</summary>
        public static void Select<TInput, T, TSelect>(TInput Input, TSelect Select, out Spread<T> Output)
            where TInput : IEnumerable<T>
            where TSelect : IEnumerable<bool>
        {
            Output = (Input ?? (IEnumerable<T>)Array.Empty<T>()).Zip(Select ?? (IEnumerable<bool>)Array.Empty<bool>(), (item, selected) => (item, selected))
                .Where(p => p.selected).Select(p => p.item).ToSpread();
        }
    }
}
