using global::System;
using global::System.CodeDom.Compiler;
using global::System.Collections.Generic;
using global::System.Collections.Specialized;
using global::System.Diagnostics;
using global::System.Diagnostics.CodeAnalysis;
using global::System.IO;
using global::System.Runtime.InteropServices;

using Foundation = global::Windows.Win32.Foundation;

namespace Windows.Win32
{
    /// <summary>
    /// Provides access to the functions exported by native libraries.
    /// </summary>
    [GeneratedCode("Microsoft.Windows.CsWin32", "0.3.183+73e6125f79.RR")]
    [global::System.Diagnostics.CodeAnalysis.SuppressMessage("CsWin32", "CA5392:Use DefaultDllImportSearchPaths attribute for P/Invokes", Justification = "CsWin32 controls all the P/Invokes and overloads, and we don't DllImport anything that would need windows dll path probing.")]
    [global::System.Diagnostics.CodeAnalysis.SuppressMessage("CsWin32", "SYSLIB1054", Justification = "We require setting entrypoint in CsWin32")]
    internal static unsafe partial class PInvoke
    {
        internal const uint WM_NCCALCSIZE = 0x83u;

        internal const uint WM_NCHITTEST = 0x84u;

        internal const uint WM_CREATE = 0x0001u;

        internal const uint WM_CLOSE = 0x0010u;

        internal const uint WM_PAINT = 0x000Fu;

        internal const uint WM_ACTIVATE = 0x0006u;

        internal const uint WM_NCMOUSEMOVE = 0x00A0u;

        internal const uint WM_MOUSEMOVE = 0x0200u;

        internal const uint WM_NCLBUTTONDOWN = 0x00A1u;

        internal const uint WM_NCLBUTTONUP = 0x00A2u;

        internal const uint WM_NCRBUTTONUP = 0x00A5u;

        internal const uint WM_SYSCOMMAND = 0x0112u;

        internal const uint WM_SETCURSOR = 0x20u;

        internal const uint WM_NCMOUSELEAVE = 0x2A2u;

        internal const uint HTCLIENT = 0x00000001u;

        internal const uint HTCAPTION = 0x00000002u;

        internal const uint HTNOWHERE = 0x00000000u;

        internal const uint HTRIGHT = 0x0000000Bu;

        internal const uint HTLEFT = 0x0000000Au;

        internal const uint HTTOPLEFT = 0x0000000Du;

        internal const uint HTTOPRIGHT = 0x0000000Eu;

        internal const uint HTBOTTOMRIGHT = 0x00000011u;

        internal const uint HTTOP = 0x0000000Cu;

        internal const uint HTBOTTOM = 0x0000000Fu;

        internal const uint HTBOTTOMLEFT = 0x00000010u;

        internal const uint HTMAXBUTTON = 0x00000009u;

        internal const uint SC_RESTORE = 0xF120u;

        internal const uint SC_MOVE = 0xF010u;

        internal const uint SC_SIZE = 0xF000u;

        internal const uint SC_MINIMIZE = 0xF020u;

        internal const uint SC_MAXIMIZE = 0xF030u;

        internal const uint SC_CLOSE = 0xF060u;

        [DefaultDllImportSearchPaths(DllImportSearchPath.System32)]
        [DllImport("GDI32", ExactSpelling = true)]
        [global::System.Runtime.Versioning.SupportedOSPlatform("windows5.0")]
        internal static extern Foundation.BOOL DeleteObject(Graphics.Gdi.HGDIOBJ ho);

        [DefaultDllImportSearchPaths(DllImportSearchPath.System32)]
        [DllImport("KERNEL32", ExactSpelling = true, SetLastError = true)]
        [global::System.Runtime.Versioning.SupportedOSPlatform("windows5.0")]
        internal static extern Foundation.BOOL CloseHandle(Foundation.HANDLE hObject);

        [DefaultDllImportSearchPaths(DllImportSearchPath.System32)]
        [DllImport("KERNEL32", ExactSpelling = true, SetLastError = true)]
        [global::System.Runtime.Versioning.SupportedOSPlatform("windows5.1.2600")]
        internal static extern Foundation.BOOL FreeLibrary(Foundation.HMODULE hLibModule);

