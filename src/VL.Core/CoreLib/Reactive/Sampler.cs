using System;
using System.Collections.Generic;
using VL.Lib.Collections;

namespace VL.Lib.Reactive
{
    /// <summary>
    /// Collects what an observable pushes between two Sample calls. Sample hands out the values
    /// gathered since the previous call. A sampler serves one source: for another source Sample
    /// hands back a new sampler subscribed to it (so the shared Default never subscribes), which
    /// the caller keeps for the next call.
    /// </summary>
    public class Sampler<T> : IDisposable
    {
        public static readonly Sampler<T> Default = new Sampler<T>();

        readonly object gate = new object();
        List<T> pending = new List<T>();
        IObservable<T> source;
        IDisposable subscription;

        public Sampler()
        {
        }

        protected Sampler(IObservable<T> source)
        {
            this.source = source;
            if (source != null)
                subscription = source.Subscribe(v => { lock (gate) pending.Add(v); });
        }

        protected virtual Sampler<T> CreateFor(IObservable<T> source) => new Sampler<T>(source);

        public Sampler<T> Sample(IObservable<T> source, out Spread<T> values, out bool hasChanged)
        {
            if (!ReferenceEquals(source, this.source))
            {
                if (!ReferenceEquals(this, Default))
                    Dispose();
                values = Spread<T>.Empty;
                hasChanged = false;
                return CreateFor(source);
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
        }
    }
}
