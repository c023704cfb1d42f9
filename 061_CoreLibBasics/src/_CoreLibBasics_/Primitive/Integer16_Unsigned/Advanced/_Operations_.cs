using _CoreLibBasics_.Math.Adaptive;
using System;
using System.Runtime.CompilerServices;
using VL.Core;

namespace _CoreLibBasics_.Primitive.Integer16_Unsigned.Advanced
{
	#region PrimitiveDoc
	/* <Library description="Utility methods for advanced operations on integer 16, unsigned." Remarks="You won't usually need this. This carries out more complex operations." Tags="Math, Bit, Numeric" /> */
	#endregion PrimitiveDoc
	[Serializable]
	[Element(TracingId = 23860)]
	public static class _Operations_
	{
		public static bool IsEven(UInt16 Input_In)
		{
			// Two is built through the witness as One plus One.
			var two = _CoreLibBasics_.Math.Generic.Advanced._Operations_.Two<__WITNESS__, UInt16>();
			// The remainder is computed as int and cast back to UInt16, which cannot lose anything
			// since it is 0 or 1.
			var mod = (UInt16)(Input_In % two);      
			return mod == (UInt16)0;
		}
		public static bool IsOdd(UInt16 Input_In)
		{
			var even = IsEven(Input_In);
			return !even;
		}
		private struct __WITNESS__ : IAdaptiveOne<UInt16>, IAdaptiveOperatorPlus<UInt16>
		{
			public void One(out UInt16 One)
			{
				var value_One = VL.Lib.Primitive.BooleanExtensions.One;
				// The boolean constant converts to the number 1.
				var number = Convert.ToUInt16(value_One);
				One = number;
			}
			public UInt16 OperatorPlus(UInt16 Input, UInt16 Input_2)
			{
				// The sum is promoted to int, so the cast back truncates on overflow.
				var dst_6 = (UInt16)(Input + Input_2);
				return dst_6;
			}
		}
	}
}
