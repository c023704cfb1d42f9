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
    }
}
