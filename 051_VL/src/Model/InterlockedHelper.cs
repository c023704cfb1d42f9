/*
 * Fills a cache field passed by ref the first time it is needed; null, a default ImmutableArray or
 * an undefined Optional means not yet filled. The locking variants check the field, take the
 * caller's lock object and check again, so with a shared lock the query runs once while it returns
 * non-null. Most NoLock variants may run the query on several threads at once and publish with an
 * atomic compare-and-exchange, so the first stored value wins. The dictionary and set variants
 * instead overwrite, the Optional variant assigns plainly, and GetOrAdd applies the retry loop to
 * appending.
 */
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading;

namespace VL.Model
{
    public static class InterlockedHelper
    {
        /// <summary>
        /// Initializes caches in a thread safe way without the need for locking.
        /// https://blogs.msdn.microsoft.com/benwilli/2017/09/13/implementing-a-thread-safe-cache/#comment-110295517
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static ImmutableArray<T> Init<T>(this ref ImmutableArray<T> @this, in ImmutableArray<T> value)
        {
            // InterlockedInitialize stores value only while the field is still default; if another
            // thread got there first, its array is returned instead, so all callers share one
            // instance.
            if (ImmutableInterlocked.InterlockedInitialize(ref @this, value))
                return value;
            else
                return @this;
        }

        /// <summary>
        /// Initializes caches in a thread safe way without the need for locking.
        /// https://blogs.msdn.microsoft.com/benwilli/2017/09/13/implementing-a-thread-safe-cache/#comment-110295517
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static ImmutableArray<T> Init<T>(this ref ImmutableArray<T> @this, IEnumerable<T> values)
        {
            // The sequence is materialized before the race, so it is enumerated even when this
            // call loses.
            return Init(ref @this, values.ToImmutableArray());
        }

        /// <summary>
        /// Initializes caches in a thread safe way without the need for locking.
        /// https://blogs.msdn.microsoft.com/benwilli/2017/09/13/implementing-a-thread-safe-cache/#comment-110295517
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static T Init<T>(ref T @this, T value) where T : class
        {
            // CompareExchange writes only if the field is null and returns what was there; null
            // back means this call's value was stored.
            var r = Interlocked.CompareExchange(ref @this, value, null);
            if (r == null)
                r = value;
            return r;
        }

        /// <summary>
        /// https://blogs.msdn.microsoft.com/benwilli/2017/09/13/implementing-a-thread-safe-cache/#comment-110295517
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static T EnsureMutableValue<T>(ref T location, object lockingObject, Initializer<T> initializer) where T : class
        {
            // Locks on every call, even once the field is set, and hands the field to initializer
            // by ref to fill in place; if it stays null, the next call runs initializer again.
            lock (lockingObject)
            {
                if (location == null)
                {
                    initializer(ref location);
                }

                return location;
            }
        }

        public delegate void Initializer<T>(ref T value);

        /// <summary>
        /// https://blogs.msdn.microsoft.com/benwilli/2017/09/13/implementing-a-thread-safe-cache/#comment-110295517
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static T Cache<T>(ref T location, object lockingObject, Func<T> query) where T : class
        {
            // Fast path without the lock; the repeat check inside the lock catches a value stored
            // by a thread that held the lock while this one waited.
            if (location is object)
                return location;

            lock (lockingObject)
            {
                var cached = location;
                if (cached == null)
                {
                    // A null result is stored as well, so the next call queries again.
                    cached = location = query();
                }

                return cached;
            }
        }

        /// <summary>
        /// https://blogs.msdn.microsoft.com/benwilli/2017/09/13/implementing-a-thread-safe-cache/#comment-110295517
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static T CacheNoLock<T>(ref T location, Func<T> query) where T : class
        {
            var original = location;
            if (original is object)
                return original;

            // Several threads can reach this query at once; only the first to swap its result into
            // the still-null field keeps it, and the others return that value and drop their own.
            var result = query();
            var newValue = Interlocked.CompareExchange(ref location, result, original);
            if (newValue == original)
            {
                return result;
            }
            else
            {
                return newValue;
            }
        }

