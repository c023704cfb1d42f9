/*
 * Wraps a stepper driver command object as a stateful node. The action methods send commands
 * through the shared commands field, and several of them follow the command with a Status query.
 * Update advances an LFO and polls Status only when a cycle completes, then turns the sampled
 * output and error text into held strings. Create and CreateDefault hand out a Proxy built by
 * Factory around an Impl, and the Proxy forwards each call to the Impl. Each Impl method either
 * mutates the instance in place or, when the node context is immutable, returns a copy with the
 * new field values. Callers must therefore keep using the instance each call returns.
 */
namespace _VL_Devices_TICMStepperMDriver_.Main
{
    using System;
    using System.Collections.Generic;
    using global::VL.Core;
    using global::VL.Lib.Animation;
    using global::VL.Lib.Primitive;
    
    #pragma warning disable 67
    
    /// <summary>
    /// Abstract surface of the node. Every operation returns an instance of this type, which may be
    /// the same object or a new copy, and the caller continues with that result. Impl holds the
    /// behaviour, Proxy forwards to an Impl, and Factory creates the pair.
    /// </summary>
    [System.Serializable()]
    [VL.Core.ElementAttribute(TracingId = 473018u, DocumentId = "JS3v9VxqyTHP2hvrqvOsyk", PersistentId = "HTX7UB5gy4COJvGRVTQNzj", Name = "TICMStepper_HTX7UB5gy4COJvGRVTQNzj")]
    [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling", Justification="Generated code.")]
    [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity", Justification="Generated code.")]
    [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Maintainability", "CA1505:AvoidUnmaintainableCode", Justification="Generated code.")]
    [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Maintainability", "CA1501:AvoidExcessiveInheritance", Justification="Generated code.")]
    public abstract class TICMStepper_HTX7UB5gy4COJvGRVTQNzj : VL.Core.VLObject, System.IDisposable
    {
        /// <summary>
        /// Holds the Proxy that wraps this instance. The Proxy constructor writes it, and it is
        /// excluded from serialization. Replacing the target through IProxy.Target does not touch
        /// it, so only proxies built through the constructor are recorded here.
        /// </summary>
        [System.NonSerialized()]
        protected TICMStepper_HTX7UB5gy4COJvGRVTQNzj __SELF__;
        
        /// <summary>
        /// Second construction stage. The factory first makes a bare instance, then this call
        /// builds the child nodes and initial field values. Impl's version returns the same object,
        /// so through the Proxy the caller gets the same proxy back.
        /// </summary>
        public abstract TICMStepper_HTX7UB5gy4COJvGRVTQNzj __Create__(VL.Core.NodeContext Node_Context);
        
        /// <summary>
        /// Per-frame entry point. The serialized defaults are an interval of 1 and no pause. It
        /// returns the latest held output and error text, the running flag and the command queue.
        /// </summary>
        public abstract TICMStepper_HTX7UB5gy4COJvGRVTQNzj Update([VL.Core.CompilerServices.SerializedDefaultValueAttribute("1", false)] float Update_Interval_In, [VL.Core.CompilerServices.SerializedDefaultValueAttribute("False", false)] bool Pause_Update_In, out string Output_Out, out string Error_Out, out bool IsRunning_Out, out VL.Lib.Collections.Spread<string> Command_Queue_Out);
        
        public abstract TICMStepper_HTX7UB5gy4COJvGRVTQNzj Kill();
        
        public abstract TICMStepper_HTX7UB5gy4COJvGRVTQNzj Energize();
        
        public abstract TICMStepper_HTX7UB5gy4COJvGRVTQNzj DeMenergize();
        
        /// <summary>
        /// Sends a move to the given target. It only does so when the change-tracking node reports
        /// a new value, so repeated identical targets do not resend.
        /// </summary>
        public abstract TICMStepper_HTX7UB5gy4COJvGRVTQNzj Position(int Go_to_Position_In);
        
        public abstract TICMStepper_HTX7UB5gy4COJvGRVTQNzj Velocity(bool Set_Velocity_In, [VL.Core.CompilerServices.SerializedDefaultValueAttribute("3", false)] int Velocity_In);
        
        /// <summary>
        /// The serialized default path is empty. The path is both forwarded to commands and
        /// remembered in a field of the instance.
        /// </summary>
        public abstract TICMStepper_HTX7UB5gy4COJvGRVTQNzj SetPath([VL.Core.CompilerServices.SerializedDefaultValueAttribute("", false)] VL.Lib.IO.Path tccmd_Path_In);
        
        public abstract TICMStepper_HTX7UB5gy4COJvGRVTQNzj Home(bool Call_HomeMode_In, TICStepperDriver.TICEnums.HomeMode HomeMode_In);
        
        public abstract TICMStepper_HTX7UB5gy4COJvGRVTQNzj SetPosition(bool Set_Position_In, [VL.Core.CompilerServices.SerializedDefaultValueAttribute("0", false)] int Position_to_set_In);
        
        public abstract TICMStepper_HTX7UB5gy4COJvGRVTQNzj ResetCommandTimeout();
        
        public abstract TICMStepper_HTX7UB5gy4COJvGRVTQNzj Reset();
        
        public abstract TICMStepper_HTX7UB5gy4COJvGRVTQNzj SetMaxSpeed([VL.Core.CompilerServices.SerializedDefaultValueAttribute("2000000", false)] int MaxSpeed_In);
        
        public abstract TICMStepper_HTX7UB5gy4COJvGRVTQNzj SetStartinSpeed(int StartingSpeed_In);
        
        public abstract TICMStepper_HTX7UB5gy4COJvGRVTQNzj SetMaxAccleration([VL.Core.CompilerServices.SerializedDefaultValueAttribute("40000", false)] int MaxAcceleration_In);
        
        public abstract TICMStepper_HTX7UB5gy4COJvGRVTQNzj SetMaxDeceleration(int MaxDeceleration_In);
        
        public abstract TICMStepper_HTX7UB5gy4COJvGRVTQNzj HaltAndHold();
        
        public abstract TICMStepper_HTX7UB5gy4COJvGRVTQNzj __CreateDefault__();
        
        public abstract void Dispose();
        
        /// <summary>
        /// Passes the node context and identity straight to VLObject. Impl's matching constructor
        /// calls this one when Factory.New builds a fresh instance.
        /// </summary>
        public TICMStepper_HTX7UB5gy4COJvGRVTQNzj(VL.Core.NodeContext context, uint identity) : 
                base(context, identity)
        {
        }
        
        /// <summary>
        /// Copy constructor used when an immutable context needs a new instance that shares the
        /// base state of an existing one.
        /// </summary>
        protected TICMStepper_HTX7UB5gy4COJvGRVTQNzj(TICMStepper_HTX7UB5gy4COJvGRVTQNzj other) : 
                base(other)
        {
        }
        
        /// <summary>
        /// Entry point for a new node, and the intended way to obtain a fully built instance.
        /// </summary>
        [VL.Core.CompilerServices.CreateNewAttribute()]
        public static TICMStepper_HTX7UB5gy4COJvGRVTQNzj Create(VL.Core.NodeContext Node_Context)
        {
            // Trace: the current Factory's New wraps a fresh Impl in a Proxy with a new identity,
            // and then __Create__ runs on that Proxy. The Proxy forwards to Impl.__Create__, which
            // fills the fields and returns the same Impl, so WithTarget hands back the same Proxy.
            return VL.Core.ProxyFactory<TICMStepper_HTX7UB5gy4COJvGRVTQNzj.Factory>.Current.Value.New(Node_Context, VL.Core.VLObject.NewIdentity()).__Create__(Node_Context);
        }
        
        /// <summary>
        /// Builds a placeholder instance for default values.
        /// </summary>
        [VL.Core.CompilerServices.CreateDefaultAttribute()]
        public static TICMStepper_HTX7UB5gy4COJvGRVTQNzj CreateDefault()
        {
            // Uses NodeContext.Default and __CreateDefault__ instead of __Create__. Child nodes
            // are therefore made without sub-contexts, and the two sample-and-hold fields stay
            // null.
            return VL.Core.ProxyFactory<TICMStepper_HTX7UB5gy4COJvGRVTQNzj.Factory>.Current.Value.New(VL.Core.NodeContext.Default, VL.Core.VLObject.NewIdentity()).__CreateDefault__();
        }
        
        /// <summary>
        /// Explicit IDisposable route, so disposal through the interface reaches the abstract
        /// Dispose.
        /// </summary>
        void System.IDisposable.Dispose()
        {
            // Makes this object's service registry current only if none is current already. The
            // subscription is disposed after Dispose returns, which ends that scope.
            using (var subscription = base.__GetServiceRegistry__().MakeCurrentIfNone())
            {
                Dispose();
            }
        }
        
        /// <summary>
        /// Concrete node. All motion and configuration logic lives here, and each method ends with
        /// the same pattern: copy on change when the context is immutable, otherwise write the
        /// fields in place.
        /// </summary>
        [System.Serializable()]
        [global::VL.Core.CompilerServices.PrivateImplAttribute()]
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling", Justification="Generated code.")]
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity", Justification="Generated code.")]
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Maintainability", "CA1505:AvoidUnmaintainableCode", Justification="Generated code.")]
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Maintainability", "CA1501:AvoidExcessiveInheritance", Justification="Generated code.")]
        sealed class Impl : TICMStepper_HTX7UB5gy4COJvGRVTQNzj
        {
            /// <summary>
            /// Path last handed to SetPath. It exists so an immutable context can tell whether the
            /// path changed and a copy is needed.
            /// </summary>
            [VL.Core.ElementAttribute(TracingId = 473244u, DocumentId = "JS3v9VxqyTHP2hvrqvOsyk", PersistentId = "CsadTvlGsRBN5hVSkYnCn3", Name = "__slot_CsadTvlGsRBN5hVSkYnCn3")]
            public VL.Lib.IO.Path __slot_CsadTvlGsRBN5hVSkYnCn3;
            
            /// <summary>
            /// Shared command object that every action method goes through. The copy constructor
            /// copies the reference only, so copies made in an immutable context drive the same
            /// commands instance.
            /// </summary>
            [VL.Core.ElementAttribute(TracingId = 473027u, DocumentId = "JS3v9VxqyTHP2hvrqvOsyk", PersistentId = "Jyk5Ow8mG0MLfXePMQeSlt", Name = "commands")]
            public global::_VL_Devices_TICMStepperMDriver_.Main.Internal.Commands_C commands;
            
            /// <summary>
            /// Observable returned by the latest Status call. Update samples the instance stored
            /// here before polling, so text from a new Status call is read on a later Update.
            /// </summary>
            [VL.Core.ElementAttribute(TracingId = 473038u, DocumentId = "JS3v9VxqyTHP2hvrqvOsyk", PersistentId = "JKSaQzn2ezOMWUCBz0EFZZ", Name = "output")]
            public System.IObservable<string> output;
            
            /// <summary>
            /// Error counterpart of output, replaced by the same Status calls and sampled the same
            /// way in Update.
            /// </summary>
            [VL.Core.ElementAttribute(TracingId = 473042u, DocumentId = "JS3v9VxqyTHP2hvrqvOsyk", PersistentId = "GH3sUNiGXr0NEOTEztZLmh", Name = "error")]
            public System.IObservable<string> error;
            
            /// <summary>
            /// Running flag from the latest Status call. It starts false in both construction
            /// paths.
            /// </summary>
            [VL.Core.ElementAttribute(TracingId = 473100u, DocumentId = "JS3v9VxqyTHP2hvrqvOsyk", PersistentId = "OLqSQUojbMRNB38GiwGxas", Name = "IsRunning")]
            public bool IsRunning;
            
            /// <summary>
            /// Queue spread reported by the Status call in Update. The action methods read a queue
            /// from their own Status calls but do not store it here.
            /// </summary>
            [VL.Core.ElementAttribute(TracingId = 473249u, DocumentId = "JS3v9VxqyTHP2hvrqvOsyk", PersistentId = "VMoQoIIyzCQLucXJzu8JXo", Name = "queue")]
            public VL.Lib.Collections.Spread<string> queue;
            
            /// <summary>
            /// Timer node. Update advances it each call, and its completed-cycle flag decides when
            /// Status is polled.
            /// </summary>
            [VL.Core.ElementAttribute(TracingId = 473139u, DocumentId = "JS3v9VxqyTHP2hvrqvOsyk", PersistentId = "N7DuCuru7KkBvJQqezE1lN", Name = "LFO", IsManaged = true, IsAutoGenerated = true)]
            public _CoreLibBasics_.Animation.LFO_F48sA9CC7kzM1Y1LIpWRrD __p_N7XxKgme2QcPjPDqjbT2uN;
            
            /// <summary>
            /// Sample-and-hold state for the output observable. __Create__ builds it,
            /// __CreateDefault__ leaves it null, and Update writes back the instance Sample_H
            /// returns.
            /// </summary>
            [VL.Core.ElementAttribute(TracingId = 473179u, DocumentId = "JS3v9VxqyTHP2hvrqvOsyk", PersistentId = "QOTFEnZaavcNMQaYQBvxFI", Name = "S+H", IsManaged = true, IsAutoGenerated = true)]
            public VL.Lib.Reactive.SampleAndHold<string> __p_QOTFEnZaavcNMQaYQBvxFI;
            
            /// <summary>
            /// Holds the last non-blank output text. __Create__ creates it with an empty string, so
            /// Output_Out reads "" until text arrives.
            /// </summary>
            [VL.Core.ElementAttribute(TracingId = 473199u, DocumentId = "JS3v9VxqyTHP2hvrqvOsyk", PersistentId = "Iv7vtC1rTb2CMjOudHGlkn", Name = "S+H", IsManaged = true, IsAutoGenerated = true)]
            public _CoreLibBasics_.Control.SPH_RESwCzqU3iTMc4Ig82Av03<string> __p_Iv2enL6hLt3PMgLwxOYmdw;
            
            /// <summary>
            /// Sample-and-hold state for the error observable. It is built and nulled exactly like
            /// the output one.
            /// </summary>
            [VL.Core.ElementAttribute(TracingId = 473209u, DocumentId = "JS3v9VxqyTHP2hvrqvOsyk", PersistentId = "FEGHD4zyPrBNbGpOse3e3A", Name = "S+H", IsManaged = true, IsAutoGenerated = true)]
            public VL.Lib.Reactive.SampleAndHold<string> __p_FEKMJ7ooFhOPjOkMsf8t8O;
            
            /// <summary>
            /// Holds the last non-blank error text. It also starts from an empty string.
            /// </summary>
            [VL.Core.ElementAttribute(TracingId = 473229u, DocumentId = "JS3v9VxqyTHP2hvrqvOsyk", PersistentId = "GdPu2xqMKGTPQ03CnGQTKl", Name = "S+H", IsManaged = true, IsAutoGenerated = true)]
            public _CoreLibBasics_.Control.SPH_RESwCzqU3iTMc4Ig82Av03<string> __p_GdQi8ubRVGVNK77QfFQMPz;
            
            /// <summary>
            /// Static, so all instances share it. The static constructor sets it to true, and
            /// Update passes it as the first argument of the polling Status call.
            /// </summary>
            [VL.Core.ElementAttribute(TracingId = 473170u, DocumentId = "JS3v9VxqyTHP2hvrqvOsyk", PersistentId = "OHPJkqzCLb3QILmrmXYT8B", Name = "__slot_OHPJkqzCLb3QILmrmXYT8B")]
            public static bool __slot_OHPJkqzCLb3QILmrmXYT8B;
            
            /// <summary>
            /// Change tracker for the Position target. It must be the same instance on every call
            /// because it keeps its own state, which is why each method writes back the instance it
            /// returns.
            /// </summary>
            [VL.Core.ElementAttribute(TracingId = 473045u, DocumentId = "JS3v9VxqyTHP2hvrqvOsyk", PersistentId = "MjWVzsLVbKXHjIeke4tlBz", Name = "Changed", IsManaged = true, IsAutoGenerated = true)]
            public _CoreLibBasics_.Control.Changed_A8JGbead2bxNdnPybiEqVS<int> __p_MjZPcdINaQDLgZnxi0yuGv;
            
            /// <summary>
            /// Change tracker for SetMaxSpeed, so an unchanged speed is not resent.
            /// </summary>
            [VL.Core.ElementAttribute(TracingId = 473481u, DocumentId = "JS3v9VxqyTHP2hvrqvOsyk", PersistentId = "VRhlaj5tu9nM8SK5GzpKvS", Name = "Changed", IsManaged = true, IsAutoGenerated = true)]
            public _CoreLibBasics_.Control.Changed_A8JGbead2bxNdnPybiEqVS<int> __p_VRcula7ae9qP3JB7NfmJtX;
            
            /// <summary>
            /// Change tracker for SetStartinSpeed.
            /// </summary>
            [VL.Core.ElementAttribute(TracingId = 473485u, DocumentId = "JS3v9VxqyTHP2hvrqvOsyk", PersistentId = "CIUc0VwKeBDYWuVVuK3wFf", Name = "Changed", IsManaged = true, IsAutoGenerated = true)]
            public _CoreLibBasics_.Control.Changed_A8JGbead2bxNdnPybiEqVS<int> __p_CIFl7OpEgYHPPqPDmT6yOg;
            
            /// <summary>
            /// Change tracker for SetMaxAccleration.
            /// </summary>
            [VL.Core.ElementAttribute(TracingId = 473489u, DocumentId = "JS3v9VxqyTHP2hvrqvOsyk", PersistentId = "RUvFQDMCIuXI2zOD4SM7XB", Name = "Changed", IsManaged = true, IsAutoGenerated = true)]
            public _CoreLibBasics_.Control.Changed_A8JGbead2bxNdnPybiEqVS<int> __p_RUwTYDTIUxKN8bBG6WE3CF;
            
            /// <summary>
            /// Change tracker for SetMaxDeceleration.
            /// </summary>
            [VL.Core.ElementAttribute(TracingId = 473493u, DocumentId = "JS3v9VxqyTHP2hvrqvOsyk", PersistentId = "O21GAv9tXANCRmGj4yI6Y1", Name = "Changed", IsManaged = true, IsAutoGenerated = true)]
            public _CoreLibBasics_.Control.Changed_A8JGbead2bxNdnPybiEqVS<int> __p_O26ELb3dHJVNBdMr4vJ1S6;
            
            /// <summary>
            /// Order inside Update: advance the LFO, sample and join the output and error text,
            /// hold the non-blank text, poll Status if a cycle completed, set the outputs, then
            /// store the new state.
            /// </summary>
            [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling", Justification="Generated code.")]
            public override TICMStepper_HTX7UB5gy4COJvGRVTQNzj Update([VL.Core.CompilerServices.SerializedDefaultValueAttribute("1", false)] float Update_Interval_In, [VL.Core.CompilerServices.SerializedDefaultValueAttribute("False", false)] bool Pause_Update_In, out string Output_Out, out string Error_Out, out bool IsRunning_Out, out VL.Lib.Collections.Spread<string> Command_Queue_Out)
            {
                // Snapshots the fields into locals. The code below then works on the locals, and
                // the fields change only at the end (or not at all, in an immutable context).
                var __this__ = this;
                var commands = this.commands;
                var output = this.output;
                var error = this.error;
                var IsRunning = this.IsRunning;
                var queue = this.queue;
                var __p_N7XxKgme2QcPjPDqjbT2uN = default(global::_CoreLibBasics_.Animation.LFO_F48sA9CC7kzM1Y1LIpWRrD);
                // Always taken. The LFO is advanced with the caller's interval and pause inputs on
                // every Update.
                if (true)
                {
                    __p_N7XxKgme2QcPjPDqjbT2uN = this.__p_N7XxKgme2QcPjPDqjbT2uN.Update(Update_Interval_In, Pause_Update_In);
                }
                
                // Only cycleCompleted is used below. With the default interval of 1, Status runs
                // on the calls where the LFO reports a finished cycle, not on every call.
                var LFO = __p_N7XxKgme2QcPjPDqjbT2uN.GetValues(out var phase2, out var cycleCompleted, out var pulse);
                
                
                // Sample_H gets the stored S+H instance and the output observable as it was before
                // this call's Status. It returns the updated S+H instance and the sampled values
                // as a spread.
                var __p_QOTFEnZaavcNMQaYQBvxFI = default(VL.Lib.Reactive.SampleAndHold<string>);
                var Value2 = default(VL.Lib.Collections.Spread<string>);
                var Update2 = default(bool);
                _VL_Reactive_.Reactive.SPH._Operations_.Sample_H<string>(this.__p_QOTFEnZaavcNMQaYQBvxFI, output, ref __p_QOTFEnZaavcNMQaYQBvxFI, ref Value2, ref Update2);
                
                
                // Joins the sampled strings, ending each one with CRLF. For ["ok", "done"] the
                // result is "ok\r\ndone\r\n"; an empty spread leaves "".
                var str20 = "";
                {
                    var index19 = 0;
                    foreach (var next in global::VL.Core.CompilerServices.CollectionExtensions.AsSpan(Value2))
                    {
                        var CRLF = global::VL.Lib.Primitive.StringExtensions.CRLF;
                        str20 = global::VL.Lib.Primitive.StringExtensions.Plus(global::VL.Lib.Primitive.StringExtensions.Plus(str20, next), CRLF);
                        index19++;
                    }
                }
                
                // Blank text counts as no input. For example, "" or "  \r\n" gives false, so the
                // held output is not replaced by an empty line.
                var hasInput3 = !string.IsNullOrWhiteSpace(str20);
                
                
                var __p_Iv2enL6hLt3PMgLwxOYmdw = default(global::_CoreLibBasics_.Control.SPH_RESwCzqU3iTMc4Ig82Av03<string>);
                if (true)
                {
                    // The join result is passed with the non-blank flag, so the held text changes
                    // only when real text arrived on this call.
                    __p_Iv2enL6hLt3PMgLwxOYmdw = this.__p_Iv2enL6hLt3PMgLwxOYmdw.SetValue(str20, hasInput3);
                }
                
                // value3 is the held text, which becomes Output_Out. RES3 is the node instance to
                // store back.
                var RES3 = __p_Iv2enL6hLt3PMgLwxOYmdw.GetValue(out var value3);
                
                
                var __p_FEKMJ7ooFhOPjOkMsf8t8O = default(VL.Lib.Reactive.SampleAndHold<string>);
                var Value42 = default(VL.Lib.Collections.Spread<string>);
                var Update3 = default(bool);
                // Same sampling for errors, again using the observable stored before this call's
                // Status.
                _VL_Reactive_.Reactive.SPH._Operations_.Sample_H<string>(this.__p_FEKMJ7ooFhOPjOkMsf8t8O, error, ref __p_FEKMJ7ooFhOPjOkMsf8t8O, ref Value42, ref Update3);
                
                
                // Same CRLF join for the error spread; ["timeout"] becomes "timeout\r\n".
                var str221 = "";
                {
                    var index40 = 0;
                    foreach (var next2 in global::VL.Core.CompilerServices.CollectionExtensions.AsSpan(Value42))
                    {
                        var CRLF2 = global::VL.Lib.Primitive.StringExtensions.CRLF;
                        str221 = global::VL.Lib.Primitive.StringExtensions.Plus(global::VL.Lib.Primitive.StringExtensions.Plus(str221, next2), CRLF2);
                        index40++;
                    }
                }
                
                // Whitespace-only error text leaves the held error unchanged.
                var hasInput4 = !string.IsNullOrWhiteSpace(str221);
                
                
                var __p_GdQi8ubRVGVNK77QfFQMPz = default(global::_CoreLibBasics_.Control.SPH_RESwCzqU3iTMc4Ig82Av03<string>);
                if (true)
                {
                    __p_GdQi8ubRVGVNK77QfFQMPz = this.__p_GdQi8ubRVGVNK77QfFQMPz.SetValue(str221, hasInput4);
                }
                
                // value4 becomes Error_Out, and RES4 is the node instance kept for the next call.
                var RES4 = __p_GdQi8ubRVGVNK77QfFQMPz.GetValue(out var value4);
                
                
                // Polling happens only on a completed LFO cycle. On other calls output, error,
                // IsRunning and queue keep their stored values.
                if (cycleCompleted)
                {
                    var enable = __slot_OHPJkqzCLb3QILmrmXYT8B;
                    // Replaces the local output, error, IsRunning and queue with the Status
                    // results. The count is discarded.
                    commands.Status().Call(enable, out output, out error, out var count, out IsRunning, out queue).CleanArguments();
                }
                
                // The queue goes out as this call's value, including a fresh Status result if one
                // arrived above.
                var Command_Queue = queue;
                Output_Out = value3;
                Error_Out = value4;
                // Reads the field, not the local. The running flag from a Status call made in this
                // Update therefore reaches IsRunning_Out on the next Update.
                IsRunning_Out = this.IsRunning;
                Command_Queue_Out = Command_Queue;
                var __result__ = this;
                // In an immutable context this instance must not change, so new state either leads
                // to a copy or, when nothing changed, to this same object.
                if (@__this__.__GetContext__().IsImmutable)
                {
                    // Node instances and observables are compared by reference, and IsRunning by
                    // value. When all of them match the stored fields, no copy is made.
                    if (Object.ReferenceEquals(LFO, this.__p_N7XxKgme2QcPjPDqjbT2uN) && Object.ReferenceEquals(__p_QOTFEnZaavcNMQaYQBvxFI, this.__p_QOTFEnZaavcNMQaYQBvxFI) && Object.ReferenceEquals(RES3, this.__p_Iv2enL6hLt3PMgLwxOYmdw) && Object.ReferenceEquals(__p_FEKMJ7ooFhOPjOkMsf8t8O, this.__p_FEKMJ7ooFhOPjOkMsf8t8O) && Object.ReferenceEquals(RES4, this.__p_GdQi8ubRVGVNK77QfFQMPz) && Object.ReferenceEquals(Command_Queue, this.queue) && Object.ReferenceEquals(output, __this__.output) && Object.ReferenceEquals(error, __this__.error) && IsRunning == __this__.IsRunning)
                    {
                        __result__ = __this__;
                    }
                    else
                    {
                        // The copy starts as a clone of this instance, and then only the fields
                        // Update can change are replaced.
                        __result__ = new TICMStepper_HTX7UB5gy4COJvGRVTQNzj.Impl(this);
                        
                        ((Impl)__result__).__p_N7XxKgme2QcPjPDqjbT2uN = LFO;
                        ((Impl)__result__).__p_QOTFEnZaavcNMQaYQBvxFI = __p_QOTFEnZaavcNMQaYQBvxFI;
                        ((Impl)__result__).__p_Iv2enL6hLt3PMgLwxOYmdw = RES3;
                        ((Impl)__result__).__p_FEKMJ7ooFhOPjOkMsf8t8O = __p_FEKMJ7ooFhOPjOkMsf8t8O;
                        ((Impl)__result__).__p_GdQi8ubRVGVNK77QfFQMPz = RES4;
                        ((Impl)__result__).queue = Command_Queue;
                        ((Impl)__result__).output = output;
                        ((Impl)__result__).error = error;
                        ((Impl)__result__).IsRunning = IsRunning;
                    }
                }
                else
                {
                    
                    // Mutable context: the new node instances and Status results are written in
                    // place, and this instance is returned.
                    this.__p_N7XxKgme2QcPjPDqjbT2uN = LFO;
                    this.__p_QOTFEnZaavcNMQaYQBvxFI = __p_QOTFEnZaavcNMQaYQBvxFI;
                    this.__p_Iv2enL6hLt3PMgLwxOYmdw = RES3;
                    this.__p_FEKMJ7ooFhOPjOkMsf8t8O = __p_FEKMJ7ooFhOPjOkMsf8t8O;
                    this.__p_GdQi8ubRVGVNK77QfFQMPz = RES4;
                    this.queue = Command_Queue;
                    this.output = output;
                    this.error = error;
                    this.IsRunning = IsRunning;
                }
                
                return __result__;
            }
            
            /// <summary>
            /// Returns the same instance and changes no field.
            /// </summary>
            public override TICMStepper_HTX7UB5gy4COJvGRVTQNzj Kill()
            {
                return this;
            }
            
            /// <summary>
            /// Sends the energize command, follows it with Status, and stores the reported output,
            /// error and running flag.
            /// </summary>
            [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling", Justification="Generated code.")]
            public override TICMStepper_HTX7UB5gy4COJvGRVTQNzj Energize()
            {
                var __this__ = this;
                var output = this.output;
                var error = this.error;
                var IsRunning = this.IsRunning;
                
                // The Status call reuses the same out variables, so the values kept below are
                // those from Status, not from the energize call. Count and both queues are
                // discarded, so the queue field keeps its last value from Update.
                commands.Energize().Call(false, out var output2, out var error2, out var count, out var IsRunning2, out var queue).Status().Call(false, out output2, out error2, out count, out IsRunning2, out var queue2).CleanArguments();
                var __result__ = this;
                // A copy is made only when the Status results differ from the stored fields:
                // observables by reference, the flag by value.
                if (@__this__.__GetContext__().IsImmutable)
                {
                    if (Object.ReferenceEquals(output2, output) && Object.ReferenceEquals(error2, error) && IsRunning2 == IsRunning)
                    {
                        __result__ = __this__;
                    }
                    else
                    {
                        // The copy receives the three Status values, and every other field comes
                        // from this instance.
                        __result__ = new TICMStepper_HTX7UB5gy4COJvGRVTQNzj.Impl(this);
                        ((Impl)__result__).output = output2;
                        ((Impl)__result__).error = error2;
                        ((Impl)__result__).IsRunning = IsRunning2;
                    }
                }
                else
                {
                    
                    // Mutable context: the Status results overwrite the fields directly.
                    this.output = output2;
                    this.error = error2;
                    this.IsRunning = IsRunning2;
                }
                
                return __result__;
            }
            
            /// <summary>
            /// Same pattern as Energize, but with the DeMenergize command: the command, then
            /// Status, then output, error and running flag stored.
            /// </summary>
            [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling", Justification="Generated code.")]
            public override TICMStepper_HTX7UB5gy4COJvGRVTQNzj DeMenergize()
            {
                var __this__ = this;
                var output = this.output;
                var error = this.error;
                var IsRunning = this.IsRunning;
                
                // As in Energize, the later Status call overwrites the out variables, and count
                // and queues are dropped.
                commands.DeMenergize().Call(false, out var output2, out var error2, out var count, out var IsRunning2, out var queue).Status().Call(false, out output2, out error2, out count, out IsRunning2, out var queue2).CleanArguments();
                var __result__ = this;
                // Same copy-on-change rule over output, error and IsRunning.
                if (@__this__.__GetContext__().IsImmutable)
                {
                    if (Object.ReferenceEquals(output2, output) && Object.ReferenceEquals(error2, error) && IsRunning2 == IsRunning)
                    {
                        __result__ = __this__;
                    }
                    else
                    {
                        // The copy takes the new Status values and keeps every other field from
                        // this instance.
                        __result__ = new TICMStepper_HTX7UB5gy4COJvGRVTQNzj.Impl(this);
                        ((Impl)__result__).output = output2;
                        ((Impl)__result__).error = error2;
                        ((Impl)__result__).IsRunning = IsRunning2;
                    }
                }
                else
                {
                    
                    // Mutable context: the fields take the Status results in place.
                    this.output = output2;
                    this.error = error2;
                    this.IsRunning = IsRunning2;
                }
                
                return __result__;
            }
            
            /// <summary>
            /// Moves to a target position only when the change tracker flags the value, then
            /// refreshes output and the running flag from Status.
            /// </summary>
            [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling", Justification="Generated code.")]
            public override TICMStepper_HTX7UB5gy4COJvGRVTQNzj Position(int Go_to_Position_In)
            {
                var __this__ = this;
                var commands = this.commands;
                var output = this.output;
                // When the target did not change, running keeps the stored IsRunning, which is
                // written back unchanged below.
                var running = this.IsRunning;
                
                // Changed is the tracker instance to store back. Update4 is the flag that gates
                // the command, and Changed2 is not used.
                var Changed = __p_MjZPcdINaQDLgZnxi0yuGv.Update(Go_to_Position_In, out var Update4, out var Changed2);
                
                // Without the flag set, no command is sent and output and running keep their
                // stored values. A target that arrives unchanged on every frame therefore does not
                // trigger a resend.
                if (Update4)
                {
                    // The position command is called with true and the following Status with
                    // false. Only the Status output and running flag are kept, and the error from
                    // both calls is not stored.
                    commands.Position(Go_to_Position_In).Call(true, out var output2, out var error, out var count, out var running1, out var queue).Status().Call(false, out var output4, out var error2, out var count2, out var running2, out var queue2).CleanArguments();
                    output = output4;
                    running = running2;
                }
                var __result__ = this;
                if (@__this__.__GetContext__().IsImmutable)
                {
                    // Only the tracker, output and IsRunning can change here, so only those three
                    // are compared.
                    if (Object.ReferenceEquals(Changed, __p_MjZPcdINaQDLgZnxi0yuGv) && Object.ReferenceEquals(output, __this__.output) && running == __this__.IsRunning)
                    {
                        __result__ = __this__;
                    }
                    else
                    {
                        // The copy holds the new tracker and Status results. The error field is
                        // carried over unchanged from this instance.
                        __result__ = new TICMStepper_HTX7UB5gy4COJvGRVTQNzj.Impl(this);
                        ((Impl)__result__).__p_MjZPcdINaQDLgZnxi0yuGv = Changed;
                        ((Impl)__result__).output = output;
                        ((Impl)__result__).IsRunning = running;
                    }
                }
                else
                {
                    
                    // Mutable context: the tracker instance is written back so its state carries
                    // into the next call.
                    __p_MjZPcdINaQDLgZnxi0yuGv = Changed;
                    this.output = output;
                    this.IsRunning = running;
                }
                
                return __result__;
            }
            
            /// <summary>
            /// Sends a velocity command only when Set_Velocity_In is true. All results are
            /// discarded and no field changes, so this same instance is returned in both contexts.
            /// </summary>
            [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling", Justification="Generated code.")]
            public override TICMStepper_HTX7UB5gy4COJvGRVTQNzj Velocity(bool Set_Velocity_In, [VL.Core.CompilerServices.SerializedDefaultValueAttribute("3", false)] int Velocity_In)
            {
                var __this__ = this;
                var commands = this.commands;
                
                if (Set_Velocity_In)
                {
                    // Unlike Position, no Status call follows, so output and IsRunning stay as
                    // Update last stored them.
                    commands.Velocity(Velocity_In).Call(true, out var output, out var error, out var IsRunning, out var output2, out var queue).CleanArguments();
                }
                var __result__ = this;
                
                return __result__;
            }
            
            /// <summary>
            /// Forwards the path to commands on every call, then stores the path. A copy is made
            /// only in an immutable context and only when the path differs.
            /// </summary>
            [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling", Justification="Generated code.")]
            public override TICMStepper_HTX7UB5gy4COJvGRVTQNzj SetPath([VL.Core.CompilerServices.SerializedDefaultValueAttribute("", false)] VL.Lib.IO.Path tccmd_Path_In)
            {
                var __this__ = this;
                // Runs before the comparison, even when the path is unchanged, and its return
                // value is not kept.
                commands.SetPath(tccmd_Path_In);
                var __result__ = this;
                if (@__this__.__GetContext__().IsImmutable)
                {
                    // Compares with the == operator of the path type against the stored slot,
                    // which decides between returning this and copying.
                    if (tccmd_Path_In == this.__slot_CsadTvlGsRBN5hVSkYnCn3)
                    {
                        __result__ = __this__;
                    }
                    else
                    {
                        __result__ = new TICMStepper_HTX7UB5gy4COJvGRVTQNzj.Impl(this);
                        ((Impl)__result__).__slot_CsadTvlGsRBN5hVSkYnCn3 = tccmd_Path_In;
                    }
                }
                else
                {
                    
                    // Mutable context: the slot is updated in place.
                    this.__slot_CsadTvlGsRBN5hVSkYnCn3 = tccmd_Path_In;
                }
                
                return __result__;
            }
            
            /// <summary>
            /// Issues the home command with the chosen mode only when Call_HomeMode_In is true.
            /// Results are discarded, no field changes, and the same instance is returned.
            /// </summary>
            [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling", Justification="Generated code.")]
            public override TICMStepper_HTX7UB5gy4COJvGRVTQNzj Home(bool Call_HomeMode_In, TICStepperDriver.TICEnums.HomeMode HomeMode_In)
            {
                var __this__ = this;
                var commands = this.commands;
                
                if (Call_HomeMode_In)
                {
                    // No Status follows, so output and running flag are refreshed only later by
                    // Update.
                    commands.Home(HomeMode_In).Call(true, out var output, out var error, out var IsRunning, out var output2, out var queue).CleanArguments();
                }
                var __result__ = this;
                
                return __result__;
            }
            
            /// <summary>
            /// Sends the set-position command only when Set_Position_In is true, with a serialized
            /// default of 0. Results are discarded and no field changes.
            /// </summary>
            [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling", Justification="Generated code.")]
            public override TICMStepper_HTX7UB5gy4COJvGRVTQNzj SetPosition(bool Set_Position_In, [VL.Core.CompilerServices.SerializedDefaultValueAttribute("0", false)] int Position_to_set_In)
            {
                var __this__ = this;
                var commands = this.commands;
                
                if (Set_Position_In)
                {
                    // The out values are local and dropped, so nothing here reaches Output_Out or
                    // Error_Out directly.
                    commands.SetPosition(Position_to_set_In).Call(true, out var output, out var error, out var IsRunning, out var output2, out var queue).CleanArguments();
                }
                var __result__ = this;
                
                return __result__;
            }
            
            /// <summary>
            /// Sends the command-timeout reset, follows it with Status, and stores the reported
            /// output, error and running flag, the same way Energize does.
            /// </summary>
            [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling", Justification="Generated code.")]
            public override TICMStepper_HTX7UB5gy4COJvGRVTQNzj ResetCommandTimeout()
            {
                var __this__ = this;
                var output = this.output;
                var error = this.error;
                var IsRunning = this.IsRunning;
                
                // Status overwrites the out variables of the first call, and count and queues are
                // dropped.
                commands.ResetCommandTimeout().Call(false, out var output2, out var error2, out var count, out var IsRunning2, out var queue).Status().Call(false, out output2, out error2, out count, out IsRunning2, out var queue2).CleanArguments();
                var __result__ = this;
                // Copy-on-change over output, error and IsRunning, as in the other
                // command-plus-Status methods.
                if (@__this__.__GetContext__().IsImmutable)
                {
                    if (Object.ReferenceEquals(output2, output) && Object.ReferenceEquals(error2, error) && IsRunning2 == IsRunning)
                    {
                        __result__ = __this__;
                    }
                    else
                    {
                        __result__ = new TICMStepper_HTX7UB5gy4COJvGRVTQNzj.Impl(this);
                        ((Impl)__result__).output = output2;
                        ((Impl)__result__).error = error2;
                        ((Impl)__result__).IsRunning = IsRunning2;
                    }
                }
                else
                {
                    
                    // Mutable context: the Status results are written in place.
                    this.output = output2;
                    this.error = error2;
                    this.IsRunning = IsRunning2;
                }
                
                return __result__;
            }
            
            /// <summary>
            /// Sends the reset command, then Status, and keeps output, error and running flag using
            /// the same pattern as Energize.
            /// </summary>
            [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling", Justification="Generated code.")]
            public override TICMStepper_HTX7UB5gy4COJvGRVTQNzj Reset()
            {
                var __this__ = this;
                var output = this.output;
                var error = this.error;
                var IsRunning = this.IsRunning;
                
                // As elsewhere, only the Status call's out values survive, and queues are not
                // stored.
                commands.Reset().Call(false, out var output2, out var error2, out var count, out var IsRunning2, out var queue).Status().Call(false, out output2, out error2, out count, out IsRunning2, out var queue2).CleanArguments();
                var __result__ = this;
                // A copy is made only if one of the three Status results differs from the stored
                // field.
                if (@__this__.__GetContext__().IsImmutable)
                {
                    if (Object.ReferenceEquals(output2, output) && Object.ReferenceEquals(error2, error) && IsRunning2 == IsRunning)
                    {
                        __result__ = __this__;
                    }
                    else
                    {
                        __result__ = new TICMStepper_HTX7UB5gy4COJvGRVTQNzj.Impl(this);
                        ((Impl)__result__).output = output2;
                        ((Impl)__result__).error = error2;
                        ((Impl)__result__).IsRunning = IsRunning2;
                    }
                }
                else
                {
                    
                    // Mutable context: the three fields are overwritten with the Status results.
                    this.output = output2;
                    this.error = error2;
                    this.IsRunning = IsRunning2;
                }
                
                return __result__;
            }
            
            /// <summary>
            /// Sends a new maximum speed only when its tracker flags the value, with a serialized
            /// default of 2000000. Only the tracker instance is stored, and command results are
            /// discarded.
            /// </summary>
            [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling", Justification="Generated code.")]
            public override TICMStepper_HTX7UB5gy4COJvGRVTQNzj SetMaxSpeed([VL.Core.CompilerServices.SerializedDefaultValueAttribute("2000000", false)] int MaxSpeed_In)
            {
                var __this__ = this;
                var commands = this.commands;
                
                // Update5 gates the command. The returned tracker replaces the stored one below so
                // that its state persists.
                var Changed = __p_VRcula7ae9qP3JB7NfmJtX.Update(MaxSpeed_In, out var Update5, out var Changed2);
                
                if (Update5)
                {
                    // No Status follows, and every out value is local.
                    commands.SetMaxSpeed(MaxSpeed_In).Call(true, out var output, out var error, out var IsRunning, out var output2, out var queue).CleanArguments();
                }
                var __result__ = this;
                if (@__this__.__GetContext__().IsImmutable)
                {
                    // The tracker is the only changeable field, so a new tracker instance is the
                    // only reason to copy.
                    if (Object.ReferenceEquals(Changed, __p_VRcula7ae9qP3JB7NfmJtX))
                    {
                        __result__ = __this__;
                    }
                    else
                    {
                        __result__ = new TICMStepper_HTX7UB5gy4COJvGRVTQNzj.Impl(this);
                        ((Impl)__result__).__p_VRcula7ae9qP3JB7NfmJtX = Changed;
                    }
                }
                else
                {
                    
                    // Mutable context: the tracker is written back in place.
                    __p_VRcula7ae9qP3JB7NfmJtX = Changed;
                }
                
                return __result__;
            }
            
            /// <summary>
            /// Starting speed counterpart of SetMaxSpeed, using its own tracker and no serialized
            /// default.
            /// </summary>
            [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling", Justification="Generated code.")]
            public override TICMStepper_HTX7UB5gy4COJvGRVTQNzj SetStartinSpeed(int StartingSpeed_In)
            {
                var __this__ = this;
                var commands = this.commands;
                
                // Update6 gates the command, as with the other trackers.
                var Changed = __p_CIFl7OpEgYHPPqPDmT6yOg.Update(StartingSpeed_In, out var Update6, out var Changed2);
                
                if (Update6)
                {
                    // Calls SetSatrtingSpeed on commands as that member is named, with the results
                    // discarded.
                    commands.SetSatrtingSpeed(StartingSpeed_In).Call(true, out var output, out var error, out var IsRunning, out var output2, out var queue).CleanArguments();
                }
                var __result__ = this;
                if (@__this__.__GetContext__().IsImmutable)
                {
                    // A copy is made only when a different tracker instance came back.
                    if (Object.ReferenceEquals(Changed, __p_CIFl7OpEgYHPPqPDmT6yOg))
                    {
                        __result__ = __this__;
                    }
                    else
                    {
                        __result__ = new TICMStepper_HTX7UB5gy4COJvGRVTQNzj.Impl(this);
                        ((Impl)__result__).__p_CIFl7OpEgYHPPqPDmT6yOg = Changed;
                    }
                }
                else
                {
                    
                    // Mutable context: the tracker is stored in place.
                    __p_CIFl7OpEgYHPPqPDmT6yOg = Changed;
                }
                
                return __result__;
            }
            
            /// <summary>
            /// Sends the maximum acceleration only when its tracker flags the value, with a
            /// serialized default of 40000. Otherwise it follows the SetMaxSpeed pattern.
            /// </summary>
            [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling", Justification="Generated code.")]
            public override TICMStepper_HTX7UB5gy4COJvGRVTQNzj SetMaxAccleration([VL.Core.CompilerServices.SerializedDefaultValueAttribute("40000", false)] int MaxAcceleration_In)
            {
                var __this__ = this;
                var commands = this.commands;
                
                // Update7 gates the command, and the tracker instance is kept below.
                var Changed = __p_RUwTYDTIUxKN8bBG6WE3CF.Update(MaxAcceleration_In, out var Update7, out var Changed2);
                
                if (Update7)
                {
                    commands.SetMaxAcceleration(MaxAcceleration_In).Call(true, out var output, out var error, out var IsRunning, out var output2, out var queue).CleanArguments();
                }
                var __result__ = this;
                if (@__this__.__GetContext__().IsImmutable)
                {
                    // The tracker reference is the only comparison.
                    if (Object.ReferenceEquals(Changed, __p_RUwTYDTIUxKN8bBG6WE3CF))
                    {
                        __result__ = __this__;
                    }
                    else
                    {
                        __result__ = new TICMStepper_HTX7UB5gy4COJvGRVTQNzj.Impl(this);
                        ((Impl)__result__).__p_RUwTYDTIUxKN8bBG6WE3CF = Changed;
                    }
                }
                else
                {
                    
                    // Mutable context: the tracker is written back.
                    __p_RUwTYDTIUxKN8bBG6WE3CF = Changed;
                }
                
                return __result__;
            }
            
            /// <summary>
            /// Sends the maximum deceleration only when its tracker flags the value. It follows the
            /// same pattern as SetMaxAccleration, but with no serialized default.
            /// </summary>
            [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling", Justification="Generated code.")]
            public override TICMStepper_HTX7UB5gy4COJvGRVTQNzj SetMaxDeceleration(int MaxDeceleration_In)
            {
                var __this__ = this;
                var commands = this.commands;
                
                // Update8 gates the command, and the tracker instance is kept below.
                var Changed = __p_O26ELb3dHJVNBdMr4vJ1S6.Update(MaxDeceleration_In, out var Update8, out var Changed2);
                
                if (Update8)
                {
                    commands.SetMaxDeceleration(MaxDeceleration_In).Call(true, out var output, out var error, out var IsRunning, out var output2, out var queue).CleanArguments();
                }
                var __result__ = this;
                if (@__this__.__GetContext__().IsImmutable)
                {
                    // Copy only when a new tracker instance came back.
                    if (Object.ReferenceEquals(Changed, __p_O26ELb3dHJVNBdMr4vJ1S6))
                    {
                        __result__ = __this__;
                    }
                    else
                    {
                        __result__ = new TICMStepper_HTX7UB5gy4COJvGRVTQNzj.Impl(this);
                        ((Impl)__result__).__p_O26ELb3dHJVNBdMr4vJ1S6 = Changed;
                    }
                }
                else
                {
                    
                    // Mutable context: the tracker is stored in place.
                    __p_O26ELb3dHJVNBdMr4vJ1S6 = Changed;
                }
                
                return __result__;
            }
            
            /// <summary>
            /// Sends the halt-and-hold command, then stores the output, error and running flag
            /// reported by the Status call that follows.
            /// </summary>
            [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling", Justification="Generated code.")]
            public override TICMStepper_HTX7UB5gy4COJvGRVTQNzj HaltAndHold()
            {
                var __this__ = this;
                var output = this.output;
                var error = this.error;
                var IsRunning = this.IsRunning;
                
                // This chain calls commands.HaltAndHold followed by Status.
                commands.HaltAndHold().Call(false, out var output2, out var error2, out var count, out var IsRunning2, out var queue).Status().Call(false, out output2, out error2, out count, out IsRunning2, out var queue2).CleanArguments();
                var __result__ = this;
                // Same three-field copy-on-change rule as Energize.
                if (@__this__.__GetContext__().IsImmutable)
                {
                    if (Object.ReferenceEquals(output2, output) && Object.ReferenceEquals(error2, error) && IsRunning2 == IsRunning)
                    {
                        __result__ = __this__;
                    }
                    else
                    {
                        __result__ = new TICMStepper_HTX7UB5gy4COJvGRVTQNzj.Impl(this);
                        ((Impl)__result__).output = output2;
                        ((Impl)__result__).error = error2;
                        ((Impl)__result__).IsRunning = IsRunning2;
                    }
                }
                else
                {
                    
                    // Mutable context: the Status results replace the fields.
                    this.output = output2;
                    this.error = error2;
                    this.IsRunning = IsRunning2;
                }
                
                return __result__;
            }
            
            /// <summary>
            /// Builds every child node under its own sub-context and fills all fields of this
            /// instance, then returns it unchanged as an object. A Proxy wrapping it therefore
            /// keeps its target.
            /// </summary>
            [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling", Justification="Generated code.")]
            public override TICMStepper_HTX7UB5gy4COJvGRVTQNzj __Create__(VL.Core.NodeContext Node_Context)
            {
                // Throws InsufficientExecutionStackException if too little stack remains. This
                // stops deep nested construction before the child nodes are built.
                System.Runtime.CompilerServices.RuntimeHelpers.EnsureSufficientExecutionStack();
                
                // The commands object gets its own sub-context derived from this node's context
                // and ids.
                var commands = global::_VL_Devices_TICMStepperMDriver_.Main.Internal.Commands_C.Create(Node_Context.CreateSubContext("JS3v9VxqyTHP2hvrqvOsyk", "MNRHZA1l2ToUy4xWdaobxP", 473021u));
                // For each child, the second id matches the PersistentId of the field it ends up
                // in, such as the Position tracker stored below.
                var Changed = global::_CoreLibBasics_.Control.Changed_A8JGbead2bxNdnPybiEqVS<int>.Create<__AdaptiveImplementations__JS3v9VxqyTHP2hvrqvOsyk>(Node_Context.CreateSubContext("JS3v9VxqyTHP2hvrqvOsyk", "MjWVzsLVbKXHjIeke4tlBz", 473045u), true);
                // The LFO is built with a default frame clock, and Update advances it through that
                // clock.
                var LFO = _CoreLibBasics_.Animation.LFO_F48sA9CC7kzM1Y1LIpWRrD.Create(Node_Context.CreateSubContext("JS3v9VxqyTHP2hvrqvOsyk", "N7DuCuru7KkBvJQqezE1lN", 473139u), _CoreLibBasics_.Animation.IFrameClock.Advanced._Operations_.CreateDefault());
                var S_H = default(VL.Lib.Reactive.SampleAndHold<string>);
                // The sample-and-hold node is returned through an out argument and stored as-is.
                _VL_Reactive_.Reactive.SPH._Operations_.Create_H<string>(Node_Context.CreateSubContext("JS3v9VxqyTHP2hvrqvOsyk", "QOTFEnZaavcNMQaYQBvxFI", 473179u), out S_H);
                // Starts from an empty string, so Output_Out is "" until the first non-blank text
                // is held.
                var RES1 = global::_CoreLibBasics_.Control.SPH_RESwCzqU3iTMc4Ig82Av03<string>.Create(Node_Context.CreateSubContext("JS3v9VxqyTHP2hvrqvOsyk", "Iv7vtC1rTb2CMjOudHGlkn", 473199u), "");
                var S_H2 = default(VL.Lib.Reactive.SampleAndHold<string>);
                _VL_Reactive_.Reactive.SPH._Operations_.Create_H<string>(Node_Context.CreateSubContext("JS3v9VxqyTHP2hvrqvOsyk", "FEGHD4zyPrBNbGpOse3e3A", 473209u), out S_H2);
                var RES2 = global::_CoreLibBasics_.Control.SPH_RESwCzqU3iTMc4Ig82Av03<string>.Create(Node_Context.CreateSubContext("JS3v9VxqyTHP2hvrqvOsyk", "GdPu2xqMKGTPQ03CnGQTKl", 473229u), "");
                // The four setting trackers are built the same way as the Position tracker, each
                // with its own sub-context.
                var Changed2 = global::_CoreLibBasics_.Control.Changed_A8JGbead2bxNdnPybiEqVS<int>.Create<__AdaptiveImplementations__JS3v9VxqyTHP2hvrqvOsyk>(Node_Context.CreateSubContext("JS3v9VxqyTHP2hvrqvOsyk", "VRhlaj5tu9nM8SK5GzpKvS", 473481u), true);
                var Changed3 = global::_CoreLibBasics_.Control.Changed_A8JGbead2bxNdnPybiEqVS<int>.Create<__AdaptiveImplementations__JS3v9VxqyTHP2hvrqvOsyk>(Node_Context.CreateSubContext("JS3v9VxqyTHP2hvrqvOsyk", "CIUc0VwKeBDYWuVVuK3wFf", 473485u), true);
                var Changed4 = global::_CoreLibBasics_.Control.Changed_A8JGbead2bxNdnPybiEqVS<int>.Create<__AdaptiveImplementations__JS3v9VxqyTHP2hvrqvOsyk>(Node_Context.CreateSubContext("JS3v9VxqyTHP2hvrqvOsyk", "RUvFQDMCIuXI2zOD4SM7XB", 473489u), true);
                var Changed5 = global::_CoreLibBasics_.Control.Changed_A8JGbead2bxNdnPybiEqVS<int>.Create<__AdaptiveImplementations__JS3v9VxqyTHP2hvrqvOsyk>(Node_Context.CreateSubContext("JS3v9VxqyTHP2hvrqvOsyk", "O21GAv9tXANCRmGj4yI6Y1", 473493u), true);
                // Fills this instance rather than a copy, because construction happens before any
                // caller holds the object.
                var result = this;
                result.__slot_CsadTvlGsRBN5hVSkYnCn3 = _CoreLibBasics_.IO.Path._Operations_.CreateDefault();
                result.commands = commands;
                // The output and error observables start as default observables, IsRunning as
                // false and the queue as a default spread, until the first Status result replaces
                // them.
                result.output = _VL_Reactive_.Reactive.Observable.Advanced._Operations_.CreateDefault<string>();
                result.error = _VL_Reactive_.Reactive.Observable.Advanced._Operations_.CreateDefault<string>();
                result.IsRunning = false;
                result.queue = _VL_Collections_.Collections.Spread._Operations_.CreateDefault<string>();
                result.__p_MjZPcdINaQDLgZnxi0yuGv = Changed;
                result.__p_N7XxKgme2QcPjPDqjbT2uN = LFO;
                result.__p_QOTFEnZaavcNMQaYQBvxFI = S_H;
                result.__p_Iv2enL6hLt3PMgLwxOYmdw = RES1;
                result.__p_FEKMJ7ooFhOPjOkMsf8t8O = S_H2;
                result.__p_GdQi8ubRVGVNK77QfFQMPz = RES2;
                result.__p_VRcula7ae9qP3JB7NfmJtX = Changed2;
                result.__p_CIFl7OpEgYHPPqPDmT6yOg = Changed3;
                result.__p_RUwTYDTIUxKN8bBG6WE3CF = Changed4;
                result.__p_O26ELb3dHJVNBdMr4vJ1S6 = Changed5;
                return result;
                
            }
            
            /// <summary>
            /// Default-instance path. It uses parameterless defaults for the child nodes and no
            /// sub-contexts, and writes them into this instance.
            /// </summary>
            [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling", Justification="Generated code.")]
            public override TICMStepper_HTX7UB5gy4COJvGRVTQNzj __CreateDefault__()
            {
                var result = this;
                result.__slot_CsadTvlGsRBN5hVSkYnCn3 = _CoreLibBasics_.IO.Path._Operations_.CreateDefault();
                result.commands = global::_VL_Devices_TICMStepperMDriver_.Main.Internal.Commands_C.CreateDefault();
                result.output = _VL_Reactive_.Reactive.Observable.Advanced._Operations_.CreateDefault<string>();
                result.error = _VL_Reactive_.Reactive.Observable.Advanced._Operations_.CreateDefault<string>();
                result.IsRunning = false;
                result.queue = _VL_Collections_.Collections.Spread._Operations_.CreateDefault<string>();
                result.__p_N7XxKgme2QcPjPDqjbT2uN = _CoreLibBasics_.Animation.LFO_F48sA9CC7kzM1Y1LIpWRrD.CreateDefault();
                // Left null here, unlike in __Create__, so a default instance has no output
                // sample-and-hold state.
                result.__p_QOTFEnZaavcNMQaYQBvxFI = null;
                result.__p_Iv2enL6hLt3PMgLwxOYmdw = _CoreLibBasics_.Control.SPH_RESwCzqU3iTMc4Ig82Av03<string>.CreateDefault();
                // The error sample-and-hold is also null in the default instance.
                result.__p_FEKMJ7ooFhOPjOkMsf8t8O = null;
                result.__p_GdQi8ubRVGVNK77QfFQMPz = _CoreLibBasics_.Control.SPH_RESwCzqU3iTMc4Ig82Av03<string>.CreateDefault();
                result.__p_MjZPcdINaQDLgZnxi0yuGv = _CoreLibBasics_.Control.Changed_A8JGbead2bxNdnPybiEqVS<int>.CreateDefault<__AdaptiveImplementations__JS3v9VxqyTHP2hvrqvOsyk>();
                result.__p_VRcula7ae9qP3JB7NfmJtX = _CoreLibBasics_.Control.Changed_A8JGbead2bxNdnPybiEqVS<int>.CreateDefault<__AdaptiveImplementations__JS3v9VxqyTHP2hvrqvOsyk>();
                result.__p_CIFl7OpEgYHPPqPDmT6yOg = _CoreLibBasics_.Control.Changed_A8JGbead2bxNdnPybiEqVS<int>.CreateDefault<__AdaptiveImplementations__JS3v9VxqyTHP2hvrqvOsyk>();
                result.__p_RUwTYDTIUxKN8bBG6WE3CF = _CoreLibBasics_.Control.Changed_A8JGbead2bxNdnPybiEqVS<int>.CreateDefault<__AdaptiveImplementations__JS3v9VxqyTHP2hvrqvOsyk>();
                result.__p_O26ELb3dHJVNBdMr4vJ1S6 = _CoreLibBasics_.Control.Changed_A8JGbead2bxNdnPybiEqVS<int>.CreateDefault<__AdaptiveImplementations__JS3v9VxqyTHP2hvrqvOsyk>();
                return result;
                
            }
            
            /// <summary>
            /// Passes every child node field to SafeDispose: the LFO, both sample-and-hold nodes,
            /// both holders and the five trackers. commands, the observables and the queue are not
            /// passed to it.
            /// </summary>
            public override void Dispose()
            {
                VL.Core.CompilationHelper.SafeDispose(this.__p_N7XxKgme2QcPjPDqjbT2uN);
                VL.Core.CompilationHelper.SafeDispose(this.__p_QOTFEnZaavcNMQaYQBvxFI);
                VL.Core.CompilationHelper.SafeDispose(this.__p_Iv2enL6hLt3PMgLwxOYmdw);
                VL.Core.CompilationHelper.SafeDispose(this.__p_FEKMJ7ooFhOPjOkMsf8t8O);
                VL.Core.CompilationHelper.SafeDispose(this.__p_GdQi8ubRVGVNK77QfFQMPz);
                
                VL.Core.CompilationHelper.SafeDispose(this.__p_MjZPcdINaQDLgZnxi0yuGv);
                VL.Core.CompilationHelper.SafeDispose(this.__p_VRcula7ae9qP3JB7NfmJtX);
                VL.Core.CompilationHelper.SafeDispose(this.__p_CIFl7OpEgYHPPqPDmT6yOg);
                VL.Core.CompilationHelper.SafeDispose(this.__p_RUwTYDTIUxKN8bBG6WE3CF);
                VL.Core.CompilationHelper.SafeDispose(this.__p_O26ELb3dHJVNBdMr4vJ1S6);
            }
            
            /// <summary>
            /// Runs once per type, before the first use of Impl, and fixes the shared polling
            /// argument used by Update.
            /// </summary>
            [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling", Justification="Generated code.")]
            static Impl()
            {
                
                __slot_OHPJkqzCLb3QILmrmXYT8B = true;
            }
            
            /// <summary>
            /// Used by Factory.New. The fields stay unset until __Create__ or __CreateDefault__
            /// fills them.
            /// </summary>
            public Impl(VL.Core.NodeContext __context__, uint __identity__) : 
                    base(__context__, __identity__)
            {
            }
            
            /// <summary>
            /// Shallow copy: every field, including commands and all node instances, is shared by
            /// reference with the source. Only the field the caller then reassigns differs between
            /// the two.
            /// </summary>
            internal Impl(TICMStepper_HTX7UB5gy4COJvGRVTQNzj.Impl other) : 
                    base(other)
            {
                __slot_CsadTvlGsRBN5hVSkYnCn3 = other.__slot_CsadTvlGsRBN5hVSkYnCn3;
                commands = other.commands;
                output = other.output;
                error = other.error;
                IsRunning = other.IsRunning;
                queue = other.queue;
                __p_N7XxKgme2QcPjPDqjbT2uN = other.__p_N7XxKgme2QcPjPDqjbT2uN;
                __p_QOTFEnZaavcNMQaYQBvxFI = other.__p_QOTFEnZaavcNMQaYQBvxFI;
                __p_Iv2enL6hLt3PMgLwxOYmdw = other.__p_Iv2enL6hLt3PMgLwxOYmdw;
                __p_FEKMJ7ooFhOPjOkMsf8t8O = other.__p_FEKMJ7ooFhOPjOkMsf8t8O;
                __p_GdQi8ubRVGVNK77QfFQMPz = other.__p_GdQi8ubRVGVNK77QfFQMPz;
                __p_MjZPcdINaQDLgZnxi0yuGv = other.__p_MjZPcdINaQDLgZnxi0yuGv;
                __p_VRcula7ae9qP3JB7NfmJtX = other.__p_VRcula7ae9qP3JB7NfmJtX;
                __p_CIFl7OpEgYHPPqPDmT6yOg = other.__p_CIFl7OpEgYHPPqPDmT6yOg;
                __p_RUwTYDTIUxKN8bBG6WE3CF = other.__p_RUwTYDTIUxKN8bBG6WE3CF;
                __p_O26ELb3dHJVNBdMr4vJ1S6 = other.__p_O26ELb3dHJVNBdMr4vJ1S6;
            }
            
            
            /// <summary>
            /// Rebuilds the instance from a name-to-value map. Each entry is read with
            /// GetValueOrExisting, which falls back to the current field value.
            /// </summary>
            [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling", Justification="Generated code.")]
            protected override VL.Core.IVLObject __With__(System.Collections.Generic.IReadOnlyDictionary<string, object> values)
            {
                // For the node fields the map keys use the ids from the ElementAttribute, not the
                // field names. For example, the LFO is read from "__p_N7DuCuru7KkBvJQqezE1lN"
                // although the field is __p_N7XxKgme2QcPjPDqjbT2uN.
                return __WITH__(
                    VL.Core.CompilationHelper.GetValueOrExisting<VL.Lib.IO.Path>(values, "__slot_CsadTvlGsRBN5hVSkYnCn3", ref __slot_CsadTvlGsRBN5hVSkYnCn3),
                    VL.Core.CompilationHelper.GetValueOrExisting<global::_VL_Devices_TICMStepperMDriver_.Main.Internal.Commands_C>(values, "commands", ref commands),
                    VL.Core.CompilationHelper.GetValueOrExisting<System.IObservable<string>>(values, "output", ref output),
                    VL.Core.CompilationHelper.GetValueOrExisting<System.IObservable<string>>(values, "error", ref error),
                    VL.Core.CompilationHelper.GetValueOrExisting<bool>(values, "IsRunning", ref IsRunning),
                    VL.Core.CompilationHelper.GetValueOrExisting<VL.Lib.Collections.Spread<string>>(values, "queue", ref queue),
                    VL.Core.CompilationHelper.GetValueOrExisting<global::_CoreLibBasics_.Animation.LFO_F48sA9CC7kzM1Y1LIpWRrD>(values, "__p_N7DuCuru7KkBvJQqezE1lN", ref __p_N7XxKgme2QcPjPDqjbT2uN),
                    VL.Core.CompilationHelper.GetValueOrExisting<VL.Lib.Reactive.SampleAndHold<string>>(values, "__p_QOTFEnZaavcNMQaYQBvxFI", ref __p_QOTFEnZaavcNMQaYQBvxFI),
                    VL.Core.CompilationHelper.GetValueOrExisting<global::_CoreLibBasics_.Control.SPH_RESwCzqU3iTMc4Ig82Av03<string>>(values, "__p_Iv7vtC1rTb2CMjOudHGlkn", ref __p_Iv2enL6hLt3PMgLwxOYmdw),
                    VL.Core.CompilationHelper.GetValueOrExisting<VL.Lib.Reactive.SampleAndHold<string>>(values, "__p_FEGHD4zyPrBNbGpOse3e3A", ref __p_FEKMJ7ooFhOPjOkMsf8t8O),
                    VL.Core.CompilationHelper.GetValueOrExisting<global::_CoreLibBasics_.Control.SPH_RESwCzqU3iTMc4Ig82Av03<string>>(values, "__p_GdPu2xqMKGTPQ03CnGQTKl", ref __p_GdQi8ubRVGVNK77QfFQMPz),
                    VL.Core.CompilationHelper.GetValueOrExisting<global::_CoreLibBasics_.Control.Changed_A8JGbead2bxNdnPybiEqVS<int>>(values, "__p_MjWVzsLVbKXHjIeke4tlBz", ref __p_MjZPcdINaQDLgZnxi0yuGv),
                    VL.Core.CompilationHelper.GetValueOrExisting<global::_CoreLibBasics_.Control.Changed_A8JGbead2bxNdnPybiEqVS<int>>(values, "__p_VRhlaj5tu9nM8SK5GzpKvS", ref __p_VRcula7ae9qP3JB7NfmJtX),
                    VL.Core.CompilationHelper.GetValueOrExisting<global::_CoreLibBasics_.Control.Changed_A8JGbead2bxNdnPybiEqVS<int>>(values, "__p_CIUc0VwKeBDYWuVVuK3wFf", ref __p_CIFl7OpEgYHPPqPDmT6yOg),
                    VL.Core.CompilationHelper.GetValueOrExisting<global::_CoreLibBasics_.Control.Changed_A8JGbead2bxNdnPybiEqVS<int>>(values, "__p_RUvFQDMCIuXI2zOD4SM7XB", ref __p_RUwTYDTIUxKN8bBG6WE3CF),
                    VL.Core.CompilationHelper.GetValueOrExisting<global::_CoreLibBasics_.Control.Changed_A8JGbead2bxNdnPybiEqVS<int>>(values, "__p_O21GAv9tXANCRmGj4yI6Y1", ref __p_O26ELb3dHJVNBdMr4vJ1S6)
                );
            }
            
            /// <summary>
            /// Applies a full set of field values with the same rule as the other methods. In an
            /// immutable context it copies when anything differs, otherwise it writes in place.
            /// </summary>
            [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling", Justification="Generated code.")]
            internal TICMStepper_HTX7UB5gy4COJvGRVTQNzj __WITH__(VL.Lib.IO.Path __slot_CsadTvlGsRBN5hVSkYnCn3, global::_VL_Devices_TICMStepperMDriver_.Main.Internal.Commands_C commands, System.IObservable<string> output, System.IObservable<string> error, bool IsRunning, VL.Lib.Collections.Spread<string> queue, 
                    global::_CoreLibBasics_.Animation.LFO_F48sA9CC7kzM1Y1LIpWRrD __p_N7XxKgme2QcPjPDqjbT2uN, 
                    VL.Lib.Reactive.SampleAndHold<string> __p_QOTFEnZaavcNMQaYQBvxFI, 
                    global::_CoreLibBasics_.Control.SPH_RESwCzqU3iTMc4Ig82Av03<string> __p_Iv2enL6hLt3PMgLwxOYmdw, 
                    VL.Lib.Reactive.SampleAndHold<string> __p_FEKMJ7ooFhOPjOkMsf8t8O, 
                    global::_CoreLibBasics_.Control.SPH_RESwCzqU3iTMc4Ig82Av03<string> __p_GdQi8ubRVGVNK77QfFQMPz, 
                    global::_CoreLibBasics_.Control.Changed_A8JGbead2bxNdnPybiEqVS<int> __p_MjZPcdINaQDLgZnxi0yuGv, 
                    global::_CoreLibBasics_.Control.Changed_A8JGbead2bxNdnPybiEqVS<int> __p_VRcula7ae9qP3JB7NfmJtX, 
                    global::_CoreLibBasics_.Control.Changed_A8JGbead2bxNdnPybiEqVS<int> __p_CIFl7OpEgYHPPqPDmT6yOg, 
                    global::_CoreLibBasics_.Control.Changed_A8JGbead2bxNdnPybiEqVS<int> __p_RUwTYDTIUxKN8bBG6WE3CF, 
                    global::_CoreLibBasics_.Control.Changed_A8JGbead2bxNdnPybiEqVS<int> __p_O26ELb3dHJVNBdMr4vJ1S6)
            {
                var __this__ = this;
                var __result__ = this;
                if (@__this__.__GetContext__().IsImmutable)
                {
                    // Every field is compared: the path with ==, IsRunning by value, and all
                    // others by reference. A single difference leads to a copy.
                    if (__slot_CsadTvlGsRBN5hVSkYnCn3 == this.__slot_CsadTvlGsRBN5hVSkYnCn3 && Object.ReferenceEquals(commands, this.commands) && Object.ReferenceEquals(output, this.output) && Object.ReferenceEquals(error, this.error) && IsRunning == this.IsRunning && Object.ReferenceEquals(queue, this.queue) && Object.ReferenceEquals(__p_N7XxKgme2QcPjPDqjbT2uN, this.__p_N7XxKgme2QcPjPDqjbT2uN) && Object.ReferenceEquals(__p_QOTFEnZaavcNMQaYQBvxFI, this.__p_QOTFEnZaavcNMQaYQBvxFI) && Object.ReferenceEquals(__p_Iv2enL6hLt3PMgLwxOYmdw, this.__p_Iv2enL6hLt3PMgLwxOYmdw) && Object.ReferenceEquals(__p_FEKMJ7ooFhOPjOkMsf8t8O, this.__p_FEKMJ7ooFhOPjOkMsf8t8O) && Object.ReferenceEquals(__p_GdQi8ubRVGVNK77QfFQMPz, this.__p_GdQi8ubRVGVNK77QfFQMPz) && Object.ReferenceEquals(__p_MjZPcdINaQDLgZnxi0yuGv, this.__p_MjZPcdINaQDLgZnxi0yuGv) && Object.ReferenceEquals(__p_VRcula7ae9qP3JB7NfmJtX, this.__p_VRcula7ae9qP3JB7NfmJtX) && Object.ReferenceEquals(__p_CIFl7OpEgYHPPqPDmT6yOg, this.__p_CIFl7OpEgYHPPqPDmT6yOg) && Object.ReferenceEquals(__p_RUwTYDTIUxKN8bBG6WE3CF, this.__p_RUwTYDTIUxKN8bBG6WE3CF) && Object.ReferenceEquals(__p_O26ELb3dHJVNBdMr4vJ1S6, this.__p_O26ELb3dHJVNBdMr4vJ1S6))
                    {
                        __result__ = __this__;
                    }
                    else
                    {
                        // The copy is made from this instance and then receives all passed values.
                        __result__ = new TICMStepper_HTX7UB5gy4COJvGRVTQNzj.Impl(this);
                        ((Impl)__result__).__slot_CsadTvlGsRBN5hVSkYnCn3 = __slot_CsadTvlGsRBN5hVSkYnCn3;
                        ((Impl)__result__).commands = commands;
                        ((Impl)__result__).output = output;
                        ((Impl)__result__).error = error;
                        ((Impl)__result__).IsRunning = IsRunning;
                        ((Impl)__result__).queue = queue;
                        ((Impl)__result__).__p_N7XxKgme2QcPjPDqjbT2uN = __p_N7XxKgme2QcPjPDqjbT2uN;
                        ((Impl)__result__).__p_QOTFEnZaavcNMQaYQBvxFI = __p_QOTFEnZaavcNMQaYQBvxFI;
                        ((Impl)__result__).__p_Iv2enL6hLt3PMgLwxOYmdw = __p_Iv2enL6hLt3PMgLwxOYmdw;
                        ((Impl)__result__).__p_FEKMJ7ooFhOPjOkMsf8t8O = __p_FEKMJ7ooFhOPjOkMsf8t8O;
                        ((Impl)__result__).__p_GdQi8ubRVGVNK77QfFQMPz = __p_GdQi8ubRVGVNK77QfFQMPz;
                        ((Impl)__result__).__p_MjZPcdINaQDLgZnxi0yuGv = __p_MjZPcdINaQDLgZnxi0yuGv;
                        ((Impl)__result__).__p_VRcula7ae9qP3JB7NfmJtX = __p_VRcula7ae9qP3JB7NfmJtX;
                        ((Impl)__result__).__p_CIFl7OpEgYHPPqPDmT6yOg = __p_CIFl7OpEgYHPPqPDmT6yOg;
                        ((Impl)__result__).__p_RUwTYDTIUxKN8bBG6WE3CF = __p_RUwTYDTIUxKN8bBG6WE3CF;
                        ((Impl)__result__).__p_O26ELb3dHJVNBdMr4vJ1S6 = __p_O26ELb3dHJVNBdMr4vJ1S6;
                    }
                }
                else
                {
                    // Mutable context: every field is overwritten, even those whose value did not
                    // change.
                    this.__slot_CsadTvlGsRBN5hVSkYnCn3 = __slot_CsadTvlGsRBN5hVSkYnCn3;
                    this.commands = commands;
                    this.output = output;
                    this.error = error;
                    this.IsRunning = IsRunning;
                    this.queue = queue;
                    this.__p_N7XxKgme2QcPjPDqjbT2uN = __p_N7XxKgme2QcPjPDqjbT2uN;
                    this.__p_QOTFEnZaavcNMQaYQBvxFI = __p_QOTFEnZaavcNMQaYQBvxFI;
                    this.__p_Iv2enL6hLt3PMgLwxOYmdw = __p_Iv2enL6hLt3PMgLwxOYmdw;
                    this.__p_FEKMJ7ooFhOPjOkMsf8t8O = __p_FEKMJ7ooFhOPjOkMsf8t8O;
                    this.__p_GdQi8ubRVGVNK77QfFQMPz = __p_GdQi8ubRVGVNK77QfFQMPz;
                    this.__p_MjZPcdINaQDLgZnxi0yuGv = __p_MjZPcdINaQDLgZnxi0yuGv;
                    this.__p_VRcula7ae9qP3JB7NfmJtX = __p_VRcula7ae9qP3JB7NfmJtX;
                    this.__p_CIFl7OpEgYHPPqPDmT6yOg = __p_CIFl7OpEgYHPPqPDmT6yOg;
                    this.__p_RUwTYDTIUxKN8bBG6WE3CF = __p_RUwTYDTIUxKN8bBG6WE3CF;
                    this.__p_O26ELb3dHJVNBdMr4vJ1S6 = __p_O26ELb3dHJVNBdMr4vJ1S6;
                }
                
                return __result__;
            }
        }
        
        /// <summary>
        /// Forwarding wrapper that keeps a target Impl. When a call returns a different target it
        /// produces a new Proxy, so the proxy identity tracks the target it wraps.
        /// </summary>
        [System.Serializable()]
        [global::VL.Core.CompilerServices.ProxyImplAttribute()]
        public sealed class Proxy : TICMStepper_HTX7UB5gy4COJvGRVTQNzj, global::VL.Core.IProxy
        {
            /// <summary>
            /// Factory that created this proxy. It is excluded from serialization, while the target
            /// is not.
            /// </summary>
            [System.NonSerialized()]
            VL.Core.ProxyFactory factory;
            TICMStepper_HTX7UB5gy4COJvGRVTQNzj target;
            /// <summary>
            /// Set by Dispose and exposed through IProxy.IsDisposed.
            /// </summary>
            bool isDisposed;
            
            /// <summary>
            /// Takes the target's context and identity, makes the target point back at this proxy,
            /// and registers itself with the factory. Every proxy created by WithTarget goes
            /// through this registration as well.
            /// </summary>
            [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling", Justification = "Generated code.")]
            public Proxy(VL.Core.ProxyFactory factory, TICMStepper_HTX7UB5gy4COJvGRVTQNzj value) : 
                    base(value.Context, value.Identity)
            {
                this.factory = factory;
                this.target = value;
                this.target.__SELF__ = this;
                factory.Register(this);
            }
            
            /// <summary>
            /// Forwards construction. Because Impl.__Create__ returns the same object, this yields
            /// the same proxy.
            /// </summary>
            [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling", Justification = "Generated code.")]
            public override TICMStepper_HTX7UB5gy4COJvGRVTQNzj __Create__(VL.Core.NodeContext Node_Context)
            {
                return this.WithTarget(this.target.__Create__(Node_Context));
            }
            
            /// <summary>
            /// Forwards Update with all outputs. A new Proxy results only if the target returned a
            /// different instance, as happens in an immutable context when state changed.
            /// </summary>
            public override TICMStepper_HTX7UB5gy4COJvGRVTQNzj Update([VL.Core.CompilerServices.SerializedDefaultValueAttribute("1", false)] float Update_Interval_In, [VL.Core.CompilerServices.SerializedDefaultValueAttribute("False", false)] bool Pause_Update_In, out string Output_Out, out string Error_Out, out bool IsRunning_Out, out VL.Lib.Collections.Spread<string> Command_Queue_Out)
            {
                return this.WithTarget(this.target.Update(Update_Interval_In, Pause_Update_In, out Output_Out, out Error_Out, out IsRunning_Out, out Command_Queue_Out));
            }
            
            /// <summary>
            /// Each of the following forwarding methods has the same shape: call the target, then
            /// pass the result through WithTarget.
            /// </summary>
            public override TICMStepper_HTX7UB5gy4COJvGRVTQNzj Kill()
            {
                return this.WithTarget(this.target.Kill());
            }
            
            public override TICMStepper_HTX7UB5gy4COJvGRVTQNzj Energize()
            {
                return this.WithTarget(this.target.Energize());
            }
            
            public override TICMStepper_HTX7UB5gy4COJvGRVTQNzj DeMenergize()
            {
                return this.WithTarget(this.target.DeMenergize());
            }
            
            public override TICMStepper_HTX7UB5gy4COJvGRVTQNzj Position(int Go_to_Position_In)
            {
                return this.WithTarget(this.target.Position(Go_to_Position_In));
            }
            
            public override TICMStepper_HTX7UB5gy4COJvGRVTQNzj Velocity(bool Set_Velocity_In, [VL.Core.CompilerServices.SerializedDefaultValueAttribute("3", false)] int Velocity_In)
            {
                return this.WithTarget(this.target.Velocity(Set_Velocity_In, Velocity_In));
            }
            
            public override TICMStepper_HTX7UB5gy4COJvGRVTQNzj SetPath([VL.Core.CompilerServices.SerializedDefaultValueAttribute("", false)] VL.Lib.IO.Path tccmd_Path_In)
            {
                return this.WithTarget(this.target.SetPath(tccmd_Path_In));
            }
            
            public override TICMStepper_HTX7UB5gy4COJvGRVTQNzj Home(bool Call_HomeMode_In, TICStepperDriver.TICEnums.HomeMode HomeMode_In)
            {
                return this.WithTarget(this.target.Home(Call_HomeMode_In, HomeMode_In));
            }
            
            public override TICMStepper_HTX7UB5gy4COJvGRVTQNzj SetPosition(bool Set_Position_In, [VL.Core.CompilerServices.SerializedDefaultValueAttribute("0", false)] int Position_to_set_In)
            {
                return this.WithTarget(this.target.SetPosition(Set_Position_In, Position_to_set_In));
            }
            
            public override TICMStepper_HTX7UB5gy4COJvGRVTQNzj ResetCommandTimeout()
            {
                return this.WithTarget(this.target.ResetCommandTimeout());
            }
            
            public override TICMStepper_HTX7UB5gy4COJvGRVTQNzj Reset()
            {
                return this.WithTarget(this.target.Reset());
            }
            
            public override TICMStepper_HTX7UB5gy4COJvGRVTQNzj SetMaxSpeed([VL.Core.CompilerServices.SerializedDefaultValueAttribute("2000000", false)] int MaxSpeed_In)
            {
                return this.WithTarget(this.target.SetMaxSpeed(MaxSpeed_In));
            }
            
            public override TICMStepper_HTX7UB5gy4COJvGRVTQNzj SetStartinSpeed(int StartingSpeed_In)
            {
                return this.WithTarget(this.target.SetStartinSpeed(StartingSpeed_In));
            }
            
            public override TICMStepper_HTX7UB5gy4COJvGRVTQNzj SetMaxAccleration([VL.Core.CompilerServices.SerializedDefaultValueAttribute("40000", false)] int MaxAcceleration_In)
            {
                return this.WithTarget(this.target.SetMaxAccleration(MaxAcceleration_In));
            }
            
            public override TICMStepper_HTX7UB5gy4COJvGRVTQNzj SetMaxDeceleration(int MaxDeceleration_In)
            {
                return this.WithTarget(this.target.SetMaxDeceleration(MaxDeceleration_In));
            }
            
            public override TICMStepper_HTX7UB5gy4COJvGRVTQNzj HaltAndHold()
            {
                return this.WithTarget(this.target.HaltAndHold());
            }
            
            [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling", Justification = "Generated code.")]
            public override TICMStepper_HTX7UB5gy4COJvGRVTQNzj __CreateDefault__()
            {
                return this.WithTarget(this.target.__CreateDefault__());
            }
            
            /// <summary>
            /// Marks the proxy disposed before disposing the target, so IsDisposed reads true even
            /// if the target's Dispose throws.
            /// </summary>
            public override void Dispose()
            {
                this.isDisposed = true;
                this.target.Dispose();
            }
            
            /// <summary>
            /// Returns this proxy when the target returned itself. Otherwise it wraps the new
            /// target in a fresh Proxy with the same factory, which also registers it and sets the
            /// new target's back-reference.
            /// </summary>
            [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity", Justification = "Generated code.")]
            [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling", Justification="Generated code.")]
            [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Maintainability", "CA1501:AvoidExcessiveInheritance", Justification="Generated code.")]
            TICMStepper_HTX7UB5gy4COJvGRVTQNzj WithTarget(TICMStepper_HTX7UB5gy4COJvGRVTQNzj value)
            {
                if (Object.ReferenceEquals(value, this.target)) {
                    return this;
                }
                return new TICMStepper_HTX7UB5gy4COJvGRVTQNzj.Proxy(this.factory, value);
            }
            
            /// <summary>
            /// Forwards the rebuild to the target and casts the result back to this type, so a
            /// target returning another type would throw on the cast.
            /// </summary>
            [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling", Justification="Generated code.")]
            [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity", Justification="Generated code.")]
            [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Maintainability", "CA1501:AvoidExcessiveInheritance", Justification="Generated code.")]
            protected override VL.Core.IVLObject __With__(System.Collections.Generic.IReadOnlyDictionary<string, object> values)
            {
                return this.WithTarget((TICMStepper_HTX7UB5gy4COJvGRVTQNzj)target.__With__(values));
            }
            
            /// <summary>
            /// Setting the target swaps the wrapped instance without registering anything or
            /// updating __SELF__. The cast throws InvalidCastException for an object of another
            /// type.
            /// </summary>
            VL.Core.IVLObject VL.Core.IProxy.Target
            {
                get
                {
                    return target;
                }
                set
                {
                    target = (TICMStepper_HTX7UB5gy4COJvGRVTQNzj)value;
                }
            }
            
            /// <summary>
            /// Exposes the factory field. The setter replaces it, and later WithTarget calls then
            /// build proxies with the new factory.
            /// </summary>
            VL.Core.ProxyFactory VL.Core.IProxy.Factory
            {
                get
                {
                    return factory;
                }
                set
                {
                    factory = value;
                }
            }
            
            /// <summary>
            /// Read-only view of the flag that Dispose sets.
            /// </summary>
            bool VL.Core.IProxy.IsDisposed
            {
                get
                {
                    return isDisposed;
                }
            }
        }
        
        /// <summary>
        /// Factory that ProxyFactory uses for this node type. Create and CreateDefault reach it
        /// through its Current value.
        /// </summary>
        public class Factory : VL.Core.ProxyFactory<TICMStepper_HTX7UB5gy4COJvGRVTQNzj.Factory>
        {
            [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling", Justification="Generated code.")]
            [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity", Justification="Generated code.")]
            [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Maintainability", "CA1501:AvoidExcessiveInheritance", Justification="Generated code.")]
            public override System.Type GetTargetType()
            {
                // Reports Impl as the concrete type behind the proxies.
                return typeof(TICMStepper_HTX7UB5gy4COJvGRVTQNzj.Impl);
            }
            
            [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling", Justification="Generated code.")]
            [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity", Justification="Generated code.")]
            [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Maintainability", "CA1501:AvoidExcessiveInheritance", Justification="Generated code.")]
            public virtual TICMStepper_HTX7UB5gy4COJvGRVTQNzj New(VL.Core.NodeContext context, uint identity)
            {
                // Creates a bare Impl with the given context and identity and wraps it in a Proxy.
                // __Create__ or __CreateDefault__ must run afterwards to fill its fields.
                return new TICMStepper_HTX7UB5gy4COJvGRVTQNzj.Proxy(this, new TICMStepper_HTX7UB5gy4COJvGRVTQNzj.Impl(context,identity));
            }
            
            public override VL.Core.IProxy Wrap(object target)
            {
                // Wraps an existing object as a proxy. The cast throws InvalidCastException if the
                // object is not of this node type.
                return new TICMStepper_HTX7UB5gy4COJvGRVTQNzj.Proxy(this, (TICMStepper_HTX7UB5gy4COJvGRVTQNzj)target);
            }
        }
    }
    
    #pragma warning restore 67
}
