/*
 * Range-based counterparts of the interval operations. Each takes Range<T> values, splits them
 * into minimum and maximum, and then runs the same normalize, fold, scale and offset path as the
 * separate-argument versions. A default-constructed struct TWitness supplies all arithmetic and
 * comparisons for T. The delegate variants let the caller's function turn the normalized ratio of
 * one type T2 into a value of another type T1 before it is scaled into the output interval.
 */
namespace _CoreLibBasics_.Math.Ranges.Advanced.Adaptive;

using System;

using VL.Lib.Mathematics;
using VL.Core;
using VL.Core.CompilerServices;
using VL.Core.Import;
using VL.Lang;
using VL.Lib.Animation;
using VL.Lib.Basics.Imaging;
using VL.Lib.Basics.Resources;
using Xenko.Core.Mathematics;

using _CoreLibBasics_;
using _CoreLibBasics_.Math;
using _CoreLibBasics_.Math.Adaptive;
using _CoreLibBasics_.Math.Ranges.Adaptive;
using _CoreLibBasics_.Math.Ranges.Advanced;

#nullable enable

#pragma warning disable


[Serializable]
[ElementAttribute(TracingId = 23860U)]
public static class _Operations_
{
	/// <summary>
	/// Example: input 5 with From 0..10 and To 100..200 gives ratio 0.5 and result 150. A From
	/// range of zero width leaves the division to T's rules.
	/// </summary>
	public static T Map_Range<TWitness, T>(T Input_In, Range<T> From_In, Range<T> To_In)
		where TWitness : struct, IAdaptiveOperatorMinus<T>, IAdaptiveOperatorDivide<T>, IAdaptiveOperatorPlus<T>, IAdaptiveOperatorMulitply<T>
	{
		var witness = default(TWitness);
		From_In.Split(out T fromMinimum, out T fromMaximum);
		T offset = witness.OperatorMinus(Input_In, fromMinimum);
		T fromWidth = witness.OperatorMinus(fromMaximum, fromMinimum);
		T ratio = witness.OperatorDivide(offset, fromWidth);
		To_In.Split(out T toMinimum, out T toMaximum);
		T toWidth = witness.OperatorMinus(toMaximum, toMinimum);
		T scaled = witness.OperatorMulitply(ratio, toWidth);
		return witness.OperatorPlus(toMinimum, scaled);
	}

	public static T MapClamp_Range<TWitness, T>(T Input_In, Range<T> From_In, Range<T> To_In)
		where TWitness : struct, IAdaptiveOperatorPlus<T>, IAdaptiveOperatorMinus<T>, IAdaptiveOperatorMulitply<T>, IAdaptiveOperatorDivide<T>, IAdaptiveClamp_UnitRange<T>
	{
		var witness = default(TWitness);
		From_In.Split(out T fromMinimum, out T fromMaximum);
		T offset = witness.OperatorMinus(Input_In, fromMinimum);
		T fromWidth = witness.OperatorMinus(fromMaximum, fromMinimum);
		T ratio = witness.OperatorDivide(offset, fromWidth);
		// Clamping the ratio rather than the output holds the result between To's endpoints when
		// Clamp_UnitRange limits to 0..1. For example, input 15 with From 0..10 has ratio 1.5,
		// which clamps to 1 and yields To's maximum.
		T clamped = witness.Clamp_UnitRange(ratio);
		To_In.Split(out T toMinimum, out T toMaximum);
		T toWidth = witness.OperatorMinus(toMaximum, toMinimum);
		T scaled = witness.OperatorMulitply(clamped, toWidth);
		return witness.OperatorPlus(toMinimum, scaled);
	}