        /// <summary>
        /// The <c>GetDpiForWindow</c> function returns the effective DPI for a window. This DPI value can be used to scale
        /// UI content inside the window.
        /// </summary>
        /// <remarks>
        /// <para>This function can return 0 in the following cases:</para>
        /// <para><list type="bullet">
        /// <item>
        /// <description>
        /// Passing in an invalid <i>hwnd</i>.
        /// </description>
        /// </item>
        /// <item>
        /// <description>Passing in a handle to a menu.</description>
        /// </item>
        /// </list></para>
        /// </remarks>
        [DefaultDllImportSearchPaths(DllImportSearchPath.System32)]
        [DllImport("USER32", ExactSpelling = true)]
        [global::System.Runtime.Versioning.SupportedOSPlatform("windows10.0.14393")]
        internal static extern uint GetDpiForWindow(Foundation.HWND hwnd);

        /// <summary>
        /// Retrieves the specified system metric or system configuration setting for the specified DPI. Note that all
        /// dimensions retrieved by GetSystemMetricsForDpi are in pixels.
        /// </summary>
        [DefaultDllImportSearchPaths(DllImportSearchPath.System32)]
        [DllImport("USER32", ExactSpelling = true, SetLastError = true)]
        [global::System.Runtime.Versioning.SupportedOSPlatform("windows10.0.14393")]
        internal static extern int GetSystemMetricsForDpi(UI.WindowsAndMessaging.SYSTEM_METRICS_INDEX nIndex, uint dpi);

        [DefaultDllImportSearchPaths(DllImportSearchPath.System32)]
        [DllImport("USER32", ExactSpelling = true, SetLastError = true)]
        [global::System.Runtime.Versioning.SupportedOSPlatform("windows5.0")]
        internal static extern Foundation.BOOL GetWindowPlacement(Foundation.HWND hWnd, UI.WindowsAndMessaging.WINDOWPLACEMENT* lpwndpl);

        [DefaultDllImportSearchPaths(DllImportSearchPath.System32)]
        [DllImport("USER32", EntryPoint = "DefWindowProcW", ExactSpelling = true)]
        [global::System.Runtime.Versioning.SupportedOSPlatform("windows5.0")]
        internal static extern Foundation.LRESULT DefWindowProc(Foundation.HWND hWnd, uint Msg, Foundation.WPARAM wParam, Foundation.LPARAM lParam);

        [DefaultDllImportSearchPaths(DllImportSearchPath.System32)]
        [DllImport("USER32", ExactSpelling = true, SetLastError = true)]
        [global::System.Runtime.Versioning.SupportedOSPlatform("windows5.0")]
        internal static extern Foundation.BOOL GetClientRect(Foundation.HWND hWnd, Foundation.RECT* lpRect);

        [DefaultDllImportSearchPaths(DllImportSearchPath.System32)]
        [DllImport("USER32", ExactSpelling = true)]
        [global::System.Runtime.Versioning.SupportedOSPlatform("windows5.0")]
        internal static extern Foundation.BOOL ScreenToClient(Foundation.HWND hWnd, global::System.Drawing.Point* lpPoint);

        [DefaultDllImportSearchPaths(DllImportSearchPath.System32)]
        [DllImport("USER32", ExactSpelling = true, SetLastError = true)]
        [global::System.Runtime.Versioning.SupportedOSPlatform("windows5.0")]
        internal static extern Foundation.BOOL SetWindowPos(Foundation.HWND hWnd, Foundation.HWND hWndInsertAfter, int X, int Y, int cx, int cy, UI.WindowsAndMessaging.SET_WINDOW_POS_FLAGS uFlags);

        [DefaultDllImportSearchPaths(DllImportSearchPath.System32)]
        [DllImport("USER32", ExactSpelling = true)]
        [global::System.Runtime.Versioning.SupportedOSPlatform("windows5.0")]
        internal static extern Foundation.BOOL InvalidateRect(Foundation.HWND hWnd, [Optional] Foundation.RECT* lpRect, Foundation.BOOL bErase);

        [DefaultDllImportSearchPaths(DllImportSearchPath.System32)]
        [DllImport("USER32", ExactSpelling = true, SetLastError = true)]
        [global::System.Runtime.Versioning.SupportedOSPlatform("windows5.0")]
        internal static extern Foundation.BOOL GetCursorPos(global::System.Drawing.Point* lpPoint);

