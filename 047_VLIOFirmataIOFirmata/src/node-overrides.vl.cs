namespace _VL_IO_Firmata_.IO.Firmata
{
    #pragma warning disable 105
    using global::IO.Firmata.DeviceStuff;
    using global::IO.Firmata;
    using global::VL.Lib.Collections;
    using global::System;
    using global::System.Collections.Generic;
    using global::System.Linq;
    using global::System.Reflection;
    using global::System.Runtime.CompilerServices;
    using global::VL.Lang;
    using Math = System.Math;
    #pragma warning restore 105

    partial class Decoder
    {

        /// <summary>
        /// Returns a Decoder carrying the given state: in an immutable context it reuses or copies
        /// this instance, and otherwise it changes this instance in place.
        /// </summary>
        internal _VL_IO_Firmata_.IO.Firmata.Decoder __WITH__(global::System.Object state)
        {
            global::_VL_IO_Firmata_.IO.Firmata.Decoder node1158OUT;
            if (this.__GetContext__().IsImmutable)
            {
                // If the state is equal (object.Equals, so two nulls also match), the same
                // instance is returned and nothing is copied.
                if (object.Equals(state, this.State))
                    node1158OUT = this;
                else
                {
                    // The copy receives the new State, so the original instance keeps its old
                    // value.
                    node1158OUT = new _VL_IO_Firmata_.IO.Firmata.Decoder(other: this);
                    node1158OUT.State = state;
                }
                return node1158OUT;
            }
            else
            {
                // In a mutable context, callers holding this instance see the new State.
                this.State = state; return this;
            }
        }
    }

    partial class Decoder
    {
        /// <summary>
        /// Reads the state entry from the dictionary by its generated key and forwards it to
        /// __WITH__.
        /// </summary>
        protected override global::VL.Core.IVLObject __With__(global::System.Collections.Generic.IReadOnlyDictionary<string, object> values)
            => __WITH__(global::VL.AppServices.CompilationHelper.GetValueOrExisting<global::System.Object>(values, "__if_Du1f2ygOkOAOZgnNpEABSz", ref State));
    }
}
