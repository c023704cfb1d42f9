/*
 * Listens for TUIO input through a reactive client and turns its stream of mixed TUIO item lists
 * into three separate lists: cursors, objects and blobs. Create or CreateDefault builds the child
 * nodes once. Update is then called repeatedly. It feeds the listening IP, port and enabled flag
 * to the reactive client and splits the client's observable into three typed observables, one
 * ForEach per type. A HoldLatest per type keeps the newest list, so each output keeps a value
 * between messages. An edge node driven by Enabled supplies one signal shared by all three holds,
 * and __WITH__ stores every child back after each Update, in place or into a copy when the context
 * is immutable.
 */
#pragma warning disable 108 // Suppress warning about new keyword

#pragma warning disable 436 // Type conflicts with imported type

#pragma warning disable 219 // Variable initialized but not read

#pragma warning disable 162 // Unreachable code

using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using VL.AppServices;
using VL.AppServices.CompilerServices;
using VL.Core;
using VL.Core.CompilerServices;
using VL.Lib.Collections;
using VL.Lib.Reactive;
using VL.Model;
using _CoreLibBasics_.Control;

namespace _VL_IO_TUIO_.IO.TUIO
{
    /// <summary>
    /// Listens to TUIO messages over OSC and outputs the current cursors, objects and blobs
    /// </summary>
    [Serializable]
    [Element(TracingId = 407812u, DocumentId = "AZ908mWZ2z6L9D48TsQ9JW", PersistentId = "HGskmkde8vULQ4qYBvXcO5", Name = "TUIOClient")]
    [Name("TUIOClient")]
    [Smell(SymbolSmell.Internal)]
    public sealed class TUIOClient_HGskmkde8vULQ4qYBvXcO5 : PatchedObject, IDisposable
    {
        /// <summary>
        /// Builds an instance bound to the given node context with a fresh identity, then lets
        /// __Create__ build and store all child nodes. The returned instance is the one to keep,
        /// because __Create__ fills its fields and hands back that same object.
        /// </summary>
        [CreateNew]
        [Element(DocumentId = "AZ908mWZ2z6L9D48TsQ9JW", PersistentId = "RPfxOl45XP3PjpKoQnvI2P", Name = "Create")]
        [Smell(SymbolSmell.Internal)]
        [return: Pin("Output", PinVisibility.Visible, true, PinGroupKind.None, 0)]
        public static TUIOClient_HGskmkde8vULQ4qYBvXcO5 Create([Pin("Node Context", PinVisibility.Hidden, false, PinGroupKind.None, 0)] NodeContext Node_Context)
        {
            var instance = new TUIOClient_HGskmkde8vULQ4qYBvXcO5(Node_Context, PatchedObject.NewIdentity());
            return instance.__Create__(Node_Context);
        }

        /// <summary>
        /// Builds an instance on NodeContext.Default. __CreateDefault__ creates only the reactive
        /// client and the edge node and leaves the ForEach and HoldLatest fields at the default
        /// value of their types.
        /// </summary>
        [CreateDefault]
        [Element(Name = "CreateDefault")]
        [Smell(SymbolSmell.Internal)]
        [return: Pin("Output", PinVisibility.Visible, true, PinGroupKind.None, 0)]
        public static TUIOClient_HGskmkde8vULQ4qYBvXcO5 CreateDefault()
        {
            var instance = new TUIOClient_HGskmkde8vULQ4qYBvXcO5(NodeContext.Default, PatchedObject.NewIdentity());
            return instance.__CreateDefault__();
        }

