/*
 * Wires an audio plugin library into the host and supplies typed default values and basic math for
 * its nodes. The assembly attribute names an initializer class, which registers other libraries'
 * initializers as dependencies, adds a named path, and registers this library's services on the
 * host's factory. A struct implements a set of adaptive interfaces for float, int and several
 * library types, and each of its static members forwards to an existing library operation. Generic
 * operations that receive the struct as a type argument resolve their arithmetic back to it. A
 * static lookup class hands out default instances of the viewer, widget and settings types.
 */
using System;
using VL.Core;
using VL.Core.CompilerServices;

[assembly: AssemblyInitializer(typeof(_VL_Audio_HDE_.RSFE1WvlyuUNvRZSB4UdJSInitializer))]

namespace _VL_Audio_HDE_
{
    /// <summary>
    /// The generic base class takes this class itself as its type argument, so the base is
    /// specialised for exactly this initializer; sealing keeps that pairing from being broken by a
    /// subclass.
    /// </summary>
    public sealed class RSFE1WvlyuUNvRZSB4UdJSInitializer : PatchedAssemblyInitializer<RSFE1WvlyuUNvRZSB4UdJSInitializer>
    {
        /// <summary>
        /// Adds every dependency and the path first, then calls the base implementation, so
        /// whatever the base adds comes after this library's own entries in the collector.
        /// </summary>
        public override sealed void CollectDependencies(DependencyCollector collector)
        {
            // Each dependency is the shared Default instance of AssemblyInitializer<T> for one
            // initializer type, so listing a library here refers to its single existing
            // initializer rather than making a new one.
            collector.AddDependency(AssemblyInitializer<_VL_CoreLib_.LMFQrbYrtQvO4pn4vSywS3Initializer>.Default);
            collector.AddDependency(AssemblyInitializer<_VL_Skia_.M1XXME8bUtmNxzMxVHhNawInitializer>.Default);
            // Unlike the other entries, this one names a type in the VL.Audio namespace directly
            // instead of an underscore-wrapped initializer namespace.
            collector.AddDependency(AssemblyInitializer<global::VL.Audio.Initialization>.Default);
            collector.AddDependency(AssemblyInitializer<_VL_HDE_.E09rriOsHG5LFQGoJXUicuInitializer>.Default);
            collector.AddDependency(AssemblyInitializer<_VL_Stride_.DZTiJFhHydJQMleZQmJvQjInitializer>.Default);
            collector.AddDependency(AssemblyInitializer<_VL_Stride_TextureFX_.HplBRXFgjfJPVyULDjUKiZInitializer>.Default);
            collector.AddDependency(AssemblyInitializer<_VL_Audio_.HTX4axw4uH5NDghqAqpe1FInitializer>.Default);
            collector.AddDependency(AssemblyInitializer<_VL_Audio_UI_.FdvhOQsiIB4NKB1rujALP9Initializer>.Default);
            collector.AddDependency(AssemblyInitializer<_VL_ImGui_Skia_.TlT19thZkWBLG3AeB1o51bInitializer>.Default);
            // Registers the VL.Audio_HDE_Plugin name with the collector alongside the initializer
            // dependencies above; the first argument is passed through as given.
            collector.AddPath("", "VL.Audio_HDE_Plugin");
            base.CollectDependencies(collector);
        }