	/// <summary>
	/// Delegate_In receives the raw, unclamped ratio: input 3 in 2..6 passes 0.25. Its T1 result is
	/// then multiplied by the output width and added to Output_Minimum_In. A delegate that returns
	/// the ratio unchanged therefore reproduces a linear map. A null delegate throws on Invoke.
	/// </summary>
	public static T1 MapDelegate<TWitness, T2, T1>(T2 Input_In, T2 Input_Minimum_In, T2 Input_Maximum_In, T1 Output_Minimum_In, T1 Output_Maximum_In, Func<T2, T1> Delegate_In)
		where TWitness : struct, IAdaptiveOperatorMulitply<T1>, IAdaptiveOperatorMinus<T2>, IAdaptiveOperatorDivide<T2>, IAdaptiveOperatorMinus<T1>, IAdaptiveOperatorPlus<T1>
	{
		var witness = default(TWitness);
		T1 outputWidth = witness.OperatorMinus(Output_Maximum_In, Output_Minimum_In);
		T2 offset = witness.OperatorMinus(Input_In, Input_Minimum_In);
		T2 inputWidth = witness.OperatorMinus(Input_Maximum_In, Input_Minimum_In);
		T2 ratio = witness.OperatorDivide(offset, inputWidth);
		T1 mapped = Delegate_In.Invoke(ratio);
		T1 scaled = witness.OperatorMulitply(mapped, outputWidth);
		return witness.OperatorPlus(Output_Minimum_In, scaled);
	}

	public static T1 MapDelegate_Range<TWitness, T2, T1>(T2 Input_In, Range<T2> From_In, Range<T1> To_In, Func<T2, T1> Delegate_In)
		where TWitness : struct, IAdaptiveOperatorMinus<T2>, IAdaptiveOperatorPlus<T1>, IAdaptiveOperatorDivide<T2>, IAdaptiveOperatorMinus<T1>, IAdaptiveOperatorMulitply<T1>
	{
		var witness = default(TWitness);
		// The output width is computed before the input is normalized. The two parts share no
		// values, so this order does not affect the result.
		To_In.Split(out T1 toMinimum, out T1 toMaximum);
		T1 toWidth = witness.OperatorMinus(toMaximum, toMinimum);
		From_In.Split(out T2 fromMinimum, out T2 fromMaximum);
		T2 offset = witness.OperatorMinus(Input_In, fromMinimum);
		T2 fromWidth = witness.OperatorMinus(fromMaximum, fromMinimum);
		T2 ratio = witness.OperatorDivide(offset, fromWidth);
		T1 mapped = Delegate_In.Invoke(ratio);
		T1 scaled = witness.OperatorMulitply(mapped, toWidth);
		return witness.OperatorPlus(toMinimum, scaled);
	}

	public static T MapMirror_Range<TWitness, T>(T Input_In, Range<T> From_In, Range<T> To_In)
		where TWitness : struct, IAdaptiveOperatorPlus<T>, IAdaptiveOperatorMulitply<T>, IAdaptiveOperatorMinus<T>, IAdaptiveMirror_UnitRange<T>, IAdaptiveOperatorDivide<T>
	{
		var witness = default(TWitness);
		From_In.Split(out T fromMinimum, out T fromMaximum);
		T offset = witness.OperatorMinus(Input_In, fromMinimum);
		T fromWidth = witness.OperatorMinus(fromMaximum, fromMinimum);
		T ratio = witness.OperatorDivide(offset, fromWidth);
		// Mirror_UnitRange folds the ratio back and forth over 0..1, so inputs beyond From reflect
		// instead of extrapolating.
		T mirrored = witness.Mirror_UnitRange(ratio);
		To_In.Split(out T toMinimum, out T toMaximum);
		T toWidth = witness.OperatorMinus(toMaximum, toMinimum);
		T scaled = witness.OperatorMulitply(mirrored, toWidth);
		return witness.OperatorPlus(toMinimum, scaled);
	}

