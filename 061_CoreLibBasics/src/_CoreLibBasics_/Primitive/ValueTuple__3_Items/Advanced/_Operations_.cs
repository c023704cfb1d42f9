/*
 * Builds and takes apart three-element value tuples. CreateDefault fetches one default per element
 * type from a zeroed witness struct that implements the adaptive default interface for T1, T2 and
 * T3, then packs them in order. Split copies the input and returns Item1, while Item2 and Item3
 * leave through out parameters. Neither method keeps state between calls.
 */
using System;
using VL.Core;
using VL.Core.CompilerServices;

namespace _CoreLibBasics_.Primitive.ValueTuple__3_Items.Advanced
{
	[Serializable]
	[Element(TracingId = 32101u)]
	public static class _Operations_
	{
#pragma warning restore CS1591 // Missing XML comment for publicly visible type or member

#pragma warning disable CS1591 // Missing XML comment for publicly visible type or member
		[CreateDefault]
		public static global::System.ValueTuple<T1, T2, T3> CreateDefault<TWitness, T1, T2, T3>()
			where TWitness: struct, _CoreLibBasics_.Primitive.Advanced.Adaptive.IAdaptiveCreateDefault<T3>, _CoreLibBasics_.Primitive.Advanced.Adaptive.IAdaptiveCreateDefault<T1>, _CoreLibBasics_.Primitive.Advanced.Adaptive.IAdaptiveCreateDefault<T2>
		{
			// GenericType: default(TWitness) @default = default(TWitness)
			TWitness @default = default(TWitness);

			// GenericType: default(TWitness).CreateDefault() @out = default(TWitness).CreateDefault()
			T1 @out;
			// The out variable's type picks the overload, so this call uses the witness's T1
			// implementation; the three calls run T1, T2, T3 on one local.
			@default.CreateDefault(out @out);

			// GenericType: default(TWitness).CreateDefault() @out = default(TWitness).CreateDefault()
			T2 @out2;
			@default.CreateDefault(out @out2);

			// GenericType: default(TWitness).CreateDefault() @out = default(TWitness).CreateDefault()
			T3 @out3;
			@default.CreateDefault(out @out3);

			// Call order matches tuple position here, so the values go in as produced.
			global::System.ValueTuple<T1, T2, T3> @out4 = new global::System.ValueTuple<T1, T2, T3>(@out, @out2, @out3);
			return @out4;
		}

		/// <summary>
		/// Type parameters are named in reverse: T3 types Item1 and is returned, T2 goes to
		/// Item_2_Out and T1 to Item_3_Out; (1, 'a', 2.5) returns 1, with 'a' and 2.5 as the
		/// outputs.
		/// </summary>
		public static T3 Split<T3, T2, T1>(global::System.ValueTuple<T3, T2, T1> Input_In, out T2 Item_2_Out, out T1 Item_3_Out)
		{
			// Split value @value = Input_In
			global::System.ValueTuple<T3, T2, T1> @value = Input_In;

			T3 @item1_Get = @value.Item1;

			T2 @item2_Get = @value.Item2;

			T1 @item3_Get = @value.Item3;

			// Split value Item_2_Out = @item2_Get
			Item_2_Out = @item2_Get;

			// Split value Item_3_Out = @item3_Get
			Item_3_Out = @item3_Get;

			return @item1_Get;
		}
#pragma warning restore CS1591 // Missing XML comment for publicly visible type or member
	}
}
