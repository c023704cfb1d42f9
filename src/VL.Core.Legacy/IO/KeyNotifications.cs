using System.Windows.Forms;

namespace VL.Lib.IO.Notifications
{
    /// <summary>
    /// DeviceLost carries no key. Only KeyDown and KeyUp notifications carry a KeyCode, and only
    /// KeyPress carries a KeyChar.
    /// </summary>
    public enum KeyNotificationKind
    {
        KeyDown,
        KeyPress,
        KeyUp,
        DeviceLost
    }

    /// <summary>
    /// A keyboard notification.
    /// </summary>
    public abstract class KeyNotification : INotification
    {
        /// <summary>
        /// Kind is fixed by each subclass's constructor, and the Is properties read nothing else.
        /// </summary>
        protected KeyNotification(KeyNotificationKind kind, object sender)
        {
            Kind = kind;
            Sender = sender;
        }

        public KeyNotificationKind Kind { get; }

        public object Sender { get; }

        /// <summary>
        /// Since the subclasses pass one fixed kind each, exactly one of these four is true for any
        /// notification.
        /// </summary>
        public bool IsKeyDown => Kind == KeyNotificationKind.KeyDown;

        public bool IsKeyUp => Kind == KeyNotificationKind.KeyUp;

        public bool IsKeyPress => Kind == KeyNotificationKind.KeyPress;

        public bool IsDeviceLost => Kind == KeyNotificationKind.DeviceLost;
    }

    /// <summary>
    /// A key went down or up.
    /// </summary>
    public abstract class KeyCodeNotification : KeyNotification
    {
        protected KeyCodeNotification(KeyNotificationKind kind, System.Windows.Forms.Keys keyCode, object sender)
            : base(kind, sender)
        {
            KeyCode = keyCode;
        }

        public System.Windows.Forms.Keys KeyCode { get; }
    }

    public class KeyDownNotification : KeyCodeNotification
    {
        public KeyDownNotification(System.Windows.Forms.Keys keyCode, object sender = null) : base(KeyNotificationKind.KeyDown, keyCode, sender)
        {
        }
    }

    public class KeyUpNotification : KeyCodeNotification
    {
        public KeyUpNotification(System.Windows.Forms.Keys keyCode, object sender = null) : base(KeyNotificationKind.KeyUp, keyCode, sender)
        {
        }
    }

    /// <summary>
    /// A character was typed.
    /// </summary>
    public class KeyPressNotification : KeyNotification
    {
        public KeyPressNotification(char keyChar, object sender = null) : base(KeyNotificationKind.KeyPress, sender)
        {
            KeyChar = keyChar;
        }

        public char KeyChar { get; }
    }

    /// <summary>
    /// Tells that the keyboard is gone; it holds neither a key code nor a character.
    /// </summary>
    public class KeyboardLostNotification : KeyNotification
    {
        public KeyboardLostNotification(object sender = null) : base(KeyNotificationKind.DeviceLost, sender)
        {
        }
    }
}
