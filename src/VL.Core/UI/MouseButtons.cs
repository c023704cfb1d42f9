using System;

namespace VL.Lib.IO
{
    /// <summary>
    /// Mouse buttons, with the values of System.Windows.Forms.MouseButtons.
    /// </summary>
    [Flags]
    public enum MouseButtons
    {
        None = 0x0,
        Left = 0x100000,
        Right = 0x200000,
        Middle = 0x400000,
        XButton1 = 0x800000,
        XButton2 = 0x1000000,
    }
}
