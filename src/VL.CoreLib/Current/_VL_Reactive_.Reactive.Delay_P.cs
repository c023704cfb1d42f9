using System;
using System.Reactive.Linq;
using VL.Core;

namespace _VL_Reactive_.Reactive
{
    /// <summary>
    /// Delay (Reactive): every notification of the input stream comes again after the delay; On Data is true in an
    /// update when a delayed notification came since the last one.
    /// </summary>
    public sealed class Delay_P<TObservable, T> : IDisposable where TObservable : IObservable<T>
    {
        IObservable<T> source;
        TimeSpan delay;
        IObservable<T> output = global::System.Reactive.Linq.Observable.Empty<T>();
        volatile bool onData;

        public static Delay_P<TObservable, T> Create<TAdaptive>(NodeContext Node_Context) => new Delay_P<TObservable, T>();

        public static Delay_P<TObservable, T> CreateDefault<TAdaptive>() => new Delay_P<TObservable, T>();

        public Delay_P<TObservable, T> Update<TAdaptive>(TObservable Input, TimeSpan Delay, out IObservable<T> Output, out bool On_Data)
        {
            if (!ReferenceEquals(Input, source) || Delay != delay)
            {
                source = Input;
                delay = Delay;
                output = Input is null ? global::System.Reactive.Linq.Observable.Empty<T>() : global::System.Reactive.Linq.Observable.Do(global::System.Reactive.Linq.Observable.Delay(Input, Delay), _ => onData = true);
            }
            Output = output;
            On_Data = onData;
            onData = false;
            return this;
        }

        public void Dispose()
        {
        }
    }
}