        /// <summary>
        /// Registers this library's services first and only then calls the base Configure, so the
        /// base step runs with those services already on the host's factory.
        /// </summary>
        public override sealed void Configure(global::VL.Core.AppHost appHost)
        {
            // The registration works on appHost.Factory rather than on the host itself, so the
            // services are added to the factory the host uses.
            global::_VL_Audio_HDE_.Audio.HDE._Operations_.RegisterServices_H(appHost.Factory);
            base.Configure(appHost);
        }
    }
}
namespace _VL_Audio_HDE_
{
    /// <summary>
    /// Supplies concrete float and int arithmetic, comparisons, constants and defaults for generic
    /// library operations. Several members (UnitRange, Max, Min, Half, SetGraphicsData,
    /// Clamp_UnitRange) pass this same struct as the implementation type argument, so the generic
    /// code calls back into the members declared here. Adding or removing an interface changes
    /// which generic operations can accept this type.
    /// </summary>
    public struct __AdaptiveImplementations__RSFE1WvlyuUNvRZSB4UdJS : global::_CoreLibBasics_.Math.IAdaptiveOperatorMinus<float>, global::_CoreLibBasics_.Math.IAdaptiveOperatorPlus<float>, global::_CoreLibBasics_.Math.IAdaptiveOperatorMultiply<float>, global::_CoreLibBasics_.Math.IAdaptiveOperatorDivide<float>, global::_CoreLibBasics_.Math.Ranges.IAdaptiveUnitRange<float>, global::_CoreLibBasics_.Math.IAdaptiveZero<float>, global::_CoreLibBasics_.Math.IAdaptiveOne<float>, global::_CoreLibBasics_.Math.IAdaptiveOperatorMultiply_Scale<float>, global::_CoreLibBasics_.Math.IAdaptiveMax<int>, global::_CoreLibBasics_.Math.IAdaptiveOperatorGreater<int>, global::_CoreLibBasics_.Math.IAdaptiveMin<int>, global::_CoreLibBasics_.Math.IAdaptiveOperatorLess<int>, global::_CoreLibBasics_.Math.IAdaptiveOperatorLess<float>, global::_CoreLibBasics_.Primitive.IAdaptiveCreateDefault<float>, global::_CoreLibBasics_.Math.IAdaptiveOperatorGreater<float>, global::_CoreLibBasics_.Math.IAdaptiveHalf<float>, global::_CoreLibBasics_.Primitive.IAdaptiveCreateDefault<global::_VL_Audio_HDE_.Audio.HDE.VisualizerSettings_R>, global::_CoreLibBasics_.Primitive.IAdaptiveCreateDefault<global::VL.Lib.Collections.Spread<string>>, global::_CoreLibBasics_.Primitive.IAdaptiveCreateDefault<string>, global::_CoreLibBasics_.Primitive.IAdaptiveCreateDefault<global::VL.Audio.FFTBinCountEnum>, global::_CoreLibBasics_.Primitive.IAdaptiveCreateDefault<global::VL.Lib.Collections.Spread<float>>, global::_VL_Stride_Graphics_.Stride.Utils.IAdaptiveSetGraphicsData<global::VL.Lib.Collections.Spread<float>>, global::_System_Memory_.System.IAdaptiveAsReadOnlyMemory<global::VL.Lib.Collections.Spread<float>, float>, global::_CoreLibBasics_.Primitive.IAdaptiveCreateDefault<int>, global::_CoreLibBasics_.Math.Ranges.IAdaptiveClamp_UnitRange<float>
    {
        // Copies both inputs into locals and writes the result through a local before assigning
        // the out parameter; every forwarding member below follows this same copy-in, copy-out
        // shape around a single library call.
        public static void OperatorMinus(float Input_In, float Input_2_In, out float Output_Out)
        {
            float __local_Input_In__ = Input_In;
            float __local_Input_2_In__ = Input_2_In;
            float Output_Out_;
            global::_CoreLibBasics_.Primitive.Float32._Operations_.OperatorMinus(__local_Input_In__, __local_Input_2_In__, out Output_Out_);
            Output_Out = Output_Out_;
        }

        public static void OperatorPlus(float Input_In, float Input_2_In, out float Output_Out)
        {
            float __local_Input_In__ = Input_In;
            float __local_Input_2_In__ = Input_2_In;
            float Output_Out_;
            global::_CoreLibBasics_.Primitive.Float32._Operations_.OperatorPlus(__local_Input_In__, __local_Input_2_In__, out Output_Out_);
            Output_Out = Output_Out_;
        }

        public static void OperatorMultiply(float Input_In, float Input_2_In, out float Output_Out)
        {
            float __local_Input_In__ = Input_In;
            float __local_Input_2_In__ = Input_2_In;
            float Output_Out_;
            global::_CoreLibBasics_.Primitive.Float32._Operations_.OperatorMultiply(__local_Input_In__, __local_Input_2_In__, out Output_Out_);
            Output_Out = Output_Out_;
        }