        /// <summary>
        /// Runs the same three-stage pipeline for blobs, cursors and objects, in that order.
        /// ForEach filters the client's observable to one type, HoldLatest keeps the newest
        /// filtered list, and GetData_H reads it out. The outputs are the held lists plus the
        /// client's OSC preview and open state. The instance returned by __WITH__ carries the
        /// updated children and must replace the caller's reference.
        /// </summary>
        [Element(DocumentId = "AZ908mWZ2z6L9D48TsQ9JW", PersistentId = "PTyu88ZWc7xN9kZPmmDYNn", Name = "Update")]
        [Smell(SymbolSmell.Internal)]
        [return: Pin("Output", PinVisibility.Visible, true, PinGroupKind.None, 0)]
        public TUIOClient_HGskmkde8vULQ4qYBvXcO5 Update(
            [Pin("Listening IP", PinVisibility.Visible, false, PinGroupKind.None, 0)] string Listening_IP_In,
            [SerializedDefaultValue("3333", false)] [Pin("Port", PinVisibility.Visible, false, PinGroupKind.None, 0)] int Port_In,
            [SerializedDefaultValue("True", false)] [Pin("Enabled", PinVisibility.Visible, false, PinGroupKind.None, 0)] bool Enabled_In,
            [Pin("Cursors", PinVisibility.Visible, false, PinGroupKind.None, 0)] out VL.Lib.Collections.Spread<TUIOCursor_R> Cursors_Out,
            [Pin("Objects", PinVisibility.Visible, false, PinGroupKind.None, 0)] out VL.Lib.Collections.Spread<TUIOObject_R> Objects_Out,
            [Pin("Blobs", PinVisibility.Visible, false, PinGroupKind.None, 0)] out VL.Lib.Collections.Spread<TUIOBlob_R> Blobs_Out,
            [Pin("Data Preview", PinVisibility.Visible, false, PinGroupKind.None, 0)] out VL.Lib.Collections.Spread<VL.Lib.Collections.Spread<System.String>> Data_Preview_Out,
            [Pin("Is Open", PinVisibility.Visible, false, PinGroupKind.None, 0)] out System.Boolean Is_Open_Out)
        {
            // The context is captured here because the ForEach lambdas below restore their state
            // against it.
            var __nodeContext = __GetContext__();
            // Output_11_Out is the client's observable of mixed TUIO item lists, and all three
            // ForEach stages subscribe to this one source. Current is the updated client, which
            // __WITH__ stores back at the end.
            var Current = ReactiveClient.Update(Listening_IP_In, Port_In, Enabled_In, out var Output_11_Out, out var OSC_Preview_Out, out var Is_Open_Out_1);
            // Enabled passes through the edge node. Its DownOut is fed to all three HoldLatest
            // updates, so the blob, cursor and object holds receive the same signal on the same
            // call.
            var ResetDown = EdgeGate.Update(Enabled_In, out var MaybeOut, out var DownOut);
            bool UseCache = default(global::System.Boolean);
            // The registry current at this point is captured so the lambdas can make it current
            // with MakeCurrentIfNone when they run without one. Each using block ends that scope
            // again before the lambda returns.
            var fallbackRegistry = ServiceRegistry.CurrentOrGlobal;
            ForEach<object, VL.Lib.Collections.Spread<ITuio_I>, VL.Lib.Collections.Spread<TUIOBlob_R>> InputOutput;
            IObservable<VL.Lib.Collections.Spread<TUIOBlob_R>> ObservableOutput;
            // Blob stage. The first lambda supplies a fresh BlobState whenever the ForEach asks
            // for one. The second maps one incoming list and returns the state together with the
            // filtered result. InputOutput is the updated ForEach node and ObservableOutput is the
            // blob-only observable.
            _VL_Reactive_.Reactive.ForEach._Operations_.Update_H<object, VL.Lib.Collections.Spread<ITuio_I>, VL.Lib.Collections.Spread<TUIOBlob_R>>(BlobForEach, Output_11_Out, UseCache, ()=>{using(var subscription = fallbackRegistry.MakeCurrentIfNone())
                                                                                                                                                                                       {return new BlobState();}}, (s_11, Input_1_In_12)=>{using(var subscription = fallbackRegistry.MakeCurrentIfNone())
                                                                                                                                                                                                                                          {var restoredState_11 = CompilationHelper.Restore<BlobState>(s_11, __nodeContext);
                                                                                                                                                                                                                                           System.Collections.Generic.IEnumerable<TUIOBlob_R> Output_13_Out;
                                                                                                                                                                                                                                           // OfType keeps only items whose runtime type is
                                                                                                                                                                                                                                           // TUIOBlob_R and drops the rest. For a list of two
                                                                                                                                                                                                                                           // cursors and one blob, the result holds the one
                                                                                                                                                                                                                                           // blob. For an empty list or a cursor-only list, the
                                                                                                                                                                                                                                           // result is empty.
                                                                                                                                                                                                                                           _VL_Collections_.Collections.Sequence._Operations_.OfType<TUIOBlob_R>((System.Collections.IEnumerable)Input_1_In_12, out Output_13_Out);
                                                                                                                                                                                                                                           VL.Lib.Collections.Spread<TUIOBlob_R> Tuio_R_Spread_Out;
                                                                                                                                                                                                                                           // FromSequence turns the filtered sequence into a
                                                                                                                                                                                                                                           // Spread, so the hold and the output carry a Spread
                                                                                                                                                                                                                                           // rather than the filtered sequence itself.
                                                                                                                                                                                                                                           _VL_Collections_.Collections.Spread._Operations_.FromSequence<TUIOBlob_R>(Output_13_Out, out Tuio_R_Spread_Out);
                                                                                                                                                                                                                                           // The restored state goes back as the first tuple
                                                                                                                                                                                                                                           // item. BlobState carries no data, so nothing builds
                                                                                                                                                                                                                                           // up from one list to the next.
                                                                                                                                                                                                                                           return System.Tuple.Create<object, VL.Lib.Collections.Spread<TUIOBlob_R>>(restoredState_11, Tuio_R_Spread_Out);}}, out InputOutput, out ObservableOutput);
            // SyncInputs is set to true here, so the hold is updated with this call's blob
            // observable and DownOut. The else branch would leave BlobHold as it was.
            bool SyncInputs = true;
            HoldLatest<VL.Lib.Collections.Spread<TUIOBlob_R>> NextToggleOutput;
            if (SyncInputs)
            {
                // HoldLatest takes the blob observable and keeps the newest list it has emitted.
                // DownOut from the edge node is its third argument, shared with the cursor and
                // object holds.
                _VL_Reactive_.Reactive.HoldLatest._Operations_.Update_H<VL.Lib.Collections.Spread<TUIOBlob_R>>(BlobHold, ObservableOutput, DownOut, out NextToggleOutput);
            }
            else
            {
                NextToggleOutput = BlobHold;
            }
            HoldLatest<VL.Lib.Collections.Spread<TUIOBlob_R>> LatestOutput;
            VL.Lib.Collections.Spread<TUIOBlob_R> Op4Input;
            bool Any3;
            // Reads the hold. LatestOutput is the node to store back. Op4Input is the held blob
            // list, which stays the default spread set up in __Create__ until a blob list arrives.
            _VL_Reactive_.Reactive.HoldLatest._Operations_.GetData_H<VL.Lib.Collections.Spread<TUIOBlob_R>>(NextToggleOutput, out LatestOutput, out Op4Input, out Any3);
            bool UseCache_1 = default(global::System.Boolean);
            ForEach<object, VL.Lib.Collections.Spread<ITuio_I>, VL.Lib.Collections.Spread<TUIOCursor_R>> InputOutput_1;
            IObservable<VL.Lib.Collections.Spread<TUIOCursor_R>> ObservableOutput_1;
            // Cursor stage, built like the blob stage but filtering to TUIOCursor_R and using
            // CursorState. It subscribes to the same client observable, so each incoming list is
            // filtered once per stage.
            _VL_Reactive_.Reactive.ForEach._Operations_.Update_H<object, VL.Lib.Collections.Spread<ITuio_I>, VL.Lib.Collections.Spread<TUIOCursor_R>>(CursorForEach, Output_11_Out, UseCache_1, ()=>{using(var subscription = fallbackRegistry.MakeCurrentIfNone())
                                                                                                                                                                                             {return new CursorState();}}, (s_27, Input_1_In_28)=>{using(var subscription = fallbackRegistry.MakeCurrentIfNone())
                                                                                                                                                                                                                                                                {var restoredState_21 = CompilationHelper.Restore<CursorState>(s_27, __nodeContext);
                                                                                                                                                                                                                                                                 System.Collections.Generic.IEnumerable<TUIOCursor_R> Output_29_Out;
                                                                                                                                                                                                                                                                 _VL_Collections_.Collections.Sequence._Operations_.OfType<TUIOCursor_R>((System.Collections.IEnumerable)Input_1_In_28, out Output_29_Out);
                                                                                                                                                                                                                                                                 VL.Lib.Collections.Spread<TUIOCursor_R> Tuio_R_Spread_Out_1;
                                                                                                                                                                                                                                                                 _VL_Collections_.Collections.Spread._Operations_.FromSequence<TUIOCursor_R>(Output_29_Out, out Tuio_R_Spread_Out_1);
                                                                                                                                                                                                                                                                 return System.Tuple.Create<object, VL.Lib.Collections.Spread<TUIOCursor_R>>(restoredState_21, Tuio_R_Spread_Out_1);}}, out InputOutput_1, out ObservableOutput_1);
            bool SyncInputs_1 = true;
            HoldLatest<VL.Lib.Collections.Spread<TUIOCursor_R>> NextToggleOutput_1;
            if (SyncInputs_1)
            {
                // Same hold step for cursors, sharing DownOut with the blob and object holds.
                _VL_Reactive_.Reactive.HoldLatest._Operations_.Update_H<VL.Lib.Collections.Spread<TUIOCursor_R>>(CursorHold, ObservableOutput_1, DownOut, out NextToggleOutput_1);
            }
            else
            {
                NextToggleOutput_1 = CursorHold;
            }
            HoldLatest<VL.Lib.Collections.Spread<TUIOCursor_R>> LatestOutput_1;
            VL.Lib.Collections.Spread<TUIOCursor_R> Op4Input_1;
            bool Any3_1;
            // Op4Input_1 is the held cursor list. It stays the default spread from __Create__
            // until a cursor list has been held.
            _VL_Reactive_.Reactive.HoldLatest._Operations_.GetData_H<VL.Lib.Collections.Spread<TUIOCursor_R>>(NextToggleOutput_1, out LatestOutput_1, out Op4Input_1, out Any3_1);
            bool UseCache_2 = default(global::System.Boolean);
            ForEach<object, VL.Lib.Collections.Spread<ITuio_I>, VL.Lib.Collections.Spread<TUIOObject_R>> InputOutput_2;
            IObservable<VL.Lib.Collections.Spread<TUIOObject_R>> ObservableOutput_2;
            // Object stage, identical in form, filtering to TUIOObject_R and using ObjectState. An
            // incoming list of one cursor and two objects yields a two-item spread here.
            _VL_Reactive_.Reactive.ForEach._Operations_.Update_H<object, VL.Lib.Collections.Spread<ITuio_I>, VL.Lib.Collections.Spread<TUIOObject_R>>(ObjectForEach, Output_11_Out, UseCache_2, ()=>{using(var subscription = fallbackRegistry.MakeCurrentIfNone())
                                                                                                                                                                                             {return new ObjectState();}}, (s_43, Input_1_In_44)=>{using(var subscription = fallbackRegistry.MakeCurrentIfNone())
                                                                                                                                                                                                                                                                {var restoredState_31 = CompilationHelper.Restore<ObjectState>(s_43, __nodeContext);
                                                                                                                                                                                                                                                                 System.Collections.Generic.IEnumerable<TUIOObject_R> Output_45_Out;
                                                                                                                                                                                                                                                                 _VL_Collections_.Collections.Sequence._Operations_.OfType<TUIOObject_R>((System.Collections.IEnumerable)Input_1_In_44, out Output_45_Out);
                                                                                                                                                                                                                                                                 VL.Lib.Collections.Spread<TUIOObject_R> Tuio_R_Spread_Out_2;
                                                                                                                                                                                                                                                                 _VL_Collections_.Collections.Spread._Operations_.FromSequence<TUIOObject_R>(Output_45_Out, out Tuio_R_Spread_Out_2);
                                                                                                                                                                                                                                                                 return System.Tuple.Create<object, VL.Lib.Collections.Spread<TUIOObject_R>>(restoredState_31, Tuio_R_Spread_Out_2);}}, out InputOutput_2, out ObservableOutput_2);
            bool SyncInputs_2 = true;
            HoldLatest<VL.Lib.Collections.Spread<TUIOObject_R>> NextToggleOutput_2;
            if (SyncInputs_2)
            {
                // Same hold step for objects, again driven by the shared DownOut.
                _VL_Reactive_.Reactive.HoldLatest._Operations_.Update_H<VL.Lib.Collections.Spread<TUIOObject_R>>(ObjectHold, ObservableOutput_2, DownOut, out NextToggleOutput_2);
            }
            else
            {
                NextToggleOutput_2 = ObjectHold;
            }
            HoldLatest<VL.Lib.Collections.Spread<TUIOObject_R>> LatestOutput_2;
            VL.Lib.Collections.Spread<TUIOObject_R> Op4Input_2;
            bool Any3_2;
            _VL_Reactive_.Reactive.HoldLatest._Operations_.GetData_H<VL.Lib.Collections.Spread<TUIOObject_R>>(NextToggleOutput_2, out LatestOutput_2, out Op4Input_2, out Any3_2);
            // The outputs come from the held lists rather than straight from the ForEach results.
            // The order of assignment differs from the order in which the stages ran: cursors come
            // first here, blobs last.
            Cursors_Out = Op4Input_1;
            Objects_Out = Op4Input_2;
            Blobs_Out = Op4Input;
            // The preview and the open state come straight from the reactive client without
            // passing through any hold.
            Data_Preview_Out = OSC_Preview_Out;
            Is_Open_Out = Is_Open_Out_1;
            // Stores the updated client, the edge node and all six ForEach and HoldLatest nodes.
            // In an immutable context this may return a new instance, so the return value has to
            // be used.
            return __WITH__(Current, ResetDown, InputOutput, LatestOutput, InputOutput_1, LatestOutput_1, InputOutput_2, LatestOutput_2);
        }

