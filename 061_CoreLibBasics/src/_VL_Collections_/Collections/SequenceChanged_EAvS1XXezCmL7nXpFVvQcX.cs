/*
 * Detects whether an incoming sequence differs from the one seen on the previous call by keeping
 * that previous sequence as a spread in the Old field. Update turns the input into a spread and
 * compares it element by element with Old. It sets Result_Out to true when they differ and
 * Unchanged_Out to the opposite. It then stores the new spread as Old through __With__. Before the
 * first Update, Old holds the default spread made by the witness type passed to Create or
 * CreateDefault.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Buffer = System.Buffer;
using System_ = global::System;
using VL.Lib.Basics.Resources;
using VL.Lib.Mathematics;
using VL.Lib.Animation;
using VL.Lib.Reactive;
using VL.Core;
using VL.Core.CompilerServices;
using VL.Lib.Collections;
using VL.Lib.Text;
using _CoreLibBasics_.Primitive.Advanced.Adaptive;

#pragma warning disable CS1591
#pragma warning disable CS1573
#pragma warning disable CS1712

namespace _VL_Collections_.Collections
{
    [System_.Serializable]
    [Element(TracingId = 83429u, PersistentId = "EAvS1XXezCmL7nXpFVvQcX")]
    public class SequenceChanged_EAvS1XXezCmL7nXpFVvQcX<T1> : VLObject
    {
        /// <summary>
        /// The spread from the most recent Update, which the next input is compared against.
        /// </summary>
        [Element(TracingId = 83431u, PersistentId = "BBzn2bqLt0OP7PKyQQICko")]
        public global::VL.Lib.Collections.Spread<T1> Old;
        public SequenceChanged_EAvS1XXezCmL7nXpFVvQcX(
            NodeContext context,
            uint identity,
            global::VL.Lib.Collections.Spread<T1> Old) : base(context, identity)
        {
            this.Old = Old;
        }
        public SequenceChanged_EAvS1XXezCmL7nXpFVvQcX<T1> __With__(
            global::VL.Lib.Collections.Spread<T1> Old)
        {
            // In an immutable context the instance is never changed: it returns this when the same
            // spread reference is passed, and otherwise a new instance with the same Context and
            // Identity.
            if (Context.IsImmutable)
            {
                return ReferenceEquals(Old, this.Old)
                    ? this : new SequenceChanged_EAvS1XXezCmL7nXpFVvQcX<T1>(Context, Identity, Old);
            }
            // In a mutable context the field is simply overwritten.
            this.Old = Old;
            return this;
        }
        [CreateNewAttribute()]
        public static SequenceChanged_EAvS1XXezCmL7nXpFVvQcX<T1> Create<TWitness>(NodeContext Node_Context) where TWitness : struct, IAdaptiveCreateDefault<VL.Lib.Collections.Spread<T1>>
        {
            // Throws InsufficientExecutionStackException when too little stack is left, rather
            // than overflowing during nested creation.
            System_.Runtime.CompilerServices.RuntimeHelpers.EnsureSufficientExecutionStack();
            var __witness = default(TWitness);
            // TWitness is a struct with no state, so its default value is enough to produce the
            // starting spread.
            __witness.CreateDefault(out var __v0);
            var   __v = new SequenceChanged_EAvS1XXezCmL7nXpFVvQcX<T1>(Node_Context, NewIdentity(), __v0);
            return __v;
        }
        public SequenceChanged_EAvS1XXezCmL7nXpFVvQcX<T1> Update<T2>(
            T2 Value_In,
            out bool Result_Out,
            out bool Unchanged_Out) where T2 : global::System.Collections.Generic.IEnumerable<T1>
        {
            var __Value_In = (global::System.Collections.Generic.IEnumerable<T1>)Value_In;
            var __new = global::VL.Lib.Collections.Spread.ToSpread<T1>(__Value_In);
            var __sequenceEqual = global::VL.Lib.Collections.EnumerableNodes.SequenceEqual<T1>(__new, Old);
            // With Old [1, 2], the input [1, 2] gives Result_Out false and Unchanged_Out true,
            // while [1, 3] gives Result_Out true.
            var __result_0 = !__sequenceEqual;
            var __Result_Out0 = default(bool);
            __Result_Out0 = __result_0;
            var __Unchanged_Out0 = default(bool);
            __Unchanged_Out0 = __sequenceEqual;
            Result_Out = __Result_Out0;
            Unchanged_Out = __Unchanged_Out0;
            // The new spread is stored even when unchanged, so the next call compares against this
            // input.
            return __With__(__new);
        }
        [CreateDefaultAttribute()]
        public static SequenceChanged_EAvS1XXezCmL7nXpFVvQcX<T1> CreateDefault<TWitness>() where TWitness : struct, IAdaptiveCreateDefault<VL.Lib.Collections.Spread<T1>>
        {
            var __witness = default(TWitness);
            __witness.CreateDefault(out var __v0);
            var __result = new SequenceChanged_EAvS1XXezCmL7nXpFVvQcX<T1>(NodeContext.Default, NewIdentity(), __v0);
            return __result;
        }
    }
}
