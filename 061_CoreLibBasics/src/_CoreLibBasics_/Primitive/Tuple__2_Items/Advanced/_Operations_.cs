using System;
using VL.Core;
using VL.Core.CompilerServices;

namespace _CoreLibBasics_.Primitive.Tuple__2_Items.Advanced
{
    using _CoreLibBasics_.Primitive.Advanced.Adaptive;
	#region PrimitiveDoc
	/* <Library description="Utility methods for advanced operations on tuples (2 items)." Remarks="You won't usually need this. This carries out more complex operations." Tags="Generic" /> */
	#endregion PrimitiveDoc
	[Serializable]
	[Element(TracingId = 23860)]
	public static class _Operations_
	{
		#region PrimitiveDoc
		/// <summary>
		/// Creates a tuple with default values. (2 items)
		/// </summary>
		/// <remarks>
		/// Returns a new tuple containing the default value of each item's type.
		/// </remarks>
		#endregion PrimitiveDoc
		[CreateDefault]
		public static Tuple<T1, T2> CreateDefault<TWitness, T1, T2>()
            where TWitness : struct, IAdaptiveCreateDefault<T1>, IAdaptiveCreateDefault<T2>
        {
			// The witness supplies defaults per type; a struct witness costs no allocation to
			// create.
			var create = new TWitness();
			create.CreateDefault(out T1 item1);
			create.CreateDefault(out T2 item2);
			// The constructor argument order decides the slots: item1 then item2.
			var tuple = new Tuple<T1, T2>(item1, item2);
			return tuple;
        }
	}
}
