namespace VL.Core
{
    /// <summary>
    /// The services of the platform the program runs on; the editor registers the one of its
    /// platform with its session (VL.App.WindowsForms.WindowsServices).
    /// </summary>
    public interface IPlatformServices
    {
        IClipboard Clipboard { get; }
    }
}
