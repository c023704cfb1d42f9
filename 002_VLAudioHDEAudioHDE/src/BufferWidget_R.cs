/*
 * An immutable widget record that holds one Buffer_C value and is built through VL's
 * patched-object pattern. Create and CreateDefault build an instance and fill Value with a default
 * buffer. Update and __WITH__ return the same instance when the new value equals the current one;
 * otherwise they return a modified copy, so callers must keep the returned object. Split reads the
 * value back out. The widget interface's CreateView builds a BufferWidget_View_C under a
 * sub-context of this object's context, making the app host current first if none is.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using VL.AppServices;
using VL.AppServices.CompilerServices;
using VL.Core;
using VL.Core.CompilerServices;
using VL.Core.Import;
using VL.UI;
using _VL_Audio_.Audio.Buffers;
namespace _VL_Audio_HDE_.Audio.HDE
{
    [Serializable]
    [ElementAttribute(DocumentId = "RSFE1WvlyuUNvRZSB4UdJS", PersistentId = "OEgmbu6ociGOuqtxPsCetC")]
    [NameAttribute("BufferWidget")]
    public sealed class BufferWidget_R : PatchedObject<BufferWidget_R>, IWidget, IDisposable
    {
        /// <summary>
        /// Per-thread marker for the default currently being built. If it is non-null on entry,
        /// CreateDefault has been re-entered during construction on this thread.
        /// </summary>
        [ThreadStaticAttribute()]
        static BufferWidget_R __instanceBeingConstructed__;
        /// <summary>
        /// Shared default instance, built lazily by the first CreateDefault call and reused by
        /// every later call.
        /// </summary>
        static BufferWidget_R __DEFAULT__;

        [ElementAttribute(DocumentId = "RSFE1WvlyuUNvRZSB4UdJS", PersistentId = "LA06b4F4zyLQKw42p1prj3")]
        public Buffer_C Value;

        #region PatchedType - called when the type is instantiated with the correct node context

        [CreateNewAttribute]
        [ElementAttribute(DocumentId = "RSFE1WvlyuUNvRZSB4UdJS", PersistentId = "Ho4YpfZ0zAlOuLUCnUPSR8")]
        [ShowCategoryAttribute(true)]
        [return: PinAttribute(IsState = true)]
        public static BufferWidget_R Create([PinAttribute(Name = "Node Context", Visibility = VL.Model.PinVisibility.Hidden)]NodeContext Node_Context)
        {
            // Stamps the context with this type's definition ids and marks it immutable before the
            // instance is constructed.
            Node_Context = Node_Context.WithDefinitionId("RSFE1WvlyuUNvRZSB4UdJS", "OEgmbu6ociGOuqtxPsCetC").WithIsImmutable(true);

            var @this = new BufferWidget_R(Node_Context, NewIdentity());
            return @this.__Create__(Node_Context);
        }

        #endregion

        #region PatchedType - called when the type is instantiated with the default node context

        [CreateDefaultAttribute()]
        [ElementAttribute]
        [ShowCategoryAttribute(true)]
        [SmellAttribute(SymbolSmell.CreateDefaultIsWorking)]
        [return: PinAttribute(IsState = true)]
        public static BufferWidget_R CreateDefault()
        {
            // Only the first call constructs an instance, so every caller of CreateDefault
            // receives the same cached object.
            return __DEFAULT__ ?? (__DEFAULT__ = CreateDefaultImpl());

            BufferWidget_R CreateDefaultImpl()
            {
                // A nested request while construction is in progress returns what ReportRecursive
                // gives. This stops the default from building itself endlessly.
                if (__instanceBeingConstructed__ != null)
                    return CompilationHelper.ReportRecursive(__instanceBeingConstructed__);
                try
                {
                    return (__instanceBeingConstructed__ = new BufferWidget_R(NodeContext.CurrentRoot.WithDefinitionId("RSFE1WvlyuUNvRZSB4UdJS", "OEgmbu6ociGOuqtxPsCetC").WithIsImmutable(true), NewIdentity())).__CreateDefault__();
                }
                finally
                {
                    // Cleared in finally so that a throwing construction doesn't leave the marker
                    // set, which would make later calls look recursive.
                    __instanceBeingConstructed__ = null;
                }
            }
        }

        #endregion

        #region PatchedPatterns - called when the node patterns are matched

        [ElementAttribute(DocumentId = "RSFE1WvlyuUNvRZSB4UdJS", PersistentId = "FLoyFFgTNZDNp8hAEOLvRH")]
        [ShowCategoryAttribute(true)]
        [return: PinAttribute(IsState = true)]
        public BufferWidget_R Update([PinAttribute(Name = "Value")]Buffer_C Value_In)
        {
            var @this = this;
            // Compares with object.Equals, so an equal value, or null on both sides, keeps this
            // instance. For example, passing the stored buffer again returns the identical object.
            // Any other value is set on a copy, leaving this instance unchanged.
            if (!object.Equals(Value_In, Value))
            {
                @this = new BufferWidget_R(this);
                @this.Value = Value_In;
            }
            return @this;
        }

        [ElementAttribute(DocumentId = "RSFE1WvlyuUNvRZSB4UdJS", PersistentId = "RQvHOV4YlfUOGc6PPCYwiZ")]
        [ShowCategoryAttribute(true)]
        [return: PinAttribute(Visibility = VL.Model.PinVisibility.OnlyInspector, IsState = true)]
        public BufferWidget_R Split([PinAttribute(Name = "Value")]out Buffer_C Value_Out)
        {
            Value_Out = (Value);
            return this;
        }

        #endregion

        #region CreateView
        [ElementAttribute(DocumentId = "RSFE1WvlyuUNvRZSB4UdJS", PersistentId = "RTDxPLtBstPOGOubH7GqYD")]
        [ShowCategoryAttribute(true)]
        [NameAttribute("CreateView")]
        [return: PinAttribute(IsState = true)]
        public BufferWidget_R CreateView_([PinAttribute(Name = "Result")]out IWidgetView Result_Out)
        {
            // The view is created from a sub-context of this object's context only; Value is not
            // passed to it here.
            Result_Out = BufferWidget_View_C.Create(__GetContext__().CreateSubContext("RSFE1WvlyuUNvRZSB4UdJS", "JrsCLrdHcwWUrwx9JJ5GOF"));
            return this;
        }
        #endregion

        #region Constructors
        
        [return: PinAttribute(IsState = true)]
        public BufferWidget_R __Create__([PinAttribute(Name = "Node Context", Visibility = VL.Model.PinVisibility.Hidden)]NodeContext Node_Context)
        {
            // Throws InsufficientExecutionStackException when the stack is nearly exhausted,
            // instead of overflowing during deeply nested creation.
            RuntimeHelpers.EnsureSufficientExecutionStack();
            var @this = this;
            Value = Buffer_C.CreateDefault();
            return @this;
        }
        
        [SmellAttribute(SymbolSmell.CreateDefaultIsWorking)]
        [return: PinAttribute(IsState = true)]
        public BufferWidget_R __CreateDefault__()
        {
            var @this = this;
            Value = Buffer_C.CreateDefault();
            return @this;
        }
        #endregion
        #region Dispose

        /// <summary>
        /// Empty; the class releases nothing of its own.
        /// </summary>
        public void Dispose()
        {

        }

        IWidgetView IWidget.CreateView()
        {
            // Makes this object's app host current for the call when no host is current. The frame
            // is disposed when the block ends.
            using (var frame = __GetAppHost__().MakeCurrentIfNone())
            {
                CreateView_(out var result);
                return result;
            }
        }
        void IDisposable.Dispose()
        {
            using (var frame = __GetAppHost__().MakeCurrentIfNone())
            {
                Dispose();
            }
        }
        #endregion
        #region Methods
        
        #region Constructors
        public BufferWidget_R()
        {
        }
        public BufferWidget_R(NodeContext context, uint identity) : base(context, identity)
        {
        }
        /// <summary>
        /// Copies the base state through the base constructor, then assigns the other instance's
        /// Value.
        /// </summary>
        public BufferWidget_R(BufferWidget_R other) : base(other)
        {
            Value = other.Value;
        }
        protected sealed override IVLObject __With__(IReadOnlyDictionary<string, object> values)
        {
            // GetValueOrExisting takes "Value" from the dictionary when present and otherwise
            // keeps the current field. __WITH__ then applies the same copy-on-change rule as
            // Update.
            return __WITH__(CompilationHelper.GetValueOrExisting(values, "Value", ref Value));
        }
        internal BufferWidget_R __WITH__(Buffer_C Value)
        {
            var @this = this;
            if (!object.Equals(Value, this.Value))
            {
                @this = new BufferWidget_R(this);
                @this.Value = Value;
            }
            return @this;
        }
        #endregion
        protected sealed override object __ReadProperty__(string key)
        {
            // "Value" is the only key recognised; any other key yields null.
            if (key == "Value")
                return Value;
            return null;
        }

        #endregion
    }
}
