/*
 * Hooks this assembly into the VL app host and defines a view object that works on one OSCQuery
 * server module. The initializer declares the assemblies it depends on and registers this
 * assembly's services when the host configures it. The view keeps the server in its Module field.
 * Each interface member first makes the view's app host current if none is, then calls a public
 * method that reads Module. Those methods build an add-binding dialog, remove a binding by
 * replacing its model with null, or report a fixed set of editing flags.
 */
using System;
using System.Collections.Generic;
using VL.Core;
using VL.Core.CompilerServices;
using VL.Core.Import;
using VL.Model;
[assembly: global::VL.Core.CompilerServices.AssemblyInitializerAttribute(typeof(global::_VL_IO_OSCQuery_HDE_.OXCVfBIOWHQLPXRfcMiCmEInitializer))]

namespace _VL_IO_OSCQuery_HDE_
{
	/// <summary>
	/// Runs once per app host to set up this assembly. CollectDependencies declares what it needs,
	/// and Configure registers services once the host exists.
	/// </summary>
	public sealed class OXCVfBIOWHQLPXRfcMiCmEInitializer : PatchedAssemblyInitializer<OXCVfBIOWHQLPXRfcMiCmEInitializer> 
	{
		/// <summary>
		/// Declares the CoreLib, OSCQuery and ImGui initializers as dependencies of this one and
		/// adds a path entry for the plugin. The base collection is called only after these entries
		/// are added.
		/// </summary>
		public override sealed void CollectDependencies(VL.Core.CompilerServices.DependencyCollector collector)
		{
			collector.AddDependency(VL.Core.CompilerServices.AssemblyInitializer<_VL_CoreLib_.LMFQrbYrtQvO4pn4vSywS3Initializer>.Default);
			collector.AddDependency(VL.Core.CompilerServices.AssemblyInitializer<_VL_IO_OSCQuery_.FWNP4Bg2ZE9K9Y46KxjftGInitializer>.Default);
			collector.AddDependency(VL.Core.CompilerServices.AssemblyInitializer<_VL_ImGui_.HGwjAyY9WlcM6EHVoNooQRInitializer>.Default);
			collector.AddPath("", "VL.IO.OSCQuery_HDE_Plugin");
			base.CollectDependencies(collector);
		}
		
		/// <summary>
		/// Service registration goes to the host's factory before the base configuration runs, so
		/// the registered services are already in place during that base step.
		/// </summary>
		public override sealed void Configure(AppHost appHost) 
		{
			Main._Operations_.RegisterServices_H(appHost.Factory);
			base.Configure(appHost);
		}
	}
}

namespace _VL_IO_OSCQuery_HDE_
{
	/// <summary>
	/// Supplies adaptive CreateDefault overloads for the two Optional types used here. Each
	/// overload delegates to the generic CreateDefault_Generic and passes its out value through
	/// unchanged.
	/// </summary>
	public struct __AdaptiveImplementations__OXCVfBIOWHQLPXRfcMiCmE : global::_CoreLibBasics_.Primitive.IAdaptiveCreateDefault<global::VL.Core.Optional<global::System.String>>, global::_CoreLibBasics_.Primitive.IAdaptiveCreateDefault<global::VL.Core.Optional<global::VRC.OSCQuery.Attributes.AccessValues>>
	{
		public static void CreateDefault(out global::VL.Core.Optional<global::System.String> Output_Out)
		{
			global::VL.Core.Optional<global::System.String> __Output_Out__0;
			global::_CoreLibBasics_.Primitive._Operations_.CreateDefault_Generic<global::VL.Core.Optional<global::System.String>>(out __Output_Out__0);
			Output_Out = __Output_Out__0;
		}
		
		public static void CreateDefault(out global::VL.Core.Optional<global::VRC.OSCQuery.Attributes.AccessValues> Output_Out)
		{
			global::VL.Core.Optional<global::VRC.OSCQuery.Attributes.AccessValues> __Output_Out__1;
			global::_CoreLibBasics_.Primitive._Operations_.CreateDefault_Generic<global::VL.Core.Optional<global::VRC.OSCQuery.Attributes.AccessValues>>(out __Output_Out__1);
			Output_Out = __Output_Out__1;
		}
	}
}