        /// <summary>
        /// Builds every child node. Each one gets its own sub-context, keyed by the document id, a
        /// persistent id and a tracing id that match the Element attribute of the field it goes
        /// into. The fields are assigned only after all children exist.
        /// </summary>
        [Smell(SymbolSmell.Internal)]
        [return: Pin("Output", PinVisibility.Visible, true, PinGroupKind.None, 0)]
        public TUIOClient_HGskmkde8vULQ4qYBvXcO5 __Create__([Pin("Node Context", PinVisibility.Hidden, false, PinGroupKind.None, 0)] NodeContext Node_Context)
        {
            // Throws InsufficientExecutionStackException when the remaining stack is too small.
            // This stops deeply nested node creation before the stack overflows.
            RuntimeHelpers.EnsureSufficientExecutionStack();
            var __out__ = this;
            var nodeContext = Node_Context;
            // The reactive client gets the sub-context whose persistent id matches the
            // ReactiveClient field.
            var reactiveClient = TUIOClient_Reactive_Deaj3Gqr1fpQX3O8DFWBHu.Create(nodeContext.CreateSubContext("AZ908mWZ2z6L9D48TsQ9JW", "C4h7gdCm6ijUlWaQ5nwZ7G", 407815u));
            var cursorHoldContext = nodeContext.CreateSubContext("AZ908mWZ2z6L9D48TsQ9JW", "UeKss83zlLuNf1EyKfMTkk", 407822u);
            // Each hold starts from a default spread of its type. Update outputs that spread for
            // the type until a first list of that type is held.
            VL.Lib.Collections.Spread<TUIOCursor_R> cursorSetting = _VL_Collections_.Collections.Spread._Operations_.CreateDefault<TUIOCursor_R>();
            HoldLatest<VL.Lib.Collections.Spread<TUIOCursor_R>> cursorHold;
            _VL_Reactive_.Reactive.HoldLatest._Operations_.Create_H<VL.Lib.Collections.Spread<TUIOCursor_R>>(cursorHoldContext, cursorSetting, out cursorHold);
            ForEach<object, VL.Lib.Collections.Spread<ITuio_I>, VL.Lib.Collections.Spread<TUIOCursor_R>> cursorForEach;
            _VL_Reactive_.Reactive.ForEach._Operations_.Create_H<object, VL.Lib.Collections.Spread<ITuio_I>, VL.Lib.Collections.Spread<TUIOCursor_R>>(nodeContext.CreateSubContext("AZ908mWZ2z6L9D48TsQ9JW", "MXuQGDonWRaKaCaycvH9kY", 407830u), out cursorForEach);
            var objectHoldContext = nodeContext.CreateSubContext("AZ908mWZ2z6L9D48TsQ9JW", "EnRlOWxRvh3Zq24sWTcAvb", 407847u);
            VL.Lib.Collections.Spread<TUIOObject_R> objectSetting = _VL_Collections_.Collections.Spread._Operations_.CreateDefault<TUIOObject_R>();
            HoldLatest<VL.Lib.Collections.Spread<TUIOObject_R>> objectHold;
            _VL_Reactive_.Reactive.HoldLatest._Operations_.Create_H<VL.Lib.Collections.Spread<TUIOObject_R>>(objectHoldContext, objectSetting, out objectHold);
            ForEach<object, VL.Lib.Collections.Spread<ITuio_I>, VL.Lib.Collections.Spread<TUIOObject_R>> objectForEach;
            _VL_Reactive_.Reactive.ForEach._Operations_.Create_H<object, VL.Lib.Collections.Spread<ITuio_I>, VL.Lib.Collections.Spread<TUIOObject_R>>(nodeContext.CreateSubContext("AZ908mWZ2z6L9D48TsQ9JW", "OzO1znNPM2qSMtnG7NeW0f", 407852u), out objectForEach);
            var blobHoldContext = nodeContext.CreateSubContext("AZ908mWZ2z6L9D48TsQ9JW", "IEoXZc4zoXPRGGuJZP8DHf", 407869u);
            VL.Lib.Collections.Spread<TUIOBlob_R> blobSetting = _VL_Collections_.Collections.Spread._Operations_.CreateDefault<TUIOBlob_R>();
            HoldLatest<VL.Lib.Collections.Spread<TUIOBlob_R>> blobHold;
            _VL_Reactive_.Reactive.HoldLatest._Operations_.Create_H<VL.Lib.Collections.Spread<TUIOBlob_R>>(blobHoldContext, blobSetting, out blobHold);
            ForEach<object, VL.Lib.Collections.Spread<ITuio_I>, VL.Lib.Collections.Spread<TUIOBlob_R>> blobForEach;
            _VL_Reactive_.Reactive.ForEach._Operations_.Create_H<object, VL.Lib.Collections.Spread<ITuio_I>, VL.Lib.Collections.Spread<TUIOBlob_R>>(nodeContext.CreateSubContext("AZ908mWZ2z6L9D48TsQ9JW", "Qf4lEWnYzG8ICofpaIoUXJ", 407874u), out blobForEach);
            // The edge node is created last, but in Update it runs before the three stages,
            // because their holds take its DownOut.
            var edgeGate = TogEdge_GJoUlOOEtqiM4g67HVecyr.Create(nodeContext.CreateSubContext("AZ908mWZ2z6L9D48TsQ9JW", "KXRclkIbXQJNEzCbJ8qnmn", 407892u));
            // All eight fields are set on this same instance, which is then returned.
            __out__.ReactiveClient = reactiveClient;
            __out__.CursorHold = cursorHold;
            __out__.CursorForEach = cursorForEach;
            __out__.ObjectHold = objectHold;
            __out__.ObjectForEach = objectForEach;
            __out__.BlobHold = blobHold;
            __out__.BlobForEach = blobForEach;
            __out__.EdgeGate = edgeGate;
            return __out__;
        }

