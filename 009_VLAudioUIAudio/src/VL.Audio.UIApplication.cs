/*
 * Defines an audio UI application object that holds no state of its own. Create and CreateDefault
 * each build a fresh instance with a new identity and a node context tagged with this type's
 * definition ids, then hand off to the instance methods __Create__ and __CreateDefault__, which
 * return that same instance. Update, __With__ and __WITH__ also return the instance unchanged, and
 * __ReadProperty__ answers null for every key. Disposing through IDisposable makes the object's
 * app host current if none is, then runs the public Dispose.
 */
#nullable enable
#pragma warning disable 1591


namespace _VL_Audio_UI_.Audio
{
    [System.Serializable]
    [VL.AppServices.CompilerServices.ElementAttribute(DocumentId = "FdvhOQsiIB4NKB1rujALP9", PersistentId = "RQClDGgFwk5NE2LVQif861", Name = "VL.Audio.UIApplication")]
    [VL.Core.CompilerServices.NameAttribute("VL.Audio.UIApplication")]
    [VL.Core.Import.CategoryAttribute("Audio")]
    [VL.Core.Import.SmellAttribute((VL.Core.SymbolSmell)8)]
    public sealed class VL_Audio_UIApplication_P : VL.Core.PatchedObject<global::_VL_Audio_UI_.Audio.VL_Audio_UIApplication_P>, global::System.IDisposable
    {
        /// <summary>
        /// Per-thread marker for the instance CreateDefault is building; a nested CreateDefault on
        /// the same thread can see it and treat the call as recursive.
        /// </summary>
        [global::System.ThreadStaticAttribute]
        private static global::_VL_Audio_UI_.Audio.VL_Audio_UIApplication_P? @__instanceBeingConstructed__;
        [VL.Core.CompilerServices.CreateNewAttribute]
        [VL.AppServices.CompilerServices.ElementAttribute(DocumentId = "FdvhOQsiIB4NKB1rujALP9", PersistentId = "GmDqOeYwtLpOr1hG1b8PU7", Name = "Create")]
        [VL.Core.CompilerServices.ShowCategoryAttribute(true)]
        [VL.Core.Import.SmellAttribute((VL.Core.SymbolSmell)8)]
        [return:  VL.Core.Import.PinAttribute(IsState = true)]
        public static global::_VL_Audio_UI_.Audio.VL_Audio_UIApplication_P Create([VL.Core.Import.PinAttribute(Name = "Node Context", Visibility = (VL.Model.PinVisibility)2)] VL.Core.NodeContext @Node_Context)
        {
            // The caller's context is re-tagged with this type's definition and persistent ids
            // before the node is built, so the new node carries them.
            @Node_Context = @Node_Context.WithDefinitionId("FdvhOQsiIB4NKB1rujALP9", "RQClDGgFwk5NE2LVQif861");
            var @node = new global::_VL_Audio_UI_.Audio.VL_Audio_UIApplication_P(@Node_Context, global::VL.Core.PatchedObject.NewIdentity());
            var @self = @node;
            return @self.__Create__(@Node_Context);
        }
        [VL.Core.CompilerServices.CreateDefaultAttribute]
        [VL.AppServices.CompilerServices.ElementAttribute(Name = "CreateDefault")]
        [VL.Core.CompilerServices.ShowCategoryAttribute(true)]
        [VL.Core.Import.SmellAttribute((VL.Core.SymbolSmell)8)]
        [return:  VL.Core.Import.PinAttribute(IsState = true)]
        public static global::_VL_Audio_UI_.Audio.VL_Audio_UIApplication_P CreateDefault()
        {
            // A re-entrant CreateDefault on this thread gets the pending instance through
            // ReportRecursive instead of building another one, which would recurse without end.
            if((object?)@__instanceBeingConstructed__ != null) {
                return VL.AppServices.CompilationHelper.ReportRecursive(@__instanceBeingConstructed__);
            }
            try {
                // The assignment stores the new instance in the marker before __CreateDefault__
                // runs, so any recursion during that call is detected.
                return (@__instanceBeingConstructed__ = new VL_Audio_UIApplication_P(VL.Core.NodeContext.CurrentRoot.WithDefinitionId("FdvhOQsiIB4NKB1rujALP9", "RQClDGgFwk5NE2LVQif861"), VL.Core.PatchedObject.NewIdentity())).__CreateDefault__();
            }
            finally{
                // Cleared in finally so that, even after an exception, a later call on this thread
                // is not misreported as recursive.
                @__instanceBeingConstructed__ = null;
            }
        }
        [VL.AppServices.CompilerServices.ElementAttribute(DocumentId = "FdvhOQsiIB4NKB1rujALP9", PersistentId = "MvAAhkO1joUPTyc2IjcTGo", Name = "Update")]
        [VL.Core.CompilerServices.ShowCategoryAttribute(true)]
        [VL.Core.Import.SmellAttribute((VL.Core.SymbolSmell)8)]
        [return:  VL.Core.Import.PinAttribute(IsState = true)]
        public global::_VL_Audio_UI_.Audio.VL_Audio_UIApplication_P Update()
        {
            // Has no inputs or fields to refresh, so every call yields the same instance.
            return this;
        }
        [VL.Core.Import.SmellAttribute((VL.Core.SymbolSmell)8)]
        [return:  VL.Core.Import.PinAttribute(IsState = true)]
        public global::_VL_Audio_UI_.Audio.VL_Audio_UIApplication_P @__Create__([VL.Core.Import.PinAttribute(Name = "Node Context", Visibility = (VL.Model.PinVisibility)2)] VL.Core.NodeContext @Node_Context)
        {
            // Throws InsufficientExecutionStackException when the stack is nearly used up, rather
            // than letting deep nesting overflow the stack.
            System.Runtime.CompilerServices.RuntimeHelpers.EnsureSufficientExecutionStack();
            return this;
        }
        [VL.Core.Import.SmellAttribute((VL.Core.SymbolSmell)8)]
        [return:  VL.Core.Import.PinAttribute(IsState = true)]
        public global::_VL_Audio_UI_.Audio.VL_Audio_UIApplication_P @__CreateDefault__()
        {
            return this;
        }
        public void Dispose()
        {
        }
        void global::System.IDisposable.Dispose()
        {
            // Makes this object's app host current only when none is; the using block disposes the
            // returned handle once Dispose has run.
            using (var __appHost__ = base.@__GetAppHost__().MakeCurrentIfNone())
            {
                this.Dispose();
            }
        }
        public VL_Audio_UIApplication_P()
        {
        }
        public VL_Audio_UIApplication_P(VL.Core.NodeContext context, uint identity) : base(context, identity)
        {
        }
        public VL_Audio_UIApplication_P(global::_VL_Audio_UI_.Audio.VL_Audio_UIApplication_P other) : base(other)
        {
        }
        protected override VL.Core.IVLObject __With__(global::System.Collections.Generic.IReadOnlyDictionary<global::System.String, global::System.Object> values)
        {
            // The values dictionary is ignored because the type has no properties to set, so the
            // result is this instance.
            return this.@__WITH__();
        }
        internal global::_VL_Audio_UI_.Audio.VL_Audio_UIApplication_P @__WITH__()
        {
            var @__result__ = this;
            return @__result__;
        }
        protected override global::System.Object? __ReadProperty__(global::System.String key)
        {
            // There are no readable properties, so any key, known or not, yields null.
            return null;
        }
    }
}
