/*
 * Hand-written C# shapes for emitted code: loop regions that fill output arrays through collection
 * builders, and hotswappable objects whose behavior lives in a separate program object.
 * Particle<T> and Counter<T, AdC> hold only context, identity and opaque state, and forward every
 * operation to a static Program field. TypeTracker.ConstructProgram seeds that field with a first
 * implementation. A replacement program assigns itself to the field from its static constructor,
 * and Runtime.Swap forces those constructors to run for each registered instantiation. Immutable
 * contexts get a new instance when state changes, while mutable ones write state in place.
 */
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using Microsoft.CSharp.RuntimeBinder;
using VL.AppServices.CompilerServices;
using VL.AppServices.Hotswap;
using VL.Core;
using VL.Core.CompilerServices;
using VL.Core.Utils;
using static VL.AppServices.CompilationHelper;
using static VL.Core.Utils.CollectionBuilders;
using VLObject = VL.Core.PatchedObject;
using IVLObject = VL.Core.IVLObject;
using VL.Core.Diagnostics;
using VL.AppServices;

namespace VL.Lang.Platforms.Roslyn.EmitExample
{
    /// <summary>
    /// Holds output and iterator fields so the instance-level loop variant keeps its result across
    /// calls, while the static variants keep everything in locals.
    /// </summary>
    class Lifetime
    {
        object[] output;
        object iterator;

        // Lifetime borrowed variables in for loops marked by a stack loop region
        static void OnStackLoopRegionExample()
        {
            dynamic enumerable = default;

            // The builder starts from no previous array, unlike the container variant, which
            // passes its stored output field.
            var outputBuilder = GetBuilder<object>(default(object[]), 1);
            object[] input = null;
            SliceState state = default;

            foreach (object item in input)
            {
                // When MoveNext yields no state, a fresh SliceState with x reset to 0 is created,
                // so the rest of the loop body always has a state object.
                if (!enumerable.MoveNext(out state))
                {
                    state = new SliceState();
                    state.x = 0;
                }

                outputBuilder.Add(item);
                // State is threaded through With so each iteration sees the previous iteration's
                // state. With as shown returns the same object.
                state = state.With(item);
            }

            // The committed array is not kept, since this static variant has no field to store it
            // in.
            outputBuilder.Commit();

        }

        private class SliceState
        {
            public object x;

            public SliceState With(object x)
            {
                return this;
            }
        }

        // Lifetime borrowed variables in for loops in containers
        void ContainerLoopRegionExample()
        {
            // Starts from the previous output, and the committed result is written back into the
            // same field at the end.
            var outputBuilder = GetBuilder<object>(output, 1);
            _ = iterator;
            object[] input = null;

            foreach (object item in input)
            {
                outputBuilder.Add(item);
            }

            // Storing the result means the next call hands it back into GetBuilder as the starting
            // array.
            output = outputBuilder.Commit();
        }

        // Lifetime borrowed variables in for loops marked by a stack loop region, in a if region
        static void OnStackLoopNestedInIfRegion()
        {
        }
    }

    namespace Hotswap
    {
        /// <summary>
        /// Particle&lt;T&gt; carries only context, identity and __State. Every operation goes
        /// through the static Program, so replacing Program changes behavior for all existing
        /// Particle&lt;T&gt; instances of that T.
        /// </summary>
        [ElementAttribute]
        sealed class Particle<T> : SwappableVLObject<Particle<T>>, IParticle
        {
            /// <summary>
            /// Thread-static, so a construction in progress on one thread is not seen as recursive
            /// on another. It is set only while CreateDefault runs.
            /// </summary>
            [ThreadStatic]
            // Since particle's Create wraps Program.Create we need a way to hook into the construction in case an actual constructor got called
            // This was wiring up the recusive misformed object being created with the outer one
            static Particle<T> instanceBeingConstructed;

