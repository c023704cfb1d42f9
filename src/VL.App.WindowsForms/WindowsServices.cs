using VL.Core;

namespace VL.App.WindowsForms
{
    /// <summary>
    /// The platform services of a program that runs on Windows Forms.
    /// </summary>
    public sealed class WindowsServices : IPlatformServices
    {
        public IClipboard Clipboard { get; } = new WindowsClipboard();

        sealed class WindowsClipboard : IClipboard
        {
            public string GetText() => System.Windows.Forms.Clipboard.ContainsText() ? System.Windows.Forms.Clipboard.GetText() : null;

            public void SetText(string text) => System.Windows.Forms.Clipboard.SetText(text);
        }
    }
}
