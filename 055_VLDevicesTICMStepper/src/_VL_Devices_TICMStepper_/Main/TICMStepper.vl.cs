/*
 * Wraps a stepper driver as a node whose methods turn inputs into commands on one Commands_C
 * instance and, on a timer, poll it for status. Update advances an LFO and, at the start of each
 * of its cycles, calls Status and stores the returned output and error streams, running flag and
 * command queue. Later Updates sample those streams, join the sampled lines into text and pass the
 * text through holds to the outputs. Setters for position, speeds, acceleration, deceleration,
 * step mode and decay mode send only when a change detector flags a new value, while the other
 * commands send on every call or whenever their bool input is true. Callers reach an Impl only
 * through a Proxy made by Factory, and every state-changing method either mutates the Impl in
 * place or, in an immutable context, returns a changed copy that the Proxy wraps again.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using VL.Core;
using VL.Core.CompilerServices;
using VL.Core.Utils;
using VL.Lib.Animation;
using VL.Lib.Collections;
using VL.Lib.IO;
using VL.Lib.Reactive;

namespace _VL_Devices_TICMStepper_.Main
{
    /// <summary>
    /// Abstract node type that declares the operations and the static Create and CreateDefault
    /// entry points. Both entry points return a Proxy around an Impl, so callers hold a wrapper
    /// whose target can be replaced without the caller's reference changing.
    /// </summary>
    [Serializable]
    [VL.Core.ElementAttribute(TracingId = 318982u, DocumentId = "JS3v9VxqyTHP2hvrqvOsyk", PersistentId = "HTX7UB5gy4COJvGRVTQNzj", Name = "TICMStepper_HTX7UB5gy4COJvGRVTQNzj")]
    public abstract class TICMStepper_HTX7UB5gy4COJvGRVTQNzj: VL.Core.VLObject, IDisposable
    {
        /// <summary>
        /// Proxy's constructor sets this on its target to point back at the wrapping proxy. The
        /// field is not serialized, so it is null on a deserialized instance.
        /// </summary>
        [NonSerialized]
        protected TICMStepper_HTX7UB5gy4COJvGRVTQNzj __SELF__;

        /// <summary>
        /// Builds the node's sub-nodes in sub-contexts of Node_Context. Create calls it right after
        /// the Proxy is made, and the Impl's fields stay at their defaults until it or
        /// __CreateDefault__ has run.
        /// </summary>
        public abstract TICMStepper_HTX7UB5gy4COJvGRVTQNzj __Create__(VL.Core.NodeContext Node_Context);

        /// <summary>
        /// Per-frame entry point. The poll timing comes from the two inputs, and all four outputs
        /// are written on every call, even when no poll happens in that call.
        /// </summary>
        public abstract TICMStepper_HTX7UB5gy4COJvGRVTQNzj Update([SerializedDefaultValue("1", false)]float Status_Update_Interval_In, [SerializedDefaultValue("False", false)]bool Status_Pause_Update_In, out string Output_Out, out string Error_Out, out bool IsRunning_Out, out VL.Lib.Collections.Spread<string> Command_Queue_Out);

        /// <summary>
        /// Each command method returns the instance the caller must use afterwards, which in an
        /// immutable context can be a new copy rather than this one.
        /// </summary>
        public abstract TICMStepper_HTX7UB5gy4COJvGRVTQNzj Energize();

        public abstract TICMStepper_HTX7UB5gy4COJvGRVTQNzj DeMenergize();

        public abstract TICMStepper_HTX7UB5gy4COJvGRVTQNzj Position(int Go_to_Position_In);

        public abstract TICMStepper_HTX7UB5gy4COJvGRVTQNzj Velocity(bool Set_Velocity_In, [SerializedDefaultValue("3", false)]int Velocity_In);

        public abstract TICMStepper_HTX7UB5gy4COJvGRVTQNzj Path([SerializedDefaultValue("", false)]VL.Lib.IO.Path tccmd_Path_In);

        public abstract TICMStepper_HTX7UB5gy4COJvGRVTQNzj Home(bool Call_HomeMode_In, TICStepperDriver.TICEnums.HomeMode HomeMode_In);

        public abstract TICMStepper_HTX7UB5gy4COJvGRVTQNzj SetPosition(bool Set_Position_In, [SerializedDefaultValue("0", false)]int Position_to_set_In);

        public abstract TICMStepper_HTX7UB5gy4COJvGRVTQNzj ResetCommandTimeout();

        public abstract TICMStepper_HTX7UB5gy4COJvGRVTQNzj Reset();

        public abstract TICMStepper_HTX7UB5gy4COJvGRVTQNzj MaxSpeed([SerializedDefaultValue("2000000", false)]int MaxSpeed_In);

        public abstract TICMStepper_HTX7UB5gy4COJvGRVTQNzj StartSpeed(int StartingSpeed_In);

        public abstract TICMStepper_HTX7UB5gy4COJvGRVTQNzj MaxAccleration([SerializedDefaultValue("40000", false)]int MaxAcceleration_In);

        public abstract TICMStepper_HTX7UB5gy4COJvGRVTQNzj MaxDeceleration(int MaxDeceleration_In);

        public abstract TICMStepper_HTX7UB5gy4COJvGRVTQNzj HaltAndHold();

        public abstract TICMStepper_HTX7UB5gy4COJvGRVTQNzj StepMode(TICStepperDriver.TICEnums.StepMode StepMode_In, TICStepperDriver.TICEnums.DecayMode DecayMode_In);

        public abstract TICMStepper_HTX7UB5gy4COJvGRVTQNzj DecayMode();

        public abstract TICMStepper_HTX7UB5gy4COJvGRVTQNzj __CreateDefault__();

        public abstract void Dispose();

        /// <summary>
        /// Used by Impl's public constructor and by Proxy, which passes its target's Context and
        /// Identity so that wrapper and target report the same ones.
        /// </summary>
        public TICMStepper_HTX7UB5gy4COJvGRVTQNzj(VL.Core.NodeContext context, uint identity) : base(context, identity)
        {
        }

        /// <summary>
        /// Constructor chain used when an Impl clones itself; the VLObject base is built from the
        /// other instance.
        /// </summary>
        protected TICMStepper_HTX7UB5gy4COJvGRVTQNzj(TICMStepper_HTX7UB5gy4COJvGRVTQNzj other) : base((VL.Core.VLObject)other)
        {
        }

        /// <summary>
        /// Asks the current Factory for a new Proxy wrapping a fresh Impl with a new identity, then
        /// runs __Create__ through that proxy. Impl.__Create__ returns itself, so the proxy's
        /// WithTarget sees the same target and returns the same proxy.
        /// </summary>
        [CreateNew]
        public static TICMStepper_HTX7UB5gy4COJvGRVTQNzj Create(VL.Core.NodeContext Node_Context)
        {
            return VL.Core.ProxyFactory<TICMStepper_HTX7UB5gy4COJvGRVTQNzj.Factory>.Current.Value.New(Node_Context, VL.Core.VLObject.NewIdentity()).__Create__(Node_Context);
        }

        /// <summary>
        /// Same path as Create, but with the default NodeContext and __CreateDefault__, which
        /// builds default sub-nodes without sub-contexts and leaves the two stream samplers null.
        /// </summary>
        [CreateDefault]
        public static TICMStepper_HTX7UB5gy4COJvGRVTQNzj CreateDefault()
        {
            return VL.Core.ProxyFactory<TICMStepper_HTX7UB5gy4COJvGRVTQNzj.Factory>.Current.Value.New(VL.Core.NodeContext.Default, VL.Core.VLObject.NewIdentity()).__CreateDefault__();
        }

        /// <summary>
        /// Explicit IDisposable path. It calls MakeCurrentIfNone on this object's service registry
        /// and holds the subscription only while the virtual Dispose runs. On a Proxy, that Dispose
        /// flags the proxy as disposed and then disposes the target.
        /// </summary>
        void IDisposable.Dispose()
        {
            using (VL.Core.ServiceRegistry.CurrentSubscription subscription = base.__GetServiceRegistry__().MakeCurrentIfNone())
            {
                Dispose();
            }
        }

        /// <summary>
        /// Holds the real state. Every field is listed again in the copy constructor, __With__,
        /// __WITH__, __Create__ and __CreateDefault__, so a new field has to be added in each of
        /// them, or copies and rebuilt instances will lose its value.
        /// </summary>
        [Serializable]
        [PrivateImpl]
        private sealed class Impl: TICMStepper_HTX7UB5gy4COJvGRVTQNzj
        {
            /// <summary>
            /// Last path passed to Path. It is only stored and compared here; the Commands_C
            /// receives the path itself through SetPath.
            /// </summary>
            [VL.Core.ElementAttribute(TracingId = 319139u, DocumentId = "JS3v9VxqyTHP2hvrqvOsyk", PersistentId = "CsadTvlGsRBN5hVSkYnCn3", Name = "__slot_CsadTvlGsRBN5hVSkYnCn3")]
            public VL.Lib.IO.Path __slot_CsadTvlGsRBN5hVSkYnCn3;

            /// <summary>
            /// The command sender that every operation goes through. Copies made by the copy
            /// constructor share this same reference, so a command sent from any copy goes to the
            /// same object.
            /// </summary>
            [VL.Core.ElementAttribute(TracingId = 318991u, DocumentId = "JS3v9VxqyTHP2hvrqvOsyk", PersistentId = "Jyk5Ow8mG0MLfXePMQeSlt", Name = "commands")]
            public _VL_Devices_TICMStepper_.Main.Internal.Commands_C commands;

            /// <summary>
            /// Output stream returned by the most recent Status call. Update samples it from the
            /// following call on, not in the call that fetched it.
            /// </summary>
            [VL.Core.ElementAttribute(TracingId = 319002u, DocumentId = "JS3v9VxqyTHP2hvrqvOsyk", PersistentId = "JKSaQzn2ezOMWUCBz0EFZZ", Name = "output")]
            public System.IObservable<string> output;

            /// <summary>
            /// Error stream from the most recent Status call, handled exactly like the output
            /// stream.
            /// </summary>
            [VL.Core.ElementAttribute(TracingId = 319006u, DocumentId = "JS3v9VxqyTHP2hvrqvOsyk", PersistentId = "GH3sUNiGXr0NEOTEztZLmh", Name = "error")]
            public System.IObservable<string> error;

            /// <summary>
            /// Running flag from the latest Status call. Update reports the value stored before the
            /// current call, so a change reported by a poll shows on the next call.
            /// </summary>
            [VL.Core.ElementAttribute(TracingId = 319047u, DocumentId = "JS3v9VxqyTHP2hvrqvOsyk", PersistentId = "OLqSQUojbMRNB38GiwGxas", Name = "IsRunning")]
            public bool IsRunning;

            /// <summary>
            /// Command queue from the latest Status call. It is passed straight to
            /// Command_Queue_Out.
            /// </summary>
            [VL.Core.ElementAttribute(TracingId = 319144u, DocumentId = "JS3v9VxqyTHP2hvrqvOsyk", PersistentId = "VMoQoIIyzCQLucXJzu8JXo", Name = "queue")]
            public VL.Lib.Collections.Spread<string> queue;

            /// <summary>
            /// Timer node for the status poll. Its new-cycle flag is the only thing that decides
            /// when Status runs.
            /// </summary>
            [VL.Core.ElementAttribute(TracingId = 319054u, DocumentId = "JS3v9VxqyTHP2hvrqvOsyk", PersistentId = "N7DuCuru7KkBvJQqezE1lN", Name = "LFO", IsManaged = true, IsAutoGenerated = true)]
            public _CoreLibBasics_.Animation.LFO_F48sA9CC7kzM1Y1LIpWRrD __p_N7XxKgme2QcPjPDqjbT2uN;

            /// <summary>
            /// Sampler for the output stream. Sample_H receives this instance and hands back the
            /// one to keep through a ref argument, which Update stores.
            /// </summary>
            [VL.Core.ElementAttribute(TracingId = 319094u, DocumentId = "JS3v9VxqyTHP2hvrqvOsyk", PersistentId = "QOTFEnZaavcNMQaYQBvxFI", Name = "S+H", IsManaged = true, IsAutoGenerated = true)]
            public VL.Lib.Reactive.SampleAndHold<string> __p_QOTFEnZaavcNMQaYQBvxFI;

            /// <summary>
            /// Hold for the joined output text. It is created with an empty string, so Output_Out
            /// starts empty rather than null.
            /// </summary>
            [VL.Core.ElementAttribute(TracingId = 319435u, DocumentId = "JS3v9VxqyTHP2hvrqvOsyk", PersistentId = "RRZaPdJuusNHbTLzz2F6fe", Name = "S+H", IsManaged = true, IsAutoGenerated = true)]
            public _CoreLibBasics_.Control.SPH_RESwCzqU3iTMc4Ig82Av03<string> __p_RRQlLjYzhtWLbRRdf9Q1uy;

            /// <summary>
            /// Sampler for the error stream, handled like the output sampler.
            /// </summary>
            [VL.Core.ElementAttribute(TracingId = 319114u, DocumentId = "JS3v9VxqyTHP2hvrqvOsyk", PersistentId = "FEGHD4zyPrBNbGpOse3e3A", Name = "S+H", IsManaged = true, IsAutoGenerated = true)]
            public VL.Lib.Reactive.SampleAndHold<string> __p_FEKMJ7ooFhOPjOkMsf8t8O;

            /// <summary>
            /// Hold for the joined error text, also created with an empty string.
            /// </summary>
            [VL.Core.ElementAttribute(TracingId = 319445u, DocumentId = "JS3v9VxqyTHP2hvrqvOsyk", PersistentId = "VgXwe8q6CccF3BqQaD6qMM", Name = "S+H", IsManaged = true, IsAutoGenerated = true)]
            public _CoreLibBasics_.Control.SPH_RESwCzqU3iTMc4Ig82Av03<string> __p_VgJah9f9UuxP8ReNpX3tNF;

            /// <summary>
            /// Static, so one value is shared by every instance. It starts true and is used only as
            /// the first argument of the Status call.
            /// </summary>
            [VL.Core.ElementAttribute(TracingId = 319085u, DocumentId = "JS3v9VxqyTHP2hvrqvOsyk", PersistentId = "OHPJkqzCLb3QILmrmXYT8B", Name = "__slot_OHPJkqzCLb3QILmrmXYT8B")]
            public static bool __slot_OHPJkqzCLb3QILmrmXYT8B = true;

            /// <summary>
            /// Change detector for the Position input. The five detectors below do the same for max
            /// speed, start speed, max acceleration and max deceleration; the last two cover step
            /// mode and decay mode.
            /// </summary>
            [VL.Core.ElementAttribute(TracingId = 319009u, DocumentId = "JS3v9VxqyTHP2hvrqvOsyk", PersistentId = "MjWVzsLVbKXHjIeke4tlBz", Name = "Changed", IsManaged = true, IsAutoGenerated = true)]
            public _CoreLibBasics_.Control.Changed_A8JGbead2bxNdnPybiEqVS<int> __p_MjZPcdINaQDLgZnxi0yuGv;

            [VL.Core.ElementAttribute(TracingId = 319346u, DocumentId = "JS3v9VxqyTHP2hvrqvOsyk", PersistentId = "VRhlaj5tu9nM8SK5GzpKvS", Name = "Changed", IsManaged = true, IsAutoGenerated = true)]
            public _CoreLibBasics_.Control.Changed_A8JGbead2bxNdnPybiEqVS<int> __p_VRcula7ae9qP3JB7NfmJtX;

            [VL.Core.ElementAttribute(TracingId = 319350u, DocumentId = "JS3v9VxqyTHP2hvrqvOsyk", PersistentId = "CIUc0VwKeBDYWuVVuK3wFf", Name = "Changed", IsManaged = true, IsAutoGenerated = true)]
            public _CoreLibBasics_.Control.Changed_A8JGbead2bxNdnPybiEqVS<int> __p_CIFl7OpEgYHPPqPDmT6yOg;

            [VL.Core.ElementAttribute(TracingId = 319354u, DocumentId = "JS3v9VxqyTHP2hvrqvOsyk", PersistentId = "RUvFQDMCIuXI2zOD4SM7XB", Name = "Changed", IsManaged = true, IsAutoGenerated = true)]
            public _CoreLibBasics_.Control.Changed_A8JGbead2bxNdnPybiEqVS<int> __p_RUwTYDTIUxKN8bBG6WE3CF;

            [VL.Core.ElementAttribute(TracingId = 319358u, DocumentId = "JS3v9VxqyTHP2hvrqvOsyk", PersistentId = "O21GAv9tXANCRmGj4yI6Y1", Name = "Changed", IsManaged = true, IsAutoGenerated = true)]
            public _CoreLibBasics_.Control.Changed_A8JGbead2bxNdnPybiEqVS<int> __p_O26ELb3dHJVNBdMr4vJ1S6;

            [VL.Core.ElementAttribute(TracingId = 319401u, DocumentId = "JS3v9VxqyTHP2hvrqvOsyk", PersistentId = "R38q4rlVH51J9fKwhUJMW7", Name = "Changed", IsManaged = true, IsAutoGenerated = true)]
            public _CoreLibBasics_.Control.Changed_A8JGbead2bxNdnPybiEqVS<TICStepperDriver.TICEnums.StepMode> __p_R39p4qbBY99N5gThoILKF5;

            [VL.Core.ElementAttribute(TracingId = 319428u, DocumentId = "JS3v9VxqyTHP2hvrqvOsyk", PersistentId = "VU5gE56H5hZRaRs7LwiSIL", Name = "Changed", IsManaged = true, IsAutoGenerated = true)]
            public _CoreLibBasics_.Control.Changed_A8JGbead2bxNdnPybiEqVS<TICStepperDriver.TICEnums.DecayMode> __p_VU5yH96C1kRLpDw0HgzWXY;

            /// <summary>
            /// Reads all state into locals first, so each step works on the values left by the
            /// previous call. The new values are written back in one block at the end, either into
            /// this instance or into a copy.
            /// </summary>
            public override TICMStepper_HTX7UB5gy4COJvGRVTQNzj Update([SerializedDefaultValue("1", false)]float Status_Update_Interval_In, [SerializedDefaultValue("False", false)]bool Status_Pause_Update_In, out string Output_Out, out string Error_Out, out bool IsRunning_Out, out VL.Lib.Collections.Spread<string> Command_Queue_Out)
            {
                var wasRunning = this.IsRunning;
                var lastOutput = this.output;
                var lastError = this.error;
                var lastQueue = this.queue;
                var statusCommands = this.commands;
                // The LFO is advanced with the interval and pause inputs. GetValues returns the
                // node to store together with phase, cycle count and onNewCycle, and only
                // onNewCycle is used here, to gate the poll below.
                var lfo = __p_N7XxKgme2QcPjPDqjbT2uN.Update(Status_Update_Interval_In, Status_Pause_Update_In);
                float phase;
                bool onNewCycle;
                int cycles;
                var newLfo = lfo.GetValues(out phase, out onNewCycle, out cycles);

                // These locals start at their defaults and are filled by Sample_H through its ref
                // arguments. outputSampler then becomes the sampler stored for the next call.
                var outputSampler = default(VL.Lib.Reactive.SampleAndHold<string>);
                var outputLines = default(VL.Lib.Collections.Spread<string>);
                var outputSampled = default(bool);
                // Samples the output stream stored by an earlier poll. On the first call after
                // __Create__ this is the default observable set there, and after __CreateDefault__
                // the existing sampler passed in is null.
                _VL_Reactive_.Reactive.SPH._Operations_.Sample_H<string>(
                    __p_QOTFEnZaavcNMQaYQBvxFI,
                    lastOutput,
                    ref outputSampler,
                    ref outputLines,
                    ref outputSampled);
                // Each sampled line is appended followed by CRLF, including the last one. The
                // lines "a" and "b" give "a\r\nb\r\n", and an empty spread leaves the text empty.
                var outputText = "";
                foreach (var line in VL.Core.CompilerServices.CollectionExtensions.AsSpan<string>(outputLines))
                {
                    var lineBreak = VL.Lib.Primitive.StringExtensions.CRLF;
                    outputText = VL.Lib.Primitive.StringExtensions.Plus(
                        VL.Lib.Primitive.StringExtensions.Plus(
                            outputText,
                            line),
                        lineBreak);
                }
                // Empty, whitespace-only and line-break-only text all give false. Two empty lines,
                // for example, join to "\r\n\r\n" and count as blank. The hold receives the text
                // together with this flag.
                var hasOutput = !string.IsNullOrWhiteSpace(outputText);
                var outputHold = __p_RRQlLjYzhtWLbRRdf9Q1uy.SetValue(outputText, hasOutput);
                string heldOutput;
                // GetValue returns the hold node to store and, through heldOutput, the text that
                // goes out as Output_Out.
                var newOutputHold = outputHold.GetValue(out heldOutput);

                // The error stream goes through the same sample, join and hold steps as the
                // output, using its own sampler and hold.
                var errorSampler = default(VL.Lib.Reactive.SampleAndHold<string>);
                var errorLines = default(VL.Lib.Collections.Spread<string>);
                var errorSampled = default(bool);
                _VL_Reactive_.Reactive.SPH._Operations_.Sample_H<string>(
                    __p_FEKMJ7ooFhOPjOkMsf8t8O,
                    lastError,
                    ref errorSampler,
                    ref errorLines,
                    ref errorSampled);
                var errorText = "";
                foreach (var line in VL.Core.CompilerServices.CollectionExtensions.AsSpan<string>(errorLines))
                {
                    var lineBreak = VL.Lib.Primitive.StringExtensions.CRLF;
                    errorText = VL.Lib.Primitive.StringExtensions.Plus(
                        VL.Lib.Primitive.StringExtensions.Plus(
                            errorText,
                            line),
                        lineBreak);
                }
                // Same blank check as for the output, so error text made only of line breaks
                // passes false to the error hold.
                var hasError = !string.IsNullOrWhiteSpace(errorText);
                var errorHold = __p_VgJah9f9UuxP8ReNpX3tNF.SetValue(errorText, hasError);
                string heldError;
                var newErrorHold = errorHold.GetValue(out heldError);

                System.IObservable<string> newOutput;
                System.IObservable<string> newError;
                bool newRunning;
                VL.Lib.Collections.Spread<string> newQueue;
                // Status runs only at the start of an LFO cycle. Its output and error streams
                // replace the stored ones and are first sampled on the next Update, while its
                // queue goes out in this same call. Its third result is discarded.
                if (onNewCycle)
                {
                    statusCommands.Status()
                        .Call(
                            __slot_OHPJkqzCLb3QILmrmXYT8B,
                            out newOutput,
                            out newError,
                            out _,
                            out newRunning,
                            out newQueue)
                        .CleanArguments();
                }
                else
                {
                    // Between polls every status value carries over unchanged. The reference
                    // checks below therefore find them equal, and they alone never cause a copy.
                    newOutput = lastOutput;
                    newError = lastError;
                    newRunning = wasRunning;
                    newQueue = lastQueue;
                }

                // Output_Out and Error_Out come from what the holds return, not straight from the
                // sampled text. The holds therefore decide what is reported between polls and
                // after blank samples.
                Output_Out = heldOutput;
                Error_Out = heldError;
                // Reports the running flag as stored before this call, not newRunning, so a flag
                // returned by this call's poll appears on the following call.
                IsRunning_Out = wasRunning;
                Command_Queue_Out = newQueue;

                // In an immutable context this instance is never modified. If any stored node or
                // status value differs (by reference, or by value for the flag), a copy with the
                // new values is returned; otherwise this is returned. In a mutable context the
                // fields are overwritten in place.
                TICMStepper_HTX7UB5gy4COJvGRVTQNzj result = this;
                if (base.__GetContext__().IsImmutable)
                {
                    if (!(object.ReferenceEquals(newLfo, __p_N7XxKgme2QcPjPDqjbT2uN)
                        && object.ReferenceEquals(outputSampler, __p_QOTFEnZaavcNMQaYQBvxFI)
                        && object.ReferenceEquals(newOutputHold, __p_RRQlLjYzhtWLbRRdf9Q1uy)
                        && object.ReferenceEquals(errorSampler, __p_FEKMJ7ooFhOPjOkMsf8t8O)
                        && object.ReferenceEquals(newErrorHold, __p_VgJah9f9UuxP8ReNpX3tNF)
                        && object.ReferenceEquals(newQueue, queue)
                        && object.ReferenceEquals(newOutput, output)
                        && object.ReferenceEquals(newError, error)
                        && newRunning == IsRunning))
                    {
                        // Only the fields Update can change are set on the copy. The commands
                        // reference and the path slot stay shared with the original.
                        var copy = new Impl(this);
                        copy.__p_N7XxKgme2QcPjPDqjbT2uN = newLfo;
                        copy.__p_QOTFEnZaavcNMQaYQBvxFI = outputSampler;
                        copy.__p_RRQlLjYzhtWLbRRdf9Q1uy = newOutputHold;
                        copy.__p_FEKMJ7ooFhOPjOkMsf8t8O = errorSampler;
                        copy.__p_VgJah9f9UuxP8ReNpX3tNF = newErrorHold;
                        copy.queue = newQueue;
                        copy.output = newOutput;
                        copy.error = newError;
                        copy.IsRunning = newRunning;
                        result = copy;
                    }
                }
                else
                {
                    // Mutable path: all nine fields are written back, whether or not they changed.
                    __p_N7XxKgme2QcPjPDqjbT2uN = newLfo;
                    __p_QOTFEnZaavcNMQaYQBvxFI = outputSampler;
                    __p_RRQlLjYzhtWLbRRdf9Q1uy = newOutputHold;
                    __p_FEKMJ7ooFhOPjOkMsf8t8O = errorSampler;
                    __p_VgJah9f9UuxP8ReNpX3tNF = newErrorHold;
                    queue = newQueue;
                    output = newOutput;
                    error = newError;
                    IsRunning = newRunning;
                }
                return result;
            }

            /// <summary>
            /// Sends the command on every call, with no change check. All results are discarded and
            /// no stored state changes, so the same instance is always returned.
            /// </summary>
            public override TICMStepper_HTX7UB5gy4COJvGRVTQNzj Energize()
            {
                // The commands that take no value pass false as Call's first argument, while the
                // value-setting commands pass true.
                commands.Energize()
                    .Call(false, out _, out _, out _, out _, out _)
                    .CleanArguments();
                return this;
            }

            public override TICMStepper_HTX7UB5gy4COJvGRVTQNzj DeMenergize()
            {
                commands.DeMenergize()
                    .Call(false, out _, out _, out _, out _, out _)
                    .CleanArguments();
                return this;
            }

            /// <summary>
            /// Sends a move only when the detector flags the target as changed. Calling this every
            /// frame with the same target therefore does not resend it on each call. The detector
            /// node is itself state, so it must be stored, or copied in an immutable context.
            /// </summary>
            public override TICMStepper_HTX7UB5gy4COJvGRVTQNzj Position(int Go_to_Position_In)
            {
                var positionCommands = commands;
                bool changed;
                var newChanged = __p_MjZPcdINaQDLgZnxi0yuGv.Update(Go_to_Position_In, out changed, out _);
                if (changed)
                {
                    positionCommands.Position(Go_to_Position_In)
                        .Call(true, out _, out _, out _, out _, out _)
                        .CleanArguments();
                }
                TICMStepper_HTX7UB5gy4COJvGRVTQNzj result = this;
                if (base.__GetContext__().IsImmutable)
                {
                    // Only the detector node can differ here. A copy is needed only when its
                    // Update returned a different instance.
                    if (!object.ReferenceEquals(newChanged, __p_MjZPcdINaQDLgZnxi0yuGv))
                    {
                        var copy = new Impl(this);
                        copy.__p_MjZPcdINaQDLgZnxi0yuGv = newChanged;
                        result = copy;
                    }
                }
                else
                {
                    __p_MjZPcdINaQDLgZnxi0yuGv = newChanged;
                }
                return result;
            }

            /// <summary>
            /// No change detector: while Set_Velocity_In stays true the velocity is sent again on
            /// every call. With the flag false nothing is sent and Velocity_In is ignored.
            /// </summary>
            public override TICMStepper_HTX7UB5gy4COJvGRVTQNzj Velocity(bool Set_Velocity_In, [SerializedDefaultValue("3", false)]int Velocity_In)
            {
                var velocityCommands = commands;
                if (Set_Velocity_In)
                {
                    velocityCommands.Velocity(Velocity_In)
                        .Call(true, out _, out _, out _, out _, out _)
                        .CleanArguments();
                }
                return this;
            }

            /// <summary>
            /// SetPath runs on every call, whether or not the path changed, and before the copy
            /// decision. In an immutable context the shared Commands_C therefore already holds the
            /// new path, even if a copy is returned.
            /// </summary>
            public override TICMStepper_HTX7UB5gy4COJvGRVTQNzj Path([SerializedDefaultValue("", false)]VL.Lib.IO.Path tccmd_Path_In)
            {
                var pathCommands = commands;
                pathCommands.SetPath(tccmd_Path_In);
                TICMStepper_HTX7UB5gy4COJvGRVTQNzj result = this;
                if (base.__GetContext__().IsImmutable)
                {
                    // Uses the path's != operator, so an equal path passed as a different object
                    // does not cause a copy here.
                    if (tccmd_Path_In != __slot_CsadTvlGsRBN5hVSkYnCn3)
                    {
                        var copy = new Impl(this);
                        copy.__slot_CsadTvlGsRBN5hVSkYnCn3 = tccmd_Path_In;
                        result = copy;
                    }
                }
                else
                {
                    __slot_CsadTvlGsRBN5hVSkYnCn3 = tccmd_Path_In;
                }
                return result;
            }

            /// <summary>
            /// Like Velocity, this is gated only by its bool. A flag held true repeats the home
            /// command on every call with the given mode.
            /// </summary>
            public override TICMStepper_HTX7UB5gy4COJvGRVTQNzj Home(bool Call_HomeMode_In, TICStepperDriver.TICEnums.HomeMode HomeMode_In)
            {
                var homeCommands = commands;
                if (Call_HomeMode_In)
                {
                    homeCommands.Home(HomeMode_In)
                        .Call(true, out _, out _, out _, out _, out _)
                        .CleanArguments();
                }
                return this;
            }

            /// <summary>
            /// Set_Position_In gates the send, and Position_to_set_In is sent as given, with no
            /// range check here. A flag held true resends it on every call.
            /// </summary>
            public override TICMStepper_HTX7UB5gy4COJvGRVTQNzj SetPosition(bool Set_Position_In, [SerializedDefaultValue("0", false)]int Position_to_set_In)
            {
                var setPositionCommands = commands;
                if (Set_Position_In)
                {
                    setPositionCommands.SetPosition(Position_to_set_In)
                        .Call(true, out _, out _, out _, out _, out _)
                        .CleanArguments();
                }
                return this;
            }

            /// <summary>
            /// Unconditional, like Energize: sends on every call and changes no stored state.
            /// </summary>
            public override TICMStepper_HTX7UB5gy4COJvGRVTQNzj ResetCommandTimeout()
            {
                commands.ResetCommandTimeout()
                    .Call(false, out _, out _, out _, out _, out _)
                    .CleanArguments();
                return this;
            }

            /// <summary>
            /// Unconditional: sends the reset on every call and returns the same instance.
            /// </summary>
            public override TICMStepper_HTX7UB5gy4COJvGRVTQNzj Reset()
            {
                commands.Reset()
                    .Call(false, out _, out _, out _, out _, out _)
                    .CleanArguments();
                return this;
            }

            /// <summary>
            /// Same change-gated pattern as Position: SetMaxSpeed is sent only when the detector
            /// flags a new value, and a new detector instance triggers a copy in an immutable
            /// context.
            /// </summary>
            public override TICMStepper_HTX7UB5gy4COJvGRVTQNzj MaxSpeed([SerializedDefaultValue("2000000", false)]int MaxSpeed_In)
            {
                var maxSpeedCommands = commands;
                bool changed;
                var newChanged = __p_VRcula7ae9qP3JB7NfmJtX.Update(MaxSpeed_In, out changed, out _);
                if (changed)
                {
                    maxSpeedCommands.SetMaxSpeed(MaxSpeed_In)
                        .Call(true, out _, out _, out _, out _, out _)
                        .CleanArguments();
                }
                TICMStepper_HTX7UB5gy4COJvGRVTQNzj result = this;
                if (base.__GetContext__().IsImmutable)
                {
                    if (!object.ReferenceEquals(newChanged, __p_VRcula7ae9qP3JB7NfmJtX))
                    {
                        var copy = new Impl(this);
                        copy.__p_VRcula7ae9qP3JB7NfmJtX = newChanged;
                        result = copy;
                    }
                }
                else
                {
                    __p_VRcula7ae9qP3JB7NfmJtX = newChanged;
                }
                return result;
            }

            /// <summary>
            /// Change-gated like MaxSpeed, with its own detector, so it can fire independently of
            /// the other speed setters.
            /// </summary>
            public override TICMStepper_HTX7UB5gy4COJvGRVTQNzj StartSpeed(int StartingSpeed_In)
            {
                var startSpeedCommands = commands;
                bool changed;
                var newChanged = __p_CIFl7OpEgYHPPqPDmT6yOg.Update(StartingSpeed_In, out changed, out _);
                if (changed)
                {
                    startSpeedCommands.SetSatrtingSpeed(StartingSpeed_In)
                        .Call(true, out _, out _, out _, out _, out _)
                        .CleanArguments();
                }
                TICMStepper_HTX7UB5gy4COJvGRVTQNzj result = this;
                if (base.__GetContext__().IsImmutable)
                {
                    if (!object.ReferenceEquals(newChanged, __p_CIFl7OpEgYHPPqPDmT6yOg))
                    {
                        var copy = new Impl(this);
                        copy.__p_CIFl7OpEgYHPPqPDmT6yOg = newChanged;
                        result = copy;
                    }
                }
                else
                {
                    __p_CIFl7OpEgYHPPqPDmT6yOg = newChanged;
                }
                return result;
            }

            /// <summary>
            /// Change-gated like MaxSpeed. A repeated acceleration value on consecutive calls is
            /// not resent.
            /// </summary>
            public override TICMStepper_HTX7UB5gy4COJvGRVTQNzj MaxAccleration([SerializedDefaultValue("40000", false)]int MaxAcceleration_In)
            {
                var maxAccelerationCommands = commands;
                bool changed;
                var newChanged = __p_RUwTYDTIUxKN8bBG6WE3CF.Update(MaxAcceleration_In, out changed, out _);
                if (changed)
                {
                    maxAccelerationCommands.SetMaxAcceleration(MaxAcceleration_In)
                        .Call(true, out _, out _, out _, out _, out _)
                        .CleanArguments();
                }
                TICMStepper_HTX7UB5gy4COJvGRVTQNzj result = this;
                if (base.__GetContext__().IsImmutable)
                {
                    if (!object.ReferenceEquals(newChanged, __p_RUwTYDTIUxKN8bBG6WE3CF))
                    {
                        var copy = new Impl(this);
                        copy.__p_RUwTYDTIUxKN8bBG6WE3CF = newChanged;
                        result = copy;
                    }
                }
                else
                {
                    __p_RUwTYDTIUxKN8bBG6WE3CF = newChanged;
                }
                return result;
            }

            /// <summary>
            /// Change-gated like MaxSpeed, with its own detector for the deceleration value.
            /// </summary>
            public override TICMStepper_HTX7UB5gy4COJvGRVTQNzj MaxDeceleration(int MaxDeceleration_In)
            {
                var maxDecelerationCommands = commands;
                bool changed;
                var newChanged = __p_O26ELb3dHJVNBdMr4vJ1S6.Update(MaxDeceleration_In, out changed, out _);
                if (changed)
                {
                    maxDecelerationCommands.SetMaxDeceleration(MaxDeceleration_In)
                        .Call(true, out _, out _, out _, out _, out _)
                        .CleanArguments();
                }
                TICMStepper_HTX7UB5gy4COJvGRVTQNzj result = this;
                if (base.__GetContext__().IsImmutable)
                {
                    if (!object.ReferenceEquals(newChanged, __p_O26ELb3dHJVNBdMr4vJ1S6))
                    {
                        var copy = new Impl(this);
                        copy.__p_O26ELb3dHJVNBdMr4vJ1S6 = newChanged;
                        result = copy;
                    }
                }
                else
                {
                    __p_O26ELb3dHJVNBdMr4vJ1S6 = newChanged;
                }
                return result;
            }

            /// <summary>
            /// Unconditional, like Energize: the command goes out every time this is called.
            /// </summary>
            public override TICMStepper_HTX7UB5gy4COJvGRVTQNzj HaltAndHold()
            {
                commands.HaltAndHold()
                    .Call(false, out _, out _, out _, out _, out _)
                    .CleanArguments();
                return this;
            }

            /// <summary>
            /// Two independent detectors: changing only the decay mode sends only SetDecayMode.
            /// When both values change in the same call, the step mode is sent before the decay
            /// mode. A copy is made if either detector instance was replaced.
            /// </summary>
            public override TICMStepper_HTX7UB5gy4COJvGRVTQNzj StepMode(TICStepperDriver.TICEnums.StepMode StepMode_In, TICStepperDriver.TICEnums.DecayMode DecayMode_In)
            {
                var stepModeCommands = commands;
                var decayModeCommands = commands;
                bool stepModeChanged;
                var newStepModeChanged = __p_R39p4qbBY99N5gThoILKF5.Update(StepMode_In, out stepModeChanged, out _);
                if (stepModeChanged)
                {
                    stepModeCommands.SetStepMode(StepMode_In)
                        .Call(true, out _, out _, out _, out _, out _)
                        .CleanArguments();
                }
                bool decayModeChanged;
                var newDecayModeChanged = __p_VU5yH96C1kRLpDw0HgzWXY.Update(DecayMode_In, out decayModeChanged, out _);
                if (decayModeChanged)
                {
                    decayModeCommands.SetDecayMode(DecayMode_In)
                        .Call(true, out _, out _, out _, out _, out _)
                        .CleanArguments();
                }
                TICMStepper_HTX7UB5gy4COJvGRVTQNzj result = this;
                if (base.__GetContext__().IsImmutable)
                {
                    if (!(object.ReferenceEquals(newStepModeChanged, __p_R39p4qbBY99N5gThoILKF5)
                        && object.ReferenceEquals(newDecayModeChanged, __p_VU5yH96C1kRLpDw0HgzWXY)))
                    {
                        var copy = new Impl(this);
                        copy.__p_R39p4qbBY99N5gThoILKF5 = newStepModeChanged;
                        copy.__p_VU5yH96C1kRLpDw0HgzWXY = newDecayModeChanged;
                        result = copy;
                    }
                }
                else
                {
                    __p_R39p4qbBY99N5gThoILKF5 = newStepModeChanged;
                    __p_VU5yH96C1kRLpDw0HgzWXY = newDecayModeChanged;
                }
                return result;
            }

            public override TICMStepper_HTX7UB5gy4COJvGRVTQNzj DecayMode()
            {
                return this;
            }

            /// <summary>
            /// The stack guard runs first: EnsureSufficientExecutionStack throws
            /// InsufficientExecutionStackException when little stack is left, instead of allowing
            /// an overflow during nested node creation.
            /// </summary>
            public override TICMStepper_HTX7UB5gy4COJvGRVTQNzj __Create__(VL.Core.NodeContext Node_Context)
            {
                System.Runtime.CompilerServices.RuntimeHelpers.EnsureSufficientExecutionStack();
                // The LFO, both samplers, both holds and all seven detectors below get
                // sub-contexts carrying the same persistent and tracing ids as their fields'
                // ElementAttribute. The commands sub-context uses ids of its own.
                var createdCommands =
                _VL_Devices_TICMStepper_.Main.Internal.Commands_C.Create(
                    Node_Context.CreateSubContext("JS3v9VxqyTHP2hvrqvOsyk", "MNRHZA1l2ToUy4xWdaobxP", 318985u));
                // Change detectors are created enabled, so they report changes from their first
                // Update.
                var positionChanged =
                _CoreLibBasics_.Control.Changed_A8JGbead2bxNdnPybiEqVS<int>.Create<__AdaptiveImplementations__JS3v9VxqyTHP2hvrqvOsyk>(
                    Node_Context.CreateSubContext("JS3v9VxqyTHP2hvrqvOsyk", "MjWVzsLVbKXHjIeke4tlBz", 319009u),
                    /* isEnabled */true);
                // The LFO is driven by a default frame clock created here.
                var lfo =
                _CoreLibBasics_.Animation.LFO_F48sA9CC7kzM1Y1LIpWRrD.Create(
                    Node_Context.CreateSubContext("JS3v9VxqyTHP2hvrqvOsyk", "N7DuCuru7KkBvJQqezE1lN", 319054u),
                    _CoreLibBasics_.Animation.IFrameClock.Advanced._Operations_.CreateDefault());
                // Create_H hands the new sampler back through its out argument rather than as a
                // return value.
                VL.Lib.Reactive.SampleAndHold<string> outputSampler;
                _VL_Reactive_.Reactive.SPH._Operations_.Create_H<string>(
                    Node_Context.CreateSubContext("JS3v9VxqyTHP2hvrqvOsyk", "QOTFEnZaavcNMQaYQBvxFI", 319094u),
                    out outputSampler);
                VL.Lib.Reactive.SampleAndHold<string> errorSampler;
                _VL_Reactive_.Reactive.SPH._Operations_.Create_H<string>(
                    Node_Context.CreateSubContext("JS3v9VxqyTHP2hvrqvOsyk", "FEGHD4zyPrBNbGpOse3e3A", 319114u),
                    out errorSampler);
                var maxSpeedChanged =
                _CoreLibBasics_.Control.Changed_A8JGbead2bxNdnPybiEqVS<int>.Create<__AdaptiveImplementations__JS3v9VxqyTHP2hvrqvOsyk>(
                    Node_Context.CreateSubContext("JS3v9VxqyTHP2hvrqvOsyk", "VRhlaj5tu9nM8SK5GzpKvS", 319346u),
                    /* isEnabled */true);
                var startSpeedChanged =
                _CoreLibBasics_.Control.Changed_A8JGbead2bxNdnPybiEqVS<int>.Create<__AdaptiveImplementations__JS3v9VxqyTHP2hvrqvOsyk>(
                    Node_Context.CreateSubContext("JS3v9VxqyTHP2hvrqvOsyk", "CIUc0VwKeBDYWuVVuK3wFf", 319350u),
                    /* isEnabled */true);
                var maxAccelerationChanged =
                _CoreLibBasics_.Control.Changed_A8JGbead2bxNdnPybiEqVS<int>.Create<__AdaptiveImplementations__JS3v9VxqyTHP2hvrqvOsyk>(
                    Node_Context.CreateSubContext("JS3v9VxqyTHP2hvrqvOsyk", "RUvFQDMCIuXI2zOD4SM7XB", 319354u),
                    /* isEnabled */true);
                var maxDecelerationChanged =
                _CoreLibBasics_.Control.Changed_A8JGbead2bxNdnPybiEqVS<int>.Create<__AdaptiveImplementations__JS3v9VxqyTHP2hvrqvOsyk>(
                    Node_Context.CreateSubContext("JS3v9VxqyTHP2hvrqvOsyk", "O21GAv9tXANCRmGj4yI6Y1", 319358u),
                    /* isEnabled */true);
                var stepModeChanged =
                _CoreLibBasics_.Control.Changed_A8JGbead2bxNdnPybiEqVS<TICStepperDriver.TICEnums.StepMode>.Create<__AdaptiveImplementations__JS3v9VxqyTHP2hvrqvOsyk>(
                    Node_Context.CreateSubContext("JS3v9VxqyTHP2hvrqvOsyk", "R38q4rlVH51J9fKwhUJMW7", 319401u),
                    /* isEnabled */true);
                var decayModeChanged =
                _CoreLibBasics_.Control.Changed_A8JGbead2bxNdnPybiEqVS<TICStepperDriver.TICEnums.DecayMode>.Create<__AdaptiveImplementations__JS3v9VxqyTHP2hvrqvOsyk>(
                    Node_Context.CreateSubContext("JS3v9VxqyTHP2hvrqvOsyk", "VU5gE56H5hZRaRs7LwiSIL", 319428u),
                    /* isEnabled */true);
                // The holds start with an empty string, which is what Update returns as text until
                // a hold yields something else.
                var outputHold =
                _CoreLibBasics_.Control.SPH_RESwCzqU3iTMc4Ig82Av03<string>.Create(
                    Node_Context.CreateSubContext("JS3v9VxqyTHP2hvrqvOsyk", "RRZaPdJuusNHbTLzz2F6fe", 319435u),
                    /* init */"");
                var errorHold =
                _CoreLibBasics_.Control.SPH_RESwCzqU3iTMc4Ig82Av03<string>.Create(
                    Node_Context.CreateSubContext("JS3v9VxqyTHP2hvrqvOsyk", "VgXwe8q6CccF3BqQaD6qMM", 319445u),
                    /* init */"");
                // Fields are assigned only after every sub-node is built, on this same Impl, which
                // is then returned. The status fields start as default observables, false and a
                // default spread, and the path starts as a default path.
                Impl __self__ = this;
                __self__.__slot_CsadTvlGsRBN5hVSkYnCn3 = _CoreLibBasics_.IO.Path._Operations_.CreateDefault();
                __self__.commands = createdCommands;
                __self__.output = _VL_Reactive_.Reactive.Observable.Advanced._Operations_.CreateDefault<System.String>();
                __self__.error = _VL_Reactive_.Reactive.Observable.Advanced._Operations_.CreateDefault<System.String>();
                __self__.IsRunning = false;
                __self__.queue = _VL_Collections_.Collections.Spread._Operations_.CreateDefault<System.String>();
                __self__.__p_MjZPcdINaQDLgZnxi0yuGv = positionChanged;
                __self__.__p_N7XxKgme2QcPjPDqjbT2uN = lfo;
                __self__.__p_QOTFEnZaavcNMQaYQBvxFI = outputSampler;
                __self__.__p_FEKMJ7ooFhOPjOkMsf8t8O = errorSampler;
                __self__.__p_VRcula7ae9qP3JB7NfmJtX = maxSpeedChanged;
                __self__.__p_CIFl7OpEgYHPPqPDmT6yOg = startSpeedChanged;
                __self__.__p_RUwTYDTIUxKN8bBG6WE3CF = maxAccelerationChanged;
                __self__.__p_O26ELb3dHJVNBdMr4vJ1S6 = maxDecelerationChanged;
                __self__.__p_R39p4qbBY99N5gThoILKF5 = stepModeChanged;
                __self__.__p_VU5yH96C1kRLpDw0HgzWXY = decayModeChanged;
                __self__.__p_RRQlLjYzhtWLbRRdf9Q1uy = outputHold;
                __self__.__p_VgJah9f9UuxP8ReNpX3tNF = errorHold;
                return __self__;
            }

            /// <summary>
            /// Fills the fields with default instances and no sub-contexts. The two stream samplers
            /// stay null; Update passes them to Sample_H as the existing sampler, and Dispose
            /// passes them to SafeDispose.
            /// </summary>
            public override TICMStepper_HTX7UB5gy4COJvGRVTQNzj __CreateDefault__()
            {
                Impl __self__ = this;
                __self__.__slot_CsadTvlGsRBN5hVSkYnCn3 = _CoreLibBasics_.IO.Path._Operations_.CreateDefault();
                __self__.commands = _VL_Devices_TICMStepper_.Main.Internal.Commands_C.CreateDefault();
                __self__.output = _VL_Reactive_.Reactive.Observable.Advanced._Operations_.CreateDefault<System.String>();
                __self__.error = _VL_Reactive_.Reactive.Observable.Advanced._Operations_.CreateDefault<System.String>();
                __self__.IsRunning = false;
                __self__.queue = _VL_Collections_.Collections.Spread._Operations_.CreateDefault<System.String>();
                __self__.__p_N7XxKgme2QcPjPDqjbT2uN = _CoreLibBasics_.Animation.LFO_F48sA9CC7kzM1Y1LIpWRrD.CreateDefault();
                __self__.__p_QOTFEnZaavcNMQaYQBvxFI = null;
                __self__.__p_RRQlLjYzhtWLbRRdf9Q1uy = _CoreLibBasics_.Control.SPH_RESwCzqU3iTMc4Ig82Av03<System.String>.CreateDefault();
                __self__.__p_FEKMJ7ooFhOPjOkMsf8t8O = null;
                __self__.__p_VgJah9f9UuxP8ReNpX3tNF = _CoreLibBasics_.Control.SPH_RESwCzqU3iTMc4Ig82Av03<System.String>.CreateDefault();
                __self__.__p_MjZPcdINaQDLgZnxi0yuGv = _CoreLibBasics_.Control.Changed_A8JGbead2bxNdnPybiEqVS<System.Int32>.CreateDefault<__AdaptiveImplementations__JS3v9VxqyTHP2hvrqvOsyk>();
                __self__.__p_VRcula7ae9qP3JB7NfmJtX = _CoreLibBasics_.Control.Changed_A8JGbead2bxNdnPybiEqVS<System.Int32>.CreateDefault<__AdaptiveImplementations__JS3v9VxqyTHP2hvrqvOsyk>();
                __self__.__p_CIFl7OpEgYHPPqPDmT6yOg = _CoreLibBasics_.Control.Changed_A8JGbead2bxNdnPybiEqVS<System.Int32>.CreateDefault<__AdaptiveImplementations__JS3v9VxqyTHP2hvrqvOsyk>();
                __self__.__p_RUwTYDTIUxKN8bBG6WE3CF = _CoreLibBasics_.Control.Changed_A8JGbead2bxNdnPybiEqVS<System.Int32>.CreateDefault<__AdaptiveImplementations__JS3v9VxqyTHP2hvrqvOsyk>();
                __self__.__p_O26ELb3dHJVNBdMr4vJ1S6 = _CoreLibBasics_.Control.Changed_A8JGbead2bxNdnPybiEqVS<System.Int32>.CreateDefault<__AdaptiveImplementations__JS3v9VxqyTHP2hvrqvOsyk>();
                __self__.__p_R39p4qbBY99N5gThoILKF5 = _CoreLibBasics_.Control.Changed_A8JGbead2bxNdnPybiEqVS<TICStepperDriver.TICEnums.StepMode>.CreateDefault<__AdaptiveImplementations__JS3v9VxqyTHP2hvrqvOsyk>();
                __self__.__p_VU5yH96C1kRLpDw0HgzWXY = _CoreLibBasics_.Control.Changed_A8JGbead2bxNdnPybiEqVS<TICStepperDriver.TICEnums.DecayMode>.CreateDefault<__AdaptiveImplementations__JS3v9VxqyTHP2hvrqvOsyk>();
                return __self__;
            }

            /// <summary>
            /// Disposes the twelve sub-node fields through SafeDispose: the LFO, both samplers,
            /// both holds and all seven change detectors.
            /// </summary>
            public override void Dispose()
            {
                VL.Core.CompilationHelper.SafeDispose(__p_N7XxKgme2QcPjPDqjbT2uN);
                VL.Core.CompilationHelper.SafeDispose(__p_QOTFEnZaavcNMQaYQBvxFI);
                VL.Core.CompilationHelper.SafeDispose(__p_RRQlLjYzhtWLbRRdf9Q1uy);
                VL.Core.CompilationHelper.SafeDispose(__p_FEKMJ7ooFhOPjOkMsf8t8O);
                VL.Core.CompilationHelper.SafeDispose(__p_VgJah9f9UuxP8ReNpX3tNF);
                VL.Core.CompilationHelper.SafeDispose(__p_MjZPcdINaQDLgZnxi0yuGv);
                VL.Core.CompilationHelper.SafeDispose(__p_VRcula7ae9qP3JB7NfmJtX);
                VL.Core.CompilationHelper.SafeDispose(__p_CIFl7OpEgYHPPqPDmT6yOg);
                VL.Core.CompilationHelper.SafeDispose(__p_RUwTYDTIUxKN8bBG6WE3CF);
                VL.Core.CompilationHelper.SafeDispose(__p_O26ELb3dHJVNBdMr4vJ1S6);
                VL.Core.CompilationHelper.SafeDispose(__p_R39p4qbBY99N5gThoILKF5);
                VL.Core.CompilationHelper.SafeDispose(__p_VU5yH96C1kRLpDw0HgzWXY);
            }

            /// <summary>
            /// Used by Factory.New. Every field stays at its default until __Create__ or
            /// __CreateDefault__ runs.
            /// </summary>
            public Impl(VL.Core.NodeContext __context__, uint __identity__) : base(__context__, __identity__)
            {
            }

            /// <summary>
            /// Copies every field by reference, so the copy shares commands, streams and every
            /// sub-node instance with the original. Callers then overwrite only the fields that
            /// changed.
            /// </summary>
            internal Impl(Impl other) : base((TICMStepper_HTX7UB5gy4COJvGRVTQNzj)other)
            {
                __slot_CsadTvlGsRBN5hVSkYnCn3 = other.__slot_CsadTvlGsRBN5hVSkYnCn3;
                commands = other.commands;
                output = other.output;
                error = other.error;
                IsRunning = other.IsRunning;
                queue = other.queue;
                __p_N7XxKgme2QcPjPDqjbT2uN = other.__p_N7XxKgme2QcPjPDqjbT2uN;
                __p_QOTFEnZaavcNMQaYQBvxFI = other.__p_QOTFEnZaavcNMQaYQBvxFI;
                __p_RRQlLjYzhtWLbRRdf9Q1uy = other.__p_RRQlLjYzhtWLbRRdf9Q1uy;
                __p_FEKMJ7ooFhOPjOkMsf8t8O = other.__p_FEKMJ7ooFhOPjOkMsf8t8O;
                __p_VgJah9f9UuxP8ReNpX3tNF = other.__p_VgJah9f9UuxP8ReNpX3tNF;
                __p_MjZPcdINaQDLgZnxi0yuGv = other.__p_MjZPcdINaQDLgZnxi0yuGv;
                __p_VRcula7ae9qP3JB7NfmJtX = other.__p_VRcula7ae9qP3JB7NfmJtX;
                __p_CIFl7OpEgYHPPqPDmT6yOg = other.__p_CIFl7OpEgYHPPqPDmT6yOg;
                __p_RUwTYDTIUxKN8bBG6WE3CF = other.__p_RUwTYDTIUxKN8bBG6WE3CF;
                __p_O26ELb3dHJVNBdMr4vJ1S6 = other.__p_O26ELb3dHJVNBdMr4vJ1S6;
                __p_R39p4qbBY99N5gThoILKF5 = other.__p_R39p4qbBY99N5gThoILKF5;
                __p_VU5yH96C1kRLpDw0HgzWXY = other.__p_VU5yH96C1kRLpDw0HgzWXY;
            }

            /// <summary>
            /// Looks each field up in values by key, passing the current field as the existing
            /// value, and hands the full set to __WITH__. For sub-node fields the key is "__p_"
            /// plus the element's PersistentId, which differs from the C# field name for several of
            /// them; the LFO field, for example, is read under "__p_N7DuCuru7KkBvJQqezE1lN".
            /// </summary>
            protected override IVLObject __With__(IReadOnlyDictionary<string, object> values)
            {
                return __WITH__(
                    CompilationHelper.GetValueOrExisting(values, @"__slot_CsadTvlGsRBN5hVSkYnCn3", ref __slot_CsadTvlGsRBN5hVSkYnCn3),
                    CompilationHelper.GetValueOrExisting(values, @"commands", ref commands),
                    CompilationHelper.GetValueOrExisting(values, @"output", ref output),
                    CompilationHelper.GetValueOrExisting(values, @"error", ref error),
                    CompilationHelper.GetValueOrExisting(values, @"IsRunning", ref IsRunning),
                    CompilationHelper.GetValueOrExisting(values, @"queue", ref queue),
                    CompilationHelper.GetValueOrExisting(values, @"__p_N7DuCuru7KkBvJQqezE1lN", ref __p_N7XxKgme2QcPjPDqjbT2uN),
                    CompilationHelper.GetValueOrExisting(values, @"__p_QOTFEnZaavcNMQaYQBvxFI", ref __p_QOTFEnZaavcNMQaYQBvxFI),
                    CompilationHelper.GetValueOrExisting(values, @"__p_RRZaPdJuusNHbTLzz2F6fe", ref __p_RRQlLjYzhtWLbRRdf9Q1uy),
                    CompilationHelper.GetValueOrExisting(values, @"__p_FEGHD4zyPrBNbGpOse3e3A", ref __p_FEKMJ7ooFhOPjOkMsf8t8O),
                    CompilationHelper.GetValueOrExisting(values, @"__p_VgXwe8q6CccF3BqQaD6qMM", ref __p_VgJah9f9UuxP8ReNpX3tNF),
                    CompilationHelper.GetValueOrExisting(values, @"__p_MjWVzsLVbKXHjIeke4tlBz", ref __p_MjZPcdINaQDLgZnxi0yuGv),
                    CompilationHelper.GetValueOrExisting(values, @"__p_VRhlaj5tu9nM8SK5GzpKvS", ref __p_VRcula7ae9qP3JB7NfmJtX),
                    CompilationHelper.GetValueOrExisting(values, @"__p_CIUc0VwKeBDYWuVVuK3wFf", ref __p_CIFl7OpEgYHPPqPDmT6yOg),
                    CompilationHelper.GetValueOrExisting(values, @"__p_RUvFQDMCIuXI2zOD4SM7XB", ref __p_RUwTYDTIUxKN8bBG6WE3CF),
                    CompilationHelper.GetValueOrExisting(values, @"__p_O21GAv9tXANCRmGj4yI6Y1", ref __p_O26ELb3dHJVNBdMr4vJ1S6),
                    CompilationHelper.GetValueOrExisting(values, @"__p_R38q4rlVH51J9fKwhUJMW7", ref __p_R39p4qbBY99N5gThoILKF5),
                    CompilationHelper.GetValueOrExisting(values, @"__p_VU5gE56H5hZRaRs7LwiSIL", ref __p_VU5yH96C1kRLpDw0HgzWXY));
            }

            /// <summary>
            /// Applies a full set of field values under the same copy-or-mutate rule as the other
            /// methods. In an immutable context it returns a copy only when some value differs,
            /// otherwise this; in a mutable context it overwrites every field and returns this.
            /// </summary>
            internal TICMStepper_HTX7UB5gy4COJvGRVTQNzj __WITH__(
                VL.Lib.IO.Path __slot_CsadTvlGsRBN5hVSkYnCn3,
                _VL_Devices_TICMStepper_.Main.Internal.Commands_C commands,
                System.IObservable<string> output,
                System.IObservable<string> error,
                bool IsRunning,
                VL.Lib.Collections.Spread<string> queue,
                _CoreLibBasics_.Animation.LFO_F48sA9CC7kzM1Y1LIpWRrD __p_N7XxKgme2QcPjPDqjbT2uN,
                VL.Lib.Reactive.SampleAndHold<string> __p_QOTFEnZaavcNMQaYQBvxFI,
                _CoreLibBasics_.Control.SPH_RESwCzqU3iTMc4Ig82Av03<string> __p_RRQlLjYzhtWLbRRdf9Q1uy,
                VL.Lib.Reactive.SampleAndHold<string> __p_FEKMJ7ooFhOPjOkMsf8t8O,
                _CoreLibBasics_.Control.SPH_RESwCzqU3iTMc4Ig82Av03<string> __p_VgJah9f9UuxP8ReNpX3tNF,
                _CoreLibBasics_.Control.Changed_A8JGbead2bxNdnPybiEqVS<System.Int32> __p_MjZPcdINaQDLgZnxi0yuGv,
                _CoreLibBasics_.Control.Changed_A8JGbead2bxNdnPybiEqVS<System.Int32> __p_VRcula7ae9qP3JB7NfmJtX,
                _CoreLibBasics_.Control.Changed_A8JGbead2bxNdnPybiEqVS<System.Int32> __p_CIFl7OpEgYHPPqPDmT6yOg,
                _CoreLibBasics_.Control.Changed_A8JGbead2bxNdnPybiEqVS<System.Int32> __p_RUwTYDTIUxKN8bBG6WE3CF,
                _CoreLibBasics_.Control.Changed_A8JGbead2bxNdnPybiEqVS<System.Int32> __p_O26ELb3dHJVNBdMr4vJ1S6,
                _CoreLibBasics_.Control.Changed_A8JGbead2bxNdnPybiEqVS<TICStepperDriver.TICEnums.StepMode> __p_R39p4qbBY99N5gThoILKF5,
                _CoreLibBasics_.Control.Changed_A8JGbead2bxNdnPybiEqVS<TICStepperDriver.TICEnums.DecayMode> __p_VU5yH96C1kRLpDw0HgzWXY)
            {
                TICMStepper_HTX7UB5gy4COJvGRVTQNzj result = this;
                if (base.__GetContext__().IsImmutable)
                {
                    // The path is compared with its != operator and the flag by value; everything
                    // else is compared by reference. An equal but distinct spread or observable
                    // therefore still causes a copy.
                    if (!(!(__slot_CsadTvlGsRBN5hVSkYnCn3 != this.__slot_CsadTvlGsRBN5hVSkYnCn3)
                        && object.ReferenceEquals(commands, this.commands)
                        && object.ReferenceEquals(output, this.output)
                        && object.ReferenceEquals(error, this.error)
                        && IsRunning == this.IsRunning
                        && object.ReferenceEquals(queue, this.queue)
                        && object.ReferenceEquals(__p_N7XxKgme2QcPjPDqjbT2uN, this.__p_N7XxKgme2QcPjPDqjbT2uN)
                        && object.ReferenceEquals(__p_QOTFEnZaavcNMQaYQBvxFI, this.__p_QOTFEnZaavcNMQaYQBvxFI)
                        && object.ReferenceEquals(__p_RRQlLjYzhtWLbRRdf9Q1uy, this.__p_RRQlLjYzhtWLbRRdf9Q1uy)
                        && object.ReferenceEquals(__p_FEKMJ7ooFhOPjOkMsf8t8O, this.__p_FEKMJ7ooFhOPjOkMsf8t8O)
                        && object.ReferenceEquals(__p_VgJah9f9UuxP8ReNpX3tNF, this.__p_VgJah9f9UuxP8ReNpX3tNF)
                        && object.ReferenceEquals(__p_MjZPcdINaQDLgZnxi0yuGv, this.__p_MjZPcdINaQDLgZnxi0yuGv)
                        && object.ReferenceEquals(__p_VRcula7ae9qP3JB7NfmJtX, this.__p_VRcula7ae9qP3JB7NfmJtX)
                        && object.ReferenceEquals(__p_CIFl7OpEgYHPPqPDmT6yOg, this.__p_CIFl7OpEgYHPPqPDmT6yOg)
                        && object.ReferenceEquals(__p_RUwTYDTIUxKN8bBG6WE3CF, this.__p_RUwTYDTIUxKN8bBG6WE3CF)
                        && object.ReferenceEquals(__p_O26ELb3dHJVNBdMr4vJ1S6, this.__p_O26ELb3dHJVNBdMr4vJ1S6)
                        && object.ReferenceEquals(__p_R39p4qbBY99N5gThoILKF5, this.__p_R39p4qbBY99N5gThoILKF5)
                        && object.ReferenceEquals(__p_VU5yH96C1kRLpDw0HgzWXY, this.__p_VU5yH96C1kRLpDw0HgzWXY)))
                    {
                        // The copy starts from this instance's fields and then takes every
                        // argument, so the result holds exactly the passed values.
                        var copy = new Impl(this);
                        copy.__slot_CsadTvlGsRBN5hVSkYnCn3 = __slot_CsadTvlGsRBN5hVSkYnCn3;
                        copy.commands = commands;
                        copy.output = output;
                        copy.error = error;
                        copy.IsRunning = IsRunning;
                        copy.queue = queue;
                        copy.__p_N7XxKgme2QcPjPDqjbT2uN = __p_N7XxKgme2QcPjPDqjbT2uN;
                        copy.__p_QOTFEnZaavcNMQaYQBvxFI = __p_QOTFEnZaavcNMQaYQBvxFI;
                        copy.__p_RRQlLjYzhtWLbRRdf9Q1uy = __p_RRQlLjYzhtWLbRRdf9Q1uy;
                        copy.__p_FEKMJ7ooFhOPjOkMsf8t8O = __p_FEKMJ7ooFhOPjOkMsf8t8O;
                        copy.__p_VgJah9f9UuxP8ReNpX3tNF = __p_VgJah9f9UuxP8ReNpX3tNF;
                        copy.__p_MjZPcdINaQDLgZnxi0yuGv = __p_MjZPcdINaQDLgZnxi0yuGv;
                        copy.__p_VRcula7ae9qP3JB7NfmJtX = __p_VRcula7ae9qP3JB7NfmJtX;
                        copy.__p_CIFl7OpEgYHPPqPDmT6yOg = __p_CIFl7OpEgYHPPqPDmT6yOg;
                        copy.__p_RUwTYDTIUxKN8bBG6WE3CF = __p_RUwTYDTIUxKN8bBG6WE3CF;
                        copy.__p_O26ELb3dHJVNBdMr4vJ1S6 = __p_O26ELb3dHJVNBdMr4vJ1S6;
                        copy.__p_R39p4qbBY99N5gThoILKF5 = __p_R39p4qbBY99N5gThoILKF5;
                        copy.__p_VU5yH96C1kRLpDw0HgzWXY = __p_VU5yH96C1kRLpDw0HgzWXY;
                        result = copy;
                    }
                }
                else
                {
                    this.__slot_CsadTvlGsRBN5hVSkYnCn3 = __slot_CsadTvlGsRBN5hVSkYnCn3;
                    this.commands = commands;
                    this.output = output;
                    this.error = error;
                    this.IsRunning = IsRunning;
                    this.queue = queue;
                    this.__p_N7XxKgme2QcPjPDqjbT2uN = __p_N7XxKgme2QcPjPDqjbT2uN;
                    this.__p_QOTFEnZaavcNMQaYQBvxFI = __p_QOTFEnZaavcNMQaYQBvxFI;
                    this.__p_RRQlLjYzhtWLbRRdf9Q1uy = __p_RRQlLjYzhtWLbRRdf9Q1uy;
                    this.__p_FEKMJ7ooFhOPjOkMsf8t8O = __p_FEKMJ7ooFhOPjOkMsf8t8O;
                    this.__p_VgJah9f9UuxP8ReNpX3tNF = __p_VgJah9f9UuxP8ReNpX3tNF;
                    this.__p_MjZPcdINaQDLgZnxi0yuGv = __p_MjZPcdINaQDLgZnxi0yuGv;
                    this.__p_VRcula7ae9qP3JB7NfmJtX = __p_VRcula7ae9qP3JB7NfmJtX;
                    this.__p_CIFl7OpEgYHPPqPDmT6yOg = __p_CIFl7OpEgYHPPqPDmT6yOg;
                    this.__p_RUwTYDTIUxKN8bBG6WE3CF = __p_RUwTYDTIUxKN8bBG6WE3CF;
                    this.__p_O26ELb3dHJVNBdMr4vJ1S6 = __p_O26ELb3dHJVNBdMr4vJ1S6;
                    this.__p_R39p4qbBY99N5gThoILKF5 = __p_R39p4qbBY99N5gThoILKF5;
                    this.__p_VU5yH96C1kRLpDw0HgzWXY = __p_VU5yH96C1kRLpDw0HgzWXY;
                }
                return result;
            }
        }

        /// <summary>
        /// Stable wrapper handed to callers. Each operation forwards to the current target; if the
        /// target returns a different Impl, such as an immutable-context copy, that Impl is wrapped
        /// in a new Proxy, and otherwise the same Proxy comes back.
        /// </summary>
        [Serializable]
        [ProxyImpl]
        public sealed class Proxy: TICMStepper_HTX7UB5gy4COJvGRVTQNzj, VL.Core.IProxy
        {
            /// <summary>
            /// The factory that made this proxy. It is not serialized and can be replaced through
            /// IProxy.Factory.
            /// </summary>
            [NonSerialized]
            VL.Core.ProxyFactory factory;
            TICMStepper_HTX7UB5gy4COJvGRVTQNzj target;
            /// <summary>
            /// Set only by Dispose and read through IProxy.IsDisposed; the forwarding methods do
            /// not check it.
            /// </summary>
            bool isDisposed;

            /// <summary>
            /// Takes Context and Identity from the wrapped value, points the value's __SELF__ at
            /// this proxy and registers the proxy with its factory. Every WithTarget that builds a
            /// new proxy therefore also registers it.
            /// </summary>
            public Proxy(VL.Core.ProxyFactory factory, TICMStepper_HTX7UB5gy4COJvGRVTQNzj value)
            : base(value.Context, value.Identity)
            {
                this.factory = factory;
                this.target = value;
                this.target.__SELF__ = this;
                factory.Register(this);
            }

            /// <summary>
            /// Impl.__Create__ returns the same Impl, so this call returns this proxy.
            /// </summary>
            public override TICMStepper_HTX7UB5gy4COJvGRVTQNzj __Create__(VL.Core.NodeContext Node_Context)
            {
                return WithTarget(target.__Create__(Node_Context));
            }

            public override TICMStepper_HTX7UB5gy4COJvGRVTQNzj Update([SerializedDefaultValue("1", false)]float Status_Update_Interval_In, [SerializedDefaultValue("False", false)]bool Status_Pause_Update_In, out string Output_Out, out string Error_Out, out bool IsRunning_Out, out VL.Lib.Collections.Spread<string> Command_Queue_Out)
            {
                // The target writes the outputs directly; only the returned instance passes
                // through WithTarget.
                return WithTarget(target.Update(Status_Update_Interval_In, Status_Pause_Update_In, out Output_Out, out Error_Out, out IsRunning_Out, out Command_Queue_Out));
            }

            public override TICMStepper_HTX7UB5gy4COJvGRVTQNzj Energize()
            {
                return WithTarget(target.Energize());
            }

            public override TICMStepper_HTX7UB5gy4COJvGRVTQNzj DeMenergize()
            {
                return WithTarget(target.DeMenergize());
            }

            public override TICMStepper_HTX7UB5gy4COJvGRVTQNzj Position(int Go_to_Position_In)
            {
                return WithTarget(target.Position(Go_to_Position_In));
            }

            public override TICMStepper_HTX7UB5gy4COJvGRVTQNzj Velocity(bool Set_Velocity_In, [SerializedDefaultValue("3", false)]int Velocity_In)
            {
                return WithTarget(target.Velocity(Set_Velocity_In, Velocity_In));
            }

            public override TICMStepper_HTX7UB5gy4COJvGRVTQNzj Path([SerializedDefaultValue("", false)]VL.Lib.IO.Path tccmd_Path_In)
            {
                return WithTarget(target.Path(tccmd_Path_In));
            }

            public override TICMStepper_HTX7UB5gy4COJvGRVTQNzj Home(bool Call_HomeMode_In, TICStepperDriver.TICEnums.HomeMode HomeMode_In)
            {
                return WithTarget(target.Home(Call_HomeMode_In, HomeMode_In));
            }

            public override TICMStepper_HTX7UB5gy4COJvGRVTQNzj SetPosition(bool Set_Position_In, [SerializedDefaultValue("0", false)]int Position_to_set_In)
            {
                return WithTarget(target.SetPosition(Set_Position_In, Position_to_set_In));
            }

            public override TICMStepper_HTX7UB5gy4COJvGRVTQNzj ResetCommandTimeout()
            {
                return WithTarget(target.ResetCommandTimeout());
            }

            public override TICMStepper_HTX7UB5gy4COJvGRVTQNzj Reset()
            {
                return WithTarget(target.Reset());
            }

            public override TICMStepper_HTX7UB5gy4COJvGRVTQNzj MaxSpeed([SerializedDefaultValue("2000000", false)]int MaxSpeed_In)
            {
                return WithTarget(target.MaxSpeed(MaxSpeed_In));
            }

            public override TICMStepper_HTX7UB5gy4COJvGRVTQNzj StartSpeed(int StartingSpeed_In)
            {
                return WithTarget(target.StartSpeed(StartingSpeed_In));
            }

            public override TICMStepper_HTX7UB5gy4COJvGRVTQNzj MaxAccleration([SerializedDefaultValue("40000", false)]int MaxAcceleration_In)
            {
                return WithTarget(target.MaxAccleration(MaxAcceleration_In));
            }

            public override TICMStepper_HTX7UB5gy4COJvGRVTQNzj MaxDeceleration(int MaxDeceleration_In)
            {
                return WithTarget(target.MaxDeceleration(MaxDeceleration_In));
            }

            public override TICMStepper_HTX7UB5gy4COJvGRVTQNzj HaltAndHold()
            {
                return WithTarget(target.HaltAndHold());
            }

            public override TICMStepper_HTX7UB5gy4COJvGRVTQNzj StepMode(TICStepperDriver.TICEnums.StepMode StepMode_In, TICStepperDriver.TICEnums.DecayMode DecayMode_In)
            {
                return WithTarget(target.StepMode(StepMode_In, DecayMode_In));
            }

            public override TICMStepper_HTX7UB5gy4COJvGRVTQNzj DecayMode()
            {
                return WithTarget(target.DecayMode());
            }

            public override TICMStepper_HTX7UB5gy4COJvGRVTQNzj __CreateDefault__()
            {
                return WithTarget(target.__CreateDefault__());
            }

            /// <summary>
            /// Marks the proxy disposed before disposing the target, so IsDisposed reads true even
            /// if the target's Dispose throws.
            /// </summary>
            public override void Dispose()
            {
                isDisposed = true;
                target.Dispose();
            }

            /// <summary>
            /// A reference check decides the result: an unchanged target keeps this proxy, and a
            /// different one gets a fresh proxy from the same factory. This proxy's own target is
            /// left as it was.
            /// </summary>
            TICMStepper_HTX7UB5gy4COJvGRVTQNzj WithTarget(TICMStepper_HTX7UB5gy4COJvGRVTQNzj value)
            {
                if (object.ReferenceEquals(value, this.target))
                    return this;

                return new Proxy(factory, value);
            }

            /// <summary>
            /// Lets the target apply the values and wraps any copy it returns.
            /// </summary>
            protected override IVLObject __With__(IReadOnlyDictionary<string, object> values)
            {
                return WithTarget((TICMStepper_HTX7UB5gy4COJvGRVTQNzj)this.target.__With__(values));
            }

            /// <summary>
            /// Lets the proxy machinery swap the target in place. A value that is not this node
            /// type makes the cast throw InvalidCastException.
            /// </summary>
            IVLObject VL.Core.IProxy.Target
            {
                get { return this.target; }
                set { this.target = (TICMStepper_HTX7UB5gy4COJvGRVTQNzj)value; }
            }

            VL.Core.ProxyFactory VL.Core.IProxy.Factory
            {
                get { return factory; }
                set { this.factory = value; }
            }

            bool VL.Core.IProxy.IsDisposed
            {
                get { return isDisposed; }
            }
        }

        /// <summary>
        /// The factory that Create and CreateDefault reach through
        /// ProxyFactory&lt;Factory&gt;.Current.
        /// </summary>
        public class Factory: VL.Core.ProxyFactory<Factory>
        {
            /// <summary>
            /// Tells the proxy machinery which concrete type the proxies wrap.
            /// </summary>
            public override Type GetTargetType()
            {
                return typeof(Impl);
            }

            /// <summary>
            /// Virtual, so a derived factory can change how instances are built. The base version
            /// always wraps a new, uninitialized Impl, which Create or CreateDefault then
            /// initializes.
            /// </summary>
            public virtual TICMStepper_HTX7UB5gy4COJvGRVTQNzj New(VL.Core.NodeContext context, uint identity)
            {
                return new Proxy(this, new Impl(context, identity));
            }

            /// <summary>
            /// Wraps an existing target. The cast throws InvalidCastException for any object that
            /// is not this node type.
            /// </summary>
            public override VL.Core.IProxy Wrap(object target)
            {
                return new Proxy(this, (TICMStepper_HTX7UB5gy4COJvGRVTQNzj)target);
            }
        }
    }
}
