#pragma warning disable 109
namespace _CoreLibBasics_.Math.Adaptive
{
    /// <summary>
    /// Returns float whatever T is, so integer and vector implementations all give one scalar that
    /// callers can compare without knowing T.
    /// </summary>
    public interface IAdaptiveDistanceSquared<T>
    {
        float DistanceSquared(T Input_In, T Input_2_In);
    }
    
    /// <summary>
    /// Also returns float for every T; callers that only compare distances can use DistanceSquared
    /// and skip the square root.
    /// </summary>
    public interface IAdaptiveDistance<T>
    {
        float Distance(T Input_In, T Input_2_In);
    }
    
    /// <summary>
    /// The cyclic form of equality: its result may differ from OperatorEquals for values that meet
    /// across the wrap of a cycle.
    /// </summary>
    public interface IAdaptiveEqualsCyclic<T>
    {
        bool EqualsCyclic(T Input_In, T Input_2_In);
    }
    
    /// <summary>
    /// Keeps the result in T, so vector inputs stay vectors; Floor gives an int instead.
    /// </summary>
    public interface IAdaptiveFloor_Float<T>
    {
        T Floor_Float(T Input_In);
    }
    
    /// <summary>
    /// Gives an int, so the result can be used directly as an index or count.
    /// </summary>
    public interface IAdaptiveFloor<T>
    {
        int Floor(T Input_In);
    }
    
    /// <summary>
    /// The _Float variant hands back the whole part as T rather than int, so non-integer types need
    /// no conversion.
    /// </summary>
    public interface IAdaptiveFracSawtooth_Float<T>
    {
        /// <summary>
        /// Similar to frac() but results are mirrored for negative inputs.
        /// </summary>
        T FracSawtooth_Float(T Input_In, out T Fractional_Part_Out);
    }
    
    /// <summary>
    /// The fractional part comes back through the out parameter, and the int result carries the
    /// whole part.
    /// </summary>
    public interface IAdaptiveFracSawtooth<T>
    {
        /// <summary>
        /// Similar to frac() but results are mirrored for negative inputs.
        /// </summary>
        int FracSawtooth(T Input_In, out T Fractional_Part_Out);
    }
    
    /// <summary>
    /// Same split as Frac, but the whole part stays in T.
    /// </summary>
    public interface IAdaptiveFrac_Float<T>
    {
        /// <summary>
        /// Returns only the fractional part. Negative values are subtracted from 1.
        /// </summary>
        T Frac_Float(T Input_In, out T Fractional_Part_Out);
    }
    
    /// <summary>
    /// The whole part is returned as int and the fractional part comes back through the out
    /// parameter, so a caller gets both from one call.
    /// </summary>
    public interface IAdaptiveFrac<T>
    {
        /// <summary>
        /// Returns only the fractional part. Negative values are subtracted from 1.
        /// </summary>
        int Frac(T Input_In, out T Fractional_Part_Out);
    }
    
    /// <summary>
    /// The constants are given through out parameters with no input, so an implementation can be
    /// picked by T alone.
    /// </summary>
    public interface IAdaptiveHalf<T>
    {
        void Half(out T Half_Out);
    }
    
    public interface IAdaptiveIsEven<T>
    {
        bool IsEven(T Input_In);
    }
    
    /// <summary>
    /// The _Component variants return T instead of bool, so a vector keeps one result per
    /// component.
    /// </summary>
    public interface IAdaptiveIsNaN_Component<T>
    {
        T IsNaN_Component(T Input_In);
    }
    
    public interface IAdaptiveIsNaN<T>
    {
        bool IsNaN(T Input_In);
    }
    
    public interface IAdaptiveIsOdd<T>
    {
        bool IsOdd(T Input_In);
    }
    
    /// <summary>
    /// Returns float for every T; use it instead of Length when only an ordering is needed, to skip
    /// the square root.
    /// </summary>
    public interface IAdaptiveLengthSquared<T>
    {
        float LengthSquared(T Input_In);
    }
    