        // Forwards float division unchanged, so a zero divisor gives whatever float division gives
        // (infinity or NaN) rather than an exception.
        public static void OperatorDivide(float Input_In, float Input_2_In, out float Output_Out)
        {
            float __local_Input_In__ = Input_In;
            float __local_Input_2_In__ = Input_2_In;
            float Output_Out_;
            global::_CoreLibBasics_.Primitive.Float32._Operations_.OperatorDivide(__local_Input_In__, __local_Input_2_In__, out Output_Out_);
            Output_Out = Output_Out_;
        }

        // The generic UnitRange receives this struct as its implementation, so any float operation
        // it needs, such as Zero or One below, resolves to the members of this struct.
        public static void UnitRange(out global::VL.Lib.Mathematics.Range<float> Range_Out)
        {
            global::VL.Lib.Mathematics.Range<float> Range_Out_;
            global::_CoreLibBasics_.Math.Ranges.Generic._Operations_.UnitRange<float, __AdaptiveImplementations__RSFE1WvlyuUNvRZSB4UdJS>(out Range_Out_);
            Range_Out = Range_Out_;
        }

        public static void Zero(out float Zero_Out)
        {
            float Zero_Out_;
            global::_CoreLibBasics_.Primitive.Float32._Operations_.Zero(out Zero_Out_);
            Zero_Out = Zero_Out_;
        }

        public static void One(out float One_Out)
        {
            float One_Out_;
            global::_CoreLibBasics_.Primitive.Float32._Operations_.One(out One_Out_);
            One_Out = One_Out_;
        }

        // Float scaling takes a separate scalar parameter; for floats the scalar and input have
        // the same type, so for example 2.5 scaled by 4 gives 10.
        public static void OperatorMultiply_Scale(float Input_In, float Scalar_In, out float Output_Out)
        {
            float __local_Input_In__ = Input_In;
            float __local_Scalar_In__ = Scalar_In;
            float Output_Out_;
            global::_CoreLibBasics_.Primitive.Float32._Operations_.OperatorMultiply_Scale(__local_Input_In__, __local_Scalar_In__, out Output_Out_);
            Output_Out = Output_Out_;
        }

        // The generic Max is given this struct as the implementation; the struct provides
        // OperatorGreater and OperatorLess for int, which are the comparisons available to it. For
        // example, Max(3, 7) outputs 7.
        public static void Max(int Input_In, int Input_2_In, out int Output_Out)
        {
            int __local_Input_In__ = Input_In;
            int __local_Input_2_In__ = Input_2_In;
            int Output_Out_;
            global::_CoreLibBasics_.Math.Ranges.Generic._Operations_.Max<int, __AdaptiveImplementations__RSFE1WvlyuUNvRZSB4UdJS>(__local_Input_In__, __local_Input_2_In__, out Output_Out_);
            Output_Out = Output_Out_;
        }

        // Int comparison overload; the float OperatorGreater further down is a separate overload
        // chosen by argument type.
        public static void OperatorGreater(int Input_In, int Input_2_In, out bool Result_Out)
        {
            int __local_Input_In__ = Input_In;
            int __local_Input_2_In__ = Input_2_In;
            bool Result_Out_;
            global::_CoreLibBasics_.Primitive.Integer32._Operations_.OperatorGreater(__local_Input_In__, __local_Input_2_In__, out Result_Out_);
            Result_Out = Result_Out_;
        }

        // Mirrors Max through the same generic path; Min(3, 7) outputs 3, and equal inputs give
        // that shared value either way.
        public static void Min(int Input_In, int Input_2_In, out int Output_Out)
        {
            int __local_Input_In__ = Input_In;
            int __local_Input_2_In__ = Input_2_In;
            int Output_Out_;
            global::_CoreLibBasics_.Math.Ranges.Generic._Operations_.Min<int, __AdaptiveImplementations__RSFE1WvlyuUNvRZSB4UdJS>(__local_Input_In__, __local_Input_2_In__, out Output_Out_);
            Output_Out = Output_Out_;
        }

        public static void OperatorLess(int Input_In, int Input_2_In, out bool Result_Out)
        {
            int __local_Input_In__ = Input_In;
            int __local_Input_2_In__ = Input_2_In;
            bool Result_Out_;
            global::_CoreLibBasics_.Primitive.Integer32._Operations_.OperatorLess(__local_Input_In__, __local_Input_2_In__, out Result_Out_);
            Result_Out = Result_Out_;
        }

