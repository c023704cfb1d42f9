/*
 * Creates a SpreadBuilder<T> whose starting array comes from a struct witness that implements
 * IAdaptiveCreateDefault<T[]>. The type argument therefore decides at compile time which default
 * array is used.
 */
using System;
using System.CodeDom;
using VL.Lib.Collections;

namespace _VL_Collections_.Collections.Builder.SpreadBuilder
{
	[System.Serializable]
	[VL.Core.Element(TracingId = 83089u)]
	public static class _Operations_
	{
		public static VL.Lib.Collections.SpreadBuilder<T> __Create__<TWitness, T>() where TWitness : struct, _CoreLibBasics_.Primitive.Advanced.Adaptive.IAdaptiveCreateDefault<T[]>
		{
			#region PinAttributes
			#endregion
			// Init
			TWitness pinvarAdaptedW_int_44_AdaptiveCreateDefaultT_Type49_insideW;
			// TWitness is a struct, so it can always be default-constructed, and the constrained
			// call below dispatches without boxing.
			pinvarAdaptedW_int_44_AdaptiveCreateDefaultT_Type49_insideW = new TWitness
			{
			};
			T[] pinvarC_int44_Result40_T_Array;
			pinvarAdaptedW_int_44_AdaptiveCreateDefaultT_Type49_insideW.CreateDefault(out pinvarC_int44_Result40_T_Array);
			VL.Lib.Collections.SpreadBuilder<T> pinvarC_int138_Result168 = new VL.Lib.Collections.SpreadBuilder<T>(
				pinvarC_int44_Result40_T_Array
				);
			return pinvarC_int138_Result168;
		}
	}
}
