/*
 * Delegate for event handlers that are passed a single VLBody.
 */
namespace VL.Lang.Model
{
	public delegate void PatchEventHandler(VLBody node);
}