    public interface IAdaptiveLength<T>
    {
        float Length(T Input_In);
    }
    
    /// <summary>
    /// Interpolates along a cycle rather than a straight line, unlike Lerp; Scalar_In stays a float
    /// for every T.
    /// </summary>
    public interface IAdaptiveLerpCyclic<T>
    {
        T LerpCyclic(T Input_In, T Input_2_In, float Scalar_In);
    }
    
    public interface IAdaptiveLerp<T>
    {
        /// <summary>
        /// Scalar_In is always a float, even when T is a vector, so one weight is applied to all
        /// components.
        /// </summary>
        T Lerp(T Input_In, T Input_2_In, float Scalar_In);
    }
    
    /// <summary>
    /// MODulo Returns the remainder after an integer division. To avoid negative return values,
    /// the result is guaranteed to be positive i.e. in the range 0..abs(Modulus)-1.
    /// </summary>
    public interface IAdaptiveMOD<T>
    {
        /// <summary>
        /// Input_2_In is the modulus; the summary keeps the result between 0 and abs(modulus)-1
        /// even for negative inputs.
        /// </summary>
        T MOD(T Input_In, T Input_2_In);
    }
    
    public interface IAdaptiveMax<T>
    {
        T Max(T Input_In, T Input_2_In);
    }
    
    public interface IAdaptiveMin<T>
    {
        T Min(T Input_In, T Input_2_In);
    }
    
    public interface IAdaptiveMinusHalf<T>
    {
        void MinusHalf(out T Half_Out);
    }
    
    public interface IAdaptiveMinusOne<T>
    {
        void MinusOne(out T MinusOne_Out);
    }
    
    public interface IAdaptiveMinusTwo<T>
    {
        /// <summary>
        /// The out parameter is named MinusOne_Out but receives minus two.
        /// </summary>
        void MinusTwo(out T MinusOne_Out);
    }
    
    /// <summary>
    /// Not Equal (uses the limit length of a float)
    /// </summary>
    public interface IAdaptiveNE_Component<T>
    {
        T NE_Component(T Input_In, T Input_2_In);
    }
    
    /// <summary>
    /// Not Equal (uses the limit length of a float)
    /// </summary>
    public interface IAdaptiveNE<T>
    {
        bool NE(T Input_In, T Input_2_In);
    }
    
    public interface IAdaptiveNearestNeighbour<T>
    {
        /// <summary>
        /// Index_Out and Distance_Out describe the match that is returned, so callers do not need
        /// to search the sequence again; Distance_Out is a float for every T.
        /// </summary>
        T NearestNeighbour(global::System.Collections.Generic.IEnumerable<T> Values_In, T Reference_In, out int Index_Out, out float Distance_Out);
    }
    
    public interface IAdaptiveNormalize<T>
    {
        T Normalize(T Input_In);
    }
    
    public interface IAdaptiveOne<T>
    {
        void One(out T One_Out);
    }
    
    /// <summary>
    /// Divides every component by the same float, unlike OperatorDivide, which takes a second T.
    /// </summary>
    public interface IAdaptiveOperatorDivide_Scale<T>
    {
        T OperatorDivide_Scale(T Input_In, float Scalar_In);
    }
    
    public interface IAdaptiveOperatorDivide<T>
    {
        T OperatorDivide(T Input_In, T Input_2_In);
    }
    
    public interface IAdaptiveOperatorEquals_Component<T>
    {
        T OperatorEquals_Component(T Input_In, T Input_2_In);
    }
    
    public interface IAdaptiveOperatorEquals<T>
    {
        bool OperatorEquals(T Input_In, T Input_2_In);
    }
    
    public interface IAdaptiveOperatorGreaterThan_Component<T>
    {
        T OperatorGreaterThan_Component(T Input_In, T Input_2_In);
    }
    
