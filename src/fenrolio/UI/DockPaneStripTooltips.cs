using System;
using System.Drawing;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using WeifenLuo.WinFormsUI.Docking;

namespace VL.HDE.PatchEditor
{
    /// <summary>
    /// The tab strip's tooltip hooks OnShowTooltip / OnHideTooltip that EditorControl sets (DockPanelSuite 3.1.1's
    /// DockPaneStripBase has none). Setting one follows the strip's mouse: moving onto a tab calls OnShowTooltip
    /// with the screen point and the tab content's ToolTipText, moving off it or leaving the strip calls OnHideTooltip.
    /// </summary>
    static class DockPaneStripTooltips
    {
        sealed class Hooks
        {
            public Action<Point, string> Show;
            public Action Hide;
            public int Tab = -1;
        }

        static readonly ConditionalWeakTable<DockPaneStripBase, Hooks> hooks = new ConditionalWeakTable<DockPaneStripBase, Hooks>();

        // protected internal abstract int HitTest(Point): the index of the tab under the point, or -1.
        static readonly MethodInfo hitTest = typeof(DockPaneStripBase).GetMethod("HitTest", BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public, null, new[] { typeof(Point) }, null);

        extension(DockPaneStripBase strip)
        {
            public Action<Point, string> OnShowTooltip
            {
                get => GetHooks(strip).Show;
                set => GetHooks(strip).Show = value;
            }

            public Action OnHideTooltip
            {
                get => GetHooks(strip).Hide;
                set => GetHooks(strip).Hide = value;
            }
        }

        static Hooks GetHooks(DockPaneStripBase strip)
        {
            if (hooks.TryGetValue(strip, out var h))
                return h;

            h = hooks.GetValue(strip, _ => new Hooks());
            strip.MouseMove += (s, e) =>
            {
                var tab = (int)hitTest.Invoke(strip, new object[] { e.Location });
                if (tab == h.Tab)
                    return;

                if (h.Tab >= 0)
                    h.Hide?.Invoke();
                h.Tab = tab;

                var contents = (strip.Parent as DockPane)?.DisplayingContents;
                if (tab >= 0 && contents != null && tab < contents.Count)
                {
                    var tip = contents[tab].DockHandler.ToolTipText;
                    if (!string.IsNullOrEmpty(tip))
                        h.Show?.Invoke(strip.PointToScreen(e.Location), tip);
                }
            };
            strip.MouseLeave += (s, e) =>
            {
                if (h.Tab >= 0)
                    h.Hide?.Invoke();
                h.Tab = -1;
            };
            return h;
        }
    }
}
