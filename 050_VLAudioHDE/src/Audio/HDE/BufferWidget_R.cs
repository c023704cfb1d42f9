/*
 * Holds one audio buffer as an immutable widget value whose UI view is built on request. Instances
 * come from Create, which takes a node context, or from CreateDefault, which caches one shared
 * instance; both fill Value with Buffer_C.CreateDefault(). Update and __WITH__ never change the
 * receiver: a different value yields a copy carrying it, while an equal value returns the same
 * instance. Split and __ReadProperty__ read the value back, and __With__ sets it by the key
 * "Value". The explicit IWidget and IDisposable members make this object's app host current before
 * calling the public methods.
 */
using VL.Core;
namespace _VL_Audio_HDE_.Audio.HDE
{
    [VL.AppServices.CompilerServices.ElementAttribute(DocumentId = "RSFE1WvlyuUNvRZSB4UdJS", PersistentId = "OEgmbu6ociGOuqtxPsCetC", Name = "BufferWidget")]
    [VL.Core.CompilerServices.NameAttribute("BufferWidget")]
    [System.Serializable()]
    public sealed class BufferWidget_R : VL.Core.PatchedObject<BufferWidget_R>, VL.UI.IWidget, VL.Core.IVLObject, System.IDisposable
    {
        [VL.AppServices.CompilerServices.ElementAttribute(DocumentId = "RSFE1WvlyuUNvRZSB4UdJS", PersistentId = "LA06b4F4zyLQKw42p1prj3", Name = "Value")]
        public _VL_Audio_.Audio.Buffers.Buffer_C Value;
        
        [VL.Core.CompilerServices.CreateNewAttribute]
        [VL.Core.CompilerServices.ShowCategoryAttribute(true)]
        [VL.AppServices.CompilerServices.ElementAttribute(DocumentId = "RSFE1WvlyuUNvRZSB4UdJS", PersistentId = "Ho4YpfZ0zAlOuLUCnUPSR8", Name = "Create")]
        [return: VL.Core.Import.PinAttribute(IsState = true)]
        public static BufferWidget_R Create([VL.Core.Import.PinAttribute(Name = "Node Context", Visibility = VL.Model.PinVisibility.Hidden)] VL.Core.NodeContext Node_Context)
        {
            // The context is tied to this type's definition ids and marked immutable before the
            // instance is built.
            Node_Context = Node_Context.WithDefinitionId("RSFE1WvlyuUNvRZSB4UdJS", "OEgmbu6ociGOuqtxPsCetC").WithIsImmutable(true);
            
            var __result__ = new BufferWidget_R(Node_Context, NewIdentity());
            // __Create__ puts a default buffer into Value and returns the same instance.
            return __result__.__Create__(Node_Context);
        }
        
        [VL.Core.CompilerServices.CreateDefaultAttribute]
        [VL.Core.CompilerServices.ShowCategoryAttribute(true)]
        [VL.AppServices.CompilerServices.ElementAttribute(Name = "CreateDefault")]
        [VL.Core.Import.SmellAttribute(VL.Core.SymbolSmell.Factory)]
        [return: VL.Core.Import.PinAttribute(IsState = true)]
        public static BufferWidget_R CreateDefault()
        {
            BufferWidget_R __COMPUTE__()
            {
                // The field is ThreadStatic, so this catches only re-entry on the same thread
                // while the default is being built; such a call is reported as recursion and does
                // not build a second instance.
                if (__instanceBeingConstructed__ != null)
                    return VL.AppServices.CompilationHelper.ReportRecursive<BufferWidget_R>(__instanceBeingConstructed__);
                
                try
                {
                    // The field is assigned before __CreateDefault__ runs, so a call back into
                    // CreateDefault from inside it is detected.
                    return (__instanceBeingConstructed__ = new BufferWidget_R(VL.Core.NodeContext.CurrentRoot.WithDefinitionId("RSFE1WvlyuUNvRZSB4UdJS", "OEgmbu6ociGOuqtxPsCetC").WithIsImmutable(true), NewIdentity())).__CreateDefault__();
                    
                }
                finally
                {
                    // Cleared in finally so that an exception during construction does not make
                    // later calls look recursive.
                    __instanceBeingConstructed__ = null;
                }
            }
            
            // The default is computed on the first call only; every later call returns that same
            // cached instance.
            return __DEFAULT__ ?? (__DEFAULT__ = __COMPUTE__());
        }
        
        [VL.AppServices.CompilerServices.ElementAttribute(DocumentId = "RSFE1WvlyuUNvRZSB4UdJS", PersistentId = "FLoyFFgTNZDNp8hAEOLvRH", Name = "Update")]
        [VL.Core.CompilerServices.ShowCategoryAttribute(true)]
        [return: VL.Core.Import.PinAttribute(IsState = true)]
        public BufferWidget_R Update([VL.Core.Import.PinAttribute(Name = "Value")] _VL_Audio_.Audio.Buffers.Buffer_C Value_In)
        {
            BufferWidget_R __result__ = this;
            // object.Equals accepts null on either side, so two nulls count as equal and return
            // this unchanged.
            if (!object.Equals(Value_In, Value))
            {
                // The copy starts with the old Value, which is then replaced; the original
                // instance keeps its buffer.
                __result__ = new BufferWidget_R(this); // Implicit copy since we're writing to a member
                __result__.Value = Value_In;
            }
            
            return __result__;
        }
        