        // Float overload of OperatorLess, separate from the int version above; a call picks the
        // overload by the types of its two inputs.
        public static void OperatorLess(float Input_In, float Input_2_In, out bool Result_Out)
        {
            float __local_Input_In__ = Input_In;
            float __local_Input_2_In__ = Input_2_In;
            bool Result_Out_;
            global::_CoreLibBasics_.Primitive.Float32._Operations_.OperatorLess(__local_Input_In__, __local_Input_2_In__, out Result_Out_);
            Result_Out = Result_Out_;
        }

        // Gets the float default through the generic primitive CreateDefault rather than a
        // float-specific operation.
        public static void CreateDefault(out float Output_Out)
        {
            float Output_Out_;
            // The nullable directives fall inside the qualified name, so nullable analysis is off
            // only for the call itself and is turned back on right after it.
            global::_CoreLibBasics_.Primitive.
#nullable disable
_Operations_.CreateDefault_Generic<float>(out Output_Out_);
#nullable enable
            Output_Out = Output_Out_;
        }

        public static void OperatorGreater(float Input_In, float Input_2_In, out bool Result_Out)
        {
            float __local_Input_In__ = Input_In;
            float __local_Input_2_In__ = Input_2_In;
            bool Result_Out_;
            global::_CoreLibBasics_.Primitive.Float32._Operations_.OperatorGreater(__local_Input_In__, __local_Input_2_In__, out Result_Out_);
            Result_Out = Result_Out_;
        }

        // The generic Half is given this struct, so it computes its value from the float members
        // declared here rather than from a fixed constant in this code.
        public static void Half(out float Half_Out)
        {
            float Half_Out_;
            global::_CoreLibBasics_.Math.Generic._Operations_.Half<float, __AdaptiveImplementations__RSFE1WvlyuUNvRZSB4UdJS>(out Half_Out_);
            Half_Out = Half_Out_;
        }

        // Defers to the settings type's own static CreateDefault; the lookup class below has an
        // identical overload, and both return whatever that method returns.
        public static void CreateDefault(out global::_VL_Audio_HDE_.Audio.HDE.VisualizerSettings_R Output_Out)
        {
            global::_VL_Audio_HDE_.Audio.HDE.VisualizerSettings_R Output_Out_ = global::_VL_Audio_HDE_.Audio.HDE.VisualizerSettings_R.CreateDefault();
            Output_Out = Output_Out_;
        }

        // An empty-by-default string spread comes from the collection library's generic
        // CreateDefault, specialised to string.
        public static void CreateDefault(out global::VL.Lib.Collections.Spread<string> Output_Out)
        {
            global::VL.Lib.Collections.Spread<string> Output_Out_ = global::_VL_Collections_.Collections.Spread.
#nullable disable
_Operations_.CreateDefault<string>();
#nullable enable
            Output_Out = Output_Out_;
        }

        public static void CreateDefault(out string Output_Out)
        {
            string Output_Out_ = global::_CoreLibBasics_.Primitive.String.
#nullable disable
_Operations_.CreateDefault();
#nullable enable
            Output_Out = Output_Out_;
        }

        // The bin-count default comes from a static CreateDefault on the FFTBinCountEnum type
        // itself, so the chosen default lives with that type and not here.
        public static void CreateDefault(out global::VL.Audio.FFTBinCountEnum Output_Out)
        {
            global::VL.Audio.FFTBinCountEnum Output_Out_ = global::VL.Audio.FFTBinCountEnum.CreateDefault();
            Output_Out = Output_Out_;
        }

        public static void CreateDefault(out global::VL.Lib.Collections.Spread<float> Output_Out)
        {
            global::VL.Lib.Collections.Spread<float> Output_Out_ = global::_VL_Collections_.Collections.Spread.
#nullable disable
_Operations_.CreateDefault<float>();
#nullable enable
            Output_Out = Output_Out_;
        }