    public interface IAdaptiveOperatorGreaterThan<T>
    {
        bool OperatorGreaterThan(T Input_In, T Input_2_In);
    }
    
    /// <summary>
    /// Operator names without "Than" form their own contracts, separate from the GreaterThan and
    /// LessThan ones; code written for one does not satisfy the other.
    /// </summary>
    public interface IAdaptiveOperatorGreater_Component<T>
    {
        T OperatorGreater_Component(T Input_In, T Input_2_In);
    }
    
    public interface IAdaptiveOperatorGreater<T>
    {
        bool OperatorGreater(T Input_In, T Input_2_In);
    }
    
    public interface IAdaptiveOperatorLessThan_Component<T>
    {
        T OperatorLessThan_Component(T Input_In, T Input_2_In);
    }
    
    public interface IAdaptiveOperatorLessThan<T>
    {
        bool OperatorLessThan(T Input_In, T Input_2_In);
    }
    
    public interface IAdaptiveOperatorLess_Component<T>
    {
        T OperatorLess_Component(T Input_In, T Input_2_In);
    }
    
    public interface IAdaptiveOperatorLess<T>
    {
        bool OperatorLess(T Input_In, T Input_2_In);
    }
    
    public interface IAdaptiveOperatorMinus_Negate<T>
    {
        T OperatorMinus_Negate(T Input_In);
    }
    
    public interface IAdaptiveOperatorMinus<T>
    {
        T OperatorMinus(T Input_In, T Input_2_In);
    }
    
    /// <summary>
    /// The spelling "Mulitply" is part of the member name, and implementers must match it exactly.
    /// </summary>
    public interface IAdaptiveOperatorMulitply_Scale<T>
    {
        T OperatorMulitply_Scale(T Input_In, float Scalar_In);
    }
    
    public interface IAdaptiveOperatorMulitply<T>
    {
        T OperatorMulitply(T Input_In, T Input_2_In);
    }
    
    public interface IAdaptiveOperatorPlus<T>
    {
        T OperatorPlus(T Input_In, T Input_2_In);
    }
    
    /// <summary>
    /// The mathematical constant, π.
    /// </summary>
    public interface IAdaptivePI<T>
    {
        void PI(out T Result_Out);
    }
    
    public interface IAdaptivePow<T>
    {
        T Pow(T Input_In, T Exponent_In);
    }
    
    /// <summary>
    /// Clips an input to the neares lower multiple defined by StepSize. StepSize must be greater than 0.
    /// </summary>
    public interface IAdaptiveQuantize<T>
    {
        /// <summary>
        /// Step_Size_In must be greater than 0, as stated above; the result is the nearest lower
        /// multiple, for example 7 with step 3 gives 6.
        /// </summary>
        T Quantize(T Input_In, T Step_Size_In);
    }
    
    public interface IAdaptiveRandom<T>
    {
        T Random(T From_In, T To_In);
    }
    
    /// <summary>
    /// The value is snapped to the specified number of digits.
    /// </summary>
    public interface IAdaptiveRound_Digits<T>
    {
        /// <summary>
        /// Digits_In is an int for every T, so vector components are all rounded to the same number
        /// of digits.
        /// </summary>
        T Round_Digits(T Input_In, int Digits_In);
    }
    
    /// <summary>
    /// Rounds floating point value so that the resulting value is integral.
    /// </summary>
    public interface IAdaptiveRound_Float<T>
    {
        T Round_Float(T Input_In);
    }
    
    public interface IAdaptiveRound<T>
    {
        /// <summary>
        /// Returns int for use as an index, while Round_Float keeps T.
        /// </summary>
        int Round(T Input_In);
    }
    
    public interface IAdaptiveScaleByTwoPI<T>
    {
        T ScaleByTwoPI(T Input_In);
    }
    
