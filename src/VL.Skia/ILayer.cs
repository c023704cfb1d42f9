using VL.Lib.IO.Notifications;

namespace VL.Skia
{
    /// <summary>
    /// Something that draws itself onto the canvas of the caller.
    /// </summary>
    public interface ILayer
    {
        void Render(CallerInfo caller);
    }

    /// <summary>
    /// A layer that also takes the input notifications of the window it is shown in (positions in the window's
    /// pixels, caller.Transformation maps the layer's space onto them) and tells whether it handled one.
    /// </summary>
    public interface INotificationReceiver
    {
        bool Notify(INotification notification, CallerInfo caller);
    }
}
