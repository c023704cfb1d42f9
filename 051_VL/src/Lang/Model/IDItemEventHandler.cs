/*
 * Delegate for event handlers that are passed a single IIDItem.
 */
namespace VL.Lang.Model
{
    using VL.Core;

    public delegate void IDItemEventHandler(IIDItem modelItem);

}