    /// <summary>
    /// Returns int for every T, so callers can branch on the result directly.
    /// </summary>
    public interface IAdaptiveSign<T>
    {
        int Sign(T Input_In);
    }
    
    public interface IAdaptiveSqrt<T>
    {
        T Sqrt(T Input_In);
    }
    
    public interface IAdaptiveSquare<T>
    {
        T Square(T Input_In);
    }
    
    public interface IAdaptiveSubtractCyclic<T>
    {
        T SubtractCyclic(T Input_In, T Input_2_In);
    }
    
    /// <summary>
    /// Returns Pi * 2, or 360 degree in radians which is equal to one cycle.
    /// </summary>
    public interface IAdaptiveTwoPI<T>
    {
        void TwoPI(out T Result_Out);
    }
    
    public interface IAdaptiveTwo<T>
    {
        void Two(out T Two_Out);
    }
    
    /// <summary>
    /// Returns the modulus of two double-precision floating point numbers.
    /// To avoid negative return values, the result is guaranteed to be positive.
    /// </summary>
    public interface IAdaptiveZMOD<T>
    {
        T ZMOD(T Input_In, T Input_2_In);
    }
    
    public interface IAdaptiveZero<T>
    {
        void Zero(out T Zero_Out);
    }
}

namespace _CoreLibBasics_.Math.Advanced.Adaptive
{
    /// <summary>
    /// The ACOS node represents the mathematical arc cosine function. 
    /// </summary>
    public interface IAdaptiveAcos<T>
    {
        T Acos(T Input_In);
    }
    
    /// <summary>
    /// Returns the arc sine of a specified number. The return value is the angle whose sine is a given number.
    /// </summary>
    public interface IAdaptiveAsin<T>
    {
        T Asin(T Input_In);
    }
    
    public interface IAdaptiveAtan2<T>
    {
        /// <summary>
        /// Takes Y before X, in the usual atan2 argument order; swapping them gives a different
        /// angle.
        /// </summary>
        T Atan2(T Y_In, T X_In);
    }
    
    public interface IAdaptiveAtan<T>
    {
        T Atan(T Input_In);
    }
    
    public interface IAdaptiveCatmullRom<T1, T2>
    {
        /// <summary>
        /// Takes four control values of T1 and one Amount of T2, so the spline's value type and its
        /// parameter type can differ.
        /// </summary>
        T1 CatmullRom(T1 Value_1_In, T1 Value_2_In, T1 Value_3_In, T1 Value_4_In, T2 Amount_In);
    }
    
    /// <summary>
    /// The COS node represents the mathematical cosine function.
    ///  
    /// Cosine is a trigonometric function that returns a value in the range: -1 to 1.
    /// </summary>
    public interface IAdaptiveCos<T>
    {
        T Cos(T Input_In);
    }
    
    public interface IAdaptiveCyclesToDegree<T>
    {
        T CyclesToDegree(T Input_In);
    }
    
    public interface IAdaptiveCyclesToRadians<T>
    {
        T CyclesToRadians(T Input_In);
    }
    
    public interface IAdaptiveDegreeToCycles<T>
    {
        T DegreeToCycles(T Input_In);
    }
    
    /// <summary>
    /// Returns a 0..1 alpha value for an exponential filter. The values are rate independent up to a few decimal points at 60hz.
    /// </summary>
    public interface IAdaptiveFilterAlpha<T>
    {
        /// <summary>
        /// For the same cutoff, the alpha depends on Rate_In, so callers pass their update rate
        /// instead of fixing a frame rate.
        /// </summary>
        T FilterAlpha(T Cutoff_In, T Rate_In);
    }
    
    public interface IAdaptiveHermite<T1, T2>
    {
        /// <summary>
        /// Each value is followed by its tangent; passing them in another order gives a different
        /// curve.
        /// </summary>
        T1 Hermite(T1 Value_1_In, T1 Tangent_1_In, T1 Value_2_In, T1 Tangent_2_In, T2 Amount_In);
    }
    
