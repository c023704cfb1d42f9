/*
 * Generic counter that keeps a value between a minimum and a maximum. Create and CreateDefault
 * fill every field with the witness's default value. Update swaps in new bounds, increment and
 * default without touching the value. Up, Down and Reset each compute an unclamped target and pass
 * it to Step, which clamps it and records which bound stopped it. Every change goes through
 * __With__, which either mutates this instance or, under an immutable context, returns a copy, so
 * callers must keep the returned instance.
 */
namespace _CoreLibBasics_.Animation.FrameBased.Advanced
{
    using _CoreLibBasics_.Math.Adaptive;

    /// <summary>
    /// Counter kept within Minimum..Maximum: Up and Down step by the increment and stop at the
    /// bounds; Underflow / Overflow tell that the last step was stopped at the minimum / maximum.
    /// Reset goes back to the default (within the bounds).
    /// </summary>
    [global::System.Serializable]
    [VL.Core.ElementAttribute(PersistentId = "Vp5Ua0DUXFiOP7AUvv4sYt")]
    public class CounterClamp_Generic_Vp5Ua0DUXFiOP7AUvv4sYt<T> : global::VL.Core.VLObject
    {
        /// <summary>
        /// Value is the current count, and Default is the target that Reset clamps into range.
        /// </summary>
        public T Value, Minimum, Maximum, Increment, Default;
        public bool Underflow, Overflow;

        public CounterClamp_Generic_Vp5Ua0DUXFiOP7AUvv4sYt(global::VL.Core.NodeContext context, uint identity, T Value, T Minimum, T Maximum, T Increment, T Default, bool Underflow, bool Overflow) : base(context, identity)
        {
            this.Value = Value;
            this.Minimum = Minimum;
            this.Maximum = Maximum;
            this.Increment = Increment;
            this.Default = Default;
            this.Underflow = Underflow;
            this.Overflow = Overflow;
        }

        public CounterClamp_Generic_Vp5Ua0DUXFiOP7AUvv4sYt<T> __With__(T Value, T Minimum, T Maximum, T Increment, T Default, bool Underflow, bool Overflow)
        {
            // Under an immutable context the old instance stays unchanged and a copy with the new
            // fields is returned; otherwise the fields are overwritten in place and this is
            // returned.
            if (Context.IsImmutable)
                return new CounterClamp_Generic_Vp5Ua0DUXFiOP7AUvv4sYt<T>(Context, Identity, Value, Minimum, Maximum, Increment, Default, Underflow, Overflow);
            this.Value = Value;
            this.Minimum = Minimum;
            this.Maximum = Maximum;
            this.Increment = Increment;
            this.Default = Default;
            this.Underflow = Underflow;
            this.Overflow = Overflow;
            return this;
        }

        [VL.Core.CompilerServices.CreateNewAttribute()]
        public static CounterClamp_Generic_Vp5Ua0DUXFiOP7AUvv4sYt<T> Create<TWitness>(global::VL.Core.NodeContext Node_Context)
            where TWitness : struct, global::_CoreLibBasics_.Primitive.Advanced.Adaptive.IAdaptiveCreateDefault<T>
        {
            // Throws InsufficientExecutionStackException when little stack is left, before any
            // object is made.
            global::System.Runtime.CompilerServices.RuntimeHelpers.EnsureSufficientExecutionStack();
            default(TWitness).CreateDefault(out T d);
            return new CounterClamp_Generic_Vp5Ua0DUXFiOP7AUvv4sYt<T>(Node_Context, VL.Core.VLObject.NewIdentity(), d, d, d, d, d, false, false);
        }

        /// <summary>
        /// Value and both flags are carried over unchanged, so narrowing the bounds does not
        /// re-clamp Value until the next Up, Down or Reset.
        /// </summary>
        public CounterClamp_Generic_Vp5Ua0DUXFiOP7AUvv4sYt<T> Update(T Minimum_In, T Maximum_In, T Increment_In, T Default_In)
            => __With__(Value, Minimum_In, Maximum_In, Increment_In, Default_In, Underflow, Overflow);

        CounterClamp_Generic_Vp5Ua0DUXFiOP7AUvv4sYt<T> Step<TWitness>(T unclamped)
            where TWitness : struct, IAdaptiveOperatorLess<T>, IAdaptiveOperatorGreater<T>
        {
            var witness = default(TWitness);
            // The lower bound is tested first and the upper one only when not under, so at most
            // one flag is set. With Minimum 0, Maximum 10, Value 9 and Increment 3, Up gives 12,
            // so Value becomes 10 and Overflow is true. Down from 1 gives -2, so Value becomes 0
            // and Underflow is true.
            var under = witness.OperatorLess(unclamped, Minimum);
            var over = !under && witness.OperatorGreater(unclamped, Maximum);
            return __With__(under ? Minimum : over ? Maximum : unclamped, Minimum, Maximum, Increment, Default, under, over);
        }

        public CounterClamp_Generic_Vp5Ua0DUXFiOP7AUvv4sYt<T> Up<TWitness>()
            where TWitness : struct, IAdaptiveOperatorPlus<T>, IAdaptiveOperatorLess<T>, IAdaptiveOperatorGreater<T>
            => Step<TWitness>(default(TWitness).OperatorPlus(Value, Increment));

        public CounterClamp_Generic_Vp5Ua0DUXFiOP7AUvv4sYt<T> Down<TWitness>()
            where TWitness : struct, IAdaptiveOperatorMinus<T>, IAdaptiveOperatorLess<T>, IAdaptiveOperatorGreater<T>
            => Step<TWitness>(default(TWitness).OperatorMinus(Value, Increment));

        /// <summary>
        /// Steps to Default rather than assigning it, so a Default outside the bounds is clamped
        /// and sets the matching flag.
        /// </summary>
        public CounterClamp_Generic_Vp5Ua0DUXFiOP7AUvv4sYt<T> Reset<TWitness>()
            where TWitness : struct, IAdaptiveOperatorLess<T>, IAdaptiveOperatorGreater<T>
            => Step<TWitness>(Default);

        public CounterClamp_Generic_Vp5Ua0DUXFiOP7AUvv4sYt<T> GetValue(out T Value_Out, out bool Underflow_Out, out bool Overflow_Out)
        {
            Value_Out = Value;
            Underflow_Out = Underflow;
            Overflow_Out = Overflow;
            return this;
        }

        [VL.Core.CompilerServices.CreateDefaultAttribute()]
        public static CounterClamp_Generic_Vp5Ua0DUXFiOP7AUvv4sYt<T> CreateDefault<TWitness>()
            where TWitness : struct, global::_CoreLibBasics_.Primitive.Advanced.Adaptive.IAdaptiveCreateDefault<T>
        {
            // Every value field gets the same default, both flags start false, and the context is
            // NodeContext.Default.
            default(TWitness).CreateDefault(out T d);
            return new CounterClamp_Generic_Vp5Ua0DUXFiOP7AUvv4sYt<T>(VL.Core.NodeContext.Default, VL.Core.VLObject.NewIdentity(), d, d, d, d, d, false, false);
        }
    }
}