        /// <summary>
        /// Lighter construction on NodeContext.Default. Only the reactive client and the edge node
        /// are created, each through its own CreateDefault. No sub-contexts are made, and the six
        /// reactive fields get their type's default value.
        /// </summary>
        [Smell(SymbolSmell.Internal)]
        [return: Pin("Output", PinVisibility.Visible, true, PinGroupKind.None, 0)]
        public TUIOClient_HGskmkde8vULQ4qYBvXcO5 __CreateDefault__()
        {
            var nodeContext = NodeContext.Default;
            var __out__ = this;
            var reactiveClient = TUIOClient_Reactive_Deaj3Gqr1fpQX3O8DFWBHu.CreateDefault();
            var edgeGate = TogEdge_GJoUlOOEtqiM4g67HVecyr.CreateDefault();
            // These six locals keep their type's default value and are copied into the fields
            // unchanged below.
            ForEach<object, VL.Lib.Collections.Spread<ITuio_I>, VL.Lib.Collections.Spread<TUIOBlob_R>> blobForEach = default(global::VL.Lib.Reactive.ForEach<object, VL.Lib.Collections.Spread<ITuio_I>, VL.Lib.Collections.Spread<TUIOBlob_R>>);
            HoldLatest<VL.Lib.Collections.Spread<TUIOBlob_R>> blobHold = default(global::VL.Lib.Reactive.HoldLatest<VL.Lib.Collections.Spread<TUIOBlob_R>>);
            ForEach<object, VL.Lib.Collections.Spread<ITuio_I>, VL.Lib.Collections.Spread<TUIOCursor_R>> cursorForEach = default(global::VL.Lib.Reactive.ForEach<object, VL.Lib.Collections.Spread<ITuio_I>, VL.Lib.Collections.Spread<TUIOCursor_R>>);
            HoldLatest<VL.Lib.Collections.Spread<TUIOCursor_R>> cursorHold = default(global::VL.Lib.Reactive.HoldLatest<VL.Lib.Collections.Spread<TUIOCursor_R>>);
            ForEach<object, VL.Lib.Collections.Spread<ITuio_I>, VL.Lib.Collections.Spread<TUIOObject_R>> objectForEach = default(global::VL.Lib.Reactive.ForEach<object, VL.Lib.Collections.Spread<ITuio_I>, VL.Lib.Collections.Spread<TUIOObject_R>>);
            HoldLatest<VL.Lib.Collections.Spread<TUIOObject_R>> objectHold = default(global::VL.Lib.Reactive.HoldLatest<VL.Lib.Collections.Spread<TUIOObject_R>>);
            __out__.ReactiveClient = reactiveClient;
            __out__.BlobForEach = blobForEach;
            __out__.BlobHold = blobHold;
            __out__.CursorForEach = cursorForEach;
            __out__.CursorHold = cursorHold;
            __out__.ObjectForEach = objectForEach;
            __out__.ObjectHold = objectHold;
            __out__.EdgeGate = edgeGate;
            return __out__;
        }

