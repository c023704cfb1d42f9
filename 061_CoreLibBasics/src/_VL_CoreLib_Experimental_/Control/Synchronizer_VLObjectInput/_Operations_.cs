/*
 * Runs one step of a synchronizer. Default create and update delegates and a default input
 * sequence are obtained from a witness struct and passed to the synchronizer's Update. Update's
 * result becomes the return value, and the outputs spread it yields is discarded.
 */
using System;
using System.Collections.Generic;

namespace _VL_CoreLib_Experimental_.Control.Synchronizer_VLObjectInput {
    [System.Serializable]
    [VL.Core.ElementAttribute(TracingId = 40571u)]
    public static class _Operations_ {
        public static VL.Lib.Control.SynchronizerVLObjectInput<TState, T2, T1> __RunSynchronizer_VLObjectInput<TWitness, TState, T2, T1>(VL.Lib.Control.SynchronizerVLObjectInput<TState, T2, T1> Input_In) where TWitness : struct, _CoreLibBasics_.Primitive.Advanced.Adaptive.IAdaptiveCreateDefault<System.Func<TState, T2, System.Tuple<TState, T1>>>, _CoreLibBasics_.Primitive.Advanced.Adaptive.IAdaptiveCreateDefault<System.Collections.Generic.IEnumerable<T2>>, _CoreLibBasics_.Primitive.Advanced.Adaptive.IAdaptiveCreateDefault<System.Func<T2, TState>> where T2 : VL.Core.IVLObject {
            TWitness witness;
            // The witness is a default struct value with no state of its own; the three
            // CreateDefault calls pick their overloads by the out parameter's type.
            witness = default(TWitness);
            System.Func<T2, TState> create;
            witness.CreateDefault(out create);
            System.Func<TState, T2, System.Tuple<TState, T1>> update;
            witness.CreateDefault(out update);
            System.Collections.Generic.IEnumerable<T2> inputs;
            witness.CreateDefault(out inputs);
            VL.Lib.Control.SynchronizerVLObjectInput<TState, T2, T1> result;
            VL.Lib.Collections.Spread<T1> outputs;
            result = Input_In.Update(inputs, create, update, out outputs);
            return result;
        }
    }
}
