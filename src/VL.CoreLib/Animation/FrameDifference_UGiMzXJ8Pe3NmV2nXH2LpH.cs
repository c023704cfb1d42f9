/*
 * Gives, per update, how far the input moved since the previous update: the witness's subtraction
 * of the stored last input from the new one, after which the new input is stored. The first update
 * subtracts the witness's default value, which is the only starting state that Create and
 * CreateDefault set. State changes go through __With__, which in an immutable context yields a new
 * instance with the same context and identity when the stored value differs.
 */
namespace _CoreLibBasics_.Animation.FrameBased
{
    /// <summary>
    /// Difference of the input to the input of the previous update (frame based). The first
    /// update measures from the witness's default value.
    /// </summary>
    [global::System.Serializable]
    [VL.Core.ElementAttribute(PersistentId = "UGiMzXJ8Pe3NmV2nXH2LpH")]
    public class FrameDifference_UGiMzXJ8Pe3NmV2nXH2LpH<T> : global::VL.Core.VLObject
    {
        [VL.Core.ElementAttribute(Name = "Last Value")]
        public T Last_Value;

        public FrameDifference_UGiMzXJ8Pe3NmV2nXH2LpH(global::VL.Core.NodeContext context, uint identity, T Last_Value) :
                base(context, identity)
        {
            this.Last_Value = Last_Value;
        }

        public FrameDifference_UGiMzXJ8Pe3NmV2nXH2LpH<T> __With__(T Last_Value)
        {
            if (Context.IsImmutable)
            {
                return !global::System.Collections.Generic.EqualityComparer<T>.Default.Equals(Last_Value, this.Last_Value)
                    ? new FrameDifference_UGiMzXJ8Pe3NmV2nXH2LpH<T>(Context, Identity, Last_Value) : this;
            }
            else
            {
                this.Last_Value = Last_Value;
                return this;
            }
        }

        [VL.Core.CompilerServices.CreateNewAttribute()]
        public static FrameDifference_UGiMzXJ8Pe3NmV2nXH2LpH<T> Create<TWitness>(global::VL.Core.NodeContext Node_Context)
            where TWitness : struct, global::_CoreLibBasics_.Primitive.Advanced.Adaptive.IAdaptiveCreateDefault<T>
        {
            global::System.Runtime.CompilerServices.RuntimeHelpers.EnsureSufficientExecutionStack();
            default(TWitness).CreateDefault(out T initial);
            return new FrameDifference_UGiMzXJ8Pe3NmV2nXH2LpH<T>(Node_Context, VL.Core.VLObject.NewIdentity(), initial);
        }

        public FrameDifference_UGiMzXJ8Pe3NmV2nXH2LpH<T> Update<TWitness>(T Value_In, out T Output_Out)
            where TWitness : struct, global::_CoreLibBasics_.Math.Adaptive.IAdaptiveOperatorMinus<T>
        {
            // Computed before storing, so it always uses the previous input; with a default of 0,
            // for example, inputs 2, 5 and 4 give 2, 3 and -1.
            Output_Out = default(TWitness).OperatorMinus(Value_In, Last_Value);
            // An unchanged input leaves the instance as it is; in an immutable context a changed
            // one returns a new instance, which the caller must keep.
            return this.__With__(Value_In);
        }

        [VL.Core.CompilerServices.CreateDefaultAttribute()]
        public static FrameDifference_UGiMzXJ8Pe3NmV2nXH2LpH<T> CreateDefault<TWitness>()
            where TWitness : struct, global::_CoreLibBasics_.Primitive.Advanced.Adaptive.IAdaptiveCreateDefault<T>
        {
            default(TWitness).CreateDefault(out T initial);
            return new FrameDifference_UGiMzXJ8Pe3NmV2nXH2LpH<T>(VL.Core.NodeContext.Default, VL.Core.VLObject.NewIdentity(), initial);
        }
    }
}
