using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace VL.UI.Frames
{
    /// <summary>
    /// The user32 calls ScreenCapture makes (window rectangle, frame and caption sizes, desktop window). On Windows
    /// they go to user32.dll; elsewhere (Mono on X11) the same values come from WinForms: the control of the handle,
    /// SystemInformation, and the virtual screen for the desktop.
    /// </summary>
    static class User32
    {
        /// <summary>
        /// These are the user32 metric indices, so callers pass the same number on both paths; only
        /// these three have a WinForms answer.
        /// </summary>
        const int SM_CXFRAME = 32;
        const int SM_CYFRAME = 33;
        const int SM_CYSMCAPTION = 51;

        static bool IsWindows => Environment.OSVersion.Platform == PlatformID.Win32NT;

        public static IntPtr GetDesktopWindow() => IsWindows ? NativeMethods.GetDesktopWindow() : IntPtr.Zero;

        public static bool GetWindowRect(IntPtr hWnd, out RECT rect)
        {
            if (IsWindows)
                return NativeMethods.GetWindowRect(hWnd, out rect);

            // A child control's Bounds are relative to its parent and are turned into screen
            // coordinates; a top-level control's Bounds already are. A handle with no control
            // gives an empty rectangle at 0,0.
            var bounds = hWnd == IntPtr.Zero ? SystemInformation.VirtualScreen : Control.FromHandle(hWnd) is Control c
                ? (c.Parent is null ? c.Bounds : c.Parent.RectangleToScreen(c.Bounds))
                : default;
            rect = new RECT { Left = bounds.Left, Top = bounds.Top, Right = bounds.Right, Bottom = bounds.Bottom };
            // A non-zero handle without a control reports failure, as the native call would, and
            // leaves rect all zeros.
            return hWnd == IntPtr.Zero || Control.FromHandle(hWnd) != null;
        }

        public static int GetSystemMetrics(int index)
        {
            if (IsWindows)
                return NativeMethods.GetSystemMetrics(index);

            switch (index)
            {
                case SM_CXFRAME: return SystemInformation.FrameBorderSize.Width;
                case SM_CYFRAME: return SystemInformation.FrameBorderSize.Height;
                case SM_CYSMCAPTION: return SystemInformation.ToolWindowCaptionHeight;
                // Any other index throws rather than returning a made-up 0.
                default: throw new NotSupportedException($"GetSystemMetrics({index})");
            }
        }

        public static int GetWindowTextLength(IntPtr hWnd)
        {
            if (IsWindows)
                return NativeMethods.GetWindowTextLength(hWnd);
            // An unknown handle counts as text of length 0.
            return (Control.FromHandle(hWnd)?.Text ?? string.Empty).Length;
        }

        static class NativeMethods
        {
            [DllImport("user32.dll")]
            public static extern IntPtr GetDesktopWindow();

            [DllImport("user32.dll")]
            public static extern bool GetWindowRect(IntPtr hWnd, out RECT rect);

            [DllImport("user32.dll")]
            public static extern int GetSystemMetrics(int index);

            [DllImport("user32.dll", CharSet = CharSet.Unicode)]
            public static extern int GetWindowTextLength(IntPtr hWnd);
        }
    }

    /// <summary>
    /// The sequential layout of four ints in this order matches the Win32 RECT the native
    /// GetWindowRect writes into.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    struct RECT
    {
        public int Left;
        public int Top;
        public int Right;
        public int Bottom;

        /// <summary>
        /// Right and Bottom lie past the last pixel, so Left 10 and Right 110 give a Width of 100.
        /// </summary>
        public int Width => Right - Left;
        public int Height => Bottom - Top;
    }
}
