/*
 * An event counts as a middle-button press when the button is Middle, or when Left is pressed with
 * Alt held.
 */
namespace VL.Core.Viewer
{
    public static class MouseTricks
    {
        public static bool MiddleButtonPressed(this VMouseEventArgs e)
        {
            return e.Button == VL.Lib.IO.MouseButtons.Middle ||
                (e.AltKey && e.Button == VL.Lib.IO.MouseButtons.Left);
        }
    }
}
