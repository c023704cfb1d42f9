/*
 * A sample-and-hold node: SetValue replaces the held value only when Sample is true and otherwise
 * returns the same instance untouched, while GetValue reads the held value. Every call returns the
 * instance to keep, which in an immutable context may be a new one.
 */
namespace _CoreLibBasics_.Control
{
    /// <summary>
    /// Sample and hold: SetValue takes the input only while Sample is set; GetValue returns the
    /// value held since the last sample.
    /// </summary>
    [global::System.Serializable]
    [VL.Core.ElementAttribute(PersistentId = "RESwCzqU3iTMc4Ig82Av03")]
    public class SPH_RESwCzqU3iTMc4Ig82Av03<T> : global::VL.Core.VLObject
    {
        [VL.Core.ElementAttribute(Name = "Value")]
        public T Value;

        public SPH_RESwCzqU3iTMc4Ig82Av03(global::VL.Core.NodeContext context, uint identity, T Value) :
                base(context, identity)
        {
            this.Value = Value;
        }

        public SPH_RESwCzqU3iTMc4Ig82Av03<T> __With__(T Value)
        {
            if (Context.IsImmutable)
            {
                return !global::System.Collections.Generic.EqualityComparer<T>.Default.Equals(Value, this.Value)
                    ? new SPH_RESwCzqU3iTMc4Ig82Av03<T>(Context, Identity, Value) : this;
            }
            else
            {
                this.Value = Value;
                return this;
            }
        }

        [VL.Core.CompilerServices.CreateNewAttribute()]
        public static SPH_RESwCzqU3iTMc4Ig82Av03<T> Create(global::VL.Core.NodeContext Node_Context, T Initial_Value)
        {
            global::System.Runtime.CompilerServices.RuntimeHelpers.EnsureSufficientExecutionStack();
            return new SPH_RESwCzqU3iTMc4Ig82Av03<T>(Node_Context, VL.Core.VLObject.NewIdentity(), Initial_Value);
        }

        public SPH_RESwCzqU3iTMc4Ig82Av03<T> SetValue(T Value_In, bool Sample_In)
        {
            // With Sample false the input is ignored entirely, even on the first call, so GetValue
            // keeps returning the initial value.
            return Sample_In ? this.__With__(Value_In) : this;
        }

        public SPH_RESwCzqU3iTMc4Ig82Av03<T> GetValue(out T Value_Out)
        {
            Value_Out = Value;
            return this;
        }

        [VL.Core.CompilerServices.CreateDefaultAttribute()]
        public static SPH_RESwCzqU3iTMc4Ig82Av03<T> CreateDefault()
        {
            // This default starts from default(T), e.g. 0 or null; the overload with a witness
            // below lets the element type supply its own starting value.
            return new SPH_RESwCzqU3iTMc4Ig82Av03<T>(VL.Core.NodeContext.Default, VL.Core.VLObject.NewIdentity(), default(T));
        }

        public static SPH_RESwCzqU3iTMc4Ig82Av03<T> CreateDefault<TWitness>()
            where TWitness : struct, global::_CoreLibBasics_.Primitive.Advanced.Adaptive.IAdaptiveCreateDefault<T>
        {
            // The witness is a struct, so default(TWitness) needs no allocation, and its
            // CreateDefault gives the initial value, e.g. an empty builder instead of null.
            default(TWitness).CreateDefault(out T initial);
            return new SPH_RESwCzqU3iTMc4Ig82Av03<T>(VL.Core.NodeContext.Default, VL.Core.VLObject.NewIdentity(), initial);
        }
    }
}
