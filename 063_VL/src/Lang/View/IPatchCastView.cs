/*
 * Contract for a patch view that exposes its model Element.
 */
using VL.Model;

namespace VL.Lang.View
{
    public interface IPatchCastView
	{
		Element Model { get; }
	}
}