            public static Particle<T> Create(NodeContext nodeContext)
            {
                // Uses an explicit context and a fresh identity, then lets the current program
                // initialize the state through __Create__.
                var instance = new Particle<T>(nodeContext, VLObject.NewIdentity());
                return instance.__Create__();
            }

            public static Particle<T> CreateDefault()
            {
                // Re-entry on the same thread while an instance is being built, for example a
                // program's __Create__ ending up in CreateDefault again, is reported against the
                // outer instance instead of recursing.
                if (instanceBeingConstructed != null)
                {
                    // The particle default constructor is recursively called
                    return ReportRecursive(instanceBeingConstructed);
                }

                try
                {
                    var instance = instanceBeingConstructed = new Particle<T>(NodeContext.CurrentRoot, VLObject.NewIdentity());
                    return instance.__Create__();
                }
                finally
                {
                    // Cleared in finally so a throwing __Create__ does not leave later calls
                    // looking recursive.
                    instanceBeingConstructed = null;
                }
            }

            // The overriden program property which will refer to a new type after recompile
            public override VLObjectProgram __Program__ => Program;
            /// <summary>
            /// Public and mutable so a replacement program's static constructor can overwrite it.
            /// ParticleProgram1 is the initial implementation.
            /// </summary>
            public static ParticleProgram<T> Program = (ParticleProgram<T>)TypeTracker.ConstructProgram(__TypeTracker, typeof(ParticleProgram1<T>));

            public Particle()
            {
            }

            public Particle(NodeContext nodeContext, uint id) : base(nodeContext, id)
            {
            }

            /// <summary>
            /// Keeps context and identity and shares the state reference. Immutable updates use it
            /// and then assign a fresh state object.
            /// </summary>
            public Particle(Particle<T> other) : base(other.Context, other.Identity)
            {
                __State = other.__State;
            }

            // Object methods delegate to the program which can be implemented in C# or VL
            public Particle<T> __Create__() => Program.__Create__(this);
            public Particle<T> Update() => Program.Update(this);
            protected override IVLObject __With__(IReadOnlyDictionary<string, object> values) => Program.__With__(this, values);

            bool IParticle.Update(out float pos)
            {
                // In case the concrete value gets swapped by VL with a different implementation we need to deligate the call
                if (TryDisguise<IParticle>(this) is IParticle other && other != this)
                    return other.Update(out pos);
                
                Update();
                
                // The position is not produced by Update here, so both outputs are defaults.
                pos = default;
                return default;
            }
        }

        /// <summary>
        /// Implementations receive the instance as self and return either self or a replacement
        /// instance, which callers must use from then on.
        /// </summary>
        abstract class ParticleProgram<T> : VLObjectProgram<Particle<T>>
        {
            public abstract Particle<T> __Create__(Particle<T> self);
            public abstract Particle<T> Update(Particle<T> self);
            public abstract IVLObject __With__(Particle<T> self, IReadOnlyDictionary<string, object> values);
        }

        sealed class ParticleProgram1<T> : ParticleProgram<T>
        {
            public override Particle<T> __Create__(Particle<T> self)
            {
                // Velocity also starts at its default.
                var state = new ParticleState() {  Position = default(T) };
                self.__State = state;
                return self;
            }

            public override Particle<T> Update(Particle<T> self)
            {
                var state = self.__Restore<ParticleState>();

                // Position = Position + Velocity as methods
                var Position = state.Position;
                var Velocity = state.Velocity;

                // Write back state in the respective lifetime
                if (self.Context.IsImmutable)
                {
                    // EqualityComparer<T>.Default handles any T, including reference types holding
                    // null.
                    if (!EqualityComparer<T>.Default.Equals(Position, state.Position) ||
                        !EqualityComparer<T>.Default.Equals(Velocity, state.Velocity))
                        return new Particle<T>(self)
                        {
                            __State = new ParticleState() { Position = Position, Velocity = Velocity }
                        };
                    return self;
                }
                else
                {
                    // In a mutable context the shared state object is overwritten in place, and
                    // the same instance is returned.
                    state.Position = Position;
                    state.Velocity = Velocity;
                    return self;
                }
            }

