/*
 * Bundles a node path and a canvas into one object whose two readonly fields are fixed at
 * construction.
 */
using VL.Core;
using VL.Model;

namespace VL.Lang.Platforms.CIL.Runtime
{
    public class NodePathAndCanvasHandle
    {
        public readonly NodePath NodePath;
        public readonly Canvas Canvas;

        public NodePathAndCanvasHandle(NodePath nodePath, Canvas canvas)
        {
            this.NodePath = nodePath;
            this.Canvas = canvas;
        }
    }
}
