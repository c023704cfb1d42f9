namespace VL.Core.Diagnostics
{
    /// <summary>
    /// How serious a message of a node description is.
    /// </summary>
    public enum MessageType
    {
        Compile,
        Debug,
        Info,
        Suggestion,
        Warning,
        Error,
    }
}
