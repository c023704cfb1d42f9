using System;
using System.Runtime.InteropServices;
using VL.Lib.Reactive;

namespace VL.Core.Utils
{
    /// <summary>
    /// Whether window title bars are drawn dark (set when a dark stylesheet loads), and the call
    /// that asks the desktop window manager for a dark title bar (Windows only; elsewhere nothing
    /// is asked).
    /// </summary>
    public static class DarkTitleBarClass
    {
        public static readonly IChannel<bool> Enabled = Channel.Create(false);

        const int DWMWA_USE_IMMERSIVE_DARK_MODE = 20;

        [DllImport("dwmapi.dll")]
        static extern int DwmSetWindowAttribute(IntPtr hwnd, int attribute, ref int attributeValue, int attributeSize);

        public static bool UseImmersiveDarkMode(IntPtr handle, bool enabled)
        {
            if (Environment.OSVersion.Platform != PlatformID.Win32NT)
                return false;

            var value = enabled ? 1 : 0;
            return DwmSetWindowAttribute(handle, DWMWA_USE_IMMERSIVE_DARK_MODE, ref value, sizeof(int)) == 0;
        }
    }
}
