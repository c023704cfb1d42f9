/*
 * Extends patch handles with a move tried only when the node's IsAnyProcessApp is true; otherwise
 * returns null.
 */
using VL.Core;
using VL.Model;

namespace VL.Lang.Platforms.CIL.Runtime
{
    public static class PatchHandleHelpers
    {
        public static PatchHandle TryMoveIntoProcessNode(this PatchHandle handle, Node node)
        { 
            if (node.IsAnyProcessApp)
            {
                // Passes the node's identity, cast to uint, as the id.
                return handle.TryMoveIntoProcessNodeWithId((uint)node.Identity);
            }
            return null;
        }
    }
}
