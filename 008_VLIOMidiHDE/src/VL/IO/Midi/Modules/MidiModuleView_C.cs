/*
 * Exposes a MIDI module to a binding editor through IModuleView. It can build an add-binding
 * dialog, report which edits a user may make to bindings, and remove a binding by handing the
 * module its existing model with a null replacement. Each explicit interface member makes the app
 * host frame current when none is, then forwards to a pin-style method that returns the instance
 * itself. The Module field is the only instance state, and every operation reads it. Create,
 * CreateDefault, the copy constructor and __With__ all set that field.
 */
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Reactive.Linq;

using VL.Core;
using VL.Core.CompilerServices;
using VL.Core.Import;
using VL.Core.Reactive;
using VL.Lib.Reactive;
using VL.Model;
using VL.AppServices.CompilerServices;

using Stride.Core.Mathematics;
using _VL_IO_Midi_.IO.Midi;

namespace _VL_IO_Midi_HDE_.IO.Midi.Modules
{
	using ResolvedBinding = _VL_IO_Midi_.IO.Midi.ResolvedBindingModel_R;
    
#pragma warning disable IDE1006
    /// <summary>
    /// A sealed, serializable patched object whose only per-instance state is the Module field.
    /// </summary>
    [Serializable]
    [Name("MidiModuleView")]
    public sealed class MidiModuleView_C : PatchedObject<MidiModuleView_C>, IModuleView, IDisposable
    {
        /// <summary>
        /// Set while CreateDefault is building an instance. A nested CreateDefault on the same
        /// thread then reports recursion instead of recursing again. Because the field is
        /// thread-static, each thread has its own guard.
        /// </summary>
        [ThreadStatic]
        [AllowNull]
        private static MidiModuleView_C instanceBeingConstructed = null;

        #region Pins
        
		/// <summary>
		/// The MIDI module that the dialog, the removal and the default construction work against.
		/// </summary>
		public MIDI_C Module;
        #endregion Pins

        #region Slots
        /// <summary>
        /// These three flag values are deserialized once, when the type is initialised.
        /// BindingEditingCapabilities_ combines them with bitwise OR.
        /// </summary>
        public static BindingUserEditingCapabilities __slot_BKDXqZi5GtLPjFPPPulOdi = VL.AppServices.CompilationHelper.Deserialize<BindingUserEditingCapabilities>("OnlyAllowSingle", false, "SdVSPN0SORmPLYzCFV143y", "BKDXqZi5GtLPjFPPPulOdi");
		public static BindingUserEditingCapabilities __slot_HUURZh2aZ8lMaxaNrBBSeO = VL.AppServices.CompilationHelper.Deserialize<BindingUserEditingCapabilities>("Editable", false, "SdVSPN0SORmPLYzCFV143y", "HUURZh2aZ8lMaxaNrBBSeO");
		public static BindingUserEditingCapabilities __slot_Mj7GHRfBWeiNVF5bEKBvWz = VL.AppServices.CompilationHelper.Deserialize<BindingUserEditingCapabilities>("ManuallyRemovable", false, "SdVSPN0SORmPLYzCFV143y", "Mj7GHRfBWeiNVF5bEKBvWz");
        #endregion Slots

        /// <summary>
        /// Stamps the given context with this type's definition id and marks it mutable. It then
        /// builds an instance with a fresh identity and lets __Create__ store the module.
        /// </summary>
        [CreateNew]
        [ShowCategory(true)]
        [return: Pin(IsState = true)]
        public static MidiModuleView_C Create(
            [Pin(Name = "Node Context", Visibility = PinVisibility.Hidden)] NodeContext Node_Context,
            [Pin(Name = "Module")] MIDI_C Module_In
        )
        {
            Node_Context = Node_Context.WithDefinitionId("SdVSPN0SORmPLYzCFV143y", "PxyqPGyI6F2OXoOY3cR7DM").WithIsImmutable(false);
            var instance = new MidiModuleView_C(Node_Context, VL.Core.PatchedObject.NewIdentity());
            return instance.__Create__(Node_Context, Module_In);
        }

        /// <summary>
        /// Builds an instance on the current root context with a default module.
        /// </summary>
        [CreateDefault]
        [ShowCategory(true)]
        [Smell(SymbolSmell.Hidden)]
        [return: Pin(IsState = true)]
        public static MidiModuleView_C CreateDefault()
        {
            // Re-entry on this thread while a default instance is under construction is reported
            // and returned through ReportRecursive.
            if (instanceBeingConstructed != null)
                return VL.AppServices.CompilationHelper.ReportRecursive(instanceBeingConstructed);
            
            try
            {
                // The guard is assigned before __CreateDefault__ runs, so any CreateDefault it
                // triggers sees the guard.
                return (instanceBeingConstructed = new MidiModuleView_C(NodeContext.CurrentRoot.WithDefinitionId("SdVSPN0SORmPLYzCFV143y", "PxyqPGyI6F2OXoOY3cR7DM").WithIsImmutable(false), VL.Core.PatchedObject.NewIdentity())).__CreateDefault__();
            }
            finally
            {
                // Runs even if construction throws, so a failure never leaves the guard set and
                // block later calls on this thread.
                instanceBeingConstructed = null;
            }
        }

