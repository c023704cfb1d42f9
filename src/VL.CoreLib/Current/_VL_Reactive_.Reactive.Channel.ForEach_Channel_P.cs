using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive.Linq;
using VL.Core;
using VL.Core.PublicAPI;
using VL.Lib.Collections;
using VL.Lib.Reactive;

namespace _VL_Reactive_.Reactive.Channel
{
    /// <summary>
    /// ForEach (Channel): the region's inputs are channels (or observables); whenever one of them
    /// pushes a value, the patch inside runs once with the latest value of every input (before its
    /// first push, a channel gives its current value, another input its type's default). The patch is made on the first run and
    /// kept until the region's patch changes, Reset is pulsed or the node is disposed.
    /// </summary>
    public sealed class ForEach_Channel_P : IDisposable
    {
        readonly NodeContext context;
        ICustomRegion region;
        ICustomRegionPatch patch;
        object[] subscribed;
        object[] latest;
        IDisposable subscription;
        Dictionary<int, IChannel> outputChannels;

        ForEach_Channel_P(NodeContext context) { this.context = context; }

        public static ForEach_Channel_P Create(NodeContext Node_Context) => new ForEach_Channel_P(Node_Context);

        public static ForEach_Channel_P CreateDefault() => new ForEach_Channel_P(NodeContext.CurrentRoot);

        public ForEach_Channel_P Update(ICustomRegion Region, bool Enabled, bool Reset)
        {
            if (Reset || !Enabled || Region.PatchHasChanged)
            {
                Unsubscribe();
                DisposePatch();
            }
            region = Region;
            if (!Enabled)
                return this;
            var inputs = Region.InputValues.ToArray();
            if (subscribed == null || !inputs.SequenceEqual(subscribed, ReferenceEqualityComparer.Instance))
            {
                Unsubscribe();
                subscribed = inputs;
                latest = Region.Inputs.Select((i, n) => n < inputs.Length && inputs[n] is IChannel c ? c.Object : i.Type.IsValueType ? Activator.CreateInstance(i.Type) : null).ToArray();
                var subscriptions = new List<IDisposable>();
                for (int i = 0; i < inputs.Length; i++)
                {
                    var index = i;
                    subscriptions.Add(AsObservable(inputs[i]).Subscribe(v => OnNext(index, v)));
                }
                subscription = new System.Reactive.Disposables.CompositeDisposable(subscriptions);
            }
            return this;
        }

        void OnNext(int index, object value)
        {
            latest[index] = value;
            var r = region;
            if (r is null)
                return;
            Spread<object> outputs;
            if (patch is null)
            {
                patch = r.CreateRegionPatch(context, latest, out outputs);
                r.OutputValues = ToOutputChannels(r, outputs);
            }
            patch = patch.Update(latest, out outputs, r.IncomingLinkValues);
            r.OutputValues = ToOutputChannels(r, outputs);
        }

        /// <summary>
        /// A splicer output of the region is a channel outside it (made once, kept while the node lives): the
        /// patch's value goes into it; other outputs are handed on as they are.
        /// </summary>
        IReadOnlyList<object> ToOutputChannels(ICustomRegion r, Spread<object> outputs)
        {
            var descriptions = r.Outputs;
            if (!descriptions.Any(d => d.IsSplicer))
                return outputs;
            outputChannels ??= new Dictionary<int, IChannel>();
            var result = outputs.ToArray();
            for (int i = 0; i < result.Length && i < descriptions.Count; i++)
            {
                if (!descriptions[i].IsSplicer)
                    continue;
                if (!outputChannels.TryGetValue(i, out var channel) || channel.ClrTypeOfValues != descriptions[i].Type)
                    outputChannels[i] = channel = (IChannel)Activator.CreateInstance(typeof(Channel<>).MakeGenericType(descriptions[i].Type), result[i]);
                channel.SetObject(result[i], null);
                result[i] = channel;
            }
            return result;
        }

        static IObservable<object> AsObservable(object input)
        {
            switch (input)
            {
                // A channel reports only later values to a subscriber: its current value first.
                case IChannel channel: return channel.ChannelOfObject.StartWith(channel.Object);
                case IObservable<object> observable: return observable;
                case null: return System.Reactive.Linq.Observable.Empty<object>();
            }
            var observableType = input.GetType().GetInterfaces().FirstOrDefault(t => t.IsGenericType && t.GetGenericTypeDefinition() == typeof(IObservable<>));
            if (observableType is null)
                return System.Reactive.Linq.Observable.Return(input);
            return (IObservable<object>)typeof(ForEach_Channel_P).GetMethod(nameof(Box), System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static)
                .MakeGenericMethod(observableType.GetGenericArguments()[0]).Invoke(null, new[] { input });
        }

        static IObservable<object> Box<T>(IObservable<T> source) => source.Select(v => (object)v);

        void Unsubscribe()
        {
            subscription?.Dispose();
            subscription = null;
            subscribed = null;
        }

        void DisposePatch()
        {
            (patch as IDisposable)?.Dispose();
            patch = null;
        }

        public void Dispose()
        {
            Unsubscribe();
            DisposePatch();
        }

        sealed class ReferenceEqualityComparer : IEqualityComparer<object>
        {
            public static readonly ReferenceEqualityComparer Instance = new ReferenceEqualityComparer();
            public new bool Equals(object x, object y) => ReferenceEquals(x, y);
            public int GetHashCode(object obj) => System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(obj);
        }
    }
}
