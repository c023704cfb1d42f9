using System;
using System.Collections.Generic;
using VL.Lib.Collections;

namespace VL.Core.PublicAPI
{
    /// <summary>
    /// What a node with a custom region sees of the region: its border control points, the links
    /// coming in from outside, their current values, and a way to create the patch inside.
    /// </summary>
    public interface ICustomRegion
    {
        Spread<BorderControlPointDescription> Inputs { get; }

        Spread<IncomingLinkDescription> IncomingLinks { get; }

        Spread<BorderControlPointDescription> Outputs { get; }

        Spread<object> InputValues { get; }

        Spread<object> IncomingLinkValues { get; }

        /// <summary>
        /// The outputs of the previous update, set by the region's user.
        /// </summary>
        IReadOnlyList<object> OutputValues { get; set; }

        /// <summary>
        /// True once after the patch inside the region changed.
        /// </summary>
        bool PatchHasChanged { get; }

        ICustomRegionPatch CreateRegionPatch(NodeContext Context, IReadOnlyList<object> initialInputs, out Spread<object> initialOutputs);
    }
}