        // Copies all seven arguments to locals and forwards them to the generic SetGraphicsData.
        // All offset and size arguments are in bytes; for a spread of 4 floats the element size is
        // 4 bytes and the whole data is 16 bytes. The type arguments pair Spread<float> with
        // float, and passing this struct lets the generic operation use the AsReadOnlyMemory
        // member below for that pair.
        public static void SetGraphicsData(global::VL.Stride.Graphics.MemoryDataProvider Input_In, global::VL.Lib.Collections.Spread<float> Data_In, int Offset_In_Bytes_In, int Size_In_Bytes_In, int Element_Size_In_Bytes_In, int Row_Size_In_Bytes_In, int Slice_Size_In_Bytes_In, out global::VL.Stride.Graphics.MemoryDataProvider Output_Out)
        {
            global::VL.Stride.Graphics.MemoryDataProvider __local_Input_In__ = Input_In;
            global::VL.Lib.Collections.Spread<float> __local_Data_In__ = Data_In;
            int __local_Offset_In_Bytes_In__ = Offset_In_Bytes_In;
            int __local_Size_In_Bytes_In__ = Size_In_Bytes_In;
            int __local_Element_Size_In_Bytes_In__ = Element_Size_In_Bytes_In;
            int __local_Row_Size_In_Bytes_In__ = Row_Size_In_Bytes_In;
            int __local_Slice_Size_In_Bytes_In__ = Slice_Size_In_Bytes_In;
            global::VL.Stride.Graphics.MemoryDataProvider Output_Out_;
            global::_VL_Stride_Graphics_.Stride.Utils.
#nullable disable
_Operations_.SetGraphicsData<global::VL.Lib.Collections.Spread<float>, float, __AdaptiveImplementations__RSFE1WvlyuUNvRZSB4UdJS>(__local_Input_In__, __local_Data_In__, __local_Offset_In_Bytes_In__, __local_Size_In_Bytes_In__, __local_Element_Size_In_Bytes_In__, __local_Row_Size_In_Bytes_In__, __local_Slice_Size_In_Bytes_In__, out Output_Out_);
#nullable enable
            Output_Out = Output_Out_;
        }

        // Turns a float spread into ReadOnlyMemory<float> so memory-based consumers such as
        // SetGraphicsData can read it.
        public static void AsReadOnlyMemory(global::VL.Lib.Collections.Spread<float> Input_In, out global::System.ReadOnlyMemory<float> Result_Out)
        {
            // The explicit cast to IReadOnlyList<float> selects the MemoryUtils overload that
            // takes a read-only list, rather than any overload matching the spread type directly.
            global::System.ReadOnlyMemory<float> Result_Out_ = global::VL.Lib.MemoryUtils.AsReadOnlyMemory<float>((global::System.Collections.Generic.IReadOnlyList<float>)Input_In);
            Result_Out = Result_Out_;
        }

        // Int default through the same generic primitive CreateDefault used for float.
        public static void CreateDefault(out int Output_Out)
        {
            int Output_Out_;
            global::_CoreLibBasics_.Primitive.
#nullable disable
_Operations_.CreateDefault_Generic<int>(out Output_Out_);
#nullable enable
            Output_Out = Output_Out_;
        }

        // Clamps a float into the unit range; the generic operation gets this struct, so it uses
        // the comparisons and constants declared here. For example 1.5 gives 1, -0.2 gives 0, and
        // 0.3 passes through unchanged.
        public static void Clamp_UnitRange(float Input_In, out float Output_Out)
        {
            float Output_Out_;
            global::_CoreLibBasics_.Math.Ranges.Generic._Operations_.Clamp_UnitRange<float, __AdaptiveImplementations__RSFE1WvlyuUNvRZSB4UdJS>(Input_In, out Output_Out_);
            Output_Out = Output_Out_;
        }
    }

    /// <summary>
    /// Maps each viewer, widget and settings type to its default instance; overloads differ only in
    /// the out parameter's type, so a caller picks one by the type of the variable it passes.
    /// </summary>
    public static class __AdaptiveNodeLookup__RSFE1WvlyuUNvRZSB4UdJS
    {
        /// <summary>
        /// Like every overload in this class, this one calls the target type's own static
        /// CreateDefault and passes that result straight out.
        /// </summary>
        public static void CreateDefault(out global::_VL_Audio_HDE_.Audio.HDE.AudioSignalViewer_C Output_Out)
        {
            global::_VL_Audio_HDE_.Audio.HDE.AudioSignalViewer_C Output_Out_ = global::_VL_Audio_HDE_.Audio.HDE.AudioSignalViewer_C.CreateDefault();
            Output_Out = Output_Out_;
        }

