using System;
using System.Collections.Generic;
using System.Collections.Immutable;

namespace VL.Lang.EMITTED_CODE_DRAFT
{
    /// <summary>
    /// Sketch of an object with frozen (immutable) and mutable modes. Both modes keep one identity
    /// across copies.
    /// </summary>
    public class Counter<T> : VLObject, ISomeCounterInterface
    {
        // Mutable structs in immutable space?
        // Increment result is tagged as mutable, assign back happens in mutable method scope?
        // Counter is probably not a class but a struct?
        // This is just an idea what code I would've written.


        public T Value { get; private set; }

        static Counter<T> FDefault;

        // Creates a default value / pool, node creation uses this optimisation
        public static Counter<T> CreateDefault(bool isImmutable, T defaultValueOfT)
        {
            // Frozen defaults are shared in one cache per closed generic type. The first call
            // fixes the value, so later calls with another defaultValueOfT get the first value
            // back.
            if (isImmutable)
                return FDefault ?? (FDefault = new Counter<T>(isImmutable, NewIdentity(), defaultValueOfT));
            else
                return new Counter<T>(isImmutable, NewIdentity(), defaultValueOfT);
        }

        private Counter(bool isFrozen, uint identity, T value) : base(isFrozen, identity)
        {
            Value = value;
        }

        /// <summary>
        /// A frozen counter returns a new instance only when the value differs, and that copy keeps
        /// the same identity. A mutable counter is changed in place and returns itself.
        /// </summary>
        public Counter<T> With(T value)
        {
            if (IsFrozen)
            {
                if (!EqualityComparer<T>.Default.Equals(value, this.Value))
                    return new Counter<T>(IsFrozen, Identity, value);

                return this;
            }
            this.Value = value;
            return this;
        }

        /// <summary>
        /// Freeze and Unfreeze return this when already in the target mode, otherwise they return a
        /// copy with the same identity and value.
        /// </summary>
        public Counter<T> Freeze()
        {
            if (!this.IsFrozen)
                return new Counter<T>(true, Identity, Value);
            return this;
        }

        public Counter<T> Unfreeze()
        {
            if (!this.IsFrozen)
                return this;
            return new Counter<T>(false, Identity, Value);
        }

        void ISomeCounterInterface.Up()
        {
            this.Up(_ => throw new NotImplementedException());
        }
    }

    public static class Operations
    {
        // getter setter 

        public static T GetValue<T>(this Counter<T> instance)
        {
            return instance.Value;
        }

        /// <summary>
        /// The increment sees the current value. The result must be used for frozen counters,
        /// because they are never changed in place.
        /// </summary>
        public static Counter<T> Up<T>(this Counter<T> instance, Func<T, T> increment)
        {
            T value = instance.Value;
            T newValue = increment(value);
            return instance.With(newValue);
        }

        // weird semantics in the ++ operator
        public static float Increment(float input)
        {
            // Postfix increment returns the unchanged input, and the local change is discarded.
            // For example, 5 yields 5.
            return input++;
        }

        public static Int32 Increment(Int32 input)
        {
            return input++;
        }
    }

    public static class Root
    {
        public static void Main()
        {
            // mutable scope code:
            var counter = Counter<Single>.CreateDefault(false, 0.0f);

            // counter.Transform(val++) obviously does not work for immutable values  and yeah I don't like the case
            counter.Up(Operations.Increment);

            {
                // There are plenty of possibilities how people can create variations
                // of immutable objects, here we just want to mimick our object system
                // without worrying about how the actual compiler should test for this.
                var counter1 = Counter<Int32>.CreateDefault(true, 0);
                // Because Increment returns its input, counter2 equals counter1, and With returns
                // that same instance.
                var counter2 = counter1.Up(Operations.Increment);
            }

            {
                // explicitely create immutable object
                var counter1 = Counter<Int32>.CreateDefault(true, 1);
                // get a mutable copy
                var counter2 = counter1.Unfreeze();
                // This mutates counter2 in place, but with this Increment the value stays at 1.
                counter2.Up(Operations.Increment);
                counter2.Up(Operations.Increment);
                // convert incremented back to immutable
                counter1 = counter2.Freeze();
            }
        }
    }
}
