using System;

namespace _VL_IO_OSC_HDE_.IO.OSC.Modules {

    #region PrimitiveTypes
    using VL.AppServices;
    using VL.Core;
    using VL.Core.CompilerServices;
    #endregion types

    /// <summary>
    /// Represents an instance of the VL.IO.OSC.Modules.VL.IO.OSC.HDEApplication patch.
    /// </summary>
    [Serializable]
    [VL.AppServices.CompilerServices.ElementAttribute(DocumentId = "D8hgAgQ4xJaMafGZZad20E", PersistentId = "BA5bO9jksWpAEsOCdxjWwr", Name = "VL.IO.OSC.HDEApplication")]
    [VL.Core.Import.CategoryAttribute("IO.OSC.Modules")]
    [NameAttribute("VL.IO.OSC.HDEApplication")]
    [VL.Core.Import.SmellAttribute((VL.Core.SymbolSmell)8)]
    public sealed class VL_IO_OSC_HDEApplication_P : VL.Core.PatchedObject<VL_IO_OSC_HDEApplication_P>, System.IDisposable
{
        /// <summary>
        /// Thread-static so that the recursion guard in CreateDefault only sees constructions
        /// started on the same thread.
        /// </summary>
        [ThreadStatic]
        static VL_IO_OSC_HDEApplication_P __instanceBeingConstructed__;

        [CreateNewAttribute]
        [VL.AppServices.CompilerServices.ElementAttribute(DocumentId = "D8hgAgQ4xJaMafGZZad20E", PersistentId = "FnndzCUo2m0PnD794wFQw1", Name = "Create")]
        [ShowCategory(true)]
        [VL.Core.Import.SmellAttribute((VL.Core.SymbolSmell)8)]
        [return: VL.Core.Import.Pin(IsState = true)]
        public static VL_IO_OSC_HDEApplication_P Create
        (
            [VL.Core.Import.Pin(Name = "Node Context", Visibility = VL.Model.PinVisibility.OnlyInspector)]
            VL.Core.NodeContext Node_Context
        )
        {
            // The definition ids tie the node context to this patch element, matching the ids in
            // the ElementAttribute on the class.
            Node_Context = Node_Context.WithDefinitionId("D8hgAgQ4xJaMafGZZad20E", "BA5bO9jksWpAEsOCdxjWwr");
            var __result__ = new VL_IO_OSC_HDEApplication_P(Node_Context, NewIdentity());
            
            return __result__.__Create__(Node_Context);
        }

        [CreateDefaultAttribute]
        [VL.AppServices.CompilerServices.ElementAttribute(Name = "CreateDefault")]
        [ShowCategory(true)]
        [VL.Core.Import.SmellAttribute((VL.Core.SymbolSmell)8)]
        [return: VL.Core.Import.Pin(IsState = true)]
        public static VL_IO_OSC_HDEApplication_P CreateDefault()
        {
            // A non-null value means CreateDefault is being re-entered on this thread while a
            // default instance is still being built; the recursion is reported instead of
            // recursing without end.
            if (__instanceBeingConstructed__ != null)
                return CompilationHelper.ReportRecursive(__instanceBeingConstructed__);
            try
            {
                return (__instanceBeingConstructed__ = new VL_IO_OSC_HDEApplication_P(VL.Core.NodeContext.CurrentRoot.WithDefinitionId("D8hgAgQ4xJaMafGZZad20E", "BA5bO9jksWpAEsOCdxjWwr"), VL.Core.PatchedObject.NewIdentity())).__CreateDefault__();
            }
            finally
            {
                // Cleared even when construction throws, so a failed attempt does not make every
                // later CreateDefault call on this thread report recursion.
                __instanceBeingConstructed__ = null;
            }
        }

        /// <summary>
        /// Updates this patch by pulling data from its inputs.
        /// </summary>
        [VL.AppServices.CompilerServices.ElementAttribute(DocumentId = "D8hgAgQ4xJaMafGZZad20E", PersistentId = "MQtbEMKKTPQNW8cjwRovv1", Name = "Update")]
        [ShowCategory(true)]
        [VL.Core.Import.SmellAttribute((VL.Core.SymbolSmell)8)]
        [return: VL.Core.Import.Pin(IsState = true)]
        public VL_IO_OSC_HDEApplication_P Update()
        {
            return this;
        }

        [VL.Core.Import.SmellAttribute((VL.Core.SymbolSmell)8)]
        [return: VL.Core.Import.Pin(IsState = true)]
        public VL_IO_OSC_HDEApplication_P __Create__
        (
            [VL.Core.Import.Pin(Name = "Node Context", Visibility = VL.Model.PinVisibility.OnlyInspector)]
            VL.Core.NodeContext Node_Context
        )
        {
            // Throws InsufficientExecutionStackException before the stack runs out, which keeps
            // deeply nested patch creation from crashing the process.
            System.Runtime.CompilerServices.RuntimeHelpers.EnsureSufficientExecutionStack();
            return this;
        }

