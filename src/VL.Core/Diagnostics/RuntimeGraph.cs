using System;

namespace VL.Core
{
    /// <summary>
    /// The running program as seen by code that catches exceptions of the user's program (views, windows, commands).
    /// </summary>
    public static class RuntimeGraph
    {
        /// <summary>
        /// Hands the exception to the development session (the editor shows it); without a session it is written to
        /// the error output.
        /// </summary>
        public static void ReportException(Exception e)
        {
            var session = VL.Lang.PublicAPI.IDevSession.Current;
            if (session != null)
                session.ReportException(e);
            else
                Console.Error.WriteLine(e);
        }
    }
}
