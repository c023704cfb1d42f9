/*
 * Registers an assembly initializer that sets up factory services and supplies default values for
 * four types. When its services are registered, it first initializes the core library's
 * initializer and then registers a directory path with the factory. A companion struct implements
 * IAdaptiveCreateDefault for String, Int32 and the driver's StepMode and DecayMode enums. Each
 * overload passes its value back through an out parameter.
 */
[assembly: global::VL.Core.CompilerServices.AssemblyInitializer(typeof(global::_VL_Devices_TICMStepper_.JS3v9VxqyTHP2hvrqvOsykInitializer))]

namespace _VL_Devices_TICMStepper_ {
	public sealed class JS3v9VxqyTHP2hvrqvOsykInitializer : global::VL.Core.CompilerServices.AssemblyInitializer<JS3v9VxqyTHP2hvrqvOsykInitializer> {
		protected sealed override void RegisterServices(global::VL.Core.IVLFactory factory) {
			// The core library's initializer runs through its Default instance before this
			// assembly registers anything, so the core registrations come first.
			global::VL.Core.CompilerServices.AssemblyInitializer<global::_VL_CoreLib_.LMFQrbYrtQvO4pn4vSywS3Initializer>.Default.Init(factory);
			// The registered path is a fixed absolute directory literal, not computed at run time.
			global::VL.Core.CompilationHelper.RegisterPath(factory, "C:\\Users\\jdoe\\Documents\\SourceCode\\fenrolio-libs\\VL.Devices.TIC-Stepper");
		}
	}
	/// <summary>
	/// Each implemented interface matches exactly one CreateDefault overload below, and the
	/// overload is chosen by the out parameter's type.
	/// </summary>
	public struct __AdaptiveImplementations__JS3v9VxqyTHP2hvrqvOsyk :
		global::_CoreLibBasics_.Primitive.Advanced.Adaptive.IAdaptiveCreateDefault<global::System.String>,
		global::_CoreLibBasics_.Primitive.Advanced.Adaptive.IAdaptiveCreateDefault<global::System.Int32>,
		global::_CoreLibBasics_.Primitive.Advanced.Adaptive.IAdaptiveCreateDefault<global::TICStepperDriver.TICEnums.StepMode>,
		global::_CoreLibBasics_.Primitive.Advanced.Adaptive.IAdaptiveCreateDefault<global::TICStepperDriver.TICEnums.DecayMode> {
		public void CreateDefault(out global::System.String Output_Out) {
			// String uses a dedicated String operation, while the other three overloads call the
			// generic CreateDefault_Generic.
			global::System.String l_createdefault_out_observableresult_0 = global::_CoreLibBasics_.Primitive.String._Operations_.CreateDefault();
			Output_Out = l_createdefault_out_observableresult_0;
		}
		public void CreateDefault(out global::System.Int32 Output_Out) {
			global::System.Int32 l_createdefault_out_observableresult_0;
			global::_CoreLibBasics_.Primitive.Advanced._Operations_.CreateDefault_Generic<global::System.Int32>(out l_createdefault_out_observableresult_0);
			Output_Out = l_createdefault_out_observableresult_0;
		}
		public void CreateDefault(out global::TICStepperDriver.TICEnums.StepMode Output_Out) {
			global::TICStepperDriver.TICEnums.StepMode l_createdefault_out_observableresult_0;
			global::_CoreLibBasics_.Primitive.Advanced._Operations_.CreateDefault_Generic<global::TICStepperDriver.TICEnums.StepMode>(out l_createdefault_out_observableresult_0);
			Output_Out = l_createdefault_out_observableresult_0;
		}
		public void CreateDefault(out global::TICStepperDriver.TICEnums.DecayMode Output_Out) {
			global::TICStepperDriver.TICEnums.DecayMode l_createdefault_out_observableresult_0;
			global::_CoreLibBasics_.Primitive.Advanced._Operations_.CreateDefault_Generic<global::TICStepperDriver.TICEnums.DecayMode>(out l_createdefault_out_observableresult_0);
			Output_Out = l_createdefault_out_observableresult_0;
		}
	}
}
