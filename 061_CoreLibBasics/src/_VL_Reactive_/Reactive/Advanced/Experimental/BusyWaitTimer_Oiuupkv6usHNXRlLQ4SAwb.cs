/*
 * Wraps a busy-wait timer observable as a node. Create allocates the timer. Update forwards
 * period, wait accuracy, mode, thread apartment state and the reset and enable flags to the timer,
 * then passes back its clock observable and last measured period. Dispose_, also reached through
 * IDisposable, disposes the timer. After each step __With__ stores the same timer again, so the
 * node object itself is returned.
 */
using System;
using System.Reactive.Concurrency;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using System.Reactive.Threading.Tasks;
using System.Runtime.CompilerServices;
using System.Threading;
using VL.Core;
using VL.Core.CompilerServices;
using VL.Lang;
using VL.Lib.Basics.Resources;
using CancellationToken = System.Threading.CancellationToken;
using Observable = System.Reactive.Linq.ObservableEx;
using String = System.String;
using VL.Lib.Reactive;
namespace _VL_Reactive_.Reactive.Advanced.Experimental
{
    [System.Serializable]
    [Element(TracingId = 37686u, PersistentId = "Oiuupkv6usHNXRlLQ4SAwb")]
    public class BusyWaitTimer_Oiuupkv6usHNXRlLQ4SAwb : VLObject, IDisposable
    {
        /// <summary>
        /// Owned by this node: it is created in Create and disposed in Dispose_. Instances from
        /// CreateDefault hold null here, so Update and Dispose_ need a node made by Create.
        /// </summary>
        [Element(TracingId = 37699u, PersistentId = "QW4xH5PBnO7MEWc4ULTm58")]
        public BusyWaitTimerObservable Timer;
        #region constructor
        public BusyWaitTimer_Oiuupkv6usHNXRlLQ4SAwb(NodeContext context, uint identity, BusyWaitTimerObservable Timer) : base(context, identity)
        {
            this.Timer = Timer;
        }
        /// <summary>
        /// In an immutable context, a different timer yields a new node with the same context and
        /// identity, and the same reference yields this; in a mutable context the field is
        /// overwritten in place.
        /// </summary>
        public BusyWaitTimer_Oiuupkv6usHNXRlLQ4SAwb __With__(BusyWaitTimerObservable Timer)
        {
            if (Context.IsImmutable)
            {
                var clone = ReferenceEquals(Timer, this.Timer) ? this : new BusyWaitTimer_Oiuupkv6usHNXRlLQ4SAwb(Context, Identity, Timer);
                return clone;
            }
            else
            {
                this.Timer = Timer;
                return this;
            }
        }
        
        [CreateNew()]
        public static BusyWaitTimer_Oiuupkv6usHNXRlLQ4SAwb Create(NodeContext Node_Context)
        {
            RuntimeHelpers.EnsureSufficientExecutionStack();
            var Timer = new BusyWaitTimerObservable();
            return new BusyWaitTimer_Oiuupkv6usHNXRlLQ4SAwb(Node_Context, VLObject.NewIdentity(), Timer);
        }
        public BusyWaitTimer_Oiuupkv6usHNXRlLQ4SAwb Update(float Period_In, int Wait_Accuracy_In, VL.Core.TimerMode Mode_In, ApartmentState Thread_Apartment_State_In, bool Reset_Counter_In, bool Enabled_In, out IObservable<TimerClock> Result_Out, out float Last_Period_Out)
        {
            var node = this;
            
            var Timer = this.Timer;
            
            // The timer's Update takes the last-period out parameter first, ahead of the inputs,
            // unlike the signature of this method.
            var Result = Timer.Update(out var Last_Period, Period_In, Wait_Accuracy_In, Mode_In, Thread_Apartment_State_In, Reset_Counter_In, Enabled_In);

            Result_Out = Result;
            Last_Period_Out = Last_Period;
            
            // Timer is the reference just read from the field, so __With__ returns this in both
            // branches.
            var node_clone = node.__With__(Timer);

            return node_clone;
            
            
        }

        public BusyWaitTimer_Oiuupkv6usHNXRlLQ4SAwb Dispose_()
        {
            var node = this;

            var Timer = this.Timer;

            Timer.Dispose();
            
            var node_clone = node.__With__(Timer);

            return node_clone;
            
            
        }
        #endregion

        #region defaults

        [CreateDefault()]
        public static BusyWaitTimer_Oiuupkv6usHNXRlLQ4SAwb CreateDefault()
        {
            return new BusyWaitTimer_Oiuupkv6usHNXRlLQ4SAwb(NodeContext.Default, VLObject.NewIdentity(), null);
        }

        void IDisposable.Dispose()
        {
            // The returned node is discarded because IDisposable.Dispose returns nothing.
            var node_clone_1_Dispose = Dispose_();
        }
        #endregion
    }
}