        [DefaultDllImportSearchPaths(DllImportSearchPath.System32)]
        [DllImport("USER32", EntryPoint = "PostMessageW", ExactSpelling = true, SetLastError = true)]
        [global::System.Runtime.Versioning.SupportedOSPlatform("windows5.0")]
        internal static extern Foundation.BOOL PostMessage(Foundation.HWND hWnd, uint Msg, Foundation.WPARAM wParam, Foundation.LPARAM lParam);

        [DefaultDllImportSearchPaths(DllImportSearchPath.System32)]
        [DllImport("USER32", ExactSpelling = true)]
        [global::System.Runtime.Versioning.SupportedOSPlatform("windows5.0")]
        internal static extern Foundation.BOOL ShowWindow(Foundation.HWND hWnd, UI.WindowsAndMessaging.SHOW_WINDOW_CMD nCmdShow);

        [DefaultDllImportSearchPaths(DllImportSearchPath.System32)]
        [DllImport("USER32", ExactSpelling = true)]
        [global::System.Runtime.Versioning.SupportedOSPlatform("windows5.0")]
        internal static extern Graphics.Gdi.HDC BeginPaint(Foundation.HWND hWnd, Graphics.Gdi.PAINTSTRUCT* lpPaint);

        [DefaultDllImportSearchPaths(DllImportSearchPath.System32)]
        [DllImport("USER32", ExactSpelling = true)]
        [global::System.Runtime.Versioning.SupportedOSPlatform("windows5.0")]
        internal static extern Foundation.BOOL EndPaint(Foundation.HWND hWnd, Graphics.Gdi.PAINTSTRUCT* lpPaint);

        [DefaultDllImportSearchPaths(DllImportSearchPath.System32)]
        [DllImport("USER32", ExactSpelling = true)]
        [global::System.Runtime.Versioning.SupportedOSPlatform("windows5.0")]
        internal static extern Foundation.HWND GetFocus();

        [DefaultDllImportSearchPaths(DllImportSearchPath.System32)]
        [DllImport("USER32", ExactSpelling = true)]
        [global::System.Runtime.Versioning.SupportedOSPlatform("windows5.0")]
        internal static extern Foundation.BOOL IsZoomed(Foundation.HWND hWnd);

        [DefaultDllImportSearchPaths(DllImportSearchPath.System32)]
        [DllImport("USER32", ExactSpelling = true, SetLastError = true)]
        [global::System.Runtime.Versioning.SupportedOSPlatform("windows5.0")]
        internal static extern Foundation.BOOL DestroyMenu(UI.WindowsAndMessaging.HMENU hMenu);

        [DefaultDllImportSearchPaths(DllImportSearchPath.System32)]
        [DllImport("USER32", ExactSpelling = true)]
        [global::System.Runtime.Versioning.SupportedOSPlatform("windows5.0")]
        internal static extern UI.WindowsAndMessaging.HMENU GetSystemMenu(Foundation.HWND hWnd, Foundation.BOOL bRevert);

        [global::System.Runtime.Versioning.SupportedOSPlatform("windows5.0")]
        internal static DestroyMenuSafeHandle GetSystemMenu_SafeHandle(Foundation.HWND hWnd, Foundation.BOOL bRevert)
            => new DestroyMenuSafeHandle((nint)GetSystemMenu(hWnd, bRevert), ownsHandle: true);

        [DefaultDllImportSearchPaths(DllImportSearchPath.System32)]
        [DllImport("USER32", ExactSpelling = true)]
        [global::System.Runtime.Versioning.SupportedOSPlatform("windows5.0")]
        internal static extern Foundation.BOOL EnableMenuItem(UI.WindowsAndMessaging.HMENU hMenu, uint uIDEnableItem, UI.WindowsAndMessaging.MENU_ITEM_FLAGS uEnable);

        [global::System.Runtime.Versioning.SupportedOSPlatform("windows5.0")]
        internal static Foundation.BOOL EnableMenuItem(SafeHandle hMenu, uint uIDEnableItem, UI.WindowsAndMessaging.MENU_ITEM_FLAGS uEnable)
        {
            bool hMenu_gotRef = false;
            try
            {
                UI.WindowsAndMessaging.HMENU _local_hMenu;
                if (hMenu is not null)
                {
                    hMenu.DangerousAddRef(ref hMenu_gotRef);
                    _local_hMenu = (UI.WindowsAndMessaging.HMENU)hMenu.DangerousGetHandle();
                }
                else
                {
                    throw new ArgumentNullException("hMenu");
                }
                return EnableMenuItem(_local_hMenu, uIDEnableItem, uEnable);
            }
            finally
            {
                if (hMenu_gotRef)
                    hMenu.DangerousRelease();
            }
        }

