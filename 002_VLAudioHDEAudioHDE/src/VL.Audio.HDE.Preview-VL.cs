/*
 * Provides three viewer elements for audio data, all built on PatchedObject. ScopeWidget_R holds
 * one AudioSignal and, when asked, creates a ScopeWidget_View_C view. MultiAudioSignalViewer_C
 * turns each output of a MultiChannelSignal into its own ScopeWidget_R, keeps that widget from one
 * call to the next, and passes the resulting spread to a Column_R widget. BufferViewer_C passes a
 * Buffer_C into a single BufferWidget_R. Each type is built in one of two ways: Create takes a
 * NodeContext and then runs __Create__, while CreateDefault uses the current root context and then
 * runs __CreateDefault__. The viewers must be built one of these ways before Update_ is called,
 * because Update_ calls Update on the child widgets those initialisers store.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using VL.Core;
using VL.Core.Import;
using VL.Model;

#pragma warning disable 1591

namespace _VL_Audio_HDE_.Audio.HDE
{
    /// <summary>
    /// Holds a single signal. Its context is marked immutable, and Update and __WITH__ hand back a
    /// copy instead of changing the existing instance.
    /// </summary>
    [System.SerializableAttribute()]
    [VL.AppServices.CompilerServices.ElementAttribute(DocumentId="RSFE1WvlyuUNvRZSB4UdJS", PersistentId="OK4v7gK0P1EW64Zc4dXpH2")]
    [VL.Core.CompilerServices.NameAttribute("ScopeWidget")]
    public sealed class ScopeWidget_R : VL.Core.PatchedObject<ScopeWidget_R>, VL.UI.IWidget, VL.Core.IVLObject, System.IDisposable
    {
        /// <summary>
        /// Per-thread marker for the instance that CreateDefault is building right now. A
        /// re-entrant CreateDefault call on the same thread sees it and is sent to ReportRecursive
        /// instead of starting another build.
        /// </summary>
        [global::System.ThreadStatic]
        private static ScopeWidget_R __instanceBeingConstructed__;
        
        /// <summary>
        /// Cached default instance shared across threads. The first CreateDefault call that finds
        /// it null fills it, and later calls return it.
        /// </summary>
        private static ScopeWidget_R __DEFAULT__;
        
        [VL.Core.CompilerServices.CreateNew]
        [VL.AppServices.CompilerServices.ElementAttribute(DocumentId="RSFE1WvlyuUNvRZSB4UdJS", PersistentId="F6lX4ph7RnANZUfrA9qSh4")]
        [VL.Core.CompilerServices.ShowCategory(true)]
        [return:Pin(IsState = true)]
        public static ScopeWidget_R Create([Pin(Name = "Node Context", Visibility = PinVisibility.Hidden)] VL.Core.NodeContext Node_Context)
        {
            // Tags the context with this type's document and persistent ids and marks it
            // immutable, which matches the copy-on-change behaviour of Update and __WITH__.
            Node_Context = Node_Context.WithDefinitionId("RSFE1WvlyuUNvRZSB4UdJS", "OK4v7gK0P1EW64Zc4dXpH2").WithIsImmutable(isImmutable: true);
            // Each Create call takes a fresh identity from NewIdentity, so two created widgets
            // never share one.
            var @this = new ScopeWidget_R(Node_Context, VL.Core.PatchedObject.NewIdentity());
            return @this.__Create__(Node_Context);
        }
        
        [VL.Core.CompilerServices.CreateDefault]
        [VL.AppServices.CompilerServices.Element]
        [VL.Core.CompilerServices.ShowCategory(true)]
        [VL.Core.Import.Smell(VL.Core.SymbolSmell.IsSingleton)]
        [return:Pin(IsState = true)]
        public static ScopeWidget_R CreateDefault()
        {
            // Local factory that runs only when the cache is empty. The guard and try/finally
            // below keep the per-thread marker accurate for the duration of the build.
            ScopeWidget_R __DefaultFactory()
            {
                if (__instanceBeingConstructed__ != null)
                {
                    // Re-entry on the same thread during construction ends here. The half-built
                    // instance is handed to ReportRecursive instead of a second instance being
                    // constructed.
                    return VL.AppServices.CompilationHelper.ReportRecursive<ScopeWidget_R>(__instanceBeingConstructed__);
                }
                
                try
                {
                    // The marker is assigned after the constructor and before __CreateDefault__
                    // runs, so any nested CreateDefault call made during initialisation sees it.
                    return (__instanceBeingConstructed__ = new ScopeWidget_R(VL.Core.NodeContext.CurrentRoot.WithDefinitionId("RSFE1WvlyuUNvRZSB4UdJS", "OK4v7gK0P1EW64Zc4dXpH2").WithIsImmutable(isImmutable: true), VL.Core.PatchedObject.NewIdentity())).__CreateDefault__();
                }
                finally
                {
                    // Cleared in finally so that a thrown exception does not leave later calls on
                    // this thread reporting recursion.
                    __instanceBeingConstructed__ = null;
                }
            }
            
            // Only a call that finds __DEFAULT__ null runs the factory. After that, the same
            // instance is returned on every call.
            return __DEFAULT__ ?? (__DEFAULT__ = __DefaultFactory());
        }
        
        /// <summary>
        /// The signal this widget shows. Both initialisers set it to null, and Update replaces it
        /// on a copy.
        /// </summary>
        [VL.AppServices.CompilerServices.ElementAttribute(DocumentId="RSFE1WvlyuUNvRZSB4UdJS", PersistentId="G6N9BdHoBQOLs0jjXygIei")]
        public VL.Audio.AudioSignal Value;
        
        [VL.AppServices.CompilerServices.ElementAttribute(DocumentId="RSFE1WvlyuUNvRZSB4UdJS", PersistentId="N3QCMow1fiwPQWgkUPc878")]
        [VL.Core.CompilerServices.ShowCategory(true)]
        [return:Pin(IsState = true)]
        public ScopeWidget_R Update(
            [Pin(Name = "Value")]
            VL.Audio.AudioSignal Value_In)
        {
            // Returns this same instance when the incoming signal equals the stored one, so an
            // unchanged input keeps its reference identity. Otherwise it copies through the copy
            // constructor and sets the new Value on the copy. Example: calling Update(a) twice on
            // a fresh widget yields a copy the first time and that same copy the second time.
            return object.Equals(Value_In, Value) ? this : new ScopeWidget_R(this) { Value = Value_In };
        }
        
        [VL.AppServices.CompilerServices.ElementAttribute(DocumentId="RSFE1WvlyuUNvRZSB4UdJS", PersistentId="GUzzWjTizb0PZXuoLSkwwK")]
        [VL.Core.CompilerServices.ShowCategory(true)]
        [return:Pin(IsState = true, Visibility = PinVisibility.Optional)]
        public ScopeWidget_R Split(
            [Pin(Name = "Value")]
            out VL.Audio.AudioSignal Value_Out)
        {
            // Reads the stored signal without changing any state, and returns this so the instance
            // can be passed on.
            Value_Out = this.Value;
            return this;
        }
        
        [VL.AppServices.CompilerServices.ElementAttribute(DocumentId="RSFE1WvlyuUNvRZSB4UdJS", PersistentId="OXwbZL7IOZvNJfvcQG8q0A")]
        [VL.Core.CompilerServices.ShowCategory(true)]
        [VL.Core.CompilerServices.Name("CreateView")]
        [return:Pin(IsState = true)]
        public ScopeWidget_R CreateView_(
            [Pin(Name = "Result")]
            out VL.UI.IWidgetView Result_Out)
        {
            // Builds a new ScopeWidget_View_C in a sub-context of this widget's context on every
            // call. Nothing here caches the view.
            Result_Out = _VL_Audio_HDE_.Audio.HDE.ScopeWidget_View_C.Create(__GetContext__().CreateSubContext("RSFE1WvlyuUNvRZSB4UdJS", "C1YUYPtC0mLARp2Vyu6wlS"));
            return this;
        }
        
        [return:Pin(IsState = true)]
        public ScopeWidget_R __Create__([Pin(Name = "Node Context", Visibility = PinVisibility.Hidden)] VL.Core.NodeContext Node_Context)
        {
            // Ensures there's enough stack space
            RuntimeHelpers.EnsureSufficientExecutionStack();
            var @this = this;
            // Resets the signal to null on a freshly constructed instance.
            this.Value = default;
            return @this;
        }
        
        [VL.Core.Import.Smell(VL.Core.SymbolSmell.IsSingleton)]
        [return:Pin(IsState = true)]
        public ScopeWidget_R __CreateDefault__()
        {
            var @this = this;
            // Same reset as __Create__, but without the stack check and without creating a
            // sub-context.
            this.Value = default;
            return @this;
        }
        
        public void Dispose()
        {
        }
        
        /// <summary>
        /// Explicit IWidget entry point. It makes the app host current when none is current, keeps
        /// it so for the call, and then delegates to CreateView_.
        /// </summary>
        VL.UI.IWidgetView VL.UI.IWidget.CreateView()
        {
            using (var frame = __GetAppHost__().MakeCurrentIfNone())
            {
                VL.UI.IWidgetView createView;
                this.CreateView_(out createView);
                return createView;
            }
        }
        
        /// <summary>
        /// Explicit dispose entry point wrapped in the same app-host frame. The public Dispose it
        /// calls has nothing to release.
        /// </summary>
        void IDisposable.Dispose()
        {
            using (var frame = __GetAppHost__().MakeCurrentIfNone())
            {
                Dispose();
            }
        }
        
        /// <summary>
        /// Sets no context, identity or field. Create and CreateDefault use the context-taking
        /// constructor instead.
        /// </summary>
        public ScopeWidget_R()
        {
        }
        
        public ScopeWidget_R(VL.Core.NodeContext context, uint identity) : base(context, identity)
        {
        }
        
        /// <summary>
        /// Copy constructor used by Update and __WITH__. It copies the Value reference, so the
        /// original and the copy share the same AudioSignal.
        /// </summary>
        public ScopeWidget_R(ScopeWidget_R other)  : base(other)
        {
            Value = other.Value;
        }
        
        /// <summary>
        /// Creates a new instance of ScopeWidget with the provided values.
        /// </summary>
        protected override VL.Core.IVLObject __With__(IReadOnlyDictionary<string, object> values)
        {
            // Takes "Value" from the dictionary when present and otherwise keeps the current
            // field. It then goes through __WITH__, so an unchanged value returns this instance.
            return __WITH__(
               VL.AppServices.CompilationHelper.GetValueOrExisting(values, "Value", ref Value)
            );
        }
        
        /// <summary>
        /// Creates a new instance of ScopeWidget with the provided values.
        /// </summary>
        internal ScopeWidget_R __WITH__(VL.Audio.AudioSignal Value)
        {
            // Same equality rule as Update: an equal signal returns this, and a different one
            // returns a copy carrying the new Value.
            return object.Equals(Value, this.Value) ? this : new ScopeWidget_R(this) { Value = Value };
        }
        
        protected override object __ReadProperty__(string key)
        {
            // Only the key "Value" is readable; any other key yields null.
            if (key == "Value") return Value;
            return default;
        }
    }
    
    /// <summary>
    /// Mutable viewer. Its context is marked mutable, and __WITH__ overwrites fields on this
    /// instance instead of copying.
    /// </summary>
    [System.SerializableAttribute()]
    [VL.AppServices.CompilerServices.ElementAttribute(DocumentId="RSFE1WvlyuUNvRZSB4UdJS", PersistentId="Bv97jYJROpMGk0aEN27yb2")]
    [VL.Core.CompilerServices.NameAttribute("MultiAudioSignalViewer")]
    public sealed class MultiAudioSignalViewer_C : VL.Core.PatchedObject<MultiAudioSignalViewer_C>, VL.UI.IValueViewer<VL.Audio.MultiChannelSignal>, System.IDisposable
    {
        [VL.Core.CompilerServices.CreateNew]
        [VL.AppServices.CompilerServices.ElementAttribute(DocumentId="RSFE1WvlyuUNvRZSB4UdJS", PersistentId="PgVuPnTtdhuNF5uYfUsCCk")]
        [VL.Core.CompilerServices.ShowCategory(true)]
        [return:Pin(IsState = true)]
        public static MultiAudioSignalViewer_C Create([Pin(Name = "Node Context", Visibility = PinVisibility.Hidden)] VL.Core.NodeContext Node_Context)
        {
            // Marks the context mutable, which matches __WITH__ writing into this instance.
            Node_Context = Node_Context.WithDefinitionId("RSFE1WvlyuUNvRZSB4UdJS", "Bv97jYJROpMGk0aEN27yb2").WithIsImmutable(isImmutable: false);
            var @this = new MultiAudioSignalViewer_C(Node_Context, VL.Core.PatchedObject.NewIdentity());
            return @this.__Create__(Node_Context);
        }
        
        [VL.Core.CompilerServices.CreateDefault]
        [VL.AppServices.CompilerServices.Element]
        [VL.Core.CompilerServices.ShowCategory(true)]
        [VL.Core.Import.Smell(VL.Core.SymbolSmell.IsSingleton)]
        [return:Pin(IsState = true)]
        public static MultiAudioSignalViewer_C CreateDefault()
        {
            // There is no cached default here, so each call builds a new instance. It is guarded
            // against same-thread re-entry in the same way as ScopeWidget_R.
            if (__instanceBeingConstructed__ != null)
            {
                return VL.AppServices.CompilationHelper.ReportRecursive<MultiAudioSignalViewer_C>(__instanceBeingConstructed__);
            }
            
            try
            {
                return (__instanceBeingConstructed__ = new MultiAudioSignalViewer_C(VL.Core.NodeContext.CurrentRoot.WithDefinitionId("RSFE1WvlyuUNvRZSB4UdJS", "Bv97jYJROpMGk0aEN27yb2").WithIsImmutable(isImmutable: false), VL.Core.PatchedObject.NewIdentity())).__CreateDefault__();
            }
            finally
            {
                __instanceBeingConstructed__ = null;
            }
        }
        
        [VL.AppServices.CompilerServices.ElementAttribute(DocumentId="RSFE1WvlyuUNvRZSB4UdJS", PersistentId="AuNB1sK2lawO5p4vhjhhE6")]
        [VL.Core.CompilerServices.ShowCategory(true)]
        [VL.Core.CompilerServices.Name("Update")]
        [return:Pin(IsState = true)]
        public MultiAudioSignalViewer_C Update_(
            [Pin(Name = "Value")]
            VL.Audio.MultiChannelSignal Value_In,
        
            [Pin(Name = "Context")]
            VL.UI.ViewerContext Context_In,
        
            [Pin(Name = "Widget")]
            out VL.UI.IWidget Widget_Out)
        {
            var nodeContext = __GetContext__();
            // A default LifetimeManager, as both initialisers leave it, is replaced here by a new
            // one holding an empty state list.
            var loop = this.__loop_TQl6r8v2hJXLzraE6Ff7da.IsDefault ? new VL.AppServices.CompilerServices.Intrinsics.LifetimeManager(new System.Collections.Generic.List<object>()) : this.__loop_TQl6r8v2hJXLzraE6Ff7da;
            // The iterator walks the stored states position by position, in step with the outputs.
            var loopIterator = loop.GetIterator(nodeContext);
            // Gets a spread builder tied to the spread stored by the previous call.
            var spreadBuilder = VL.Core.Utils.CollectionBuilders.GetBuilder<_VL_Audio_HDE_.Audio.HDE.ScopeWidget_R>(__cp_KjUoxvLVVzvLVZ8LUhj3Sl, 16);
        
            try
            {
                // The order of Outputs decides which stored state, and so which widget, each
                // output is paired with.
                foreach (var signal in Value_In.Outputs)
                {
                    // MoveNext returns the state stored at this position by an earlier call. False
                    // means the position is new, for example when there are more outputs than
                    // before.
                    if (!(loopIterator.MoveNext<LoopState>(out var loopState)))
                    {
                        loopState = new LoopState();
                        loopIterator.Add(loopState);
                        var newWidget = loopState.__p_EBa81XqLchqNKKDqwEw1iS;
                        // A new position gets its own ScopeWidget_R, created in a sub-context of
                        // this viewer's context.
                        newWidget = _VL_Audio_HDE_.Audio.HDE.ScopeWidget_R.Create(nodeContext.CreateSubContext("RSFE1WvlyuUNvRZSB4UdJS", "EBs67YqZdawRVYIsbVb3mI"));
                        loopState.__p_EBa81XqLchqNKKDqwEw1iS = newWidget;
                    }
                    var widget = loopState.__p_EBa81XqLchqNKKDqwEw1iS;
                    // Update returns a copy whenever the signal changed, so the result is written
                    // back into the state before the iterator sees it. Without the write-back the
                    // old widget would stay stored and the change would be lost.
                    widget = widget.Update(signal);
                    loopState.__p_EBa81XqLchqNKKDqwEw1iS = widget;
                    loopIterator.Update(loopState);
                    // The spread keeps the same order as the outputs.
                    spreadBuilder.Add(widget);
                }
            }
            finally
            {
                // Commit runs in finally, so the loop manager and the spread field are both stored
                // even if updating an output throws.
                loop = loopIterator.Commit();
                this.__loop_TQl6r8v2hJXLzraE6Ff7da = loop;
                var spreadResult = spreadBuilder.Commit();
                __cp_KjUoxvLVVzvLVZ8LUhj3Sl = spreadResult;
            }
        
            // Reads the committed spread back from the field rather than from a local.
            var widgets = __cp_KjUoxvLVVzvLVZ8LUhj3Sl;
            var column = __p_FFc4dCb3WxWLhYOOVoHD25;
            // The spread of scope widgets goes into Column_R.Update. The value it returns replaces
            // the stored column and becomes the widget output.
            column = column.Update(widgets, false);
            __p_FFc4dCb3WxWLhYOOVoHD25 = column;
            Widget_Out = column;
            return this;
        }
        
        [global::System.ThreadStatic]
        private static MultiAudioSignalViewer_C __instanceBeingConstructed__;
        
        /// <summary>
        /// Holds one LoopState per output position across Update_ calls. It stays at its default
        /// value until the first Update_ runs.
        /// </summary>
        [VL.AppServices.CompilerServices.Element(IsManaged = true, IsAutoGenerated = true)]
        public VL.AppServices.CompilerServices.Intrinsics.LifetimeManager __loop_TQl6r8v2hJXLzraE6Ff7da;
        
        /// <summary>
        /// Spread of ScopeWidget_R from the last Update_. The initialisers set it to the default
        /// spread.
        /// </summary>
        [VL.AppServices.CompilerServices.Element(IsAutoGenerated = true)]
        public VL.Lib.Collections.Spread<_VL_Audio_HDE_.Audio.HDE.ScopeWidget_R> __cp_KjUoxvLVVzvLVZ8LUhj3Sl;
        
        /// <summary>
        /// Column widget that receives the scope widgets. It is created in its own sub-context in
        /// __Create__, or by Column_R.CreateDefault in __CreateDefault__, and Update_ needs it to
        /// be set.
        /// </summary>
        [VL.AppServices.CompilerServices.Element(DocumentId="RSFE1WvlyuUNvRZSB4UdJS", PersistentId="FFj6fDf6BsJJgHBRRvMS27", IsManaged = true, IsAutoGenerated = true)]
        public _HDE_WidgetsAndViewers_.HDE.TooltipWidgets.Column_R __p_FFc4dCb3WxWLhYOOVoHD25;
        
        [return:Pin(IsState = true)]
        public MultiAudioSignalViewer_C __Create__([Pin(Name = "Node Context", Visibility = PinVisibility.Hidden)] VL.Core.NodeContext Node_Context)
        {
            // Ensures there's enough stack space
            RuntimeHelpers.EnsureSufficientExecutionStack();
            var nodeContext = Node_Context;
            var column = __p_FFc4dCb3WxWLhYOOVoHD25;
            column = _HDE_WidgetsAndViewers_.HDE.TooltipWidgets.Column_R.Create(nodeContext.CreateSubContext("RSFE1WvlyuUNvRZSB4UdJS", "FFj6fDf6BsJJgHBRRvMS27"));
            __p_FFc4dCb3WxWLhYOOVoHD25 = column;
            // Leaving the loop manager at its default makes the first Update_ create a fresh one.
            this.__loop_TQl6r8v2hJXLzraE6Ff7da = default(VL.AppServices.CompilerServices.Intrinsics.LifetimeManager);
            // Starts from the default spread until the first Update_ commits a real one.
            this.__cp_KjUoxvLVVzvLVZ8LUhj3Sl = _VL_Collections_.Collections.Spread._Operations_.CreateDefault<_VL_Audio_HDE_.Audio.HDE.ScopeWidget_R>();
            return this;
        }
        
        [VL.Core.Import.Smell(VL.Core.SymbolSmell.IsSingleton)]
        [return:Pin(IsState = true)]
        public MultiAudioSignalViewer_C __CreateDefault__()
        {
            this.__loop_TQl6r8v2hJXLzraE6Ff7da = default(VL.AppServices.CompilerServices.Intrinsics.LifetimeManager);
            this.__cp_KjUoxvLVVzvLVZ8LUhj3Sl = _VL_Collections_.Collections.Spread._Operations_.CreateDefault<_VL_Audio_HDE_.Audio.HDE.ScopeWidget_R>();
            // The default path creates the column through its own CreateDefault, without a
            // sub-context.
            __p_FFc4dCb3WxWLhYOOVoHD25 = _HDE_WidgetsAndViewers_.HDE.TooltipWidgets.Column_R.CreateDefault();
            return this;
        }
        
        /// <summary>
        /// Disposes the column widget first and then the loop manager that holds the per-output
        /// states. Both calls sit in the finally block after an empty try.
        /// </summary>
        public void Dispose()
        {
            try
            {
            }
            finally
            {
                VL.AppServices.CompilationHelper.ShieldedDisposeForManagedFields(__p_FFc4dCb3WxWLhYOOVoHD25);
                VL.AppServices.CompilationHelper.ShieldedDisposeForManagedFields(__loop_TQl6r8v2hJXLzraE6Ff7da);
            }
        }
        
        /// <summary>
        /// Reports no child values; the body only sets up the app-host frame.
        /// </summary>
        void VL.UI.IValueViewer<VL.Audio.MultiChannelSignal>.ReportChildren(object value, VL.UI.ViewerContext context)
        {
            using (var frame = __GetAppHost__().MakeCurrentIfNone())
            {
            }
        }
        
        /// <summary>
        /// Explicit IValueViewer entry point. It makes the app host current when none is, runs
        /// Update_, and passes its widget out.
        /// </summary>
        void VL.UI.IValueViewer<VL.Audio.MultiChannelSignal>.Update(VL.Audio.MultiChannelSignal value, VL.UI.ViewerContext context, out VL.UI.IWidget widget)
        {
            using (var frame = __GetAppHost__().MakeCurrentIfNone())
            {
                this.Update_(value, context, out widget);
            }
        }
        
        /// <summary>
        /// Routes the interface dispose through the same app-host frame before releasing the column
        /// and loop states.
        /// </summary>
        void IDisposable.Dispose()
        {
            using (var frame = __GetAppHost__().MakeCurrentIfNone())
            {
                Dispose();
            }
        }
        
        public MultiAudioSignalViewer_C()
        {
        }
        
        public MultiAudioSignalViewer_C(VL.Core.NodeContext context, uint identity) : base(context, identity)
        {
        }
        
        /// <summary>
        /// Copies the three references, so a copy shares the loop states, spread and column with
        /// the original.
        /// </summary>
        public MultiAudioSignalViewer_C(MultiAudioSignalViewer_C other)  : base(other)
        {
            __loop_TQl6r8v2hJXLzraE6Ff7da = other.__loop_TQl6r8v2hJXLzraE6Ff7da;
            __cp_KjUoxvLVVzvLVZ8LUhj3Sl = other.__cp_KjUoxvLVVzvLVZ8LUhj3Sl;
            __p_FFc4dCb3WxWLhYOOVoHD25 = other.__p_FFc4dCb3WxWLhYOOVoHD25;
        }
        
        /// <summary>
        /// Looks up each field under its key string, and keys that are absent keep the current
        /// field value. The result goes through __WITH__, which writes into this instance.
        /// </summary>
        protected override VL.Core.IVLObject __With__(IReadOnlyDictionary<string, object> values)
        {
            return __WITH__(
               VL.AppServices.CompilationHelper.GetValueOrExisting(values, "__loop_TQl6r8v2hJXLzraE6Ff7da", ref __loop_TQl6r8v2hJXLzraE6Ff7da),
               VL.AppServices.CompilationHelper.GetValueOrExisting(values, "__cp_KjUoxvLVVzvLVZ8LUhj3Sl", ref __cp_KjUoxvLVVzvLVZ8LUhj3Sl),
               VL.AppServices.CompilationHelper.GetValueOrExisting(values, "__p_FFj6fDf6BsJJgHBRRvMS27", ref __p_FFc4dCb3WxWLhYOOVoHD25)
            );
        }
        
        /// <summary>
        /// Overwrites all three fields on this instance and returns it. No copy is made, unlike
        /// ScopeWidget_R.__WITH__.
        /// </summary>
        internal MultiAudioSignalViewer_C __WITH__(VL.AppServices.CompilerServices.Intrinsics.LifetimeManager __loop_TQl6r8v2hJXLzraE6Ff7da, VL.Lib.Collections.Spread<_VL_Audio_HDE_.Audio.HDE.ScopeWidget_R> __cp_KjUoxvLVVzvLVZ8LUhj3Sl, _HDE_WidgetsAndViewers_.HDE.TooltipWidgets.Column_R __p_FFc4dCb3WxWLhYOOVoHD25)
        {
            var @this = this;
            this.__loop_TQl6r8v2hJXLzraE6Ff7da = __loop_TQl6r8v2hJXLzraE6Ff7da;
            this.__cp_KjUoxvLVVzvLVZ8LUhj3Sl = __cp_KjUoxvLVVzvLVZ8LUhj3Sl;
            this.__p_FFc4dCb3WxWLhYOOVoHD25 = __p_FFc4dCb3WxWLhYOOVoHD25;
            return @this;
        }
        
        /// <summary>
        /// The readable keys are the same strings that __With__ accepts; any other key yields null.
        /// </summary>
        protected override object __ReadProperty__(string key)
        {
            if (key == "__loop_TQl6r8v2hJXLzraE6Ff7da") return __loop_TQl6r8v2hJXLzraE6Ff7da;
            if (key == "__cp_KjUoxvLVVzvLVZ8LUhj3Sl") return __cp_KjUoxvLVVzvLVZ8LUhj3Sl;
            if (key == "__p_FFj6fDf6BsJJgHBRRvMS27") return __p_FFc4dCb3WxWLhYOOVoHD25;
            return default;
        }
        
        /// <summary>
        /// State kept by the LifetimeManager for one output position between Update_ calls. It
        /// holds that position's ScopeWidget_R and disposes it when the state itself is disposed.
        /// </summary>
        [global::System.SerializableAttribute()]
        private sealed class LoopState : global::System.IDisposable
        {
            
            [VL.AppServices.CompilerServices.Element(DocumentId="RSFE1WvlyuUNvRZSB4UdJS", PersistentId="EBs67YqZdawRVYIsbVb3mI", IsManaged = true, IsAutoGenerated = true)]
            public _VL_Audio_HDE_.Audio.HDE.ScopeWidget_R __p_EBa81XqLchqNKKDqwEw1iS;
            
            public LoopState()
            {
            }
            
            /// <summary>
            /// Copies the widget reference, so both states refer to the same ScopeWidget_R.
            /// </summary>
            public LoopState(LoopState other)
            {
                __p_EBa81XqLchqNKKDqwEw1iS = other.__p_EBa81XqLchqNKKDqwEw1iS;
            }
            
            void global::System.IDisposable.Dispose()
            {
                VL.AppServices.CompilationHelper.ShieldedDisposeForManagedFields(__p_EBa81XqLchqNKKDqwEw1iS);
            }
            
        }
    }
    
    /// <summary>
    /// Mutable viewer that forwards a Buffer_C to a single BufferWidget_R and returns that widget.
    /// </summary>
    [System.SerializableAttribute()]
    [VL.AppServices.CompilerServices.ElementAttribute(DocumentId="RSFE1WvlyuUNvRZSB4UdJS", PersistentId="MbcptMLa4PrZVqeZM41nmJ")]
    [VL.Core.CompilerServices.NameAttribute("BufferViewer")]
    public sealed class BufferViewer_C : VL.Core.PatchedObject<BufferViewer_C>, VL.UI.IValueViewer<_VL_Audio_.Audio.Buffers.Buffer_C>, System.IDisposable
    {
        [VL.Core.CompilerServices.CreateNew]
        [VL.AppServices.CompilerServices.ElementAttribute(DocumentId="RSFE1WvlyuUNvRZSB4UdJS", PersistentId="GoeSpRIgbyYQSMDe2uJ8QH")]
        [VL.Core.CompilerServices.ShowCategory(true)]
        [return:Pin(IsState = true)]
        public static BufferViewer_C Create([Pin(Name = "Node Context", Visibility = PinVisibility.Hidden)] VL.Core.NodeContext Node_Context)
        {
            // Marks the context mutable, which matches __WITH__ writing into this instance.
            Node_Context = Node_Context.WithDefinitionId("RSFE1WvlyuUNvRZSB4UdJS", "MbcptMLa4PrZVqeZM41nmJ").WithIsImmutable(isImmutable: false);
            var @this = new BufferViewer_C(Node_Context, VL.Core.PatchedObject.NewIdentity());
            return @this.__Create__(Node_Context);
        }
        
        [VL.Core.CompilerServices.CreateDefault]
        [VL.AppServices.CompilerServices.Element]
        [VL.Core.CompilerServices.ShowCategory(true)]
        [VL.Core.Import.Smell(VL.Core.SymbolSmell.IsSingleton)]
        [return:Pin(IsState = true)]
        public static BufferViewer_C CreateDefault()
        {
            // Builds a new instance on each call, using the same same-thread re-entry guard.
            if (__instanceBeingConstructed__ != null)
            {
                return VL.AppServices.CompilationHelper.ReportRecursive<BufferViewer_C>(__instanceBeingConstructed__);
            }
            
            try
            {
                return (__instanceBeingConstructed__ = new BufferViewer_C(VL.Core.NodeContext.CurrentRoot.WithDefinitionId("RSFE1WvlyuUNvRZSB4UdJS", "MbcptMLa4PrZVqeZM41nmJ").WithIsImmutable(isImmutable: false), VL.Core.PatchedObject.NewIdentity())).__CreateDefault__();
            }
            finally
            {
                __instanceBeingConstructed__ = null;
            }
        }
        
        [VL.AppServices.CompilerServices.ElementAttribute(DocumentId="RSFE1WvlyuUNvRZSB4UdJS", PersistentId="RNIvrLxDc52Mz2BVWMbYNT")]
        [VL.Core.CompilerServices.ShowCategory(true)]
        [VL.Core.CompilerServices.Name("Update")]
        [return:Pin(IsState = true)]
        public BufferViewer_C Update_(
            [Pin(Name = "Value")]
            _VL_Audio_.Audio.Buffers.Buffer_C Value_In,
        
            [Pin(Name = "Context")]
            VL.UI.ViewerContext Context_In,
        
            [Pin(Name = "Widget")]
            out VL.UI.IWidget Widget_Out)
        {
            // Passes the buffer straight to the stored BufferWidget_R. It stores the widget that
            // Update returns, which may be a different instance, and outputs that stored widget.
            var v = Value_In;
            var widget = __p_LfqGjUpF84ePprC7dDuQsR;
            widget = widget.Update(v);
            __p_LfqGjUpF84ePprC7dDuQsR = widget;
            Widget_Out = widget;
            return this;
        }
        
        [global::System.ThreadStatic]
        private static BufferViewer_C __instanceBeingConstructed__;
        
        /// <summary>
        /// The single child widget. It is created in a sub-context in __Create__, or by
        /// BufferWidget_R.CreateDefault in __CreateDefault__, and must be set before Update_ calls
        /// Update on it.
        /// </summary>
        [VL.AppServices.CompilerServices.Element(DocumentId="RSFE1WvlyuUNvRZSB4UdJS", PersistentId="LfaKrGxU58pHpmX8xOtPoC", IsManaged = true, IsAutoGenerated = true)]
        public _VL_Audio_HDE_.Audio.HDE.BufferWidget_R __p_LfqGjUpF84ePprC7dDuQsR;
        
        [return:Pin(IsState = true)]
        public BufferViewer_C __Create__([Pin(Name = "Node Context", Visibility = PinVisibility.Hidden)] VL.Core.NodeContext Node_Context)
        {
            // Ensures there's enough stack space
            RuntimeHelpers.EnsureSufficientExecutionStack();
            var nodeContext = Node_Context;
            var widget = __p_LfqGjUpF84ePprC7dDuQsR;
            widget = _VL_Audio_HDE_.Audio.HDE.BufferWidget_R.Create(nodeContext.CreateSubContext("RSFE1WvlyuUNvRZSB4UdJS", "LfaKrGxU58pHpmX8xOtPoC"));
            __p_LfqGjUpF84ePprC7dDuQsR = widget;
            return this;
        }
        
        [VL.Core.Import.Smell(VL.Core.SymbolSmell.IsSingleton)]
        [return:Pin(IsState = true)]
        public BufferViewer_C __CreateDefault__()
        {
            // The default path creates the child through its own CreateDefault, without a
            // sub-context.
            __p_LfqGjUpF84ePprC7dDuQsR = _VL_Audio_HDE_.Audio.HDE.BufferWidget_R.CreateDefault();
            return this;
        }
        
        /// <summary>
        /// Releases the child widget through ShieldedDisposeForManagedFields in the finally block.
        /// </summary>
        public void Dispose()
        {
            try
            {
            }
            finally
            {
                VL.AppServices.CompilationHelper.ShieldedDisposeForManagedFields(__p_LfqGjUpF84ePprC7dDuQsR);
            }
        }
        
        /// <summary>
        /// Reports no child values; the body only sets up the app-host frame.
        /// </summary>
        void VL.UI.IValueViewer<_VL_Audio_.Audio.Buffers.Buffer_C>.ReportChildren(object value, VL.UI.ViewerContext context)
        {
            using (var frame = __GetAppHost__().MakeCurrentIfNone())
            {
            }
        }
        
        /// <summary>
        /// Explicit IValueViewer entry point. It makes the app host current when none is, runs
        /// Update_, and passes the widget out.
        /// </summary>
        void VL.UI.IValueViewer<_VL_Audio_.Audio.Buffers.Buffer_C>.Update(_VL_Audio_.Audio.Buffers.Buffer_C value, VL.UI.ViewerContext context, out VL.UI.IWidget widget)
        {
            using (var frame = __GetAppHost__().MakeCurrentIfNone())
            {
                this.Update_(value, context, out widget);
            }
        }
        
        void IDisposable.Dispose()
        {
            using (var frame = __GetAppHost__().MakeCurrentIfNone())
            {
                Dispose();
            }
        }
        
        public BufferViewer_C()
        {
        }
        
        public BufferViewer_C(VL.Core.NodeContext context, uint identity) : base(context, identity)
        {
        }
        
        /// <summary>
        /// A copy shares the same BufferWidget_R reference with the original.
        /// </summary>
        public BufferViewer_C(BufferViewer_C other)  : base(other)
        {
            __p_LfqGjUpF84ePprC7dDuQsR = other.__p_LfqGjUpF84ePprC7dDuQsR;
        }
        
        /// <summary>
        /// Reads the widget under its key string and keeps the current field when the key is
        /// absent.
        /// </summary>
        protected override VL.Core.IVLObject __With__(IReadOnlyDictionary<string, object> values)
        {
            return __WITH__(
               VL.AppServices.CompilationHelper.GetValueOrExisting(values, "__p_LfaKrGxU58pHpmX8xOtPoC", ref __p_LfqGjUpF84ePprC7dDuQsR)
            );
        }
        
        /// <summary>
        /// Writes into this instance and returns it instead of copying.
        /// </summary>
        internal BufferViewer_C __WITH__(_VL_Audio_HDE_.Audio.HDE.BufferWidget_R __p_LfqGjUpF84ePprC7dDuQsR)
        {
            var @this = this;
            this.__p_LfqGjUpF84ePprC7dDuQsR = __p_LfqGjUpF84ePprC7dDuQsR;
            return @this;
        }
        
        protected override object __ReadProperty__(string key)
        {
            // Only the key string that __With__ accepts is readable; any other key yields null.
            if (key == "__p_LfaKrGxU58pHpmX8xOtPoC") return __p_LfqGjUpF84ePprC7dDuQsR;
            return default;
        }
    }
}

#pragma warning restore 1591
