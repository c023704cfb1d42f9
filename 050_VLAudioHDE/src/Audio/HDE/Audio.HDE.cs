/*
 * Holds an audio signal and an integer index as an immutable widget state, where every change
 * yields a new instance and unchanged input keeps the current one. Create and CreateDefault build
 * instances and reset both fields through __Create__ or __CreateDefault__. Update and __WITH__
 * compare incoming values with the stored ones, and only copy through the copy constructor when
 * something differs. CreateView hands out a view built in a sub-context of this instance's
 * context. The explicit interface members run their work inside an app host frame, and __With__
 * and __ReadProperty__ expose the two fields by the string keys "Value" and "Index".
 */
#pragma warning disable 108, 162, 219, 414, 649, 1573, 1591, 1587, 1574, 1580

namespace _VL_Audio_HDE_.Audio.HDE {
    [global::System.Serializable]
    [global::VL.AppServices.CompilerServices.ElementAttribute(DocumentId = "RSFE1WvlyuUNvRZSB4UdJS", PersistentId = "BpIHCrS0L3NE4L41m77BVl", Name = "VolumeWidget")]
    [global::VL.Core.CompilerServices.NameAttribute("VolumeWidget")]
    public sealed class VolumeWidget_R : global::VL.Core.PatchedObject<global::_VL_Audio_HDE_.Audio.HDE.VolumeWidget_R>, global::VL.UI.IWidget, global::VL.Core.IVLObject, global::System.IDisposable {
        /// <summary>
        /// Per-thread marker for the instance CreateDefault is currently building, so that a nested
        /// request for the default on the same thread is caught instead of recursing without end.
        /// </summary>
        [global::System.ThreadStaticAttribute]
        static global::_VL_Audio_HDE_.Audio.HDE.VolumeWidget_R __instanceBeingConstructed__;
        
        /// <summary>
        /// Lazily filled default instance; once set, CreateDefault returns this same object on
        /// every later call.
        /// </summary>
        static global::_VL_Audio_HDE_.Audio.HDE.VolumeWidget_R __DEFAULT__;
        [global::VL.AppServices.CompilerServices.ElementAttribute(DocumentId = "RSFE1WvlyuUNvRZSB4UdJS", PersistentId = "FIYLO2KUTPeL68lKLtqfel", Name = "Value")]
        public global::VL.Audio.AudioSignal Value;
        [global::VL.AppServices.CompilerServices.ElementAttribute(DocumentId = "RSFE1WvlyuUNvRZSB4UdJS", PersistentId = "FnBYuk8Z0rRMqZ0ZSWQNYk", Name = "Index")]
        public int Index;
        [global::VL.Core.CompilerServices.CreateNewAttribute()]
        [global::VL.AppServices.CompilerServices.ElementAttribute(DocumentId = "RSFE1WvlyuUNvRZSB4UdJS", PersistentId = "HWNEiCU5TqcLqvJdEpDElK", Name = "Create")]
        [global::VL.Core.CompilerServices.ShowCategoryAttribute()]
        [return: global::VL.Core.Import.PinAttribute(IsState = true)]
        public static  global::_VL_Audio_HDE_.Audio.HDE.VolumeWidget_R Create([global::VL.Core.Import.PinAttribute(Name = "Node Context", Visibility = global::VL.Model.PinVisibility.Hidden)] global::VL.Core.NodeContext Node_Context) {
            // The context is tagged with this type's definition ids and marked immutable, which
            // matches Update and __WITH__ returning new instances rather than changing this one.
            Node_Context = Node_Context.WithDefinitionId("RSFE1WvlyuUNvRZSB4UdJS", "BpIHCrS0L3NE4L41m77BVl").WithIsImmutable(true);
            // Each created instance gets a fresh identity, and __Create__ then sets both fields to
            // their initial values.
            var ____result = new global::_VL_Audio_HDE_.Audio.HDE.VolumeWidget_R (Node_Context, global::VL.Core.PatchedObject.NewIdentity());
            return ____result.__Create__(Node_Context);
        }
        