        [DefaultDllImportSearchPaths(DllImportSearchPath.System32)]
        [DllImport("USER32", EntryPoint = "InsertMenuItemW", ExactSpelling = true, SetLastError = true)]
        [global::System.Runtime.Versioning.SupportedOSPlatform("windows5.0")]
        internal static extern Foundation.BOOL InsertMenuItem(UI.WindowsAndMessaging.HMENU hmenu, uint item, Foundation.BOOL fByPosition, UI.WindowsAndMessaging.MENUITEMINFOW* lpmi);

        [global::System.Runtime.Versioning.SupportedOSPlatform("windows5.0")]
        internal static Foundation.BOOL InsertMenuItem(SafeHandle hmenu, uint item, Foundation.BOOL fByPosition, in UI.WindowsAndMessaging.MENUITEMINFOW lpmi)
        {
            bool hmenu_gotRef = false;
            try
            {
                fixed (UI.WindowsAndMessaging.MENUITEMINFOW* _local_lpmi = &lpmi)
                {
                    UI.WindowsAndMessaging.HMENU _local_hmenu;
                    if (hmenu is not null)
                    {
                        hmenu.DangerousAddRef(ref hmenu_gotRef);
                        _local_hmenu = (UI.WindowsAndMessaging.HMENU)hmenu.DangerousGetHandle();
                    }
                    else
                    {
                        throw new ArgumentNullException("hmenu");
                    }
                    return InsertMenuItem(_local_hmenu, item, fByPosition, _local_lpmi);
                }
            }
            finally
            {
                if (hmenu_gotRef)
                    hmenu.DangerousRelease();
            }
        }

        [DefaultDllImportSearchPaths(DllImportSearchPath.System32)]
        [DllImport("USER32", EntryPoint = "SetMenuItemInfoW", ExactSpelling = true, SetLastError = true)]
        [global::System.Runtime.Versioning.SupportedOSPlatform("windows5.0")]
        internal static extern Foundation.BOOL SetMenuItemInfo(UI.WindowsAndMessaging.HMENU hmenu, uint item, Foundation.BOOL fByPositon, UI.WindowsAndMessaging.MENUITEMINFOW* lpmii);

        [global::System.Runtime.Versioning.SupportedOSPlatform("windows5.0")]
        internal static Foundation.BOOL SetMenuItemInfo(SafeHandle hmenu, uint item, Foundation.BOOL fByPositon, in UI.WindowsAndMessaging.MENUITEMINFOW lpmii)
        {
            bool hmenu_gotRef = false;
            try
            {
                fixed (UI.WindowsAndMessaging.MENUITEMINFOW* _local_lpmii = &lpmii)
                {
                    UI.WindowsAndMessaging.HMENU _local_hmenu;
                    if (hmenu is not null)
                    {
                        hmenu.DangerousAddRef(ref hmenu_gotRef);
                        _local_hmenu = (UI.WindowsAndMessaging.HMENU)hmenu.DangerousGetHandle();
                    }
                    else
                    {
                        throw new ArgumentNullException("hmenu");
                    }
                    return SetMenuItemInfo(_local_hmenu, item, fByPositon, _local_lpmii);
                }
            }
            finally
            {
                if (hmenu_gotRef)
                    hmenu.DangerousRelease();
            }
        }

        [DefaultDllImportSearchPaths(DllImportSearchPath.System32)]
        [DllImport("USER32", ExactSpelling = true, SetLastError = true)]
        [global::System.Runtime.Versioning.SupportedOSPlatform("windows5.0")]
        internal static extern Foundation.BOOL TrackPopupMenu(UI.WindowsAndMessaging.HMENU hMenu, UI.WindowsAndMessaging.TRACK_POPUP_MENU_FLAGS uFlags, int x, int y, int nReserved, Foundation.HWND hWnd, [Optional] Foundation.RECT* prcRect);

        [DefaultDllImportSearchPaths(DllImportSearchPath.System32)]
        [DllImport("USER32", ExactSpelling = true, SetLastError = true)]
        [global::System.Runtime.Versioning.SupportedOSPlatform("windows5.0")]
        internal static extern Foundation.BOOL DestroyCursor(UI.WindowsAndMessaging.HCURSOR hCursor);

