using System;
using System.Collections.Generic;
using VL.Core;
using VL.Lib.Collections;

namespace VL.Lib.Control
{
    /// <summary>
    /// Keeps one state per input item, matched by the key the selector gives: an item whose key was
    /// there last update goes on with that state (equal keys are matched in order), a new key gets
    /// a state from Create, and the states of keys that are gone are disposed.
    /// </summary>
    public sealed class Synchronizer<TState, TIn, TOut> : IDisposable
    {
        readonly NodeContext context;
        List<KeyValuePair<object, TState>> states = new List<KeyValuePair<object, TState>>();

        public Synchronizer(NodeContext context) { this.context = context; }

        public void Update(IEnumerable<TIn> input, Func<TIn, object> keySelector, Func<TIn, TState> create, Func<TState, TIn, Tuple<TState, TOut>> update, out Spread<TOut> output)
        {
            var previous = states;
            var next = new List<KeyValuePair<object, TState>>();
            var builder = new SpreadBuilder<TOut>();
            foreach (var item in input ?? Array.Empty<TIn>())
            {
                var key = keySelector(item);
                var index = previous.FindIndex(p => Equals(p.Key, key));
                TState state;
                if (index >= 0)
                {
                    state = previous[index].Value;
                    previous.RemoveAt(index);
                }
                else
                    state = create(item);
                var result = update(state, item);
                next.Add(new KeyValuePair<object, TState>(key, result.Item1));
                builder.Add(result.Item2);
            }
            states = next;
            foreach (var gone in previous)
                (gone.Value as IDisposable)?.Dispose();
            output = builder.ToSpread();
        }

        public void Dispose()
        {
            foreach (var s in states)
                (s.Value as IDisposable)?.Dispose();
            states.Clear();
        }
    }
}
