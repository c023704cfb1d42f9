using _CoreLibBasics_.Math.Adaptive;
using System;
using System.Runtime.CompilerServices;
using VL.Core;

namespace _CoreLibBasics_.Primitive.Integer8.Advanced
{
	#region PrimitiveDoc
	/* <Library description="Utility methods for advanced operations on integer8." Remarks="You won't usually need this. This carries out more complex operations." Tags="Math, Bit, Numeric" /> */
	#endregion PrimitiveDoc
	[Serializable]
	[Element(TracingId = 23860)]
	public static class _Operations_
	{
		public static bool IsEven(sbyte Input_In)
		{
			// Two is built from the witness's One and plus, so it is the sbyte value 2.
			var two = _CoreLibBasics_.Math.Generic.Advanced._Operations_.Two<__WITNESS__, sbyte>();
			// For negative input the remainder keeps the sign, e.g. -3 % 2 is -1, which is still
			// not zero, so the test only checks for zero.
			var mod = (sbyte)(Input_In % two);      
			return mod == (sbyte)0;
		}
		public static bool IsOdd(sbyte Input_In)
		{
			var even = IsEven(Input_In);
			return !even;
		}
		private struct __WITNESS__ : IAdaptiveOne<sbyte>, IAdaptiveOperatorPlus<sbyte>
		{
			public void One(out sbyte One)
			{
				var value_One = VL.Lib.Primitive.BooleanExtensions.One;
				// One comes from a boolean constant converted to a number, giving 1.
				var number = Convert.ToSByte(value_One);
				One = number;
			}
			public sbyte OperatorPlus(sbyte Input, sbyte Input_2)
			{
				// The sum is computed as int and cast back, so it wraps on overflow.
				var dst_6 = (sbyte)(Input + Input_2);
				return dst_6;
			}
		}
	}
}
