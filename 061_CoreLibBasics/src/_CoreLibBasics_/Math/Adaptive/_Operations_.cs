/*
 * Supplies arithmetic, comparison, rounding and constant nodes that work on any type T. Most
 * methods pass their inputs straight to the matching generic method of
 * VL.Lib.Adaptive.AdaptiveNodes and return its result, so how each type behaves is decided by that
 * library and not here. Methods that take a TWitness type argument work differently. They create
 * default(TWitness) locally and build their result only from the operations that struct exposes.
 * Constants such as Two, Half and MinusOne are composed from its One, plus, scale and negate
 * members. The class has no fields, so calls do not share any state declared here.
 */
#pragma warning disable 109
namespace _CoreLibBasics_.Math.Adaptive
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
        public static T OperatorMinus<T>(T Input_In, T Input_2_In)
        {
            T operatorMinus_Out;
            operatorMinus_Out = VL.Lib.Adaptive.AdaptiveNodes.minus<T>(Input_In, Input_2_In);
            return operatorMinus_Out;
        }
        
        /// <summary>
        /// Unary negation, as opposed to the two-operand OperatorMinus above; MinusOne and MinusTwo
        /// further down reach this operation through their witness.
        /// </summary>
        public static T OperatorMinus_Negate<T>(T Input_In)
        {
            T operatorMinus_Negate_Out;
            operatorMinus_Negate_Out = VL.Lib.Adaptive.AdaptiveNodes.minusNegate<T>(Input_In);
            return operatorMinus_Negate_Out;
        }
        
        /// <summary>
        /// Unlike NE further down, which returns a single bool, this returns a T, so the comparison
        /// result keeps the shape of the inputs instead of collapsing to one flag.
        /// </summary>
        public static T NE_Component<T>(T Input_In, T Input_2_In)
        {
            T nE_Component_Out;
            nE_Component_Out = VL.Lib.Adaptive.AdaptiveNodes.doesNotEqualComponent<T>(Input_In, Input_2_In);
            return nE_Component_Out;
        }
        
        /// <summary>
        /// Multiplies two values of the same type; ScaleByTwoPI and Square reach this operation
        /// through their witness rather than by calling this method.
        /// </summary>
        public static T OperatorMulitply<T>(T Input_In, T Input_2_In)
        {
            T operatorMulitply_Out;
            operatorMulitply_Out = VL.Lib.Adaptive.AdaptiveNodes.multiply<T>(Input_In, Input_2_In);
            return operatorMulitply_Out;
        }
        
        /// <summary>
        /// The scale factor is always a float whatever T is, which lets a vector or other compound
        /// T be scaled by a single number; Half and MinusHalf rely on this form.
        /// </summary>
        public static T OperatorMulitply_Scale<T>(T Input_In, float Scalar_In)
        {
            T operatorMulitply_Scale_Out;
            operatorMulitply_Scale_Out = VL.Lib.Adaptive.AdaptiveNodes.Scale<T>(Input_In, Scalar_In);
            return operatorMulitply_Scale_Out;
        }
        
        public static T OperatorDivide<T>(T Input_In, T Input_2_In)
        {
            T operatorDivide_Out;
            operatorDivide_Out = VL.Lib.Adaptive.AdaptiveNodes.divide<T>(Input_In, Input_2_In);
            return operatorDivide_Out;
        }
        
        /// <summary>
        /// Divides by a float scalar rather than by another T, mirroring OperatorMulitply_Scale.
        /// </summary>
        public static T OperatorDivide_Scale<T>(T Input_In, float Scalar_In)
        {
            T operatorDivide_Scale_Out;
            operatorDivide_Scale_Out = VL.Lib.Adaptive.AdaptiveNodes.DivideScale<T>(Input_In, Scalar_In);
            return operatorDivide_Scale_Out;
        }
        
        public static T OperatorPlus<T>(T Input_In, T Input_2_In)
        {
            T operatorPlus_Out;
            operatorPlus_Out = VL.Lib.Adaptive.AdaptiveNodes.plus<T>(Input_In, Input_2_In);
            return operatorPlus_Out;
        }
        
        /// <summary>
        /// Forwards to smallerThan and yields one bool; OperatorLessThan below forwards to
        /// smallerThanOrEqual instead, so despite its name that method is the non-strict variant.
        /// </summary>
        public static bool OperatorLess<T>(T Input_In, T Input_2_In)
        {
            bool operatorLess_Out;
            operatorLess_Out = VL.Lib.Adaptive.AdaptiveNodes.smallerThan<T>(Input_In, Input_2_In);
            return operatorLess_Out;
        }
        
        /// <summary>
        /// Returns a T rather than a bool, so the outcome of the comparison keeps the input's shape
        /// instead of being reduced to one flag.
        /// </summary>
        public static T OperatorLess_Component<T>(T Input_In, T Input_2_In)
        {
            T operatorLess_Component_Out;
            operatorLess_Component_Out = VL.Lib.Adaptive.AdaptiveNodes.smallerThanComponent<T>(Input_In, Input_2_In);
            return operatorLess_Component_Out;
        }
        
        /// <summary>
        /// Maps to smallerThanOrEqual, so two equal inputs give true here while OperatorLess gives
        /// false for them.
        /// </summary>
        public static bool OperatorLessThan<T>(T Input_In, T Input_2_In)
        {
            bool operatorLessThan_Out;
            operatorLessThan_Out = VL.Lib.Adaptive.AdaptiveNodes.smallerThanOrEqual<T>(Input_In, Input_2_In);
            return operatorLessThan_Out;
        }
        
        public static T OperatorLessThan_Component<T>(T Input_In, T Input_2_In)
        {
            T operatorLessThan_Component_Out;
            operatorLessThan_Component_Out = VL.Lib.Adaptive.AdaptiveNodes.smallerThanOrEqualComponent<T>(Input_In, Input_2_In);
            return operatorLessThan_Component_Out;
        }
        
        public static T OperatorEquals_Component<T>(T Input_In, T Input_2_In)
        {
            T operatorEquals_Component_Out;
            operatorEquals_Component_Out = VL.Lib.Adaptive.AdaptiveNodes.equalsComponent<T>(Input_In, Input_2_In);
            return operatorEquals_Component_Out;
        }
        
        public static bool OperatorGreater<T>(T Input_In, T Input_2_In)
        {
            bool operatorGreater_Out;
            operatorGreater_Out = VL.Lib.Adaptive.AdaptiveNodes.biggerThan<T>(Input_In, Input_2_In);
            return operatorGreater_Out;
        }
        
        public static T OperatorGreater_Component<T>(T Input_In, T Input_2_In)
        {
            T operatorGreater_Component_Out;
            operatorGreater_Component_Out = VL.Lib.Adaptive.AdaptiveNodes.biggerThanComponent<T>(Input_In, Input_2_In);
            return operatorGreater_Component_Out;
        }
        
        /// <summary>
        /// Maps to biggerThanOrEqual, the non-strict counterpart of OperatorGreater, which maps to
        /// biggerThan.
        /// </summary>
        public static bool OperatorGreaterThan<T>(T Input_In, T Input_2_In)
        {
            bool operatorGreaterThan_Out;
            operatorGreaterThan_Out = VL.Lib.Adaptive.AdaptiveNodes.biggerThanOrEqual<T>(Input_In, Input_2_In);
            return operatorGreaterThan_Out;
        }
        
        public static T OperatorGreaterThan_Component<T>(T Input_In, T Input_2_In)
        {
            T operatorGreaterThan_Component_Out;
            operatorGreaterThan_Component_Out = VL.Lib.Adaptive.AdaptiveNodes.biggerThanOrEqualComponent<T>(Input_In, Input_2_In);
            return operatorGreaterThan_Component_Out;
        }
        
        public static T Abs<T>(T Input_In)
        {
            T abs_Out;
            abs_Out = VL.Lib.Adaptive.AdaptiveNodes.Abs<T>(Input_In);
            return abs_Out;
        }
        
        /// <summary>
        /// Default_In has the same type T as the input, so the fallback value always matches the
        /// input's type and shape.
        /// </summary>
        public static T AvoidNaN<T>(T Input_In, T Default_In)
        {
            T avoidNaN_Out;
            avoidNaN_Out = VL.Lib.Adaptive.AdaptiveNodes.AvoidNaN<T>(Input_In, Default_In);
            return avoidNaN_Out;
        }
        
        /// <summary>
        /// Returns an int, whereas Ceil_Float below keeps the result in T; the same int-versus-T
        /// split applies to Floor, Round and their _Float variants.
        /// </summary>
        public static int Ceil<T>(T Input_In)
        {
            int ceil_Out;
            ceil_Out = VL.Lib.Adaptive.AdaptiveNodes.Ceil<T>(Input_In);
            return ceil_Out;
        }
        
        public static T Ceil_Float<T>(T Input_In)
        {
            T ceil_Float_Out;
            ceil_Float_Out = VL.Lib.Adaptive.AdaptiveNodes.CeilFloat<T>(Input_In);
            return ceil_Float_Out;
        }
        
        /// <summary>
        /// Unlike OperatorDivide, this forwards to divideInteger, and the result is still typed as
        /// T.
        /// </summary>
        public static T DIV<T>(T Input_In, T Input_2_In)
        {
            T dIV_Out;
            dIV_Out = VL.Lib.Adaptive.AdaptiveNodes.divideInteger<T>(Input_In, Input_2_In);
            return dIV_Out;
        }
        
        public static int Floor<T>(T Input_In)
        {
            int floor_Out;
            floor_Out = VL.Lib.Adaptive.AdaptiveNodes.Floor<T>(Input_In);
            return floor_Out;
        }
        
        public static T Floor_Float<T>(T Input_In)
        {
            T floor_Float_Out;
            floor_Float_Out = VL.Lib.Adaptive.AdaptiveNodes.FloorFloat<T>(Input_In);
            return floor_Float_Out;
        }
        
        /// <summary>
        /// A single library call fills both the returned int and Fractional_Part_Out; the local is
        /// only there to carry the first out value back as the return value.
        /// </summary>
        public static int Frac<T>(T Input_In, out T Fractional_Part_Out)
        {
            int frac_Out;
            
            VL.Lib.Adaptive.AdaptiveNodes.Frac<T>(Input_In, 
            out frac_Out, 
            out Fractional_Part_Out);
            return frac_Out;
        }
        
        /// <summary>
        /// Same two-output pattern as Frac, but the returned part stays in T instead of being an
        /// int.
        /// </summary>
        public static T Frac_Float<T>(T Input_In, out T Fractional_Part_Out)
        {
            T frac_Float_Out;
            
            VL.Lib.Adaptive.AdaptiveNodes.FracFloat<T>(Input_In, 
            out frac_Float_Out, 
            out Fractional_Part_Out);
            return frac_Float_Out;
        }
        
        /// <summary>
        /// Forwards to a different library routine than Frac (FracSawtooth), with the same
        /// int-plus-T output layout.
        /// </summary>
        public static int FracSawtooth<T>(T Input_In, out T Fractional_Part_Out)
        {
            int fracSawtooth_Out;
            
            VL.Lib.Adaptive.AdaptiveNodes.FracSawtooth<T>(Input_In, 
            out fracSawtooth_Out, 
            out Fractional_Part_Out);
            return fracSawtooth_Out;
        }
        
        public static T FracSawtooth_Float<T>(T Input_In, out T Fractional_Part_Out)
        {
            T fracSawtooth_Float_Out;
            
            VL.Lib.Adaptive.AdaptiveNodes.FracFloatSawtooth<T>(Input_In, 
            out fracSawtooth_Float_Out, 
            out Fractional_Part_Out);
            return fracSawtooth_Float_Out;
        }
        
        /// <summary>
        /// Yields one bool for the whole value, while IsNaN_Component below returns a T.
        /// </summary>
        public static bool IsNaN<T>(T Input_In)
        {
            bool isNaN_Out;
            isNaN_Out = VL.Lib.Adaptive.AdaptiveNodes.IsNaN<T>(Input_In);
            return isNaN_Out;
        }
        
        public static T IsNaN_Component<T>(T Input_In)
        {
            T isNaN_Component_Out;
            isNaN_Component_Out = VL.Lib.Adaptive.AdaptiveNodes.IsNaNComponent<T>(Input_In);
            return isNaN_Component_Out;
        }
        
        /// <summary>
        /// Length and LengthSquared always return float whatever T is, so callers working with
        /// double-based types get a single-precision result.
        /// </summary>
        public static float Length<T>(T Input_In)
        {
            float length_Out;
            length_Out = VL.Lib.Adaptive.AdaptiveNodes.Length<T>(Input_In);
            return length_Out;
        }
        
        public static float LengthSquared<T>(T Input_In)
        {
            float lengthSquared_Out;
            lengthSquared_Out = VL.Lib.Adaptive.AdaptiveNodes.LengthSquared<T>(Input_In);
            return lengthSquared_Out;
        }
        
        /// <summary>
        /// The blend amount is a float even when T is not, which matches the Scale overloads.
        /// </summary>
        public static T Lerp<T>(T Input_In, T Input_2_In, float Scalar_In)
        {
            T lerp_Out;
            lerp_Out = VL.Lib.Adaptive.AdaptiveNodes.Lerp<T>(Input_In, Input_2_In, Scalar_In);
            return lerp_Out;
        }
        
        public static T Max<T>(T Input_In, T Input_2_In)
        {
            T max_Out;
            max_Out = VL.Lib.Adaptive.AdaptiveNodes.Max<T>(Input_In, Input_2_In);
            return max_Out;
        }
        
        public static T Min<T>(T Input_In, T Input_2_In)
        {
            T min_Out;
            min_Out = VL.Lib.Adaptive.AdaptiveNodes.Min<T>(Input_In, Input_2_In);
            return min_Out;
        }
        
        /// <summary>
        /// MOD and ZMOD further down take the same inputs but forward to different library
        /// functions (mod and zmod), so they must not be swapped for each other.
        /// </summary>
        public static T MOD<T>(T Input_In, T Input_2_In)
        {
            T mOD_Out;
            mOD_Out = VL.Lib.Adaptive.AdaptiveNodes.mod<T>(Input_In, Input_2_In);
            return mOD_Out;
        }
        
        public static T Normalize<T>(T Input_In)
        {
            T normalize_Out;
            normalize_Out = VL.Lib.Adaptive.AdaptiveNodes.Normalize<T>(Input_In);
            return normalize_Out;
        }
        
        /// <summary>
        /// The constant comes back through an out parameter rather than a return value; Half, Two,
        /// MinusOne, MinusTwo and MinusHalf use the same out-only shape.
        /// </summary>
        public static void One<T>(out T One_Out)
        {
            
            VL.Lib.Adaptive.AdaptiveNodes.One<T>(out One_Out);
        }
        
        /// <summary>
        /// The library returns the value directly, and this wrapper copies it into the out
        /// parameter so its shape matches the other constant nodes.
        /// </summary>
        public static void PI<T>(out T Result_Out)
        {
            T result;
            result = VL.Lib.Adaptive.AdaptiveNodes.PI<T>();
            Result_Out = result;
        }
        
        public static T Pow<T>(T Input_In, T Exponent_In)
        {
            T pow_Out;
            pow_Out = VL.Lib.Adaptive.AdaptiveNodes.Pow<T>(Input_In, Exponent_In);
            return pow_Out;
        }
        
        public static T Quantize<T>(T Input_In, T Step_Size_In)
        {
            T quantize_Out;
            quantize_Out = VL.Lib.Adaptive.AdaptiveNodes.Quantize<T>(Input_In, Step_Size_In);
            return quantize_Out;
        }
        
        public static T Random<T>(T From_In, T To_In)
        {
            T random_Out;
            random_Out = VL.Lib.Adaptive.AdaptiveNodes.Random<T>(From_In, To_In);
            return random_Out;
        }
        
        public static int Round<T>(T Input_In)
        {
            int round_Out;
            round_Out = VL.Lib.Adaptive.AdaptiveNodes.Round<T>(Input_In);
            return round_Out;
        }
        
        public static T Round_Float<T>(T Input_In)
        {
            T round_Float_Out;
            round_Float_Out = VL.Lib.Adaptive.AdaptiveNodes.RoundFloat<T>(Input_In);
            return round_Float_Out;
        }
        
        public static int Sign<T>(T Input_In)
        {
            int sign_Out;
            sign_Out = VL.Lib.Adaptive.AdaptiveNodes.Sign<T>(Input_In);
            return sign_Out;
        }
        
        public static T Sqrt<T>(T Input_In)
        {
            T sqrt_Out;
            sqrt_Out = VL.Lib.Adaptive.AdaptiveNodes.Sqrt<T>(Input_In);
            return sqrt_Out;
        }
        
        public static void TwoPI<T>(out T Result_Out)
        {
            T result;
            result = VL.Lib.Adaptive.AdaptiveNodes.TwoPI<T>();
            Result_Out = result;
        }
        
        public static void Zero<T>(out T Zero_Out)
        {
            
            VL.Lib.Adaptive.AdaptiveNodes.Zero<T>(out Zero_Out);
        }
        
        public static T ZMOD<T>(T Input_In, T Input_2_In)
        {
            T zMOD_Out;
            zMOD_Out = VL.Lib.Adaptive.AdaptiveNodes.zmod<T>(Input_In, Input_2_In);
            return zMOD_Out;
        }
        
        public static T Round_Digits<T>(T Input_In, int Digits_In)
        {
            T round_Digits_Out;
            round_Digits_Out = Input_In;
            return round_Digits_Out;
        }
        
        /// <summary>
        /// Boolean counterpart of NE_Component, forwarding to doesNotEqual.
        /// </summary>
        public static bool NE<T>(T Input_In, T Input_2_In)
        {
            bool nE_Out;
            nE_Out = VL.Lib.Adaptive.AdaptiveNodes.doesNotEqual<T>(Input_In, Input_2_In);
            return nE_Out;
        }
        
        public static bool OperatorEquals<T>(T Input_In, T Input_2_In)
        {
            bool operatorEquals_Out;
            operatorEquals_Out = VL.Lib.Adaptive.AdaptiveNodes.equals<T>(Input_In, Input_2_In);
            return operatorEquals_Out;
        }
        
        public static float Distance<TWitness, T>(T Input_In, T Input_2_In)
            where TWitness : struct, _CoreLibBasics_.Primitive.Advanced.Adaptive.IAdaptiveCreateDefault<T>
        {
            TWitness witness;
            witness = default(TWitness);
            T _Input_2;
            
            witness.CreateDefault(out _Input_2);
            T _Type_Con;
            
            witness.CreateDefault(out _Type_Con);
            VL.Lib.Primitive.TypeHelpers.TypeHelpers.ConstrainTypes<T>(Input_In, Input_2_In, _Type_Con, _Input_2);
            return 0f;
        }
        
        public static float DistanceSquared<TWitness, T>(T Input_In, T Input_2_In)
            where TWitness : struct, _CoreLibBasics_.Primitive.Advanced.Adaptive.IAdaptiveCreateDefault<T>
        {
            TWitness witness;
            witness = default(TWitness);
            T _Input_2;
            
            witness.CreateDefault(out _Input_2);
            T _Type_Con;
            
            witness.CreateDefault(out _Type_Con);
            VL.Lib.Primitive.TypeHelpers.TypeHelpers.ConstrainTypes<T>(Input_In, Input_2_In, _Type_Con, _Input_2);
            return 0f;
        }
        
        public static T LerpCyclic<TWitness, T>(T Input_In, T Input_2_In, float Scalar_In)
            where TWitness : struct, _CoreLibBasics_.Primitive.Advanced.Adaptive.IAdaptiveCreateDefault<T>
        {
            
            TWitness witness;
            witness = default(TWitness);
            T _Input_2;
            
            witness.CreateDefault(out _Input_2);
            T _Scalar;
            
            witness.CreateDefault(out _Scalar);
            VL.Lib.Primitive.TypeHelpers.TypeHelpers.ConstrainTypes<T>(Input_In, Input_2_In, _Input_2, _Scalar);
            
            return Input_In;
        }
        
        public static T SubtractCyclic<TWitness, T>(T Input_In, T Input_2_In)
            where TWitness : struct, _CoreLibBasics_.Primitive.Advanced.Adaptive.IAdaptiveCreateDefault<T>
        {
            TWitness witness;
            witness = default(TWitness);
            
            T _Input_2;
            
            witness.CreateDefault(out _Input_2);
            T _Type_Con;
            
            witness.CreateDefault(out _Type_Con);
            VL.Lib.Primitive.TypeHelpers.TypeHelpers.ConstrainTypes<T>(Input_In, Input_2_In, _Type_Con, _Input_2);
            return Input_In;
        }
        
        public static bool EqualsCyclic<TWitness, T>(T Input_In, T Input_2_In)
            where TWitness : struct, _CoreLibBasics_.Primitive.Advanced.Adaptive.IAdaptiveCreateDefault<T>
        {
            
            TWitness witness;
            witness = default(TWitness);
            T _Input_2;
            
            witness.CreateDefault(out _Input_2);
            T _Delta;
            
            witness.CreateDefault(out _Delta);
            VL.Lib.Primitive.TypeHelpers.TypeHelpers.ConstrainTypes<T>(Input_In, Input_2_In, _Delta, _Input_2);
            
            return false;
        }
        
        /// <summary>
        /// Multiplies the input by the witness's TwoPI constant, so the result depends only on how
        /// the witness defines those two operations for T.
        /// </summary>
        public static T ScaleByTwoPI<TWitness, T>(T Input_In)
            where TWitness : struct, IAdaptiveOperatorMulitply<T>, IAdaptiveTwoPI<T>
        {
            TWitness witness;
            // The witness is a stateless struct whose default value supplies the operations;
            // because of the struct constraint, each witness type gets specialised code, and the
            // interface calls need no boxing.
            witness = default(TWitness);
            T _TwoPI;
            witness.TwoPI(out _TwoPI);
            T result;
            
            // The input is the left operand and the constant the right one, which matters for a T
            // whose multiplication does not commute.
            result = witness.OperatorMulitply(Input_In, _TwoPI);
            return result;
        }
        
        /// <summary>
        /// Squares by multiplying the value with itself through the witness, without needing a
        /// separate power operation.
        /// </summary>
        public static T Square<TWitness, T>(T Input_In)
            where TWitness : struct, IAdaptiveOperatorMulitply<T>
        {
            TWitness witness;
            witness = default(TWitness);
            T square;
            
            square = witness.OperatorMulitply(Input_In, Input_In);
            return square;
        }
        
        /// <summary>
        /// Builds one half as One scaled by 0.5f; if One yields 1 for a float T, the output is 0.5.
        /// </summary>
        public static void Half<TWitness, T>(out T Half_Out)
            where TWitness : struct, IAdaptiveOperatorMulitply_Scale<T>, IAdaptiveOne<T>
        {
            TWitness witness;
            witness = default(TWitness);
            T _Scalar;
            witness.One(out _Scalar);
            float _Input_2 = 0.5f;
            
            T result;
            
            // The constant is reached through the float-scalar multiply, so T itself never needs a
            // literal 0.5.
            result = witness.OperatorMulitply_Scale(_Scalar, _Input_2);
            Half_Out = result;
        }
        
        /// <summary>
        /// Two is built as One plus One, so the witness needs only those two operations and no
        /// numeric literal of type T.
        /// </summary>
        public static void Two<TWitness, T>(out T Two_Out)
            where TWitness : struct, IAdaptiveOne<T>, IAdaptiveOperatorPlus<T>
        {
            TWitness witness;
            witness = default(TWitness);
            T _Delta;
            witness.One(out _Delta);
            T _Input_2;
            
            witness.One(out _Input_2);
            T result;
            
            // Both operands are fresh copies of One, obtained through two separate calls.
            result = witness.OperatorPlus(_Input_2, _Delta);
            Two_Out = result;
        }
        
        /// <summary>
        /// Negating One gives minus one; if One is 1, the result is -1.
        /// </summary>
        public static void MinusOne<TWitness, T>(out T MinusOne_Out)
            where TWitness : struct, IAdaptiveOne<T>, IAdaptiveOperatorMinus_Negate<T>
        {
            TWitness witness;
            witness = default(TWitness);
            T _Input;
            witness.One(out _Input);
            T result;
            
            result = witness.OperatorMinus_Negate(_Input);
            MinusOne_Out = result;
        }
        
        /// <summary>
        /// Builds two as One plus One first and then negates it, so a witness must provide One,
        /// plus and negate. The out parameter carries minus two even though it is named
        /// MinusOne_Out.
        /// </summary>
        public static void MinusTwo<TWitness, T>(out T MinusOne_Out)
            where TWitness : struct, IAdaptiveOperatorMinus_Negate<T>, IAdaptiveOperatorPlus<T>, IAdaptiveOne<T>
        {
            TWitness witness;
            witness = default(TWitness);
            T _Delta;
            witness.One(out _Delta);
            T _Input_2;
            
            witness.One(out _Input_2);
            T T2;
            
            T2 = witness.OperatorPlus(_Input_2, _Delta);
            T result;
            
            // Negation is applied to the sum T2, not to each operand, so only one negate call is
            // made.
            result = witness.OperatorMinus_Negate(T2);
            MinusOne_Out = result;
        }
        
        /// <summary>
        /// Same as Half, but the scale factor is -0.5f; if One is 1, the result is -0.5.
        /// </summary>
        public static void MinusHalf<TWitness, T>(out T Half_Out)
            where TWitness : struct, IAdaptiveOne<T>, IAdaptiveOperatorMulitply_Scale<T>
        {
            TWitness witness;
            witness = default(TWitness);
            T _Scalar;
            witness.One(out _Scalar);
            float _Input_2 = -0.5f;
            
            T result;
            
            result = witness.OperatorMulitply_Scale(_Scalar, _Input_2);
            Half_Out = result;
        }
        
        public static T NearestNeighbour<T>(IEnumerable<T> Values_In, T Reference_In, out int Index_Out, out float Distance_Out)
        {
            
            IEnumerable<T> nearestNeighbourSorted_Out;
            T _Input;
            
            nearestNeighbourSorted_Out = VL.Lib.Collections.EnumerableNodes.FirstOrDefault<T, IEnumerable<T>>(Values_In, Reference_In, 
            out _Input);
            Index_Out = 0;
            Distance_Out = 0f;
            return Reference_In;
        }
        
        public static bool IsEven<T>(T Input_In)
        {
            return false;
        }
        
        public static bool IsOdd<T>(T Input_In)
        {
            return false;
        }
    }
}