namespace _VL_IO_OSCQuery_HDE_
{
	/// <summary>
	/// Maps the adaptive CreateDefault lookup for the two classes in this assembly onto their own
	/// static CreateDefault factories.
	/// </summary>
	public static class __AdaptiveNodeLookup__OXCVfBIOWHQLPXRfcMiCmE
	{
		public static void CreateDefault(out global::_VL_IO_OSCQuery_HDE_.Main.OSCQueryModuleView_C Output_Out)
		{
			global::_VL_IO_OSCQuery_HDE_.Main.OSCQueryModuleView_C __Output_Out__0;
			__Output_Out__0 = global::_VL_IO_OSCQuery_HDE_.Main.OSCQueryModuleView_C.CreateDefault();
			Output_Out = __Output_Out__0;
		}
		
		public static void CreateDefault(out global::_VL_IO_OSCQuery_HDE_.Main.OSCQueryBindingDialog_C Output_Out)
		{
			global::_VL_IO_OSCQuery_HDE_.Main.OSCQueryBindingDialog_C __Output_Out__1;
			__Output_Out__1 = global::_VL_IO_OSCQuery_HDE_.Main.OSCQueryBindingDialog_C.CreateDefault();
			Output_Out = __Output_Out__1;
		}
	}
}

namespace _VL_IO_OSCQuery_HDE_.Main
{
	[System.SerializableAttribute()]
	[VL.AppServices.CompilerServices.ElementAttribute(DocumentId="OXCVfBIOWHQLPXRfcMiCmE", PersistentId="MdT1AAGbrS1QYGOuBPulNB", Name="OSCQueryModuleView")]
	[VL.Core.CompilerServices.NameAttribute("OSCQueryModuleView")]
	public sealed class OSCQueryModuleView_C : global::VL.Core.PatchedObject<OSCQueryModuleView_C>, global::VL.Core.Reactive.IModuleView, global::System.IDisposable
	{
		/// <summary>
		/// Holds the instance that CreateDefault is currently building on this thread. It is
		/// non-null only during that call, so a nested CreateDefault on the same thread is reported
		/// as recursion instead of building a second instance. Because the field is thread-static,
		/// each thread tracks its own.
		/// </summary>
		[System.ThreadStatic]
		static OSCQueryModuleView_C __instanceBeingConstructed__;
		
		public OSCQueryModuleView_C()
		{
		}
		
		
		/// <summary>
		/// The OSCQuery server that dialog creation and binding removal act on. It stays null after
		/// the parameterless or context constructors until __Create__, __CreateDefault__ or
		/// __WITH__ assigns it.
		/// </summary>
		[VL.AppServices.CompilerServices.ElementAttribute(DocumentId="OXCVfBIOWHQLPXRfcMiCmE", PersistentId="HAxvudPIO5vPDDNP0e46fS", Name="Module")]
		public global::_VL_IO_OSCQuery_.IO.OSCQuery.OSCQueryServer_C Module;
		
		public OSCQueryModuleView_C(
			global::VL.Core.NodeContext context, 
			uint identity)
			: base(context, identity)
		{
		}
		
		public OSCQueryModuleView_C(OSCQueryModuleView_C other)
			: base(other)
		{
			this.Module = other.Module;
		}
		
