/*
 * Holds an immutable attractor: a position of any type T plus the Strength, Power and Radius
 * floats that the attractor math reads. __With__ and Join return the same object when nothing
 * changed, or otherwise a copy that keeps the identity. Split hands the four values back out.
 * Create and CreateDefault build an attractor whose position comes from a witness and whose floats
 * are all zero.
 */
using System;
using VL.Lib.Collections;
using VL.Lib.Primitive;
using static VL.Core.CompilerServices.CollectionBuilders;
using VL.Core.CompilerServices;
using VL.Core;
using _CoreLibBasics_.Primitive.Advanced.Adaptive;

namespace _VL_Attractor_.Math
{
    [Serializable]
    [VL.Core.Element(IsImmutable = true, PersistentId = "RbZMgBTKetoLbqL8OBESR0", TracingId = 11537)]
    public class Attractor_R<T> : VL.Core.VLObject
    {
        [VL.Core.Element(PersistentId = "BIFgBzbLXC9N8FQwlnuuXf", TracingId = 11539)] public T Position;
        [VL.Core.Element(PersistentId = "JzkG04gHBSaOnrKivraV2M", TracingId = 11543)] public float Power;
        [VL.Core.Element(PersistentId = "EL25S6NPo8KQU7RApDN92n", TracingId = 11545)] public float Radius;
        [VL.Core.Element(PersistentId = "DktVAsvpu5ULE2oeQAZdxa", TracingId = 11542)] public float Strength;

        /// <summary>
        /// Cached default shared per closed type T. The first CreateDefault call builds it with its
        /// own witness, and later calls reuse that instance whatever TWitness they pass.
        /// </summary>
        private static Attractor_R<T> __DEFAULT__;

        /// <summary>
        /// Forces the context to immutable, which is why __With__ on instances built here returns
        /// copies instead of mutating.
        /// </summary>
        public Attractor_R(NodeContext context, uint identity, T Position, float Power, float Radius,
            float Strength) : base(context.WithIsImmutable(true), identity)
        {
            this.Position = Position;
            this.Power = Power;
            this.Radius = Radius;
            this.Strength = Strength;
        }

        public Attractor_R<T> __With__(T Position, float Power, float Radius, float Strength)
        {
            if (Context.IsImmutable)
            {
                // Position uses T's default equality comparer and the floats use ==, so a NaN
                // field never compares equal and always produces a copy.
                var unchanged = System.Collections.Generic.EqualityComparer<T>.Default.Equals(Position, this.Position)
                    && Power == this.Power && Radius == this.Radius && Strength == this.Strength;
                // The copy reuses this Context and Identity rather than calling NewIdentity.
                return unchanged ? this : new Attractor_R<T>(Context, Identity, Position, Power, Radius, Strength);
            }

            this.Position = Position;
            this.Power = Power;
            this.Radius = Radius;
            this.Strength = Strength;
            return this;
        }

        /// <summary>
        /// Takes its arguments in Strength, Power, Radius order and passes them on in __With__'s
        /// Power, Radius, Strength order.
        /// </summary>
        public Attractor_R<T> Join(T Position_In, float Strength_In, float Power_In, float Radius_In)
        {
            return __With__(Position_In, Power_In, Radius_In, Strength_In);
        }

        public Attractor_R<T> Split(out T Position_Out, out float Strength_Out, out float Power_Out,
            out float Radius_Out)
        {
            Position_Out = Position;
            Strength_Out = Strength;
            Power_Out = Power;
            Radius_Out = Radius;
            return this;
        }

        [CreateNew]
        public static Attractor_R<T> Create<TWitness>(NodeContext Node_Context)
            where TWitness : struct, IAdaptiveCreateDefault<T>
        {
            System.Runtime.CompilerServices.RuntimeHelpers.EnsureSufficientExecutionStack();
            Node_Context = Node_Context.WithIsImmutable(true);
            TWitness witness = default;
            witness.CreateDefault(out T position);
            // Strength, Power and Radius start at 0, so in AttractByMany this attractor never has
            // a point within range.
            return new Attractor_R<T>(Node_Context, VLObject.NewIdentity(), position, 0f, 0f, 0f);
        }

        [CreateDefault]
        public static Attractor_R<T> CreateDefault<TWitness>()
            where TWitness : struct, IAdaptiveCreateDefault<T>
        {
            // Caches the first result without locking.
            return __DEFAULT__ ?? (__DEFAULT__ = CreateDefaultValue<TWitness>());
        }

        internal static Attractor_R<T> CreateDefaultValue<TWitness>()
            where TWitness : struct, IAdaptiveCreateDefault<T>
        {
            TWitness witness = default;
            witness.CreateDefault(out T position);
            return new Attractor_R<T>(NodeContext.Default, VLObject.NewIdentity(), position, 0f, 0f, 0f);
        }
    }
}
