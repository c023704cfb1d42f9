using System;

namespace VL.Core.Reactive
{
    /// <summary>
    /// A module of the channel hub (OSC, OSCQuery, MIDI, Redis …): it binds channels to an outside
    /// system. The editor lists the modules and opens their views and binding dialogs.
    /// </summary>
    public interface IModule : IDisposable
    {
        /// <summary>Whether channels of this value type can be bound to the module.</summary>
        bool SupportsType(Type type);

        string Name { get; }

        string Description { get; }

        string Nickname { get; }

        string ConfigHint { get; }

        NodeContext NodeContext { get; }

        float InterfaceVersion { get; }
    }
}