        /// <summary>
        /// Resolves the initial binding into a ResolvedBinding model and opens a
        /// MidiBindingDialog_C on it. The dialog also receives the response channel, the module,
        /// the expected size and the channel path. The dialog comes back through Result_Out, while
        /// the method returns this instance.
        /// </summary>
        [ShowCategory(true)]
        [Name("CreateAddBindingDialog")]
        [return: Pin(IsState = true)]
        public MidiModuleView_C CreateAddBindingDialog_([SerializedDefaultValue("", false)][Pin(Name = "Channel Path")] string Channel_Path_In, [Pin(Name = "Channel")] IChannel Channel_In, [Pin(Name = "Respone Channel")] IChannel<Action> Respone_Channel_In, [Pin(Name = "Initial Binding")] IBinding Initial_Binding_In, [Pin(Name = "Expected Size")] Vector2 Expected_Size_In, 
            [Pin(Name = "Result")] out IPlainProcessNode Result_Out
        )
        {
            NodeContext nodeContext = __GetContext__();
            MIDI_C midi = Module;
            string channel_Path = Channel_Path_In;
            IChannel<Action> responseChannel = Respone_Channel_In;
            IBinding initial_Binding = Initial_Binding_In;
            ResolvedBinding results;
            // Fills results with the resolved model behind the initial binding; the dialog works
            // on this model.
            _AppControl_.Application.ChannelHub.Modules.IBinding._Operations_.GetResolvedModel<ResolvedBinding>(initial_Binding, out results);
            Vector2 expectedSize = Expected_Size_In;
            // The dialog gets its own sub-context under this instance's context.
            IPlainProcessNode iPlainProcessNode = MidiBindingDialog_C.Create(nodeContext.CreateSubContext("SdVSPN0SORmPLYzCFV143y", "PZBqklAm4YNTb9aGsbTzZC"), responseChannel, midi, results, expectedSize, channel_Path);
            IPlainProcessNode result_Out = iPlainProcessNode;
            Result_Out = result_Out;
            return this;
        }


        /// <summary>
        /// Reports the user editing rights as one nullable flags value built from the three static
        /// slots.
        /// </summary>
        [ShowCategory(true)]
        [Name("BindingEditingCapabilities")]
        [return: Pin(IsState = true)]
        public MidiModuleView_C BindingEditingCapabilities_([Pin(Name = "Binding Editing Capabilities")] out BindingUserEditingCapabilities? Binding_Editing_Capabilities_Out
        )
        {
            NodeContext nodeContext = __GetContext__();
            // With all three flags set, the result allows OnlyAllowSingle, Editable and
            // ManuallyRemovable together.
            BindingUserEditingCapabilities bindingUserEditingCapabilities = __slot_BKDXqZi5GtLPjFPPPulOdi | __slot_HUURZh2aZ8lMaxaNrBBSeO | __slot_Mj7GHRfBWeiNVF5bEKBvWz;
            BindingUserEditingCapabilities? bindingUserEditingCapabilities2;
            // Wraps the combined flags in a nullable through the library's Nullable Create
            // operation, using a dedicated sub-context.
            _CoreLibBasics_.Primitive.Nullable._Operations_.Create<BindingUserEditingCapabilities>(nodeContext.CreateSubContext("SdVSPN0SORmPLYzCFV143y", "JR1xBnwMTklPESgSXIRk5M"), bindingUserEditingCapabilities, out bindingUserEditingCapabilities2);
            BindingUserEditingCapabilities? result;
            result = bindingUserEditingCapabilities2;
            Binding_Editing_Capabilities_Out = result;
            return this;
        }


        /// <summary>
        /// Resolves the binding, takes its underlying BindingModel_R, and calls ModifyBinding on
        /// the module with that model and a null second argument.
        /// </summary>
        [ShowCategory(true)]
        [Name("RemoveBinding")]
        [return: Pin(IsState = true)]
        public MidiModuleView_C RemoveBinding_([Pin(Name = "Binding")] IBinding Binding_In)
        {
            MIDI_C midi = Module;
            IBinding binding_In = Binding_In;
            ResolvedBinding result;
            _AppControl_.Application.ChannelHub.Modules.IBinding._Operations_.GetResolvedModel<ResolvedBinding>(binding_In, out result);
            BindingModel_R model;
            result.Model_(out model);
            BindingModel_R bindingModel;
            bindingModel = null;
            // The old model identifies the binding in the module; the new model passed is null.
            midi.ModifyBinding(model, bindingModel);
            return this;
        }

        /// <summary>
        /// Used by Create after the instance exists; it stores the given module and returns the
        /// same instance.
        /// </summary>
        [return: Pin(IsState = true)]
        public MidiModuleView_C __Create__([Pin(Name = "Node Context", Visibility = PinVisibility.Hidden)] NodeContext Node_Context, [Pin(Name = "Module")] MIDI_C Module_In)
        {
            unchecked
            {
                // Throws InsufficientExecutionStackException when the stack is nearly exhausted,
                // which stops deeply nested construction before it overflows.
                System.Runtime.CompilerServices.RuntimeHelpers.EnsureSufficientExecutionStack();
                this.Module = Module_In;
                return this;
            }
        }