        /// <summary>
        /// Releases every child node, one ShieldedDisposeForManagedFields call per field. The order
        /// is the reactive client, then the edge node, then the blob, cursor and object pairs. The
        /// calls sit in the finally block after an empty try.
        /// </summary>
        public void Dispose()
        {
            var _ = __GetContext__();
            try
            {
            }
            finally
            {
                CompilationHelper.ShieldedDisposeForManagedFields(ReactiveClient);
                CompilationHelper.ShieldedDisposeForManagedFields(EdgeGate);
                CompilationHelper.ShieldedDisposeForManagedFields(BlobForEach);
                CompilationHelper.ShieldedDisposeForManagedFields(BlobHold);
                CompilationHelper.ShieldedDisposeForManagedFields(CursorForEach);
                CompilationHelper.ShieldedDisposeForManagedFields(CursorHold);
                CompilationHelper.ShieldedDisposeForManagedFields(ObjectForEach);
                CompilationHelper.ShieldedDisposeForManagedFields(ObjectHold);
            }
        }
        /// <summary>
        /// Explicit interface path. It makes this object's service registry current when none is,
        /// then runs the public Dispose inside that scope so child disposal sees a registry. The
        /// using block ends the scope afterwards.
        /// </summary>
        void IDisposable.Dispose()
        {
            using (var x = __GetServiceRegistry__().MakeCurrentIfNone())
            {
                this.Dispose();
            }
        }
        
