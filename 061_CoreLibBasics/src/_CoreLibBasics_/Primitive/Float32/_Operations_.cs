using System;
using System.Runtime.CompilerServices;
using VL.Core;
using VL.Core.CompilerServices;
using VL.Lib.Primitive;

namespace _CoreLibBasics_.Primitive.Float32
{
	#region PrimitiveDoc
	/* <Library description="Utility methods for float 32." Remarks="The most common operations for float 32." Tags="" /> */
	#endregion PrimitiveDoc
	[Serializable]
	[Element(TracingId = 23860)]
	public static partial class _Operations_
	{
		#region PrimitiveDoc
		/// <summary>
		/// Rounds the input to the given number of digits.
		/// </summary>
		/// <remarks>
		/// Tags: rounding
		/// </remarks>
		#endregion PrimitiveDoc
		public static float Round_Digits(float Input_In, int Digits_In)
		{
			// Rounding in double avoids rounding the float directly; Math.Round uses banker's
			// rounding, so 2.5 at zero digits gives 2.
			var value = (double)Input_In;
			// Digits outside 0 to 15 make Math.Round throw.
			var rounded = global::System.Math.Round(value, Digits_In);
			// Converting back to float may not give the exact decimal, e.g. 0.1 stays a float
			// approximation.
			var result = IntegerConversions.ToFloat32(rounded);
			return result;
		}
	}
}
