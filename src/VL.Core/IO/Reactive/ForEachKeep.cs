using System;
using System.Reactive.Linq;

namespace VL.Lib.Reactive
{
    /// <summary>
    /// ForEach (Keep) [Reactive]: as ForEach, the region body runs for each notification with a
    /// state kept from one to the next; a result is passed on only when the body keeps it (the third
    /// item of what the body returns).
    /// </summary>
    public sealed class ForEachKeep<TState, TIn, TOut> : IDisposable
    {
        readonly object gate = new object();
        IObservable<TIn> source;
        IObservable<TOut> result = Observable.Empty<TOut>();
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
                    source = messages;
                    result = messages is null ? Observable.Empty<TOut>() : messages.Select(OnNext).Where(r => r.Item2).Select(r => r.Item1);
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
            lock (gate)
                ResetState();
        }
    }
}
