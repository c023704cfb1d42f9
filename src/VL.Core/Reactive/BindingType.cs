using System;

namespace VL.Core.Reactive
{
    /// <summary>
    /// The direction of a binding between a channel and a module (OSC, MIDI, Redis …): the module
    /// sends the channel's value, receives into it, or both.
    /// </summary>
    [Flags]
    public enum BindingType
    {
        None = 0,
        Send = 1,
        Receive = 2,
        SendAndReceive = Send | Receive,
    }
}
