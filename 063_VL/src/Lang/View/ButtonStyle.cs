/*
 * Two button kinds a view can show: remove or toggle.
 */
namespace VL.Lang.View
{
    public enum ButtonStyle
    {
        Remove,
        Toggle
    }
}
