/*
 * Cast view of a node, giving its Node and pin views.
 */
using System.Collections.Generic;
using VL.Model;

namespace VL.Lang.View
{
    interface INodeInPatchView : IPatchCastView
    {
        Node Node { get; }
        IEnumerable<PinView> PinViews { get; }
    }
}
