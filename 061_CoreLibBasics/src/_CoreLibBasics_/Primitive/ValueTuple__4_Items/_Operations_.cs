/*
 * Creates a four-element value tuple from defaults that a zeroed witness struct supplies per
 * element type. After a stack-depth check and switching the node context to mutable, it fetches
 * one default per element and packs them.
 */
using System;
using VL.Core;
using VL.Core.CompilerServices;

namespace _CoreLibBasics_.Primitive.ValueTuple__4_Items
{
	[Serializable]
	[Element(TracingId = 32101u)]
	public static class _Operations_
	{
#pragma warning restore CS1591 // Missing XML comment for publicly visible type or member

#pragma warning disable CS1591 // Missing XML comment for publicly visible type or member
		[CreateNew]
		public static global::System.ValueTuple<T4, T3, T2, T1> __Create__<TWitness, T4, T3, T2, T1>(NodeContext Node_Context_In)
			where TWitness: struct, _CoreLibBasics_.Primitive.Advanced.Adaptive.IAdaptiveCreateDefault<T2>, _CoreLibBasics_.Primitive.Advanced.Adaptive.IAdaptiveCreateDefault<T3>, _CoreLibBasics_.Primitive.Advanced.Adaptive.IAdaptiveCreateDefault<T4>, _CoreLibBasics_.Primitive.Advanced.Adaptive.IAdaptiveCreateDefault<T1>
		{
			// Throws InsufficientExecutionStackException when stack space runs low.
			global::System.Runtime.CompilerServices.RuntimeHelpers.EnsureSufficientExecutionStack();
			Node_Context_In = Node_Context_In.WithIsImmutable(false);
			// GenericType: default(TWitness) @default = default(TWitness)
			TWitness @default = default(TWitness);

			// GenericType: default(TWitness).CreateDefault() @out = default(TWitness).CreateDefault()
			T4 @out;
			// Type parameters run in reverse, so this first default, typed T4, fills Item1, and
			// @out2 to @out4 (T3, T2, T1) fill Item2 to Item4.
			@default.CreateDefault(out @out);

			// GenericType: default(TWitness).CreateDefault() @out = default(TWitness).CreateDefault()
			T3 @out2;
			@default.CreateDefault(out @out2);

			// GenericType: default(TWitness).CreateDefault() @out = default(TWitness).CreateDefault()
			T2 @out3;
			@default.CreateDefault(out @out3);

			// GenericType: default(TWitness).CreateDefault() @out = default(TWitness).CreateDefault()
			T1 @out4;
			@default.CreateDefault(out @out4);

			// Each argument's type must match its tuple slot, so a mismatch between call order and
			// slots fails to compile rather than silently swapping values.
			global::System.ValueTuple<T4, T3, T2, T1> @out5 = new global::System.ValueTuple<T4, T3, T2, T1>(@out, @out2, @out3, @out4);
			return @out5;
		}
#pragma warning restore CS1591 // Missing XML comment for publicly visible type or member
	}
}
