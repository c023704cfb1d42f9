using VL.Core;

namespace VL.UI.Forms
{
    /// <summary>
    /// The editor's screenshot service (see IScreenshotService: no caller asks it for anything yet; the editor's own
    /// snapshots go through CanvasWindow.Snapshot and ScreenCapture).
    /// </summary>
    sealed class ScreenshotHelper : IScreenshotService
    {
    }
}
