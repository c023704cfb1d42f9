/*
 * Interval operations on a generic T: clamping, confining, mapping a value from one interval to
 * another (plain, mirrored or wrapped), mirroring and wrapping into an interval, containment tests
 * and min/max sorting. Most methods default-construct a struct TWitness whose interface methods
 * provide T's arithmetic, comparisons and constants, so the same code serves any type a witness
 * covers. The map variants share one path: normalize the input to a ratio of the input interval,
 * optionally fold that ratio, then scale it by the output width and offset it by the output
 * minimum. Clamp, Clamp_UnitRange and Confine forward to AdaptiveNodes instead.
 */
namespace _CoreLibBasics_.Math.Ranges.Adaptive;

using System;
using System.Linq;

using VL.Lib.Mathematics;
using VL.Core;
using VL.Core.CompilerServices;
using VL.Core.Import;
using VL.Lang;
using VL.Lib.Animation;
using VL.Lib.Basics.Imaging;
using VL.Lib.Basics.Resources;
using Xenko.Core.Mathematics;

using VL.Lib.Primitive;
using VL.Lib.IO;
using VL.Lib.Core.Collections.Reactive;
using VL.Lib.Adaptive;

using _CoreLibBasics_;
using _CoreLibBasics_.Primitive.Advanced.Adaptive;
using _CoreLibBasics_.Math.Discrete.Unbounded.Irrational;
using _CoreLibBasics_.Math.Adaptive;
using _CoreLibBasics_.Math.Discrete.Unbounded.Rational;
using _CoreLibBasics_.Math.Ranges.Ramps.Advanced;
using _CoreLibBasics_.Math.Ranges.Ramps;
using _CoreLibBasics_.Math.Ranges.Advanced.Threaded.Adaptive;
using _CoreLibBasics_.Math.Ranges.Advanced;
using _CoreLibBasics_.Primitive.Advanced;
using _CoreLibBasics_.Math.Ranges.Advanced.Adaptive;
using _CoreLibBasics_.Math.Advanced.Adaptive;

#nullable enable

#pragma warning disable


[Serializable]
[ElementAttribute(TracingId = 23860U)]
public static class _Operations_
{
	/// <summary>
	/// Forwards directly to AdaptiveNodes.Clamp. Clamp_Range below splits its range and routes
	/// through here.
	/// </summary>
	public static T Clamp<T>(T Input_In, T Minimum_In, T Maximum_In)
	{
		return AdaptiveNodes.Clamp<T>(Input_In, Minimum_In, Maximum_In);
	}

	/// <summary>
	/// The witness only supplies a default value for the type-tying call, so the result depends on
	/// the range endpoints alone.
	/// </summary>
	public static T Clamp_Range<TWitness, T>(T Input_In, Range<T> Range_In)
		where TWitness : struct, IAdaptiveCreateDefault<T>
	{
		var witness = default(TWitness);
		Range_In.Split(out T minimum, out T maximum);
		witness.CreateDefault(out T defaultValue);
		// ConstrainTypes only ties the types together; the input is clamped to the range.
		VL.Lib.Primitive.TypeHelpers.TypeHelpers.ConstrainTypes<T>(Input_In, minimum, maximum, defaultValue);
		return Clamp<T>(Input_In, minimum, maximum);
	}

	public static T Clamp_UnitRange<T>(T Input_In)
	{
		return AdaptiveNodes.Saturate<T>(Input_In);
	}

	/// <summary>
	/// Both out values come straight from AdaptiveNodes.Confine; this wrapper only copies them into
	/// its own outs.
	/// </summary>
	public static T Confine<T>(T Input_In, T Velocity_In, T Min_In, T Max_In, out T Velocity_Out, out bool Got_Reflected_Out)
	{
		T result = AdaptiveNodes.Confine<T>(Input_In, Velocity_In, Min_In, Max_In, out T velocity, out bool gotReflected);
		Velocity_Out = velocity;
		Got_Reflected_Out = gotReflected;
		return result;
	}

	public static T1 MapClamp<TWitness, T1>(T1 Input_In, T1 Input_Minimum_In, T1 Input_Maximum_In, T1 Output_Minimum_In, T1 Output_Maximum_In)
		where TWitness : struct, IAdaptiveOperatorPlus<T1>
	{
		// Not called, constraining types only.
		var witness = default(TWitness);
		T1 sum = witness.OperatorPlus(Input_In, Input_Minimum_In);
		sum = witness.OperatorPlus(sum, Input_Maximum_In);
		sum = witness.OperatorPlus(sum, Output_Minimum_In);
		return witness.OperatorPlus(sum, Output_Maximum_In);
	}