        /// <summary>
        /// Reactive client that takes the listening IP, port and enabled flag. It supplies the
        /// mixed item observable, the OSC preview and the open state. Update replaces it with the
        /// instance the client returns.
        /// </summary>
        [Element(TracingId = 407815u, DocumentId = "AZ908mWZ2z6L9D48TsQ9JW", PersistentId = "C4h7gdCm6ijUlWaQ5nwZ7G", Name = "TUIOClient (Reactive)", IsManaged = true, IsAutoGenerated = true)]
        public TUIOClient_Reactive_Deaj3Gqr1fpQX3O8DFWBHu ReactiveClient;
        /// <summary>
        /// Edge node fed with Enabled on each Update. Its DownOut goes to all three holds.
        /// </summary>
        [Element(TracingId = 407892u, DocumentId = "AZ908mWZ2z6L9D48TsQ9JW", PersistentId = "KXRclkIbXQJNEzCbJ8qnmn", Name = "TogEdge", IsManaged = true, IsAutoGenerated = true)]
        public TogEdge_GJoUlOOEtqiM4g67HVecyr EdgeGate;
        /// <summary>
        /// ForEach that maps each incoming mixed list to a blob-only spread and emits it to
        /// BlobHold.
        /// </summary>
        [Element(TracingId = 407874u, DocumentId = "AZ908mWZ2z6L9D48TsQ9JW", PersistentId = "Qf4lEWnYzG8ICofpaIoUXJ", Name = "ForEach", IsManaged = true, IsAutoGenerated = true)]
        public ForEach<object, VL.Lib.Collections.Spread<ITuio_I>, VL.Lib.Collections.Spread<TUIOBlob_R>> BlobForEach;
        /// <summary>
        /// Keeps the newest blob spread, so the Blobs output keeps a value between messages. It
        /// starts as a default spread.
        /// </summary>
        [Element(TracingId = 407869u, DocumentId = "AZ908mWZ2z6L9D48TsQ9JW", PersistentId = "IEoXZc4zoXPRGGuJZP8DHf", Name = "HoldLatest", IsManaged = true, IsAutoGenerated = true)]
        public HoldLatest<VL.Lib.Collections.Spread<TUIOBlob_R>> BlobHold;
        /// <summary>
        /// ForEach that maps each incoming mixed list to a cursor-only spread for CursorHold.
        /// </summary>
        [Element(TracingId = 407830u, DocumentId = "AZ908mWZ2z6L9D48TsQ9JW", PersistentId = "MXuQGDonWRaKaCaycvH9kY", Name = "ForEach", IsManaged = true, IsAutoGenerated = true)]
        public ForEach<object, VL.Lib.Collections.Spread<ITuio_I>, VL.Lib.Collections.Spread<TUIOCursor_R>> CursorForEach;
        /// <summary>
        /// Keeps the newest cursor spread behind the Cursors output.
        /// </summary>
        [Element(TracingId = 407822u, DocumentId = "AZ908mWZ2z6L9D48TsQ9JW", PersistentId = "UeKss83zlLuNf1EyKfMTkk", Name = "HoldLatest", IsManaged = true, IsAutoGenerated = true)]
        public HoldLatest<VL.Lib.Collections.Spread<TUIOCursor_R>> CursorHold;
        /// <summary>
        /// ForEach that maps each incoming mixed list to an object-only spread for ObjectHold.
        /// </summary>
        [Element(TracingId = 407852u, DocumentId = "AZ908mWZ2z6L9D48TsQ9JW", PersistentId = "OzO1znNPM2qSMtnG7NeW0f", Name = "ForEach", IsManaged = true, IsAutoGenerated = true)]
        public ForEach<object, VL.Lib.Collections.Spread<ITuio_I>, VL.Lib.Collections.Spread<TUIOObject_R>> ObjectForEach;
        /// <summary>
        /// Keeps the newest object spread behind the Objects output.
        /// </summary>
        [Element(TracingId = 407847u, DocumentId = "AZ908mWZ2z6L9D48TsQ9JW", PersistentId = "EnRlOWxRvh3Zq24sWTcAvb", Name = "HoldLatest", IsManaged = true, IsAutoGenerated = true)]
        public HoldLatest<VL.Lib.Collections.Spread<TUIOObject_R>> ObjectHold;
        