            /// <summary>
            /// Same write-back rule as Update, with the new values passed in. For example, position
            /// and velocity equal to the stored values return self in either context.
            /// </summary>
            Particle<T> WITH(Particle<T> self, ParticleState state, T position, T velocity)
            {
                if (self.Context.IsImmutable)
                {
                    // Leave noop updates untouched
                    if (!EqualityComparer<T>.Default.Equals(position, state.Position) ||
                        !EqualityComparer<T>.Default.Equals(velocity, state.Velocity))
                        return new Particle<T>(self)
                        {
                            __State = new ParticleState() { Position = position, Velocity = velocity }
                        };
                    return self;
                }
                else
                {
                    state.Position = position;
                    state.Velocity = velocity;
                    return self;
                }
            }

            public override IVLObject __With__(Particle<T> self, IReadOnlyDictionary<string, object> values)
            {
                var state = self.__Restore<ParticleState>();
                // Keys are the ParticleState field names taken via nameof, so renaming a field
                // changes the key callers must use.
                return WITH(self, state,
                    GetValueOrExisting(values, nameof(ParticleState.Position), ref state.Position),
                    GetValueOrExisting(values, nameof(ParticleState.Velocity), ref state.Velocity)
                    );
            }

            /// <summary>
            /// Private to this program. ParticleProgram2 declares its own state type with an extra
            /// Acceleration field, so the two programs' state objects are different types.
            /// </summary>
            private sealed class ParticleState
            {
                public T Position;
                public T Velocity;
            }
        }

        sealed class ParticleProgram2<T> : ParticleProgram<T>
        {
            /// <summary>
            /// When run, for example by Runtime.Swap, this replaces Particle&lt;T&gt;.Program for
            /// this T only. Every Particle&lt;T&gt; of that T then routes through this program.
            /// </summary>
            static ParticleProgram2()
            {
                Particle<T>.Program = new ParticleProgram2<T>();
            }

            public override Particle<T> __Create__(Particle<T> self)
            {
                // Position, Velocity and Acceleration all start at their defaults.
                var state = new ParticleState();
                self.__State = state;
                return self;
            }

            public override Particle<T> Update(Particle<T> self)
            {
                var state = self.__Restore<ParticleState>();
                return self;
            }

            public override IVLObject __With__(Particle<T> self, IReadOnlyDictionary<string, object> values)
            {
                // This program offers no With operation, so callers get NotSupportedException.
                throw new NotSupportedException();
            }

            private sealed class ParticleState
            {
                public T Position;
                public T Velocity;
                public T Acceleration;

            }
        }

        class Runtime
        {
            // Needed to run the static constructors and update the Program when a swap occured
            // Tought to be executed when the vlx with the new program has been loaded
            public void Swap()
            {
                var assembly = (System.Reflection.Assembly)null;

                // Every type whose base type has registered instantiations gets its static
                // constructor run once per instantiation. Generic definitions are first closed
                // over that instantiation's type arguments, so float turns ParticleProgram2<> into
                // ParticleProgram2<float>.
                foreach (var type in assembly.GetTypes())
                {
                    if (VLObjectProgram.Instantiations.TryGetValue(type.BaseType, out var implementations))
                    {
                        foreach (var impl in implementations)
                        {
                            var dueType = type.IsGenericTypeDefinition ? type.MakeGenericType(impl.GenericTypeArguments) : type;

                            // The runtime runs a type initializer at most once per type, so
                            // calling Swap again does not reassign Program a second time.
                            System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(dueType.TypeHandle);
                        }
                    }
                }
            }
        }
    }

