/*
 * Builds and takes apart two-element value tuples. CreateDefault takes one default value per
 * element type from a witness struct that must implement the adaptive default interface for both
 * types, and packs them. Split returns the first element and hands the second out through an out
 * parameter.
 */
using System;
using VL.Core;
using VL.Core.CompilerServices;

namespace _CoreLibBasics_.Primitive.ValueTuple__2_Items.Advanced
{
	[Serializable]
	[Element(TracingId = 32101u)]
	public static class _Operations_
	{
#pragma warning restore CS1591 // Missing XML comment for publicly visible type or member

#pragma warning disable CS1591 // Missing XML comment for publicly visible type or member
		[CreateDefault]
		public static global::System.ValueTuple<T1, T2> CreateDefault<TWitness, T1, T2>()
			where TWitness: struct, _CoreLibBasics_.Primitive.Advanced.Adaptive.IAdaptiveCreateDefault<T1>, _CoreLibBasics_.Primitive.Advanced.Adaptive.IAdaptiveCreateDefault<T2>
		{
			// GenericType: default(TWitness) @default = default(TWitness)
			TWitness @default = default(TWitness);

			// GenericType: default(TWitness).CreateDefault() @out = default(TWitness).CreateDefault()
			T2 @out;
			// The out variable's type picks the overload, so this first call uses the witness's T2
			// implementation; both calls go through the same @default local.
			@default.CreateDefault(out @out);

			// GenericType: default(TWitness).CreateDefault() @out = default(TWitness).CreateDefault()
			T1 @out2;
			@default.CreateDefault(out @out2);

			// Puts @out2 (T1) in Item1 and @out (T2) in Item2; a witness giving 0 for int and 0.5f
			// for float yields (0, 0.5f).
			global::System.ValueTuple<T1, T2> @out3 = new global::System.ValueTuple<T1, T2>(@out2, @out);
			return @out3;
		}

		/// <summary>
		/// Type parameters are named in reverse, so T2 types Item1 and is returned while T1 types
		/// Item2; (7, true) returns 7 and sets Item_2_Out to true.
		/// </summary>
		public static T2 Split<T2, T1>(global::System.ValueTuple<T2, T1> Input_In, out T1 Item_2_Out)
		{
			// Split value @value = Input_In
			global::System.ValueTuple<T2, T1> @value = Input_In;

			T2 @item1_Get = @value.Item1;

			T1 @item2_Get = @value.Item2;

			// Split value Item_2_Out = @item2_Get
			Item_2_Out = @item2_Get;

			return @item1_Get;
		}
#pragma warning restore CS1591 // Missing XML comment for publicly visible type or member
	}
}
