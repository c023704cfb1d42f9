/*
 * Orders message severities from none up to runtime errors; Hidden shares None's underlying value.
 */
namespace VL.Lang
{
    public enum MessageSeverity
    {
        None,
        Hidden = None,
        Internal,
        HintUnnecessary,
        Hint,
        Debug,
        Info,
        ProbablyWrongButCouldBeDesired,
        Warning,
        Error,
        /// <summary>An error the running program raised.</summary>
        RuntimeError
    }
}
