// Stand-in for Cysharp.Runtime.Multicast (not served for net48): in-memory groups of receivers; a call on All is made
// on every receiver of the group (for the boygroup server: on every joined client's receiver proxy).
using System;
using System.Collections.Immutable;
using System.Linq;
using System.Reflection;

namespace Cysharp.Runtime.Multicast
{
    public interface IMulticastGroupProvider
    {
        IMulticastSyncGroup<TKey, TReceiver> GetOrAddSynchronousGroup<TKey, TReceiver>(string name) where TKey : IEquatable<TKey>;
    }

    public interface IMulticastGroup<TKey, TReceiver>
    {
        TReceiver All { get; }
    }

    public interface IMulticastSyncGroup<TKey, TReceiver> : IMulticastGroup<TKey, TReceiver>
    {
        void Add(TKey key, TReceiver receiver);

        void Remove(TKey key);
    }
}

namespace Cysharp.Runtime.Multicast.InMemory
{
    public sealed class InMemoryGroupProvider : IMulticastGroupProvider
    {
        ImmutableDictionary<string, object> groups = ImmutableDictionary<string, object>.Empty;

        public IMulticastSyncGroup<TKey, TReceiver> GetOrAddSynchronousGroup<TKey, TReceiver>(string name) where TKey : IEquatable<TKey> =>
            (IMulticastSyncGroup<TKey, TReceiver>)ImmutableInterlocked.GetOrAdd(ref groups, name, _ => new InMemoryGroup<TKey, TReceiver>());
    }

    sealed class InMemoryGroup<TKey, TReceiver> : IMulticastSyncGroup<TKey, TReceiver>
    {
        ImmutableDictionary<TKey, TReceiver> receivers = ImmutableDictionary<TKey, TReceiver>.Empty;

        public InMemoryGroup()
        {
            All = DispatchProxy.Create<TReceiver, MulticastProxy>();
            ((MulticastProxy)(object)All).Targets = () => receivers.Values.Cast<object>();
        }

        public TReceiver All { get; }

        public void Add(TKey key, TReceiver receiver) => ImmutableInterlocked.AddOrUpdate(ref receivers, key, receiver, (_, _) => receiver);

        public void Remove(TKey key) => ImmutableInterlocked.TryRemove(ref receivers, key, out _);
    }

    /// <summary>Makes each call on every receiver the group holds at the time of the call.</summary>
    public class MulticastProxy : DispatchProxy
    {
        internal Func<System.Collections.Generic.IEnumerable<object>> Targets;

        protected override object Invoke(MethodInfo method, object[] args)
        {
            foreach (var target in Targets())
                method.Invoke(target, args);
            return null;
        }
    }
}
