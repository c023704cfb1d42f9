/*
 * Builds and takes apart seven-element value tuples, the largest form without a nested rest tuple.
 * CreateDefault requires a witness struct implementing the adaptive default interface for T1
 * through T7. It fetches one default per element from a zeroed witness, T2 first, then T1 and T3
 * to T7, and places each in its slot. Split returns Item1 of the copied input and passes Item2 to
 * Item7 out through out parameters.
 */
using System;
using VL.Core;
using VL.Core.CompilerServices;

namespace _CoreLibBasics_.Primitive.ValueTuple__7_Items.Advanced
{
	[Serializable]
	[Element(TracingId = 32101u)]
	public static class _Operations_
	{
#pragma warning restore CS1591 // Missing XML comment for publicly visible type or member

#pragma warning disable CS1591 // Missing XML comment for publicly visible type or member
		[CreateDefault]
		public static global::System.ValueTuple<T1, T2, T3, T4, T5, T6, T7> CreateDefault<TWitness, T1, T2, T3, T4, T5, T6, T7>()
			where TWitness: struct, _CoreLibBasics_.Primitive.Advanced.Adaptive.IAdaptiveCreateDefault<T1>, _CoreLibBasics_.Primitive.Advanced.Adaptive.IAdaptiveCreateDefault<T7>, _CoreLibBasics_.Primitive.Advanced.Adaptive.IAdaptiveCreateDefault<T6>, _CoreLibBasics_.Primitive.Advanced.Adaptive.IAdaptiveCreateDefault<T3>, _CoreLibBasics_.Primitive.Advanced.Adaptive.IAdaptiveCreateDefault<T2>, _CoreLibBasics_.Primitive.Advanced.Adaptive.IAdaptiveCreateDefault<T5>, _CoreLibBasics_.Primitive.Advanced.Adaptive.IAdaptiveCreateDefault<T4>
		{
			// GenericType: default(TWitness) @default = default(TWitness)
			TWitness @default = default(TWitness);

			// GenericType: default(TWitness).CreateDefault() @out = default(TWitness).CreateDefault()
			T2 @out;
			// The out variable's type picks the overload, so this first call uses the witness's T2
			// implementation; the order matters only if a witness call changes the shared @default
			// local.
			@default.CreateDefault(out @out);

			// GenericType: default(TWitness).CreateDefault() @out = default(TWitness).CreateDefault()
			T1 @out2;
			@default.CreateDefault(out @out2);

			// GenericType: default(TWitness).CreateDefault() @out = default(TWitness).CreateDefault()
			T3 @out3;
			@default.CreateDefault(out @out3);

			// GenericType: default(TWitness).CreateDefault() @out = default(TWitness).CreateDefault()
			T4 @out4;
			@default.CreateDefault(out @out4);

			// GenericType: default(TWitness).CreateDefault() @out = default(TWitness).CreateDefault()
			T5 @out5;
			@default.CreateDefault(out @out5);

			// GenericType: default(TWitness).CreateDefault() @out = default(TWitness).CreateDefault()
			T6 @out6;
			@default.CreateDefault(out @out6);

			// GenericType: default(TWitness).CreateDefault() @out = default(TWitness).CreateDefault()
			T7 @out7;
			@default.CreateDefault(out @out7);

			// Swaps the first two locals back: @out2 (T1) fills Item1 and @out (T2) fills Item2,
			// while @out3 to @out7 fill Item3 to Item7 directly; defaults 1 to 7 for T1 to T7 give
			// (1, 2, 3, 4, 5, 6, 7).
			global::System.ValueTuple<T1, T2, T3, T4, T5, T6, T7> @out8 = new global::System.ValueTuple<T1, T2, T3, T4, T5, T6, T7>(@out2, @out, @out3, @out4, @out5, @out6, @out7);
			return @out8;
		}

		/// <summary>
		/// Type parameters are named in reverse: T7 types Item1 and is returned, and T6 down to T1
		/// type Item2 to Item7; (1, 2, 3, 4, 5, 6, 7) returns 1 and outputs 2 through 7.
		/// </summary>
		public static T7 Split<T7, T6, T5, T4, T3, T2, T1>(global::System.ValueTuple<T7, T6, T5, T4, T3, T2, T1> Input_In, out T6 Item_2_Out, out T5 Item_3_Out, out T4 Item_4_Out, out T3 Item_5_Out, out T2 Item_6_Out, out T1 Item_7_Out)
		{
			// Split value @value = Input_In
			global::System.ValueTuple<T7, T6, T5, T4, T3, T2, T1> @value = Input_In;

			T7 @item1_Get = @value.Item1;

			T6 @item2_Get = @value.Item2;

			T5 @item3_Get = @value.Item3;

			T4 @item4_Get = @value.Item4;

			T3 @item5_Get = @value.Item5;

			T2 @item6_Get = @value.Item6;

			// Item7 is a plain element here; only the eight-slot form puts a nested tuple in its
			// last slot.
			T1 @item7_Get = @value.Item7;

			// Split value Item_2_Out = @item2_Get
			Item_2_Out = @item2_Get;

			// Split value Item_3_Out = @item3_Get
			Item_3_Out = @item3_Get;

			// Split value Item_4_Out = @item4_Get
			Item_4_Out = @item4_Get;

			// Split value Item_5_Out = @item5_Get
			Item_5_Out = @item5_Get;

			// Split value Item_6_Out = @item6_Get
			Item_6_Out = @item6_Get;

			// Split value Item_7_Out = @item7_Get
			Item_7_Out = @item7_Get;

			return @item1_Get;
		}
#pragma warning restore CS1591 // Missing XML comment for publicly visible type or member
	}
}
