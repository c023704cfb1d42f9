namespace VL.ImGui
{
    /// <summary>
    /// A style a widget applies while it draws: Set before, Reset after (styles chain: a style sets the one it
    /// was given first and resets it last).
    /// </summary>
    public interface IStyle
    {
        void Set(Context context);

        void Reset(Context context);
    }
}