	/// <summary>
	/// Example: 5 in 0..10 mapped to 100..200 gives ratio 0.5, scaled 50, result 150. Inputs
	/// outside the input interval extrapolate linearly. A zero-width input interval makes the
	/// divisor zero, and the result then follows T's division rules.
	/// </summary>
	public static T Map<TWitness, T>(T Input_In, T Input_Minimum_In, T Input_Maximum_In, T Output_Minimum_In, T Output_Maximum_In)
		where TWitness : struct, IAdaptiveOperatorDivide<T>, IAdaptiveOperatorPlus<T>, IAdaptiveOperatorMinus<T>, IAdaptiveOperatorMulitply<T>
	{
		var witness = default(TWitness);
		T inputWidth = witness.OperatorMinus(Input_Maximum_In, Input_Minimum_In);
		T offset = witness.OperatorMinus(Input_In, Input_Minimum_In);
		T ratio = witness.OperatorDivide(offset, inputWidth);
		T outputWidth = witness.OperatorMinus(Output_Maximum_In, Output_Minimum_In);
		T scaled = witness.OperatorMulitply(ratio, outputWidth);
		return witness.OperatorPlus(Output_Minimum_In, scaled);
	}

	public static T MapMirror<TWitness, T>(T Input_In, T Input_Minimum_In, T Input_Maximum_In, T Output_Minimum_In, T Output_Maximum_In)
		where TWitness : struct, IAdaptiveOperatorDivide<T>, IAdaptiveOperatorPlus<T>, IAdaptiveOperatorMinus<T>, IAdaptiveOperatorMulitply<T>, IAdaptiveMirror_UnitRange<T>
	{
		var witness = default(TWitness);
		T offset = witness.OperatorMinus(Input_In, Input_Minimum_In);
		T inputWidth = witness.OperatorMinus(Input_Maximum_In, Input_Minimum_In);
		T ratio = witness.OperatorDivide(offset, inputWidth);
		// Folding the ratio rather than the input makes the output go back and forth across the
		// output interval, as traced in Mirror_UnitRange below.
		T mirrored = witness.Mirror_UnitRange(ratio);
		T outputWidth = witness.OperatorMinus(Output_Maximum_In, Output_Minimum_In);
		T scaled = witness.OperatorMulitply(mirrored, outputWidth);
		return witness.OperatorPlus(Output_Minimum_In, scaled);
	}

	public static T MapWrap<TWitness, T>(T Input_In, T Input_Minimum_In, T Input_Maximum_In, T Output_Minimum_In, T Output_Maximum_In)
		where TWitness : struct, IAdaptiveOperatorMinus<T>, IAdaptiveOperatorMulitply<T>, IAdaptiveOperatorPlus<T>, IAdaptiveOperatorDivide<T>, IAdaptiveFracSawtooth<T>
	{
		var witness = default(TWitness);
		T offset = witness.OperatorMinus(Input_In, Input_Minimum_In);
		T inputWidth = witness.OperatorMinus(Input_Maximum_In, Input_Minimum_In);
		T ratio = witness.OperatorDivide(offset, inputWidth);
		// FracSawtooth turns the ratio into its repeating fraction. If it yields 0.5 for a ratio
		// of 1.5, input 15 in 0..10 mapped to 100..200 lands on 150 again.
		witness.FracSawtooth(ratio, out T fraction);
		T outputWidth = witness.OperatorMinus(Output_Maximum_In, Output_Minimum_In);
		T scaled = witness.OperatorMulitply(fraction, outputWidth);
		return witness.OperatorPlus(Output_Minimum_In, scaled);
	}

	/// <summary>
	/// For range 0..10 and input 13, the period is 20. If ZMOD returns 13, the distance from the
	/// top is 3 and the result is 10 - 3 = 7, a reflection off the maximum.
	/// </summary>
	public static T Mirror<TWitness, T>(T Input_In, T Minimum_In, T Maximum_In)
		where TWitness : struct, IAdaptiveOperatorMinus<T>, IAdaptiveOperatorPlus<T>, IAdaptiveAbs<T>, IAdaptiveZMOD<T>
	{
		var witness = default(TWitness);
		T width = witness.OperatorMinus(Maximum_In, Minimum_In);
		T offset = witness.OperatorMinus(Input_In, Minimum_In);
		T period = witness.OperatorPlus(width, width);
		T wrapped = witness.ZMOD(offset, period);
		T distance = witness.Abs(witness.OperatorMinus(wrapped, width));
		T mirrored = witness.OperatorMinus(width, distance);
		return witness.OperatorPlus(Minimum_In, mirrored);
	}

