[assembly: global::VL.Core.CompilerServices.AssemblyInitializerAttribute(typeof(global::_VL_IO_OSC_HDE_.D8hgAgQ4xJaMafGZZad20EInitializer))]
namespace _VL_IO_OSC_HDE_
{
    using System;
    using System.Collections.Generic;

    /// <summary>
    /// Entry point the host uses to load this plugin: it declares which libraries must initialize
    /// first and then registers the plugin's services on the app host.
    /// </summary>
    public sealed class D8hgAgQ4xJaMafGZZad20EInitializer : global::VL.Core.CompilerServices.PatchedAssemblyInitializer<D8hgAgQ4xJaMafGZZad20EInitializer>
    {
        /// <summary>
        /// Each dependency is added before the base call, so the collector sees this plugin's
        /// libraries, core, ImGui, OSC, Skia and the editor's own, ahead of anything the base adds.
        /// </summary>
        public sealed override void CollectDependencies(global::VL.Core.CompilerServices.DependencyCollector collector)
        {
            collector.AddDependency(global::VL.Core.CompilerServices.AssemblyInitializer<_VL_CoreLib_.LMFQrbYrtQvO4pn4vSywS3Initializer>.Default);
            collector.AddDependency(global::VL.Core.CompilerServices.AssemblyInitializer<_VL_ImGui_.HGwjAyY9WlcM6EHVoNooQRInitializer>.Default);
            collector.AddDependency(global::VL.Core.CompilerServices.AssemblyInitializer<_VL_IO_OSC_.PYeC1D5pKUjQHdP2zDAMaBInitializer>.Default);
            collector.AddDependency(global::VL.Core.CompilerServices.AssemblyInitializer<_VL_ImGui_Skia_.TlT19thZkWBLG3AeB1o51bInitializer>.Default);
            collector.AddDependency(global::VL.Core.CompilerServices.AssemblyInitializer<_VL_Skia_.M1XXME8bUtmNxzMxVHhNawInitializer>.Default);
            collector.AddDependency(global::VL.Core.CompilerServices.AssemblyInitializer<_VL_HDE_.E09rriOsHG5LFQGoJXUicuInitializer>.Default);
            // The empty first argument is passed unchanged; the second names the plugin's package.
            collector.AddPath(@"", "VL.IO.OSC_HDE_Plugin");
            base.CollectDependencies(collector);
        }
        /// <summary>
        /// Services are registered on the host's factory before the base configuration runs, so
        /// they exist once the rest of the configure step sees them.
        /// </summary>
        public sealed override void Configure(global::VL.Core.AppHost appHost)
        {
            _VL_IO_OSC_HDE_.IO.OSC.Modules._Operations_.RegisterServices_H(appHost.Factory);
            base.Configure(appHost);
        }
    }
}
namespace _VL_IO_OSC_HDE_
{
    /// <summary>
    /// Supplies a default value for each type listed in the interfaces; each overload only forwards
    /// to the matching core-library factory and returns its result through the out parameter.
    /// </summary>
    public struct __AdaptiveImplementations__D8hgAgQ4xJaMafGZZad20E : _CoreLibBasics_.Primitive.IAdaptiveCreateDefault<global::System.Collections.Generic.IEnumerable<string>>, _CoreLibBasics_.Primitive.IAdaptiveCreateDefault<string>, _CoreLibBasics_.Primitive.IAdaptiveCreateDefault<bool>, _CoreLibBasics_.Primitive.IAdaptiveCreateDefault<global::VL.Core.Reactive.BindingType>, _CoreLibBasics_.Primitive.IAdaptiveCreateDefault<global::VL.Core.Optional<string>>, _CoreLibBasics_.Primitive.IAdaptiveCreateDefault<global::VL.Core.Optional<global::VL.Core.Reactive.BindingType>>, _CoreLibBasics_.Primitive.IAdaptiveCreateDefault<global::System.Reactive.Unit>
    {
        /// <summary>
        /// An empty-sequence default, built through the collections factory rather than a null
        /// reference.
        /// </summary>
        public static void CreateDefault(out global::System.Collections.Generic.IEnumerable<string> Output_Out)
        {
            var new_Out = _VL_Collections_.Collections.Sequence._Operations_.CreateDefault<string>();
            Output_Out = new_Out;
        }
        public static void CreateDefault(out string Output_Out)
        {
            var new_Out = _CoreLibBasics_.Primitive.String._Operations_.CreateDefault();
            Output_Out = new_Out;
        }
        public static void CreateDefault(out bool Output_Out)
        {
            _CoreLibBasics_.Primitive._Operations_.CreateDefault_Generic<bool>(out var new_Out);
            Output_Out = new_Out;
        }
        /// <summary>
        /// The enum, optional and Unit defaults all go through the same generic factory, so any
        /// change to how that factory picks defaults shows up in every one of them.
        /// </summary>
        public static void CreateDefault(out global::VL.Core.Reactive.BindingType Output_Out)
        {
            _CoreLibBasics_.Primitive._Operations_.CreateDefault_Generic<global::VL.Core.Reactive.BindingType>(out var new_Out);
            Output_Out = new_Out;
        }
        public static void CreateDefault(out global::VL.Core.Optional<string> Output_Out)
        {
            _CoreLibBasics_.Primitive._Operations_.CreateDefault_Generic<global::VL.Core.Optional<string>>(out var new_Out);
            Output_Out = new_Out;
        }
        public static void CreateDefault(out global::VL.Core.Optional<global::VL.Core.Reactive.BindingType> Output_Out)
        {
            _CoreLibBasics_.Primitive._Operations_.CreateDefault_Generic<global::VL.Core.Optional<global::VL.Core.Reactive.BindingType>>(out var new_Out);
            Output_Out = new_Out;
        }
        public static void CreateDefault(out global::System.Reactive.Unit Output_Out)
        {
            _CoreLibBasics_.Primitive._Operations_.CreateDefault_Generic<global::System.Reactive.Unit>(out var new_Out);
            Output_Out = new_Out;
        }
    }
}
namespace _VL_IO_OSC_HDE_
{
    /// <summary>
    /// Lets the host create the dialog and view components on demand, each through that type's own
    /// CreateDefault.
    /// </summary>
    public static class __AdaptiveNodeLookup__D8hgAgQ4xJaMafGZZad20E
    {
#if false // the older OSCModule's view and dialog (document _OSCModule_) are not in the tree
        public static void CreateDefault(out _VL_IO_OSC_HDE_.IO.OSC.Modules.AddOSCModuleBindingDialog_C Output_Out)
        {
            var new_Out = _VL_IO_OSC_HDE_.IO.OSC.Modules.AddOSCModuleBindingDialog_C.CreateDefault();
            Output_Out = new_Out;
        }
        public static void CreateDefault(out _VL_IO_OSC_HDE_.IO.OSC.Modules.OSCModuleView_C Output_Out)
        {
            var new_Out = _VL_IO_OSC_HDE_.IO.OSC.Modules.OSCModuleView_C.CreateDefault();
            Output_Out = new_Out;
        }
#endif
        public static void CreateDefault(out _VL_IO_OSC_HDE_.IO.OSC.Modules.OSCModuleView2_C Output_Out)
        {
            var new_Out = _VL_IO_OSC_HDE_.IO.OSC.Modules.OSCModuleView2_C.CreateDefault();
            Output_Out = new_Out;
        }
        public static void CreateDefault(out _VL_IO_OSC_HDE_.IO.OSC.Modules.OSCBindingDialog_C Output_Out)
        {
            var new_Out = _VL_IO_OSC_HDE_.IO.OSC.Modules.OSCBindingDialog_C.CreateDefault();
            Output_Out = new_Out;
        }
    }
}
