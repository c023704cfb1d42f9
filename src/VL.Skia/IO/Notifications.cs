using Stride.Core.Mathematics;
using VL.Lib.IO;

namespace VL.Lib.IO.Notifications
{
    // The input notifications of the current generation (positions in Stride vectors, keys and buttons
    // in VL.Lib.IO values). They stand here and not in VL.Core because src/VL.Core.Legacy holds the older
    // ones under the same names, and the older parts reference VL.Core and VL.Core.Legacy both.

    /// <summary>
    /// A notification of an input device. A receiver that consumes it sets Handled.
    /// </summary>
    public interface INotification
    {
        object Sender { get; }

        Keys ModifierKeys { get; }

        bool Handled { get; set; }
    }

    public abstract class NotificationBase : INotification
    {
        protected NotificationBase(Keys modifierKeys, object sender)
        {
            ModifierKeys = modifierKeys;
            Sender = sender;
        }

        public object Sender { get; }

        public Keys ModifierKeys { get; }

        public bool Handled { get; set; }
    }

    /// <summary>
    /// Tells the size of the client area (in pixels) the input comes from.
    /// </summary>
    public class NotificationWithClientArea : NotificationBase
    {
        public NotificationWithClientArea(Vector2 clientArea, Keys modifierKeys, object sender)
            : base(modifierKeys, sender)
        {
            ClientArea = clientArea;
        }

        public Vector2 ClientArea { get; }
    }

    /// <summary>
    /// The pointer left the control or it lost the focus.
    /// </summary>
    public class LostFocusNotification : NotificationWithClientArea
    {
        public LostFocusNotification(Vector2 clientArea, Keys modifierKeys, object sender)
            : base(clientArea, modifierKeys, sender)
        {
        }
    }

    /// <summary>
    /// The pointer entered the control or it got the focus.
    /// </summary>
    public class GotFocusNotification : NotificationWithClientArea
    {
        public GotFocusNotification(Vector2 clientArea, Keys modifierKeys, object sender)
            : base(clientArea, modifierKeys, sender)
        {
        }
    }
}
