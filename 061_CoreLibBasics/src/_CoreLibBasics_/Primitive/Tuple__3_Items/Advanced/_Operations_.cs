using System;
using VL.Core;
using VL.Core.CompilerServices;

namespace _CoreLibBasics_.Primitive.Tuple__3_Items.Advanced
{
    using _CoreLibBasics_.Primitive.Advanced.Adaptive;
	#region PrimitiveDoc
	/* <Library description="Utility methods for advanced operations on tuples (3 items)." Remarks="You won't usually need this. This carries out more complex operations." Tags="Generic" /> */
	#endregion PrimitiveDoc
	[Serializable]
	[Element(TracingId = 23860)]
	public static class _Operations_
	{
		#region PrimitiveDoc
		/// <summary>
		/// Creates a tuple with default values. (3 items)
		/// </summary>
		/// <remarks>
		/// Returns a new tuple containing the default value of each item's type.
		/// </remarks>
		#endregion PrimitiveDoc
		[CreateDefault]
		public static Tuple<T1, T2, T3> CreateDefault<TWitness, T1, T2, T3>()
            where TWitness : struct, IAdaptiveCreateDefault<T1>, IAdaptiveCreateDefault<T2>, IAdaptiveCreateDefault<T3>
        {
			// The struct constraint lets the witness be built without allocation; each call
			// resolves through the interface matching its item type.
			var create = new TWitness();
			create.CreateDefault(out T1 item1);
			create.CreateDefault(out T2 item2);
			create.CreateDefault(out T3 item3);
			// Every call builds a new tuple instance, so callers never share one.
			var tuple = new Tuple<T1, T2, T3>(item1, item2, item3);
			return tuple;
        }
	}
}
