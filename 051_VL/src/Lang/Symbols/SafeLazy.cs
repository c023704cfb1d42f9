/*
 * Provides lazily computed values that detect re-entrant computation on the same thread. While an
 * instance's factory runs, the instance sits in a thread-static set kept per generic type. A
 * nested GetValue on that same instance returns the fallback, or throws RecursiveCallException
 * when there is none. SafeLazy holds reference results and treats null as not yet computed;
 * NullableSafeLazy holds value-type results in a nullable field.
 */
using Microsoft.Extensions.ObjectPool;
using System.Diagnostics.Contracts;
using System;
using System.Buffers;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;
using VL.Lang.PublicAPI;
using VL.Model;
using System.Runtime.CompilerServices;

namespace VL.Lang.Symbols
{
    class SafeLazy<T> where T : class
    {
        /// <summary>
        /// Static fields of a generic class are separate for each T, and ThreadStatic makes them
        /// separate per thread too. Recursion is therefore detected only within one thread and
        /// among lazies of the same T.
        /// </summary>
        [ThreadStatic]
        static HashSet<SafeLazy<T>> FComputingInstances;

        readonly Func<T> factory;
        readonly Func<T> recursiveFallback;
        /// <summary>
        /// GetValue treats null as not yet computed, so a factory that returns null is called again
        /// on the next access.
        /// </summary>
        T FValue;

        HashSet<SafeLazy<T>> GetComputingInstances()
        {
            return FComputingInstances ??= new HashSet<SafeLazy<T>>();
        }

        public SafeLazy(Func<T> factory, Func<T> recursiveFallback = null)
        {
            this.factory = factory;
            this.recursiveFallback = recursiveFallback;
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public T GetValue()
        {
            // The field is read once into a local, so the null check and the return use the same
            // value.
            var r = FValue;
            if (r is not null)
                return r;

            return CreateValue();
        }

        T CreateValue()
        {
            var computing = GetComputingInstances();
            if (computing.Contains(this))
            {
                if (recursiveFallback is not null)
                    return recursiveFallback();
                else
                    throw new RecursiveCallException();
            }

            computing.Add(this);
            try
            {
                return InterlockedHelper.Init(ref FValue, factory());
            }
            finally
            {
                // The entry is removed in finally, so a factory that throws leaves no mark and a
                // later call can try again.
                computing.Remove(this);
            }
        }
    }

    class NullableSafeLazy<T> where T : struct
    {
        [ThreadStatic]
        static HashSet<NullableSafeLazy<T>> FComputingInstances;

        readonly Func<T> factory;
        T? FValue;
        /// <summary>
        /// The default is null, in which case recursion throws instead of returning a value.
        /// </summary>
        T? FFallbackValue;

        public NullableSafeLazy(Func<T> factory, T? recursiveFallbackValue = default)
        {
            this.factory = factory;
            FFallbackValue = recursiveFallbackValue;
        }

        HashSet<NullableSafeLazy<T>> GetComputingInstances()
        {
            return FComputingInstances ??= new HashSet<NullableSafeLazy<T>>();
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public T GetValue()
        {
            var r = FValue;
            if (r.HasValue)
                return r.Value;

            return CreateValue();
        }

        T CreateValue()
        {
            var computing = GetComputingInstances();
            if (computing.Contains(this))
            {
                if (FFallbackValue.HasValue)
                    return FFallbackValue.Value;
                else
                    throw new RecursiveCallException();
            }

            computing.Add(this);
            try
            {
                // FValue is assigned before .Value is read, so later GetValue calls return from
                // the fast path without calling the factory.
                return FValue ?? (FValue = factory()).Value;
            }
            finally
            {
                computing.Remove(this);
            }
        }
    }

    class RecursiveCallException : Exception
    {
        public RecursiveCallException()
            : base("Computing the value led to recursion.")
        {
        }
    }
}
