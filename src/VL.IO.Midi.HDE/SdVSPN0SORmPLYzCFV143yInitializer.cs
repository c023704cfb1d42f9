/*
 * Names this assembly's initializer through the AssemblyInitializer attribute: CollectDependencies
 * lists the initializers of four other libraries plus a path, and Configure registers the
 * plug-in's services on the app host's factory. The struct below implements IAdaptiveCreateDefault
 * for five value types, and each of its static CreateDefault methods forwards to the generic
 * default creator for the same type, so it adds no defaults of its own.
 */
[assembly: global::VL.Core.CompilerServices.AssemblyInitializer(typeof(global::_VL_IO_Midi_HDE_.SdVSPN0SORmPLYzCFV143yInitializer))]

namespace _VL_IO_Midi_HDE_
{
    /// <summary>
    /// Initializer of the MIDI editor plug-in (missing in the parts; written as its OSC sibling's): it names the
    /// libraries the plug-in stands on and registers the module views (MidiModule.Nodes' RegisterServices).
    /// </summary>
    public sealed class SdVSPN0SORmPLYzCFV143yInitializer : global::VL.Core.CompilerServices.PatchedAssemblyInitializer<SdVSPN0SORmPLYzCFV143yInitializer>
    {
        /// <summary>
        /// The dependencies and the path are added first, and the base call comes last.
        /// </summary>
        public sealed override void CollectDependencies(global::VL.Core.CompilerServices.DependencyCollector collector)
        {
            // Each dependency is given as the Default instance of that library's initializer type,
            // not as a new object.
            collector.AddDependency(global::VL.Core.CompilerServices.AssemblyInitializer<_VL_CoreLib_.LMFQrbYrtQvO4pn4vSywS3Initializer>.Default);
            collector.AddDependency(global::VL.Core.CompilerServices.AssemblyInitializer<_VL_ImGui_.HGwjAyY9WlcM6EHVoNooQRInitializer>.Default);
            collector.AddDependency(global::VL.Core.CompilerServices.AssemblyInitializer<_VL_ImGui_Skia_.TlT19thZkWBLG3AeB1o51bInitializer>.Default);
            collector.AddDependency(global::VL.Core.CompilerServices.AssemblyInitializer<_VL_HDE_.E09rriOsHG5LFQGoJXUicuInitializer>.Default);
            collector.AddPath(@"", "VL.IO.Midi_HDE_Plugin");
            base.CollectDependencies(collector);
        }

        public sealed override void Configure(global::VL.Core.AppHost appHost)
        {
            // The module views are registered on the app host's factory before the base
            // configuration runs.
            _VL_IO_Midi_HDE_.IO.Midi.Modules._Operations_.RegisterServices_H(appHost.Factory);
            base.Configure(appHost);
        }
    }

    /// <summary>
    /// The defaults of the value types the plug-in's channels hold (the witness its Channel nodes are made with).
    /// </summary>
    public struct __AdaptiveImplementations__SdVSPN0SORmPLYzCFV143y : _CoreLibBasics_.Primitive.IAdaptiveCreateDefault<bool>, _CoreLibBasics_.Primitive.IAdaptiveCreateDefault<global::VL.Core.Optional<int>>, _CoreLibBasics_.Primitive.IAdaptiveCreateDefault<global::VL.Core.Optional<global::VL.Lib.IO.Midi.ChannelMessageType>>, _CoreLibBasics_.Primitive.IAdaptiveCreateDefault<global::VL.Core.Optional<global::VL.Core.Reactive.BindingType>>, _CoreLibBasics_.Primitive.IAdaptiveCreateDefault<global::System.Reactive.Unit>
    {
        /// <summary>
        /// The out parameter's type picks the overload. Every overload passes that same type to
        /// CreateDefault_Generic, so the value handed out is whatever the generic creator makes for
        /// it.
        /// </summary>
        public static void CreateDefault(out bool Output_Out) => _CoreLibBasics_.Primitive._Operations_.CreateDefault_Generic<bool>(out Output_Out);

        public static void CreateDefault(out global::VL.Core.Optional<int> Output_Out) => _CoreLibBasics_.Primitive._Operations_.CreateDefault_Generic<global::VL.Core.Optional<int>>(out Output_Out);

        public static void CreateDefault(out global::VL.Core.Optional<global::VL.Lib.IO.Midi.ChannelMessageType> Output_Out) => _CoreLibBasics_.Primitive._Operations_.CreateDefault_Generic<global::VL.Core.Optional<global::VL.Lib.IO.Midi.ChannelMessageType>>(out Output_Out);

        public static void CreateDefault(out global::VL.Core.Optional<global::VL.Core.Reactive.BindingType> Output_Out) => _CoreLibBasics_.Primitive._Operations_.CreateDefault_Generic<global::VL.Core.Optional<global::VL.Core.Reactive.BindingType>>(out Output_Out);

        public static void CreateDefault(out global::System.Reactive.Unit Output_Out) => _CoreLibBasics_.Primitive._Operations_.CreateDefault_Generic<global::System.Reactive.Unit>(out Output_Out);
    }
}
