/*
 * Keyboard notifications form a small hierarchy: each concrete constructor passes its fixed kind
 * up to KeyNotification, which hands the modifier keys and sender on to NotificationBase, so a
 * receiver can switch on Kind instead of testing types.
 */
using VL.Lib.IO;

namespace VL.Lib.IO.Notifications
{
    public enum KeyNotificationKind
    {
        KeyDown,
        KeyPress,
        KeyUp
    }

    /// <summary>
    /// A keyboard notification.
    /// </summary>
    public abstract class KeyNotification : NotificationBase
    {
        protected KeyNotification(KeyNotificationKind kind, Keys modifierKeys, object sender)
            : base(modifierKeys, sender)
        {
            Kind = kind;
        }

        /// <summary>
        /// Set once by the constructor, and each concrete class here fixes it, so a
        /// KeyDownNotification reports KeyDown and so on.
        /// </summary>
        public KeyNotificationKind Kind { get; }
    }

    /// <summary>
    /// A key went down or up.
    /// </summary>
    public abstract class KeyCodeNotification : KeyNotification
    {
        protected KeyCodeNotification(KeyNotificationKind kind, Keys keyCode, Keys modifierKeys, object sender)
            : base(kind, modifierKeys, sender)
        {
            KeyCode = keyCode;
        }

        /// <summary>
        /// Down and up carry a key code but no character, while KeyPress carries the typed
        /// character and no key code, so code that needs both has to look at different
        /// notifications.
        /// </summary>
        public Keys KeyCode { get; }
    }

    public class KeyDownNotification : KeyCodeNotification
    {
        public KeyDownNotification(Keys keyCode, Keys modifierKeys, object sender)
            : base(KeyNotificationKind.KeyDown, keyCode, modifierKeys, sender)
        {
        }
    }

    public class KeyUpNotification : KeyCodeNotification
    {
        public KeyUpNotification(Keys keyCode, Keys modifierKeys, object sender)
            : base(KeyNotificationKind.KeyUp, keyCode, modifierKeys, sender)
        {
        }
    }

    /// <summary>
    /// A character was typed.
    /// </summary>
    public class KeyPressNotification : KeyNotification
    {
        public KeyPressNotification(char keyChar, Keys modifierKeys, object sender)
            : base(KeyNotificationKind.KeyPress, modifierKeys, sender)
        {
            KeyChar = keyChar;
        }

        public char KeyChar { get; }
    }
}
