/*
 * Builds VL process nodes that turn per-frame inputs into observables, rebuilding an observable
 * only when an input changed and passing it, with that change flag, to a ToObservableSwitch.
 * ChangeDetector supplies the flags by comparing each input with the one from the previous call.
 * Skip, Timer and OfType keep their last built observable in a field, so unchanged calls hand the
 * same instance on. Switch (Condition) instead picks one of two given observables by a boolean.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Reactive;
using System.Reactive.Joins;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using System.Reactive.Threading.Tasks;
using System.Threading;
using VL.Core;
using VL.Lib.Collections;
using VL.Lib.Basics.Imaging;
using VL.Lib.IO.Notifications;
using VL.Lib.Reactive;

#pragma warning disable CS1591

namespace _VL_Reactive_
{
    namespace Reactive
    {
        /// <summary>
        /// Reports true on the first call whatever the value, afterwards only when default equality
        /// differs from the previous value: Update(3) gives true, Update(3) false, Update(4) true.
        /// </summary>
        internal class ChangeDetector<T>
        {
            private bool initialized;
            private T lastValue;

            public bool Update(T value)
            {
                // The initialized check makes the first value count as a change even when it
                // equals default(T), such as a first Count of 0.
                var changed = !initialized || !EqualityComparer<T>.Default.Equals(value, lastValue);
                initialized = true;
                lastValue = value;
                return changed;
            }
        }

        [ProcessNode(Name = "Skip", Category = "Reactive")]
        public class Skip<T2, T1> where T2 :  IObservable<T1>
        {
            private ChangeDetector<T2> valueChanged = new ChangeDetector<T2>();
            private ChangeDetector<int> countChanged = new ChangeDetector<int>();
            private ToObservableSwitch<T1> toObservableSwitch = new ToObservableSwitch<T1>();
            /// <summary>
            /// Always assigned on the first call, because every detector reports a change then.
            /// </summary>
            private IObservable<T1> current;

            public IObservable<T1> Update(T2 Value, int Count, out bool Changed)
            {
                // Both detectors run before their results are combined, so each stores the current
                // input even when the other already reports a change.
                var valueHasChanged = valueChanged.Update(Value);
                var countHasChanged = countChanged.Update(Count);
                Changed = valueHasChanged | countHasChanged;
                if (Changed)
                    current = Value.Skip(Count);
                return toObservableSwitch.Update(current, Changed);
            }
        }

        [ProcessNode(Name = "Timer", Category = "Reactive")]
        public class Timer
        {
            private ChangeDetector<TimeSpan> dueTimeChanged = new ChangeDetector<TimeSpan>();
            private ChangeDetector<TimeSpan> periodChanged = new ChangeDetector<TimeSpan>();
            private ToObservableSwitch<long> toObservableSwitch = new ToObservableSwitch<long>();
            private IObservable<long> current;

            public IObservable<long> Update(TimeSpan DueTime, TimeSpan Period, out bool Changed)
            {
                var dueTimeHasChanged = dueTimeChanged.Update(DueTime);
                var periodHasChanged = periodChanged.Update(Period);
                Changed = dueTimeHasChanged | periodHasChanged;
                // Any change to DueTime or Period builds a new Observable.Timer, whose ticks count
                // from 0 again.
                if (Changed)
                    current = System.Reactive.Linq.Observable.Timer(DueTime, Period);
                return toObservableSwitch.Update(current, Changed);
            }
        }

        [ProcessNode(Name = "Switch (Condition)", Category = "Reactive")]
        public class SwitchCondition<T2, T1> : IDisposable where T2 : IObservable<T1>
        {
            public ToObservableSwitch<T1> toObservableSwitch = new ToObservableSwitch<T1>();
            private ChangeDetector<T2> selectedChanged = new ChangeDetector<T2>();

            public IObservable<T1> Update(bool Condition, T2 False, T2 True, out bool Changed)
            {
                var selected = VL.Lib.Control.SwitchNodes.Switch<T2>(Condition, False, True);
                // Change detection runs on the selected observable, not on Condition, so flipping
                // Condition while False and True are the same instance reports no change.
                Changed = selectedChanged.Update(selected);
                return toObservableSwitch.Update(selected, Changed);
            }

            public void Dispose()
            {
                (toObservableSwitch as IDisposable)?.Dispose();
            }
        }

        [ProcessNode(Name = "OfType", Category = "Reactive")]
        public class OfType<T2, T1> where T2 : IObservable<object>
        {
            private ChangeDetector<T2> valueChanged = new ChangeDetector<T2>();
            private ToObservableSwitch<T1> toObservableSwitch = new ToObservableSwitch<T1>();
            private IObservable<T1> current;

            public IObservable<T1> Update(T2 Value, out bool Changed)
            {
                Changed = valueChanged.Update(Value);
                if (Changed)
                {
                    var source = (IObservable<object>)Value;
                    // Only elements that are of type T1 are passed on; others are dropped.
                    current = source.OfType<T1>();
                }
                return toObservableSwitch.Update(current, Changed);
            }
        }
    }
}
#pragma warning restore CS1591