        [global::VL.Core.CompilerServices.CreateDefaultAttribute()]
        [global::VL.AppServices.CompilerServices.ElementAttribute(Name = "CreateDefault")]
        [global::VL.Core.CompilerServices.ShowCategoryAttribute()]
        [global::VL.Core.Import.SmellAttribute(global::VL.Core.SymbolSmell.Static)]
        [return: global::VL.Core.Import.PinAttribute(IsState = true)]
        public static  global::_VL_Audio_HDE_.Audio.HDE.VolumeWidget_R CreateDefault() {
            // Local function so the construction work runs only when the cache in __DEFAULT__ is
            // still empty.
            global::_VL_Audio_HDE_.Audio.HDE.VolumeWidget_R __compute__() {
                if ((__instanceBeingConstructed__ is object)) {
                    // Reached when building the default re-enters CreateDefault on the same
                    // thread; the recursion is reported and its result returned in place of a
                    // second construction.
                    return global::VL.AppServices.CompilationHelper.ReportRecursive<global::_VL_Audio_HDE_.Audio.HDE.VolumeWidget_R>(__instanceBeingConstructed__);
                }
                try {
                    // The guard is assigned inside the expression, so it is already set before
                    // __CreateDefault__ runs.
                    var ____result = (__instanceBeingConstructed__ = new global::_VL_Audio_HDE_.Audio.HDE.VolumeWidget_R (global::VL.Core.NodeContext.CurrentRoot.WithDefinitionId("RSFE1WvlyuUNvRZSB4UdJS", "BpIHCrS0L3NE4L41m77BVl").WithIsImmutable(true), global::VL.Core.PatchedObject.NewIdentity()));
                    return ____result.__CreateDefault__();
                }
                finally {
                    // Cleared in finally so that a failed construction does not leave later calls
                    // on this thread reported as recursive.
                    __instanceBeingConstructed__ = null;
                }
            }
            // First call computes and stores the default; later calls skip __compute__ entirely.
            return (__DEFAULT__ ?? (__DEFAULT__ = __compute__()));
        }
        
        [global::VL.AppServices.CompilerServices.ElementAttribute(DocumentId = "RSFE1WvlyuUNvRZSB4UdJS", PersistentId = "SrVwRzx24I5NB6YkGdQAsp", Name = "Update")]
        [global::VL.Core.CompilerServices.ShowCategoryAttribute()]
        [return: global::VL.Core.Import.PinAttribute(IsState = true)]
        public  global::_VL_Audio_HDE_.Audio.HDE.VolumeWidget_R Update([global::VL.Core.Import.PinAttribute(Name = "Value")] global::VL.Audio.AudioSignal Value_In, [global::VL.Core.Import.PinAttribute(Name = "Index")] int Index_In) {
            global::_VL_Audio_HDE_.Audio.HDE.VolumeWidget_R self = this;
            #pragma warning disable 162, 219, 164
            global::_VL_Audio_HDE_.Audio.HDE.VolumeWidget_R __result__;
            #pragma warning restore 162, 219, 164
            // Object.Equals treats two nulls as equal and calls the signal's Equals otherwise.
            // With Index 3 and the same signal, Update(signal, 3) returns this instance, while
            // Update(signal, 4) returns a copy with Index 4 and leaves this one unchanged.
            if (global::System.Object.Equals(Value_In, this.Value) && (Index_In == this.Index)) {
                __result__ = self;
            }
            else {
                // The copy constructor carries over the base state and both fields before the new
                // values overwrite them.
                __result__ = new global::_VL_Audio_HDE_.Audio.HDE.VolumeWidget_R (self);
                __result__.Value = Value_In;
                __result__.Index = Index_In;
            }
            self = __result__;
            return self;
        }
        
        [global::VL.AppServices.CompilerServices.ElementAttribute(DocumentId = "RSFE1WvlyuUNvRZSB4UdJS", PersistentId = "JpVMQQ0IJVRLNrdqmEf7qs", Name = "Split")]
        [global::VL.Core.CompilerServices.ShowCategoryAttribute()]
        [return: global::VL.Core.Import.PinAttribute(Visibility = global::VL.Model.PinVisibility.OnlyInspector, IsState = true)]
        public  global::_VL_Audio_HDE_.Audio.HDE.VolumeWidget_R Split([global::VL.Core.Import.PinAttribute(Name = "Value")] out global::VL.Audio.AudioSignal Value_Out, [global::VL.Core.Import.PinAttribute(Name = "Index")] out int Index_Out) {
            // Only reads the fields into the out pins; the instance itself is returned unchanged.
            var value = Value;
            var index = Index;
            var valueResult = value;
            var indexResult = index;
            Value_Out = valueResult;
            Index_Out = indexResult;
            return this;
        }
        
        [global::VL.AppServices.CompilerServices.ElementAttribute(DocumentId = "RSFE1WvlyuUNvRZSB4UdJS", PersistentId = "GqdMFacIwY6Mm0Dhe7I45n", Name = "CreateView")]
        [global::VL.Core.CompilerServices.ShowCategoryAttribute()]
        [global::VL.Core.CompilerServices.NameAttribute("CreateView")]
        [return: global::VL.Core.Import.PinAttribute(IsState = true)]
        public  global::_VL_Audio_HDE_.Audio.HDE.VolumeWidget_R CreateView_([global::VL.Core.Import.PinAttribute(Name = "Result")] out global::VL.UI.IWidgetView Result_Out) {
            // The view gets its own sub-context derived from this instance's context, identified
            // by a fixed definition id pair.
            var view = global::_VL_Audio_HDE_.Audio.HDE.VolumeWidget_View_C.Create(this.__GetContext__().CreateSubContext("RSFE1WvlyuUNvRZSB4UdJS", "TmBZA60o257I5BXyjCP6ma"));
            Result_Out = view;
            return this;
        }
        
