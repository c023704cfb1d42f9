using System;
using Microsoft.Extensions.Logging;
using VL.Core;
using VL.Core.PublicAPI;
using VL.Lib.Reactive;

namespace _CoreLibBasics_.Control
{
    /// <summary>
    /// Try: runs the region's patch once on each update and catches what it throws. Success tells
    /// whether this update ran through; the error stays on Error (and its message on Error Message)
    /// until a later update succeeds. On a failure the region keeps its previous outputs.
    /// </summary>
    public sealed class Try_P : IDisposable
    {
        readonly NodeContext context;
        readonly RegionRunner runner;
        readonly IChannel<Exception> error = global::VL.Lib.Reactive.Channel.Create<Exception>(null);

        Try_P(NodeContext context)
        {
            this.context = context;
            runner = new RegionRunner(context);
        }

        public static Try_P Create(NodeContext Node_Context) => new Try_P(Node_Context);

        public static Try_P CreateDefault() => new Try_P(NodeContext.CurrentRoot);

        public Try_P Update(ICustomRegion Region, bool Reset, bool Log_Error, bool Rethrow, out bool Success, out bool Failed, out string Error_Message, out IChannel<Exception> Error)
        {
            try
            {
                runner.Run(Region, Reset);
                error.Value = null;
                Success = true;
            }
            catch (Exception e)
            {
                if (Log_Error)
                    context.GetLogger().LogError(e, e.Message);
                error.Value = e;
                Success = false;
                if (Rethrow)
                    throw;
            }
            Failed = !Success;
            Error_Message = error.Value?.Message ?? "";
            Error = error;
            return this;
        }

        public void Dispose() => runner.Dispose();
    }
}
