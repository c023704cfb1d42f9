using System;
using VL.Core;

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

    public static class DevSessionExtensions
    {
        // IDevSession.Current: a static extension member, as net48 has no static interface members.
        extension(IDevSession)
        {
            /// <summary>
            /// The session registered with the current (or global) app host; null without one.
            /// </summary>
            public static IDevSession Current => AppHost.CurrentOrGlobal?.Services.GetService<IDevSession>();
        }
    }
}
