/*
 * Runs a custom region's patch once on each update through a RegionRunner, which owns the patch
 * and disposes it with this node.
 */
using System;
using VL.Core;
using VL.Core.PublicAPI;

namespace _CoreLibBasics_.Control
{
    /// <summary>Do: runs the region's patch once on each update.</summary>
    public sealed class Do_P : IDisposable
    {
        readonly RegionRunner runner;

        Do_P(NodeContext context) { runner = new RegionRunner(context); }

        public static Do_P Create(NodeContext Node_Context) => new Do_P(Node_Context);

        public static Do_P CreateDefault() => new Do_P(NodeContext.CurrentRoot);

        public Do_P Update(ICustomRegion Region)
        {
            // There is no forced reset, so the runner rebuilds only when the region or its patch
            // changed.
            runner.Run(Region, false);
            return this;
        }

        public void Dispose() => runner.Dispose();
    }
}
