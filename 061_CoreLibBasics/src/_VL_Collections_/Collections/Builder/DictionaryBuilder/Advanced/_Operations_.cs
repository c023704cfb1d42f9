/*
 * Creates mutable ImmutableDictionary<T1, T2>.Builder instances for a dictionary builder node.
 * CreateDefault yields the default value without a node context. Create serves a new node instance
 * and first checks the execution stack. Both use the default key comparer, so keys are matched by
 * Equals and GetHashCode, and each call returns its own independent builder.
 */
using System;
using System.Collections.Immutable;
using System.CodeDom;
using VL.Core.CompilerServices;
using VL.Core;

namespace _VL_Collections_.Collections.Builder.DictionaryBuilder.Advanced
{
	[System.Serializable]
	[VL.Core.Element(TracingId = 83089u)]
	public static class _Operations_
	{
		[VL.Core.CompilerServices.CreateDefaultAttribute()]
		public static System.Collections.Immutable.ImmutableDictionary<T1, T2>.Builder CreateDefault<T1, T2>()
		{
			#region PinAttributes
			#endregion
			// Init
			System.Collections.Immutable.ImmutableDictionary<T1, T2>.Builder pinvarC_int44_Result40 = System.Collections.Immutable.ImmutableDictionary.CreateBuilder<
				T1, T2>();
			return pinvarC_int44_Result40;
		}
		[VL.Core.CompilerServices.CreateNewAttribute()]
		public static System.Collections.Immutable.ImmutableDictionary<T1, T2>.Builder Create<T1, T2>(VL.Core.NodeContext Node_Context)
		{
			// Throws InsufficientExecutionStackException instead of overflowing the stack when
			// creation is reached deep in recursion.
			System.Runtime.CompilerServices.RuntimeHelpers.EnsureSufficientExecutionStack();
			Node_Context = Node_Context.WithIsImmutable(false);
			#region PinAttributes
			#endregion
			// Init
			System.Collections.Immutable.ImmutableDictionary<T1, T2>.Builder pinvarC_int44_Result40 = System.Collections.Immutable.ImmutableDictionary.CreateBuilder<T1, T2>();
			return pinvarC_int44_Result40;
		}
	}
}
