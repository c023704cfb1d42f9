/*
 * Builds and takes apart five-element value tuples. CreateDefault requires a witness struct
 * implementing the adaptive default interface for T1 through T5; it fetches one default per
 * element from a zeroed witness, starting with T5, and then reorders them into tuple position.
 * Split returns Item1 of the copied input and passes Item2 to Item5 out through out parameters.
 * The methods share no state.
 */
using System;
using VL.Core;
using VL.Core.CompilerServices;

namespace _CoreLibBasics_.Primitive.ValueTuple__5_Items.Advanced
{
	[Serializable]
	[Element(TracingId = 32101u)]
	public static class _Operations_
	{
#pragma warning restore CS1591 // Missing XML comment for publicly visible type or member

#pragma warning disable CS1591 // Missing XML comment for publicly visible type or member
		[CreateDefault]
		public static global::System.ValueTuple<T1, T2, T3, T4, T5> CreateDefault<TWitness, T1, T2, T3, T4, T5>()
			where TWitness: struct, _CoreLibBasics_.Primitive.Advanced.Adaptive.IAdaptiveCreateDefault<T4>, _CoreLibBasics_.Primitive.Advanced.Adaptive.IAdaptiveCreateDefault<T1>, _CoreLibBasics_.Primitive.Advanced.Adaptive.IAdaptiveCreateDefault<T5>, _CoreLibBasics_.Primitive.Advanced.Adaptive.IAdaptiveCreateDefault<T3>, _CoreLibBasics_.Primitive.Advanced.Adaptive.IAdaptiveCreateDefault<T2>
		{
			// GenericType: default(TWitness) @default = default(TWitness)
			TWitness @default = default(TWitness);

			// GenericType: default(TWitness).CreateDefault() @out = default(TWitness).CreateDefault()
			T5 @out;
			// The out variable's type picks the overload, so this first call uses the witness's T5
			// implementation; the order is T5, T1, T2, T3, T4, which matters only if a witness
			// call changes the shared @default local.
			@default.CreateDefault(out @out);

			// GenericType: default(TWitness).CreateDefault() @out = default(TWitness).CreateDefault()
			T1 @out2;
			@default.CreateDefault(out @out2);

			// GenericType: default(TWitness).CreateDefault() @out = default(TWitness).CreateDefault()
			T2 @out3;
			@default.CreateDefault(out @out3);

			// GenericType: default(TWitness).CreateDefault() @out = default(TWitness).CreateDefault()
			T3 @out4;
			@default.CreateDefault(out @out4);

			// GenericType: default(TWitness).CreateDefault() @out = default(TWitness).CreateDefault()
			T4 @out5;
			@default.CreateDefault(out @out5);

			// Moves the first value to the end: @out2 to @out5 hold T1 to T4 and fill Item1 to
			// Item4, and @out (T5) fills Item5; defaults 1, 2, 3, 4 for T1 to T4 and 5 for T5 give
			// (1, 2, 3, 4, 5).
			global::System.ValueTuple<T1, T2, T3, T4, T5> @out6 = new global::System.ValueTuple<T1, T2, T3, T4, T5>(@out2, @out3, @out4, @out5, @out);
			return @out6;
		}

		/// <summary>
		/// Type parameters are named in reverse: T5 types Item1 and is returned, and T4 down to T1
		/// type Item2 to Item5; (1, 2, 3, 4, 5) returns 1 and outputs 2, 3, 4 and 5 in that order.
		/// </summary>
		public static T5 Split<T5, T4, T3, T2, T1>(global::System.ValueTuple<T5, T4, T3, T2, T1> Input_In, out T4 Item_2_Out, out T3 Item_3_Out, out T2 Item_4_Out, out T1 Item_5_Out)
		{
			// Split value @value = Input_In
			global::System.ValueTuple<T5, T4, T3, T2, T1> @value = Input_In;

			T5 @item1_Get = @value.Item1;

			T4 @item2_Get = @value.Item2;

			T3 @item3_Get = @value.Item3;

			T2 @item4_Get = @value.Item4;

			T1 @item5_Get = @value.Item5;

			// Split value Item_2_Out = @item2_Get
			Item_2_Out = @item2_Get;

			// Split value Item_3_Out = @item3_Get
			Item_3_Out = @item3_Get;

			// Split value Item_4_Out = @item4_Get
			Item_4_Out = @item4_Get;

			// Split value Item_5_Out = @item5_Get
			Item_5_Out = @item5_Get;

			return @item1_Get;
		}
#pragma warning restore CS1591 // Missing XML comment for publicly visible type or member
	}
}
