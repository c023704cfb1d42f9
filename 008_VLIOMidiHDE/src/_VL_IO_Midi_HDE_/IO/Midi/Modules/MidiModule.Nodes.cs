/*
 * Defines a stateless application object and a RegisterServices operation that adds two
 * module-view factories to a VL factory. The application object has no fields: its create, update,
 * with and dispose members do nothing beyond returning itself. RegisterServices chains two
 * registrations: a function building a MidiControllerModuleView_C for a MidiControllerModule_C,
 * then a function building a MidiModuleView_C for a MIDI_C. The second registration is made on the
 * factory returned by the first. Both functions reuse the root node context and app host captured
 * when RegisterServices runs.
 */
using System;
using VL.Core;

#pragma warning disable CS0108
namespace _VL_IO_Midi_HDE_.IO.Midi.Modules
{
    [Serializable]
    [VL.AppServices.CompilerServices.ElementAttribute(DocumentId = "SdVSPN0SORmPLYzCFV143y", PersistentId = "BA9yI4wlqIiWGxHSyeiYam", Name = "VL.IO.Midi.HDEApplication")]
    [VL.Core.CompilerServices.NameAttribute("VL.IO.Midi.HDEApplication")]
    [VL.Core.Import.CategoryAttribute("IO.Midi.Modules")]
    [VL.Core.Import.SmellAttribute(VL.Core.SymbolSmell.Internal)]
    public sealed class VL_IO_Midi_HDEApplication_P: VL.Core.PatchedObject<VL_IO_Midi_HDEApplication_P>, IDisposable
    {
        /// <summary>
        /// Per-thread marker holding the instance CreateDefault is currently building, so a
        /// re-entrant call on the same thread can be detected.
        /// </summary>
        [System.ThreadStaticAttribute]
        private static VL_IO_Midi_HDEApplication_P __instanceBeingConstructed__;
        [VL.Core.CompilerServices.CreateNewAttribute]
        [VL.AppServices.CompilerServices.ElementAttribute(DocumentId = "SdVSPN0SORmPLYzCFV143y", PersistentId = "FnndzCUo2m0PnD794wFQw1", Name = "Create")]
        [VL.Core.CompilerServices.ShowCategoryAttribute(true)]
        [VL.Core.Import.SmellAttribute(VL.Core.SymbolSmell.Internal)]
        [return: VL.Core.Import.PinAttribute(IsState = true)]
        public static VL_IO_Midi_HDEApplication_P Create([VL.Core.Import.PinAttribute(Name = "Node Context", Visibility = VL.Model.PinVisibility.OnlyInspector)]
        NodeContext Node_Context
        )
        {
            // The context is tagged with this class's document and persistent ids before the
            // instance is built; CreateDefault tags its root context with the same pair.
            Node_Context = Node_Context.WithDefinitionId("SdVSPN0SORmPLYzCFV143y", "BA9yI4wlqIiWGxHSyeiYam");
            var instance = new VL_IO_Midi_HDEApplication_P(Node_Context, NewIdentity());
            return instance.__Create__(Node_Context);
        }
        
        [VL.Core.CompilerServices.CreateDefaultAttribute]
        [VL.AppServices.CompilerServices.ElementAttribute(Name = "CreateDefault")]
        [VL.Core.CompilerServices.ShowCategoryAttribute(true)]
        [VL.Core.Import.SmellAttribute(VL.Core.SymbolSmell.Internal)]
        [return: VL.Core.Import.PinAttribute(IsState = true)]
        public static VL_IO_Midi_HDEApplication_P CreateDefault()
        {
            // A nested CreateDefault call on the same thread, made while an instance is still
            // being built, hands the unfinished instance to ReportRecursive instead of building
            // another.
            if (__instanceBeingConstructed__ != null)
                return VL.AppServices.CompilationHelper.ReportRecursive(__instanceBeingConstructed__);
            try
            {
                return (__instanceBeingConstructed__ = new VL_IO_Midi_HDEApplication_P(NodeContext.CurrentRoot.WithDefinitionId("SdVSPN0SORmPLYzCFV143y", "BA9yI4wlqIiWGxHSyeiYam"), NewIdentity())).__CreateDefault__();
            }
            finally
            {
                // Resetting in finally also clears the marker when construction throws, so later
                // calls on this thread are not taken as recursive.
                __instanceBeingConstructed__ = null;
            }
        }
        
        [VL.AppServices.CompilerServices.ElementAttribute(DocumentId = "SdVSPN0SORmPLYzCFV143y", PersistentId = "MQtbEMKKTPQNW8cjwRovv1", Name = "Update")]
        [VL.Core.CompilerServices.ShowCategoryAttribute(true)]
        [VL.Core.Import.SmellAttribute(VL.Core.SymbolSmell.Internal)]
        [return: VL.Core.Import.PinAttribute(IsState = true)]
        public VL_IO_Midi_HDEApplication_P Update()
        {
            // No state to refresh, so the same instance is returned unchanged.
            return this;
        }
        
