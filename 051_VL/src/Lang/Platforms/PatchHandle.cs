/*
 * Pairs a node path with a canvas in one object and adds an extension that steps a patch handle
 * into a node, but only when that node is a process application.
 */
using System.Collections.Immutable;
using System.Runtime.CompilerServices;
using VL.Core;
using VL.Lib.Collections;
using VL.Model;

namespace VL.Lang.Platforms
{
    public class NodePathAndCanvasHandle
    {
        /// <summary>
        /// Both fields are readonly, so a pair cannot be changed once it is built.
        /// </summary>
        public readonly NodePath NodePath;
        public readonly Canvas Canvas;

        public NodePathAndCanvasHandle(NodePath nodePath, Canvas canvas)
        {
            this.NodePath = nodePath;
            this.Canvas = canvas;
        }
    }

    public static class PatchHandleHelpers
    {
        /// <summary>
        /// Returns null for any node that is not a process application; otherwise moves into the
        /// node by its unique id.
        /// </summary>
        public static PatchHandle TryMoveIntoProcessNode(this PatchHandle handle, Node node)
        {
            if (node.IsAnyProcessApp)
                return handle.TryMoveIntoProcessNodeWithId(node.GetUniqueId());

            return null;
        }
    }
}
