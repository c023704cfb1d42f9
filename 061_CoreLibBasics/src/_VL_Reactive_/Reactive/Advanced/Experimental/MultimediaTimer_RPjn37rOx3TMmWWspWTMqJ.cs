/*
 * Wraps a multimedia timer observable as a node, with the same structure as the busy-wait timer
 * node but fewer settings. Update passes an integer period, a mode and the reset and enable flags
 * to the owned timer, then returns its clock observable and last period. Create allocates the
 * timer, Dispose_ releases it, and __RunMultimediaTimer drives one Update with fixed inputs.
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
    [Element(TracingId = 37611u, PersistentId = "RPjn37rOx3TMmWWspWTMqJ")]
    public class MultimediaTimer_RPjn37rOx3TMmWWspWTMqJ : VLObject, IDisposable
    {
        /// <summary>
        /// Parsed once, when the class is initialised, from the text Periodic; it is used only as
        /// the mode input of __RunMultimediaTimer.
        /// </summary>
        private static VL.Core.TimerMode __Mode1 = CompilationHelper.Deserialize<VL.Core.TimerMode>(
            @"Periodic");
        /// <summary>
        /// Created in Create and disposed in Dispose_. CreateDefault leaves it null, so only nodes
        /// built by Create can run Update or Dispose_.
        /// </summary>
        [Element(TracingId = 37622u, PersistentId = "Q9xSS21VSnjPpD3jEC8DSi")]
        public MultimediaTimerObservable Timer;
        #region constructor
        public MultimediaTimer_RPjn37rOx3TMmWWspWTMqJ(NodeContext context, uint identity, MultimediaTimerObservable Timer) : base(context, identity)
        {
            this.Timer = Timer;
        }
        /// <summary>
        /// In an immutable context, a new node sharing context and identity is made only when a
        /// different timer is passed; otherwise this is returned. In a mutable context the field is
        /// replaced and this is returned.
        /// </summary>
        public MultimediaTimer_RPjn37rOx3TMmWWspWTMqJ __With__(MultimediaTimerObservable Timer)
        {
            if (Context.IsImmutable)
            {
                var clone = ReferenceEquals(Timer, this.Timer) ? this : new MultimediaTimer_RPjn37rOx3TMmWWspWTMqJ(Context, Identity, Timer);
                return clone;
            }
            else
            {
                this.Timer = Timer;
                return this;
            }
        }
        
        [CreateNew()]
        public static MultimediaTimer_RPjn37rOx3TMmWWspWTMqJ Create(NodeContext Node_Context)
        {
            RuntimeHelpers.EnsureSufficientExecutionStack();
            var Timer = new MultimediaTimerObservable();
            return new MultimediaTimer_RPjn37rOx3TMmWWspWTMqJ(Node_Context, VLObject.NewIdentity(), Timer);
        }
        public MultimediaTimer_RPjn37rOx3TMmWWspWTMqJ Update(int Period_In, VL.Core.TimerMode Mode_In, bool Reset_Counter_In, bool Enabled_In, out IObservable<TimerClock> Result_Out, out float Last_Period_Out)
        {
            var node = this;
            
            var Timer = this.Timer;
            
            // Last_Period is declared inline as the first argument because the timer's Update puts
            // its out parameter before the inputs.
            var Result = Timer.Update(out var Last_Period, Period_In, Mode_In, Reset_Counter_In, Enabled_In);

            Result_Out = Result;
            Last_Period_Out = Last_Period;
            
            var node_clone = node.__With__(Timer);

            return node_clone;
            
            
        }

        public MultimediaTimer_RPjn37rOx3TMmWWspWTMqJ Dispose_()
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
        public static MultimediaTimer_RPjn37rOx3TMmWWspWTMqJ CreateDefault()
        {
            return new MultimediaTimer_RPjn37rOx3TMmWWspWTMqJ(NodeContext.Default, VLObject.NewIdentity(), null);
        }

        public static MultimediaTimer_RPjn37rOx3TMmWWspWTMqJ __RunMultimediaTimer(MultimediaTimer_RPjn37rOx3TMmWWspWTMqJ Input_In)
        {
            // Fixed run: a period of 100, periodic mode, no counter reset and enabled set to true.
            // Both outputs go to discarded locals, so only the node is returned.
            var node_clone_1_Run = Input_In.Update((int)100, __Mode1, (bool)false, (bool)true, out var _____Result__UNUSED_46_out, out var _____Last_Period__UNUSED_33_out);

            return node_clone_1_Run;
        }

        void IDisposable.Dispose()
        {
            // IDisposable.Dispose has no return value, so the node returned by Dispose_ is
            // dropped.
            var node_clone_1_Dispose = Dispose_();
        }
        #endregion
    }
}
