namespace VL.Core
{
    /// <summary>
    /// The clipboard of the platform (text).
    /// </summary>
    public interface IClipboard
    {
        string GetText();
        void SetText(string text);
    }
}
