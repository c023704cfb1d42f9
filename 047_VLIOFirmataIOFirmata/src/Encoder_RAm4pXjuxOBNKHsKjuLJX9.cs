/*
 * Turns pin values, pin settings, a Firmata configuration and a few scalar settings into one byte
 * stream on each Update call, adding only the messages whose inputs changed. Update passes the
 * pins through the held pin manager and uses the Changed and SequenceChanged helpers to tell what
 * differs from the previous call. It chains SpreadBuilder steps so that each encoder appends to
 * the builder the step before it returned. A pin count change on a valid config, or Reset,
 * recreates the default pins and re-sends the full setup. Create or CreateDefault must run before
 * Update, because they build the helper fields that Update calls into.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using VL.Core;

namespace _VL_IO_Firmata_.IO.Firmata
{
    #pragma warning disable 0169

    /// <summary>
    /// A VL node whose state is the pin manager, the change detectors and three slot values. Its
    /// state is replaced through __WITH__ rather than set directly.
    /// </summary>
    [System.SerializableAttribute()]
    [global::VL.AppServices.CompilerServices.ElementAttribute(TracingId = 401039u, DocumentId = "VP7aKTwG3SbLh5H5AzSmkc", PersistentId = "RAm4pXjuxOBNKHsKjuLJX9", Name = "Encoder")]
    [global::VL.Core.CompilerServices.NameAttribute("Encoder")]
    [global::VL.Core.CompilerServices.SmellAttribute(global::VL.Core.SymbolSmell.Internal)]
    public sealed class Encoder_RAm4pXjuxOBNKHsKjuLJX9 : PatchedObject, IDisposable
    {
        /// <summary>
        /// Leaves every field unset, so an instance built this way needs __Create__ or
        /// __CreateDefault__ before Update dereferences PinManager and the detectors.
        /// </summary>
        public Encoder_RAm4pXjuxOBNKHsKjuLJX9()
        {
        }

        /// <summary>
        /// Binds the node context and identity in the base class only; the fields are still filled
        /// in afterwards by __Create__ or __CreateDefault__.
        /// </summary>
        public Encoder_RAm4pXjuxOBNKHsKjuLJX9(global::VL.Core.NodeContext context, uint identity) : base(context, identity)
        {
        }

        /// <summary>
        /// Field-by-field copy used by __WITH__ under an immutable context. Reference-typed fields
        /// such as PinManager and the detectors end up shared between the two instances, not
        /// duplicated.
        /// </summary>
        public Encoder_RAm4pXjuxOBNKHsKjuLJX9(Encoder_RAm4pXjuxOBNKHsKjuLJX9 other) : base(other)
        {
            __slot_CPnbeflVh5nOCD3fi5uitn = other.__slot_CPnbeflVh5nOCD3fi5uitn;
            __slot_KOr2ticYsrmNIBtTR8voFp = other.__slot_KOr2ticYsrmNIBtTR8voFp;
            __slot_OtUEGTucui0MfQ8JpiUXVN = other.__slot_OtUEGTucui0MfQ8JpiUXVN;
            PinManager = other.PinManager;
            PinCountChanged = other.PinCountChanged;
            PinInfosChanged = other.PinInfosChanged;
            SysexMessages = other.SysexMessages;
            I2CDelayChanged = other.I2CDelayChanged;
            SampleRateChanged = other.SampleRateChanged;
        }

        /// <summary>
        /// Applies a full new set of state values and returns the object that now holds them. Under
        /// an immutable context, identical values return this unchanged and any difference returns
        /// a modified copy. Otherwise this instance is overwritten in place and returned.
        /// </summary>
        internal Encoder_RAm4pXjuxOBNKHsKjuLJX9 __WITH__(bool __slot_CPnbeflVh5nOCD3fi5uitn, global::VL.Lib.Collections.Spread<PinInfo_R> __slot_KOr2ticYsrmNIBtTR8voFp, bool __slot_OtUEGTucui0MfQ8JpiUXVN, EncoderPinManager_Vc7cfOoJ9VJQYnvfyUtFjP PinManager, global::_CoreLibBasics_.Control.Changed_A8JGbead2bxNdnPybiEqVS<int> PinCountChanged, global::_CoreLibBasics_.Control.Changed_A8JGbead2bxNdnPybiEqVS<global::VL.Lib.Collections.Spread<PinInfo_R>> PinInfosChanged, global::_VL_Collections_.Collections.SequenceChanged_EAvS1XXezCmL7nXpFVvQcX<byte> SysexMessages, global::_CoreLibBasics_.Control.Changed_A8JGbead2bxNdnPybiEqVS<int> I2CDelayChanged, global::_CoreLibBasics_.Control.Changed_A8JGbead2bxNdnPybiEqVS<int> SampleRateChanged)
        {
            var result = this;
            // The context decides between copy-on-write and in-place mutation, so callers must
            // always use the returned instance rather than assume this one was changed.
            if (__GetContext__().IsImmutable)
            {
                // Equality is checked with EqualityComparer.Default per field. Reference types
                // without their own Equals compare by reference, so a new detector instance from
                // Update counts as a change and forces a copy.
                if (__slot_CPnbeflVh5nOCD3fi5uitn == this.__slot_CPnbeflVh5nOCD3fi5uitn && 
                    EqualityComparer<global::VL.Lib.Collections.Spread<PinInfo_R>>.Default.Equals(__slot_KOr2ticYsrmNIBtTR8voFp, this.__slot_KOr2ticYsrmNIBtTR8voFp) && 
                    __slot_OtUEGTucui0MfQ8JpiUXVN == this.__slot_OtUEGTucui0MfQ8JpiUXVN && 
                    EqualityComparer<EncoderPinManager_Vc7cfOoJ9VJQYnvfyUtFjP>.Default.Equals(PinManager, this.PinManager) && 
                    EqualityComparer<global::_CoreLibBasics_.Control.Changed_A8JGbead2bxNdnPybiEqVS<int>>.Default.Equals(PinCountChanged, this.PinCountChanged) && 
                    EqualityComparer<global::_CoreLibBasics_.Control.Changed_A8JGbead2bxNdnPybiEqVS<global::VL.Lib.Collections.Spread<PinInfo_R>>>.Default.Equals(PinInfosChanged, this.PinInfosChanged) && 
                    EqualityComparer<global::_VL_Collections_.Collections.SequenceChanged_EAvS1XXezCmL7nXpFVvQcX<byte>>.Default.Equals(SysexMessages, this.SysexMessages) && 
                    EqualityComparer<global::_CoreLibBasics_.Control.Changed_A8JGbead2bxNdnPybiEqVS<int>>.Default.Equals(I2CDelayChanged, this.I2CDelayChanged) && 
                    EqualityComparer<global::_CoreLibBasics_.Control.Changed_A8JGbead2bxNdnPybiEqVS<int>>.Default.Equals(SampleRateChanged, this.SampleRateChanged))
                    return result;

                // Starts from a copy of every current field and then overwrites it with the
                // incoming values, so the original instance stays as it was.
                result = new Encoder_RAm4pXjuxOBNKHsKjuLJX9(this);
                result.__slot_CPnbeflVh5nOCD3fi5uitn = __slot_CPnbeflVh5nOCD3fi5uitn;
                result.__slot_KOr2ticYsrmNIBtTR8voFp = __slot_KOr2ticYsrmNIBtTR8voFp;
                result.__slot_OtUEGTucui0MfQ8JpiUXVN = __slot_OtUEGTucui0MfQ8JpiUXVN;
                result.PinManager = PinManager;
                result.PinCountChanged = PinCountChanged;
                result.PinInfosChanged = PinInfosChanged;
                result.SysexMessages = SysexMessages;
                result.I2CDelayChanged = I2CDelayChanged;
                result.SampleRateChanged = SampleRateChanged;
            }
            else
            {
                // Mutable context: no copy is made and no equality check is done, so every field
                // is reassigned even when the value is the same.
                this.__slot_CPnbeflVh5nOCD3fi5uitn = __slot_CPnbeflVh5nOCD3fi5uitn;
                this.__slot_KOr2ticYsrmNIBtTR8voFp = __slot_KOr2ticYsrmNIBtTR8voFp;
                this.__slot_OtUEGTucui0MfQ8JpiUXVN = __slot_OtUEGTucui0MfQ8JpiUXVN;
                this.PinManager = PinManager;
                this.PinCountChanged = PinCountChanged;
                this.PinInfosChanged = PinInfosChanged;
                this.SysexMessages = SysexMessages;
                this.I2CDelayChanged = I2CDelayChanged;
                this.SampleRateChanged = SampleRateChanged;
            }

            return result;
        }


        /// <summary>
        /// Factory used by the runtime for a fresh node: gets a new identity, then lets __Create__
        /// build the helpers under sub-contexts of the given context.
        /// </summary>
        [global::VL.Core.CompilerServices.CreateNewAttribute()]
        [global::VL.AppServices.CompilerServices.ElementAttribute(DocumentId = "VP7aKTwG3SbLh5H5AzSmkc", PersistentId = "D5mFwtK1Vt5LbjNadFduwM", Name = "Create")]
        [global::VL.Core.CompilerServices.SmellAttribute(global::VL.Core.SymbolSmell.Internal | global::VL.Core.SymbolSmell.Hidden)]
        [return: global::VL.Core.CompilerServices.PinAttribute("Output", global::VL.Model.PinVisibility.Default, true, global::VL.Model.PinGroupKind.Regular, 0)]
        public static Encoder_RAm4pXjuxOBNKHsKjuLJX9 Create([global::VL.Core.CompilerServices.PinAttribute("Node Context", global::VL.Model.PinVisibility.Hidden, false, global::VL.Model.PinGroupKind.Regular, 0)] global::VL.Core.NodeContext Node_Context)
        {
            // Construction and initialisation are split so that __Create__ runs on an instance
            // that already has its context and identity.
            var __instance__ = new Encoder_RAm4pXjuxOBNKHsKjuLJX9(Node_Context, NewIdentity());
            return __instance__.__Create__(Node_Context);
        }

        /// <summary>
        /// Parameterless factory for a default value, built on NodeContext.Default and initialised
        /// through __CreateDefault__, which uses the CreateDefault variants of the helpers.
        /// </summary>
        [global::VL.Core.CompilerServices.CreateDefaultAttribute()]
        [global::VL.AppServices.CompilerServices.ElementAttribute(Name = "CreateDefault")]
        [global::VL.Core.CompilerServices.SmellAttribute(global::VL.Core.SymbolSmell.Internal | global::VL.Core.SymbolSmell.Hidden)]
        [return: global::VL.Core.CompilerServices.PinAttribute("Output", global::VL.Model.PinVisibility.Default, true, global::VL.Model.PinGroupKind.Regular, 0)]
        public static Encoder_RAm4pXjuxOBNKHsKjuLJX9 CreateDefault()
        {
            var __instance__ = new Encoder_RAm4pXjuxOBNKHsKjuLJX9(NodeContext.Default, NewIdentity());
            return __instance__.__CreateDefault__();
        }

        /// <summary>
        /// Runs one encoding step and returns the possibly new instance. Data receives the bytes to
        /// send, Debug the current pin infos, and On Change whether anything was encoded or
        /// requested this call.
        /// </summary>
        [global::VL.AppServices.CompilerServices.ElementAttribute(DocumentId = "VP7aKTwG3SbLh5H5AzSmkc", PersistentId = "TjcYEoUe9lQPucxGVtSrG6", Name = "Update")]
        [global::VL.Core.CompilerServices.SmellAttribute(global::VL.Core.SymbolSmell.Internal | global::VL.Core.SymbolSmell.Hidden)]
        [return: global::VL.Core.CompilerServices.PinAttribute("Output", global::VL.Model.PinVisibility.Default, true, global::VL.Model.PinGroupKind.Regular, 0)]
        public Encoder_RAm4pXjuxOBNKHsKjuLJX9 Update([global::VL.Core.CompilerServices.PinAttribute("Pin Values", global::VL.Model.PinVisibility.Default, false, global::VL.Model.PinGroupKind.Regular, 0)] global::System.Collections.Generic.IEnumerable<PinValueIn_R> Pin_Values_In, [global::VL.Core.CompilerServices.PinAttribute("Firmata Config", global::VL.Model.PinVisibility.Default, false, global::VL.Model.PinGroupKind.Regular, 0)] FirmataConfig_R Firmata_Config_In, [global::VL.Core.CompilerServices.PinAttribute("Sample Rate", global::VL.Model.PinVisibility.Default, false, global::VL.Model.PinGroupKind.Regular, 0)] int Sample_Rate_In, [global::VL.Core.CompilerServices.PinAttribute("I2C Delay", global::VL.Model.PinVisibility.Default, false, global::VL.Model.PinGroupKind.Regular, 0)] int I2C_Delay_In, [global::VL.Core.CompilerServices.PinAttribute("Sysex Messages ", global::VL.Model.PinVisibility.Default, false, global::VL.Model.PinGroupKind.Regular, 0)] global::System.Collections.Generic.IEnumerable<byte> Sysex_Messages__In, [global::VL.Core.CompilerServices.PinAttribute("Reset", global::VL.Model.PinVisibility.Default, false, global::VL.Model.PinGroupKind.Regular, 0)] bool Reset_In, [global::VL.Core.CompilerServices.PinAttribute("Pin Settings", global::VL.Model.PinVisibility.Default, false, global::VL.Model.PinGroupKind.Regular, 0)] global::System.Collections.Generic.IEnumerable<PinSettings_R> Pin_Settings_In, [global::VL.Core.CompilerServices.PinAttribute("Turn Off", global::VL.Model.PinVisibility.Default, false, global::VL.Model.PinGroupKind.Regular, 0)] bool Turn_Off_In, [global::VL.Core.CompilerServices.PinAttribute("Data", global::VL.Model.PinVisibility.Default, false, global::VL.Model.PinGroupKind.Regular, 0)] out global::VL.Lib.Collections.SpreadBuilder<byte> Data_Out, [global::VL.Core.CompilerServices.PinAttribute("Debug", global::VL.Model.PinVisibility.Default, false, global::VL.Model.PinGroupKind.Regular, 0)] out global::VL.Lib.Collections.Spread<PinInfo_R> Debug_Out, [global::VL.Core.CompilerServices.PinAttribute("On Change", global::VL.Model.PinVisibility.Default, false, global::VL.Model.PinGroupKind.Regular, 0)] out bool On_Change_Out)
        {
            var Node_Context = __GetContext__();
            // The pin manager is updated first; its pin infos and its Pins_Changed flag drive the
            // rest of the method. The returned manager is what gets stored unless a full reset
            // replaces it below.
            var __result__ = PinManager.Update(Pin_Values_In, Pin_Settings_In, out var Debug_Out_Renamed, out var Pins_Changed);global::System.Collections.Immutable.ImmutableDictionary<byte, byte> Firmata_Pin_Map;
                int Pin_Count;
                // Split gives the pin map used for reporting and the pin count used both for
                // change detection and for recreating the default pins.
                Firmata_Config_In.Split(out Firmata_Pin_Map, out Pin_Count);
                // The detector's returned instance is kept in __result_0 and handed to __WITH__,
                // so the next call compares against this call's pin count.
                var __result_0 = PinCountChanged.Update(Pin_Count, out var Pin_Count_Changed, out _);
            Firmata_Config_In.IsValid(out var Firmata_Is_Valid);
            // A full reset happens when the pin count changed and the config is valid, or whenever
            // Reset is set, even with an invalid config. For example, Reset true on an invalid
            // config still emits reset bytes, recreates pins and sends the I2C, sampling and three
            // query commands, but skips all pin encoding.
            var Folder_Change = (Pin_Count_Changed && Firmata_Is_Valid) || Reset_In;
            var Pin_Manager = __result__;
            // When a full reset is taken, the recreated default pins replace the updated manager
            // in the stored state. They come from the manager returned by Update, with Pin_Count
            // pins.
            if (Folder_Change)
            {
                Pin_Manager = __result__.CreateDefaultPins(Pin_Count);
            }
            // Pin_Info comes from the manager as it was before any recreation above, so on a reset
            // call the pins encoded here are the previous ones. The default pins are encoded from
            // the next call on.
            var Pin_Info = Debug_Out_Renamed;
            // Folder__Change covers a full reset or a change reported by the pin manager. It gates
            // the pin mode and pin reporting messages.
            var Folder__Change = Folder_Change || Pins_Changed;
            // Each call starts from a new empty byte builder, so Data only ever holds messages
            // produced in this call.
            global::_VL_Collections_.Collections.Builder.SpreadBuilder._Operations_.Create<byte>(Node_Context.CreateSubContext("VP7aKTwG3SbLh5H5AzSmkc", "LlZ5gmJPMrQEGWhl8TXmg1", 401061u), 0, out var _stream_0);
            var Data_Out_Renamed = _stream_0;
            // Reset bytes are appended first, so every message added later in this call comes
            // after them in the stream. Turn Off alone adds only these bytes, plus whatever else
            // changed.
            if (Folder_Change || Turn_Off_In)
            {
                _Operations_.EncodeReset(_stream_0, out Data_Out_Renamed);
            }
            // Pin_Count is converted to a float here because that is the form in which the digital
            // value encoder receives it.
            float Pin_Count_Value = Pin_Count;
            // Compares this call's pin infos with the previous call's. The flag widens the gate
            // for value messages beyond mode and setup changes.
            var Pin_Info_Changed = PinInfosChanged.Update(Pin_Info, out var Pin_Infos_Changed, out _);
            // Folder_Changed extends Folder__Change with a change in the pin infos. For example,
            // with no reset and no manager change but a pin-info change, modes and reporting are
            // skipped while digital and analog values are still sent.
            var Folder_Changed = Folder__Change || Pin_Infos_Changed;
            var _stream_1 = Data_Out_Renamed;
            // Pin messages are only encoded for a valid config; an invalid config leaves the
            // stream holding at most the reset bytes at this point.
            if (Firmata_Is_Valid)
            {
                var _stream_2 = Data_Out_Renamed;
                // Each encoder step is only run under its flag; otherwise the previous builder is
                // passed on unchanged, which keeps the chain of builders unbroken.
                if (Folder__Change)
                {
                    _Operations_.EncodePinMode<global::VL.Lib.Collections.Spread<PinInfo_R>>(Data_Out_Renamed, Pin_Info, out _stream_2);
                }
                var _stream_3 = _stream_2;
                if (Folder__Change)
                {
                    // Reporting needs the pin map from the config in addition to the pin infos,
                    // unlike the mode message encoded before it.
                    _Operations_.EncodePinReporting<global::VL.Lib.Collections.Spread<PinInfo_R>>(_stream_2, Pin_Info, Firmata_Pin_Map, out _stream_3);
                }
                var _stream_4 = _stream_3;
                // Value messages use the wider flag, so they are sent whenever modes are sent and
                // also when only pin infos changed.
                if (Folder_Changed)
                {
                    _Operations_.EncodeDigitalPinValue(_stream_3, Pin_Info, Pin_Count_Value, out _stream_4);
                }
                _stream_1 = _stream_4;
                if (Folder_Changed)
                {
                    // Analog values go after digital values, and this builder becomes _stream_1,
                    // which the sysex steps below continue from.
                    _Operations_.EncodeAnalogPinValue(_stream_4, Pin_Info, out _stream_1);
                }
            }
            // These three detectors run on every call regardless of config validity. Their
            // returned instances are stored through __WITH__ so the next call compares against
            // this one.
            var __result_1 = SysexMessages.Update<global::System.Collections.Generic.IEnumerable<byte>>(Sysex_Messages__In, out bool Sysex_Message_Changed, out _);
            var __result_2 = I2CDelayChanged.Update(I2C_Delay_In, out bool I2C_Delay_Changed, out _);
            var __result_3 = SampleRateChanged.Update(Sample_Rate_In, out bool Sample_Rate_Changed, out _);
            // On Change is the OR of every trigger that can add bytes. It does not list
            // Folder_Change separately because Folder_Changed already contains it.
            var On_Change = (((Folder_Changed || Sysex_Message_Changed) || I2C_Delay_Changed) || Sample_Rate_Changed) || Turn_Off_In;
            var _stream_5 = _stream_1;
            // Raw sysex bytes from the input are appended unchanged, and only when the sequence
            // differs from the one seen in the previous call.
            if (Sysex_Message_Changed)
            {
                global::_VL_Collections_.Collections.Builder.SpreadBuilder._Operations_.AddRange<byte>(_stream_1, Sysex_Messages__In, out _stream_5);
            }
            global::_VL_IO_Firmata_.IO.Firmata.Constants._Operations_.I2CCONFIG(out var I2C_Config);
            var _stream_6 = _stream_5;
            // The I2C delay is re-sent after a full reset as well as on its own change, so a reset
            // call always carries the current delay value.
            if (I2C_Delay_Changed || Folder_Change)
            {
                global::_VL_IO_Firmata_.IO.Firmata.Sysex._Operations_.EncodeSysexCommandWithValue(_stream_5, I2C_Config, I2C_Delay_In, out _stream_6);
            }
            global::_VL_IO_Firmata_.IO.Firmata.Constants._Operations_.SAMPLINGINTERVAL(out var Sampling_Interval);
            var _stream_7 = _stream_6;
            // The sample rate follows the same rule as the I2C delay: it is sent on its own change
            // or on a full reset.
            if (Sample_Rate_Changed || Folder_Change)
            {
                global::_VL_IO_Firmata_.IO.Firmata.Sysex._Operations_.EncodeSysexCommandWithValue(_stream_6, Sampling_Interval, Sample_Rate_In, out _stream_7);
            }
            global::_VL_IO_Firmata_.IO.Firmata.Constants._Operations_.FIRMWAREQUERY(out var Firmware_Query);
            var _stream_8 = _stream_7;
            // The firmware, capability and analog mapping queries are appended only on a full
            // reset, and always in this order, after the settings above.
            if (Folder_Change)
            {
                global::_VL_IO_Firmata_.IO.Firmata.Sysex._Operations_.EncodeSysexCommand(_stream_7, Firmware_Query, out _stream_8);
            }
            global::_VL_IO_Firmata_.IO.Firmata.Constants._Operations_.CAPABILITYQUERY(out var Capability_Query);
            var _stream_9 = _stream_8;
            if (Folder_Change)
            {
                global::_VL_IO_Firmata_.IO.Firmata.Sysex._Operations_.EncodeSysexCommand(_stream_8, Capability_Query, out _stream_9);
            }
            global::_VL_IO_Firmata_.IO.Firmata.Constants._Operations_.ANALOGMAPPINGQUERY(out var Analog_Mapping_Query);
            var _stream_10 = _stream_9;
            if (Folder_Change)
            {
                global::_VL_IO_Firmata_.IO.Firmata.Sysex._Operations_.EncodeSysexCommand(_stream_9, Analog_Mapping_Query, out _stream_10);
            }
            // The final builder of the chain is the Data output; any step that did not run simply
            // passed its input through.
            Data_Out = _stream_10;
            Debug_Out = Pin_Info;
            On_Change_Out = On_Change;
            // Stores this call's reset flag, pin infos and sysex flag in the slots, the possibly
            // recreated pin manager, and the new detector instances. Callers must keep the
            // returned object for the next Update.
            return __WITH__(Folder_Change, Pin_Info, Sysex_Message_Changed, Pin_Manager, __result_0, Pin_Info_Changed, __result_1, __result_2, __result_3);
        }

        /// <summary>
        /// Fills every field for a node created with a context. Each helper gets its own
        /// sub-context, built from a fixed document id, element id and numeric id, so each helper
        /// is tied to its own element.
        /// </summary>
        [global::VL.Core.CompilerServices.SmellAttribute(global::VL.Core.SymbolSmell.Internal | global::VL.Core.SymbolSmell.Hidden)]
        [return:global::VL.Core.CompilerServices.PinAttribute("Output", global::VL.Model.PinVisibility.Default, true, global::VL.Model.PinGroupKind.Regular, 0)]
        public Encoder_RAm4pXjuxOBNKHsKjuLJX9 __Create__([global::VL.Core.CompilerServices.PinAttribute("Node Context", global::VL.Model.PinVisibility.Hidden, false, global::VL.Model.PinGroupKind.Regular, 0)] global::VL.Core.NodeContext Node_Context)
        {
            // Throws InsufficientExecutionStackException when the stack is nearly exhausted,
            // before any field is touched.
            RuntimeHelpers.EnsureSufficientExecutionStack();
            var result = this;
            __slot_CPnbeflVh5nOCD3fi5uitn = false;
            // The slots start as false, an empty default spread and false, so the first Update
            // compares against empty state.
            __slot_KOr2ticYsrmNIBtTR8voFp = _VL_Collections_.Collections.Spread._Operations_.CreateDefault<PinInfo_R>();
            __slot_OtUEGTucui0MfQ8JpiUXVN = false;
            // The int and spread detectors are created with a true flag passed to Create. The pin
            // manager and the sequence detector use their own Create.
            SampleRateChanged = ((global::_CoreLibBasics_.Control.Changed_A8JGbead2bxNdnPybiEqVS<int>.Create<__AdaptiveImplementations__VP7aKTwG3SbLh5H5AzSmkc>(Node_Context.CreateSubContext("VP7aKTwG3SbLh5H5AzSmkc", "UDWp5ULZOvMRS7e9bDshpf", 401091u), true)));
            I2CDelayChanged = ((global::_CoreLibBasics_.Control.Changed_A8JGbead2bxNdnPybiEqVS<int>.Create<__AdaptiveImplementations__VP7aKTwG3SbLh5H5AzSmkc>(Node_Context.CreateSubContext("VP7aKTwG3SbLh5H5AzSmkc", "If2hsusJdpaEIb4AYf6Sxk", 401095u), true)));
            PinManager = (EncoderPinManager_Vc7cfOoJ9VJQYnvfyUtFjP.Create(Node_Context.CreateSubContext("VP7aKTwG3SbLh5H5AzSmkc", "Bx96bli66KiZ0WeU3aDTrd", 401099u)));
            PinCountChanged = ((global::_CoreLibBasics_.Control.Changed_A8JGbead2bxNdnPybiEqVS<int>.Create<__AdaptiveImplementations__VP7aKTwG3SbLh5H5AzSmkc>(Node_Context.CreateSubContext("VP7aKTwG3SbLh5H5AzSmkc", "G1jPgCK3Hb6AFhxFxbaSsW", 401106u), true)));
            PinInfosChanged = ((global::_CoreLibBasics_.Control.Changed_A8JGbead2bxNdnPybiEqVS<global::VL.Lib.Collections.Spread<PinInfo_R>>.Create<__AdaptiveImplementations__VP7aKTwG3SbLh5H5AzSmkc>(Node_Context.CreateSubContext("VP7aKTwG3SbLh5H5AzSmkc", "GvG9ERWShxaKVIpEm1vBba", 401165u), true)));
            SysexMessages = (global::_VL_Collections_.Collections.SequenceChanged_EAvS1XXezCmL7nXpFVvQcX<byte>.Create(Node_Context.CreateSubContext("VP7aKTwG3SbLh5H5AzSmkc", "KwVxcqDGecgIHS62iOAZKk", 401194u)));
            return result;
        }

        /// <summary>
        /// Same field setup as __Create__, but every helper comes from its CreateDefault, with no
        /// sub-contexts.
        /// </summary>
        [global::VL.Core.CompilerServices.SmellAttribute(global::VL.Core.SymbolSmell.Internal | global::VL.Core.SymbolSmell.Hidden)]
        [return:global::VL.Core.CompilerServices.PinAttribute("Output", global::VL.Model.PinVisibility.Default, true, global::VL.Model.PinGroupKind.Regular, 0)]
        public Encoder_RAm4pXjuxOBNKHsKjuLJX9 __CreateDefault__()
        {
            var result = this;
            // The result is discarded; the default context is only read here, and the instance
            // already received it in CreateDefault.
            _ = NodeContext.Default;
            __slot_CPnbeflVh5nOCD3fi5uitn = false;
            __slot_KOr2ticYsrmNIBtTR8voFp = _VL_Collections_.Collections.Spread._Operations_.CreateDefault<PinInfo_R>();
            __slot_OtUEGTucui0MfQ8JpiUXVN = false;
            SampleRateChanged = global::_CoreLibBasics_.Control.Changed_A8JGbead2bxNdnPybiEqVS<int>.CreateDefault<__AdaptiveImplementations__VP7aKTwG3SbLh5H5AzSmkc>();
            I2CDelayChanged = global::_CoreLibBasics_.Control.Changed_A8JGbead2bxNdnPybiEqVS<int>.CreateDefault<__AdaptiveImplementations__VP7aKTwG3SbLh5H5AzSmkc>();
            PinManager = EncoderPinManager_Vc7cfOoJ9VJQYnvfyUtFjP.CreateDefault();
            PinCountChanged = global::_CoreLibBasics_.Control.Changed_A8JGbead2bxNdnPybiEqVS<int>.CreateDefault<__AdaptiveImplementations__VP7aKTwG3SbLh5H5AzSmkc>();
            PinInfosChanged = global::_CoreLibBasics_.Control.Changed_A8JGbead2bxNdnPybiEqVS<global::VL.Lib.Collections.Spread<PinInfo_R>>.CreateDefault<__AdaptiveImplementations__VP7aKTwG3SbLh5H5AzSmkc>();
            SysexMessages = global::_VL_Collections_.Collections.SequenceChanged_EAvS1XXezCmL7nXpFVvQcX<byte>.CreateDefault();
            return result;
        }

        /// <summary>
        /// Disposes the six managed helper fields in a finally block; the slot fields are not
        /// disposed here.
        /// </summary>
        public void Dispose()
        {
            var Node_Context = __GetContext__();
            try
            {
            }
            finally
            {
                // Each helper is passed on its own through the shielded dispose, one after another
                // in the finally block.
                global::VL.AppServices.CompilationHelper.ShieldedDisposeForManagedFields(PinManager);
                global::VL.AppServices.CompilationHelper.ShieldedDisposeForManagedFields(PinCountChanged);
                global::VL.AppServices.CompilationHelper.ShieldedDisposeForManagedFields(PinInfosChanged);
                global::VL.AppServices.CompilationHelper.ShieldedDisposeForManagedFields(SysexMessages);
                global::VL.AppServices.CompilationHelper.ShieldedDisposeForManagedFields(I2CDelayChanged);
                global::VL.AppServices.CompilationHelper.ShieldedDisposeForManagedFields(SampleRateChanged);
            }
        }

        /// <summary>
        /// Explicit interface entry point: makes this object's service registry current, unless one
        /// already is, for the duration of Dispose.
        /// </summary>
        void IDisposable.Dispose()
        {
            // The using block ends the registry scope after Dispose returns or throws.
            using (var _ = __GetServiceRegistry__().MakeCurrentIfNone())
            {
                Dispose();
            }
        }

        #region Instance State
            /// <summary>
            /// Instance state. The three slots keep, in order, the last reset flag, the last pin
            /// infos and the last sysex-changed flag. The other fields hold the pin manager and the
            /// change detectors that Update replaces on every call.
            /// </summary>
            [global::VL.AppServices.CompilerServices.ElementAttribute(TracingId = 401135u, DocumentId = "VP7aKTwG3SbLh5H5AzSmkc", PersistentId = "CPnbeflVh5nOCD3fi5uitn", Name = "__slot_CPnbeflVh5nOCD3fi5uitn")]
            public bool __slot_CPnbeflVh5nOCD3fi5uitn;            [global::VL.AppServices.CompilerServices.ElementAttribute(TracingId = 401169u, DocumentId = "VP7aKTwG3SbLh5H5AzSmkc", PersistentId = "KOr2ticYsrmNIBtTR8voFp", Name = "__slot_KOr2ticYsrmNIBtTR8voFp")]
            public global::VL.Lib.Collections.Spread<PinInfo_R> __slot_KOr2ticYsrmNIBtTR8voFp;            [global::VL.AppServices.CompilerServices.ElementAttribute(TracingId = 401210u, DocumentId = "VP7aKTwG3SbLh5H5AzSmkc", PersistentId = "OtUEGTucui0MfQ8JpiUXVN", Name = "__slot_OtUEGTucui0MfQ8JpiUXVN")]
            public bool __slot_OtUEGTucui0MfQ8JpiUXVN;            [global::VL.AppServices.CompilerServices.ElementAttribute(TracingId = 401099u, DocumentId = "VP7aKTwG3SbLh5H5AzSmkc", PersistentId = "Bx96bli66KiZ0WeU3aDTrd", Name = "EncoderPinManager", IsManaged = true, IsAutoGenerated = true)]
            public EncoderPinManager_Vc7cfOoJ9VJQYnvfyUtFjP PinManager;            [global::VL.AppServices.CompilerServices.ElementAttribute(TracingId = 401106u, DocumentId = "VP7aKTwG3SbLh5H5AzSmkc", PersistentId = "G1jPgCK3Hb6AFhxFxbaSsW", Name = "Changed", IsManaged = true, IsAutoGenerated = true)]
            public global::_CoreLibBasics_.Control.Changed_A8JGbead2bxNdnPybiEqVS<int> PinCountChanged;            [global::VL.AppServices.CompilerServices.ElementAttribute(TracingId = 401165u, DocumentId = "VP7aKTwG3SbLh5H5AzSmkc", PersistentId = "GvG9ERWShxaKVIpEm1vBba", Name = "Changed", IsManaged = true, IsAutoGenerated = true)]
            public global::_CoreLibBasics_.Control.Changed_A8JGbead2bxNdnPybiEqVS<global::VL.Lib.Collections.Spread<PinInfo_R>> PinInfosChanged;            [global::VL.AppServices.CompilerServices.ElementAttribute(TracingId = 401194u, DocumentId = "VP7aKTwG3SbLh5H5AzSmkc", PersistentId = "KwVxcqDGecgIHS62iOAZKk", Name = "SequenceChanged", IsManaged = true, IsAutoGenerated = true)]
            public global::_VL_Collections_.Collections.SequenceChanged_EAvS1XXezCmL7nXpFVvQcX<byte> SysexMessages;            [global::VL.AppServices.CompilerServices.ElementAttribute(TracingId = 401095u, DocumentId = "VP7aKTwG3SbLh5H5AzSmkc", PersistentId = "If2hsusJdpaEIb4AYf6Sxk", Name = "Changed", IsManaged = true, IsAutoGenerated = true)]
            public global::_CoreLibBasics_.Control.Changed_A8JGbead2bxNdnPybiEqVS<int> I2CDelayChanged;            [global::VL.AppServices.CompilerServices.ElementAttribute(TracingId = 401091u, DocumentId = "VP7aKTwG3SbLh5H5AzSmkc", PersistentId = "UDWp5ULZOvMRS7e9bDshpf", Name = "Changed", IsManaged = true, IsAutoGenerated = true)]
            public global::_CoreLibBasics_.Control.Changed_A8JGbead2bxNdnPybiEqVS<int> SampleRateChanged;
        #endregion
        /// <summary>
        /// Rebuilds the state from a name-to-value dictionary, taking each entry that is present
        /// and keeping the current field value for any that are absent.
        /// </summary>
        protected override IVLObject __With__(IReadOnlyDictionary<string, object> values)
        {
            // The slots are looked up by their field names, while the managed helpers are looked
            // up by __p_ followed by their persistent id. Renaming either changes which dictionary
            // key applies.
            return __WITH__(global::VL.AppServices.CompilationHelper.GetValueOrExisting(values, "__slot_CPnbeflVh5nOCD3fi5uitn", ref __slot_CPnbeflVh5nOCD3fi5uitn), global::VL.AppServices.CompilationHelper.GetValueOrExisting(values, "__slot_KOr2ticYsrmNIBtTR8voFp", ref __slot_KOr2ticYsrmNIBtTR8voFp), global::VL.AppServices.CompilationHelper.GetValueOrExisting(values, "__slot_OtUEGTucui0MfQ8JpiUXVN", ref __slot_OtUEGTucui0MfQ8JpiUXVN), global::VL.AppServices.CompilationHelper.GetValueOrExisting(values, "__p_Bx96bli66KiZ0WeU3aDTrd", ref PinManager), global::VL.AppServices.CompilationHelper.GetValueOrExisting(values, "__p_G1jPgCK3Hb6AFhxFxbaSsW", ref PinCountChanged), global::VL.AppServices.CompilationHelper.GetValueOrExisting(values, "__p_GvG9ERWShxaKVIpEm1vBba", ref PinInfosChanged), global::VL.AppServices.CompilationHelper.GetValueOrExisting(values, "__p_KwVxcqDGecgIHS62iOAZKk", ref SysexMessages), global::VL.AppServices.CompilationHelper.GetValueOrExisting(values, "__p_If2hsusJdpaEIb4AYf6Sxk", ref I2CDelayChanged), global::VL.AppServices.CompilationHelper.GetValueOrExisting(values, "__p_UDWp5ULZOvMRS7e9bDshpf", ref SampleRateChanged));
        }

    }

    #pragma warning restore 0169
}
