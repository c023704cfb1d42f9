using System;
using System.Reactive.Linq;
using System.Reactive.Subjects;

namespace VL.Lib.Reactive
{
    /// <summary>
    /// The reactive ForEach region: maps every notification of the incoming stream through the
    /// region body, threading a state from one notification to the next. The state is created on
    /// the first notification (and again after a reset); the latest body given to Update is used.
    /// The returned stream stays the same object while the incoming stream does not change; the
    /// incoming stream is subscribed by the region itself.
    /// </summary>
    public sealed class ForEach<TState, TIn, TOut> : IDisposable
    {
        readonly object gate = new object();
        IObservable<TIn> source;
        IObservable<TOut> result = Observable.Empty<TOut>();
        IDisposable subscription;
        Func<TState> create;
        Func<TState, TIn, Tuple<TState, TOut>> update;
        TState state;
        bool hasState;

        public IObservable<TOut> Update(IObservable<TIn> messages, bool reset, Func<TState> create, Func<TState, TIn, Tuple<TState, TOut>> update)
        {
            lock (gate)
            {
                this.create = create;
                this.update = update;
                if (reset)
                    ResetState();
                if (!ReferenceEquals(messages, source))
                {
                    // The region runs for every notification even when nobody listens to its
                    // results (a body may only have side effects), so the input is subscribed here.
                    subscription?.Dispose();
                    source = messages;
                    // The latest result is kept for a subscriber that comes after it (e.g. a file read that
                    // finished before the reader's output was subscribed).
                    var results = new ReplaySubject<TOut>(1);
                    result = messages is null ? Observable.Empty<TOut>() : results;
                    subscription = messages?.Subscribe(v => results.OnNext(OnNext(v)), results.OnError, results.OnCompleted);
                }
                return result;
            }
        }

        TOut OnNext(TIn input)
        {
            lock (gate)
            {
                if (!hasState)
                {
                    state = create();
                    hasState = true;
                }
                var output = update(state, input);
                state = output.Item1;
                return output.Item2;
            }
        }

        void ResetState()
        {
            if (hasState)
                (state as IDisposable)?.Dispose();
            state = default;
            hasState = false;
        }

        public void Dispose()
        {
            subscription?.Dispose();
            lock (gate)
                ResetState();
        }
    }
}
