/*
 * Maps a source sequence to results, building changed items anew with the creator and fetching
 * unchanged ones with the lookup, and reuses the previous result when nothing changed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using VL.Core;

namespace VL.Core.Collections.Sync
{
    public static class ImmutableSynchronizers
    {
        private static IEnumerable<U> SyncCo<T, U>(IEnumerable<T> source, Func<T, U> creator, Func<T, U> lookup)
            where T : IIDItem
        {
            foreach (var el in source)
            {
                if (el.IsChanged)
                    yield return creator(el);
                else
                    yield return lookup(el);
            }
        }

        public static IEnumerable<U> Sync<T, U>(bool changed, IEnumerable<T> source, IEnumerable<U> old, Func<T, U> creator, Func<T, U> lookup)
            where T : IIDItem
        {
            if (changed || old == null)
            {
                // ToArray runs the lazy SyncCo iterator once, so creator and lookup are not called
                // again each time the returned sequence is enumerated.
                return SyncCo(source, creator, lookup).ToArray();
            }
            else
            {
                return old;
            }
        }
    }
}
