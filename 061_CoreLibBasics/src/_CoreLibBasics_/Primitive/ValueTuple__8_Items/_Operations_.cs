/*
 * Creates an eight-slot value tuple, with T1 as the rest slot, from defaults that a zeroed witness
 * struct supplies per slot type. After a stack-depth check and switching the node context to
 * mutable, it fetches the defaults in the order T8, T7, T5, T4, T2, T3, T6, T1 and places each in
 * its slot by type.
 */
using System;
using VL.Core;
using VL.Core.CompilerServices;

namespace _CoreLibBasics_.Primitive.ValueTuple__8_Items
{
	[Serializable]
	[Element(TracingId = 32101u)]
	public static class _Operations_
	{
#pragma warning restore CS1591 // Missing XML comment for publicly visible type or member

#pragma warning disable CS1591 // Missing XML comment for publicly visible type or member
		[CreateNew]
		public static global::System.ValueTuple<T8, T7, T6, T5, T4, T3, T2, T1> __Create__<TWitness, T8, T7, T6, T5, T4, T3, T2, T1>(NodeContext Node_Context_In)
			where TWitness: struct, _CoreLibBasics_.Primitive.Advanced.Adaptive.IAdaptiveCreateDefault<T7>, _CoreLibBasics_.Primitive.Advanced.Adaptive.IAdaptiveCreateDefault<T5>, _CoreLibBasics_.Primitive.Advanced.Adaptive.IAdaptiveCreateDefault<T3>, _CoreLibBasics_.Primitive.Advanced.Adaptive.IAdaptiveCreateDefault<T4>, _CoreLibBasics_.Primitive.Advanced.Adaptive.IAdaptiveCreateDefault<T2>, _CoreLibBasics_.Primitive.Advanced.Adaptive.IAdaptiveCreateDefault<T6>, _CoreLibBasics_.Primitive.Advanced.Adaptive.IAdaptiveCreateDefault<T1>, _CoreLibBasics_.Primitive.Advanced.Adaptive.IAdaptiveCreateDefault<T8>
			where T1: struct
		{
			// Throws InsufficientExecutionStackException when stack space runs low.
			global::System.Runtime.CompilerServices.RuntimeHelpers.EnsureSufficientExecutionStack();
			Node_Context_In = Node_Context_In.WithIsImmutable(false);
			// GenericType: default(TWitness) @default = default(TWitness)
			TWitness @default = default(TWitness);

			// GenericType: default(TWitness).CreateDefault() @out = default(TWitness).CreateDefault()
			T8 @out;
			// Type parameters run in reverse, so this value, typed T8, becomes Item1; the overload
			// is picked by the out variable's type.
			@default.CreateDefault(out @out);

			// GenericType: default(TWitness).CreateDefault() @out = default(TWitness).CreateDefault()
			T7 @out2;
			@default.CreateDefault(out @out2);

			// GenericType: default(TWitness).CreateDefault() @out = default(TWitness).CreateDefault()
			T5 @out3;
			@default.CreateDefault(out @out3);

			// GenericType: default(TWitness).CreateDefault() @out = default(TWitness).CreateDefault()
			T4 @out4;
			@default.CreateDefault(out @out4);

			// GenericType: default(TWitness).CreateDefault() @out = default(TWitness).CreateDefault()
			T2 @out5;
			@default.CreateDefault(out @out5);

			// GenericType: default(TWitness).CreateDefault() @out = default(TWitness).CreateDefault()
			T3 @out6;
			@default.CreateDefault(out @out6);

			// GenericType: default(TWitness).CreateDefault() @out = default(TWitness).CreateDefault()
			T6 @out7;
			@default.CreateDefault(out @out7);

			// GenericType: default(TWitness).CreateDefault() @out = default(TWitness).CreateDefault()
			T1 @out8;
			// This value fills Rest, so the witness must give a ValueTuple for T1, or the
			// constructor throws ArgumentException.
			@default.CreateDefault(out @out8);

			// Slots run T8 to T1: @out (T8), @out2 (T7), @out7 (T6), @out3 (T5), @out4 (T4), @out6
			// (T3), @out5 (T2), @out8 (T1 as Rest); defaults 8 down to 2 plus a one-element tuple
			// holding 1 give (8, 7, 6, 5, 4, 3, 2, 1).
			global::System.ValueTuple<T8, T7, T6, T5, T4, T3, T2, T1> @out9 = new global::System.ValueTuple<T8, T7, T6, T5, T4, T3, T2, T1>(@out, @out2, @out7, @out3, @out4, @out6, @out5, @out8);
			return @out9;
		}
#pragma warning restore CS1591 // Missing XML comment for publicly visible type or member
	}
}
