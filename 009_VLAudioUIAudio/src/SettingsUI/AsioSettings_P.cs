/*
 * Combines a SampleRate_P child and a Ranges_P child into one ImGui settings node that draws from
 * an AudioSettings_R input and a UI-state channel. Create or CreateDefault builds both children.
 * Update runs SampleRate first and then Ranges, passing the ImGui context from one to the next.
 * When the node context is immutable, Update and __WITH__ return a copy holding the new children
 * only if either child changed; otherwise they overwrite the fields in place. Dispose releases
 * both children.
 */
using System;
using System.Collections.Generic;
using VL.Lib.Basics.Resources;
using VL.Core;
using VL.Core.Diagnostics;
using VL.Core.Import;

namespace _VL_Audio_UI_.Audio.SettingsUI
{
    [System.Serializable]
    [VL.Core.CompilerServices.NameAttribute("AsioSettings")]
    [VL.AppServices.CompilerServices.ElementAttribute(Name = "AsioSettings", DocumentId = "FdvhOQsiIB4NKB1rujALP9", PersistentId = "Jqu9fTxZijzTyNMYVpLt2E")]
    [VL.Core.Import.SmellAttribute((VL.Core.SymbolSmell)8)]
    public sealed class AsioSettings_P : VL.Core.PatchedObject<AsioSettings_P>, System.IDisposable
    {
        [VL.Core.CompilerServices.CreateNewAttribute]
        [VL.AppServices.CompilerServices.ElementAttribute(Name = "Create", DocumentId = "FdvhOQsiIB4NKB1rujALP9", PersistentId = "Mi7S7kwVHOrPbCY5RrwKjr")]
        [VL.Core.CompilerServices.ShowCategoryAttribute(true)]
        [VL.Core.Import.SmellAttribute((VL.Core.SymbolSmell)24)]
        [return: VL.Core.Import.PinAttribute(IsState = true)]
        public static AsioSettings_P Create([VL.Core.Import.PinAttribute(Name = "Node Context", Visibility = (VL.Model.PinVisibility)2)] VL.Core.NodeContext Node_Context)
        {
            // Stamps the incoming context with this definition's document and persistent ids, so
            // the sub-contexts that __Create__ makes for the children derive from it.
            Node_Context = Node_Context.WithDefinitionId("FdvhOQsiIB4NKB1rujALP9", "Jqu9fTxZijzTyNMYVpLt2E");
            var newInstanceID = NewIdentity();
            var @this = new AsioSettings_P(Node_Context, newInstanceID);
            // __Create__ fills both child fields on this same instance and returns it.
            return @this.__Create__(Node_Context);
        }

        /// <summary>
        /// Per-thread marker for the instance CreateDefault is building, so a nested CreateDefault
        /// of this type on the same thread is caught as recursion rather than looping forever.
        /// </summary>
        [ThreadStatic]
        static AsioSettings_P __instanceBeingConstructed__;

        [VL.Core.CompilerServices.CreateDefaultAttribute]
        [VL.AppServices.CompilerServices.ElementAttribute(Name = "CreateDefault")]
        [VL.Core.CompilerServices.ShowCategoryAttribute(true)]
        [VL.Core.Import.SmellAttribute((VL.Core.SymbolSmell)24)]
        [return: VL.Core.Import.PinAttribute(IsState = true)]
         public static AsioSettings_P CreateDefault()
         {
            // Re-entry during construction is reported through the helper instead of building
            // another instance.
            if (__instanceBeingConstructed__ != null)
                 return VL.AppServices.CompilationHelper.ReportRecursive(__instanceBeingConstructed__);
             try
             {
                 // No context is passed in here, so the current root context is used and stamped
                 // with this definition's ids.
                 var nodeContext = VL.Core.NodeContext.CurrentRoot.WithDefinitionId("FdvhOQsiIB4NKB1rujALP9", "Jqu9fTxZijzTyNMYVpLt2E");
                 var newInstanceId = NewIdentity();
                 return (__instanceBeingConstructed__ = new AsioSettings_P(nodeContext, newInstanceId)).__CreateDefault__();
             }
             finally
             {
                 // Cleared in finally, so a throw during construction does not make later calls on
                 // this thread look recursive.
                 __instanceBeingConstructed__ = null;
             }
         }