        public static void CreateDefault(out global::_VL_Audio_HDE_.Audio.HDE.ScopeWidget_View_C Output_Out)
        {
            global::_VL_Audio_HDE_.Audio.HDE.ScopeWidget_View_C Output_Out_ = global::_VL_Audio_HDE_.Audio.HDE.ScopeWidget_View_C.CreateDefault();
            Output_Out = Output_Out_;
        }

        public static void CreateDefault(out global::_VL_Audio_HDE_.Audio.HDE.ScopeWidget_R Output_Out)
        {
            global::_VL_Audio_HDE_.Audio.HDE.ScopeWidget_R Output_Out_ = global::_VL_Audio_HDE_.Audio.HDE.ScopeWidget_R.CreateDefault();
            Output_Out = Output_Out_;
        }

        public static void CreateDefault(out global::_VL_Audio_HDE_.Audio.HDE.MultiAudioSignalViewer_C Output_Out)
        {
            global::_VL_Audio_HDE_.Audio.HDE.MultiAudioSignalViewer_C Output_Out_ = global::_VL_Audio_HDE_.Audio.HDE.MultiAudioSignalViewer_C.CreateDefault();
            Output_Out = Output_Out_;
        }

        public static void CreateDefault(out global::_VL_Audio_HDE_.Audio.HDE.BufferViewer_C Output_Out)
        {
            global::_VL_Audio_HDE_.Audio.HDE.BufferViewer_C Output_Out_ = global::_VL_Audio_HDE_.Audio.HDE.BufferViewer_C.CreateDefault();
            Output_Out = Output_Out_;
        }

        public static void CreateDefault(out global::_VL_Audio_HDE_.Audio.HDE.BufferWidget_R Output_Out)
        {
            global::_VL_Audio_HDE_.Audio.HDE.BufferWidget_R Output_Out_ = global::_VL_Audio_HDE_.Audio.HDE.BufferWidget_R.CreateDefault();
            Output_Out = Output_Out_;
        }

        public static void CreateDefault(out global::_VL_Audio_HDE_.Audio.HDE.BufferWidget_View_C Output_Out)
        {
            global::_VL_Audio_HDE_.Audio.HDE.BufferWidget_View_C Output_Out_ = global::_VL_Audio_HDE_.Audio.HDE.BufferWidget_View_C.CreateDefault();
            Output_Out = Output_Out_;
        }

        public static void CreateDefault(out global::_VL_Audio_HDE_.Audio.HDE.VolumeWidget_View_C Output_Out)
        {
            global::_VL_Audio_HDE_.Audio.HDE.VolumeWidget_View_C Output_Out_ = global::_VL_Audio_HDE_.Audio.HDE.VolumeWidget_View_C.CreateDefault();
            Output_Out = Output_Out_;
        }

        public static void CreateDefault(out global::_VL_Audio_HDE_.Audio.HDE.VolumeWidget_R Output_Out)
        {
            global::_VL_Audio_HDE_.Audio.HDE.VolumeWidget_R Output_Out_ = global::_VL_Audio_HDE_.Audio.HDE.VolumeWidget_R.CreateDefault();
            Output_Out = Output_Out_;
        }

        public static void CreateDefault(out global::_VL_Audio_HDE_.Audio.HDE.AudioSignalCollectionViewer_C Output_Out)
        {
            global::_VL_Audio_HDE_.Audio.HDE.AudioSignalCollectionViewer_C Output_Out_ = global::_VL_Audio_HDE_.Audio.HDE.AudioSignalCollectionViewer_C.CreateDefault();
            Output_Out = Output_Out_;
        }

        /// <summary>
        /// Same result as the VisualizerSettings_R overload in the struct above, since both call
        /// that type's own CreateDefault.
        /// </summary>
        public static void CreateDefault(out global::_VL_Audio_HDE_.Audio.HDE.VisualizerSettings_R Output_Out)
        {
            global::_VL_Audio_HDE_.Audio.HDE.VisualizerSettings_R Output_Out_ = global::_VL_Audio_HDE_.Audio.HDE.VisualizerSettings_R.CreateDefault();
            Output_Out = Output_Out_;
        }
    }
}
