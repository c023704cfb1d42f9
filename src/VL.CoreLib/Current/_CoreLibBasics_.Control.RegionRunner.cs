using System;
using VL.Core;
using VL.Core.PublicAPI;

namespace _CoreLibBasics_.Control
{
    /// <summary>
    /// Runs the patch of a custom region once per update: the patch is made on the first update
    /// (and again when the region or its patch changed), then updated with the region's current
    /// inputs and links; its outputs become the region's output values.
    /// </summary>
    sealed class RegionRunner : IDisposable
    {
        readonly NodeContext context;
        ICustomRegion region;
        ICustomRegionPatch patch;

        public RegionRunner(NodeContext context) { this.context = context; }

        public void Run(ICustomRegion Region, bool reset)
        {
            if (patch is null || !ReferenceEquals(Region, region) || Region.PatchHasChanged || reset)
            {
                DisposePatch();
                region = Region;
                patch = Region.CreateRegionPatch(context, Region.InputValues, out var initialOutputs);
                Region.OutputValues = initialOutputs;
            }
            patch = patch.Update(Region.InputValues, out var outputs, Region.IncomingLinkValues);
            Region.OutputValues = outputs;
        }

        void DisposePatch()
        {
            (patch as IDisposable)?.Dispose();
            patch = null;
        }

        public void Dispose() => DisposePatch();
    }
}
