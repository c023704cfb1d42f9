using System;

namespace VL.Core
{
    /// <summary>
    /// Field order matches the Win32 COPYDATASTRUCT used with WM_COPYDATA. cbData gives the number
    /// of bytes at lpData.
    /// </summary>
    public struct COPYDATASTRUCT
    {
        public IntPtr dwData;   //to identify the message
        public int cbData;      //size of the message
        public IntPtr lpData;   //message
    }
}
