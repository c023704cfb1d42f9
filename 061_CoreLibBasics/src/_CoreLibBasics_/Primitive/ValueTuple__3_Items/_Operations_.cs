/*
 * Creates a three-element value tuple from defaults that a zeroed witness struct supplies for each
 * element type. It first checks stack depth and switches the node context to mutable, then fetches
 * the defaults in tuple order and packs them.
 */
using System;
using VL.Core;
using VL.Core.CompilerServices;

namespace _CoreLibBasics_.Primitive.ValueTuple__3_Items
{
	[Serializable]
	[Element(TracingId = 32101u)]
	public static class _Operations_
	{
#pragma warning restore CS1591 // Missing XML comment for publicly visible type or member

#pragma warning disable CS1591 // Missing XML comment for publicly visible type or member
		[CreateNew]
		public static global::System.ValueTuple<T3, T2, T1> __Create__<TWitness, T3, T2, T1>(NodeContext Node_Context_In)
			where TWitness: struct, _CoreLibBasics_.Primitive.Advanced.Adaptive.IAdaptiveCreateDefault<T1>, _CoreLibBasics_.Primitive.Advanced.Adaptive.IAdaptiveCreateDefault<T3>, _CoreLibBasics_.Primitive.Advanced.Adaptive.IAdaptiveCreateDefault<T2>
		{
			// Throws InsufficientExecutionStackException when stack space runs low, before any
			// witness call.
			global::System.Runtime.CompilerServices.RuntimeHelpers.EnsureSufficientExecutionStack();
			Node_Context_In = Node_Context_In.WithIsImmutable(false);
			// GenericType: default(TWitness) @default = default(TWitness)
			TWitness @default = default(TWitness);

			// GenericType: default(TWitness).CreateDefault() @out = default(TWitness).CreateDefault()
			T3 @out;
			// Type parameters run in reverse, so this first default, typed T3, becomes Item1,
			// while @out2 (T2) and @out3 (T1) fill Item2 and Item3.
			@default.CreateDefault(out @out);

			// GenericType: default(TWitness).CreateDefault() @out = default(TWitness).CreateDefault()
			T2 @out2;
			@default.CreateDefault(out @out2);

			// GenericType: default(TWitness).CreateDefault() @out = default(TWitness).CreateDefault()
			T1 @out3;
			@default.CreateDefault(out @out3);

			global::System.ValueTuple<T3, T2, T1> @out4 = new global::System.ValueTuple<T3, T2, T1>(@out, @out2, @out3);
			return @out4;
		}
#pragma warning restore CS1591 // Missing XML comment for publicly visible type or member
	}
}
