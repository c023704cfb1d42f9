/*
 * Delegate for event handlers that are passed a single VLPatchCast.
 */
namespace VL.Lang.Model
{
	public delegate void NodeEventHandler(VLPatchCast node);
}