		[global::VL.Core.CompilerServices.CreateNewAttribute()]
		[VL.AppServices.CompilerServices.ElementAttribute(DocumentId="OXCVfBIOWHQLPXRfcMiCmE", PersistentId="NdwI0lQppvoLIXMjUg3TX3", Name="Create")]
		[global::VL.Core.CompilerServices.ShowCategoryAttribute(true)]
		[return: Pin(IsState=true)]
		public static OSCQueryModuleView_C Create(
			[Pin(Name="Node Context", Visibility=PinVisibility.OnlyInspector)] global::VL.Core.NodeContext Node_Context,
			[Pin(Name="Module")] global::_VL_IO_OSCQuery_.IO.OSCQuery.OSCQueryServer_C Module_In)
		{
			// Stamps the context with this definition's ids and marks the node as mutable, so the
			// returned instance is treated as state that later operations change in place.
			Node_Context = Node_Context.WithDefinitionId("OXCVfBIOWHQLPXRfcMiCmE", "MdT1AAGbrS1QYGOuBPulNB").WithIsImmutable(false);
			var nodeInstanceId = global::VL.Core.PatchedObject.NewIdentity();
			var ____result__ = new OSCQueryModuleView_C(Node_Context, nodeInstanceId);
			// Construction and initialisation are two separate steps. The constructor only sets up
			// identity, and __Create__ then assigns Module and returns the same instance.
			return ____result__.__Create__(Node_Context, Module_In);
		}
		
		[VL.AppServices.CompilerServices.ElementAttribute(DocumentId="OXCVfBIOWHQLPXRfcMiCmE", PersistentId="M9T588wWpuuPwCZhZzAT4a", Name="CreateAddBindingDialog")]
		[global::VL.Core.CompilerServices.ShowCategoryAttribute(true)]
		[global::VL.Core.CompilerServices.NameAttribute("CreateAddBindingDialog")]
		[return: Pin(IsState=true)]
		public OSCQueryModuleView_C CreateAddBindingDialog_(
			[VL.AppServices.CompilerServices.SerializedDefaultValueAttribute(@"", false)]
			[Pin(Name="Channel Path")] global::System.String Channel_Path_In,
			[Pin(Name="Channel")] global::VL.Lib.Reactive.IChannel Channel_In,
			[Pin(Name="Respone Channel")] global::VL.Lib.Reactive.IChannel<global::System.Action> Respone_Channel_In,
			[Pin(Name="Initial Binding")] global::VL.Core.Reactive.IBinding Initial_Binding_In,
			[Pin(Name="Expected Size")] global::Stride.Core.Mathematics.Vector2 Expected_Size_In,
			[Pin(Name="Result")] out global::VL.Core.Reactive.IPlainProcessNode Result_Out)
		{
			// Gathers the dialog's inputs from Module and the pins. The context is used only to
			// derive a sub-context for the dialog node.
			var __context__ = this.__GetContext__();
			var __funcStyleArg0__ = Module;
			var __funcStyleArg1__ = Channel_Path_In;
			var __funcStyleArg2__ = Respone_Channel_In;
			global::_VL_IO_OSCQuery_.IO.OSCQuery.ResolvedBindingModel_R __out__0;
			// Resolves the initial binding into the OSCQuery resolved model, so that the dialog
			// receives the typed model rather than the general binding interface.
			global::_AppControl_.Application.ChannelHub.Modules.IBinding._Operations_.GetResolvedModel<global::_VL_IO_OSCQuery_.IO.OSCQuery.ResolvedBindingModel_R>(Initial_Binding_In, out __out__0);
			var __funcStyleArg3__ = __out__0;
			var __funcStyleArg4__ = Expected_Size_In;
			// The dialog's argument order differs from the pin order: response channel, server,
			// resolved model, expected size, then channel path. Reordering here must follow the
			// dialog's Create signature.
			global::VL.Core.Reactive.IPlainProcessNode __result__1 = global::_VL_IO_OSCQuery_HDE_.Main.OSCQueryBindingDialog_C.Create(__context__.CreateSubContext("OXCVfBIOWHQLPXRfcMiCmE", "SAemFaB1398Npajk1QYVHI"), __funcStyleArg2__, __funcStyleArg0__, __funcStyleArg3__, __funcStyleArg4__, __funcStyleArg1__);
			Result_Out = __result__1;
			return this;
		}
		
