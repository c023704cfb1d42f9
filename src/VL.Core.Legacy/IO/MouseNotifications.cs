using System.Windows.Forms;
using Xenko.Core.Mathematics;

namespace VL.Lib.IO.Notifications
{
    /// <summary>
    /// Wheel and DeviceLost notifications still carry a position and client area. Only the button
    /// notifications carry Buttons, and only the wheel one carries a WheelDelta.
    /// </summary>
    public enum MouseNotificationKind
    {
        MouseDown,
        MouseUp,
        MouseMove,
        MouseWheel,
        DeviceLost
    }

    /// <summary>
    /// A mouse notification: the position in pixels of the client area and the same position in
    /// the projection, normalized projection and world spaces.
    /// </summary>
    public abstract class MouseNotification : INotification
    {
        /// <summary>
        /// A client area with zero or negative width or height gives Vector2.Zero for all three
        /// derived positions, which avoids dividing by zero.
        /// </summary>
        protected MouseNotification(MouseNotificationKind kind, Vector2 position, Vector2 clientArea, object sender)
        {
            Kind = kind;
            Position = position;
            ClientArea = clientArea;
            Sender = sender;
            // Pixels (y down) to the normalized projection space (-1..1, y up).
            PositionInNormalizedProjectionSpace = clientArea.X > 0 && clientArea.Y > 0
                ? new Vector2(position.X / clientArea.X * 2f - 1f, 1f - position.Y / clientArea.Y * 2f)
                : Vector2.Zero;
            // Projection and world positions are set equal to the normalized one: with a client
            // area of 800 by 600, position (200, 150) gives (-0.5, 0.5) in all three.
            PositionInProjectionSpace = PositionInNormalizedProjectionSpace;
            PositionInWorldSpace = PositionInNormalizedProjectionSpace;
        }

        public MouseNotificationKind Kind { get; }

        public Vector2 Position { get; }

        public Vector2 ClientArea { get; }

        public Vector2 PositionInNormalizedProjectionSpace { get; }

        public Vector2 PositionInProjectionSpace { get; }

        public Vector2 PositionInWorldSpace { get; }

        public object Sender { get; }
    }

    /// <summary>
    /// MouseButtons is a flags enum, so Buttons may hold several buttons at once.
    /// </summary>
    public abstract class MouseButtonNotification : MouseNotification
    {
        protected MouseButtonNotification(MouseNotificationKind kind, Vector2 position, Vector2 clientArea, System.Windows.Forms.MouseButtons buttons, object sender)
            : base(kind, position, clientArea, sender)
        {
            Buttons = buttons;
        }

        public System.Windows.Forms.MouseButtons Buttons { get; }
    }

    public class MouseDownNotification : MouseButtonNotification
    {
        public MouseDownNotification(Vector2 position, Vector2 clientArea, System.Windows.Forms.MouseButtons buttons, object sender = null)
            : base(MouseNotificationKind.MouseDown, position, clientArea, buttons, sender)
        {
        }
    }

    public class MouseUpNotification : MouseButtonNotification
    {
        public MouseUpNotification(Vector2 position, Vector2 clientArea, System.Windows.Forms.MouseButtons buttons, object sender = null)
            : base(MouseNotificationKind.MouseUp, position, clientArea, buttons, sender)
        {
        }
    }

    public class MouseMoveNotification : MouseNotification
    {
        public MouseMoveNotification(Vector2 position, Vector2 clientArea, object sender = null)
            : base(MouseNotificationKind.MouseMove, position, clientArea, sender)
        {
        }
    }

    public class MouseWheelNotification : MouseNotification
    {
        public MouseWheelNotification(Vector2 position, Vector2 clientArea, int wheelDelta, object sender = null)
            : base(MouseNotificationKind.MouseWheel, position, clientArea, sender)
        {
            WheelDelta = wheelDelta;
        }

        public int WheelDelta { get; }
    }

    public class MouseLostNotification : MouseNotification
    {
        public MouseLostNotification(Vector2 position, Vector2 clientArea, object sender = null)
            : base(MouseNotificationKind.DeviceLost, position, clientArea, sender)
        {
        }
    }

    /// <summary>
    /// These read only Kind; a null notification throws NullReferenceException.
    /// </summary>
    public static class NotificationHelpers
    {
        public static bool IsMouseDown(MouseNotification n) => n.Kind == MouseNotificationKind.MouseDown;

        public static bool IsMouseUp(MouseNotification n) => n.Kind == MouseNotificationKind.MouseUp;

        public static bool IsMouseLost(MouseNotification n) => n.Kind == MouseNotificationKind.DeviceLost;
    }
}
