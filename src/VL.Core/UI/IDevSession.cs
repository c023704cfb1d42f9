using System;

namespace VL.Lang.PublicAPI
{
    /// <summary>
    /// The development session (the editor) as seen by libraries; the editor registers itself as
    /// this service with its session.
    /// </summary>
    public interface IDevSession
    {
        void ReportException(Exception e);
    }
}

namespace VL.Core
{
    public static class DevSessionExtensions
    {
        // IDevSession.Current: a static extension member, as net48 has no static interface members
        // (in VL.Core, so that callers naming VL.Lang.PublicAPI.IDevSession in full find it).
        extension(VL.Lang.PublicAPI.IDevSession)
        {
            /// <summary>
            /// The session registered with the current (or global) app host; null without one.
            /// </summary>
            public static VL.Lang.PublicAPI.IDevSession Current => AppHost.CurrentOrGlobal?.Services.GetService<VL.Lang.PublicAPI.IDevSession>();
        }
    }
}
