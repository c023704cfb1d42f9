using System;
using System.Reflection;
using System.Windows.Forms;

namespace VL.UI.Core
{
    /// <summary>
    /// Lets the mouse wheel scroll drop down menus that hold more items than fit on the screen (EditorControl
    /// enables it; a patch can switch it off and on again with Enable). The wheel turns over an open menu become
    /// the menu's own scroll steps (ToolStripDropDownMenu's internal ScrollInternal(bool up) of Microsoft's
    /// WinForms); Mono's WinForms menus do not scroll at all, there the wheel is left to the menu as before.
    /// </summary>
    public static class DropDownMenuScrollWheelHandler
    {
        const int WM_MOUSEWHEEL = 0x020A;

        static readonly MethodInfo scrollInternal = typeof(ToolStripDropDownMenu).GetMethod("ScrollInternal",
            BindingFlags.Instance | BindingFlags.NonPublic, null, new[] { typeof(bool) }, null);

        static readonly Filter filter = new Filter();
        static bool enabled;

        public static void Enable(bool enable)
        {
            if (enable == enabled)
                return;
            enabled = enable;
            if (enable)
                Application.AddMessageFilter(filter);
            else
                Application.RemoveMessageFilter(filter);
        }

        sealed class Filter : IMessageFilter
        {
            public bool PreFilterMessage(ref Message m)
            {
                if (m.Msg != WM_MOUSEWHEEL || scrollInternal is null)
                    return false;

                var menu = Control.FromHandle(m.HWnd) as ToolStripDropDownMenu;
                if (menu is null || !menu.Visible)
                    return false;

                // High word of wParam: the wheel delta, positive when turned away from the user (scroll up).
                var delta = (short)((long)m.WParam >> 16);
                scrollInternal.Invoke(menu, new object[] { delta > 0 });
                return true;
            }
        }
    }
}
