namespace VL.Model
{
    /// <summary>
    /// Visual emphasis for a span of text.
    /// </summary>
    public enum TextSpanIdea
    {
        Default,
        Dimmed,
        Highlight,
        /// <summary>The editor's names: arguments plain, overloads and type suffixes dimmed, names highlighted.</summary>
        Argument = Default,
        Overload = Dimmed,
        Type = Dimmed,
        Name = Highlight,
    }
}