        [VL.AppServices.CompilerServices.ElementAttribute(DocumentId = "RSFE1WvlyuUNvRZSB4UdJS", PersistentId = "RQvHOV4YlfUOGc6PPCYwiZ", Name = "Split")]
        [VL.Core.CompilerServices.ShowCategoryAttribute(true)]
        [return: VL.Core.Import.PinAttribute(Visibility = VL.Model.PinVisibility.Optional, IsState = true)]
        public BufferWidget_R Split(
            [VL.Core.Import.PinAttribute(Name = "Value")] out _VL_Audio_.Audio.Buffers.Buffer_C Value_Out)
        {
            // Hands out the stored buffer reference itself, not a copy, and leaves the instance
            // unchanged.
            Value_Out = Value;
            return this;
        }
        
        [VL.Core.CompilerServices.NameAttribute("CreateView")]
        [VL.Core.CompilerServices.ShowCategoryAttribute(true)]
        [VL.AppServices.CompilerServices.ElementAttribute(DocumentId = "RSFE1WvlyuUNvRZSB4UdJS", PersistentId = "RTDxPLtBstPOGOubH7GqYD", Name = "CreateView")]
        [return: VL.Core.Import.PinAttribute(IsState = true)]
        public BufferWidget_R CreateView_([VL.Core.Import.PinAttribute(Name = "Result")] out VL.UI.IWidgetView Result_Out)
        {
            // The view gets a sub-context of this object's context under its own id; Value is not
            // passed to it here.
            var @result = Audio.HDE.BufferWidget_View_C.Create(__GetContext__().CreateSubContext("RSFE1WvlyuUNvRZSB4UdJS", "JrsCLrdHcwWUrwx9JJ5GOF"));
            Result_Out = @result;
            return this;
        }
        
        [return: VL.Core.Import.PinAttribute(IsState = true)]
        public BufferWidget_R __Create__([VL.Core.Import.PinAttribute(Name = "Node Context", Visibility = VL.Model.PinVisibility.Hidden)] VL.Core.NodeContext Node_Context)
        {
            // Throws InsufficientExecutionStackException instead of overflowing the stack when
            // construction nests too deeply.
            System.Runtime.CompilerServices.RuntimeHelpers.EnsureSufficientExecutionStack();
            
            var __SELF__ = this;
            Value = _VL_Audio_.Audio.Buffers.Buffer_C.CreateDefault();
            return __SELF__;
        }
        
        [VL.Core.Import.SmellAttribute(VL.Core.SymbolSmell.Factory)]
        [return: VL.Core.Import.PinAttribute(IsState = true)]
        public BufferWidget_R __CreateDefault__()
        {
            var __SELF__ = this;
            Value = _VL_Audio_.Audio.Buffers.Buffer_C.CreateDefault();
            return __SELF__;
        }
        
        void System.IDisposable.Dispose()
        {
            // The host is made current only when none is current, and only for the duration of the
            // using block.
            using (__GetAppHost__().MakeCurrentIfNone())
            {
                // Forwards to the public Dispose below, which does nothing.
                Dispose();
            }
        }
        
        VL.UI.IWidgetView VL.UI.IWidget.CreateView()
        {
            using (__GetAppHost__().MakeCurrentIfNone())
            {
                // The view is returned directly; the widget value returned by CreateView_ is
                // discarded.
                CreateView_(out var __result__);
                return __result__;
            }
        }

        [System.ThreadStatic()]
        private static BufferWidget_R __instanceBeingConstructed__;
        private static BufferWidget_R __DEFAULT__;
        /// <summary>
        /// Releases nothing, so disposing leaves Value as it was.
        /// </summary>
        public void Dispose() { }
        
        /// <summary>
        /// Leaves Value null; only the Create and CreateDefault paths give it a default buffer.
        /// </summary>
        public BufferWidget_R()
        {
        }
        
        public BufferWidget_R(VL.Core.NodeContext context, uint identity) : base(context, identity)
        {
        }
        
        public BufferWidget_R(BufferWidget_R other) : base(other)
        {
            // Shallow copy: both instances share the same Buffer_C reference.
            this.Value = other.Value;
        }
        
        protected override VL.Core.IVLObject __With__(System.Collections.Generic.IReadOnlyDictionary<string,object> values)
        {
            // Looks up the key "Value" in the dictionary together with the current field, then
            // goes through __WITH__, so an equal value keeps this instance.
            return __WITH__(VL.AppServices.CompilationHelper.GetValueOrExisting<_VL_Audio_.Audio.Buffers.Buffer_C>(values, "Value", ref Value));
        }
        
        internal BufferWidget_R __WITH__(_VL_Audio_.Audio.Buffers.Buffer_C Value)
        {
            var __result__ = this;
            // Same equality rule as Update: only a different buffer causes a copy.
            if (!object.Equals(Value, this.Value))
            {
                __result__ = new BufferWidget_R(this); // Implicit copy since we're writing to a member
                __result__.Value = Value;
            }
            
            return __result__;
        }

        protected override object __ReadProperty__(string key)
        {
            // "Value" is the only key recognised; any other key, including a differently cased
            // one, yields null.
            if (key == "Value")
            {
                return Value; 
            }
            else 
            {
                return default;
            }
        }
    }
}
