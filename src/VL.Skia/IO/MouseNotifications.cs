/*
 * Mouse notifications follow the same pattern. The concrete classes fix the kind, and
 * MouseNotification adds the position and hands the client area, modifiers and sender on to
 * NotificationWithClientArea. Down and up also carry the buttons, move carries none, and wheel
 * adds a delta.
 */
using Stride.Core.Mathematics;
using VL.Lib.IO;

namespace VL.Lib.IO.Notifications
{
    public enum MouseNotificationKind
    {
        MouseDown,
        MouseUp,
        MouseMove,
        MouseWheel
    }

    /// <summary>
    /// A mouse notification: the position in pixels of the client area.
    /// </summary>
    public abstract class MouseNotification : NotificationWithClientArea
    {
        protected MouseNotification(MouseNotificationKind kind, Vector2 position, Vector2 clientArea, Keys modifierKeys, object sender)
            : base(clientArea, modifierKeys, sender)
        {
            Kind = kind;
            Position = position;
        }

        public MouseNotificationKind Kind { get; }

        /// <summary>
        /// Position and ClientArea are both in pixels, so a receiver can normalize by dividing: a
        /// position of (200, 150) in a 400 by 300 area lies at (0.5, 0.5), the centre.
        /// </summary>
        public Vector2 Position { get; }
    }

    public abstract class MouseButtonNotification : MouseNotification
    {
        protected MouseButtonNotification(MouseNotificationKind kind, Vector2 position, Vector2 clientArea, MouseButtons buttons, Keys modifierKeys, object sender)
            : base(kind, position, clientArea, modifierKeys, sender)
        {
            Buttons = buttons;
        }

        /// <summary>
        /// Only down and up notifications have this property, so a move or wheel notification gives
        /// no buttons, and a pressed state during a move has to be kept from earlier down and up
        /// notifications.
        /// </summary>
        public MouseButtons Buttons { get; }
    }

    public class MouseDownNotification : MouseButtonNotification
    {
        public MouseDownNotification(Vector2 position, Vector2 clientArea, MouseButtons buttons, Keys modifierKeys, object sender)
            : base(MouseNotificationKind.MouseDown, position, clientArea, buttons, modifierKeys, sender)
        {
        }
    }

    public class MouseUpNotification : MouseButtonNotification
    {
        public MouseUpNotification(Vector2 position, Vector2 clientArea, MouseButtons buttons, Keys modifierKeys, object sender)
            : base(MouseNotificationKind.MouseUp, position, clientArea, buttons, modifierKeys, sender)
        {
        }
    }

    public class MouseMoveNotification : MouseNotification
    {
        public MouseMoveNotification(Vector2 position, Vector2 clientArea, Keys modifierKeys, object sender)
            : base(MouseNotificationKind.MouseMove, position, clientArea, modifierKeys, sender)
        {
        }
    }

    public class MouseWheelNotification : MouseNotification
    {
        public MouseWheelNotification(Vector2 position, Vector2 clientArea, int wheelDelta, Keys modifierKeys, object sender)
            : base(MouseNotificationKind.MouseWheel, position, clientArea, modifierKeys, sender)
        {
            WheelDelta = wheelDelta;
        }

        /// <summary>
        /// Stored as given, with no scaling or sign change.
        /// </summary>
        public int WheelDelta { get; }
    }
}
