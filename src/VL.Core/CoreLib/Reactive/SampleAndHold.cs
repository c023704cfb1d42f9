using System;

namespace VL.Lib.Reactive
{
    /// <summary>
    /// S+H (Reactive): hands out, on each sample, the values an observable pushed since the
    /// previous sample.
    /// </summary>
    public class SampleAndHold<T> : Sampler<T>
    {
        public SampleAndHold()
        {
        }

        SampleAndHold(IObservable<T> source) : base(source)
        {
        }

        protected override Sampler<T> CreateFor(IObservable<T> source) => new SampleAndHold<T>(source);
    }
}
