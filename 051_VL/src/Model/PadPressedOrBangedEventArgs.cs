/*
 * Carries one pad event: the pad, its value and the IsBang and IsDown flags, all set once in the
 * constructor as readonly fields.
 */
namespace VL.Model
{
    public class PadPressedOrBangedEventArgs : EventArgs
    {
        public readonly Pad Pad;

        public readonly object Value;

        public readonly bool IsBang;

        public readonly bool IsDown;

        public PadPressedOrBangedEventArgs(Pad pad, object value, bool isBang, bool isDown)
        {
            Pad    = pad;
            this.Value = value;
            this.IsBang = isBang;
            this.IsDown = isDown;
        }
    }
}