		[VL.AppServices.CompilerServices.ElementAttribute(DocumentId="OXCVfBIOWHQLPXRfcMiCmE", PersistentId="E92vHZTJNpXOWUzbqN9TAY", Name="BindingEditingCapabilities")]
		[global::VL.Core.CompilerServices.ShowCategoryAttribute(true)]
		[global::VL.Core.CompilerServices.NameAttribute("BindingEditingCapabilities")]
		[return: Pin(IsState=true)]
		public OSCQueryModuleView_C BindingEditingCapabilities_(
			[Pin(Name="Binding Editing Capabilities")] out global::System.Nullable<global::VL.Core.Reactive.BindingUserEditingCapabilities> Binding_Editing_Capabilities_Out)
		{
			var __context__ = this.__GetContext__();
			var __adapter_unwrap_slot_0__ = OSCQueryModuleView_C.__slot_VCyEJIIVVoyPHaaTiQ6aYt;
			var __adapter_unwrap_slot_1__ = OSCQueryModuleView_C.__slot_KaVcsk5oP6vO7aanWk4gcn;
			var __adapter_unwrap_slot_2__ = OSCQueryModuleView_C.__slot_KohZgMbgzoVLR8kPaj9e66;
			// ORs the three stored flags (OnlyAllowSingle, Editable, ManuallyRemovable) into one
			// value. The result is therefore the same on every call, since the slots are never
			// reassigned in this class.
			global::VL.Core.Reactive.BindingUserEditingCapabilities __binOp_or_result_3__ = __adapter_unwrap_slot_0__ | __adapter_unwrap_slot_1__;
			__binOp_or_result_3__ |= __adapter_unwrap_slot_2__;
			global::System.Nullable<global::VL.Core.Reactive.BindingUserEditingCapabilities> __out__4__;
			// Wraps the combined flags in a Nullable that always has a value, which matches the
			// nullable type the interface property expects.
			global::_CoreLibBasics_.Primitive.Nullable._Operations_.Create<global::VL.Core.Reactive.BindingUserEditingCapabilities>(__context__.CreateSubContext("OXCVfBIOWHQLPXRfcMiCmE", "BY4ltknXXxON2EAIZptVr6"), __binOp_or_result_3__, out __out__4__);
			var __result__5 = __out__4__;
			Binding_Editing_Capabilities_Out = __result__5;
			return this;
		}
		
		[VL.AppServices.CompilerServices.ElementAttribute(DocumentId="OXCVfBIOWHQLPXRfcMiCmE", PersistentId="MZcmatHod89LVg3MA6oo3U", Name="RemoveBinding")]
		[global::VL.Core.CompilerServices.ShowCategoryAttribute(true)]
		[global::VL.Core.CompilerServices.NameAttribute("RemoveBinding")]
		[return: Pin(IsState=true)]
		public OSCQueryModuleView_C RemoveBinding_(
			[Pin(Name="Binding")] global::VL.Core.Reactive.IBinding Binding_In)
		{
			var __funcStyleArg0__ = Module;
			var __funcStyleArg1__ = Binding_In;
			global::_VL_IO_OSCQuery_.IO.OSCQuery.ResolvedBindingModel_R __out__0;
			// Resolves the incoming binding to the OSCQuery resolved model, then takes its
			// underlying BindingModel, which is the form the server's ModifyBinding accepts.
			global::_AppControl_.Application.ChannelHub.Modules.IBinding._Operations_.GetResolvedModel<global::_VL_IO_OSCQuery_.IO.OSCQuery.ResolvedBindingModel_R>(__funcStyleArg1__, out __out__0);
			global::_VL_IO_OSCQuery_.IO.OSCQuery.BindingModel_R __out__1__;
			__out__0.Model_(out __out__1__);
			var __funcStyleArg2__ = __out__1__;
			global::_VL_IO_OSCQuery_.IO.OSCQuery.BindingModel_R __out__3__;
			// A null model is the replacement value, so ModifyBinding receives the current model
			// paired with null. This pairing is how removal is expressed to the server here.
			global::_CoreLibBasics_.Primitive.Object._Operations_.NULL<global::_VL_IO_OSCQuery_.IO.OSCQuery.BindingModel_R>(out __out__3__);
			var __funcStyleArg3__ = __out__3__;
			__funcStyleArg0__.ModifyBinding(__funcStyleArg2__, __funcStyleArg3__);
			return this;
		}
		