        [Smell(SymbolSmell.Hidden)]
        [return: Pin(IsState = true)]
        public MidiModuleView_C __CreateDefault__()
        {
            // Gives the instance a default module, which is then shared with any copies made
            // later.
            this.Module = MIDI_C.CreateDefault();
            return this;
        }

        #region Interfaces

		/// <summary>
		/// Forwards to CreateAddBindingDialog_. The frame is disposed on exit, including after an
		/// exception.
		/// </summary>
		VL.Core.Reactive.IPlainProcessNode IModuleView.CreateAddBindingDialog(string channelPath, VL.Lib.Reactive.IChannel channel, VL.Lib.Reactive.IChannel<System.Action> responeChannel, VL.Core.Reactive.IBinding initialBinding, Stride.Core.Mathematics.Vector2 expectedSize)
		{
			using (VL.Core.AppHost.Frame __tempFrame__ = __GetAppHost__().MakeCurrentIfNone())
			{
				VL.Core.Reactive.IPlainProcessNode result;
				CreateAddBindingDialog_(channelPath, channel, responeChannel, initialBinding, expectedSize,
					out result);
				return result;
			}
		}
		
		/// <summary>
		/// Forwards removal to RemoveBinding_ inside a current app host frame.
		/// </summary>
		void IModuleView.RemoveBinding(VL.Core.Reactive.IBinding binding)
		{
			using (VL.Core.AppHost.Frame __tempFrame__ = __GetAppHost__().MakeCurrentIfNone())
			{
				RemoveBinding_(binding);
			}
		}
		
		/// <summary>
		/// Each read recomputes the flags through BindingEditingCapabilities_.
		/// </summary>
		System.Nullable<VL.Core.Reactive.BindingUserEditingCapabilities> IModuleView.BindingEditingCapabilities
		{
			get
			{
				using (VL.Core.AppHost.Frame __tempFrame__ = __GetAppHost__().MakeCurrentIfNone())
				{
					System.Nullable<VL.Core.Reactive.BindingUserEditingCapabilities> result;
					BindingEditingCapabilities_(
						out result);
					return result;
				}
			}
		}
		/// <summary>
		/// Disposes through the public Dispose inside an app host frame.
		/// </summary>
		void IDisposable.Dispose()
		{
			using (VL.Core.AppHost.Frame __tempFrame__ = __GetAppHost__().MakeCurrentIfNone())
			{
				Dispose();
			}
		}

		/// <summary>
		/// Ctor for creating a new default instance of MidiModuleView.
		/// </summary>
		public MidiModuleView_C()
			: base()
		{
		}

		/// <summary>
		/// Ctor for creating a new default instance of MidiModuleView.
		/// </summary>
		/// <param name = "context">
		/// The NodeContext for the new instance.
		/// </param>
		/// <param name = "identity">
		/// The identity for the new instance.
		/// </param>
		public MidiModuleView_C(VL.Core.NodeContext context, uint identity)
			: base(context, identity)
		{
		}
		
		/// <summary>
		/// Holds nothing to release and does not touch Module.
		/// </summary>
		public void Dispose()
		{
		}
		
		/// <summary>
		/// Copyctor for creating a copy of the given instance of MidiModuleView.
		/// </summary>
		/// <param name = "other">
		/// The original to copy from.
		/// </param>
		public MidiModuleView_C(MidiModuleView_C other)
			: base (other)
		{
			// Copies the source's Module field, so the copy refers to the same module value as the
			// source.
			unchecked
			{
				System.Runtime.CompilerServices.RuntimeHelpers.EnsureSufficientExecutionStack();
				Module = other.Module;
			}
		}
		
		/// <summary>
		/// Takes "Module" from the dictionary when present and otherwise keeps the current value,
		/// then applies it through __WITH__.
		/// </summary>
		protected override VL.Core.IVLObject __With__(System.Collections.Generic.IReadOnlyDictionary<string, object> values) => 
			__WITH__(
				VL.AppServices.CompilationHelper.GetValueOrExisting<_VL_IO_Midi_.IO.Midi.MIDI_C>(values, "Module", ref Module));

		/// <summary>
		/// Assigns the module to this instance and returns the same instance rather than a new one.
		/// </summary>
		internal MidiModuleView_C __WITH__(_VL_IO_Midi_.IO.Midi.MIDI_C Module
			)
		{
			var __instance__ = this;
			this.Module = Module;
			return __instance__;
		}

		/// <summary>
		/// Only the key "Module" is recognised; any other key yields null.
		/// </summary>
		protected override object __ReadProperty__(string key)
		{
			if (key == "Module")
			{
				return Module;
			}
			return null;
		}
		#endregion Interfaces
    }
#pragma warning restore IDE1006
}
