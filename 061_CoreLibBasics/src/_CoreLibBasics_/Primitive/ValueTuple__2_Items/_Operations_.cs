/*
 * Creates a two-element value tuple from defaults that a witness struct supplies for each element
 * type, after checking stack depth and switching the node context to mutable. The witness is
 * default(TWitness), so its implementations must work on a zeroed instance.
 */
using System;
using VL.Core;
using VL.Core.CompilerServices;

namespace _CoreLibBasics_.Primitive.ValueTuple__2_Items
{
	[Serializable]
	[Element(TracingId = 32101u)]
	public static class _Operations_
	{
#pragma warning restore CS1591 // Missing XML comment for publicly visible type or member

#pragma warning disable CS1591 // Missing XML comment for publicly visible type or member
		[CreateNew]
		public static global::System.ValueTuple<T2, T1> __Create__<TWitness, T2, T1>(NodeContext Node_Context_In)
			where TWitness: struct, _CoreLibBasics_.Primitive.Advanced.Adaptive.IAdaptiveCreateDefault<T1>, _CoreLibBasics_.Primitive.Advanced.Adaptive.IAdaptiveCreateDefault<T2>
		{
			// Throws InsufficientExecutionStackException when stack space runs low, so runaway
			// recursive creation stops here.
			global::System.Runtime.CompilerServices.RuntimeHelpers.EnsureSufficientExecutionStack();
			Node_Context_In = Node_Context_In.WithIsImmutable(false);
			// GenericType: default(TWitness) @default = default(TWitness)
			TWitness @default = default(TWitness);

			// GenericType: default(TWitness).CreateDefault() @out = default(TWitness).CreateDefault()
			T2 @out;
			@default.CreateDefault(out @out);

			// GenericType: default(TWitness).CreateDefault() @out = default(TWitness).CreateDefault()
			T1 @out2;
			@default.CreateDefault(out @out2);

			// Type parameters run in reverse: T2 types Item1 and is filled from @out, and T1 types
			// Item2 and is filled from @out2.
			global::System.ValueTuple<T2, T1> @out3 = new global::System.ValueTuple<T2, T1>(@out, @out2);
			return @out3;
		}
#pragma warning restore CS1591 // Missing XML comment for publicly visible type or member
	}
}