		/// <summary>
		/// The three static slots are deserialized once from enum member names when the type is
		/// first used. They are shared by every instance and feed BindingEditingCapabilities_.
		/// </summary>
		[VL.AppServices.CompilerServices.ElementAttribute(DocumentId="OXCVfBIOWHQLPXRfcMiCmE", PersistentId="VCyEJIIVVoyPHaaTiQ6aYt", Name="__slot_VCyEJIIVVoyPHaaTiQ6aYt", IsAutoGenerated=true)]
		public static global::VL.Core.Reactive.BindingUserEditingCapabilities __slot_VCyEJIIVVoyPHaaTiQ6aYt = VL.AppServices.CompilationHelper.Deserialize<global::VL.Core.Reactive.BindingUserEditingCapabilities>("OnlyAllowSingle", false, @"OXCVfBIOWHQLPXRfcMiCmE", "VCyEJIIVVoyPHaaTiQ6aYt");
		
		[VL.AppServices.CompilerServices.ElementAttribute(DocumentId="OXCVfBIOWHQLPXRfcMiCmE", PersistentId="KaVcsk5oP6vO7aanWk4gcn", Name="__slot_KaVcsk5oP6vO7aanWk4gcn", IsAutoGenerated=true)]
		public static global::VL.Core.Reactive.BindingUserEditingCapabilities __slot_KaVcsk5oP6vO7aanWk4gcn = VL.AppServices.CompilationHelper.Deserialize<global::VL.Core.Reactive.BindingUserEditingCapabilities>("Editable", false, @"OXCVfBIOWHQLPXRfcMiCmE", "KaVcsk5oP6vO7aanWk4gcn");
		
		[VL.AppServices.CompilerServices.ElementAttribute(DocumentId="OXCVfBIOWHQLPXRfcMiCmE", PersistentId="KohZgMbgzoVLR8kPaj9e66", Name="__slot_KohZgMbgzoVLR8kPaj9e66", IsAutoGenerated=true)]
		public static global::VL.Core.Reactive.BindingUserEditingCapabilities __slot_KohZgMbgzoVLR8kPaj9e66 = VL.AppServices.CompilationHelper.Deserialize<global::VL.Core.Reactive.BindingUserEditingCapabilities>("ManuallyRemovable", false, @"OXCVfBIOWHQLPXRfcMiCmE", "KohZgMbgzoVLR8kPaj9e66");
		
		[return: Pin(IsState=true)]
		public OSCQueryModuleView_C __Create__(
			[Pin(Name="Node Context", Visibility=PinVisibility.OnlyInspector)] global::VL.Core.NodeContext Node_Context,
			[Pin(Name="Module")] global::_VL_IO_OSCQuery_.IO.OSCQuery.OSCQueryServer_C Module_In)
		{
			// Throws InsufficientExecutionStackException if the stack is nearly exhausted, so
			// runaway nested creation fails with a catchable error before it reaches a stack
			// overflow.
			System.Runtime.CompilerServices.RuntimeHelpers.EnsureSufficientExecutionStack();
			this.Module = Module_In;
			return this;
		}
		
		[global::VL.Core.Import.SmellAttribute(VL.Core.SymbolSmell.Hidden)]
		[return: Pin(IsState=true)]
		public OSCQueryModuleView_C __CreateDefault__()
		{
			// The default view is not left empty: it gets a server built by the server's own
			// CreateDefault.
			this.Module = global::_VL_IO_OSCQuery_.IO.OSCQuery.OSCQueryServer_C.CreateDefault();
			return this;
		}
		