        /// <summary>Initializes a new instance of the <see cref="TUIOClient_HGskmkde8vULQ4qYBvXcO5" /> class.</summary>
        public TUIOClient_HGskmkde8vULQ4qYBvXcO5()
        {
        }
        
        /// <summary>Initializes a new instance of the <see cref="TUIOClient_HGskmkde8vULQ4qYBvXcO5" /> class.</summary>
        public TUIOClient_HGskmkde8vULQ4qYBvXcO5(NodeContext context, uint identity) : base(context, identity)
        {
        }
        
        /// <summary>Creates a new instance of <see cref="TUIOClient_HGskmkde8vULQ4qYBvXcO5" />.</summary>
        public TUIOClient_HGskmkde8vULQ4qYBvXcO5(TUIOClient_HGskmkde8vULQ4qYBvXcO5 other) : base(other)
        {
            // Copies all eight child fields from other. __WITH__ uses this in an immutable context
            // to start a new instance, then overwrites every field with the incoming values.
            ReactiveClient = other.ReactiveClient;
            EdgeGate = other.EdgeGate;
            BlobForEach = other.BlobForEach;
            BlobHold = other.BlobHold;
            CursorForEach = other.CursorForEach;
            CursorHold = other.CursorHold;
            ObjectForEach = other.ObjectForEach;
            ObjectHold = other.ObjectHold;
        }
        
        /// <summary>Creates a new instance of <see cref="TUIOClient_HGskmkde8vULQ4qYBvXcO5" />.</summary>
        protected override IVLObject __With__(IReadOnlyDictionary<String, Object> values)
        {
            // Rebuilds the node from a name-to-value map. Each field is looked up under "__p_"
            // followed by its PersistentId, and a missing key keeps the current field value
            // through GetValueOrExisting. For example, a map holding only the edge node key
            // changes EdgeGate and leaves the other seven fields as they are. The result goes
            // through __WITH__, so the same copy-or-mutate rule applies.
            return __WITH__(
                CompilationHelper.GetValueOrExisting(values, "__p_C4h7gdCm6ijUlWaQ5nwZ7G", ref ReactiveClient),
                CompilationHelper.GetValueOrExisting(values, "__p_KXRclkIbXQJNEzCbJ8qnmn", ref EdgeGate),
                CompilationHelper.GetValueOrExisting(values, "__p_Qf4lEWnYzG8ICofpaIoUXJ", ref BlobForEach),
                CompilationHelper.GetValueOrExisting(values, "__p_IEoXZc4zoXPRGGuJZP8DHf", ref BlobHold),
                CompilationHelper.GetValueOrExisting(values, "__p_MXuQGDonWRaKaCaycvH9kY", ref CursorForEach),
                CompilationHelper.GetValueOrExisting(values, "__p_UeKss83zlLuNf1EyKfMTkk", ref CursorHold),
                CompilationHelper.GetValueOrExisting(values, "__p_OzO1znNPM2qSMtnG7NeW0f", ref ObjectForEach),
                CompilationHelper.GetValueOrExisting(values, "__p_EnRlOWxRvh3Zq24sWTcAvb", ref ObjectHold));
        }
        
