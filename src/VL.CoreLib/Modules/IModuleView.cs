using System;
using Stride.Core.Mathematics;
using VL.Lib.Reactive;

namespace VL.Core.Reactive
{
    /// <summary>
    /// The editor's view of a channel-hub module (OSC, OSCQuery, MIDI, Redis …), made for a module instance by the
    /// service an editor plug-in registers for the module's type: it makes the dialog that adds or edits a binding
    /// of a channel and removes bindings. (In VL.CoreLib, not VL.Core: it takes Stride's Vector2.)
    /// </summary>
    public interface IModuleView
    {
        /// <summary>
        /// The dialog for a binding of the channel at that path (initialBinding null: a new one). Its OK posts the
        /// action that applies the binding to responeChannel.
        /// </summary>
        IPlainProcessNode CreateAddBindingDialog(string channelPath, IChannel channel, IChannel<Action> responeChannel, IBinding initialBinding, Vector2 expectedSize);

        void RemoveBinding(IBinding binding);

        BindingUserEditingCapabilities? BindingEditingCapabilities { get; }
    }
}
