/*
 * Immutable key event data: the key values plus Alt, Shift and Ctrl state, with the user
 * identifier passed to the base class.
 */
using VL.Lib.IO;

namespace VL.Core.Viewer;

public class VKeyEventArgs : VBaseEventArgs
{
    public Keys KeyData { get; private set; }
    public Keys KeyCode { get; private set; }
    public int KeyValue { get; private set; }
    public bool AltKey { get; private set; }
    public bool ShiftKey { get; private set; }
    public bool CtrlKey { get; private set; }

    /// <summary>
    /// Each value is stored unchanged, and all properties have private setters, so they are fixed
    /// after construction.
    /// </summary>
    public VKeyEventArgs(Keys keyData, Keys keyCode, int keyValue, bool altKey, bool shiftKey, bool ctrlKey, string userID) : base(userID)
    {
        this.KeyData = keyData;
        this.KeyCode = keyCode;
        this.KeyValue = keyValue;
        this.AltKey = altKey;
        this.ShiftKey = shiftKey;
        this.CtrlKey = ctrlKey;
    }
}