        [return: global::VL.Core.Import.PinAttribute(IsState = true)]
        public  global::_VL_Audio_HDE_.Audio.HDE.VolumeWidget_R __Create__([global::VL.Core.Import.PinAttribute(Name = "Node Context", Visibility = global::VL.Model.PinVisibility.Hidden)] global::VL.Core.NodeContext Node_Context) {
            // Throws InsufficientExecutionStackException when the stack is nearly exhausted, so
            // that deeply nested creation fails early instead of overflowing.
            global::System.Runtime.CompilerServices.RuntimeHelpers.EnsureSufficientExecutionStack();
            var self = this;
            // The same initial values are set in __CreateDefault__, so both creation paths start
            // from an identical state.
            Value = default(global::VL.Audio.AudioSignal);
            Index = 0;
            return self;
        }
        
        [global::VL.Core.Import.SmellAttribute(global::VL.Core.SymbolSmell.Static)]
        [return: global::VL.Core.Import.PinAttribute(IsState = true)]
        public  global::_VL_Audio_HDE_.Audio.HDE.VolumeWidget_R __CreateDefault__() {
            var self = this;
            Value = default(global::VL.Audio.AudioSignal);
            Index = 0;
            return self;
        }
        
        public void Dispose() {
        }
        
        /// <summary>
        /// MakeCurrentIfNone makes this instance's app host current only when no host is current,
        /// and disposing the frame at the end of the using block undoes that.
        /// </summary>
        global::VL.UI.IWidgetView VL.UI.IWidget.CreateView() {
            using (var hostFrame = this.__GetAppHost__().MakeCurrentIfNone())
            {
                global::VL.UI.IWidgetView ret;
                this.CreateView_(out ret);
                return ret;
            }
        }
        
        /// <summary>
        /// The interface call is routed to the public Dispose inside the same kind of app host
        /// frame.
        /// </summary>
        void global::System.IDisposable.Dispose() {
            using (var hostFrame = this.__GetAppHost__().MakeCurrentIfNone())
            Dispose();
        }
        
        /// <summary>
        /// Leaves both fields at their type defaults without any context or identity.
        /// </summary>
        public VolumeWidget_R() {
        }
        
        public VolumeWidget_R(global::VL.Core.NodeContext context, uint identity) : 
                base(context, identity) {
        }
        
        /// <summary>
        /// Copy constructor used by Update and __WITH__; it copies both fields.
        /// </summary>
        public VolumeWidget_R(global::_VL_Audio_HDE_.Audio.HDE.VolumeWidget_R other) : 
                base(other) {
            this.Value = other.Value;
            this.Index = other.Index;
        }
        
        protected  override global::VL.Core.IVLObject __With__(global::System.Collections.Generic.IReadOnlyDictionary<string, object> values) {
            // For each key, GetValueOrExisting takes the value from the dictionary when the key is
            // present and otherwise falls back to the current field. __WITH__ then decides between
            // returning this instance and returning a copy.
            return __WITH__(global::VL.AppServices.CompilationHelper.GetValueOrExisting<global::VL.Audio.AudioSignal>(values, "Value", ref this.Value), global::VL.AppServices.CompilationHelper.GetValueOrExisting<int>(values, "Index", ref this.Index));
        }
        
        internal global::_VL_Audio_HDE_.Audio.HDE.VolumeWidget_R __WITH__(global::VL.Audio.AudioSignal Value, int Index) {
            var self = this;
            #pragma warning disable 162, 219, 164
            global::_VL_Audio_HDE_.Audio.HDE.VolumeWidget_R __result__;
            #pragma warning restore 162, 219, 164
            // Same rule as Update: equal values return this instance, and any difference produces
            // a modified copy.
            if ((global::System.Object.Equals(Value, this.Value) && (Index == this.Index))) {
                __result__ = self;
            }
            else {
                __result__ = new global::_VL_Audio_HDE_.Audio.HDE.VolumeWidget_R (self);
                __result__.Value = Value;
                __result__.Index = Index;
            }
            self = __result__;
            return self;
        }
        
        /// <summary>
        /// Keys are compared with exact, case-sensitive string equality.
        /// </summary>
        protected  override object __ReadProperty__(string key) {
            if ((key == "Value")) {
                return Value;
            }
            if ((key == "Index")) {
                return Index;
            }
            // Any key other than "Value" or "Index" yields null.
            return default(object);
        }
    }
}
