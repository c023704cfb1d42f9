/*
 * Holds an audio signal and an integer index as an immutable node state for a widget. Create and
 * CreateDefault both start with Value null and Index 0. CreateDefault builds one shared instance
 * and guards against re-entrant construction on each thread. Update and __WITH__ return the same
 * instance when the inputs are equal, and otherwise return a changed copy, so callers must keep
 * the returned object. Split reads the fields out, and CreateView_, also reached through
 * IWidget.CreateView, makes a VolumeWidget_View_C on a sub-context.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using VL.AppServices;
using VL.AppServices.CompilerServices;
using VL.Core;
using VL.Core.CompilerServices;
using VL.Core.Import;
using VL.Model;
using VL.UI;
using VL.Audio;
using VL.PatchEditor.Utils;

namespace _VL_Audio_HDE_.Audio.HDE
{
    [Serializable]
    [Element(DocumentId="RSFE1WvlyuUNvRZSB4UdJS", PersistentId="BpIHCrS0L3NE4L41m77BVl")]
    [Name("VolumeWidget")]
    public sealed class VolumeWidget_R : PatchedObject<VolumeWidget_R>, IWidget, IVLObject, IDisposable
    {
        [Element(DocumentId="RSFE1WvlyuUNvRZSB4UdJS", PersistentId="FIYLO2KUTPeL68lKLtqfel")]
        public AudioSignal Value;

        [Element(DocumentId="RSFE1WvlyuUNvRZSB4UdJS", PersistentId="FnBYuk8Z0rRMqZ0ZSWQNYk")]
        public int Index;

        [CreateNew]
        [Element(DocumentId="RSFE1WvlyuUNvRZSB4UdJS", PersistentId="HWNEiCU5TqcLqvJdEpDElK")]
        [ShowCategory(true)]
        [return: Pin(IsState=true)]
        public static VolumeWidget_R Create([Pin(Name="Node Context",Visibility=PinVisibility.Hidden)] NodeContext Node_Context)
        {
            // The context is tagged with this type's definition ids and marked immutable before
            // construction, and the reassignment means __Create__ receives that tagged context.
            var nodeContext2 = Node_Context.WithDefinitionId("RSFE1WvlyuUNvRZSB4UdJS", "BpIHCrS0L3NE4L41m77BVl").WithIsImmutable(true);
            Node_Context = nodeContext2;
            var instance = new VolumeWidget_R(Node_Context, NewIdentity());
            return instance.__Create__(Node_Context);
        }

        [CreateDefault]
        [Element]
        [ShowCategory(true)]
        [return: Pin(IsState=true)]
        [Smell(SymbolSmell.ApplicationState)]
        public static VolumeWidget_R CreateDefault()
        {
            // The default is computed once and cached in a static field shared by all threads, so
            // later calls return that same instance.
            return __DEFAULT__ ?? (__DEFAULT__ = GetComputed());
            [MethodImpl(MethodImplOptions.AggressiveInlining)]
            VolumeWidget_R GetComputed()
            {
                // A non-null value means CreateDefault was re-entered on this thread while the
                // default was still being built, and that case goes to
                // CompilationHelper.ReportRecursive instead of constructing again.
                if (__instanceBeingConstructed__ != null)
                {
                    return CompilationHelper.ReportRecursive(__instanceBeingConstructed__);
                }

                try
                {
                    return (__instanceBeingConstructed__ = new VolumeWidget_R(NodeContext.CurrentRoot.WithDefinitionId("RSFE1WvlyuUNvRZSB4UdJS", "BpIHCrS0L3NE4L41m77BVl").WithIsImmutable(true), NewIdentity())).__CreateDefault__();
                }
                finally
                {
                    // The guard is cleared in finally so that a throwing construction does not
                    // leave it set, which would make later calls look recursive.
                    __instanceBeingConstructed__ = null;
                }
            }
        }

        [Element(DocumentId="RSFE1WvlyuUNvRZSB4UdJS", PersistentId="SrVwRzx24I5NB6YkGdQAsp")]
        [ShowCategory(true)]
        [return: Pin(IsState=true)]
        public VolumeWidget_R Update([Pin(Name="Value")] AudioSignal Value_In, [Pin(Name="Index")] int Index_In)
        {
            VolumeWidget_R result;
            // object.Equals treats two nulls as equal, so Update(null, 0) on a fresh instance
            // returns it unchanged. For example, with Index 3, Update(sameSignal, 4) yields a new
            // copy with Index 4 while the original keeps 3.
            if (object.Equals(Value_In, Value) && Index_In == Index)
            {
                result = this;
            }
            else
            {
                // The copy constructor carries over the base state and both fields, and then the
                // inputs overwrite the fields, leaving the original untouched.
                var instance  = new VolumeWidget_R(this);
                instance.Value = Value_In;
                instance.Index = Index_In;
                result = instance;
            }
            return result;
        }

        [Element(DocumentId="RSFE1WvlyuUNvRZSB4UdJS", PersistentId="JpVMQQ0IJVRLNrdqmEf7qs")]
        [ShowCategory(true)]
        [return: Pin(Visibility=PinVisibility.Optional,IsState=true)]
        public VolumeWidget_R Split([Pin(Name="Value")] out AudioSignal Value_Out, [Pin(Name="Index")] out int Index_Out)
        {
            var value = Value;
            var value2 = Index;
            Value_Out = value;
            Index_Out = value2;
            return this;
        }

        [Element(DocumentId="RSFE1WvlyuUNvRZSB4UdJS", PersistentId="GqdMFacIwY6Mm0Dhe7I45n")]
        [ShowCategory(true)]
        [Name("CreateView")]
        [return: Pin(IsState=true)]
        public VolumeWidget_R CreateView_([Pin(Name="Result")] out IWidgetView Result_Out)
        {
            // Each call creates a new view on its own sub-context, and the widget itself is
            // returned unchanged.
            var reference = VolumeWidget_View_C.Create(__GetContext__().CreateSubContext("RSFE1WvlyuUNvRZSB4UdJS", "TmBZA60o257I5BXyjCP6ma"));
            Result_Out = reference;
            return this;
        }

        [return: Pin(IsState=true)]
        public VolumeWidget_R __Create__([Pin(Name="Node Context",Visibility=PinVisibility.Hidden)] NodeContext Node_Context)
        {
            // This throws InsufficientExecutionStackException when the stack is nearly exhausted,
            // instead of letting deep recursion overflow it.
            RuntimeHelpers.EnsureSufficientExecutionStack();
            var @this = this;
            Value = null;
            Index = 0;
            return @this;
        }

        [Smell(SymbolSmell.ApplicationState)]
        [return: Pin(IsState=true)]
        public VolumeWidget_R __CreateDefault__ () {
            var @this = this;
            Value = null;
            Index = 0;
            return @this;
        }

        /// <summary>
        /// Because the field is ThreadStatic, each thread has its own guard, so a construction on
        /// one thread does not trip the check on another.
        /// </summary>
        [ThreadStatic]
        static VolumeWidget_R __instanceBeingConstructed__ = null;
        static VolumeWidget_R __DEFAULT__ = null;


        #region Default constructor
        public VolumeWidget_R()
        {
        }

        public VolumeWidget_R(NodeContext context, uint identity): base(context, identity)
        {
        }

        protected override IVLObject __With__(IReadOnlyDictionary<string, Object> values)
        {
            // The looked-up pair goes through __WITH__, so values equal to the current fields give
            // back this instance rather than a copy.
            return __WITH__(values.GetValueOrExisting<AudioSignal>("Value", ref Value), values.GetValueOrExisting<int>("Index", ref Index));
        }

        protected override object __ReadProperty__(string key)
        {
            // Unknown keys yield null, the same as a null Value, so a null result alone does not
            // show whether a key exists.
            if (key == "Value")
                return Value;
            if (key == "Index")
                return Index;
            return null;
        }

        IWidgetView IWidget.CreateView() {
            // MakeCurrentIfNone makes this object's app host current only when none already is,
            // scoped to the using block around the view creation.
            using (var frame = __GetAppHost__().MakeCurrentIfNone()) {
                IWidgetView therefined9bdb98138f54d579bec0f08afc2e2d4;
                this.CreateView_(out therefined9bdb98138f54d579bec0f08afc2e2d4);
                return therefined9bdb98138f54d579bec0f08afc2e2d4;
            };
        }
        /// <summary>
        /// The method is empty, and the view returned by CreateView_ is not tracked or disposed
        /// here.
        /// </summary>
        public void Dispose()
        {
        }

        void IDisposable.Dispose()
        {
            // The explicit interface form wraps the public Dispose in the same app-host frame that
            // CreateView uses.
            using (var frame = __GetAppHost__().MakeCurrentIfNone()){
                this.Dispose();
            };
        }

        public VolumeWidget_R(VolumeWidget_R other) : base(other)
        {
            this.Value = other.Value;
            this.Index = other.Index;
        }
        #endregion
        #region Outer class
        /// <summary>
        /// It uses the same equality rule as Update, and __With__ relies on it to return this when
        /// nothing differs.
        /// </summary>
        internal VolumeWidget_R __WITH__(AudioSignal Value, int Index)
        {
            VolumeWidget_R result;
            if (object.Equals(Value, this.Value) && Index == this.Index)
            {
                result = this;
            }
            else
            {
                var instance  = new VolumeWidget_R(this);
                instance.Value = Value;
                instance.Index = Index;
                result = instance;
            }
            return result;
        }
        #endregion
    }
}
