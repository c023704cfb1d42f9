/*
 * Rebuilds state held in collections, lifetime managers and tuples after its element types
 * changed. Each contained value is passed to IStateRestorer.Restore with the new target type, and
 * the result is cast. Every overload keeps the source shape and order and builds a new container.
 * The lifetime-manager overloads delegate to the IEnumerable overload for their items.
 */
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;
using VL.Core.Platforms.CIL;
using VL.Lib.Collections;
using VL.Lib.Runtime;

namespace VL.Lib
{
    public static class RestoreMethods
    {
        /// <summary>
        /// Fills a List eagerly, so the source is fully enumerated during the call; a restored
        /// value that cannot be cast to TNew throws InvalidCastException.
        /// </summary>
        public static IEnumerable<TNew> Restore<TOld, TNew>(IEnumerable<TOld> value, IStateRestorer restorer)
        {
            var builder = new List<TNew>();
            foreach (var element in value)
            {
                // A null result for a value-type TNew throws when it is unboxed.
                builder.Add((TNew)restorer.Restore(element, typeof(TNew)));
            }
            return builder;
        }

        public static Spread<TNew> Restore<TOld, TNew>(Spread<TOld> value, IStateRestorer restorer)
        {
            // The builder is sized from Count up front, since restoring does not change the
            // element count.
            var builder = new SpreadBuilder<TNew>(value.Count);
            foreach (var element in value)
            {
                builder.Add((TNew)restorer.Restore(element, typeof(TNew)));
            }
            return builder.ToSpread();
        }

        public static List<TNew> Restore<TOld, TNew>(List<TOld> value, IStateRestorer restorer)
        {
            var builder = new List<TNew>();
            foreach (var element in value)
            {
                builder.Add((TNew)restorer.Restore(element, typeof(TNew)));
            }
            return builder;
        }

        public static ImmutableList<TNew> Restore<TOld, TNew>(ImmutableList<TOld> value, IStateRestorer restorer)
        {
            var builder = ImmutableList.CreateBuilder<TNew>();
            foreach (var element in value)
            {
                builder.Add((TNew)restorer.Restore(element, typeof(TNew)));
            }
            return builder.ToImmutable();
        }

        public static ImmutableArray<TNew> Restore<TOld, TNew>(ImmutableArray<TOld> value, IStateRestorer restorer)
        {
            var builder = ImmutableArray.CreateBuilder<TNew>();
            foreach (var element in value)
            {
                builder.Add((TNew)restorer.Restore(element, typeof(TNew)));
            }
            return builder.ToImmutable();
        }

        public static ImmutableDictionary<TNewKey, TNewValue> Restore<TOldKey, TNewKey, TOldValue, TNewValue>(ImmutableDictionary<TOldKey, TOldValue> value, IStateRestorer restorer)
        {
            // Keys and values are restored separately; if two old keys restore to equal new keys,
            // builder.Add throws ArgumentException.
            var builder = ImmutableDictionary.CreateBuilder<TNewKey, TNewValue>();
            foreach (var item in value)
            {
                builder.Add((TNewKey)restorer.Restore(item.Key, typeof(TNewKey)), (TNewValue)restorer.Restore(item.Value, typeof(TNewValue)));
            }
            return ImmutableDictionary.ToImmutableDictionary(builder);
        }

        public static DisposableLifetimeManager<TNew> Restore<TOld, TNew>(DisposableLifetimeManager<TOld> value, IStateRestorer restorer)
        {
            // Only the Items are carried over; the new manager is built from the restored
            // sequence.
            return new DisposableLifetimeManager<TNew>(Restore<TOld, TNew>(value.Items, restorer));
        }

        public static ImmutableLifetimeManager<TNew> Restore<TOld, TNew>(ImmutableLifetimeManager<TOld> value, IStateRestorer restorer) where TOld : class where TNew : class
        {
            // Starts from the Default instance and adds the restored items through With.
            return ImmutableLifetimeManager<TNew>.Default.With(Restore<TOld, TNew>(value.Items, restorer));
        }

        public static Tuple<TNew1, TNew2> Restore<TOld1, TNew1, TOld2, TNew2>(Tuple<TOld1, TOld2> value, IStateRestorer restorer)
        {
            // Item1 is restored before Item2, which matters only if the restorer keeps state
            // between calls.
            var item1 = (TNew1)restorer.Restore(value.Item1, typeof(TNew1));
            var item2 = (TNew2)restorer.Restore(value.Item2, typeof(TNew2));
            return Tuple.Create(item1, item2);
        }

        public static Tuple<TNew1, TNew2, TNew3> Restore<TOld1, TNew1, TOld2, TNew2, TOld3, TNew3>(Tuple<TOld1, TOld2, TOld3> value, IStateRestorer restorer)
        {
            // Same as the pair overload, restoring the three items in order.
            var item1 = (TNew1)restorer.Restore(value.Item1, typeof(TNew1));
            var item2 = (TNew2)restorer.Restore(value.Item2, typeof(TNew2));
            var item3 = (TNew3)restorer.Restore(value.Item3, typeof(TNew3));
            return Tuple.Create(item1, item2, item3);
        }
    }
}
