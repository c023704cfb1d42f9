/*
 * Creates a five-element value tuple from defaults that a zeroed witness struct supplies for each
 * element type. The method checks stack depth and switches the node context to mutable, then
 * fetches the five defaults in tuple order and packs them.
 */
using System;
using VL.Core;
using VL.Core.CompilerServices;

namespace _CoreLibBasics_.Primitive.ValueTuple__5_Items
{
	[Serializable]
	[Element(TracingId = 32101u)]
	public static class _Operations_
	{
#pragma warning restore CS1591 // Missing XML comment for publicly visible type or member

#pragma warning disable CS1591 // Missing XML comment for publicly visible type or member
		[CreateNew]
		public static global::System.ValueTuple<T5, T4, T3, T2, T1> __Create__<TWitness, T5, T4, T3, T2, T1>(NodeContext Node_Context_In)
			where TWitness: struct, _CoreLibBasics_.Primitive.Advanced.Adaptive.IAdaptiveCreateDefault<T4>, _CoreLibBasics_.Primitive.Advanced.Adaptive.IAdaptiveCreateDefault<T3>, _CoreLibBasics_.Primitive.Advanced.Adaptive.IAdaptiveCreateDefault<T1>, _CoreLibBasics_.Primitive.Advanced.Adaptive.IAdaptiveCreateDefault<T5>, _CoreLibBasics_.Primitive.Advanced.Adaptive.IAdaptiveCreateDefault<T2>
		{
			// Throws InsufficientExecutionStackException when stack space runs low, before any
			// default is fetched.
			global::System.Runtime.CompilerServices.RuntimeHelpers.EnsureSufficientExecutionStack();
			Node_Context_In = Node_Context_In.WithIsImmutable(false);
			// GenericType: default(TWitness) @default = default(TWitness)
			TWitness @default = default(TWitness);

			// GenericType: default(TWitness).CreateDefault() @out = default(TWitness).CreateDefault()
			T5 @out;
			// Type parameters run in reverse, so this first default, typed T5, becomes Item1;
			// @out2 to @out5 hold T4, T3, T2 and T1 for Item2 to Item5.
			@default.CreateDefault(out @out);

			// GenericType: default(TWitness).CreateDefault() @out = default(TWitness).CreateDefault()
			T4 @out2;
			@default.CreateDefault(out @out2);

			// GenericType: default(TWitness).CreateDefault() @out = default(TWitness).CreateDefault()
			T3 @out3;
			@default.CreateDefault(out @out3);

			// GenericType: default(TWitness).CreateDefault() @out = default(TWitness).CreateDefault()
			T2 @out4;
			@default.CreateDefault(out @out4);

			// GenericType: default(TWitness).CreateDefault() @out = default(TWitness).CreateDefault()
			T1 @out5;
			@default.CreateDefault(out @out5);

			// Each argument's type must match its slot, so reordering the calls above cannot swap
			// values unnoticed; a mismatch fails to compile.
			global::System.ValueTuple<T5, T4, T3, T2, T1> @out6 = new global::System.ValueTuple<T5, T4, T3, T2, T1>(@out, @out2, @out3, @out4, @out5);
			return @out6;
		}
#pragma warning restore CS1591 // Missing XML comment for publicly visible type or member
	}
}