    public interface IAdaptiveLn<T>
    {
        T Ln(T Input_In);
    }
    
    public interface IAdaptiveLog<T>
    {
        /// <summary>
        /// New_Base_In is the base of the logarithm, for example Log(8, 2) gives 3.
        /// </summary>
        T Log(T Input_In, T New_Base_In);
    }
    
    public interface IAdaptiveRadiansToCycles<T>
    {
        T RadiansToCycles(T Input_In);
    }
    
    public interface IAdaptiveSimplex_Scalar<T>
    {
        /// <summary>
        /// Always returns a single float, even when T is a vector position.
        /// </summary>
        float Simplex_Scalar(T Input_In, float Scalar_In);
    }
    
    public interface IAdaptiveSimplex<T>
    {
        float Simplex(T Input_In);
    }
    
    /// <summary>
    /// The SIN node represents the mathematical sine function.
    ///  
    /// Sine is a trigonometric function that returns a value in the range: -1 to 1.
    /// </summary>
    public interface IAdaptiveSin<T>
    {
        T Sin(T Input_In);
    }
    
    public interface IAdaptiveTan<T>
    {
        T Tan(T Input_In);
    }
}

namespace _CoreLibBasics_.Math.Ranges.Adaptive
{
    public interface IAdaptiveClamp_Range<T>
    {
        /// <summary>
        /// Uses a Range&lt;T&gt; in place of separate minimum and maximum arguments.
        /// </summary>
        T Clamp_Range(T Input_In, VL.Lib.Mathematics.Range<T> Range_In);
    }
    
    public interface IAdaptiveClamp_UnitRange<T>
    {
        T Clamp_UnitRange(T Input_In);
    }
    
    public interface IAdaptiveClamp<T>
    {
        T Clamp(T Input_In, T Minimum_In, T Maximum_In);
    }
    
    public interface IAdaptiveConfine<T>
    {
        /// <summary>
        /// Velocity comes back through Velocity_Out, and Got_Reflected_Out reports whether the
        /// input was reflected at Min_In or Max_In.
        /// </summary>
        T Confine(T Input_In, T Velocity_In, T Min_In, T Max_In, out T Velocity_Out, out bool Got_Reflected_Out);
    }
    
    public interface IAdaptiveMapClamp<T1>
    {
        T1 MapClamp(T1 Input_In, T1 Input_Minimum_In, T1 Input_Maximum_In, T1 Output_Minimum_In, T1 Output_Maximum_In);
    }
    
    public interface IAdaptiveMapMirror<T>
    {
        T MapMirror(T Input_In, T Input_Minimum_In, T Input_Maximum_In, T Output_Minimum_In, T Output_Maximum_In);
    }
    
    public interface IAdaptiveMapWrap<T>
    {
        T MapWrap(T Input_In, T Input_Minimum_In, T Input_Maximum_In, T Output_Minimum_In, T Output_Maximum_In);
    }
    
    public interface IAdaptiveMap<T>
    {
        T Map(T Input_In, T Input_Minimum_In, T Input_Maximum_In, T Output_Minimum_In, T Output_Maximum_In);
    }
    
    /// <summary>
    /// Similar to wrapping, but reflects Input when wrapping occurs
    /// </summary>
    public interface IAdaptiveMirror_UnitRange<T>
    {
        T Mirror_UnitRange(T Input_In);
    }
    
    /// <summary>
    /// Similar to wrapping, but reflects Input when wrapping occurs
    /// </summary>
    public interface IAdaptiveMirror<T>
    {
        T Mirror(T Input_In, T Minimum_In, T Maximum_In);
    }
    
    public interface IAdaptiveRangeContainsValue<T>
    {
        /// <summary>
        /// Exclude_Borders_In decides whether a value equal to Minimum_In or Maximum_In counts as
        /// contained.
        /// </summary>
        bool RangeContainsValue(T Minimum_In, T Maximum_In, T Value_In, bool Exclude_Borders_In);
    }
    
