using _CoreLibBasics_.Math.Adaptive;
using System;
using System.Runtime.CompilerServices;
using VL.Core;

namespace _CoreLibBasics_.Primitive.Integer16.Advanced
{
	#region PrimitiveDoc
	/* <Library description="Utility methods for advanced operations on integer 16." Remarks="You won't usually need this. This carries out more complex operations." Tags="Math, Bit, Numeric" /> */
	#endregion PrimitiveDoc
	[Serializable]
	[Element(TracingId = 23860)]
	public static class _Operations_
	{
		public static bool IsEven(Int16 Input_In)
		{
			// Two is built through the witness as One plus One.
			var two = _CoreLibBasics_.Math.Generic.Advanced._Operations_.Two<__WITNESS__, Int16>();
			// Int16 operands are promoted to int; for negatives the remainder is -1, e.g. -7 % 2,
			// and the cast back keeps it.
			var mod = (Int16)(Input_In % two);      
			return mod == (Int16)0;
		}
		public static bool IsOdd(Int16 Input_In)
		{
			var even = IsEven(Input_In);
			return !even;
		}
		private struct __WITNESS__ : IAdaptiveOne<Int16>, IAdaptiveOperatorPlus<Int16>
		{
			public void One(out Int16 One)
			{
				var value_One = VL.Lib.Primitive.BooleanExtensions.One;
				// The boolean constant converts to the number 1.
				var number = Convert.ToInt16(value_One);
				One = number;
			}
			public Int16 OperatorPlus(Int16 Input, Int16 Input_2)
			{
				// The int sum is cast back to Int16, wrapping on overflow.
				var dst_6 = (Int16)(Input + Input_2);
				return dst_6;
			}
		}
	}
}
