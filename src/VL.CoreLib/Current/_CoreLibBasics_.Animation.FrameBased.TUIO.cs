/*
 * Two accumulators over any type whose arithmetic comes from a witness type. FrameDifference
 * subtracts the previous input from the current one, and Integrator adds each step to a running
 * value. Both look up their operator by name through AdaptiveWitness on every call. In an
 * immutable node context a changed state comes back as a copy made by the copy constructor;
 * otherwise the instance is changed in place and returned. __With__ and __ReadProperty__ reach the
 * single state field by its name.
 */
using System;
using System.Collections.Generic;
using VL.Core;

namespace _CoreLibBasics_.Animation.FrameBased
{
    /// <summary>
    /// Current-generation FrameDifference: the difference of the input to the input of the previous
    /// update. The first update measures from the witness's default value.
    /// </summary>
    [Serializable]
    [VL.AppServices.CompilerServices.ElementAttribute(Name = "FrameDifference")]
    [VL.Core.CompilerServices.NameAttribute("FrameDifference")]
    public sealed class FrameDifference_P<T> : PatchedObject<FrameDifference_P<T>>, IDisposable
    {
        /// <summary>
        /// The shape of the witness's OperatorMinus that Update looks up: Output is Input minus
        /// Input_2.
        /// </summary>
        delegate void OperatorMinusFunc(T Input, T Input_2, out T Output);

        public T Last_Value;

        public FrameDifference_P(NodeContext context, uint identity) : base(context, identity)
        {
        }

        public FrameDifference_P(FrameDifference_P<T> other) : base(other)
        {
            Last_Value = other.Last_Value;
        }

        [VL.Core.CompilerServices.CreateNewAttribute]
        public static FrameDifference_P<T> Create<TWitness>(NodeContext Node_Context) where TWitness : struct
            => new FrameDifference_P<T>(Node_Context, PatchedObject.NewIdentity()) { Last_Value = AdaptiveWitness<TWitness>.CreateDefault<T>() };

        [VL.Core.CompilerServices.CreateDefaultAttribute]
        public static FrameDifference_P<T> CreateDefault<TWitness>() where TWitness : struct
            => Create<TWitness>(NodeContext.CurrentRoot);

        public FrameDifference_P<T> Update<TWitness>(T Value, out T Output) where TWitness : struct
        {
            // The difference is taken before the state is touched, so Output always measures
            // against the previous input; inputs 3 then 7 give 4 on the second update.
            AdaptiveWitness<TWitness>.Get<OperatorMinusFunc>("OperatorMinus")(Value, Last_Value, out Output);
            // An equal input needs no new state, so the same instance returns even in an immutable
            // context.
            if (EqualityComparer<T>.Default.Equals(Value, Last_Value))
                return this;
            // This instance is not written here; the caller must keep the returned copy, or the
            // next update measures against the old value.
            if (Context.IsImmutable)
                return new FrameDifference_P<T>(this) { Last_Value = Value };
            Last_Value = Value;
            return this;
        }

        /// <summary>
        /// Only a Last_Value entry is applied; without one the same instance returns.
        /// </summary>
        protected override IVLObject __With__(IReadOnlyDictionary<string, object> values)
            => values.TryGetValue(nameof(Last_Value), out var value) ? new FrameDifference_P<T>(this) { Last_Value = (T)value } : this;

        protected override object __ReadProperty__(string key) => key == nameof(Last_Value) ? (object)Last_Value : null;

        public void Dispose()
        {
        }
    }

    /// <summary>
    /// Current-generation Integrator: adds each step to its value.
    /// </summary>
    [Serializable]
    [VL.AppServices.CompilerServices.ElementAttribute(Name = "Integrator")]
    [VL.Core.CompilerServices.NameAttribute("Integrator")]
    public sealed class Integrator_P<T> : PatchedObject<Integrator_P<T>>, IDisposable
    {
        /// <summary>
        /// The shape of the witness's OperatorPlus: Output is Input plus Input_2.
        /// </summary>
        delegate void OperatorPlusFunc(T Input, T Input_2, out T Output);

        public T Value;

        public Integrator_P(NodeContext context, uint identity) : base(context, identity)
        {
        }

        public Integrator_P(Integrator_P<T> other) : base(other)
        {
            Value = other.Value;
        }

        [VL.Core.CompilerServices.CreateNewAttribute]
        public static Integrator_P<T> Create<TWitness>(NodeContext Node_Context, T Initial_Value) where TWitness : struct
            => new Integrator_P<T>(Node_Context, PatchedObject.NewIdentity()) { Value = Initial_Value };

        [VL.Core.CompilerServices.CreateDefaultAttribute]
        public static Integrator_P<T> CreateDefault<TWitness>() where TWitness : struct
            => Create<TWitness>(NodeContext.CurrentRoot, AdaptiveWitness<TWitness>.CreateDefault<T>());

        public Integrator_P<T> Step<TWitness>(T Step) where TWitness : struct
        {
            // The new value is the old one plus the step; a value of 2 with steps of 0.5 gives
            // 2.5, then 3.
            AdaptiveWitness<TWitness>.Get<OperatorPlusFunc>("OperatorPlus")(Value, Step, out var value);
            // In an immutable context only the returned copy holds the sum, and this instance
            // keeps the old value.
            if (Context.IsImmutable)
                return new Integrator_P<T>(this) { Value = value };
            Value = value;
            return this;
        }

        public Integrator_P<T> GetValue(out T Value)
        {
            Value = this.Value;
            return this;
        }

        protected override IVLObject __With__(IReadOnlyDictionary<string, object> values)
            => values.TryGetValue(nameof(Value), out var value) ? new Integrator_P<T>(this) { Value = (T)value } : this;

        protected override object __ReadProperty__(string key) => key == nameof(Value) ? (object)Value : null;

        public void Dispose()
        {
        }
    }
}
