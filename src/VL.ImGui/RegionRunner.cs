using System;
using System.Collections.Generic;
using VL.Core;
using VL.Core.PublicAPI;
using VL.Lib.Collections;

namespace VL.ImGui
{
    /// <summary>
    /// Runs the patch inside a custom region (a widget's content): makes the region's patch once (again when
    /// the patch changed), updates it with the region's inputs and incoming links and hands the outputs back to
    /// the region.
    /// </summary>
    sealed class RegionRunner : IDisposable
    {
        readonly NodeContext nodeContext;
        ICustomRegionPatch patch;

        public RegionRunner(NodeContext nodeContext) => this.nodeContext = nodeContext;

        public void Run(ICustomRegion region)
        {
            if (region is null)
                return;
            var changed = region.PatchHasChanged;
            if (patch is null || changed)
            {
                (patch as IDisposable)?.Dispose();
                patch = region.CreateRegionPatch(nodeContext, region.InputValues, out var initialOutputs);
                region.OutputValues = initialOutputs;
            }
            patch = patch.Update(region.InputValues, out Spread<object> outputs, region.IncomingLinkValues);
            region.OutputValues = outputs;
        }

        public void Dispose()
        {
            (patch as IDisposable)?.Dispose();
            patch = null;
        }
    }
}
