/*
 * Each extension method builds one notification from a WinForms event argument. Positions come
 * from the event's X and Y, the client area comes from relativeTo, and enum values are cast
 * through int so the numeric value carries over unchanged. The mouse, key-press and focus
 * conversions read the current modifier state from Control.ModifierKeys at the time of the call,
 * while key down and up take it from the event arguments.
 */
using Stride.Core.Mathematics;
using VL.Lib.IO;
using VL.Lib.IO.Notifications;

namespace System.Windows.Forms
{
    /// <summary>
    /// Turns the WinForms input events of a control into input notifications (positions in pixels of
    /// the client area of relativeTo; keys and buttons share the WinForms numbering).
    /// </summary>
    public static class WinFormsNotificationExtensions
    {
        /// <summary>
        /// A null control gives a zero client area instead of throwing, so the notification still
        /// carries its position.
        /// </summary>
        static Vector2 ClientArea(Control relativeTo) => relativeTo != null ? new Vector2(relativeTo.ClientSize.Width, relativeTo.ClientSize.Height) : Vector2.Zero;

        /// <summary>
        /// Reads the static keyboard state each time it is used, not a value captured with the
        /// event.
        /// </summary>
        static VL.Lib.IO.Keys Modifiers => (VL.Lib.IO.Keys)(int)Control.ModifierKeys;

        public static MouseDownNotification ToMouseDownNotification(this MouseEventArgs args, Control relativeTo, object sender)
            => new MouseDownNotification(new Vector2(args.X, args.Y), ClientArea(relativeTo), (VL.Lib.IO.MouseButtons)(int)args.Button, Modifiers, sender);

        public static MouseUpNotification ToMouseUpNotification(this MouseEventArgs args, Control relativeTo, object sender)
            => new MouseUpNotification(new Vector2(args.X, args.Y), ClientArea(relativeTo), (VL.Lib.IO.MouseButtons)(int)args.Button, Modifiers, sender);

        public static MouseMoveNotification ToMouseMoveNotification(this MouseEventArgs args, Control relativeTo, object sender)
            => new MouseMoveNotification(new Vector2(args.X, args.Y), ClientArea(relativeTo), Modifiers, sender);

        /// <summary>
        /// Delta is passed on as WinForms reports it, without dividing it into notches.
        /// </summary>
        public static MouseWheelNotification ToMouseWheelNotification(this MouseEventArgs args, Control relativeTo, object sender)
            => new MouseWheelNotification(new Vector2(args.X, args.Y), ClientArea(relativeTo), args.Delta, Modifiers, sender);

        public static KeyDownNotification ToKeyDownNotification(this KeyEventArgs args, object sender)
            => new KeyDownNotification((VL.Lib.IO.Keys)(int)args.KeyCode, (VL.Lib.IO.Keys)(int)args.Modifiers, sender);

        public static KeyUpNotification ToKeyUpNotification(this KeyEventArgs args, object sender)
            => new KeyUpNotification((VL.Lib.IO.Keys)(int)args.KeyCode, (VL.Lib.IO.Keys)(int)args.Modifiers, sender);

        public static KeyPressNotification ToKeyPressNotification(this KeyPressEventArgs args, object sender)
            => new KeyPressNotification(args.KeyChar, Modifiers, sender);

        /// <summary>
        /// The event arguments are not read; only the control's size and the current modifiers go
        /// in.
        /// </summary>
        public static LostFocusNotification ToLostFocusNotification(this EventArgs args, Control relativeTo, object sender)
            => new LostFocusNotification(ClientArea(relativeTo), Modifiers, sender);

        public static GotFocusNotification ToGotFocusNotification(this EventArgs args, Control relativeTo, object sender)
            => new GotFocusNotification(ClientArea(relativeTo), Modifiers, sender);
    }
}