        [VL.Core.Import.SmellAttribute(VL.Core.SymbolSmell.Internal)]
        [return: VL.Core.Import.PinAttribute(IsState = true)]
        public VL_IO_Midi_HDEApplication_P __Create__([VL.Core.Import.PinAttribute(Name = "Node Context", Visibility = VL.Model.PinVisibility.OnlyInspector)]
        NodeContext Node_Context
        )
        {
            // Throws InsufficientExecutionStackException when the stack is nearly exhausted, so
            // runaway nested creation fails as a catchable exception rather than a stack overflow.
            System.Runtime.CompilerServices.RuntimeHelpers.EnsureSufficientExecutionStack();
            
            
            return this;
        }
        
        [VL.Core.Import.SmellAttribute(VL.Core.SymbolSmell.Internal)]
        [return: VL.Core.Import.PinAttribute(IsState = true)]
        public VL_IO_Midi_HDEApplication_P __CreateDefault__()
        {
            
            
            return this;
        }
        
        public void Dispose()
        {
            
        }
        
        void IDisposable.Dispose()
        {
            // Makes this object's app host current only if none already is, for the duration of
            // the call to the public Dispose, which has nothing to release.
            using (var _frame = __GetAppHost__().MakeCurrentIfNone())
                Dispose();
        }
        public VL_IO_Midi_HDEApplication_P()
        {
        }
        
        public VL_IO_Midi_HDEApplication_P(VL.Core.NodeContext context, uint identity) : base(context, identity)
        {
        }
        
        public VL_IO_Midi_HDEApplication_P(VL_IO_Midi_HDEApplication_P other) : base(other)
        {
        }
        
        protected override VL.Core.IVLObject __With__(System.Collections.Generic.IReadOnlyDictionary<string, object> values)
        {
            // There are no properties to apply, so the values dictionary is ignored and the same
            // instance comes back.
            return __WITH__();
        }
        
        internal VL_IO_Midi_HDEApplication_P __WITH__()
        {
            
            return this;
        }
        
        protected override object __ReadProperty__(string key)
        {
            
            
            // With no properties, every key reads as null.
            return null;
        }
    }
    
    
    public static class _Operations_
    {

        [VL.AppServices.CompilerServices.ElementAttribute(DocumentId = "SdVSPN0SORmPLYzCFV143y", PersistentId = "UpjgHwNmSbXPo5koCq4VMB", Name = "RegisterServices")]
        [VL.Core.CompilerServices.ShowCategoryAttribute(false)]
        [VL.Core.CompilerServices.NameAttribute("RegisterServices")]
        [VL.Core.Import.SmellAttribute(VL.Core.SymbolSmell.Internal)]
        public static void RegisterServices_H([VL.Core.Import.PinAttribute(Name = "Factory")]
        VL.Core.IVLFactory Factory_In
        )
        {
            // Both context and host are read once here and captured by the two view functions,
            // which may run later on any thread.
            VL.Core.NodeContext nc_6 = VL.Core.NodeContext.CurrentRoot;
            VL.Core.AppHost __fallback___1 = VL.Core.AppHost.Current;
            var op_1 = Factory_In;
            var op_2 = new System.Func<_MIDIControllerModule_.IO.Midi.Modules.MidiControllerModule_C, VL.Core.Reactive.IModuleView>(Input_In_3 =>
            {
                // Makes the captured host current only if none is current while the view is being
                // created.
                using (var _frame = __fallback___1.MakeCurrentIfNone())
                {
                    var op_3 = Input_In_3;
                    // Each view type gets its own sub-context id under the captured root context.
                    var op_4 = MidiControllerModuleView_C.Create(nc_6.CreateSubContext("SdVSPN0SORmPLYzCFV143y", "GJPVneWMSHzPrMoPWf7H34"), op_3);
                    return op_4;
                }
            }
            );
            VL.Core.IVLFactory op_5;
            // RegisterService returns the extended factory through its out parameter; the next
            // registration is made on op_5, so it includes the controller view.
            _System_Reflection_.System.Reflection.IVLFactory._Operations_.RegisterService(op_1, op_2, out op_5);
            var op_6 = new System.Func<_VL_IO_Midi_.IO.Midi.MIDI_C, VL.Core.Reactive.IModuleView>(Input_In_12 =>
            {
                using (var _frame = __fallback___1.MakeCurrentIfNone())
                {
                    var op_7 = Input_In_12;
                    var op_8 = MidiModuleView_C.Create(nc_6.CreateSubContext("SdVSPN0SORmPLYzCFV143y", "QuWqm8jGRH5WcSy6mOZfTF"), op_7);
                    return op_8;
                }
            }
            );
            VL.Core.IVLFactory op_9;
            // The MIDI view registration is added on top of op_5, giving a factory that holds both
            // registrations.
            _System_Reflection_.System.Reflection.IVLFactory._Operations_.RegisterService(op_5, op_6, out op_9);
        }
    }
}
