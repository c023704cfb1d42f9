using VL.Lib.Collections;

namespace VL.Lang.View
{
    /// <summary>
    /// What the canvas views tell the UI (and the HDE API's Selection) about the selection: why, the selected
    /// nodes, and the canvas they are on (null when not known).
    /// </summary>
    public record SelectionNotification(SelectionNotificationType Type, Spread<object> Selection, VL.Model.Canvas Canvas = null);

    public enum SelectionNotificationType
    {
        StartingUp,
        SelectionChanged,
        CanvasChanged,
        Set,
    }
}
