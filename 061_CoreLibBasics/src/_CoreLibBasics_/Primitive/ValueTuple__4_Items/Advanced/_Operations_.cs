/*
 * Builds and takes apart four-element value tuples. CreateDefault needs a witness struct
 * implementing the adaptive default interface for T1 through T4; it fetches each default from a
 * zeroed witness in tuple order and packs them. Split returns Item1 of a copied input and sends
 * Item2 to Item4 out through out parameters, in position order.
 */
using System;
using VL.Core;
using VL.Core.CompilerServices;

namespace _CoreLibBasics_.Primitive.ValueTuple__4_Items.Advanced
{
	[Serializable]
	[Element(TracingId = 32101u)]
	public static class _Operations_
	{
#pragma warning restore CS1591 // Missing XML comment for publicly visible type or member

#pragma warning disable CS1591 // Missing XML comment for publicly visible type or member
		[CreateDefault]
		public static global::System.ValueTuple<T1, T2, T3, T4> CreateDefault<TWitness, T1, T2, T3, T4>()
			where TWitness: struct, _CoreLibBasics_.Primitive.Advanced.Adaptive.IAdaptiveCreateDefault<T3>, _CoreLibBasics_.Primitive.Advanced.Adaptive.IAdaptiveCreateDefault<T4>, _CoreLibBasics_.Primitive.Advanced.Adaptive.IAdaptiveCreateDefault<T1>, _CoreLibBasics_.Primitive.Advanced.Adaptive.IAdaptiveCreateDefault<T2>
		{
			// GenericType: default(TWitness) @default = default(TWitness)
			TWitness @default = default(TWitness);

			// GenericType: default(TWitness).CreateDefault() @out = default(TWitness).CreateDefault()
			T1 @out;
			// The out variable's type picks the overload, so this call uses the witness's T1
			// implementation; all four calls share one @default local.
			@default.CreateDefault(out @out);

			// GenericType: default(TWitness).CreateDefault() @out = default(TWitness).CreateDefault()
			T2 @out2;
			@default.CreateDefault(out @out2);

			// GenericType: default(TWitness).CreateDefault() @out = default(TWitness).CreateDefault()
			T3 @out3;
			@default.CreateDefault(out @out3);

			// GenericType: default(TWitness).CreateDefault() @out = default(TWitness).CreateDefault()
			T4 @out4;
			@default.CreateDefault(out @out4);

			// @out through @out4 already hold T1 through T4, so they pass straight to the
			// constructor.
			global::System.ValueTuple<T1, T2, T3, T4> @out5 = new global::System.ValueTuple<T1, T2, T3, T4>(@out, @out2, @out3, @out4);
			return @out5;
		}

		/// <summary>
		/// Type parameters are named in reverse: T4 types Item1 and is returned, and T3, T2 and T1
		/// type Item2, Item3 and Item4; (1, 2, 3, 4) returns 1 and outputs 2, 3 and 4.
		/// </summary>
		public static T4 Split<T4, T3, T2, T1>(global::System.ValueTuple<T4, T3, T2, T1> Input_In, out T3 Item_2_Out, out T2 Item_3_Out, out T1 Item_4_Out)
		{
			// Split value @value = Input_In
			global::System.ValueTuple<T4, T3, T2, T1> @value = Input_In;

			T4 @item1_Get = @value.Item1;

			T3 @item2_Get = @value.Item2;

			T2 @item3_Get = @value.Item3;

			T1 @item4_Get = @value.Item4;

			// Split value Item_2_Out = @item2_Get
			Item_2_Out = @item2_Get;

			// Split value Item_3_Out = @item3_Get
			Item_3_Out = @item3_Get;

			// Split value Item_4_Out = @item4_Get
			Item_4_Out = @item4_Get;

			return @item1_Get;
		}
#pragma warning restore CS1591 // Missing XML comment for publicly visible type or member
	}
}
