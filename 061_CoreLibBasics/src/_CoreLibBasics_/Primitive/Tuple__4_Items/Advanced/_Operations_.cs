using System;
using VL.Core;
using VL.Core.CompilerServices;

namespace _CoreLibBasics_.Primitive.Tuple__4_Items.Advanced
{
    using _CoreLibBasics_.Primitive.Advanced.Adaptive;
	#region PrimitiveDoc
	/* <Library description="Utility methods for advanced operations on tuples (4 items)." Remarks="You won't usually need this. This carries out more complex operations." Tags="Generic" /> */
	#endregion PrimitiveDoc
	[Serializable]
	[Element(TracingId = 23860)]
	public static class _Operations_
	{
		#region PrimitiveDoc
		/// <summary>
		/// Creates a tuple with default values. (4 items)
		/// </summary>
		/// <remarks>
		/// Returns a new tuple containing the default value of each item's type.
		/// </remarks>
		#endregion PrimitiveDoc
		[CreateDefault]
		public static Tuple<T1, T2, T3, T4> CreateDefault<TWitness, T1, T2, T3, T4>()
            where TWitness : struct, IAdaptiveCreateDefault<T1>, IAdaptiveCreateDefault<T2>, IAdaptiveCreateDefault<T3>, IAdaptiveCreateDefault<T4>
        {
			// A struct witness needs no setup; the out calls may run in any order because each
			// fills its own local.
			var create = new TWitness();
			create.CreateDefault(out T2 item2);
			create.CreateDefault(out T1 item1);
			create.CreateDefault(out T3 item3);
			create.CreateDefault(out T4 item4);
			// The constructor order, not the call order above, fixes which value lands in which
			// slot.
			var tuple = new Tuple<T1, T2, T3, T4>(item1, item2, item3, item4);
			return tuple;
        }
	}
}
