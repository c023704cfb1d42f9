namespace System.Windows.Forms
{
    /// <summary>
    /// Converts VL's key and mouse button values (VL.Lib.IO, which use the WinForms numbering) to the WinForms types and back.
    /// </summary>
    public static class WindowsFormsInterop
    {
        public static Keys ToNative(this VL.Lib.IO.Keys keys) => (Keys)(int)keys;

        public static MouseButtons ToNative(this VL.Lib.IO.MouseButtons buttons) => (MouseButtons)(int)buttons;

        public static VL.Lib.IO.Keys ToOurs(this Keys keys) => (VL.Lib.IO.Keys)(int)keys;

        public static VL.Lib.IO.MouseButtons ToOurs(this MouseButtons buttons) => (VL.Lib.IO.MouseButtons)(int)buttons;
    }
}
