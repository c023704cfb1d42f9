/*
 * Connects this library to a VL factory and provides the typed helpers its code calls. The
 * initializer first initializes the CoreLib, Skia, HDE and Audio assemblies it depends on and
 * registers a path for "VL.Audio". Only then, and only when the factory is not limited to static
 * services, does it register this library's own operations. A struct implements CoreLib's adaptive
 * math interfaces for float and int by forwarding each call to CoreLib. A static class returns
 * default instances of the viewer and widget types, with the overload chosen by the type of the
 * out parameter.
 */
namespace   _VL_Audio_HDE_
{
    using   System;


    /// <summary>
    /// The class passes itself as the type argument of AssemblyInitializer. Other assemblies can
    /// then reach it through AssemblyInitializer&lt;S3BYXYbBcOQLrAesdzH6KEInitializer&gt;.Default,
    /// the same way this class reaches its four dependencies below.
    /// </summary>
    public sealed class S3BYXYbBcOQLrAesdzH6KEInitializer : VL.Core.CompilerServices.AssemblyInitializer<_VL_Audio_HDE_.S3BYXYbBcOQLrAesdzH6KEInitializer>
    {
        #pragma warning   disable 1591
        
        
        /// <summary>
        /// The steps run in a fixed order. The dependency initializers and the path registration
        /// come before this assembly's own RegisterServices_H call, so their registrations on the
        /// same factory are already in place when it runs.
        /// </summary>
        protected   sealed    override    void RegisterServices(VL.Core.IVLFactory factory)
        {
            // Each dependency is initialized through its own Default instance, and all of them
            // receive the same factory object.
            VL.Core.CompilerServices.AssemblyInitializer<_VL_CoreLib_.LMFQrbYrtQvO4pn4vSywS3Initializer>.Default.Init(factory);
            VL.Core.CompilerServices.AssemblyInitializer<_VL_Skia_.M1XXME8bUtmNxzMxVHhNawInitializer>.Default.Init(factory);
            VL.Core.CompilerServices.AssemblyInitializer<_VL_HDE_.E09rriOsHG5LFQGoJXUicuInitializer>.Default.Init(factory);
            VL.Core.CompilerServices.AssemblyInitializer<_VL_Audio_.HTX4axw4uH5NDghqAqpe1FInitializer>.Default.Init(factory);
            VL.AppServices.CompilationHelper.RegisterPath(factory, "", "VL.Audio");
            // A factory limited to static services stops here. It keeps the dependency and path
            // registrations but skips this library's RegisterServices_H.
            if (factory.OnlyStaticServices)
            {
                return;
            }
            _VL_Audio_HDE_.Audio.HDE._Operations_.RegisterServices_H(factory);
        }
    }
    /// <summary>
    /// The struct has no fields, so its methods depend only on their arguments. Generic CoreLib
    /// routines can take it as a type argument and reach float and int arithmetic and comparison
    /// through the interfaces listed here.
    /// </summary>
    public struct   __AdaptiveImplementations__S3BYXYbBcOQLrAesdzH6KE : global::_CoreLibBasics_.Math.IAdaptiveOperatorPlus<float>, global::_CoreLibBasics_.Math.IAdaptiveOperatorMultiply<float>, global::_CoreLibBasics_.Math.IAdaptiveOperatorDivide<float>, global::_CoreLibBasics_.Math.IAdaptiveOperatorMinus<float>, global::_CoreLibBasics_.Primitive.IAdaptiveCreateDefault<float>, global::_CoreLibBasics_.Math.IAdaptiveOperatorMultiply_Scale<float>, global::_CoreLibBasics_.Math.IAdaptiveMin<int>, global::_CoreLibBasics_.Math.IAdaptiveOperatorLess<int>, global::_CoreLibBasics_.Math.IAdaptiveMax<int>, global::_CoreLibBasics_.Math.IAdaptiveOperatorGreater<int>, global::_CoreLibBasics_.Math.IAdaptiveOperatorLess<float>, global::_CoreLibBasics_.Math.IAdaptiveOperatorGreater<float>, global::_CoreLibBasics_.Math.IAdaptiveHalf<float>, global::_CoreLibBasics_.Math.IAdaptiveOne<float>
    {
        /// <summary>
        /// Every method in this struct follows one pattern. It calls one CoreLib operation, stores
        /// the result in a local, and copies that local into the out parameter with no other logic.
        /// Results for overflow, NaN or division by zero are therefore whatever the forwarded
        /// operation produces.
        /// </summary>
        public  void OperatorPlus(float   Input_In, float   Input_2_In, out float   Output_Out)
        {
            float   __Output_Out__;
            global::_CoreLibBasics_.Primitive.Float32._Operations_.OperatorPlus(Input_In, Input_2_In, out   __Output_Out__);
            Output_Out = __Output_Out__;
        }
        public  void OperatorMultiply(float   Input_In, float   Input_2_In, out float   Output_Out)
        {
            float   __Output_Out__;
            global::_CoreLibBasics_.Primitive.Float32._Operations_.OperatorMultiply(Input_In, Input_2_In, out   __Output_Out__);
            Output_Out = __Output_Out__;
        }
        public  void OperatorDivide(float   Input_In, float   Input_2_In, out float   Output_Out)
        {
            float   __Output_Out__;
            global::_CoreLibBasics_.Primitive.Float32._Operations_.OperatorDivide(Input_In, Input_2_In, out   __Output_Out__);
            Output_Out = __Output_Out__;
        }
        public  void OperatorMinus(float   Input_In, float   Input_2_In, out float   Output_Out)
        {
            float   __Output_Out__;
            global::_CoreLibBasics_.Primitive.Float32._Operations_.OperatorMinus(Input_In, Input_2_In, out   __Output_Out__);
            Output_Out = __Output_Out__;
        }
        /// <summary>
        /// The default float comes from CoreLib's generic CreateDefault_Generic&lt;float&gt; rather
        /// than from a Float32 operation.
        /// </summary>
        public  void CreateDefault(out float   Output_Out)
        {
            float   __Output_Out__;
            global::_CoreLibBasics_.Primitive._Operations_.CreateDefault_Generic<float>(out   __Output_Out__);
            Output_Out = __Output_Out__;
        }
        /// <summary>
        /// The scale variant takes a scalar as its second argument. For float it calls its own
        /// Float32 operation, separate from OperatorMultiply.
        /// </summary>
        public  void OperatorMultiply_Scale(float   Input_In, float   Scalar_In, out float   Output_Out)
        {
            float   __Output_Out__;
            global::_CoreLibBasics_.Primitive.Float32._Operations_.OperatorMultiply_Scale(Input_In, Scalar_In, out   __Output_Out__);
            Output_Out = __Output_Out__;
        }
        /// <summary>
        /// Min passes this struct as the implementation type argument. Any int operation the
        /// generic routine needs is therefore resolved through methods of this same struct, so
        /// changing an int member here can change what Min returns.
        /// </summary>
        public  void Min(int   Input_In, int   Input_2_In, out int   Output_Out)
        {
            int   __Output_Out__;
            global::_CoreLibBasics_.Math.Ranges.Generic._Operations_.Min<int, __AdaptiveImplementations__S3BYXYbBcOQLrAesdzH6KE>(Input_In, Input_2_In, out   __Output_Out__);
            Output_Out = __Output_Out__;
        }
        /// <summary>
        /// OperatorLess and OperatorGreater each have an int overload and a float overload. The C#
        /// compiler picks one from the argument types, and each forwards to Integer32 or Float32 to
        /// match.
        /// </summary>
        public  void OperatorLess(int   Input_In, int   Input_2_In, out bool   Result_Out)
        {
            bool   __Result_Out__;
            global::_CoreLibBasics_.Primitive.Integer32._Operations_.OperatorLess(Input_In, Input_2_In, out   __Result_Out__);
            Result_Out = __Result_Out__;
        }
        /// <summary>
        /// Max uses the same self-referencing pattern as Min. Its generic routine also gets its int
        /// operations back from this struct.
        /// </summary>
        public  void Max(int   Input_In, int   Input_2_In, out int   Output_Out)
        {
            int   __Output_Out__;
            global::_CoreLibBasics_.Math.Ranges.Generic._Operations_.Max<int, __AdaptiveImplementations__S3BYXYbBcOQLrAesdzH6KE>(Input_In, Input_2_In, out   __Output_Out__);
            Output_Out = __Output_Out__;
        }
        public  void OperatorGreater(int   Input_In, int   Input_2_In, out bool   Result_Out)
        {
            bool   __Result_Out__;
            global::_CoreLibBasics_.Primitive.Integer32._Operations_.OperatorGreater(Input_In, Input_2_In, out   __Result_Out__);
            Result_Out = __Result_Out__;
        }
        public  void OperatorLess(float   Input_In, float   Input_2_In, out bool   Result_Out)
        {
            bool   __Result_Out__;
            global::_CoreLibBasics_.Primitive.Float32._Operations_.OperatorLess(Input_In, Input_2_In, out   __Result_Out__);
            Result_Out = __Result_Out__;
        }
        public  void OperatorGreater(float   Input_In, float   Input_2_In, out bool   Result_Out)
        {
            bool   __Result_Out__;
            global::_CoreLibBasics_.Primitive.Float32._Operations_.OperatorGreater(Input_In, Input_2_In, out   __Result_Out__);
            Result_Out = __Result_Out__;
        }
        /// <summary>
        /// Half is computed by CoreLib's generic routine with this struct as the implementation. It
        /// does not come from a Float32 constant, so the float members of this struct supply
        /// whatever operations that routine uses.
        /// </summary>
        public  void Half(out float   Half_Out)
        {
            float   __Half_Out__;
            global::_CoreLibBasics_.Math.Generic._Operations_.Half<float, __AdaptiveImplementations__S3BYXYbBcOQLrAesdzH6KE>(out   __Half_Out__);
            Half_Out = __Half_Out__;
        }
        /// <summary>
        /// One forwards directly to Float32.One, unlike Half, which goes through the generic path.
        /// </summary>
        public  void One(out float   One_Out)
        {
            float   __One_Out__;
            global::_CoreLibBasics_.Primitive.Float32._Operations_.One(out   __One_Out__);
            One_Out = __One_Out__;
        }
    }
    /// <summary>
    /// This is an overload set keyed on the out parameter's type. A caller selects the type it
    /// wants by the variable it passes, and each overload returns that type's static CreateDefault
    /// result unchanged.
    /// </summary>
    public static class   __AdaptiveNodeLookup__S3BYXYbBcOQLrAesdzH6KE
    {
        /// <summary>
        /// The result passes through a local before it is assigned to the out parameter, the same
        /// pattern used in the struct above.
        /// </summary>
        public static void CreateDefault(out global::_VL_Audio_HDE_.Audio.HDE.AudioSignalViewer_C Output_Out)
        {
            _VL_Audio_HDE_.Audio.HDE.AudioSignalViewer_C   __Output_Out__;
            __Output_Out__ = _VL_Audio_HDE_.Audio.HDE.AudioSignalViewer_C.CreateDefault();
            Output_Out = __Output_Out__;
        }
        public static void CreateDefault(out global::_VL_Audio_HDE_.Audio.HDE.ScopeWidget_View_C Output_Out)
        {
            _VL_Audio_HDE_.Audio.HDE.ScopeWidget_View_C   __Output_Out__;
            __Output_Out__ = _VL_Audio_HDE_.Audio.HDE.ScopeWidget_View_C.CreateDefault();
            Output_Out = __Output_Out__;
        }
        public static void CreateDefault(out global::_VL_Audio_HDE_.Audio.HDE.ScopeWidget_R Output_Out)
        {
            _VL_Audio_HDE_.Audio.HDE.ScopeWidget_R   __Output_Out__;
            __Output_Out__ = _VL_Audio_HDE_.Audio.HDE.ScopeWidget_R.CreateDefault();
            Output_Out = __Output_Out__;
        }
        /// <summary>
        /// Each viewer and widget type has its own overload, and the overloads do not share any
        /// state. Calling one never affects what another returns.
        /// </summary>
        public static void CreateDefault(out global::_VL_Audio_HDE_.Audio.HDE.MultiAudioSignalViewer_C Output_Out)
        {
            _VL_Audio_HDE_.Audio.HDE.MultiAudioSignalViewer_C   __Output_Out__;
            __Output_Out__ = _VL_Audio_HDE_.Audio.HDE.MultiAudioSignalViewer_C.CreateDefault();
            Output_Out = __Output_Out__;
        }
        public static void CreateDefault(out global::_VL_Audio_HDE_.Audio.HDE.BufferViewer_C Output_Out)
        {
            _VL_Audio_HDE_.Audio.HDE.BufferViewer_C   __Output_Out__;
            __Output_Out__ = _VL_Audio_HDE_.Audio.HDE.BufferViewer_C.CreateDefault();
            Output_Out = __Output_Out__;
        }
        public static void CreateDefault(out global::_VL_Audio_HDE_.Audio.HDE.BufferWidget_R Output_Out)
        {
            _VL_Audio_HDE_.Audio.HDE.BufferWidget_R   __Output_Out__;
            __Output_Out__ = _VL_Audio_HDE_.Audio.HDE.BufferWidget_R.CreateDefault();
            Output_Out = __Output_Out__;
        }
        public static void CreateDefault(out global::_VL_Audio_HDE_.Audio.HDE.BufferWidget_View_C Output_Out)
        {
            _VL_Audio_HDE_.Audio.HDE.BufferWidget_View_C   __Output_Out__;
            __Output_Out__ = _VL_Audio_HDE_.Audio.HDE.BufferWidget_View_C.CreateDefault();
            Output_Out = __Output_Out__;
        }
        public static void CreateDefault(out global::_VL_Audio_HDE_.Audio.HDE.VolumeWidget_View_C Output_Out)
        {
            _VL_Audio_HDE_.Audio.HDE.VolumeWidget_View_C   __Output_Out__;
            __Output_Out__ = _VL_Audio_HDE_.Audio.HDE.VolumeWidget_View_C.CreateDefault();
            Output_Out = __Output_Out__;
        }
        public static void CreateDefault(out global::_VL_Audio_HDE_.Audio.HDE.VolumeWidget_R Output_Out)
        {
            _VL_Audio_HDE_.Audio.HDE.VolumeWidget_R   __Output_Out__;
            __Output_Out__ = _VL_Audio_HDE_.Audio.HDE.VolumeWidget_R.CreateDefault();
            Output_Out = __Output_Out__;
        }
        /// <summary>
        /// AudioSignalCollectionViewer_C is the last of ten overloads. The class has no generic
        /// fallback, so a type without its own overload here cannot be created through this lookup.
        /// </summary>
        public static void CreateDefault(out global::_VL_Audio_HDE_.Audio.HDE.AudioSignalCollectionViewer_C Output_Out)
        {
            _VL_Audio_HDE_.Audio.HDE.AudioSignalCollectionViewer_C   __Output_Out__;
            __Output_Out__ = _VL_Audio_HDE_.Audio.HDE.AudioSignalCollectionViewer_C.CreateDefault();
            Output_Out = __Output_Out__;
        }
    }
}