    namespace HotswapWithAdaptives
    {
        /// <summary>
        /// Same forwarding pattern as Particle&lt;T&gt;, plus a struct type argument implementing
        /// the three adaptive interfaces for T. State is kept as an untyped object.
        /// </summary>
        sealed class Counter<T, AdC> : VL.Lang.Platforms.Roslyn.EmitExample.Counter<T>
            where AdC : struct, IAdaptivePlus<T>, IAdaptiveOne<T>, IAdaptiveToString<T>
        {
            public static CounterProgram<T, AdC> Program;
            public object State;

            static Counter()
            {
                // Each closed Counter<T, AdC> has its own Program, starting as CounterProgram1.
                Program = (CounterProgram<T, AdC>)TypeTracker.ConstructProgram(__TypeTracker, typeof(CounterProgram1<T, AdC>));
            }

            // Babel/C# constructors
            public Counter() { }
            public Counter(NodeContext context, uint id) : base(context, id) { }
            /// <summary>
            /// Shares the state reference. Callers assign a new State afterwards when they need
            /// one.
            /// </summary>
            public Counter(Counter<T, AdC> other) : base(other.Context, other.Identity)
            {
                State = other.State;
            }

            public override Counter<T> __Create__() => Program.__Create__(this);
            public override Counter<T> Up_() => Program.Up_(this);
            public override Counter<T> ToString_(out string value) => Program.ToString_(this, out value);
            /// <summary>
            /// Reset is generic over a further adaptive type AdM, which is passed straight through
            /// to the program.
            /// </summary>
            public override Counter<T> Reset<AdM>() => Program.Reset<AdM>(this);
        }

        abstract class CounterProgram<T, AdC> : VLObjectProgram<Counter<T>>
            where AdC : struct, IAdaptivePlus<T>, IAdaptiveOne<T>, IAdaptiveToString<T>
        {
            public abstract Counter<T, AdC> __Create__(Counter<T, AdC> self);
            public abstract Counter<T, AdC> Up_(Counter<T, AdC> self);
            public abstract Counter<T, AdC> ToString_(Counter<T, AdC> self, out string value);
            public abstract Counter<T, AdC> Reset<AdM>(Counter<T, AdC> self) where AdM : IAdaptiveOne<T>;
        }

        sealed class CounterProgram1<T, AdC> : CounterProgram<T, AdC>
             where AdC : struct, IAdaptivePlus<T>, IAdaptiveOne<T>, IAdaptiveToString<T>
        {
            public override Counter<T, AdC> __Create__(Counter<T, AdC> self)
            {
                // Init state and store
                var state = new CounterState { Value = default(T) };
                self.State = state;
                return self;
            }

            Counter<T, AdC> WithState(Counter<T, AdC> self, object state)
            {
                // This is a reference comparison: passing back the same state object returns self,
                // and any other object yields a new instance with the same identity.
                if (state == self.State)
                    return self;
                return new Counter<T, AdC>(self) { State = state };
            }

            private sealed class CounterState
            {
                public T Value;
            }
        }

        sealed class CounterProgram2<T, AdC> : CounterProgram<T, AdC>
             where AdC : struct, IAdaptivePlus<T>, IAdaptiveOne<T>, IAdaptiveToString<T>
        {
            // Since hotswap program registration	happens during static constructore we need to hook into it while implementing in C#
            static CounterProgram2()
            {
                // Replaces Counter<T, AdC>.Program for this instantiation once the static
                // constructor runs.
                Counter<T, AdC>.Program = new CounterProgram2<T, AdC>();
            }

            public override Counter<T, AdC> __Create__(Counter<T, AdC> self)
            {
                // Every operation of this program throws NotSupportedException, so after a swap
                // any call on this Counter instantiation throws.
                throw new NotSupportedException();
            }

            public override Counter<T, AdC> Reset<AdM>(Counter<T, AdC> self)
            {
                throw new NotSupportedException();
            }

            public override Counter<T, AdC> ToString_(Counter<T, AdC> self, out string value)
            {
                throw new NotSupportedException();
            }

            public override Counter<T, AdC> Up_(Counter<T, AdC> self)
            {
                throw new NotSupportedException();
            }
        }
    }
}
