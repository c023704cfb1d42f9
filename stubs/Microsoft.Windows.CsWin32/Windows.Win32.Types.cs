// Stand-in for the interop types that the Microsoft.Windows.CsWin32 source generator (not served) emits
// beside 026's generated Windows.Win32.cs (PInvoke): handles, RECT/SIZE/POINT-like structs, enums and the
// SafeHandle wrappers that its friendly overloads return. Same names, layouts and values as Win32;
// compiled into the assembly that holds Windows.Win32.cs, since all of it is internal.
#pragma warning disable
using global::System;
using global::System.Runtime.InteropServices;

namespace Windows.Win32.Foundation
{
    internal readonly struct BOOL
    {
        internal readonly int Value;
        internal BOOL(bool value) => Value = value ? 1 : 0;
        internal BOOL(int value) => Value = value;
        public static implicit operator bool(BOOL value) => value.Value != 0;
        public static implicit operator BOOL(bool value) => new BOOL(value);
        public static explicit operator BOOL(int value) => new BOOL(value);
    }

    /// <summary>
    /// The generated handle structs also carry ==, !=, Equals, Null and IsNull. This stub gives
    /// HANDLE, HMODULE, HINSTANCE, HGDIOBJ, HMENU, HCURSOR, HICON and HTHEME only the pointer field
    /// and the nint conversions, so code can compare them only through their nint values.
    /// </summary>
    internal readonly unsafe struct HANDLE
    {
        internal readonly void* Value;
        internal HANDLE(void* value) => Value = value;
        public static implicit operator nint(HANDLE value) => (nint)value.Value;
        public static explicit operator HANDLE(nint value) => new HANDLE((void*)value);
    }

    internal readonly unsafe struct HWND : IEquatable<HWND>
    {
        internal readonly void* Value;
        internal HWND(void* value) => Value = value;
        internal HWND(nint value) : this((void*)value) { }
        internal static HWND Null => default;
        internal bool IsNull => Value == null;
        public static implicit operator nint(HWND value) => (nint)value.Value;
        public static explicit operator HWND(nint value) => new HWND((void*)value);
        public static bool operator ==(HWND left, HWND right) => left.Value == right.Value;
        public static bool operator !=(HWND left, HWND right) => !(left == right);
        public bool Equals(HWND other) => Value == other.Value;
        public override bool Equals(object obj) => obj is HWND other && Equals(other);
        public override int GetHashCode() => unchecked((int)(nint)Value);
    }

    internal readonly unsafe struct HMODULE
    {
        internal readonly void* Value;
        internal HMODULE(void* value) => Value = value;
        public static implicit operator nint(HMODULE value) => (nint)value.Value;
        public static explicit operator HMODULE(nint value) => new HMODULE((void*)value);
    }

    internal readonly unsafe struct HINSTANCE
    {
        internal readonly void* Value;
        internal HINSTANCE(void* value) => Value = value;
        public static implicit operator nint(HINSTANCE value) => (nint)value.Value;
        public static explicit operator HINSTANCE(nint value) => new HINSTANCE((void*)value);
    }

    /// <summary>
    /// Only Succeeded and Failed are given here, while the generated HRESULT also has
    /// ThrowOnFailure, so code calling that method has nothing to bind to against this stub.
    /// </summary>
    internal readonly struct HRESULT
    {
        internal readonly int Value;
        internal HRESULT(int value) => Value = value;
        internal bool Succeeded => Value >= 0;
        internal bool Failed => Value < 0;
        public static implicit operator int(HRESULT value) => value.Value;
        public static explicit operator HRESULT(int value) => new HRESULT(value);
    }

    internal readonly struct WPARAM
    {
        internal readonly nuint Value;
        internal WPARAM(nuint value) => Value = value;
        public static implicit operator nuint(WPARAM value) => value.Value;
        public static implicit operator WPARAM(nuint value) => new WPARAM(value);
    }

    internal readonly struct LPARAM
    {
        internal readonly nint Value;
        internal LPARAM(nint value) => Value = value;
        public static implicit operator nint(LPARAM value) => value.Value;
        public static implicit operator LPARAM(nint value) => new LPARAM(value);
    }

    internal readonly struct LRESULT
    {
        internal readonly nint Value;
        internal LRESULT(nint value) => Value = value;
        public static implicit operator nint(LRESULT value) => value.Value;
        public static explicit operator LRESULT(nint value) => new LRESULT(value);
    }

    internal readonly unsafe struct PCWSTR
    {
        internal readonly char* Value;
        internal PCWSTR(char* value) => Value = value;
        public static implicit operator char*(PCWSTR value) => value.Value;
        public static implicit operator PCWSTR(char* value) => new PCWSTR(value);
        public override string ToString() => Value == null ? null : new string(Value);
    }