	public static T Mirror_UnitRange<TWitness, T>(T Input_In)
		where TWitness : struct, IAdaptiveFloor_Float<T>, IAdaptiveOne<T>, IAdaptiveOperatorPlus<T>, IAdaptiveOperatorMinus<T>, IAdaptiveOperatorMulitply_Scale<T>, IAdaptiveAbs<T>
	{
		// Shifting by one and halving counts whole periods of length 2, giving a triangle wave
		// over 0..1. Example: 1.5 shifts to 2.5, floor(1.25) is 1, the period start is 2, wrapped
		// is 0.5, and the result is |0.5 - 1| = 0.5. An input of 0.25 gives wrapped 1.25 and
		// result 0.25.
		var witness = default(TWitness);
		witness.One(out T one);
		T shifted = witness.OperatorPlus(Input_In, one);
		float half = 0.5f;
		T periods = witness.Floor_Float(witness.OperatorMulitply_Scale(shifted, half));
		float two = 2f;
		T periodStart = witness.OperatorMulitply_Scale(periods, two);
		T wrapped = witness.OperatorMinus(shifted, periodStart);
		return witness.Abs(witness.OperatorMinus(wrapped, one));
	}

	public static bool RangeContainsValue<TWitness, T>(T Minimum_In, T Maximum_In, T Value_In, bool Exclude_Borders_In)
		where TWitness : struct, IAdaptiveOperatorLessThan<T>, IAdaptiveOperatorGreaterThan<T>, IAdaptiveOperatorGreater<T>, IAdaptiveOperatorLess<T>
	{
		var witness = default(TWitness);
		// The flag only chooses which comparison pair checks the borders. Both tests are always
		// evaluated with a non-short-circuit &, and both must pass.
		if (Exclude_Borders_In)
		{
			bool belowMaximum = witness.OperatorLess(Value_In, Maximum_In);
			bool aboveMinimum = witness.OperatorGreater(Value_In, Minimum_In);
			return aboveMinimum & belowMaximum;
		}
		bool toMaximum = witness.OperatorLessThan(Value_In, Maximum_In);
		bool fromMinimum = witness.OperatorGreaterThan(Value_In, Minimum_In);
		return fromMinimum & toMaximum;
	}

	/// <summary>
	/// Returns the smaller input and puts the larger in Maximum_Out, so swapped bounds come out
	/// ordered.
	/// </summary>
	public static T SortMinMax<TWitness, T>(T Minimum_In, T Maximum_In, out T Maximum_Out)
		where TWitness : struct, IAdaptiveMin<T>, IAdaptiveMax<T>
	{
		var witness = default(TWitness);
		T minimum = witness.Min(Minimum_In, Maximum_In);
		Maximum_Out = witness.Max(Minimum_In, Maximum_In);
		return minimum;
	}

	/// <summary>
	/// Builds the range 0..1 from the witness's zero and one.
	/// </summary>
	public static void UnitRange<TWitness, T>(out Range<T> Range_Out)
		where TWitness : struct, IAdaptiveZero<T>, IAdaptiveOne<T>
	{
		var witness = default(TWitness);
		witness.Zero(out T zero);
		witness.One(out T one);
		Range_Out = new Range<T>(zero, one);
	}

	public static T Wrap<TWitness, T>(T Input_In, T Minimum_In, T Maximum_In)
		where TWitness : struct, IAdaptiveOperatorPlus<T>, IAdaptiveZMOD<T>, IAdaptiveOperatorMinus<T>, IAdaptiveOne<T>, IAdaptiveNE<T>, IAdaptiveZero<T>
	{
		var witness = default(TWitness);
		T upper = Maximum_In;
		// When IsInteger reports an integer type, the maximum becomes inclusive by adding one.
		// Range 0..9 gets width 10, so input 12 gives offset 12, wraps to 2 and returns 2. For
		// other types the width is simply maximum minus minimum.
		if (VL.Lib.Primitive.TypeHelpers.TypeHelpers.IsInteger<T>(Maximum_In))
		{
			witness.One(out T one);
			upper = witness.OperatorPlus(Maximum_In, one);
		}
		T width = witness.OperatorMinus(upper, Minimum_In);
		witness.Zero(out T zero);
		// A zero width returns Minimum_In without reaching ZMOD, so a degenerate range does not
		// take a modulo by zero here.
		if (witness.NE(zero, width))
		{
			T offset = witness.OperatorMinus(Input_In, Minimum_In);
			T wrapped = witness.ZMOD(offset, width);
			return witness.OperatorPlus(wrapped, Minimum_In);
		}
		return Minimum_In;
	}
}

#nullable restore
