using System;
using VL.Core;
using VL.Core.PublicAPI;

namespace _CoreLibBasics_.Primitive
{
    /// <summary>
    /// ManageProcess: runs the region's patch on each update while enabled. When disabled, a
    /// Short lifespan ends the patch (it is made anew on the next enable), a Long one keeps it
    /// without updating it. Restart makes the patch anew.
    /// </summary>
    public sealed class ManageProcess_P : global::System.IDisposable
    {
        readonly _CoreLibBasics_.Control.RegionRunner runner;

        ManageProcess_P(NodeContext context) { runner = new _CoreLibBasics_.Control.RegionRunner(context); }

        public static ManageProcess_P Create(NodeContext Node_Context) => new ManageProcess_P(Node_Context);

        public static ManageProcess_P CreateDefault() => new ManageProcess_P(NodeContext.CurrentRoot);

        public ManageProcess_P Update(ICustomRegion Region, bool Enabled, VL.Lib.Primitive.ProcessLifespan Lifespan, bool Restart)
        {
            if (Enabled)
                runner.Run(Region, Restart);
            else if (Lifespan == VL.Lib.Primitive.ProcessLifespan.Short)
                runner.Dispose();
            return this;
        }

        public void Dispose() => runner.Dispose();
    }
}
