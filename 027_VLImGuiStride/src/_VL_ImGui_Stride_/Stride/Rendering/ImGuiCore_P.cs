/*
 * Holds one ImGuiRenderer as the state of a node and drives it. Create builds the renderer on a
 * sub-context of the given node context and stores it in Instance. CreateDefault leaves Instance
 * null and uses a thread-static marker to catch re-entrant construction. Each Update call pushes
 * the widget tree, docking flag, fonts, fullscreen flag and style into the stored renderer and
 * hands it out. Dispose_ releases the renderer, and __WITH__ either copies or mutates the object
 * depending on whether its context is immutable.
 */
using System.Runtime.CompilerServices;

namespace _VL_ImGui_Stride_.Stride.Rendering
{
    [global::System.SerializableAttribute()]
    [global::VL.AppServices.CompilerServices.ElementAttribute(DocumentId="LTMuueehnlcOu3uIJ8HPh5", PersistentId="FOoxLuo3mtUCPwd3XLuzMz", Name="ImGuiCore")]
    [global::VL.Core.CompilerServices.NameAttribute("ImGuiCore")]
    [global::VL.Core.Import.SmellAttribute(((global::VL.Core.SymbolSmell)(8)))]
    public sealed class ImGuiCore_P : global::VL.Core.PatchedObject<ImGuiCore_P>, global::System.IDisposable
    {
        /// <summary>
        /// Marks the instance whose default construction is in progress. Because the field is
        /// thread-static, each thread tracks its own construction, and calls on other threads are
        /// not reported as recursive.
        /// </summary>
        [global::System.ThreadStaticAttribute()]
        private static ImGuiCore_P __instanceBeingConstructed__;
        
        [global::VL.AppServices.CompilerServices.ElementAttribute(DocumentId="LTMuueehnlcOu3uIJ8HPh5", PersistentId="E3NhKEJ14lON0a6kjHZT38", Name="Instance")]
        public global::VL.ImGui.ImGuiRenderer Instance;
        
        [global::VL.Core.CompilerServices.CreateNewAttribute()]
        [global::VL.AppServices.CompilerServices.ElementAttribute(DocumentId="LTMuueehnlcOu3uIJ8HPh5", PersistentId="HTcjYVojQb0M5nDP7whhdK", Name="Create")]
        [global::VL.Core.CompilerServices.ShowCategoryAttribute(true)]
        [global::VL.Core.Import.SmellAttribute(((global::VL.Core.SymbolSmell)(8)))]
        [return: global::VL.Core.Import.PinAttribute(IsState=true)]
        public static ImGuiCore_P Create([global::VL.Core.Import.PinAttribute(Name="Node Context", Visibility=global::VL.Model.PinVisibility.Hidden)] global::VL.Core.NodeContext Node_Context)
        {
            // Tags the context with this definition's ids before the instance exists, so that the
            // sub-context created in __Create__ derives from it.
            Node_Context = Node_Context.WithDefinitionId("LTMuueehnlcOu3uIJ8HPh5", "FOoxLuo3mtUCPwd3XLuzMz");
            var @__instance = new _VL_ImGui_Stride_.Stride.Rendering.ImGuiCore_P(Node_Context, VL.Core.PatchedObject.NewIdentity());
            // __Create__ returns the same object it is called on, so Create hands back the freshly
            // built instance with Instance filled.
            return @__instance.__Create__(Node_Context);
        }
        
