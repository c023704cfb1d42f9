/*
 * Immutable key press data holding the typed character and user identifier.
 */
namespace VL.Core.Viewer;

public class VKeyPressEventArgs : VBaseEventArgs
{
    public char KeyChar { get; private set; }

    public VKeyPressEventArgs(char keyChar, string userID) : base(userID)
    {
        this.KeyChar = keyChar;
    }
}
