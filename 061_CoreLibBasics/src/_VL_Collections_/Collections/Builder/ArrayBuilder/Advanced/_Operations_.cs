/*
 * Supplies the two ways an array builder node gets a fresh, mutable ImmutableArray<T>.Builder.
 * CreateDefault gives a default value and needs no node context. Create serves a new node instance
 * and receives its NodeContext. Each call returns its own builder, so items added to one never
 * appear in another.
 */
using System;
using System.Collections.Immutable;
using System.CodeDom;
using VL.Core.CompilerServices;
using VL.Core;

namespace _VL_Collections_.Collections.Builder.ArrayBuilder.Advanced
{
	[System.Serializable]
	[VL.Core.Element(TracingId = 83089u)]
	public static class _Operations_
	{
		[VL.Core.CompilerServices.CreateDefaultAttribute()]
		public static System.Collections.Immutable.ImmutableArray<T>.Builder CreateDefault<T>()
		{
			#region PinAttributes
			// The capacity is left at zero, so the default builder starts with no preallocated
			// slots and grows on its first Add.
			int pinvarCapacity = default(int);
			#endregion
			// Init
			System.Collections.Immutable.ImmutableArray<T>.Builder pinvarC_int44_Result40 = System.Collections.Immutable.ImmutableArray.CreateBuilder<T>(
				pinvarCapacity);
			return pinvarC_int44_Result40;
		}
		[VL.Core.CompilerServices.CreateNewAttribute()]
		public static System.Collections.Immutable.ImmutableArray<T>.Builder Create<T>(VL.Core.NodeContext Node_Context)
		{
			System.Runtime.CompilerServices.RuntimeHelpers.EnsureSufficientExecutionStack();
			Node_Context = Node_Context.WithIsImmutable(false);
			#region PinAttributes
			#endregion
			// Init
			System.Collections.Immutable.ImmutableArray<T>.Builder pinvarC_int44_Result40 = System.Collections.Immutable.ImmutableArray.CreateBuilder<T>();
			return pinvarC_int44_Result40;
		}
	}
}