        [global::VL.Core.CompilerServices.CreateDefaultAttribute()]
        [global::VL.AppServices.CompilerServices.ElementAttribute(Name="CreateDefault")]
        [global::VL.Core.CompilerServices.ShowCategoryAttribute(true)]
        [global::VL.Core.Import.SmellAttribute(((global::VL.Core.SymbolSmell)(8)))]
        [return: global::VL.Core.Import.PinAttribute(IsState=true)]
        public static _VL_ImGui_Stride_.Stride.Rendering.ImGuiCore_P CreateDefault()
        {
            // A call that re-enters on this thread while a default instance is still being built
            // does not build a second one. It is passed to ReportRecursive together with the
            // pending instance.
            if (__instanceBeingConstructed__ is not null)
            {
                return global::VL.AppServices.CompilationHelper.ReportRecursive(__instanceBeingConstructed__);
            }
            
            try
            {
                // The field is assigned before __CreateDefault__ runs, so any re-entrant call made
                // during that step already sees the pending instance.
                return (__instanceBeingConstructed__ = new _VL_ImGui_Stride_.Stride.Rendering.ImGuiCore_P(global::VL.Core.NodeContext.CurrentRoot.WithDefinitionId("LTMuueehnlcOu3uIJ8HPh5", "FOoxLuo3mtUCPwd3XLuzMz"), VL.Core.PatchedObject.NewIdentity())).__CreateDefault__();
            }
            finally
            {
                // Runs in finally so the marker is cleared even when construction throws.
                // Otherwise every later call on this thread would be treated as recursive.
                __instanceBeingConstructed__ = null;
            }
        }
        
        [global::VL.AppServices.CompilerServices.ElementAttribute(DocumentId="LTMuueehnlcOu3uIJ8HPh5", PersistentId="VPNWZC9WIxkNKSTFmW8zTf", Name="Update")]
        [global::VL.Core.CompilerServices.ShowCategoryAttribute(true)]
        [global::VL.Core.Import.SmellAttribute(((global::VL.Core.SymbolSmell)(8)))]
        [return: global::VL.Core.Import.PinAttribute(Name="State Output", IsState=true)]
        public _VL_ImGui_Stride_.Stride.Rendering.ImGuiCore_P Update([global::VL.Core.Import.PinAttribute(Name="Input")] global::VL.ImGui.Widget Input_In, [global::VL.Core.Import.PinAttribute(Name="Docking Enabled")] bool Docking_Enabled_In, [global::VL.Core.Import.PinAttribute(Name="Fonts")] global::VL.Lib.Collections.Spread<global::VL.ImGui.FontConfig> Fonts_In, [global::VL.AppServices.CompilerServices.SerializedDefaultValueAttribute("True", false)] [global::VL.Core.Import.PinAttribute(Name="Add Fullscreen Window")] bool Add_Fullscreen_Window_In, [global::VL.Core.Import.PinAttribute(Name="Style")] global::VL.ImGui.IStyle Style_In, [global::VL.Core.Import.PinAttribute(Name="Output")] out global::VL.ImGui.ImGuiRenderer Output_Out)
        {
            // Reads the renderer stored by __Create__. The call forwards all five inputs to it
            // every frame.
            var @_reg_cache_ = Instance;
            @_reg_cache_.Update(Input_In, Docking_Enabled_In, Fonts_In, Add_Fullscreen_Window_In, Style_In);
            
            // Output is the very object held in Instance, not a copy, so downstream nodes share
            // the renderer this state owns.
            Output_Out = @_reg_cache_;
            // The state is kept in place rather than copied, so the returned state is always this
            // object.
            return this;
        }
        
        [global::VL.Core.Import.SmellAttribute(((global::VL.Core.SymbolSmell)(8)))]
        [return: global::VL.Core.Import.PinAttribute(IsState=true)]
        public _VL_ImGui_Stride_.Stride.Rendering.ImGuiCore_P __Create__([global::VL.Core.Import.PinAttribute(Name="Node Context", Visibility=global::VL.Model.PinVisibility.Hidden)] global::VL.Core.NodeContext Node_Context)
        {
            // Throws InsufficientExecutionStackException when the stack is nearly exhausted,
            // instead of overflowing on deeply nested construction.
            global::System.Runtime.CompilerServices.RuntimeHelpers.EnsureSufficientExecutionStack();
            
            var @_ncI = Node_Context;
            // The renderer gets its own sub-context, derived from this node's context.
            var @_reg_cache_ = new global::VL.ImGui.ImGuiRenderer(@_ncI.CreateSubContext("LTMuueehnlcOu3uIJ8HPh5", "Ny1kHAWBmeSSnfWOZXSTm6"));
            
            var @state = this;
            @state.@Instance = @_reg_cache_;
            return @state;
        }
        
