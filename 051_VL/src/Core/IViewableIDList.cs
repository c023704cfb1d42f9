/*
 * Declares an index-addressable list of identified items that can also be checked by name.
 */
namespace VL.Core
{
	public interface IViewableIDList : IViewableList, IIDContainer
	{
        new IIDItem this[int index] { get; }

        bool Contains(string name);
	}
}
