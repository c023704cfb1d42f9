/*
 * Registers channels by path, and modules, with one hub per AppHost. The hub is held in a
 * ConditionalWeakTable, so it lives as long as its app host. One lock guards the dictionary and
 * the module list, and readers get copies. Adding or removing a channel pushes the hub on a
 * BehaviorSubject seeded with the hub, so a new subscriber is notified at once.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive.Subjects;
using System.Runtime.CompilerServices;
using VL.Lib.Reactive;

namespace VL.Core.Reactive
{
    /// <summary>
    /// The channel hub of an app host (see IChannelHub); ChannelHub.For(appHost) gives the one of
    /// that app.
    /// </summary>
    public sealed class ChannelHub : IChannelHub
    {
        static readonly ConditionalWeakTable<AppHost, ChannelHub> hubs = new ConditionalWeakTable<AppHost, ChannelHub>();

        public static IChannelHub For(AppHost appHost) => hubs.GetValue(appHost, _ => new ChannelHub());

        /// <summary>The hub of the current (or global) app host.</summary>
        public static IChannelHub Current => For(AppHost.CurrentOrGlobal);

        readonly object gate = new object();
        readonly Dictionary<string, IChannel> channels = new Dictionary<string, IChannel>();
        readonly List<IModule> modules = new List<IModule>();
        readonly BehaviorSubject<object> channelsChanged;

        ChannelHub()
        {
            channelsChanged = new BehaviorSubject<object>(this);
        }

        public IReadOnlyDictionary<string, IChannel> Channels
        {
            get { lock (gate) return new Dictionary<string, IChannel>(channels); }
        }

        public IObservable<object> OnChannelsChanged => channelsChanged;

        public IReadOnlyList<IModule> Modules
        {
            get { lock (gate) return modules.ToArray(); }
        }

        public IChannel TryGetChannel(string path)
        {
            if (path is null)
                return null;
            lock (gate)
                return channels.TryGetValue(path, out var channel) ? channel : null;
        }

        public IChannel TryAddChannel(string path, Type type)
        {
            IChannel channel;
            lock (gate)
            {
                if (channels.TryGetValue(path, out channel))
                    return channel.ClrTypeOfValues == type ? channel : null;
                // The new channel starts at the current app host's default value for the type.
                channel = (IChannel)Activator.CreateInstance(typeof(Channel<>).MakeGenericType(type), AppHost.CurrentOrGlobal.GetDefaultValue(type));
                channels.Add(path, channel);
            }
            channelsChanged.OnNext(this);
            return channel;
        }

        public bool TryRemoveChannel(string path)
        {
            IChannel channel;
            lock (gate)
            {
                if (!channels.TryGetValue(path, out channel))
                    return false;
                channels.Remove(path);
            }
            channelsChanged.OnNext(this);
            // The channel is disposed after listeners are told. This also disposes any components
            // attached to it with AddComponent.
            channel.Dispose();
            return true;
        }

        /// <summary>The path the channel is registered under, or null.</summary>
        public string GetPath(IChannel channel)
        {
            lock (gate)
                return channels.FirstOrDefault(c => ReferenceEquals(c.Value, channel)).Key;
        }

        public void RegisterModule(IModule module)
        {
            // A module registered twice is kept once.
            lock (gate)
                if (!modules.Contains(module))
                    modules.Add(module);
        }

        public void UnregisterModule(IModule module)
        {
            lock (gate)
                modules.Remove(module);
        }
    }
}
