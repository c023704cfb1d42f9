/*
 * Declares editable lists of identified items whose indexer both reads and writes IIDItem, or T in
 * the generic form.
 */
using VL.Core.Collections;
using VL.Core;

namespace VL.Core
{
	public interface IEditableIDList : IEditableList, IViewableIDList
	{
        new IIDItem this[int index] { get; set; }
	}

	public interface IEditableIDList<T> : IEditableList<T>, IViewableIDList<T>, IEditableIDList where T : IIDItem
	{
		new T this[int index] { get; set; }
	}
}
