using _CoreLibBasics_.Math.Adaptive;
using System;
using System.Runtime.CompilerServices;
using VL.Core;
using VL.Core.CompilerServices;

namespace _CoreLibBasics_.Primitive.Byte.Advanced
{
	#region PrimitiveDoc
	/* <Library description="Utility methods for advanced operations on bytes." Remarks="You won't usually need this. This carries out more complex tasks." Tags="Math, Bit, Numeric" /> */
	#endregion PrimitiveDoc
	[Serializable]
	[Element(TracingId = 23860)]
	public static class _Operations_
	{
        #region PrimitiveDoc
        /// <summary>
        /// Converts a hex string into a byte.
        /// </summary>
        /// <remarks>
        /// The hex characters can be uppercase or lowercase.
        /// </remarks>
        #endregion PrimitiveDoc
		public static bool TryParse_Hex(string Input_In, out byte Value_Out)
		{
			// Upper-casing first lets lowercase hex digits parse, e.g. "ff" becomes "FF"; a null
			// input throws here before parsing.
			var string_processing = Input_In.ToUpperInvariant();
			bool Success_Out;
			// The result value is only meaningful when this returns true.
			Success_Out = VL.Lib.Primitive.ByteNodes.TryParseHex(string_processing, out Value_Out);
			return Success_Out;
		}
		public static bool IsEven(byte Input_In)
		{
			// Two is built through the witness as One plus One.
			var two = _CoreLibBasics_.Math.Generic.Advanced._Operations_.Two<__WITNESS__, byte>();
			// Byte operands are promoted to int; the remainder is 0 or 1 and fits back in a byte.
			var mod = (byte)(Input_In % two);      
			return mod == (byte)0;
		}
		public static bool IsOdd(byte Input_In)
		{
			var even = IsEven(Input_In);
			return !even;
		}
		private struct __WITNESS__ : IAdaptiveOne<byte>, IAdaptiveOperatorPlus<byte>
		{
			public void One(out byte One)
			{
				var value_One = VL.Lib.Primitive.BooleanExtensions.One;
				// The boolean constant converts to the number 1.
				var number = Convert.ToByte(value_One);
				One = number;
			}
			public byte OperatorPlus(byte Input, byte Input_2)
			{
				// The int sum is cast back to byte, so 255 + 1 gives 0.
				var dst_6 = (byte)(Input + Input_2);
				return dst_6;
			}
		}
	}
}