        [DefaultDllImportSearchPaths(DllImportSearchPath.System32)]
        [DllImport("USER32", ExactSpelling = true, SetLastError = true)]
        [global::System.Runtime.Versioning.SupportedOSPlatform("windows5.0")]
        internal static extern Foundation.BOOL DestroyIcon(UI.WindowsAndMessaging.HICON hIcon);

        /// <summary>
        /// Sets the cursor shape.
        /// </summary>
        /// <remarks>
        /// The cursor is set only if the new cursor is different from the previous cursor; otherwise, <c>SetCursor</c> returns immediately.
        /// </remarks>
        [DefaultDllImportSearchPaths(DllImportSearchPath.System32)]
        [DllImport("USER32", ExactSpelling = true)]
        [global::System.Runtime.Versioning.SupportedOSPlatform("windows5.0")]
        internal static extern UI.WindowsAndMessaging.HCURSOR SetCursor(UI.WindowsAndMessaging.HCURSOR hCursor);

        [global::System.Runtime.Versioning.SupportedOSPlatform("windows5.0")]
        internal static DestroyCursorSafeHandle SetCursor(SafeHandle hCursor)
        {
            bool hCursor_gotRef = false;
            try
            {
                UI.WindowsAndMessaging.HCURSOR _local_hCursor;
                if (hCursor is not null)
                {
                    hCursor.DangerousAddRef(ref hCursor_gotRef);
                    _local_hCursor = (UI.WindowsAndMessaging.HCURSOR)hCursor.DangerousGetHandle();
                }
                else
                {
                    _local_hCursor = (UI.WindowsAndMessaging.HCURSOR)new IntPtr(0L);
                }
                return new DestroyCursorSafeHandle((nint)SetCursor(_local_hCursor), ownsHandle: true);
            }
            finally
            {
                if (hCursor_gotRef)
                    hCursor.DangerousRelease();
            }
        }

        [DefaultDllImportSearchPaths(DllImportSearchPath.System32)]
        [DllImport("USER32", EntryPoint = "LoadCursorW", ExactSpelling = true, SetLastError = true)]
        [global::System.Runtime.Versioning.SupportedOSPlatform("windows5.0")]
        internal static extern UI.WindowsAndMessaging.HCURSOR LoadCursor(Foundation.HINSTANCE hInstance, Foundation.PCWSTR lpCursorName);

        [global::System.Runtime.Versioning.SupportedOSPlatform("windows5.0")]
        internal static DestroyCursorSafeHandle LoadCursor(SafeHandle hInstance, string lpCursorName)
        {
            bool hInstance_gotRef = false;
            try
            {
                fixed (char* _local_lpCursorName = lpCursorName)
                {
                    Foundation.HINSTANCE _local_hInstance;
                    if (hInstance is not null)
                    {
                        hInstance.DangerousAddRef(ref hInstance_gotRef);
                        _local_hInstance = (Foundation.HINSTANCE)hInstance.DangerousGetHandle();
                    }
                    else
                    {
                        _local_hInstance = (Foundation.HINSTANCE)new IntPtr(0L);
                    }
                    return new DestroyCursorSafeHandle((nint)LoadCursor(_local_hInstance, (Foundation.PCWSTR)_local_lpCursorName), ownsHandle: false);
                }
            }
            finally
            {
                if (hInstance_gotRef)
                    hInstance.DangerousRelease();
            }
        }

        [DefaultDllImportSearchPaths(DllImportSearchPath.System32)]
        [DllImport("UXTHEME", ExactSpelling = true)]
        [global::System.Runtime.Versioning.SupportedOSPlatform("windows6.0.6000")]
        internal static extern Foundation.HRESULT CloseThemeData(UI.Controls.HTHEME hTheme);

        /// <summary>
        /// Opens the theme data for a window and its associated class.
        /// </summary>
        [DefaultDllImportSearchPaths(DllImportSearchPath.System32)]
        [DllImport("UXTHEME", ExactSpelling = true)]
        [global::System.Runtime.Versioning.SupportedOSPlatform("windows6.0.6000")]
        internal static extern UI.Controls.HTHEME OpenThemeData(Foundation.HWND hwnd, Foundation.PCWSTR pszClassList);

        [global::System.Runtime.Versioning.SupportedOSPlatform("windows6.0.6000")]
        internal static CloseThemeDataSafeHandle OpenThemeData(Foundation.HWND hwnd, string pszClassList)
        {
            fixed (char* _local_pszClassList = pszClassList)
            {
                return new CloseThemeDataSafeHandle((nint)OpenThemeData(hwnd, (Foundation.PCWSTR)_local_pszClassList), ownsHandle: true);
            }
        }

