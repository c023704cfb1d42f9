using System;

namespace VL.Lib.Reactive
{
    /// <summary>
    /// Holds the latest notification of a stream so it can be read in the frame loop. It starts
    /// with the initial result and returns to it on reset; a new stream is subscribed when the
    /// given one changes.
    /// </summary>
    public sealed class HoldLatest<T> : IDisposable
    {
        readonly object gate = new object();
        readonly T initialResult;
        IObservable<T> source;
        IDisposable subscription;
        T value;
        bool onData;

        public HoldLatest(T initialResult)
        {
            this.initialResult = initialResult;
            value = initialResult;
        }

        public T Value
        {
            get { lock (gate) return value; }
        }

        public void Update(IObservable<T> asyncNotifications, bool reset)
        {
            if (!ReferenceEquals(asyncNotifications, source))
            {
                subscription?.Dispose();
                source = asyncNotifications;
                subscription = asyncNotifications?.Subscribe(v =>
                {
                    lock (gate)
                    {
                        value = v;
                        onData = true;
                    }
                });
            }
            if (reset)
            {
                lock (gate)
                {
                    value = initialResult;
                    onData = false;
                }
            }
        }

        /// <summary>
        /// The held value, and whether a notification arrived since the last call.
        /// </summary>
        public T GetData(out bool onData)
        {
            lock (gate)
            {
                onData = this.onData;
                this.onData = false;
                return value;
            }
        }

        public void Dispose()
        {
            subscription?.Dispose();
            subscription = null;
            source = null;
        }
    }
}