        [VL.AppServices.CompilerServices.ElementAttribute(Name = "Update", DocumentId = "FdvhOQsiIB4NKB1rujALP9", PersistentId = "PwInWNqnNFcN6TJX6bmUTJ")]
        [VL.Core.CompilerServices.ShowCategoryAttribute(true)]
        [VL.Core.Import.SmellAttribute((VL.Core.SymbolSmell)24)]
        [return: VL.Core.Import.PinAttribute(IsState = true)]
        public AsioSettings_P Update([VL.Core.Import.PinAttribute(Name = "Context")] VL.ImGui.Context Context_In, [VL.Core.Import.PinAttribute(Name = "Input")] AudioSettings_R Input_In, [VL.Core.Import.PinAttribute(Name = "UI state")] VL.Lib.Reactive.IChannel<AudioSettings_R> UI_state_In, [VL.Core.Import.PinAttribute(Name = "Context")] out VL.ImGui.Context Context_Out)
        {
            // SampleRate runs first, and its output context @__c0 becomes the input context for
            // Ranges, so its widgets are emitted before the ranges.
            var @__p_AqMwKcvaWwxMsfFlRKIwdc = this.__p_AqMwKcvaWwxMsfFlRKIwdc.Update(Context_In, Input_In, UI_state_In, out var @__c0);
            var @__p_EDS5Ax4uRz7NN9lPeG51tq = this.__p_EDS5Ax4uRz7NN9lPeG51tq.Update(@__c0, Input_In, UI_state_In, out var @__c1);
            Context_Out = @__c1;
            var @this = this;
            // In an immutable context, this instance is never mutated and a changed state comes
            // back as a new object.
            if (this.__GetContext__().IsImmutable)
            {
                // object.Equals compares each returned child with the stored one; if both match,
                // the original instance is returned unchanged.
                if (!(object.Equals(@__p_AqMwKcvaWwxMsfFlRKIwdc, this.__p_AqMwKcvaWwxMsfFlRKIwdc) && object.Equals(@__p_EDS5Ax4uRz7NN9lPeG51tq, this.__p_EDS5Ax4uRz7NN9lPeG51tq)))
                {
                    // The copy constructor carries over both fields, and the new children then
                    // replace them on the copy only.
                    @this = new AsioSettings_P(this);
                    @this.__p_AqMwKcvaWwxMsfFlRKIwdc = @__p_AqMwKcvaWwxMsfFlRKIwdc;
                    @this.__p_EDS5Ax4uRz7NN9lPeG51tq = @__p_EDS5Ax4uRz7NN9lPeG51tq;
                }
            }
            else
            {
                // In a mutable context, the children are stored in place and the method returns
                // this same instance.
                this.__p_AqMwKcvaWwxMsfFlRKIwdc = @__p_AqMwKcvaWwxMsfFlRKIwdc;
                this.__p_EDS5Ax4uRz7NN9lPeG51tq = @__p_EDS5Ax4uRz7NN9lPeG51tq;
            }
            return @this;
        }

    	/// <summary>
    	/// SampleRate child, owned by this node and released in Dispose.
    	/// </summary>
    	[VL.AppServices.CompilerServices.ElementAttribute(Name = "SampleRate", DocumentId = "FdvhOQsiIB4NKB1rujALP9", PersistentId = "AqMwKcvaWwxMsfFlRKIwdc", IsManaged = true, IsAutoGenerated = true)]
    	public Audio.SettingsUI.SampleRate_P __p_AqMwKcvaWwxMsfFlRKIwdc;

    	/// <summary>
    	/// Ranges child, read and written under the key "__p_EDS8Tv2hRd6HJ0pWxE63vx", which matches
    	/// its PersistentId.
    	/// </summary>
    	[VL.AppServices.CompilerServices.ElementAttribute(Name = "Ranges", DocumentId = "FdvhOQsiIB4NKB1rujALP9", PersistentId = "EDS8Tv2hRd6HJ0pWxE63vx", IsManaged = true, IsAutoGenerated = true)]
    	public Audio.SettingsUI.Ranges_P __p_EDS5Ax4uRz7NN9lPeG51tq;

        [VL.Core.Import.SmellAttribute((VL.Core.SymbolSmell)24)]
        [return: VL.Core.Import.PinAttribute(IsState = true)]
        public AsioSettings_P __Create__([VL.Core.Import.PinAttribute(Name = "Node Context", Visibility = (VL.Model.PinVisibility)2)] VL.Core.NodeContext Node_Context)
        {
            // Throws InsufficientExecutionStackException when the stack is nearly exhausted,
            // instead of letting deep nesting overflow it.
            System.Runtime.CompilerServices.RuntimeHelpers.EnsureSufficientExecutionStack();
            var @__ctx = Node_Context;
            Ranges_P @__p_EDS5Ax4uRz7NN9lPeG51tq = default;
            // Ranges is created before SampleRate, the reverse of Update's order, and each child
            // gets a sub-context keyed by its own persistent id.
            @__p_EDS5Ax4uRz7NN9lPeG51tq = Audio.SettingsUI.Ranges_P.Create(@__ctx.CreateSubContext("FdvhOQsiIB4NKB1rujALP9", "EDS8Tv2hRd6HJ0pWxE63vx"));
            SampleRate_P @__p_AqMwKcvaWwxMsfFlRKIwdc = default;
            @__p_AqMwKcvaWwxMsfFlRKIwdc = Audio.SettingsUI.SampleRate_P.Create(@__ctx.CreateSubContext("FdvhOQsiIB4NKB1rujALP9", "AqMwKcvaWwxMsfFlRKIwdc"));
            var @__result = this;
            // Fields are assigned only after both children exist, so a throw from either Create
            // leaves this instance's fields untouched.
            this.__p_EDS5Ax4uRz7NN9lPeG51tq = @__p_EDS5Ax4uRz7NN9lPeG51tq;
            this.__p_AqMwKcvaWwxMsfFlRKIwdc = @__p_AqMwKcvaWwxMsfFlRKIwdc;
            return @__result;
        }