        /// <summary>
        /// Retrieves the visual style size of the specified part.
        /// </summary>
        [DefaultDllImportSearchPaths(DllImportSearchPath.System32)]
        [DllImport("UXTHEME", ExactSpelling = true)]
        [global::System.Runtime.Versioning.SupportedOSPlatform("windows6.0.6000")]
        internal static extern Foundation.HRESULT GetThemePartSize(UI.Controls.HTHEME hTheme, Graphics.Gdi.HDC hdc, int iPartId, int iStateId, [Optional] Foundation.RECT* prc, UI.Controls.THEMESIZE eSize, Foundation.SIZE* psz);

        /// <inheritdoc cref="GetWindowPlacement(Foundation.HWND,UI.WindowsAndMessaging.WINDOWPLACEMENT*)"/>
        [global::System.Runtime.Versioning.SupportedOSPlatform("windows5.0")]
        internal static Foundation.BOOL GetWindowPlacement(Foundation.HWND hWnd, ref UI.WindowsAndMessaging.WINDOWPLACEMENT lpwndpl)
        {
            fixed (UI.WindowsAndMessaging.WINDOWPLACEMENT* lpwndpl_local = &lpwndpl)
            {
                return GetWindowPlacement(hWnd, lpwndpl_local);
            }
        }

        /// <inheritdoc cref="GetClientRect(Foundation.HWND,Foundation.RECT*)"/>
        [global::System.Runtime.Versioning.SupportedOSPlatform("windows5.0")]
        internal static Foundation.BOOL GetClientRect(Foundation.HWND hWnd, out Foundation.RECT lpRect)
        {
            fixed (Foundation.RECT* lpRect_local = &lpRect)
            {
                return GetClientRect(hWnd, lpRect_local);
            }
        }

        /// <inheritdoc cref="ScreenToClient(Foundation.HWND,global::System.Drawing.Point*)"/>
        [global::System.Runtime.Versioning.SupportedOSPlatform("windows5.0")]
        internal static Foundation.BOOL ScreenToClient(Foundation.HWND hWnd, ref global::System.Drawing.Point lpPoint)
        {
            fixed (global::System.Drawing.Point* lpPoint_local = &lpPoint)
            {
                return ScreenToClient(hWnd, lpPoint_local);
            }
        }

        /// <inheritdoc cref="GetCursorPos(global::System.Drawing.Point*)"/>
        [global::System.Runtime.Versioning.SupportedOSPlatform("windows5.0")]
        internal static Foundation.BOOL GetCursorPos(out global::System.Drawing.Point lpPoint)
        {
            fixed (global::System.Drawing.Point* lpPoint_local = &lpPoint)
            {
                return GetCursorPos(lpPoint_local);
            }
        }

        /// <inheritdoc cref="BeginPaint(Foundation.HWND,Graphics.Gdi.PAINTSTRUCT*)"/>
        [global::System.Runtime.Versioning.SupportedOSPlatform("windows5.0")]
        internal static Graphics.Gdi.HDC BeginPaint(Foundation.HWND hWnd, out Graphics.Gdi.PAINTSTRUCT lpPaint)
        {
            fixed (Graphics.Gdi.PAINTSTRUCT* lpPaint_local = &lpPaint)
            {
                return BeginPaint(hWnd, lpPaint_local);
            }
        }

        /// <inheritdoc cref="EndPaint(Foundation.HWND,Graphics.Gdi.PAINTSTRUCT*)"/>
        [global::System.Runtime.Versioning.SupportedOSPlatform("windows5.0")]
        internal static Foundation.BOOL EndPaint(Foundation.HWND hWnd, in Graphics.Gdi.PAINTSTRUCT lpPaint)
        {
            fixed (Graphics.Gdi.PAINTSTRUCT* lpPaint_local = &lpPaint)
            {
                return EndPaint(hWnd, lpPaint_local);
            }
        }