        [VL.Core.Import.SmellAttribute((VL.Core.SymbolSmell)8)]
        [return: VL.Core.Import.Pin(IsState = true)]
        public VL_IO_OSC_HDEApplication_P __CreateDefault__()
        {
            
            return this;
        }

        public void Dispose() { }
        void System.IDisposable.Dispose()
        {
            // Disposal through the interface may happen outside any app host, so this patch's host
            // is made current for the duration unless one is already active.
            using (__GetAppHost__().MakeCurrentIfNone())
            {
                Dispose();
            }
        }


        public VL_IO_OSC_HDEApplication_P() { }
        public VL_IO_OSC_HDEApplication_P(VL.Core.NodeContext context, uint identity) : base(context, identity) { }

        public VL_IO_OSC_HDEApplication_P(VL_IO_OSC_HDEApplication_P other) : base(other)
        {
        }

        /// <summary>
        /// The patch has no state properties, so any set of values yields this same instance.
        /// </summary>
        protected override VL.Core.IVLObject __With__(System.Collections.Generic.IReadOnlyDictionary<string, object> values)
        {
            return __WITH__();
        }
        
        internal VL_IO_OSC_HDEApplication_P __WITH__()
        {
            return this;
        }
        
        /// <summary>
        /// No readable properties exist, so every key reads as null.
        /// </summary>
        protected override object __ReadProperty__(string key)
        {
            return null;
        }
    }

    /// <summary>
    /// Wrapper class that gives access to module constructors and operations defined
    /// by the VL.IO.OSC.Modules.VL.IO.OSC.HDEApplication patch.
    /// </summary>
    public static class _Operations_
{
        [VL.AppServices.CompilerServices.ElementAttribute(DocumentId = "D8hgAgQ4xJaMafGZZad20E", PersistentId = "UpjgHwNmSbXPo5koCq4VMB", Name = "RegisterServices")]
        [ShowCategory(false)]
        [NameAttribute("RegisterServices")]
        [VL.Core.Import.SmellAttribute((VL.Core.SymbolSmell)8)]
        public static void RegisterServices_H
        (
            [VL.Core.Import.Pin(Name = "Factory")]
            VL.Core.IVLFactory Factory_In
        )
        {
            // The root context is captured once here; each view created later gets a sub-context
            // of it, so views are placed under the root rather than under whatever context is
            // current when the factory calls back.
            VL.Core.NodeContext nc_6 = VL.Core.NodeContext.CurrentRoot;
            IVLFactory @__ref__ = Factory_In;
            // The app host is captured at registration time because the view factories run later,
            // possibly on a thread with no current host; MakeCurrentIfNone restores this one only
            // when none is active.
            var __fallback___1 = VL.Core.AppHost.Current;
#if false
            Func<global::_OSCModule_.IO.OSC.Modules.OSCModule_C, VL.Core.Reactive.IModuleView> someData_2 = 
                (global::_OSCModule_.IO.OSC.Modules.OSCModule_C Input_In_3) =>
                {
                    using (__fallback___1.MakeCurrentIfNone())
                    {
                        global::_OSCModule_.IO.OSC.Modules.OSCModule_C input_4 = Input_In_3;
                        return global::_VL_IO_OSC_HDE_.IO.OSC.Modules.OSCModuleView_C.Create(nc_6.CreateSubContext("D8hgAgQ4xJaMafGZZad20E", "GJJFzdZHBIgVxZkJRq6F97"), input_4);
                    }
                }
            ;
            IVLFactory __fallback___5;
            // RegisterService returns the factory to use from then on through its out parameter;
            // the second registration must chain from that result, not from Factory_In, or the
            // first view registration would be lost.
            global::_System_Reflection_.System.Reflection.IVLFactory._Operations_.RegisterService(@__ref__, someData_2, out __fallback___5);
#else
            // The older OSCModule (document _OSCModule_) and its view OSCModuleView are not in the tree: only OSC_C's view is registered.
            IVLFactory __fallback___5 = @__ref__;
#endif
            Func<global::_VL_IO_OSC_.IO.OSC.OSC_C, VL.Core.Reactive.IModuleView> someData_11 = 
                (global::_VL_IO_OSC_.IO.OSC.OSC_C Input_In_12) =>
                {
                    using (__fallback___1.MakeCurrentIfNone())
                    {
                        global::_VL_IO_OSC_.IO.OSC.OSC_C input_13 = Input_In_12;
                        return global::_VL_IO_OSC_HDE_.IO.OSC.Modules.OSCModuleView2_C.Create(nc_6.CreateSubContext("D8hgAgQ4xJaMafGZZad20E", "MzqaA0nm2khCyTb8VZp4gg"), input_13);
                    }
                }
            ;
            IVLFactory __fallback___14;
            // Registers the view for OSC_C on the factory that already holds the OSCModule_C view,
            // so both module types get a view from the same factory.
            global::_System_Reflection_.System.Reflection.IVLFactory._Operations_.RegisterService(__fallback___5, someData_11, out __fallback___14);
        }
    }
}
