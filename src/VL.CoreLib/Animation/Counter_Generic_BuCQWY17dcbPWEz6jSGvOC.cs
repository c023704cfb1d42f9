/*
 * Keeps a running value of any type that steps by an increment. Up adds the increment and Down
 * subtracts it, using the arithmetic a witness struct supplies, and Reset jumps to the stored
 * default. Every change goes through __With__. In an immutable context, __With__ returns a new
 * instance with the same context and identity when a field differs; otherwise it overwrites the
 * fields in place. Either way, callers must keep the returned instance. Update only replaces
 * Increment and Default, so a new increment counts in a frame only if Update runs before Up or
 * Down.
 */
namespace _CoreLibBasics_.Animation.FrameBased.Advanced
{
    /// <summary>
    /// Counter: Up adds the increment, Down subtracts it, Reset goes back to the default value.
    /// Update takes the increment and the default value.
    /// </summary>
    [global::System.Serializable]
    [VL.Core.ElementAttribute(PersistentId = "BuCQWY17dcbPWEz6jSGvOC")]
    public class Counter_Generic_BuCQWY17dcbPWEz6jSGvOC<T> : global::VL.Core.VLObject
    {
        [VL.Core.ElementAttribute(Name = "Value")]
        public T Value;

        [VL.Core.ElementAttribute(Name = "Increment")]
        public T Increment;

        [VL.Core.ElementAttribute(Name = "Default")]
        public T Default;

        public Counter_Generic_BuCQWY17dcbPWEz6jSGvOC(global::VL.Core.NodeContext context, uint identity, T Value, T Increment, T Default) :
                base(context, identity)
        {
            this.Value = Value;
            this.Increment = Increment;
            this.Default = Default;
        }

        public Counter_Generic_BuCQWY17dcbPWEz6jSGvOC<T> __With__(T Value, T Increment, T Default)
        {
            if (Context.IsImmutable)
            {
                // Compares field by field with the type's default equality comparer; when nothing
                // changed, the same instance comes back and no new object is made.
                var comparer = global::System.Collections.Generic.EqualityComparer<T>.Default;
                return !(comparer.Equals(Value, this.Value) && comparer.Equals(Increment, this.Increment) && comparer.Equals(Default, this.Default))
                    ? new Counter_Generic_BuCQWY17dcbPWEz6jSGvOC<T>(Context, Identity, Value, Increment, Default) : this;
            }
            else
            {
                this.Value = Value;
                this.Increment = Increment;
                this.Default = Default;
                return this;
            }
        }

        [VL.Core.CompilerServices.CreateNewAttribute()]
        public static Counter_Generic_BuCQWY17dcbPWEz6jSGvOC<T> Create<TWitness>(global::VL.Core.NodeContext Node_Context)
            where TWitness : struct, global::_CoreLibBasics_.Primitive.Advanced.Adaptive.IAdaptiveCreateDefault<T>
        {
            // Throws InsufficientExecutionStackException when too little stack is left to go on.
            global::System.Runtime.CompilerServices.RuntimeHelpers.EnsureSufficientExecutionStack();
            default(TWitness).CreateDefault(out T initial);
            // All three fields start as the witness's default value, so an Up before any Update
            // adds that value as the increment.
            return new Counter_Generic_BuCQWY17dcbPWEz6jSGvOC<T>(Node_Context, VL.Core.VLObject.NewIdentity(), initial, initial, initial);
        }

        public Counter_Generic_BuCQWY17dcbPWEz6jSGvOC<T> Update(T Increment_In, T Default_In) => this.__With__(Value, Increment_In, Default_In);

        public Counter_Generic_BuCQWY17dcbPWEz6jSGvOC<T> Up<TWitness>()
            where TWitness : struct, global::_CoreLibBasics_.Math.Adaptive.IAdaptiveOperatorPlus<T>
        {
            // The sum uses the stored Increment: Value 3 with Increment 2 gives 5, and a following
            // Down gives 3 again.
            return this.__With__(default(TWitness).OperatorPlus(Value, Increment), Increment, Default);
        }

        public Counter_Generic_BuCQWY17dcbPWEz6jSGvOC<T> Down<TWitness>()
            where TWitness : struct, global::_CoreLibBasics_.Math.Adaptive.IAdaptiveOperatorMinus<T>
        {
            return this.__With__(default(TWitness).OperatorMinus(Value, Increment), Increment, Default);
        }

        /// <summary>
        /// Increment and Default stay as they are; only Value takes the default.
        /// </summary>
        public Counter_Generic_BuCQWY17dcbPWEz6jSGvOC<T> Reset() => this.__With__(Default, Increment, Default);

        public Counter_Generic_BuCQWY17dcbPWEz6jSGvOC<T> GetValue(out T Value_Out)
        {
            Value_Out = Value;
            return this;
        }

        [VL.Core.CompilerServices.CreateDefaultAttribute()]
        public static Counter_Generic_BuCQWY17dcbPWEz6jSGvOC<T> CreateDefault<TWitness>()
            where TWitness : struct, global::_CoreLibBasics_.Primitive.Advanced.Adaptive.IAdaptiveCreateDefault<T>
        {
            default(TWitness).CreateDefault(out T initial);
            return new Counter_Generic_BuCQWY17dcbPWEz6jSGvOC<T>(VL.Core.NodeContext.Default, VL.Core.VLObject.NewIdentity(), initial, initial, initial);
        }
    }
}
