/*
 * Supplies ImmutableSortedSet<T>.Builder instances for a sorted set builder node. Create serves a
 * node instance with its NodeContext, and CreateDefault gives a default that needs no context.
 * Items are kept ordered and deduplicated by the default comparer, so adding 5, 2, 5 leaves 2, 5.
 */
using System;
using System.Collections.Immutable;
using System.CodeDom;
using VL.Core.CompilerServices;
using VL.Core;

namespace _VL_Collections_.Collections.Builder.SortedSetBuilder.Advanced
{
	[System.Serializable]
	[VL.Core.Element(TracingId = 83089u)]
	public static class _Operations_
	{
		[VL.Core.CompilerServices.CreateNewAttribute()]
		public static System.Collections.Immutable.ImmutableSortedSet<T>.Builder Create<T>(VL.Core.NodeContext Node_Context)
		{
			// Checks the remaining stack space before building and throws
			// InsufficientExecutionStackException instead of overflowing.
			System.Runtime.CompilerServices.RuntimeHelpers.EnsureSufficientExecutionStack();
			Node_Context = Node_Context.WithIsImmutable(false);
			#region PinAttributes
			#endregion
			// Init
			System.Collections.Immutable.ImmutableSortedSet<T>.Builder pinvarC_int44_Result40 = System.Collections.Immutable.ImmutableSortedSet.CreateBuilder<T>();
			return pinvarC_int44_Result40;
		}
		[VL.Core.CompilerServices.CreateDefaultAttribute()]
		public static System.Collections.Immutable.ImmutableSortedSet<T>.Builder CreateDefault<T>()
		{
			#region PinAttributes
			#endregion
			// Init
			System.Collections.Immutable.ImmutableSortedSet<T>.Builder pinvarC_int44_Result40 = System.Collections.Immutable.ImmutableSortedSet.CreateBuilder<T>();
			return pinvarC_int44_Result40;
		}
	}
}
