using Microsoft.Extensions.Logging;

namespace VL.Core.Logging
{
    /// <summary>
    /// How many entries the log recorder keeps and from which level on it records.
    /// </summary>
    public sealed class LogRecorderOptions
    {
        public int Capacity { get; set; } = 1000;

        public LogLevel Threshold { get; set; } = LogLevel.Information;
    }
}
