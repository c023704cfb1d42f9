using _CoreLibBasics_.Math.Adaptive;
using System;
using System.Runtime.CompilerServices;
using VL.Core;
using VL.Core.CompilerServices;
using VL.Lib.Primitive;

namespace _CoreLibBasics_.Primitive.Integer32
{
	#region PrimitiveDoc
	/* <Library description="Utility methods for integer 32." Remarks="The most common operations for Integer 32." Tags="Math, Bit, Numeric" /> */
	#endregion PrimitiveDoc
	[Serializable]
	[Element(TracingId = 23860)]
	public static partial class _Operations_
	{
        #region PrimitiveDoc
        /// <summary>
        /// Converts a hex string into an integer.
        /// </summary>
        /// <remarks>
        /// The hex characters can be uppercase or lowercase.
        /// Tags: parse, convert
        /// </remarks>
        #endregion PrimitiveDoc
		public static bool TryParse_Hex(string Input_In, out int Value_Out)
		{
			// Upper-casing first lets lowercase hex digits parse, e.g. "ff" becomes "FF"; a null
			// input throws here.
			var string_processing = Input_In.ToUpperInvariant();
			bool Success_Out;
			// The value is only meaningful when this returns true.
			Success_Out = VL.Lib.Primitive.IntegerConversions.TryParseHex(string_processing, out Value_Out);
			return Success_Out;
		}
		public static bool IsEven(Int32 Input_In)
		{
			// Two is built through the witness as One plus One.
			var two = _CoreLibBasics_.Math.Generic.Advanced._Operations_.Two<__WITNESS__, Int32>();
			// -3 % 2 is -1, so only the comparison with zero decides parity, and negative odd
			// numbers stay odd.
			var mod = Input_In % two;      
			return mod == 0;
		}
		public static bool IsOdd(Int32 Input_In)
		{
			var even = IsEven(Input_In);
			return !even;
		}
		private struct __WITNESS__ : IAdaptiveOne<Int32>, IAdaptiveOperatorPlus<Int32>
		{
			public void One(out Int32 One)
			{
				var value_One = VL.Lib.Primitive.Integer32Extensions.One;
				One = value_One;
			}
			public Int32 OperatorPlus(Int32 Input, Int32 Input_2)
			{
				// Overflow wraps unless arithmetic is checked; only 1 + 1 is needed here.
				var dst_6 = Input + Input_2;
				return dst_6;
			}
		}
	}
}
