using System;
using System.Collections.Generic;
using VL.Lib.Reactive;

namespace VL.Core.Reactive
{
    /// <summary>
    /// The app's registry of named channels (paths such as "Scene.Speed") and of the modules
    /// (OSC, OSCQuery, MIDI …) that bind those channels to outside systems.
    /// </summary>
    public interface IChannelHub
    {
        IReadOnlyDictionary<string, IChannel> Channels { get; }

        IChannel TryGetChannel(string path);

        /// <summary>
        /// The channel of that path; one holding the type's default is made where there is none.
        /// </summary>
        IChannel TryAddChannel(string path, Type type);

        bool TryRemoveChannel(string path);

        /// <summary>
        /// Pushes the hub whenever a channel is added or removed (and once on subscribing).
        /// </summary>
        IObservable<object> OnChannelsChanged { get; }

        IReadOnlyList<IModule> Modules { get; }

        void RegisterModule(IModule module);

        void UnregisterModule(IModule module);
    }
}