    /// <summary>
    /// Returns the smaller of the two inputs as output MinimumOut, and the larger of the two inputs as MaximumOut.
    /// </summary>
    public interface IAdaptiveSortMinMax<T>
    {
        /// <summary>
        /// The smaller value is the return value and the larger comes back through Maximum_Out.
        /// </summary>
        T SortMinMax(T Minimum_In, T Maximum_In, out T Maximum_Out);
    }
    
    public interface IAdaptiveUnitRange<T>
    {
        void UnitRange(out VL.Lib.Mathematics.Range<T> Range_Out);
    }
    
    public interface IAdaptiveWrap<T>
    {
        T Wrap(T Input_In, T Minimum_In, T Maximum_In);
    }
}

namespace _CoreLibBasics_.Math.Ranges.Advanced.Adaptive
{
    public interface IAdaptiveMapClamp_Range<T>
    {
        T MapClamp_Range(T Input_In, VL.Lib.Mathematics.Range<T> From_In, VL.Lib.Mathematics.Range<T> To_In);
    }
    
    public interface IAdaptiveMapDelegate_Range<T2, T1>
    {
        /// <summary>
        /// Delegate_In maps input type T2 to output type T1, so From and To ranges may hold
        /// different types.
        /// </summary>
        T1 MapDelegate_Range(T2 Input_In, VL.Lib.Mathematics.Range<T2> From_In, VL.Lib.Mathematics.Range<T1> To_In, global::System.Func<T2, T1> Delegate_In);
    }
    
    public interface IAdaptiveMapDelegate<T2, T1>
    {
        T1 MapDelegate(T2 Input_In, T2 Input_Minimum_In, T2 Input_Maximum_In, T1 Output_Minimum_In, T1 Output_Maximum_In, global::System.Func<T2, T1> Delegate_In);
    }
    
    public interface IAdaptiveMapMirror_Range<T>
    {
        T MapMirror_Range(T Input_In, VL.Lib.Mathematics.Range<T> From_In, VL.Lib.Mathematics.Range<T> To_In);
    }
    
    public interface IAdaptiveMapWrap_Range<T>
    {
        T MapWrap_Range(T Input_In, VL.Lib.Mathematics.Range<T> From_In, VL.Lib.Mathematics.Range<T> To_In);
    }
    
    public interface IAdaptiveMap_Range<T>
    {
        T Map_Range(T Input_In, VL.Lib.Mathematics.Range<T> From_In, VL.Lib.Mathematics.Range<T> To_In);
    }
    
    /// <summary>
    /// Similar to wrapping, but reflects Input when wrapping occurs
    /// </summary>
    public interface IAdaptiveMirror_Range<T>
    {
        T Mirror_Range(T Input_In, VL.Lib.Mathematics.Range<T> Range_In);
    }
    
    public interface IAdaptiveRangeContainsValue_Range<T>
    {
        bool RangeContainsValue_Range(VL.Lib.Mathematics.Range<T> Range_In, T Value_In, bool Exclude_Borders_In);
    }
    
    public interface IAdaptiveWrap_Range<T>
    {
        T Wrap_Range(T Input_In, VL.Lib.Mathematics.Range<T> Range_In);
    }
}

namespace _CoreLibBasics_.Primitive.Advanced.Adaptive
{
    /// <summary>
    /// This node gets the default value for a type.
    /// </summary>
    public interface IAdaptiveCreateDefault<T>
    {
        void CreateDefault(out T Output_Out);
    }
}

namespace _CoreLibBasics_.System.Advanced.Adaptive
{
    public interface IAdaptiveClone_Deep<T>
    {
        /// <summary>
        /// Returns a value and also gives the clone through Clone_Out, so a caller gets both the
        /// input and its copy from one call.
        /// </summary>
        T Clone_Deep(T Input_In, out T Clone_Out);
    }
}

