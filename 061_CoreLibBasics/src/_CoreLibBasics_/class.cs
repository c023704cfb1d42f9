/*
 * Wraps frame clock settings, cached resource handles and channel senders as stateful process
 * objects, plus static factories for the library types they use. Each process class is built by
 * Create or CreateDefault, then called repeatedly through Update or setter/getter methods that
 * return the instance. Every instance routes field changes through __With__: a context flagged
 * immutable yields a new instance when a field reference changes, while a mutable one is updated
 * in place. Struct witnesses supply per-type defaults and arithmetic to generic helpers, so no
 * interface dispatch is needed at run time.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using VL.Core;
using VL.Core.CompilerServices;
using VL.Lib.Basics.Resources;
using VL.Lib.Animation;

namespace _CoreLibBasics_
{
    namespace System.Application
    {
        /// <summary>
        /// Reads and writes the pacing settings of one FrameClock, translating between frames per
        /// second and a per-frame time difference, and between milliseconds and the clock's stored
        /// wait accuracy.
        /// </summary>
        [Serializable]
        [Element(TracingId = 84246u, PersistentId = "FTrgnFXaV2fQak1QZOwgTd")]
        public class MainLoop_FTrgnFXaV2fQak1QZOwgTd : VLObject
        {
            /// <summary>
            /// Shared scale factor of 1000, used to divide in SetWaitAccuracy and to multiply in
            /// GetWaitAccuracy.
            /// </summary>
            [Element(TracingId = 84271u, PersistentId = "MushmPYX3WpMFyTsc95IJk")]
            public static double __slot_MushmPYX3WpMFyTsc95IJk = 1000.0;

            /// <summary>
            /// Lower bound applied in SetFPS, so the time difference written to the clock is at
            /// most 1 / 0.5 = 2.
            /// </summary>
            [Element(TracingId = 84282u, PersistentId = "BV9apuh4pojNVMOAv61gEj")]
            public static double __slot_BV9apuh4pojNVMOAv61gEj = 0.5;

            [Element(TracingId = 84251u, PersistentId = "IsnNk3LSSygQcOgtEyWDIz", Name = "Frame Clock")]
            public VL.Lib.Animation.FrameClock Frame_Clock;

            /// <summary>
            /// Reports the reciprocal of the clock's desired time difference, so a difference of
            /// 0.02 yields 50 on Max_FPS_Out.
            /// </summary>
            public MainLoop_FTrgnFXaV2fQak1QZOwgTd Update(out double Max_FPS_Out)
            {
                var c = Frame_Clock;
                var desiredTimeDifference = c.DesiredTimeDifference;

                var _lhs = desiredTimeDifference;

                var _result = Math.Generic._Operations_.OneOver<__WITNESS__, double>((double)_lhs);

                Max_FPS_Out = _result;
                return this;
            }

            /// <summary>
            /// Supplies the constant one, division and greater-than for double so that the generic
            /// OneOver and Max helpers can be instantiated for double.
            /// </summary>
            struct __WITNESS__
                : Math.Adaptive.IAdaptiveOne<double>,
                Math.Adaptive.IAdaptiveOperatorDivide<double>,
                Math.Adaptive.IAdaptiveOperatorGreater<double>
            {
                public void One(out double @One_Out)
                {
                    var result = VL.Lib.Primitive.Float64Extensions.One;
                    @One_Out = result;
                }

                public double OperatorDivide(double Input_In, double Input_2_In)
                {
                    var result = Input_In / Input_2_In;
                    return result;
                }

                public bool OperatorGreater(double Input_In, double Input_2_In)
                {
                    var result = Input_In > Input_2_In;
                    return result;
                }
            }

            /// <summary>
            /// Writes the reciprocal of the requested rate, after raising it to at least 0.5, into
            /// the clock's desired time difference. For example, 60 gives 1/60 ≈ 0.0167, which
            /// Update turns back into 60.
            /// </summary>
            public MainLoop_FTrgnFXaV2fQak1QZOwgTd SetFPS(float Max_FPS_In)
            {
                var c = Max_FPS_In;
                double maxFps = (double)c;

                var minFps = __slot_BV9apuh4pojNVMOAv61gEj;

                var _lhs = maxFps;
                var _rhs = minFps;

                // Max against 0.5 keeps zero and negative requests from reaching the division: an
                // input of 0 or -10 becomes 0.5, giving a time difference of 2.
                var _result = Math.Ranges.Generic.Advanced._Operations_.Max<__WITNESS__, double>((double)_lhs, _rhs);

                var d = Math.Generic._Operations_.OneOver<__WITNESS__, double>((double)_result);

                var @as = Frame_Clock;

                @as.DesiredTimeDifference = d;
                return this;
            }

            public MainLoop_FTrgnFXaV2fQak1QZOwgTd SetWaitAccuracy(double Wait_Accuracy_In)
            {
                var c = Frame_Clock;
                // The value is given in milliseconds and stored in seconds, mirroring GetWaitAccuracy.
                c.WaitAccuracy = Wait_Accuracy_In / __slot_MushmPYX3WpMFyTsc95IJk;
                return this;
            }

            /// <summary>
            /// Inverse of SetWaitAccuracy: a stored 0.002 is returned as 2, so a set followed by a
            /// get round-trips the millisecond value.
            /// </summary>
            public MainLoop_FTrgnFXaV2fQak1QZOwgTd GetWaitAccuracy(out double Wait_Accuracy_Out)
            {

                var w = __slot_MushmPYX3WpMFyTsc95IJk;
                var s = Frame_Clock;
                var waitAccuracy = s.WaitAccuracy;

                var _lhs = waitAccuracy;
                var _rhs = w;

                var _result = _lhs * _rhs;

                Wait_Accuracy_Out = _result;
                return this;
            }

            #region constructor

            public MainLoop_FTrgnFXaV2fQak1QZOwgTd(
                NodeContext context,
                uint identity,
                VL.Lib.Animation.FrameClock Frame_Clock)
            : base(context, identity)
            {
                this.Frame_Clock = Frame_Clock;
            }
            /// <summary>
            /// Under an immutable context the object acts as a value: passing the same clock
            /// reference returns this unchanged, and a different one yields a copy with the same
            /// identity. Otherwise the field is overwritten in place.
            /// </summary>
            public MainLoop_FTrgnFXaV2fQak1QZOwgTd __With__(
                    VL.Lib.Animation.FrameClock Frame_Clock)
            {
                if (Context.IsImmutable)
                {
                    return (object)Frame_Clock == (object)this.Frame_Clock ? this : new MainLoop_FTrgnFXaV2fQak1QZOwgTd(Context, Identity
                        , Frame_Clock
                        );
                }

                this.Frame_Clock = Frame_Clock;
                return this;
            }
            /// <summary>
            /// Accepts any IFrameClock, but the field requires the concrete FrameClock, so the
            /// input goes through CastAs before the instance is built with a new identity.
            /// </summary>
            public static MainLoop_FTrgnFXaV2fQak1QZOwgTd Create(NodeContext Node_Context, Animation.IFrameClock Input_In)
            {
                // Throws InsufficientExecutionStackException when too little stack remains, rather
                // than overflowing during deep node creation.
                RuntimeHelpers.EnsureSufficientExecutionStack();




                var c = Animation.FrameClock.Advanced._Operations_.CreateDefault();

                VL.Lib.Animation.FrameClock output_Out;
                bool valid_Out;
                // The freshly created default clock c is handed to CastAs alongside the input as
                // its default-value argument.
                VL.Lib.Primitive.Object.ObjectHelpers.CastAs<VL.Lib.Animation.FrameClock>((object)Input_In, c, out output_Out, out valid_Out);
                return new MainLoop_FTrgnFXaV2fQak1QZOwgTd(Node_Context, VLObject.NewIdentity()
                    , output_Out);
            }

            [CreateNew]
            public static MainLoop_FTrgnFXaV2fQak1QZOwgTd __Create__(NodeContext Node_Context_In)
            {
                RuntimeHelpers.EnsureSufficientExecutionStack();




                // Every call passes the same static clock held in __Input3 to Create, rather than
                // a new clock per instance.
                var @_Input3 = __Input3;

                var result = Create(Node_Context_In, @_Input3);
                return result;
            }

            /// <summary>
            /// Created once when the type is initialized and then reused by all __Create__ calls.
            /// </summary>
            static VL.Lib.Animation.IFrameClock __Input3 = Animation.IFrameClock.Advanced._Operations_.CreateDefault();


            /// <summary>
            /// Unlike __Create__, this gives each default instance its own new FrameClock and uses
            /// the default node context.
            /// </summary>
            [CreateDefault()]
            public static MainLoop_FTrgnFXaV2fQak1QZOwgTd CreateDefault()
            {
                return new MainLoop_FTrgnFXaV2fQak1QZOwgTd(NodeContext.Default, VLObject.NewIdentity()
                    , Animation.FrameClock.Advanced._Operations_.CreateDefault()
                    );
            }
            #endregion constructor
        }
    }

    namespace System.Resources.Advanced
    {
        /// <summary>
        /// Obtains a resource handle from a provider input and keeps it in a cache region that is
        /// refreshed only when the provider changes, exposing the resource through GetResource.
        /// </summary>
        [Serializable]
        [Element(TracingId = 82674u, PersistentId = "MCPOIRh2AQkOT4VzsU5rcr")]
        public class Using_Process_MCPOIRh2AQkOT4VzsU5rcr<T2, T1> : VLObject, IDisposable
        where T2 : IResourceProvider<T1>
        {
            /// <summary>
            /// Dirty flag passed to the cache on every Update. Because it is true, outputs are
            /// disposed before a new handle is fetched.
            /// </summary>
            [Element(TracingId = 82691u, PersistentId = "So7zdJZNg5qON5GBHy5NKQ")]
            public static bool __slot_So7zdJZNg5qON5GBHy5NKQ = true;

            /// <summary>
            /// The provider is wrapped in a one-item tuple so the cache manager can compare it with
            /// the previous input. Only a change leads to a new GetHandle call.
            /// </summary>
            public Using_Process_MCPOIRh2AQkOT4VzsU5rcr<T2, T1>
            Update(T2 Input_In)
            {
                var dirty = __slot_So7zdJZNg5qON5GBHy5NKQ;

                var invalid = false;

                var _state = __cache_OUBzuDBATqfPlI6XWF7xK5;

                var _inputs = ValueTuple.Create(Input_In);

                // invalid is always false here, so whether a new handle is fetched rests entirely
                // on InputsChanged.
                if (invalid || _state.InputsChanged(_inputs))
                {
                    // The previous handle is disposed before a replacement is requested, so at
                    // most one handle from this node is held at a time.
                    if (dirty) { _state.DisposeOutputs(); }

                    var state = _state.State;
                    // The cache state is of type object, and a placeholder object is supplied when
                    // none exists yet.
                    if (state is null) { state = new object(); }

                    // Input_In is statically T2, so the constraint T2 : IResourceProvider<T1>
                    // makes this cast always valid at compile time.
                    var handle = ((IResourceProvider<T1>)Input_In).GetHandle();

                    var _newOutputs = ValueTuple.Create(handle);

                    _state = _state.Update(_inputs, dirty, state, _newOutputs);
                }
                else { _state.Update(_inputs, dirty); }

                // The manager returned by Update may be a different reference, so it is stored
                // back through __With__.
                return __With__(_state);
            }

            /// <summary>
            /// Cache manager keyed by the provider tuple, holding an object state and a one-item
            /// tuple with the current handle. It is disposed along with this instance.
            /// </summary>
            [Element(TracingId = 82678u, IsManaged = true, IsAutoGenerated = true)]
            public VL.Lib.Primitive.CacheRegion.Manager<
                global::System.ValueTuple<T2>,
                object,
                global::System.ValueTuple<VL.Lib.Basics.Resources.IResourceHandle<T1>>> __cache_OUBzuDBATqfPlI6XWF7xK5;

            /// <summary>
            /// Reads the resource from whatever handle the cache currently holds, so it reflects
            /// the provider seen by the most recent Update that rebuilt the handle.
            /// </summary>
            public Using_Process_MCPOIRh2AQkOT4VzsU5rcr<T2, T1>
            GetResource(out T1 Resource_Out)
            {
                var outputs = __cache_OUBzuDBATqfPlI6XWF7xK5.Outputs;
                var handle = outputs.Item1;

                var resource = handle.Resource;

                Resource_Out = resource;
                return this;
            }

            #region constructor

            public Using_Process_MCPOIRh2AQkOT4VzsU5rcr(
                NodeContext context,
                uint identity,
                VL.Lib.Primitive.CacheRegion.Manager<
                    global::System.ValueTuple<T2>,
                    object,
                    global::System.ValueTuple<VL.Lib.Basics.Resources.IResourceHandle<T1>>> __cache_OUBzuDBATqfPlI6XWF7xK5)
            : base(context, identity)
            {
                this.__cache_OUBzuDBATqfPlI6XWF7xK5 = __cache_OUBzuDBATqfPlI6XWF7xK5;
            }
            public Using_Process_MCPOIRh2AQkOT4VzsU5rcr<T2, T1> __With__(
                            VL.Lib.Primitive.CacheRegion.Manager<
                                global::System.ValueTuple<T2>,
                                object,
                                global::System.ValueTuple<VL.Lib.Basics.Resources.IResourceHandle<T1>>> __cache_OUBzuDBATqfPlI6XWF7xK5)
            {
                if (Context.IsImmutable)
                {
                    return (object)__cache_OUBzuDBATqfPlI6XWF7xK5 == (object)this.__cache_OUBzuDBATqfPlI6XWF7xK5 ? this : new Using_Process_MCPOIRh2AQkOT4VzsU5rcr<T2, T1>(Context, Identity
                        , __cache_OUBzuDBATqfPlI6XWF7xK5
                        );
                }

                this.__cache_OUBzuDBATqfPlI6XWF7xK5 = __cache_OUBzuDBATqfPlI6XWF7xK5;
                return this;
            }
            /// <summary>
            /// The witness builds the initial cache manager, which keeps this generic class free of
            /// knowledge about how a default manager is made.
            /// </summary>
            [CreateNew]
            public static Using_Process_MCPOIRh2AQkOT4VzsU5rcr<T2, T1> Create< TWitness >(NodeContext Node_Context)
            where TWitness : struct, Primitive.Advanced.Adaptive.IAdaptiveCreateDefault<VL.Lib.Primitive.CacheRegion.Manager<
                                global::System.ValueTuple<T2>,
                                object,
                                global::System.ValueTuple<VL.Lib.Basics.Resources.IResourceHandle<T1>>>>
            {
                RuntimeHelpers.EnsureSufficientExecutionStack();




                TWitness __witness__ = default;
                VL.Lib.Primitive.CacheRegion.Manager<
                    global::System.ValueTuple<T2>,
                    object,
                    global::System.ValueTuple<VL.Lib.Basics.Resources.IResourceHandle<T1>>> cache;
                __witness__.CreateDefault(out cache);






                return new Using_Process_MCPOIRh2AQkOT4VzsU5rcr<T2, T1>(Node_Context, VLObject.NewIdentity()
                    , cache
                    );
            }


            /// <summary>
            /// Same as Create, but uses the default node context and is marked as the type's
            /// default value.
            /// </summary>
            [CreateDefault()]
            public static Using_Process_MCPOIRh2AQkOT4VzsU5rcr<T2, T1> CreateDefault< TWitness >()
            where TWitness : struct, Primitive.Advanced.Adaptive.IAdaptiveCreateDefault<VL.Lib.Primitive.CacheRegion.Manager<
                                global::System.ValueTuple<T2>,
                                object,
                                global::System.ValueTuple<VL.Lib.Basics.Resources.IResourceHandle<T1>>>>
            {
                TWitness __witness__ = default;
                VL.Lib.Primitive.CacheRegion.Manager<
                    global::System.ValueTuple<T2>,
                    object,
                    global::System.ValueTuple<VL.Lib.Basics.Resources.IResourceHandle<T1>>> cache;
                __witness__.CreateDefault(out cache);
                return new Using_Process_MCPOIRh2AQkOT4VzsU5rcr<T2, T1>(NodeContext.Default, VLObject.NewIdentity()
                    , cache
                    );
            }
            /// <summary>
            /// Disposing the instance disposes the cache manager, which owns the current handle.
            /// </summary>
            void IDisposable.Dispose() { CompilationHelper.SafeDispose(__cache_OUBzuDBATqfPlI6XWF7xK5); }
            #endregion constructor
        }
    }

    namespace Primitive
    {
        /// <summary>
        /// Sends a value on a channel each update through a Sender held in a managed process state,
        /// and reports whether that sender is active.
        /// </summary>
        [Serializable]
        [Element(TracingId = 80268u, PersistentId = "DbIZQr8DVl4NNDZ5CsrBdw")]
        public class S_DbIZQr8DVl4NNDZ5CsrBdw : VLObject, IDisposable
        {
            /// <summary>
            /// A Changed node watches Channel_In, and its flag goes to the managed process together
            /// with the create and update delegates. Since createState is the only place a Sender
            /// is bound to a channel, a new channel takes effect only when the managed process
            /// calls createState.
            /// </summary>
            public S_DbIZQr8DVl4NNDZ5CsrBdw
            Update(object Channel_In, object Value_In, out bool Active_Out)
            {
                var context = __slot_Px0Y5acS0FXPETvaeakLnH;
                var _state = __slot_80274;
                // Builds the per-process state: a Sender on the current channel, created with the
                // node context stored at construction and a default object as the initial value.
                Func<S_DbIZQr8DVl4NNDZ5CsrBdw.Anonymous_1> createState = (() =>
                {
                    var defaultValue = _CoreLibBasics_.Primitive.Object.Advanced._Operations_.CreateDefault();
                    var sender = new VL.Lib.Experimental.Sender<object, object>(context, Channel_In, defaultValue);
                    return new Anonymous_1(Context, VLObject.NewIdentity()
                        , sender
                        );
                });
                // Runs on each update of an existing state. The value is written unconditionally
                // because send is always true, and the sender's Active flag becomes the node's
                // output.
                Func<S_DbIZQr8DVl4NNDZ5CsrBdw.Anonymous_1, global::System.Tuple<S_DbIZQr8DVl4NNDZ5CsrBdw.Anonymous_1, bool>> updateState = ((state_5) =>
                {
                    var sender = state_5.__slot_QqHlmmbtXaSOenSnscjJ3h;




                    var send = true;

                    var updatedSender = sender;
                    if (send)
                    {
                        sender.Value = Value_In;
                        updatedSender = sender;
                    }
                    var active = updatedSender.Active;


                    // The state is returned through __With__ so a replaced sender reference is
                    // kept; the tuple pairs that state with the Active result.
                    return global::System.Tuple.Create(state_5.__With__(updatedSender), active);
                });
                var _state1 = __slot_DYoWiZ5EUZeNGNVp3Y54k6;
                // changedState may be a new Changed instance and is stored back in the return
                // statement. Only the changed flag is used from the outputs.
                var changedState = _state1.Update(Channel_In, out var _Changed, out _);



                var enabled = true;

                // enabled is constant true, so the managed process runs on every Update.
                var _Active2 = _state.Update(createState, updateState, enabled, _Changed);


                Active_Out = _Active2;
                // Writes back the managed process, the updated Changed node and the unchanged
                // stored context.
                return __With__(_state, changedState, __slot_Px0Y5acS0FXPETvaeakLnH);
            }

            /// <summary>
            /// Owns the Anonymous_1 state containing the Sender. Its TracingId 80274 matches the
            /// sub-context id used in Create.
            /// </summary>
            [Element(TracingId = 80274u, IsManaged = true, IsAutoGenerated = true)]
            public VL.Lib.ManageProcess<S_DbIZQr8DVl4NNDZ5CsrBdw.Anonymous_1, bool> __slot_80274;

            /// <summary>
            /// Change detector on the channel input, created under sub-context 80289 to match its
            /// TracingId.
            /// </summary>
            [Element(TracingId = 80289u, PersistentId = "DYoWiZ5EUZeNGNVp3Y54k6", IsManaged = true, IsAutoGenerated = true)]
            public _CoreLibBasics_.Control.Changed_A8JGbead2bxNdnPybiEqVS<object> __slot_DYoWiZ5EUZeNGNVp3Y54k6;

            /// <summary>
            /// State object held by the managed process, wrapping the single Sender and disposing
            /// it with itself.
            /// </summary>
            [Serializable]
            [Element(TracingId = 80274u)]
            public class Anonymous_1 : VLObject, IDisposable
            {
                [Element(TracingId = 80283u, PersistentId = "QqHlmmbtXaSOenSnscjJ3h", IsManaged = true, IsAutoGenerated = true)]
                public VL.Lib.Experimental.Sender<object, object> __slot_QqHlmmbtXaSOenSnscjJ3h;
                /// <summary>
                /// The base receives a context forced to mutable, so __With__ on this class takes
                /// the in-place branch and keeps the same instance.
                /// </summary>
                public Anonymous_1(NodeContext context, uint identity, VL.Lib.Experimental.Sender<object, object> __slot_QqHlmmbtXaSOenSnscjJ3h) : base(context.WithIsImmutable(false), identity)
                {
                    this.__slot_QqHlmmbtXaSOenSnscjJ3h = __slot_QqHlmmbtXaSOenSnscjJ3h;
                }
                public S_DbIZQr8DVl4NNDZ5CsrBdw.Anonymous_1 __With__(VL.Lib.Experimental.Sender<object, object> __slot_QqHlmmbtXaSOenSnscjJ3h)
                {
                    if (Context.IsImmutable)
                    {
                        return (object)__slot_QqHlmmbtXaSOenSnscjJ3h == (object)this.__slot_QqHlmmbtXaSOenSnscjJ3h ? this : new Anonymous_1(Context, Identity
                            , __slot_QqHlmmbtXaSOenSnscjJ3h
                            );
                    }

                    this.__slot_QqHlmmbtXaSOenSnscjJ3h = __slot_QqHlmmbtXaSOenSnscjJ3h;
                    return this;
                }
                void IDisposable.Dispose()
                {
                    CompilationHelper.SafeDispose((IDisposable)__slot_QqHlmmbtXaSOenSnscjJ3h);
                }
            }

            /// <summary>
            /// Node context captured at creation and used as the Sender's context, so senders built
            /// later share the owner's context.
            /// </summary>
            [Element(TracingId = 80272u, PersistentId = "Px0Y5acS0FXPETvaeakLnH")]
            public VL.Core.NodeContext __slot_Px0Y5acS0FXPETvaeakLnH;

            #region constructor

            public S_DbIZQr8DVl4NNDZ5CsrBdw(
                NodeContext context,
                uint identity,
                VL.Lib.ManageProcess<S_DbIZQr8DVl4NNDZ5CsrBdw.Anonymous_1, bool> __slot_80274,
                _CoreLibBasics_.Control.Changed_A8JGbead2bxNdnPybiEqVS<object> __slot_DYoWiZ5EUZeNGNVp3Y54k6,
                VL.Core.NodeContext __slot_Px0Y5acS0FXPETvaeakLnH)
            : base(context, identity)
            {
                this.__slot_80274 = __slot_80274;
                this.__slot_DYoWiZ5EUZeNGNVp3Y54k6 = __slot_DYoWiZ5EUZeNGNVp3Y54k6;
                this.__slot_Px0Y5acS0FXPETvaeakLnH = __slot_Px0Y5acS0FXPETvaeakLnH;
            }
            /// <summary>
            /// Under an immutable context, a new instance is made only if any of the three field
            /// references differs. Otherwise this is returned, or the fields are overwritten when
            /// the context is mutable.
            /// </summary>
            public S_DbIZQr8DVl4NNDZ5CsrBdw __With__(
                            VL.Lib.ManageProcess<S_DbIZQr8DVl4NNDZ5CsrBdw.Anonymous_1, bool> __slot_80274,
                            _CoreLibBasics_.Control.Changed_A8JGbead2bxNdnPybiEqVS<object> __slot_DYoWiZ5EUZeNGNVp3Y54k6,
                            VL.Core.NodeContext __slot_Px0Y5acS0FXPETvaeakLnH)
            {
                if (Context.IsImmutable)
                {
                    return ((object)__slot_80274 == (object)this.__slot_80274 && (object)__slot_DYoWiZ5EUZeNGNVp3Y54k6 == (object)this.__slot_DYoWiZ5EUZeNGNVp3Y54k6 && (object)__slot_Px0Y5acS0FXPETvaeakLnH == (object)this.__slot_Px0Y5acS0FXPETvaeakLnH) ? this : new S_DbIZQr8DVl4NNDZ5CsrBdw(Context, Identity
                        , __slot_80274
                        , __slot_DYoWiZ5EUZeNGNVp3Y54k6
                        , __slot_Px0Y5acS0FXPETvaeakLnH
                        );
                }

                this.__slot_80274 = __slot_80274;
                this.__slot_DYoWiZ5EUZeNGNVp3Y54k6 = __slot_DYoWiZ5EUZeNGNVp3Y54k6;
                this.__slot_Px0Y5acS0FXPETvaeakLnH = __slot_Px0Y5acS0FXPETvaeakLnH;
                return this;
            }
            /// <summary>
            /// Builds the two managed children under sub-contexts whose ids match their field
            /// TracingIds, and keeps the given context for later Sender creation.
            /// </summary>
            [CreateNew]
            public static S_DbIZQr8DVl4NNDZ5CsrBdw Create(NodeContext Node_Context_In)
            {
                RuntimeHelpers.EnsureSufficientExecutionStack();

                var __ID__DYoWiZ5EUZeNGNVp3Y54k6 = Node_Context_In.CreateSubContext(80289U);

                // Passes true to the Changed node's changed-on-create parameter.
                var changedOnCreate = true;
                var changed = _CoreLibBasics_.Control.Changed_A8JGbead2bxNdnPybiEqVS<object>.Create<S_DbIZQr8DVl4NNDZ5CsrBdw.__WITNESS__>(__ID__DYoWiZ5EUZeNGNVp3Y54k6, changedOnCreate);






                var __ID__80274 = Node_Context_In.CreateSubContext(80274U);
                var _state = _CoreLibBasics_.Primitive.ManageProcess._Operations_.Create<S_DbIZQr8DVl4NNDZ5CsrBdw.Anonymous_1, bool>(__ID__80274);




                return new S_DbIZQr8DVl4NNDZ5CsrBdw(Node_Context_In, VLObject.NewIdentity()
                    , _state
                    , changed
                    , Node_Context_In
                    );
            }

            /// <summary>
            /// Gives the Changed node its default object value and the default
            /// EqualityComparer&lt;object&gt; used to compare channels.
            /// </summary>
            struct __WITNESS__
                : Primitive.Advanced.Adaptive.IAdaptiveCreateDefault<object>,
                Primitive.Advanced.Adaptive.IAdaptiveCreateDefault<global::System.Collections.Generic.EqualityComparer<object>>
            {
                public void CreateDefault(out object Output_Out)
                {
                    var result = _CoreLibBasics_.Primitive.Object.Advanced._Operations_.CreateDefault();
                    Output_Out = result;
                }

                public void CreateDefault(out global::System.Collections.Generic.EqualityComparer<object> Output_Out)
                {
                    var result = _CoreLibBasics_.System.EqualityComparer.Advanced._Operations_.CreateDefault<object>();
                    Output_Out = result;
                }
            }

            /// <summary>
            /// The managed-process slot is null here, unlike Create, and the context comes from the
            /// reflection library's default.
            /// </summary>
            [CreateDefault()]
            public static S_DbIZQr8DVl4NNDZ5CsrBdw CreateDefault()
            {
                return new S_DbIZQr8DVl4NNDZ5CsrBdw(NodeContext.Default, VLObject.NewIdentity()
                    , null
                    , _CoreLibBasics_.Control.Changed_A8JGbead2bxNdnPybiEqVS<object>.CreateDefault<S_DbIZQr8DVl4NNDZ5CsrBdw.__WITNESS__>()
                    , _System_Reflection_.System.Reflection.NodeContext.Advanced._Operations_.CreateDefault()
                    );
            }
            /// <summary>
            /// Disposing the node disposes the managed process, which holds the Sender state.
            /// </summary>
            void IDisposable.Dispose() { CompilationHelper.SafeDispose((IDisposable)__slot_80274); }
            #endregion constructor
        }
    }
}
namespace _CoreLibBasics_.Primitive.Manager_CacheRegion.Internal
{
    /// <summary>
    /// Builds a cache region manager with default outputs from the witness, under a fixed
    /// sub-context 80537 of the default node context. Both the key and the output types must be
    /// value tuples, and the state type must be a reference type.
    /// </summary>
    [Serializable]
    [Element(TracingId = 32101u)]
    public static class _Operations_
    {
        [CreateDefault()]
        public static VL.Lib.Primitive.CacheRegion.Manager<T1, TState, T2> CreateDefault< TWitness, T1, TState, T2 >()
        where TWitness : struct, Primitive.Advanced.Adaptive.IAdaptiveCreateDefault<T2>
        where T1 : struct, global::System.Runtime.CompilerServices.ITuple where TState : class where T2 : struct, global::System.Runtime.CompilerServices.ITuple
        {

            TWitness __witness__ = default;
            T2 output;
            __witness__.CreateDefault(out output);
            var nodeContext = NodeContext.Default.CreateSubContext(80537U);
            var result = new VL.Lib.Primitive.CacheRegion.Manager<T1, TState, T2>(nodeContext, output);
            return result;
        }
    }
}
namespace _CoreLibBasics_.Primitive.SingleInstance_PerApp
{
    [Serializable]
    [Element(TracingId = 32101u)]
    public static class _Operations_
    {
        /// <summary>
        /// Makes a per-app single-instance holder whose factory delegate comes from the witness,
        /// under a context forced to mutable.
        /// </summary>
        [CreateNew]
        public static VL.Lib.Experimental.SingleInstancePerApp<T> __Create__< TWitness, T >(NodeContext Node_Context_In)
        where TWitness : struct, Primitive.Advanced.Adaptive.IAdaptiveCreateDefault<Func<T>>
        {
            RuntimeHelpers.EnsureSufficientExecutionStack();

            Node_Context_In = Node_Context_In.WithIsImmutable(false);


            TWitness __witness__ = default;
            Func<T> func;
            __witness__.CreateDefault(out func);





            var value = new VL.Lib.Experimental.SingleInstancePerApp<T>(Node_Context_In, func);
            return value;
        }
    }
}
namespace _CoreLibBasics_.Primitive.ManageProcess__2_Outputs
{
    [Serializable]
    [Element(TracingId = 32101u)]
    public static class _Operations_
    {
        /// <summary>
        /// Returns a fresh ManageProcess2 created with its parameterless constructor.
        /// </summary>
        [CreateNew]
        public static VL.Lib.ManageProcess2<TState, T1, T2> Create< TState, T1, T2 >(NodeContext Node_Context)
        {
            RuntimeHelpers.EnsureSufficientExecutionStack();

            Node_Context = Node_Context.WithIsImmutable(false);




            var value = new VL.Lib.ManageProcess2<TState, T1, T2>();
            return value;
        }
    }
}
namespace _CoreLibBasics_.Primitive.ManageProcess
{
    [Serializable]
    [Element(TracingId = 32101u)]
    public static class _Operations_
    {
        /// <summary>
        /// Returns a fresh ManageProcess created with its parameterless constructor.
        /// S_DbIZQr8DVl4NNDZ5CsrBdw.Create uses this for its Anonymous_1 state.
        /// </summary>
        [CreateNew]
        public static VL.Lib.ManageProcess<TState, T> Create< TState, T >(NodeContext Node_Context)
        {
            RuntimeHelpers.EnsureSufficientExecutionStack();

            Node_Context = Node_Context.WithIsImmutable(false);


            var value = new VL.Lib.ManageProcess<TState, T>();
            return value;
        }
    }
}
namespace _CoreLibBasics_.Primitive.Sender
{
    [Serializable]
    [Element(TracingId = 32101u)]
    public static class _Operations_
    {
        /// <summary>
        /// Creates a Sender whose channel (T2) and initial value (T1) both come from the witness's
        /// defaults.
        /// </summary>
        [CreateNew]
        public static VL.Lib.Experimental.Sender<T2, T1> __Create__< TWitness, T2, T1 >(NodeContext Node_Context_In)
        where TWitness : struct, Primitive.Advanced.Adaptive.IAdaptiveCreateDefault<T1>, Primitive.Advanced.Adaptive.IAdaptiveCreateDefault<T2>
        {
            RuntimeHelpers.EnsureSufficientExecutionStack();

            Node_Context_In = Node_Context_In.WithIsImmutable(false);




            TWitness __witness__ = default;
            T1 default_Value_In;
            __witness__.CreateDefault(out default_Value_In);
            T2 output;
            __witness__.CreateDefault(out output);





            // The channel is the second constructor argument and the default value the third, the
            // same order createState in S_DbIZQr8DVl4NNDZ5CsrBdw uses.
            var value = new VL.Lib.Experimental.Sender<T2, T1>(Node_Context_In, output, default_Value_In);
            return value;
        }
    }
}
namespace _CoreLibBasics_.Primitive.ValueTuple__0_Items.Advanced
{
    /// <summary>
    /// Factories for the empty value tuple. Both return the single possible value.
    /// </summary>
    [Serializable]
    [Element(TracingId = 32101u)]
    public static class _Operations_
    {
        [CreateDefault()]
        public static global::System.ValueTuple CreateDefault()
        {
            var result = global::System.ValueTuple.Create();
            return result;
        }

        [CreateNew]
        public static global::System.ValueTuple Create(NodeContext Node_Context)
        {
            RuntimeHelpers.EnsureSufficientExecutionStack();

            Node_Context = Node_Context.WithIsImmutable(false);




            var value = global::System.ValueTuple.Create();
            return value;
        }
    }
}
namespace _CoreLibBasics_.Primitive.ValueTuple__1_Items
{
    [Serializable]
    [Element(TracingId = 32101u)]
    public static class _Operations_
    {
        /// <summary>
        /// Wraps the witness's default for T in a one-item value tuple.
        /// </summary>
        [CreateNew]
        public static global::System.ValueTuple<T> __Create__< TWitness, T >(NodeContext Node_Context_In)
        where TWitness : struct, Primitive.Advanced.Adaptive.IAdaptiveCreateDefault<T>
        {
            RuntimeHelpers.EnsureSufficientExecutionStack();

            Node_Context_In = Node_Context_In.WithIsImmutable(false);


            TWitness __witness__ = default;
            T output;
            __witness__.CreateDefault(out output);
            var value = new global::System.ValueTuple<T>(output);
            return value;
        }
    }
}
namespace _CoreLibBasics_.Primitive.ValueTuple__1_Items.Advanced
{
    [Serializable]
    [Element(TracingId = 32101u)]
    public static class _Operations_
    {
        /// <summary>
        /// Same as __Create__, but without a node context or stack check, as the type's default
        /// value.
        /// </summary>
        [CreateDefault()]
        public static global::System.ValueTuple<T> CreateDefault< TWitness, T >()
        where TWitness : struct, Primitive.Advanced.Adaptive.IAdaptiveCreateDefault<T>
        {
            TWitness __witness__ = default;
            T output;
            __witness__.CreateDefault(out output);
            var result = new global::System.ValueTuple<T>(output);
            return result;
        }
    }
}
