using System;
using System.Collections.Generic;
using VL.Lib.Collections;

namespace VL.Lib.Reactive
{
    /// <summary>
    /// Collects what an observable pushes between two Sample calls. Sample hands out the values
    /// gathered since the previous call; a new source is subscribed in place of the old one.
    /// </summary>
    public class Sampler<T> : IDisposable
    {
        readonly object gate = new object();
        List<T> pending = new List<T>();
        IObservable<T> source;
        IDisposable subscription;

        public Sampler<T> Sample(IObservable<T> source, out Spread<T> values, out bool hasChanged)
        {
            if (!ReferenceEquals(source, this.source))
            {
                subscription?.Dispose();
                subscription = null;
                this.source = source;
                if (source != null)
                    subscription = source.Subscribe(v => { lock (gate) pending.Add(v); });
            }
            List<T> taken;
            lock (gate)
            {
                taken = pending;
                pending = new List<T>();
            }
            values = Spread.Create(taken.ToArray());
            hasChanged = taken.Count > 0;
            return this;
        }

        public void Dispose()
        {
            subscription?.Dispose();
            subscription = null;
            source = null;
        }
    }
}
