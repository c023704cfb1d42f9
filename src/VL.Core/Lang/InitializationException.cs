using System;

namespace VL.Core
{
    /// <summary>
    /// Thrown when an entry point fails while it is being created (started); the host stops such an app
    /// instead of pausing it, because it cannot run.
    /// </summary>
    public class InitializationException : Exception
    {
        public InitializationException(Exception innerException)
            : base(innerException?.Message, innerException)
        {
        }
    }
}
