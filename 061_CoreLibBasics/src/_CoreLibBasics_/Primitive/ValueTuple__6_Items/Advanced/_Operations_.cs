/*
 * Builds and takes apart six-element value tuples. CreateDefault requires a witness struct
 * implementing the adaptive default interface for T1 through T6. It fetches one default per
 * element from a zeroed witness in the order T5, T3, T1, T6, T4, T2, then reorders them into tuple
 * position. Split returns Item1 of the copied input and hands Item2 to Item6 out through out
 * parameters, keeping no state between calls.
 */
using System;
using VL.Core;
using VL.Core.CompilerServices;

namespace _CoreLibBasics_.Primitive.ValueTuple__6_Items.Advanced
{
	[Serializable]
	[Element(TracingId = 32101u)]
	public static class _Operations_
	{
#pragma warning restore CS1591 // Missing XML comment for publicly visible type or member

#pragma warning disable CS1591 // Missing XML comment for publicly visible type or member
		[CreateDefault]
		public static global::System.ValueTuple<T1, T2, T3, T4, T5, T6> CreateDefault<TWitness, T1, T2, T3, T4, T5, T6>()
			where TWitness: struct, _CoreLibBasics_.Primitive.Advanced.Adaptive.IAdaptiveCreateDefault<T6>, _CoreLibBasics_.Primitive.Advanced.Adaptive.IAdaptiveCreateDefault<T4>, _CoreLibBasics_.Primitive.Advanced.Adaptive.IAdaptiveCreateDefault<T3>, _CoreLibBasics_.Primitive.Advanced.Adaptive.IAdaptiveCreateDefault<T1>, _CoreLibBasics_.Primitive.Advanced.Adaptive.IAdaptiveCreateDefault<T5>, _CoreLibBasics_.Primitive.Advanced.Adaptive.IAdaptiveCreateDefault<T2>
		{
			// GenericType: default(TWitness) @default = default(TWitness)
			TWitness @default = default(TWitness);

			// GenericType: default(TWitness).CreateDefault() @out = default(TWitness).CreateDefault()
			T5 @out;
			// The out variable's type picks the overload, so this call uses the witness's T5
			// implementation; the scattered order matters only if a witness call changes the
			// shared @default local.
			@default.CreateDefault(out @out);

			// GenericType: default(TWitness).CreateDefault() @out = default(TWitness).CreateDefault()
			T3 @out2;
			@default.CreateDefault(out @out2);

			// GenericType: default(TWitness).CreateDefault() @out = default(TWitness).CreateDefault()
			T1 @out3;
			@default.CreateDefault(out @out3);

			// GenericType: default(TWitness).CreateDefault() @out = default(TWitness).CreateDefault()
			T6 @out4;
			@default.CreateDefault(out @out4);

			// GenericType: default(TWitness).CreateDefault() @out = default(TWitness).CreateDefault()
			T4 @out5;
			@default.CreateDefault(out @out5);

			// GenericType: default(TWitness).CreateDefault() @out = default(TWitness).CreateDefault()
			T2 @out6;
			@default.CreateDefault(out @out6);

			// Maps locals to slots by type: @out3 (T1), @out6 (T2), @out2 (T3), @out5 (T4), @out
			// (T5), @out4 (T6); if the witness gives 1 to 6 for T1 to T6, @out holds 5 and the
			// result is (1, 2, 3, 4, 5, 6).
			global::System.ValueTuple<T1, T2, T3, T4, T5, T6> @out7 = new global::System.ValueTuple<T1, T2, T3, T4, T5, T6>(@out3, @out6, @out2, @out5, @out, @out4);
			return @out7;
		}

		/// <summary>
		/// Type parameters are named in reverse: T6 types Item1 and is returned, and T5 down to T1
		/// type Item2 to Item6; (1, 2, 3, 4, 5, 6) returns 1 and outputs 2 through 6 in order.
		/// </summary>
		public static T6 Split<T6, T5, T4, T3, T2, T1>(global::System.ValueTuple<T6, T5, T4, T3, T2, T1> Input_In, out T5 Item_2_Out, out T4 Item_3_Out, out T3 Item_4_Out, out T2 Item_5_Out, out T1 Item_6_Out)
		{
			// Split value @value = Input_In
			global::System.ValueTuple<T6, T5, T4, T3, T2, T1> @value = Input_In;

			T6 @item1_Get = @value.Item1;

			T5 @item2_Get = @value.Item2;

			T4 @item3_Get = @value.Item3;

			T3 @item4_Get = @value.Item4;

			T2 @item5_Get = @value.Item5;

			T1 @item6_Get = @value.Item6;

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

			return @item1_Get;
		}
#pragma warning restore CS1591 // Missing XML comment for publicly visible type or member
	}
}
