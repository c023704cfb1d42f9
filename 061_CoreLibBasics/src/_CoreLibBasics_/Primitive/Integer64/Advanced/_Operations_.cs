using _CoreLibBasics_.Math.Adaptive;
using System;
using System.Runtime.CompilerServices;
using VL.Core;

namespace _CoreLibBasics_.Primitive.Integer64.Advanced
{
	#region PrimitiveDoc
	/* <Library description="Utility methods for advanced operations on integer 64, signed." Remarks="You won't usually need this. This carries out more complex operations." Tags="Math, Bit, Numeric" /> */
	#endregion PrimitiveDoc
	[Serializable]
	[Element(TracingId = 23860)]
	public static class _Operations_
	{
		public static bool IsEven(Int64 Input_In)
		{
			// Two comes from the witness, built as One plus One.
			var two = _CoreLibBasics_.Math.Generic.Advanced._Operations_.Two<__WITNESS__, Int64>();
			// -5 % 2 is -1 for signed types; comparing only with zero keeps negative odd numbers
			// odd.
			var mod = Input_In % two;      
			return mod == 0L;
		}
		public static bool IsOdd(Int64 Input_In)
		{
			var even = IsEven(Input_In);
			return !even;
		}
		private struct __WITNESS__ : IAdaptiveOne<Int64>, IAdaptiveOperatorPlus<Int64>
		{
			public void One(out Int64 One)
			{
				var value_One = VL.Lib.Primitive.Integer64Extensions.One;
				One = value_One;
			}
			public Int64 OperatorPlus(Int64 Input, Int64 Input_2)
			{
				// Overflow wraps unless the build checks arithmetic; here only 1 + 1 is needed.
				var dst_6 = Input + Input_2;
				return dst_6;
			}
		}
	}
}