    internal struct RECT
    {
        internal int left;
        internal int top;
        internal int right;
        internal int bottom;
        internal RECT(int left, int top, int right, int bottom) { this.left = left; this.top = top; this.right = right; this.bottom = bottom; }
        internal int Width => right - left;
        internal int Height => bottom - top;
        public static implicit operator global::System.Drawing.Rectangle(RECT value) => global::System.Drawing.Rectangle.FromLTRB(value.left, value.top, value.right, value.bottom);
        public static implicit operator RECT(global::System.Drawing.Rectangle value) => new RECT(value.Left, value.Top, value.Right, value.Bottom);
    }

    internal struct SIZE
    {
        internal int cx;
        internal int cy;
    }
}

namespace Windows.Win32.Graphics.Gdi
{
    internal readonly unsafe struct HGDIOBJ
    {
        internal readonly void* Value;
        internal HGDIOBJ(void* value) => Value = value;
        public static implicit operator nint(HGDIOBJ value) => (nint)value.Value;
        public static explicit operator HGDIOBJ(nint value) => new HGDIOBJ((void*)value);
    }

    internal struct PAINTSTRUCT
    {
        internal HDC hdc;
        internal Foundation.BOOL fErase;
        internal Foundation.RECT rcPaint;
        internal Foundation.BOOL fRestore;
        internal Foundation.BOOL fIncUpdate;
        internal global::Windows.Win32.__byte_32 rgbReserved;
    }
}

namespace Windows.Win32.UI.WindowsAndMessaging
{
    internal readonly unsafe struct HMENU
    {
        internal readonly void* Value;
        internal HMENU(void* value) => Value = value;
        public static implicit operator nint(HMENU value) => (nint)value.Value;
        public static explicit operator HMENU(nint value) => new HMENU((void*)value);
    }

    internal readonly unsafe struct HCURSOR
    {
        internal readonly void* Value;
        internal HCURSOR(void* value) => Value = value;
        public static implicit operator nint(HCURSOR value) => (nint)value.Value;
        public static explicit operator HCURSOR(nint value) => new HCURSOR((void*)value);
    }

    internal readonly unsafe struct HICON
    {
        internal readonly void* Value;
        internal HICON(void* value) => Value = value;
        public static implicit operator nint(HICON value) => (nint)value.Value;
        public static explicit operator HICON(nint value) => new HICON((void*)value);
    }

    internal enum SHOW_WINDOW_CMD : int
    {
        SW_HIDE = 0, SW_SHOWNORMAL = 1, SW_NORMAL = 1, SW_SHOWMINIMIZED = 2, SW_SHOWMAXIMIZED = 3, SW_MAXIMIZE = 3,
        SW_SHOWNOACTIVATE = 4, SW_SHOW = 5, SW_MINIMIZE = 6, SW_SHOWMINNOACTIVE = 7, SW_SHOWNA = 8, SW_RESTORE = 9,
        SW_SHOWDEFAULT = 10, SW_FORCEMINIMIZE = 11,
    }

    internal enum SYSTEM_METRICS_INDEX : int
    {
        /// <summary>
        /// Only the listed members exist in this stub, with their Win32 values, whereas CsWin32
        /// emits the whole enum from the Win32 metadata. The flag and command enums below are cut
        /// down the same way.
        /// </summary>
        SM_CXSIZEFRAME = 32, SM_CYSIZEFRAME = 33, SM_CXFRAME = 32, SM_CYFRAME = 33, SM_CXPADDEDBORDER = 92, SM_CYCAPTION = 4,
    }

    [Flags]
    internal enum SET_WINDOW_POS_FLAGS : uint
    {
        SWP_NOSIZE = 0x0001, SWP_NOMOVE = 0x0002, SWP_NOZORDER = 0x0004, SWP_NOREDRAW = 0x0008, SWP_NOACTIVATE = 0x0010,
        SWP_FRAMECHANGED = 0x0020, SWP_DRAWFRAME = 0x0020, SWP_SHOWWINDOW = 0x0040, SWP_HIDEWINDOW = 0x0080,
        SWP_NOCOPYBITS = 0x0100, SWP_NOOWNERZORDER = 0x0200, SWP_NOSENDCHANGING = 0x0400, SWP_DEFERERASE = 0x2000,
        SWP_ASYNCWINDOWPOS = 0x4000,
    }

    [Flags]
    internal enum MENU_ITEM_FLAGS : uint
    {
        MF_BYCOMMAND = 0x0000, MF_ENABLED = 0x0000, MF_GRAYED = 0x0001, MF_DISABLED = 0x0002, MF_CHECKED = 0x0008,
        MF_POPUP = 0x0010, MF_BYPOSITION = 0x0400, MF_SEPARATOR = 0x0800,
    }

    [Flags]
    internal enum TRACK_POPUP_MENU_FLAGS : uint
    {
        TPM_LEFTBUTTON = 0x0000, TPM_RIGHTBUTTON = 0x0002, TPM_LEFTALIGN = 0x0000, TPM_CENTERALIGN = 0x0004,
        TPM_RIGHTALIGN = 0x0008, TPM_TOPALIGN = 0x0000, TPM_VCENTERALIGN = 0x0010, TPM_BOTTOMALIGN = 0x0020,
        TPM_NONOTIFY = 0x0080, TPM_RETURNCMD = 0x0100,
    }

