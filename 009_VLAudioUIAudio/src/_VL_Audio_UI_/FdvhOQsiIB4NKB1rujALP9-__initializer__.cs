/*
 * Sets up this assembly for the VL runtime and supplies helpers for adaptive nodes. The
 * initializer lists the initializers of the core library, audio, Skia, ImGui and ImGui-on-Skia
 * assemblies as dependencies and registers the name VL.Audio.UI, then lets its base class finish
 * both collection and configuration. The struct pairs each adaptive interface it declares with a
 * static method for the concrete type: defaults for vectors, rectangles, integers, strings, path
 * observables and audio settings, an integer comparison, string parsing, and four float arithmetic
 * operations. Each method calls the matching library operation and copies the result to its out
 * parameters.
 */
using static System.Math;
using static System.Numerics.Vector2;
using static System.Numerics.Vector3;
using static System.Numerics.Vector4;
using System;
#nullable enable
namespace _VL_Audio_UI_
{
    /// <summary>
    /// Passing its own type as the generic argument ties the base initializer to this class.
    /// </summary>
    public sealed class FdvhOQsiIB4NKB1rujALP9Initializer : VL.Core.CompilerServices.PatchedAssemblyInitializer<FdvhOQsiIB4NKB1rujALP9Initializer>
    {
        public sealed override void CollectDependencies(VL.Core.CompilerServices.DependencyCollector collector)
        {
            // Each dependency is given as the Default instance of that assembly's initializer
            // type.
            collector.AddDependency(VL.Core.CompilerServices.AssemblyInitializer<_VL_CoreLib_.LMFQrbYrtQvO4pn4vSywS3Initializer>.Default);
            collector.AddDependency(VL.Core.CompilerServices.AssemblyInitializer<VL.Audio.Initialization>.Default);
            collector.AddDependency(VL.Core.CompilerServices.AssemblyInitializer<_VL_Skia_.M1XXME8bUtmNxzMxVHhNawInitializer>.Default);
            collector.AddDependency(VL.Core.CompilerServices.AssemblyInitializer<_VL_ImGui_Skia_.TlT19thZkWBLG3AeB1o51bInitializer>.Default);
            collector.AddDependency(VL.Core.CompilerServices.AssemblyInitializer<_VL_Audio_.HTX4axw4uH5NDghqAqpe1FInitializer>.Default);
            collector.AddDependency(VL.Core.CompilerServices.AssemblyInitializer<_VL_ImGui_.HGwjAyY9WlcM6EHVoNooQRInitializer>.Default);
            // Adds the VL.Audio.UI name to the collector next to the dependencies.
            collector.AddPath("", "VL.Audio.UI");
            // Base collection runs only after this assembly's own entries have been added.
            base.CollectDependencies(collector);
        }
        public sealed override void Configure(VL.Core.AppHost appHost)
        {
            // Adds nothing to the app host itself; all configuration comes from the base class.
            base.Configure(appHost);
        }
    }
    /// <summary>
    /// Each interface covers one operation for one concrete type and is matched by a static method
    /// below with that type in its signature.
    /// </summary>
    public struct __AdaptiveImplementations__FdvhOQsiIB4NKB1rujALP9 : _CoreLibBasics_.Primitive.IAdaptiveCreateDefault<Stride.Core.Mathematics.Vector2>, _CoreLibBasics_.Primitive.IAdaptiveCreateDefault<Stride.Core.Mathematics.RectangleF>, _CoreLibBasics_.Primitive.IAdaptiveCreateDefault<int>, _CoreLibBasics_.Math.IAdaptiveOperatorGreater<int>, _CoreLibBasics_.Primitive.IAdaptiveCreateDefault<string>, _CoreLibBasics_.System.Conversion.IAdaptiveTryParse<string>, _CoreLibBasics_.Primitive.IAdaptiveCreateDefault<System.IObservable<VL.Lib.IO.Path>>, _CoreLibBasics_.Math.IAdaptiveOperatorMultiply<float>, _CoreLibBasics_.Math.IAdaptiveOperatorDivide<float>, _CoreLibBasics_.Math.IAdaptiveOperatorPlus<float>, _CoreLibBasics_.Math.IAdaptiveOperatorMinus<float>, _CoreLibBasics_.Primitive.IAdaptiveCreateDefault<_VL_Audio_UI_.Audio.SettingsUI.AudioSettings_R>
    {
        public static void CreateDefault(out Stride.Core.Mathematics.Vector2 Output_Out)
        {
            var Output = _CoreLibBasics_._2D.Vector2._Operations_.CreateDefault();
            Output_Out = Output;
        }
        public static void CreateDefault(out Stride.Core.Mathematics.RectangleF Output_Out)
        {
            var Output = _CoreLibBasics_._2D.Rectangle._Operations_.CreateDefault();
            Output_Out = Output;
        }
        public static void CreateDefault(out int Output_Out)
        {
            int Output;
            // The int default comes from the generic primitive CreateDefault, closed over int.
            _CoreLibBasics_.Primitive._Operations_.CreateDefault_Generic<int>(out Output);
            Output_Out = Output;
        }
        public static void OperatorGreater(int Input_In, int Input_2_In, out bool Result_Out)
        {
            bool Result;
            // Operands are passed on in the order received, so the result compares the first input
            // against the second.
            global::_CoreLibBasics_.Primitive.Integer32._Operations_.OperatorGreater(Input_In, Input_2_In, out Result);
            Result_Out = Result;
        }
        public static void CreateDefault(out string Output_Out)
        {
            var Output = _CoreLibBasics_.Primitive.String._Operations_.CreateDefault();
            Output_Out = Output;
        }
        public static void TryParse(string String_In, out string Value_Out, out bool Success_Out)
        {
            string Value;
            bool Success;
            // Forwards both the parsed value and the success flag unchanged, so callers must check
            // Success_Out before using Value_Out.
            global::_CoreLibBasics_.Primitive.String._Operations_.TryParse(String_In, out Value, out Success);
            Value_Out = Value;
            Success_Out = Success;
        }
        public static void CreateDefault(out System.IObservable<VL.Lib.IO.Path> Output_Out)
        {
            // The default path observable comes from the reactive library's generic CreateDefault
            // for Path.
            var Output = _VL_Reactive_.Reactive.Observable._Operations_.CreateDefault<VL.Lib.IO.Path>();
            Output_Out = Output;
        }
        public static void OperatorMultiply(float Input_In, float Input_2_In, out float Output_Out)
        {
            float Output;
            global::_CoreLibBasics_.Primitive.Float32._Operations_.OperatorMultiply(Input_In, Input_2_In, out Output);
            Output_Out = Output;
        }
        public static void OperatorDivide(float Input_In, float Input_2_In, out float Output_Out)
        {
            float Output;
            // Float division is handed straight to the library; no check on the divisor is made
            // here.
            global::_CoreLibBasics_.Primitive.Float32._Operations_.OperatorDivide(Input_In, Input_2_In, out Output);
            Output_Out = Output;
        }
        public static void OperatorPlus(float Input_In, float Input_2_In, out float Output_Out)
        {
            float Output;
            global::_CoreLibBasics_.Primitive.Float32._Operations_.OperatorPlus(Input_In, Input_2_In, out Output);
            Output_Out = Output;
        }
        public static void OperatorMinus(float Input_In, float Input_2_In, out float Output_Out)
        {
            float Output;
            global::_CoreLibBasics_.Primitive.Float32._Operations_.OperatorMinus(Input_In, Input_2_In, out Output);
            Output_Out = Output;
        }
        public static void CreateDefault(out _VL_Audio_UI_.Audio.SettingsUI.AudioSettings_R Output_Out)
        {
            // The settings default is whatever AudioSettings_R.CreateDefault builds; nothing is
            // changed here.
            var Output = _VL_Audio_UI_.Audio.SettingsUI.AudioSettings_R.CreateDefault();
            Output_Out = Output;
        }
    }
    /// <summary>
    /// Gives static default factories for the keyboard layout and audio settings types; the
    /// settings method builds its value the same way as the one in the struct above.
    /// </summary>
    public static class __AdaptiveNodeLookup__FdvhOQsiIB4NKB1rujALP9
    {
        public static void CreateDefault(out _VL_Audio_UI_.Audio.Utils.KeyboardLayout_C Output_Out)
        {
            var Output = _VL_Audio_UI_.Audio.Utils.KeyboardLayout_C.CreateDefault();
            Output_Out = Output;
        }
        public static void CreateDefault(out _VL_Audio_UI_.Audio.SettingsUI.AudioSettings_R Output_Out)
        {
            var Output = _VL_Audio_UI_.Audio.SettingsUI.AudioSettings_R.CreateDefault();
            Output_Out = Output;
        }
    }
}
