/*
 * Delays values by a time span measured on a clock. Update stamps each inserted value with the
 * clock's current seconds and queues it, then drops entries that have aged past Duration and
 * outputs a value chosen from the held Prev and the queue's head entries. FIFO and Prev carry this
 * state between calls. Create, __Create__ and CreateDefault build the starting state, and Update
 * returns its result through __With__, which mutates this instance or, when the context is
 * immutable, returns a new one.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

using VL.Core;
using VL.Core.CompilerServices;
using VL.Lib.Animation;

using _CoreLibBasics_.Primitive.Advanced.Adaptive;

using static VL.Lib.Control.SwitchNodes;

namespace _VL_Animation_.Animation
{
    [Serializable]
    [Element(TracingId = 14807u, PersistentId = "IdvSxYASvkgOhJLGiNGDdg")]
    public class Delay<T2, T1> : VLObject
        where T2 : IClock
    {
        [Element(TracingId = 14848u, PersistentId = "SKALYzeZFhEOZQCfpYDhrz")]
        public T2 Clock;

        [Element(TracingId = 14811u, PersistentId = "Lz7Asho6xQOOQ1cOT7dfp6")]
        public Queue<KeyValuePair<double, T1>> FIFO;

        [Element(TracingId = 14843u, PersistentId = "TSv8aqrpv9dN4arWanhJUR")]
        public KeyValuePair<double, T1> Prev;

        public Delay(NodeContext context, uint identity, T2 Clock, Queue<KeyValuePair<double, T1>> FIFO, KeyValuePair<double, T1> Prev)
            : base(context, identity)
        {
            this.Clock = Clock;
            this.FIFO = FIFO;
            this.Prev = Prev;
        }

        public Delay<T2, T1> __With__(T2 Clock, Queue<KeyValuePair<double, T1>> FIFO, KeyValuePair<double, T1> Prev)
        {
            if (Context.IsImmutable)
            {
                // FIFO is compared by reference, so entries that Update adds to or removes from
                // the same queue in place do not count as a change.
                var unchanged = EqualityComparer<T2>.Default.Equals(Clock, this.Clock)
                    && ReferenceEquals(FIFO, this.FIFO)
                    && EqualityComparer<KeyValuePair<double, T1>>.Default.Equals(Prev, this.Prev);
                return unchanged ? this : new Delay<T2, T1>(Context, Identity, Clock, FIFO, Prev);
            }

            this.Clock = Clock;
            this.FIFO = FIFO;
            this.Prev = Prev;
            return this;
        }

        public static Delay<T2, T1> Create<TWitness>(NodeContext Node_Context, T2 Clock_In)
            where TWitness : struct, IAdaptiveCreateDefault<KeyValuePair<double, T1>>
        {
            RuntimeHelpers.EnsureSufficientExecutionStack();
            var witness = default(TWitness);
            // Prev starts from the witness default, and the queue always starts empty here.
            witness.CreateDefault(out KeyValuePair<double, T1> prev);
            var fifo = new Queue<KeyValuePair<double, T1>>();
            return new Delay<T2, T1>(Node_Context, VLObject.NewIdentity(), Clock_In, fifo, prev);
        }

        public Delay<T2, T1> Update(T1 Value_In, bool Insert_In, float Duration_In, T1 Reset_Value_In, bool Reset_In, out T1 Output_Out, out int Count_Out)
        {
            var dur = Duration_In ;
            var now = Clock.Time.Seconds;

            var fifo = FIFO;

            if (Insert_In)
            {
                var val = new KeyValuePair<double, T1>(now, Value_In);
                fifo.Enqueue(val);
            }

            var lastVal = Prev;

            // Reset runs after Insert, so a value inserted in the same call is cleared too, and
            // the reset value becomes both the held value and the only queued entry.
            if (Reset_In)
            {
                var val = new KeyValuePair<double, T1>(now, Reset_Value_In);
                fifo.Clear();
                lastVal = val;
                fifo.Enqueue(val);
            }

            var count = fifo.Count;
            // Example: with Duration 2 and the clock at 10 seconds, thresh is 8, so an entry
            // stamped 7 is dropped and one stamped 8.5 stays.
            var thresh = now - dur;
            var fifoTemp = fifo;
            var lastValTemp = lastVal;
            // Each pass either breaks or dequeues exactly one entry, and there are only count
            // passes, so Peek never runs on an empty queue.
            for (var i = 0; i < count; i++)
            {
                var firstVal = fifoTemp.Peek();
                var firstTime = firstVal.Key;
                var tooOld = firstTime <= thresh;
                lastValTemp = Switch(tooOld, lastValTemp, firstVal);
                // An entry stamped exactly at thresh counts as too old for the Switch but still
                // stops the loop, so it stays queued.
                if (firstTime >= thresh)
                    break;
                else
                    _ = fifoTemp.Dequeue();
            }

            Output_Out = lastValTemp.Value;
            // This is the queue length before aged entries were removed in the loop.
            Count_Out = count;

            return __With__(Clock, fifoTemp, lastValTemp);
        }

        [CreateDefault]
        public static Delay<T2, T1> CreateDefault<TWitness>()
            where TWitness : struct, IAdaptiveCreateDefault<KeyValuePair<double, T1>>, IAdaptiveCreateDefault<Queue<KeyValuePair<double, T1>>>
        {
            var witness = default(TWitness);
            witness.CreateDefault(out KeyValuePair<double, T1> prev);
            witness.CreateDefault(out Queue<KeyValuePair<double, T1>> fifo);
            // No NodeContext is given here, so the shared default context and a default clock are
            // used.
            return new Delay<T2, T1>(NodeContext.Default, VLObject.NewIdentity(), default(T2), fifo, prev);
        }

        [CreateNew]
        public static Delay<T2, T1> __Create__<TWitness>(NodeContext Node_Context_In)
            where TWitness : struct, IAdaptiveCreateDefault<T2>, IAdaptiveCreateDefault<KeyValuePair<double, T1>>
        {
            RuntimeHelpers.EnsureSufficientExecutionStack();
            var witness = default(TWitness);
            // The clock comes from the witness default, unlike Create, which takes it from the
            // caller.
            witness.CreateDefault(out T2 clock);
            return Create<TWitness>(Node_Context_In, clock);
        }
    }
}
