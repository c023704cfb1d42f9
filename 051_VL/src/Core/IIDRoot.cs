/*
 * Declares a root that looks up an identified item by an id string.
 */
namespace VL.Core
{
	public interface IIDRoot
	{
		IIDItem GetIDItem(string id);
	}
}
