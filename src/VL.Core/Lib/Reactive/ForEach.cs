using System;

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
        // ForEach (Keep) with a body that keeps every result.
        readonly ForEachKeep<TState, TIn, TOut> keep = new ForEachKeep<TState, TIn, TOut>();

        public IObservable<TOut> Update(IObservable<TIn> messages, bool reset, Func<TState> create, Func<TState, TIn, Tuple<TState, TOut>> update)
        {
            return keep.Update(messages, reset, create, (state, input) =>
            {
                var output = update(state, input);
                return Tuple.Create(output.Item1, output.Item2, true);
            });
        }

        public void Dispose() => keep.Dispose();
    }
}
