using System;
using Stride.Core.Mathematics;
using VL.Core;
using VL.Core.Reactive;
using VL.Lib.IO.Midi;
using VL.Lib.Reactive;
using _MIDIControllerModule_.IO.Midi.Modules;

/// <summary>
/// The editor's view of the MIDI controller module (missing in the parts; its callers name it in the global
/// namespace): opens AddMidiControllerModuleBindingDialog for a channel, and applies what the dialog's OK
/// hands back (AddOrEdit) or a removal to the module.
/// </summary>
[Serializable]
[VL.Core.CompilerServices.Name("MidiControllerModuleView")]
public sealed class MidiControllerModuleView_C : PatchedObject<MidiControllerModuleView_C>, IModuleView, IDisposable
{
    public MidiControllerModule_C Module;

    public MidiControllerModuleView_C() { }

    public MidiControllerModuleView_C(NodeContext context, uint identity) : base(context, identity) { }

    public static MidiControllerModuleView_C Create(NodeContext Node_Context, MidiControllerModule_C Module_In) =>
        new MidiControllerModuleView_C(Node_Context.WithDefinitionId("SdVSPN0SORmPLYzCFV143y", "GJJFzdZHBIgVxZkJRq6F97").WithIsImmutable(false), NewIdentity()) { Module = Module_In };

    public static MidiControllerModuleView_C CreateDefault() =>
        new MidiControllerModuleView_C(NodeContext.CurrentRoot.WithIsImmutable(false), NewIdentity()) { Module = MidiControllerModule_C.CreateDefault() };

    /// <summary>Replaces the dialog's initial binding (none: adds one) by the binding chosen in the dialog.</summary>
    public MidiControllerModuleView_C AddOrEdit(MidiControllerBinding_C Initial_Binding, BindingType Binding_Type, MidiInputDevice Input_Device, MidiOutputDevice Output_Device, int Midi_Channel, int Controller_Number, string Channel_Path)
    {
        Module.ModifyBinding(Initial_Binding, new MidiControllerBinding_C(Binding_Type, Input_Device, Output_Device, Midi_Channel, Controller_Number, Channel_Path));
        return this;
    }

    IPlainProcessNode IModuleView.CreateAddBindingDialog(string channelPath, IChannel channel, IChannel<Action> responeChannel, IBinding initialBinding, Vector2 expectedSize)
    {
        using (__GetAppHost__().MakeCurrentIfNone())
        {
            _AppControl_.Application.ChannelHub.Modules.IBinding._Operations_.GetResolvedModel<MidiControllerBinding_C>(initialBinding, out var binding);
            return _VL_IO_Midi_HDE_.IO.Midi.Modules.AddMidiControllerModuleBindingDialog_C.Create(__GetContext__().CreateSubContext("SdVSPN0SORmPLYzCFV143y", "I3nrzTSQmutDIsZru148Hu"), binding, channel, responeChannel, channelPath, expectedSize, this);
        }
    }

    void IModuleView.RemoveBinding(IBinding binding)
    {
        _AppControl_.Application.ChannelHub.Modules.IBinding._Operations_.GetResolvedModel<MidiControllerBinding_C>(binding, out var model);
        Module.ModifyBinding(model, null);
    }

    /// <summary>As the MIDI module's view: one binding per channel, editable, removable by hand.</summary>
    BindingUserEditingCapabilities? IModuleView.BindingEditingCapabilities => BindingUserEditingCapabilities.OnlyAllowSingle | BindingUserEditingCapabilities.Editable | BindingUserEditingCapabilities.ManuallyRemovable;

    public void Dispose() { }

    protected override IVLObject __With__(System.Collections.Generic.IReadOnlyDictionary<string, object> values)
    {
        if (values.TryGetValue(nameof(Module), out var module))
            Module = (MidiControllerModule_C)module;
        return this;
    }

    protected override object __ReadProperty__(string key) => key == nameof(Module) ? Module : null;
}