	public static T MapWrap_Range<TWitness, T>(T Input_In, Range<T> From_In, Range<T> To_In)
		where TWitness : struct, IAdaptiveOperatorMulitply<T>, IAdaptiveOperatorMinus<T>, IAdaptiveOperatorDivide<T>, IAdaptiveOperatorPlus<T>, IAdaptiveFracSawtooth<T>
	{
		var witness = default(TWitness);
		From_In.Split(out T fromMinimum, out T fromMaximum);
		T offset = witness.OperatorMinus(Input_In, fromMinimum);
		T fromWidth = witness.OperatorMinus(fromMaximum, fromMinimum);
		T ratio = witness.OperatorDivide(offset, fromWidth);
		// FracSawtooth reduces the ratio to its repeating fraction, so the output cycles once per
		// From width.
		witness.FracSawtooth(ratio, out T fraction);
		To_In.Split(out T toMinimum, out T toMaximum);
		T toWidth = witness.OperatorMinus(toMaximum, toMinimum);
		T scaled = witness.OperatorMulitply(fraction, toWidth);
		return witness.OperatorPlus(toMinimum, scaled);
	}

	public static T Mirror_Range<TWitness, T>(T Input_In, Range<T> Range_In)
		where TWitness : struct, IAdaptiveOperatorDivide<T>, IAdaptiveOperatorMulitply<T>, IAdaptiveOperatorMinus<T>, IAdaptiveOperatorPlus<T>, IAdaptiveMirror_UnitRange<T>
	{
		var witness = default(TWitness);
		Range_In.Split(out T minimum, out T maximum);
		T offset = witness.OperatorMinus(Input_In, minimum);
		T width = witness.OperatorMinus(maximum, minimum);
		// The same width both normalizes and rescales, so the result stays in Range_In. With 0..10
		// and input 13, the ratio 1.3 folds to 0.7 and gives 7.
		T ratio = witness.OperatorDivide(offset, width);
		T mirrored = witness.Mirror_UnitRange(ratio);
		T scaled = witness.OperatorMulitply(mirrored, width);
		return witness.OperatorPlus(minimum, scaled);
	}

	public static bool RangeContainsValue_Range<TWitness, T>(Range<T> Range_In, T Value_In, bool Exclude_Borders_In)
		where TWitness : struct, IAdaptiveOperatorLess<T>, IAdaptiveOperatorGreater<T>, IAdaptiveOperatorGreaterThan<T>, IAdaptiveOperatorLessThan<T>
	{
		var witness = default(TWitness);
		Range_In.Split(out T minimum, out T maximum);
		// Exclude_Borders_In picks the comparison pair. Both bound checks always run, and both
		// must hold.
		if (Exclude_Borders_In)
		{
			bool aboveMinimum = witness.OperatorGreater(Value_In, minimum);
			bool belowMaximum = witness.OperatorLess(Value_In, maximum);
			return aboveMinimum & belowMaximum;
		}
		bool fromMinimum = witness.OperatorGreaterThan(Value_In, minimum);
		bool toMaximum = witness.OperatorLessThan(Value_In, maximum);
		return fromMinimum & toMaximum;
	}

	public static T Wrap_Range<TWitness, T>(T Input_In, Range<T> Range_In)
		where TWitness : struct, IAdaptiveNE<T>, IAdaptiveOperatorPlus<T>, IAdaptiveOperatorMinus<T>, IAdaptiveZMOD<T>, IAdaptiveZero<T>, IAdaptiveOne<T>
	{
		var witness = default(TWitness);
		Range_In.Split(out T minimum, out T maximum);
		T upper = maximum;
		// Integer ranges count the maximum as included, so 0..9 wraps with width 10. A zero width
		// returns the minimum before ZMOD is called.
		if (VL.Lib.Primitive.TypeHelpers.TypeHelpers.IsInteger<T>(maximum))
		{
			witness.One(out T one);
			upper = witness.OperatorPlus(maximum, one);
		}
		T width = witness.OperatorMinus(upper, minimum);
		witness.Zero(out T zero);
		if (witness.NE(zero, width))
		{
			T offset = witness.OperatorMinus(Input_In, minimum);
			T wrapped = witness.ZMOD(offset, width);
			return witness.OperatorPlus(wrapped, minimum);
		}
		return minimum;
	}
}

#nullable restore