        /// <summary>Creates a new instance of <see cref="TUIOClient_HGskmkde8vULQ4qYBvXcO5" />.</summary>
        internal TUIOClient_HGskmkde8vULQ4qYBvXcO5 __WITH__
        (
           TUIOClient_Reactive_Deaj3Gqr1fpQX3O8DFWBHu ReactiveClient,
           TogEdge_GJoUlOOEtqiM4g67HVecyr EdgeGate,
           ForEach<object, VL.Lib.Collections.Spread<ITuio_I>, VL.Lib.Collections.Spread<TUIOBlob_R>> BlobForEach,
           HoldLatest<VL.Lib.Collections.Spread<TUIOBlob_R>> BlobHold,
           ForEach<object, VL.Lib.Collections.Spread<ITuio_I>, VL.Lib.Collections.Spread<TUIOCursor_R>> CursorForEach,
           HoldLatest<VL.Lib.Collections.Spread<TUIOCursor_R>> CursorHold,
           ForEach<object, VL.Lib.Collections.Spread<ITuio_I>, VL.Lib.Collections.Spread<TUIOObject_R>> ObjectForEach,
           HoldLatest<VL.Lib.Collections.Spread<TUIOObject_R>> ObjectHold
        )
        {
            // Returns an instance holding the given children, starting from this one.
            var __out__ = this;
            // In an immutable context this object must not change. Each argument is compared with
            // its field through the default equality comparer, and a copy is made only if at least
            // one differs. If Update passes back the very same eight children, changed is false
            // and this is returned without allocating.
            if (__GetContext__().IsImmutable)
            {
                 // The comparisons short-circuit, so evaluation stops at the first field that
                 // differs.
                 var changed =
                   !global::System.Collections.Generic.EqualityComparer<TUIOClient_Reactive_Deaj3Gqr1fpQX3O8DFWBHu>.Default.Equals(ReactiveClient, this.ReactiveClient)
                || !global::System.Collections.Generic.EqualityComparer<TogEdge_GJoUlOOEtqiM4g67HVecyr>.Default.Equals(EdgeGate, this.EdgeGate)
                || !global::System.Collections.Generic.EqualityComparer<ForEach<object, VL.Lib.Collections.Spread<ITuio_I>, VL.Lib.Collections.Spread<TUIOBlob_R>>>.Default.Equals(BlobForEach, this.BlobForEach)
                || !global::System.Collections.Generic.EqualityComparer<HoldLatest<VL.Lib.Collections.Spread<TUIOBlob_R>>>.Default.Equals(BlobHold, this.BlobHold)
                || !global::System.Collections.Generic.EqualityComparer<ForEach<object, VL.Lib.Collections.Spread<ITuio_I>, VL.Lib.Collections.Spread<TUIOCursor_R>>>.Default.Equals(CursorForEach, this.CursorForEach)
                || !global::System.Collections.Generic.EqualityComparer<HoldLatest<VL.Lib.Collections.Spread<TUIOCursor_R>>>.Default.Equals(CursorHold, this.CursorHold)
                || !global::System.Collections.Generic.EqualityComparer<ForEach<object, VL.Lib.Collections.Spread<ITuio_I>, VL.Lib.Collections.Spread<TUIOObject_R>>>.Default.Equals(ObjectForEach, this.ObjectForEach)
                || !global::System.Collections.Generic.EqualityComparer<HoldLatest<VL.Lib.Collections.Spread<TUIOObject_R>>>.Default.Equals(ObjectHold, this.ObjectHold)
                   ;
                 if (!changed)
                     return __out__;
                 // The copy gets all eight new values, while this instance keeps its old children.
                 __out__ = new TUIOClient_HGskmkde8vULQ4qYBvXcO5(this);
                 __out__.ReactiveClient = ReactiveClient;
                 __out__.EdgeGate = EdgeGate;
                 __out__.BlobForEach = BlobForEach;
                 __out__.BlobHold = BlobHold;
                 __out__.CursorForEach = CursorForEach;
                 __out__.CursorHold = CursorHold;
                 __out__.ObjectForEach = ObjectForEach;
                 __out__.ObjectHold = ObjectHold;
                return __out__;
            }
            // Mutable context: the fields are overwritten in place and this same instance is
            // returned, so every existing reference to it sees the new children.
            __out__.ReactiveClient = ReactiveClient;
            __out__.EdgeGate = EdgeGate;
            __out__.BlobForEach = BlobForEach;
            __out__.BlobHold = BlobHold;
            __out__.CursorForEach = CursorForEach;
            __out__.CursorHold = CursorHold;
            __out__.ObjectForEach = ObjectForEach;
            __out__.ObjectHold = ObjectHold;
            return __out__;
        }
        
        /// <summary>
        /// Per-item state for the blob ForEach. It holds no data: its constructors and Dispose do
        /// nothing, and the map lambda hands it back after restoring it, so only the state slot of
        /// the ForEach is filled.
        /// </summary>
        [Serializable()]
        private sealed class BlobState : IDisposable
        {
            public BlobState()
            {
            }
            /// <summary>
            /// Copy constructor with nothing to copy, since the class has no fields.
            /// </summary>
            public BlobState(TUIOClient_HGskmkde8vULQ4qYBvXcO5.BlobState other)
            {
            }
            void IDisposable.Dispose()
            {
            }
        }
        
        /// <summary>
        /// Per-item state for the cursor ForEach. It holds no data, and its constructors and
        /// Dispose do nothing.
        /// </summary>
        [Serializable()]
        private sealed class CursorState : IDisposable
        {
            public CursorState()
            {
            }
            public CursorState(TUIOClient_HGskmkde8vULQ4qYBvXcO5.CursorState other)
            {
            }
            void IDisposable.Dispose()
            {
            }
        }
        
        /// <summary>
        /// Per-item state for the object ForEach. It has the same empty shape as BlobState and
        /// CursorState.
        /// </summary>
        [Serializable()]
        private sealed class ObjectState : IDisposable
        {
            public ObjectState()
            {
            }
            public ObjectState(TUIOClient_HGskmkde8vULQ4qYBvXcO5.ObjectState other)
            {
            }
            void IDisposable.Dispose()
            {
            }
        }
    }
}