		[global::VL.Core.CompilerServices.CreateDefaultAttribute()]
		[VL.AppServices.CompilerServices.ElementAttribute(Name="CreateDefault")]
		[global::VL.Core.CompilerServices.ShowCategoryAttribute(true)]
		[global::VL.Core.Import.SmellAttribute(VL.Core.SymbolSmell.Hidden)]
		[return: Pin(IsState=true)]
		public static OSCQueryModuleView_C CreateDefault()
		{
			// Re-entry from inside __CreateDefault__ on the same thread lands here, and the
			// instance under construction is handed to ReportRecursive instead of being built
			// again.
			if (__instanceBeingConstructed__ is not null)
			{
				return VL.AppServices.CompilationHelper.ReportRecursive<OSCQueryModuleView_C>(__instanceBeingConstructed__);
			}
			// The finally block clears the guard even if construction throws, so a failed attempt
			// does not make every later call on this thread look recursive.
			try
			{
				var context = global::VL.Core.NodeContext.CurrentRoot.WithDefinitionId("OXCVfBIOWHQLPXRfcMiCmE", "MdT1AAGbrS1QYGOuBPulNB").WithIsImmutable(false);
				__instanceBeingConstructed__ = new OSCQueryModuleView_C(context, PatchedObject.NewIdentity());
				return __instanceBeingConstructed__.__CreateDefault__();
			}
			finally
			{
				__instanceBeingConstructed__ = null;
			}
		}
		
		/// <summary>
		/// Releases nothing, and Module is left untouched. The explicit IDisposable implementation
		/// below calls this method.
		/// </summary>
		public void Dispose()
		{
		}
		
		/// <summary>
		/// Assigns in place and returns this same instance rather than a copy, so every holder of
		/// this view sees the new Module.
		/// </summary>
		internal OSCQueryModuleView_C __WITH__(global::_VL_IO_OSCQuery_.IO.OSCQuery.OSCQueryServer_C Module)
		{
			var __result__ = this;
			this.Module = Module;
			return __result__;
		}
		
		/// <summary>
		/// The interface members all follow one pattern: MakeCurrentIfNone makes this view's app
		/// host current only when none is, and disposing its result at the end of the using block
		/// ends that scope. The public pin methods therefore always run with a current host.
		/// </summary>
		global::VL.Core.Reactive.IPlainProcessNode global::VL.Core.Reactive.IModuleView.CreateAddBindingDialog(global::System.String channelPath, global::VL.Lib.Reactive.IChannel channel, global::VL.Lib.Reactive.IChannel<global::System.Action> responeChannel, global::VL.Core.Reactive.IBinding initialBinding, global::Stride.Core.Mathematics.Vector2 expectedSize)
		{
			using (var process = this.__GetAppHost__().MakeCurrentIfNone())
			{
				this.CreateAddBindingDialog_(channelPath, channel, responeChannel, initialBinding, expectedSize, out var result);
				return result;
			}
		}
		
		void global::VL.Core.Reactive.IModuleView.RemoveBinding(global::VL.Core.Reactive.IBinding binding)
		{
			using (var process = this.__GetAppHost__().MakeCurrentIfNone())
			{
				this.RemoveBinding_(binding);
			}
		}
		
		/// <summary>
		/// The getter recomputes the flags on each read, through the same host scope as the other
		/// interface members.
		/// </summary>
		global::System.Nullable<global::VL.Core.Reactive.BindingUserEditingCapabilities> global::VL.Core.Reactive.IModuleView.BindingEditingCapabilities
		{
			get
			{
				using (var process = this.__GetAppHost__().MakeCurrentIfNone())
				{
					this.BindingEditingCapabilities_(out var result);
					return result;
				}
			}
		}
		
		void System.IDisposable.Dispose()
		{
			using (var process = this.__GetAppHost__().MakeCurrentIfNone())
			{
				this.Dispose();
			}
		}
		
		protected override global::VL.Core.IVLObject __With__(global::System.Collections.Generic.IReadOnlyDictionary<string, object> values)
		{
			// Takes "Module" from the dictionary if present, and otherwise keeps the current
			// field. __WITH__ then writes the chosen value back into this instance.
			var __i__0 = global::VL.AppServices.CompilationHelper.GetValueOrExisting<global::_VL_IO_OSCQuery_.IO.OSCQuery.OSCQueryServer_C>(values, "Module", ref this.Module);
			return this.__WITH__(__i__0);
		}
		
		/// <summary>
		/// Only the key "Module" is known. Any other key returns null, which reads the same as a
		/// Module that is null.
		/// </summary>
		protected override object __ReadProperty__(string key)
		{
			switch (key)
			{
				case "Module": return Module;
				default: return null;
			}
		}
	}
}