        [global::VL.AppServices.CompilerServices.ElementAttribute(DocumentId="LTMuueehnlcOu3uIJ8HPh5", PersistentId="Slhf9cd70JUNUwaF4MlA1X", Name="Dispose")]
        [global::VL.Core.CompilerServices.ShowCategoryAttribute(true)]
        [global::VL.Core.CompilerServices.NameAttribute("Dispose")]
        [global::VL.Core.Import.SmellAttribute(((global::VL.Core.SymbolSmell)(8)))]
        [return: global::VL.Core.Import.PinAttribute(IsState=true)]
        public _VL_ImGui_Stride_.Stride.Rendering.ImGuiCore_P Dispose_()
        {
            // This is a no-op for a default-created instance, because Instance is null there.
            Instance?.Dispose();
            return this;
        }
        
        [global::VL.Core.Import.SmellAttribute(((global::VL.Core.SymbolSmell)(8)))]
        [return: global::VL.Core.Import.PinAttribute(IsState=true)]
        public _VL_ImGui_Stride_.Stride.Rendering.ImGuiCore_P __CreateDefault__()
        {
            var @state = this;
            @state.@Instance = null;
            return @state;
        }
        
        /// <summary>
        /// Makes the app host current if none is, so Dispose_ runs with a current host. The scope
        /// is released when the using block ends.
        /// </summary>
        void global::System.IDisposable.Dispose()
        {
            using (var @_frame_ = __GetAppHost__().MakeCurrentIfNone())
            {
                Dispose_();
            }
        }
        
        public ImGuiCore_P() : 
                base()
        {
        }
        
        public ImGuiCore_P(global::VL.Core.NodeContext context, uint identity) : 
                base(context, identity)
        {
        }
        
        public ImGuiCore_P(ImGuiCore_P other) : 
                base(other)
        {
            // Copies share one renderer reference, so disposing either copy disposes the renderer
            // the other still holds.
            @Instance = other.@Instance;
        }
        
        protected override global::VL.Core.IVLObject __With__(global::System.Collections.Generic.IReadOnlyDictionary<string, object> values)
        {
            // Takes the value stored under the key "Instance" from values, falling back to the
            // current field, and applies it through __WITH__.
            return __WITH__(global::VL.AppServices.CompilationHelper.GetValueOrExisting(values, "Instance", ref @Instance));
        }
        
        internal ImGuiCore_P __WITH__(global::VL.ImGui.ImGuiRenderer @Instance)
        {
            _VL_ImGui_Stride_.Stride.Rendering.ImGuiCore_P @__state = this;
            
            // An immutable context gets copy-on-write behaviour. A mutable one has its field
            // overwritten in place, and this is returned.
            if (@__GetContext__().IsImmutable)
            {
                // When the new renderer equals the current one, no copy is made and the same
                // object is returned.
                if (global::System.Object.Equals(@Instance, this.@Instance))
                {
                    // Nothing changed, return this instance
                }
                else
                {
                    // The copy constructor first shares the old renderer, and the next line then
                    // replaces it on the copy only, so the original keeps its value.
                    @__state = new ImGuiCore_P(this);
                    @__state.@Instance = @Instance;
                }
            }
            else
            {
                this.@Instance = @Instance;
            }
            return @__state;
        }
        
        protected override object __ReadProperty__(string key)
        {
            // "Instance" is the only key this method knows. Any other key, including unknown or
            // misspelled ones, yields null.
            switch (key)
            {
                case "Instance":
                    return @Instance;
                default:
                    return null;
            }
        }
    }
}
