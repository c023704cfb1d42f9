namespace VL.Core.Diagnostics
{
    /// <summary>
    /// Messages shown on patch elements that misbehave at run time (051's regions import it
    /// statically; the messages are added as they are needed).
    /// </summary>
    public static class GlitchMessages
    {
    }
}
