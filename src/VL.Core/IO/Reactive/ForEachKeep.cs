using System;
using System.Reactive.Linq;
using System.Reactive.Subjects;

namespace VL.Lib.Reactive
{
    /// <summary>
    /// ForEach (Keep) [Reactive]: the region body runs for each notification with a
    /// state kept from one to the next; a result is passed on only when the body keeps it (the third
    /// item of what the body returns).
    /// </summary>
    public sealed class ForEachKeep<TState, TIn, TOut> : IDisposable
    {
        readonly object gate = new object();
        IObservable<TIn> source;
        IObservable<TOut> result = Observable.Empty<TOut>();
        IDisposable subscription;
        Func<TState> create;
        Func<TState, TIn, Tuple<TState, TOut, bool>> update;
        TState state;
        bool hasState;

        public IObservable<TOut> Update(IObservable<TIn> messages, bool reset, Func<TState> create, Func<TState, TIn, Tuple<TState, TOut, bool>> update)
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
                    subscription = messages?.Subscribe(v =>
                    {
                        var r = OnNext(v);
                        if (r.Item2)
                            results.OnNext(r.Item1);
                    }, results.OnError, results.OnCompleted);
                }
                return result;
            }
        }

        Tuple<TOut, bool> OnNext(TIn input)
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
                return Tuple.Create(output.Item2, output.Item3);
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
