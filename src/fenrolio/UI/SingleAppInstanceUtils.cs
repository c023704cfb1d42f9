using System;
using System.Runtime.InteropServices;
using VL.Core;

namespace VL.UI.Forms
{
    /// <summary>
    /// Hands a file to an editor that already runs: its hidden message window (SessionManager.MessageHandlerWindow,
    /// found by its title) gets the path as WM_COPYDATA. Window messages between processes exist on Windows only;
    /// elsewhere no running instance is found and the editor starts on its own.
    /// </summary>
    static class SingleAppInstanceUtils
    {
        const int WM_COPYDATA = 0x004A;

        [DllImport("user32.dll", CharSet = CharSet.Unicode)]
        static extern IntPtr FindWindow(string lpClassName, string lpWindowName);

        [DllImport("user32.dll")]
        static extern IntPtr SendMessage(IntPtr hWnd, int msg, IntPtr wParam, ref COPYDATASTRUCT lParam);

        /// <summary>
        /// Returns true when a running instance got the message (an empty message only activates it).
        /// </summary>
        public static bool SendStringMessage(string message)
        {
            if (Environment.OSVersion.Platform != PlatformID.Win32NT)
                return false;

            var hWnd = FindWindow(null, SessionManager.MessageHandlerWindow.UniqueName);
            if (hWnd == IntPtr.Zero)
                return false;

            message ??= string.Empty;
            var data = Marshal.StringToHGlobalUni(message);
            try
            {
                var cds = new COPYDATASTRUCT { dwData = IntPtr.Zero, cbData = message.Length * 2, lpData = data };
                SendMessage(hWnd, WM_COPYDATA, IntPtr.Zero, ref cds);
                return true;
            }
            finally
            {
                Marshal.FreeHGlobal(data);
            }
        }
    }
}