    [Flags]
    internal enum MENU_ITEM_MASK : uint
    {
        MIIM_STATE = 0x0001, MIIM_ID = 0x0002, MIIM_SUBMENU = 0x0004, MIIM_CHECKMARKS = 0x0008, MIIM_TYPE = 0x0010,
        MIIM_DATA = 0x0020, MIIM_STRING = 0x0040, MIIM_BITMAP = 0x0080, MIIM_FTYPE = 0x0100,
    }

    internal unsafe struct MENUITEMINFOW
    {
        internal uint cbSize;
        internal MENU_ITEM_MASK fMask;
        internal uint fType;
        internal uint fState;
        internal uint wID;
        internal HMENU hSubMenu;
        internal global::Windows.Win32.Graphics.Gdi.HBITMAP hbmpChecked;
        internal global::Windows.Win32.Graphics.Gdi.HBITMAP hbmpUnchecked;
        internal nuint dwItemData;
        internal char* dwTypeData;
        internal uint cch;
        internal global::Windows.Win32.Graphics.Gdi.HBITMAP hbmpItem;
    }

    internal struct WINDOWPLACEMENT
    {
        internal uint length;
        internal uint flags;
        internal SHOW_WINDOW_CMD showCmd;
        internal global::System.Drawing.Point ptMinPosition;
        internal global::System.Drawing.Point ptMaxPosition;
        internal Foundation.RECT rcNormalPosition;
    }
}

namespace Windows.Win32.UI.Controls
{
    internal readonly unsafe struct HTHEME
    {
        internal readonly void* Value;
        internal HTHEME(void* value) => Value = value;
        public static implicit operator nint(HTHEME value) => (nint)value.Value;
        public static explicit operator HTHEME(nint value) => new HTHEME((void*)value);
    }

    internal enum THEMESIZE
    {
        TS_MIN = 0, TS_TRUE = 1, TS_DRAW = 2,
    }
}

namespace Windows.Win32
{
    /// <summary>Owns a cursor handle; DestroyCursor on release.</summary>
    internal class DestroyCursorSafeHandle : SafeHandle
    {
        internal DestroyCursorSafeHandle() : base(IntPtr.Zero, true) { }
        internal DestroyCursorSafeHandle(IntPtr preexistingHandle, bool ownsHandle = true) : base(IntPtr.Zero, ownsHandle) => SetHandle(preexistingHandle);
        public override bool IsInvalid => handle == IntPtr.Zero;
        protected override bool ReleaseHandle() => PInvoke.DestroyCursor((UI.WindowsAndMessaging.HCURSOR)handle);
    }

    /// <summary>Owns a menu handle; DestroyMenu on release.</summary>
    internal class DestroyMenuSafeHandle : SafeHandle
    {
        internal DestroyMenuSafeHandle() : base(IntPtr.Zero, true) { }
        internal DestroyMenuSafeHandle(IntPtr preexistingHandle, bool ownsHandle = true) : base(IntPtr.Zero, ownsHandle) => SetHandle(preexistingHandle);
        public override bool IsInvalid => handle == IntPtr.Zero;
        protected override bool ReleaseHandle() => PInvoke.DestroyMenu((UI.WindowsAndMessaging.HMENU)handle);
    }

    /// <summary>Owns a theme handle; CloseThemeData on release.</summary>
    internal class CloseThemeDataSafeHandle : SafeHandle
    {
        internal CloseThemeDataSafeHandle() : base(IntPtr.Zero, true) { }
        internal CloseThemeDataSafeHandle(IntPtr preexistingHandle, bool ownsHandle = true) : base(IntPtr.Zero, ownsHandle) => SetHandle(preexistingHandle);
        public override bool IsInvalid => handle == IntPtr.Zero;
        protected override bool ReleaseHandle() => PInvoke.CloseThemeData((UI.Controls.HTHEME)handle).Value >= 0;
    }
}

namespace Windows.Win32
{
    internal static unsafe partial class PInvoke
    {
        /// <summary>The friendly overload CsWin32 emits for GetThemePartSize (theme as SafeHandle, size as out).</summary>
        internal static Foundation.HRESULT GetThemePartSize(SafeHandle hTheme, Graphics.Gdi.HDC hdc, int iPartId, int iStateId, Foundation.RECT? prc, UI.Controls.THEMESIZE eSize, out Foundation.SIZE psz)
        {
            bool added = false;
            try
            {
                hTheme.DangerousAddRef(ref added);
                var rect = prc.GetValueOrDefault();
                fixed (Foundation.SIZE* size = &psz)
                    return GetThemePartSize((UI.Controls.HTHEME)hTheme.DangerousGetHandle(), hdc, iPartId, iStateId, prc.HasValue ? &rect : null, eSize, size);
            }
            finally
            {
                if (added)
                    hTheme.DangerousRelease();
            }
        }
    }
}
