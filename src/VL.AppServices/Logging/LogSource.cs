using System;

namespace VL.Core.Logging
{
    /// <summary>
    /// Which part of the system a log entry comes from (several may be combined).
    /// </summary>
    [Flags]
    public enum LogSource
    {
        Default = 1,
        Compiler = 2,
        Editor = 4,
        FENROLIO = 8,
    }
}
