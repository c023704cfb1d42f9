using _CoreLibBasics_.Math.Adaptive;
using System;
using System.Runtime.CompilerServices;
using VL.Core;

namespace _CoreLibBasics_.Primitive.Integer64_Unsigned.Advanced
{
	#region PrimitiveDoc
	/* <Library description="Utility methods for advanced operations on integer 64, unsigned." Remarks="You won't usually need this. This carries out more complex operations." Tags="Math, Bit, Numeric" /> */
	#endregion PrimitiveDoc
	[Serializable]
	[Element(TracingId = 23860)]
	public static class _Operations_
	{
		public static bool IsEven(UInt64 Input_In)
		{
			// A literal is used here instead of the witness, so no witness struct is needed.
			var two = 2UL;
			var mod = Input_In % two;      
			// Unsigned values give only 0 or 1 as remainder.
			return mod == 0UL;
		}
		public static bool IsOdd(UInt64 Input_In)
		{
			var even = IsEven(Input_In);
			return !even;
		}
	}
}
