using _CoreLibBasics_.Math.Adaptive;
using System;
using System.Runtime.CompilerServices;
using VL.Core;

namespace _CoreLibBasics_.Primitive.Integer32_Unsigned.Advanced
{
	#region PrimitiveDoc
	/* <Library description="Utility methods for advanced operations on integer 32, unsigned." Remarks="You won't usually need this. This carries out more complex operations." Tags="Math, Bit, Numeric" /> */
	#endregion PrimitiveDoc
	[Serializable]
	[Element(TracingId = 23860)]
	public static class _Operations_
	{
		public static bool IsEven(UInt32 Input_In)
		{
			// Two is built from One plus One supplied by the witness below.
			var two = _CoreLibBasics_.Math.Generic.Advanced._Operations_.Two<__WITNESS__, UInt32>();
			var mod = Input_In % two;      
			// An unsigned remainder is only 0 or 1, so equality with zero decides parity.
			return mod == 0u;
		}
		public static bool IsOdd(UInt32 Input_In)
		{
			var even = IsEven(Input_In);
			return !even;
		}
		private struct __WITNESS__ : IAdaptiveOne<UInt32>, IAdaptiveOperatorPlus<UInt32>
		{
			public void One(out UInt32 One)
			{
				var value_One = VL.Lib.Primitive.BooleanExtensions.One;
				// The boolean constant converts to the number 1 for the witness.
				var number = Convert.ToUInt32(value_One);
				One = number;
			}
			public UInt32 OperatorPlus(UInt32 Input, UInt32 Input_2)
			{
				// Unsigned addition wraps on overflow in an unchecked context.
				var dst_6 = Input + Input_2;
				return dst_6;
			}
		}
	}
}
