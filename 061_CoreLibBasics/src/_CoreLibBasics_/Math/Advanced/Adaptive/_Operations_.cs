/*
 * Forwards trigonometric, logarithmic, angle-conversion, spline and noise nodes for any type T to
 * the matching generic methods of VL.Lib.Adaptive.AdaptiveNodes. Each wrapper passes its inputs
 * unchanged and returns the library's result, so the per-type behaviour lives in that library.
 */
#pragma warning disable 109
namespace _CoreLibBasics_.Math.Advanced.Adaptive
{
    #region Usings
    using global::System;
    using global::System.Collections.Generic;
    using global::System.Collections.Immutable;
    using global::System.Reactive;
    using VL.Core;
    using VL.Core.CompilerServices;
    using VL.Core.Diagnostics;
    using VL.Core.Reactive;
    using VL.Lang.PublicAPI;
    using global::VL.CoreLib;
    using global::VL.Lib.Collections;
    using global::VL.Lib.IO.Imaging;
    using global::VL.Lib.Mathematics;
    using global::VL.Lib.Primitive.TypeHelpers;
    #endregion
    
    [Serializable]
    [VL.Core.Element(TracingId = 23860U)]
    public static class _Operations_
    {
        public static T Acos<T>(T Input_In)
        {
            T aCos_Out;
            aCos_Out = VL.Lib.Adaptive.AdaptiveNodes.Acos<T>(Input_In);
            return aCos_Out;
        }
        
        public static T Asin<T>(T Input_In)
        {
            T aSin_Out;
            aSin_Out = VL.Lib.Adaptive.AdaptiveNodes.Asin<T>(Input_In);
            return aSin_Out;
        }
        
        public static T Atan<T>(T Input_In)
        {
            T aTan_Out;
            aTan_Out = VL.Lib.Adaptive.AdaptiveNodes.Atan<T>(Input_In);
            return aTan_Out;
        }
        
        /// <summary>
        /// The argument order is Y first, then X, and it is passed on unchanged; swapping the
        /// arguments changes the resulting angle.
        /// </summary>
        public static T Atan2<T>(T Y_In, T X_In)
        {
            T aTan2_Out;
            aTan2_Out = VL.Lib.Adaptive.AdaptiveNodes.Atan2<T>(Y_In, X_In);
            return aTan2_Out;
        }
        
        /// <summary>
        /// The control values share type T1, while the interpolation amount has its own type T2, so
        /// a vector T1 can be driven by a scalar amount.
        /// </summary>
        public static T1 CatmullRom<T1, T2>(T1 Value_1_In, T1 Value_2_In, T1 Value_3_In, T1 Value_4_In, T2 Amount_In)
        {
            T1 catmullRom_Out;
            catmullRom_Out = VL.Lib.Adaptive.AdaptiveNodes.CatmullRom<T1, T2>(Value_1_In, Value_2_In, Value_3_In, Value_4_In, Amount_In);
            return catmullRom_Out;
        }
        
        public static T Cos<T>(T Input_In)
        {
            T cos_Out;
            cos_Out = VL.Lib.Adaptive.AdaptiveNodes.Cos<T>(Input_In);
            return cos_Out;
        }
        
        public static T CyclesToRadians<T>(T Input_In)
        {
            T cyclesToRadians_Out;
            cyclesToRadians_Out = VL.Lib.Adaptive.AdaptiveNodes.CyclesToRadians<T>(Input_In);
            return cyclesToRadians_Out;
        }
        
        /// <summary>
        /// Values and tangents alternate in the argument list (value, tangent, value, tangent), and
        /// that order is handed to the library as is.
        /// </summary>
        public static T1 Hermite<T1, T2>(T1 Value_1_In, T1 Tangent_1_In, T1 Value_2_In, T1 Tangent_2_In, T2 Amount_In)
        {
            T1 hermite_Out;
            hermite_Out = VL.Lib.Adaptive.AdaptiveNodes.Hermite<T1, T2>(Value_1_In, Tangent_1_In, Value_2_In, Tangent_2_In, Amount_In);
            return hermite_Out;
        }
        
        public static T Ln<T>(T Input_In)
        {
            T ln_Out;
            ln_Out = VL.Lib.Adaptive.AdaptiveNodes.Ln<T>(Input_In);
            return ln_Out;
        }
        
        /// <summary>
        /// The second argument is the base to use; it is typed T like the input, so both must be
        /// the same type.
        /// </summary>
        public static T Log<T>(T Input_In, T New_Base_In)
        {
            T log_Out;
            log_Out = VL.Lib.Adaptive.AdaptiveNodes.Log<T>(Input_In, New_Base_In);
            return log_Out;
        }
        
        public static T RadiansToCycles<T>(T Input_In)
        {
            T radiansToCycles_Out;
            radiansToCycles_Out = VL.Lib.Adaptive.AdaptiveNodes.RadiansToCycles<T>(Input_In);
            return radiansToCycles_Out;
        }
        
        public static T Sin<T>(T Input_In)
        {
            T sin_Out;
            sin_Out = VL.Lib.Adaptive.AdaptiveNodes.Sin<T>(Input_In);
            return sin_Out;
        }
        
        public static T Tan<T>(T Input_In)
        {
            T tan_Out;
            tan_Out = VL.Lib.Adaptive.AdaptiveNodes.Tan<T>(Input_In);
            return tan_Out;
        }
        
        public static T FilterAlpha<TWitness, T>(T Cutoff_In, T Rate_In)
            where TWitness : struct, _CoreLibBasics_.Primitive.Advanced.Adaptive.IAdaptiveCreateDefault<T>
        {
            
            TWitness witness;
            witness = default(TWitness);
            T _Scalar;
            witness.CreateDefault(out _Scalar);
            T _Type_Con;
            
            witness.CreateDefault(out _Type_Con);
            VL.Lib.Primitive.TypeHelpers.TypeHelpers.ConstrainTypes<T>(Cutoff_In, Rate_In, _Type_Con, _Scalar);
            
            return Cutoff_In;
        }
        
        public static T CyclesToDegree<T>(T Input_In)
        {
            T cyclesToDegree_Out;
            cyclesToDegree_Out = VL.Lib.Adaptive.AdaptiveNodes.CyclesToDegree<T>(Input_In);
            return cyclesToDegree_Out;
        }
        
        public static T DegreeToCycles<T>(T Input_In)
        {
            T degreeToCycles_Out;
            degreeToCycles_Out = VL.Lib.Adaptive.AdaptiveNodes.DegreeToCycles<T>(Input_In);
            return degreeToCycles_Out;
        }
        
        /// <summary>
        /// Always yields a float whatever T is; Simplex_Scalar below calls an overload of the same
        /// library method that also takes a float scalar.
        /// </summary>
        public static float Simplex<T>(T Input_In)
        {
            float simplex_Out;
            simplex_Out = VL.Lib.Adaptive.AdaptiveNodes.Simplex<T>(Input_In);
            return simplex_Out;
        }
        
        public static float Simplex_Scalar<T>(T Input_In, float Scalar_In)
        {
            float simplex_Scalar_Out;
            simplex_Scalar_Out = VL.Lib.Adaptive.AdaptiveNodes.Simplex<T>(Input_In, Scalar_In);
            return simplex_Scalar_Out;
        }
    }
}
