/*
 * Exposes one slice of a list channel as its own channel, kept in step both ways. Update
 * subscribes to the list and index channels whenever either reference changes, and each change on
 * them pushes the indexed item into the output. Writes to the output from elsewhere are looked up
 * in the list and set the index. The Author tag marks the node's own writes, so each subscriber
 * can skip them and the two directions don't feed back into each other.
 */
using System;
using VL.Core;
using VL.Lib.Collections;
using VL.Lib.Reactive;

namespace _VL_Reactive_.Reactive.Channel
{
    /// <summary>
    /// The slice of a list channel at the index of an index channel, as a channel: it follows both,
    /// and a value written to it sets the index to that value's position in the list.
    /// </summary>
    public sealed class GetSlice_Channel_P<T> : IDisposable
    {
        const string Author = "GetSlice (Channel)";
        readonly Channel<T> output = new Channel<T>();
        readonly IDisposable outputSubscription;
        IChannel<Spread<T>> list;
        IChannel<int> index;
        IDisposable listSubscription, indexSubscription;

        GetSlice_Channel_P()
        {
            outputSubscription = output.Subscribe(value =>
            {
                if (output.LatestAuthor == Author || list?.Value is null || index is null)
                    return;
                // Finds the first equal item, so with duplicates the index goes to the earliest
                // one; values not in the list change nothing.
                var i = System.Linq.Enumerable.ToList(list.Value).IndexOf(value);
                if (i >= 0 && i != index.Value)
                    index.SetValue(i, Author);
            });
        }

        public static GetSlice_Channel_P<T> Create<TAdaptive>(NodeContext Node_Context) where TAdaptive : struct => new GetSlice_Channel_P<T>();

        public static GetSlice_Channel_P<T> CreateDefault<TAdaptive>() where TAdaptive : struct => new GetSlice_Channel_P<T>();

        public GetSlice_Channel_P<T> Update<TAdaptive>(IChannel<Spread<T>> Input, IChannel<int> Index, out IChannel<T> Output, out T Value, out Spread<T> List)
            where TAdaptive : struct
        {
            if (!ReferenceEquals(Input, list) || !ReferenceEquals(Index, index))
            {
                listSubscription?.Dispose();
                indexSubscription?.Dispose();
                list = Input;
                index = Index;
                listSubscription = list?.Subscribe(_ => Push());
                indexSubscription = index?.Subscribe(_ => Push());
                // Pushes at once, so the output takes the current slice in this same update.
                Push();
            }
            Output = output;
            Value = output.Value;
            List = list?.Value ?? Spread<T>.Empty;
            return this;
        }

        void Push()
        {
            var items = list?.Value;
            if (items is null || items.Count == 0 || index is null)
                return;
            var i = index.Value;
            // An index outside 0..Count-1, or an empty list, leaves the output at its last value.
            if (i < 0 || i >= items.Count)
                return;
            if (!Equals(items[i], output.Value))
                output.SetValue(items[i], Author);
        }

        public void Dispose()
        {
            listSubscription?.Dispose();
            indexSubscription?.Dispose();
            outputSubscription.Dispose();
        }
    }
}
