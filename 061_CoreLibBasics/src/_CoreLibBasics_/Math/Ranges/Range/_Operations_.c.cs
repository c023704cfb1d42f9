/*
 * Helpers that read or build a Range<T>: its center, its width or both, a range from a center and
 * a width, and a default range. Arithmetic comes from a default-constructed struct TWitness.
 */
namespace _CoreLibBasics_.Math.Ranges.Range;

using global::System;

using VL.Lib.Mathematics;
using VL.Core;
using VL.Core.CompilerServices;
using VL.Core.Import;
using VL.Lang;
using VL.Lib.Animation;
using VL.Lib.Basics.Imaging;
using VL.Lib.Basics.Resources;
using Xenko.Core.Mathematics;

using _CoreLibBasics_.Math.Adaptive;
using _CoreLibBasics_.Primitive.Advanced.Adaptive;

#nullable enable

#pragma warning disable


[Serializable]
[ElementAttribute(TracingId = 23860U)]
public static partial class _Operations_
{
	/// <summary>
	/// Averages the endpoints by scaling their sum by 0.5, so 2..6 gives 4.
	/// </summary>
	public static T GetCenter<TWitness, T>(Range<T> Input_In)
		where TWitness : struct, IAdaptiveOperatorPlus<T>, IAdaptiveOperatorMulitply_Scale<T>
	{
		var witness = default(TWitness);
		float half = 0.5f;
		Input_In.Split(out T minimum, out T maximum);
		T sum = witness.OperatorPlus(minimum, maximum);
		return witness.OperatorMulitply_Scale(sum, half);
	}

	/// <summary>
	/// Returns the same center as GetCenter and puts maximum minus minimum in Width_Out; 2..6 gives
	/// center 4 and width 4.
	/// </summary>
	public static T GetCenterWidth<TWitness, T>(Range<T> Input_In, out T Width_Out)
		where TWitness : struct, IAdaptiveOperatorMulitply_Scale<T>, IAdaptiveOperatorPlus<T>, IAdaptiveOperatorMinus<T>
	{
		var witness = default(TWitness);
		Input_In.Split(out T minimum, out T maximum);
		float half = 0.5f;
		T width = witness.OperatorMinus(maximum, minimum);
		T sum = witness.OperatorPlus(minimum, maximum);
		T center = witness.OperatorMulitply_Scale(sum, half);
		Width_Out = width;
		return center;
	}

	/// <summary>
	/// No ordering is enforced, so a range whose minimum exceeds its maximum yields a negative
	/// width under ordinary subtraction.
	/// </summary>
	public static T GetWidth<TWitness, T>(Range<T> Input_In)
		where TWitness : struct, IAdaptiveOperatorMinus<T>
	{
		var witness = default(TWitness);
		Input_In.Split(out T minimum, out T maximum);
		return witness.OperatorMinus(maximum, minimum);
	}

	/// <summary>
	/// Inverse of GetCenterWidth: center 4 and width 4 give a half-width of 2 and the range 2..6.
	/// </summary>
	public static Range<T> Range_Join_Center_Width<TWitness, T>(T Center_In, T Width_In)
		where TWitness : struct, IAdaptiveOperatorMinus<T>, IAdaptiveOperatorMulitply_Scale<T>, IAdaptiveOperatorPlus<T>
	{
		var witness = default(TWitness);
		float half = 0.5f;
		T halfWidth = witness.OperatorMulitply_Scale(Width_In, half);
		T minimum = witness.OperatorMinus(Center_In, halfWidth);
		T maximum = witness.OperatorPlus(Center_In, halfWidth);
		return new Range<T>(minimum, maximum);
	}

	[CreateDefault]
	public static Range<T> CreateDefault<TWitness, T>()
		where TWitness : struct, IAdaptiveCreateDefault<T>
	{
		var witness = default(TWitness);
		// Each endpoint comes from its own CreateDefault call on the witness.
		witness.CreateDefault(out T minimum);
		witness.CreateDefault(out T maximum);
		return new Range<T>(minimum, maximum);
	}
}

#nullable restore