        [VL.Core.Import.SmellAttribute((VL.Core.SymbolSmell)24)]
        [return: VL.Core.Import.PinAttribute(IsState = true)]
        public AsioSettings_P __CreateDefault__()
        {
            var @__result = this;
            // Defaults are built without node contexts, mirroring CreateDefault above.
            this.__p_AqMwKcvaWwxMsfFlRKIwdc = Audio.SettingsUI.SampleRate_P.CreateDefault();
            this.__p_EDS5Ax4uRz7NN9lPeG51tq = Audio.SettingsUI.Ranges_P.CreateDefault();
            return @__result;
        }

        /// <summary>
        /// Leaves both children null until __Create__ or __CreateDefault__ runs.
        /// </summary>
        public AsioSettings_P()
        {
        }

        public AsioSettings_P(VL.Core.NodeContext context, uint identity) : base (context, identity)
        {
        }

        /// <summary>
        /// Copies both child references from other; Update and __WITH__ then replace the changed
        /// ones on the copy.
        /// </summary>
        public AsioSettings_P(AsioSettings_P other) : base (other)
        {
            __p_AqMwKcvaWwxMsfFlRKIwdc = other.__p_AqMwKcvaWwxMsfFlRKIwdc;
            __p_EDS5Ax4uRz7NN9lPeG51tq = other.__p_EDS5Ax4uRz7NN9lPeG51tq;
        }

        protected override VL.Core.IVLObject __With__(IReadOnlyDictionary<string, object> values)
        {
            // Each child is looked up in values by its key, with the current field passed as the
            // fallback, and the pair is then applied through __WITH__ under the usual immutability
            // rules.
            return __WITH__(VL.AppServices.CompilationHelper.GetValueOrExisting(values, "__p_AqMwKcvaWwxMsfFlRKIwdc", ref this.__p_AqMwKcvaWwxMsfFlRKIwdc), VL.AppServices.CompilationHelper.GetValueOrExisting(values, "__p_EDS8Tv2hRd6HJ0pWxE63vx", ref this.__p_EDS5Ax4uRz7NN9lPeG51tq));
        }

        internal AsioSettings_P __WITH__(SampleRate_P __p_AqMwKcvaWwxMsfFlRKIwdc, Ranges_P __p_EDS5Ax4uRz7NN9lPeG51tq)
        {
            var @this = this;
            // Same copy-or-mutate rule as Update: immutable contexts yield a new instance only
            // when a child differs by object.Equals.
            if (this.__GetContext__().IsImmutable)
            {
                if (!(object.Equals(__p_AqMwKcvaWwxMsfFlRKIwdc, this.__p_AqMwKcvaWwxMsfFlRKIwdc) && object.Equals(__p_EDS5Ax4uRz7NN9lPeG51tq, this.__p_EDS5Ax4uRz7NN9lPeG51tq)))
                {
                    @this = new AsioSettings_P(this);
                    @this.__p_AqMwKcvaWwxMsfFlRKIwdc = __p_AqMwKcvaWwxMsfFlRKIwdc;
                    @this.__p_EDS5Ax4uRz7NN9lPeG51tq = __p_EDS5Ax4uRz7NN9lPeG51tq;
                }
            }
            else
            {
                this.__p_AqMwKcvaWwxMsfFlRKIwdc = __p_AqMwKcvaWwxMsfFlRKIwdc;
                this.__p_EDS5Ax4uRz7NN9lPeG51tq = __p_EDS5Ax4uRz7NN9lPeG51tq;
            }
            return @this;
        }

        protected override object __ReadProperty__(string key)
        {
            // Keys match those used by __With__; any other key yields null.
            switch (key)
            {
                case "__p_AqMwKcvaWwxMsfFlRKIwdc":
                    return __p_AqMwKcvaWwxMsfFlRKIwdc;
                case "__p_EDS8Tv2hRd6HJ0pWxE63vx":
                    return __p_EDS5Ax4uRz7NN9lPeG51tq;
            }
            return null;
        }

        public void Dispose()
        {
            // The try block is empty; disposal happens in finally.
            try
             {
             }
             finally
             {
                // Each child goes through the shielded helper, and the calls run in sequence,
                // SampleRate before Ranges.
                VL.AppServices.CompilationHelper.ShieldedDisposeForManagedFields(__p_AqMwKcvaWwxMsfFlRKIwdc);
                VL.AppServices.CompilationHelper.ShieldedDisposeForManagedFields(__p_EDS5Ax4uRz7NN9lPeG51tq);
             }
        }

        void System.IDisposable.Dispose()
         {
        	// Makes this object's app host current only if none is current, so disposal runs
        	// inside a host frame; the frame is released after Dispose returns.
        	using (var frame = this.__GetAppHost__().MakeCurrentIfNone())
        	{
                Dispose();
        	}
        }
    }
}
