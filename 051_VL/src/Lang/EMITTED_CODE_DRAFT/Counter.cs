/*
 * Implements a counter over any value type T by routing zero, one, add and subtract through a
 * stateless struct witness given as a generic argument, so each closed type such as
 * Counter<IntWitness, int> gets its own arithmetic. A frozen counter answers Up, Down and With
 * with new instances that keep its Identity. A mutable counter changes Value in place and returns
 * itself. VLObject hands out identities from one shared atomic counter. MathNodes.Sum and the
 * Increment/Decrement extensions use the same witness interfaces, and Main runs float, int and
 * Vector2 counters plus a Vector2 sum.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using Xenko.Core.Mathematics;

namespace VL.Lang.EMITTED_CODE_DRAFT
{
    public class WitnessAttribute : Attribute { }

    public class AdaptiveAttribute : Attribute { }
    
    public class VLObject
    {
        /// <summary>
        /// Shared by every VLObject subclass and only changed through Interlocked, so concurrent
        /// callers each receive a distinct value.
        /// </summary>
        private static int Count = 0;
        
        public static readonly VLObject Default = new VLObject(true, NewIdentity());
        
        public readonly bool IsFrozen;
        public readonly uint Identity;

        protected VLObject(bool isFrozen, uint identity)
        {
            IsFrozen = isFrozen;
            Identity = identity;
        }

        public static uint NewIdentity()
        {
            // Interlocked.Increment returns the value after incrementing, so starting from 0 the
            // first identity handed out is 1.
            return (uint)Interlocked.Increment(ref Count);
        }
    }

    public class Counter<[Witness] TWitness, T> : VLObject, ISomeCounter where TWitness : struct, IAdaptiveAdd<T>, IAdaptiveMinus<T>, IAdaptiveZero<T>, IAdaptiveOne<T>
    {
        /// <summary>
        /// The witness has no fields, so its default value is enough to call its members; being
        /// static in a generic class, one copy exists per closed type.
        /// </summary>
        private static readonly TWitness W = default;
        /// <summary>
        /// Lazily cached frozen zero counter, one per closed generic type, so int and float
        /// counters never share it.
        /// </summary>
        private static Counter<TWitness, T> FDefault = null;
        
        public T Value { get; private set; }

        public static Counter<TWitness, T> Create(bool isImmutable)
        {
            // Immutable requests reuse the single cached frozen counter, while mutable requests
            // get a fresh instance with a new identity.
            if (isImmutable)
                return FDefault ?? (FDefault = new Counter<TWitness, T>(isImmutable, NewIdentity(), W.Zero));
            else
                return new Counter<TWitness, T>(isImmutable, NewIdentity(), W.Zero);
        }

        private Counter(bool isFrozen, uint identity, T value) : base(isFrozen, identity)
        {
            Value = value;
        }

        public Counter<TWitness, T> With(T value)
        {
            // For a frozen counter, an equal value returns this without allocating; otherwise a
            // new frozen counter with the same Identity is made, so a frozen int counter at 0
            // given 1 yields a new counter holding 1 while the original still holds 0.
            if (IsFrozen)
                return EqualityComparer<T>.Default.Equals(value, Value) ? this : new Counter<TWitness, T>(IsFrozen, Identity, value);
            else
            {
                // Mutable: written in place, so every holder of this reference sees the new value.
                Value = value;
                return this;
            }
        }

        public Counter<TWitness, T> Up()
        {
            var value = Value;
            // Increment computes W.Add(value, W.One), so an int counter at 4 yields 5, which With
            // then stores or wraps depending on IsFrozen.
            var newValue = W.Increment(value);
            return With(newValue);
        }

        public Counter<TWitness, T> Down()
        {
            var value = Value;
            var newValue = W.Decrement(value);
            return With(newValue);
        }
        
        /// <summary>
        /// Both copy Value and Identity into a counter of the other mode, or return this when it is
        /// already in that mode.
        /// </summary>
        public Counter<TWitness, T> Freeze() => IsFrozen ? this : new Counter<TWitness, T>(true, Identity, Value);
        public Counter<TWitness, T> Unfreeze() => IsFrozen ? new Counter<TWitness, T>(false, Identity, Value) : this;

        void ISomeCounter.Up()
        {
            // The counter returned by Up is dropped, so through this interface only a mutable
            // counter shows the change.
            this.Up();
        }

        void ISomeCounter.Down()
        {
            this.Down();
        }
    }
}

namespace VL.Lang.EMITTED_CODE_DRAFT
{
    public static class MathNodes
    {
        public static T Sum<[Witness] TWitness, T>(T[] values) where TWitness : struct, IAdaptiveZero<T>, IAdaptiveAdd<T>
        {
            var W = new TWitness();
            // Starting from W.Zero means an empty array returns the witness's zero.
            var acc = W.Zero;
            foreach (var value in values)
            {
                // For the three vectors in Main, acc goes (0,0), (1,3), (3,7), (6,8).
                acc = W.Add(acc, value);
            }
            return acc;
        }
    }
    
    public static class AdaptiveExtensions
    {
        public static T Increment<[Witness] TWitness, T>(this TWitness W, T value)
            where TWitness : struct, IAdaptiveAdd<T>, IAdaptiveOne<T>
        {
            // For Vector2 this adds (1,1) to each component, so (0,0) becomes (1,1).
            return W.Add(value, W.One);
        }

        public static T Decrement<[Witness] TWitness, T>(this TWitness W, T value)
        where TWitness : struct, IAdaptiveMinus<T>, IAdaptiveOne<T>
        {
            return W.Minus(value, W.One);
        }
    }

    sealed class Program
    {
        public static void Main()
        {
            var x = Counter<FloatWitness, float>.Create(false);
            x.Up();
            
            var xyz = Counter<Vector2Witness, Vector2>.Create(false);
            xyz.Up();

            var y = Counter<IntWitness, int>.Create(true);
            // y is the shared frozen default; Up returns a new counter holding 1 while y stays at
            // 0.
            y.Up();

            // Unfreeze makes a mutable copy of the cached frozen default, so the next two Up calls
            // bring z to 2 without touching the cache.
            var z = Counter<IntWitness, int>.Create(true).Unfreeze();
            z.Up();
            z.Up();
            // Freeze returns a separate frozen counter holding 2 with z's identity; z itself stays
            // mutable.
            z.Freeze();

            var sum = MathNodes.Sum<Vector2Witness, Vector2>(new[]
            {
                new Vector2(1f, 3f),
                new Vector2(2f, 4f),
                new Vector2(3f, 1f),
            });
        }

        struct FloatWitness : IAdaptiveZero<float>, IAdaptiveOne<float>, IAdaptiveAdd<float>, IAdaptiveMinus<float>
        {
            public float Zero => default;
            public float One => 1f;
            public float Add(float a, float b) => a + b;
            public float Minus(float a, float b) => a - b;
        }

        struct IntWitness : IAdaptiveZero<int>, IAdaptiveOne<int>, IAdaptiveAdd<int>, IAdaptiveMinus<int>
        {
            public int Zero => default;
            public int One => 1;
            public int Add(int a, int b) => a + b;
            public int Minus(int a, int b) => a - b;
        }

        struct Vector2Witness : IAdaptiveZero<Vector2>, IAdaptiveOne<Vector2>, IAdaptiveAdd<Vector2>, IAdaptiveMinus<Vector2>
        {
            public Vector2 Zero => Vector2.Zero;
            public Vector2 One => Vector2.One;
            public Vector2 Add(Vector2 a, Vector2 b) => a + b;
            public Vector2 Minus(Vector2 a, Vector2 b) => a - b;
        }
    }
}
