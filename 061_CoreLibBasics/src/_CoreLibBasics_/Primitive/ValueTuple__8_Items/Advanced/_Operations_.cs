/*
 * Builds and takes apart eight-slot value tuples whose last slot holds the rest tuple.
 * CreateDefault requires a witness struct implementing the adaptive default interface for T1
 * through T8, with T8 a struct as the rest slot demands. It fetches one default per slot from a
 * zeroed witness, T6 and T2 first, and places each by type. Split returns Item1 of the copied
 * input and passes Item2 to Item7 and the Rest value out through out parameters.
 */
using System;
using VL.Core;
using VL.Core.CompilerServices;

namespace _CoreLibBasics_.Primitive.ValueTuple__8_Items.Advanced
{
	[Serializable]
	[Element(TracingId = 32101u)]
	public static class _Operations_
	{
#pragma warning restore CS1591 // Missing XML comment for publicly visible type or member

#pragma warning disable CS1591 // Missing XML comment for publicly visible type or member
		[CreateDefault]
		public static global::System.ValueTuple<T1, T2, T3, T4, T5, T6, T7, T8> CreateDefault<TWitness, T1, T2, T3, T4, T5, T6, T7, T8>()
			where TWitness: struct, _CoreLibBasics_.Primitive.Advanced.Adaptive.IAdaptiveCreateDefault<T3>, _CoreLibBasics_.Primitive.Advanced.Adaptive.IAdaptiveCreateDefault<T4>, _CoreLibBasics_.Primitive.Advanced.Adaptive.IAdaptiveCreateDefault<T1>, _CoreLibBasics_.Primitive.Advanced.Adaptive.IAdaptiveCreateDefault<T7>, _CoreLibBasics_.Primitive.Advanced.Adaptive.IAdaptiveCreateDefault<T6>, _CoreLibBasics_.Primitive.Advanced.Adaptive.IAdaptiveCreateDefault<T2>, _CoreLibBasics_.Primitive.Advanced.Adaptive.IAdaptiveCreateDefault<T5>, _CoreLibBasics_.Primitive.Advanced.Adaptive.IAdaptiveCreateDefault<T8>
			where T8: struct
		{
			// GenericType: default(TWitness) @default = default(TWitness)
			TWitness @default = default(TWitness);

			// GenericType: default(TWitness).CreateDefault() @out = default(TWitness).CreateDefault()
			T6 @out;
			// The out variable's type picks the overload, so this uses the witness's T6
			// implementation; the full order is T6, T2, T1, T3, T4, T5, T7, T8.
			@default.CreateDefault(out @out);

			// GenericType: default(TWitness).CreateDefault() @out = default(TWitness).CreateDefault()
			T2 @out2;
			@default.CreateDefault(out @out2);

			// GenericType: default(TWitness).CreateDefault() @out = default(TWitness).CreateDefault()
			T1 @out3;
			@default.CreateDefault(out @out3);

			// GenericType: default(TWitness).CreateDefault() @out = default(TWitness).CreateDefault()
			T3 @out4;
			@default.CreateDefault(out @out4);

			// GenericType: default(TWitness).CreateDefault() @out = default(TWitness).CreateDefault()
			T4 @out5;
			@default.CreateDefault(out @out5);

			// GenericType: default(TWitness).CreateDefault() @out = default(TWitness).CreateDefault()
			T5 @out6;
			@default.CreateDefault(out @out6);

			// GenericType: default(TWitness).CreateDefault() @out = default(TWitness).CreateDefault()
			T7 @out7;
			@default.CreateDefault(out @out7);

			// GenericType: default(TWitness).CreateDefault() @out = default(TWitness).CreateDefault()
			T8 @out8;
			// The witness's default for T8 must itself be a ValueTuple, since the eight-argument
			// constructor throws ArgumentException otherwise.
			@default.CreateDefault(out @out8);

			// Slots by type: @out3 (T1), @out2 (T2), @out4 (T3), @out5 (T4), @out6 (T5), @out
			// (T6), @out7 (T7), @out8 (T8); defaults 1 to 7 for T1 to T7 plus a one-element tuple
			// holding 8 for T8 give what C# shows as (1, 2, 3, 4, 5, 6, 7, 8).
			global::System.ValueTuple<T1, T2, T3, T4, T5, T6, T7, T8> @out9 = new global::System.ValueTuple<T1, T2, T3, T4, T5, T6, T7, T8>(@out3, @out2, @out4, @out5, @out6, @out, @out7, @out8);
			return @out9;
		}

		/// <summary>
		/// Type parameters are named in reverse: T8 types Item1 and is returned, T7 to T2 type
		/// Item2 to Item7, and T1 is the Rest struct; the rest comes out whole, not flattened, so
		/// for (1, ..., 8) Rest_Out is the one-element tuple holding 8.
		/// </summary>
		public static T8 Split<T8, T7, T6, T5, T4, T3, T2, T1>(global::System.ValueTuple<T8, T7, T6, T5, T4, T3, T2, T1> Input_In, out T7 Item_2_Out, out T6 Item_3_Out, out T5 Item_4_Out, out T4 Item_5_Out, out T3 Item_6_Out, out T2 Item_7_Out, out T1 Rest_Out)
			where T1: struct
		{
			// Split value @value = Input_In
			global::System.ValueTuple<T8, T7, T6, T5, T4, T3, T2, T1> @value = Input_In;

			T8 @item1_Get = @value.Item1;

			T7 @item2_Get = @value.Item2;

			T6 @item3_Get = @value.Item3;

			T5 @item4_Get = @value.Item4;

			T4 @item5_Get = @value.Item5;

			T3 @item6_Get = @value.Item6;

			T2 @item7_Get = @value.Item7;

			// Rest is a field read like the others; the where T1: struct clause mirrors the
			// constraint ValueTuple puts on that slot.
			T1 @item8_Get = @value.Rest;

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

			// Split value Rest_Out = @item8_Get
			Rest_Out = @item8_Get;

			return @item1_Get;
		}
#pragma warning restore CS1591 // Missing XML comment for publicly visible type or member
	}
}