        internal static readonly Foundation.PCWSTR IDC_ARROW = (Foundation.PCWSTR)(char*)(nint)32512;
    }
}
namespace Windows.Win32.Graphics.Gdi
{
    /// <summary>A handle to a bitmap.</summary>
    [DebuggerDisplay("{" + nameof(Value) + "}")]
    [GeneratedCode("Microsoft.Windows.CsWin32", "0.3.183+73e6125f79.RR")]
    internal readonly unsafe struct HBITMAP : IEquatable<HBITMAP>
    {
        /// <summary>A handle to the bitmap.</summary>
        internal readonly void* Value;

        /// <summary>Initializes a new instance of the <see cref="HBITMAP" /> struct.</summary>
        /// <param name="value">A handle to the bitmap.</param>
        internal HBITMAP(void* value)
        {
            Value = value;
        }

        /// <summary>Initializes a new instance of the <see cref="HBITMAP" /> struct.</summary>
        /// <param name="value">A handle to the bitmap.</param>
        internal HBITMAP(nint value) : this((void*)value)
        {
        }

        public static implicit operator void*(HBITMAP value) => value.Value;

        public static explicit operator HBITMAP(void* value) => new HBITMAP(value);

        /// <inheritdoc/>
        public static bool operator ==(HBITMAP left, HBITMAP right) => left.Value == right.Value;

        /// <inheritdoc/>
        public static bool operator !=(HBITMAP left, HBITMAP right) => !(left == right);

        /// <inheritdoc cref="IEquatable{T}.Equals(T)"/>
        public bool Equals(HBITMAP other) => Value == other.Value;

        /// <inheritdoc/>
        public override bool Equals(object obj) => obj is HBITMAP other && Equals(other);

        /// <inheritdoc/>
        public override int GetHashCode() => unchecked((int)Value);

        /// <inheritdoc/>
        public override string ToString() => $"0x{unchecked((nuint)Value):x}";

        /// <summary>Gets the <see cref="HBITMAP"/> that represents a null handle.</summary>
        internal static HBITMAP Null => new HBITMAP();

        /// <summary>Gets a value indicating whether this instance is a null handle.</summary>
        internal bool IsNull => unchecked((nuint)(nint)Value) == 0;

        public static implicit operator nint(HBITMAP value) => (nint)value.Value;

        public static explicit operator HBITMAP(nint value) => new HBITMAP((void*)value);

        public static explicit operator HBITMAP(nuint value) => new HBITMAP((void*)value);

        public static implicit operator HGDIOBJ(HBITMAP value) => new HGDIOBJ(value.Value);
    }

    /// <summary>Specifies a device context (DC).</summary>
    [DebuggerDisplay("{" + nameof(Value) + "}")]
    [GeneratedCode("Microsoft.Windows.CsWin32", "0.3.183+73e6125f79.RR")]
    internal readonly unsafe struct HDC : IEquatable<HDC>
    {
        /// <summary>The device context (DC).</summary>
        internal readonly void* Value;

        /// <summary>Initializes a new instance of the <see cref="HDC" /> struct.</summary>
        /// <param name="value">The device context (DC).</param>
        internal HDC(void* value)
        {
            Value = value;
        }

        /// <summary>Initializes a new instance of the <see cref="HDC" /> struct.</summary>
        /// <param name="value">The device context (DC).</param>
        internal HDC(nint value) : this((void*)value)
        {
        }

        public static implicit operator void*(HDC value) => value.Value;

        public static explicit operator HDC(void* value) => new HDC(value);

        /// <inheritdoc/>
        public static bool operator ==(HDC left, HDC right) => left.Value == right.Value;

        /// <inheritdoc/>
        public static bool operator !=(HDC left, HDC right) => !(left == right);

        /// <inheritdoc cref="IEquatable{T}.Equals(T)"/>
        public bool Equals(HDC other) => Value == other.Value;

        /// <inheritdoc/>
        public override bool Equals(object obj) => obj is HDC other && Equals(other);

        /// <inheritdoc/>
        public override int GetHashCode() => unchecked((int)Value);

        /// <inheritdoc/>
        public override string ToString() => $"0x{unchecked((nuint)Value):x}";

        /// <summary>Gets the <see cref="HDC"/> that represents a null handle.</summary>
        internal static HDC Null => new HDC();

        /// <summary>Gets a value indicating whether this instance is a null handle.</summary>
        internal bool IsNull => unchecked((nuint)(nint)Value) == 0;

        public static implicit operator nint(HDC value) => (nint)value.Value;

        public static explicit operator HDC(nint value) => new HDC((void*)value);

        public static explicit operator HDC(nuint value) => new HDC((void*)value);
    }
}
