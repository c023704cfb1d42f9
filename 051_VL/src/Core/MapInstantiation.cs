/*
 * Enumerates three instantiation scopes: per class, per instance with its children, or per
 * instance.
 */
namespace VL.Core
{
	public enum MapInstantiation
	{
		PerClass,
		PerInstanceAndItsChilds,
		PerInstance
	}
}
