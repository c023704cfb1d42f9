/*
 * Creates a seven-element value tuple from defaults that a zeroed witness struct supplies for each
 * element type. After a stack-depth check and switching the node context to mutable, it fetches
 * the defaults in the order T5, T2, T7, T6, T4, T3, T1. It places each in its tuple slot by type,
 * so the order of calls does not affect which value lands where.
 */
using System;
using VL.Core;
using VL.Core.CompilerServices;

namespace _CoreLibBasics_.Primitive.ValueTuple__7_Items
{
	[Serializable]
	[Element(TracingId = 32101u)]
	public static class _Operations_
	{
#pragma warning restore CS1591 // Missing XML comment for publicly visible type or member

#pragma warning disable CS1591 // Missing XML comment for publicly visible type or member
		[CreateNew]
		public static global::System.ValueTuple<T7, T6, T5, T4, T3, T2, T1> __Create__<TWitness, T7, T6, T5, T4, T3, T2, T1>(NodeContext Node_Context_In)
			where TWitness: struct, _CoreLibBasics_.Primitive.Advanced.Adaptive.IAdaptiveCreateDefault<T1>, _CoreLibBasics_.Primitive.Advanced.Adaptive.IAdaptiveCreateDefault<T2>, _CoreLibBasics_.Primitive.Advanced.Adaptive.IAdaptiveCreateDefault<T6>, _CoreLibBasics_.Primitive.Advanced.Adaptive.IAdaptiveCreateDefault<T5>, _CoreLibBasics_.Primitive.Advanced.Adaptive.IAdaptiveCreateDefault<T4>, _CoreLibBasics_.Primitive.Advanced.Adaptive.IAdaptiveCreateDefault<T3>, _CoreLibBasics_.Primitive.Advanced.Adaptive.IAdaptiveCreateDefault<T7>
		{
			// Throws InsufficientExecutionStackException when stack space runs low.
			global::System.Runtime.CompilerServices.RuntimeHelpers.EnsureSufficientExecutionStack();
			Node_Context_In = Node_Context_In.WithIsImmutable(false);
			// GenericType: default(TWitness) @default = default(TWitness)
			TWitness @default = default(TWitness);

			// GenericType: default(TWitness).CreateDefault() @out = default(TWitness).CreateDefault()
			T5 @out;
			// The out variable's type picks the overload, so this uses the witness's T5
			// implementation; all seven calls go through one @default local.
			@default.CreateDefault(out @out);

			// GenericType: default(TWitness).CreateDefault() @out = default(TWitness).CreateDefault()
			T2 @out2;
			@default.CreateDefault(out @out2);

			// GenericType: default(TWitness).CreateDefault() @out = default(TWitness).CreateDefault()
			T7 @out3;
			@default.CreateDefault(out @out3);

			// GenericType: default(TWitness).CreateDefault() @out = default(TWitness).CreateDefault()
			T6 @out4;
			@default.CreateDefault(out @out4);

			// GenericType: default(TWitness).CreateDefault() @out = default(TWitness).CreateDefault()
			T4 @out5;
			@default.CreateDefault(out @out5);

			// GenericType: default(TWitness).CreateDefault() @out = default(TWitness).CreateDefault()
			T3 @out6;
			@default.CreateDefault(out @out6);

			// GenericType: default(TWitness).CreateDefault() @out = default(TWitness).CreateDefault()
			T1 @out7;
			@default.CreateDefault(out @out7);

			// Type parameters run in reverse, so the slots are T7 to T1: @out3 (T7), @out4 (T6),
			// @out (T5), @out5 (T4), @out6 (T3), @out2 (T2), @out7 (T1); defaults 7 down to 1 for
			// T7 to T1 give (7, 6, 5, 4, 3, 2, 1).
			global::System.ValueTuple<T7, T6, T5, T4, T3, T2, T1> @out8 = new global::System.ValueTuple<T7, T6, T5, T4, T3, T2, T1>(@out3, @out4, @out, @out5, @out6, @out2, @out7);
			return @out8;
		}
#pragma warning restore CS1591 // Missing XML comment for publicly visible type or member
	}
}