namespace _CoreLibBasics_.System.BitsAndBytes.Advanced.Adaptive
{
    /// <summary>
    /// Computes the bitwise AND of two integers.
    /// </summary>
    public interface IAdaptiveOperatorBitwiseAnd<T>
    {
        T OperatorBitwiseAnd(T Input_In, T Input_2_In);
    }
    
    /// <summary>
    /// Computes the bitwise XOR of two integers.
    /// </summary>
    public interface IAdaptiveOperatorBitwiseExclusiveOr<T>
    {
        T OperatorBitwiseExclusiveOr(T Input_In, T Input_2_In);
    }
    
    /// <summary>
    /// Returns the value of the operand with all the bits inverted (one's complement)
    /// </summary>
    public interface IAdaptiveOperatorBitwiseNegate<T>
    {
        T OperatorBitwiseNegate(T Input_In);
    }
    
    /// <summary>
    /// Computes the bitwise OR of two integers.
    /// </summary>
    public interface IAdaptiveOperatorBitwiseOr<T>
    {
        T OperatorBitwiseOr(T Input_In, T Input_2_In);
    }
}

namespace _CoreLibBasics_.System.Conversion.Adaptive
{
    public interface IAdaptiveToFloat32<T>
    {
        float ToFloat32(T Input_In);
    }
    
    public interface IAdaptiveToInt32<T>
    {
        int ToInt32(T Input_In);
    }
    
    public interface IAdaptiveToString_Format<T>
    {
        string ToString_Format(T Input_In, string Format_In);
    }
    
    public interface IAdaptiveToString<T>
    {
        string ToString(T Input_In);
    }
    
    public interface IAdaptiveTryParse<T>
    {
        /// <summary>
        /// Success_Out reports whether parsing worked; Value_Out is assigned either way, as an out
        /// parameter must be.
        /// </summary>
        void TryParse(string String_In, out T Value_Out, out bool Success_Out);
    }
}

namespace _CoreLibBasics_.System.Conversion.Advanced.Adaptive
{
    public interface IAdaptiveToByte<T>
    {
        byte ToByte(T Input_In);
    }
    
    public interface IAdaptiveToChar<T>
    {
        char ToChar(T Input_In);
    }
    
    public interface IAdaptiveToFloat64<T>
    {
        double ToFloat64(T Input_In);
    }
    
    public interface IAdaptiveToInt16<T>
    {
        short ToInt16(T Input_In);
    }
    
    public interface IAdaptiveToInt64<T>
    {
        long ToInt64(T Input_In);
    }
    
    public interface IAdaptiveToInt8<T>
    {
        sbyte ToInt8(T Input_In);
    }
    
    public interface IAdaptiveToString_Binary<T>
    {
        /// <summary>
        /// Leading_Zeroes_In decides whether the string is padded to the full bit width of T.
        /// </summary>
        string ToString_Binary(T Input_In, bool Leading_Zeroes_In);
    }
    
    public interface IAdaptiveToString_Hex<T>
    {
        string ToString_Hex(T Input_In, bool Leading_Zeroes_In);
    }
    
    public interface IAdaptiveToUInt16<T>
    {
        ushort ToUInt16(T Input_In);
    }
    
    public interface IAdaptiveToUInt32<T>
    {
        uint ToUInt32(T Input_In);
    }
    
    public interface IAdaptiveToUInt64<T>
    {
        ulong ToUInt64(T Input_In);
    }
    
    public interface IAdaptiveTryParse_Binary<T>
    {
        void TryParse_Binary(string Input_In, out T Value_Out, out bool Success_Out);
    }
    
    public interface IAdaptiveTryParse_Hex<T>
    {
        void TryParse_Hex(string Input_In, out T Value_Out, out bool Success_Out);
    }
}