        /// <summary>
        /// Based on https://stackoverflow.com/questions/12338748/exception-from-multiple-thread-on-a-static-lazy-field
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static T CacheNoLock<T>(ref Lazy<T> location, Func<T> query)
        {
            if (location == null)
            {
                location = new Lazy<T>(query, LazyThreadSafetyMode.PublicationOnly);
                // Note: No race condition here. If multiple threads race to this point,
                // they each construct their own lazy, but only one wins
                // and the others are collected. Since Lazy construction performs no work,
                // this "loser generated garbage" problem is a non-issue. The result is
                // that all callers get to use the single lazy that actually calculates the value.
            }

            // With PublicationOnly the query may run on several threads, and the first result to
            // complete becomes the one value all callers see.
            return location.Value;
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        internal static T CacheNoLock<T>(ref ImmutableObjectGraph.Optional<T> location, Func<T> query)
        {
            // Plain check and assignment with no atomic operation; IsDefined tells whether a
            // result is already stored.
            if (!location.IsDefined)
            {
                location = query();
            }

            return location.Value;
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static ImmutableDictionary<TKey, TValue> CacheNoLock<TKey, TValue>(ref ImmutableDictionary<TKey, TValue> location, Func<IEnumerable<KeyValuePair<TKey, TValue>>> query, IEqualityComparer<TKey>? keyComparer = null)
        {
            if (location != null)
                return location;

            var result = query().ToImmutableDictionary(keyComparer);
            // The update function ignores the current content, so this call's dictionary replaces
            // one another thread stored meanwhile; the method returns whatever the field holds
            // afterwards.
            ImmutableInterlocked.Update(ref location, _ => result);
            return location;
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static ImmutableHashSet<T> CacheNoLock<T>(ref ImmutableHashSet<T> location, Func<IEnumerable<T>> query, IEqualityComparer<T> keyComparer = null)
        {
            if (location != null)
                return location;

            var result = query().ToImmutableHashSet(keyComparer);
            ImmutableInterlocked.Update(ref location, _ => result);
            return location;
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static HashSet<T> CacheNoLock<T>(ref HashSet<T> location, Func<IEnumerable<T>> query, IEqualityComparer<T> keyComparer = null)
        {
            if (location != null)
                return location;

            var result = query().ToHashSet(keyComparer);
            ImmutableInterlocked.Update(ref location, _ => result);
            return location;
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static ImmutableArray<T> Cache<T>(ref ImmutableArray<T> location, object lockingObject, Func<IEnumerable<T>> query)
        {
            // An empty query result is a non-default array, so it counts as filled and is not
            // queried again.
            if (!location.IsDefault)
                return location;

            lock (lockingObject)
            {
                if (location.IsDefault)
                {
                    location = query().ToImmutableArray();
                }
                return location;
            }
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static ImmutableArray<T> CacheNoLock<T>(ref ImmutableArray<T> location, Func<IEnumerable<T>> query)
        {
            // If several threads query at once, InterlockedInitialize keeps the first array and
            // discards the rest.
            if (location.IsDefault)
                ImmutableInterlocked.InterlockedInitialize(ref location, query().ToImmutableArray());
            return location;
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static ImmutableArray<T> CacheArrayNoLock<T>(ref ImmutableArray<T> location, Func<ImmutableArray<T>> query)
        {
            if (location.IsDefault)
                ImmutableInterlocked.InterlockedInitialize(ref location, query());
            return location;
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static ImmutableArray<T> CacheNoLock<T>(ref ImmutableArray<T> location, Func<IEnumerable<T>> query, Func<int> capacity)
        {
            if (location.IsDefault)
            {
                var builder = ImmutableArray.CreateBuilder<T>(capacity());
                builder.AddRange(query());
                // MoveToImmutable requires Count to equal Capacity and then hands over the buffer
                // without copying; otherwise ToImmutable copies, e.g. capacity 3 with 2 items
                // takes the copying path.
                var array = builder.Count == builder.Capacity ? builder.MoveToImmutable() : builder.ToImmutable();
                ImmutableInterlocked.InterlockedInitialize(ref location, array);
            }
            return location;
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static ImmutableArray<T> Initialize<T>(ref ImmutableArray<T> location, Func<ImmutableArray<T>> query)
        {
            if (location.IsDefault)
                ImmutableInterlocked.InterlockedInitialize(ref location, query());
            return location;
        }

        /// <summary>
        /// Returns the first element matching predicate or atomically appends one made by factory,
        /// which receives the snapshot and runs at most once per call, its result reused across
        /// retries. Example: two threads both miss A; the first appends its A, the second's
        /// exchange fails, it rereads, finds that A and returns it.
        /// </summary>
        public static T GetOrAdd<T>(ref ImmutableArray<T> location, Func<T, bool> predicate, Func<ImmutableArray<T>, T> factory) where T : class
        {
            var original = location;
            T newValue = null;
            do
            {
                var existing = original.FirstOrDefault(predicate);
                if (existing != null)
                    return existing;

                if (newValue == null)
                    newValue = factory(original);

                // InterlockedCompareExchange returns the array found before the exchange; if that
                // is still the snapshot, the append went through.
                var result = ImmutableInterlocked.InterlockedCompareExchange(ref location, original.Add(newValue), original);
                if (original == result)
                    return newValue;

                // On a lost race, search the fresh array again, since the other thread may have
                // added a match.
                original = result;
            }
            while (true);
        }
    }
}
