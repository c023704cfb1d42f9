namespace _CoreLibBasics_.Control
{
    /// <summary>
    /// Change detector: compares each input with the value stored by the previous update.
    /// The witness supplies the value the first comparison is made against.
    /// </summary>
    [global::System.Serializable]
    [VL.Core.ElementAttribute(PersistentId = "A8JGbead2bxNdnPybiEqVS")]
    public class Changed_A8JGbead2bxNdnPybiEqVS<T> : global::VL.Core.VLObject
    {
        [VL.Core.ElementAttribute(Name = "Last Value")]
        public T Last_Value;

        /// <summary>
        /// True until the first update: that update reports a change when Changed On Create is set.
        /// </summary>
        [VL.Core.ElementAttribute(Name = "Is First Frame")]
        public bool Is_First_Frame;

        [VL.Core.ElementAttribute(Name = "Changed On Create")]
        public bool Changed_On_Create;

        public Changed_A8JGbead2bxNdnPybiEqVS(global::VL.Core.NodeContext context, uint identity, T Last_Value, bool Is_First_Frame, bool Changed_On_Create) :
                base(context, identity)
        {
            this.Last_Value = Last_Value;
            this.Is_First_Frame = Is_First_Frame;
            this.Changed_On_Create = Changed_On_Create;
        }

        public Changed_A8JGbead2bxNdnPybiEqVS<T> __With__(T Last_Value, bool Is_First_Frame)
        {
            if (Context.IsImmutable)
            {
                return (Is_First_Frame != this.Is_First_Frame || !global::System.Collections.Generic.EqualityComparer<T>.Default.Equals(Last_Value, this.Last_Value))
                    ? new Changed_A8JGbead2bxNdnPybiEqVS<T>(Context, Identity, Last_Value, Is_First_Frame, Changed_On_Create) : this;
            }
            else
            {
                this.Last_Value = Last_Value;
                this.Is_First_Frame = Is_First_Frame;
                return this;
            }
        }

        [VL.Core.CompilerServices.CreateNewAttribute()]
        public static Changed_A8JGbead2bxNdnPybiEqVS<T> Create<TWitness>(global::VL.Core.NodeContext Node_Context, bool Changed_On_Create)
            where TWitness : struct, global::_CoreLibBasics_.Primitive.Advanced.Adaptive.IAdaptiveCreateDefault<T>
        {
            global::System.Runtime.CompilerServices.RuntimeHelpers.EnsureSufficientExecutionStack();
            default(TWitness).CreateDefault(out T initial);
            return new Changed_A8JGbead2bxNdnPybiEqVS<T>(Node_Context, VL.Core.VLObject.NewIdentity(), initial, true, Changed_On_Create);
        }

        /// <summary>
        /// Changed is true when the input differs from the value of the previous update (on the
        /// first update: when Changed On Create is set). Unchanged is its negation.
        /// </summary>
        public Changed_A8JGbead2bxNdnPybiEqVS<T> Update(T Value_In, out bool Changed_Out, out bool Unchanged_Out)
        {
            bool changed = Is_First_Frame
                ? Changed_On_Create
                : !global::System.Collections.Generic.EqualityComparer<T>.Default.Equals(Value_In, Last_Value);
            Changed_Out = changed;
            Unchanged_Out = !changed;
            return this.__With__(Value_In, false);
        }

        [VL.Core.CompilerServices.CreateDefaultAttribute()]
        public static Changed_A8JGbead2bxNdnPybiEqVS<T> CreateDefault<TWitness>()
            where TWitness : struct, global::_CoreLibBasics_.Primitive.Advanced.Adaptive.IAdaptiveCreateDefault<T>
        {
            default(TWitness).CreateDefault(out T initial);
            return new Changed_A8JGbead2bxNdnPybiEqVS<T>(VL.Core.NodeContext.Default, VL.Core.VLObject.NewIdentity(), initial, true, true);
        }
    }
}
