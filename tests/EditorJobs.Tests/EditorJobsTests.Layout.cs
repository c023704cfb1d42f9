using System;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using VL.HDE.Forms;
using VL.UI.Forms;
using WeifenLuo.WinFormsUI.Docking;
using Xunit;
using static EditorJobs.Tests.EditorHost;

namespace EditorJobs.Tests
{
    public partial class EditorJobsTests
    {
        static void StripMouse(ToolStrip strip, string what, Point p) =>
            typeof(Control).GetMethod("On" + what, BindingFlags.Instance | BindingFlags.NonPublic, null, new[] { typeof(MouseEventArgs) }, null)
                .Invoke(strip, new object[] { new MouseEventArgs(what == "MouseMove" ? MouseButtons.None : MouseButtons.Left, 1, p.X, p.Y, 0) });

        /// <summary>
        /// The editor's first start (no layout file: the template's layout): a click in the middle of the navigation bar's quad
        /// button (its art is blank, its size the code's 22 x 22) opens the quad menu, whose submenus draw as the menu does;
        /// Windows → Console docks the console beside the patch, which stays in front.
        /// </summary>
        [Fact]
        public void TheQuadButtonOpensTheQuadMenuAndTheConsoleDocksBesideThePatch()
        {
            editor.Run(async e =>
            {
                var sm = e.SessionManager;
                var view = e.TheCanvasView();
                var strip = (ToolStrip)Get(sm.EditorControl.NavigationMenu, "MainToolStrip");
                var quad = (ToolStripDropDownButton)Get(sm.EditorControl.NavigationMenu, "QuadButton");
                Assert.Equal(new Size(22, 22), quad.Bounds.Size);

                var center = new Point(quad.Bounds.X + quad.Bounds.Width / 2, quad.Bounds.Y + quad.Bounds.Height / 2);
                StripMouse(strip, "MouseMove", center);
                StripMouse(strip, "MouseDown", center);
                StripMouse(strip, "MouseUp", center);
                Assert.True(await Until(() => quad.DropDown.Visible), "no quad menu");
                var windows = quad.DropDownItems.OfType<ToolStripMenuItem>().Single(i => i.Text == "Windows");
                windows.ShowDropDown();
                Assert.True(await Until(() => windows.DropDown.Visible), "no Windows submenu");
                Assert.Same(strip.Renderer, windows.DropDown.Renderer);

                windows.DropDownItems.OfType<ToolStripMenuItem>().Single(i => i.Text == "Console").PerformClick();
                quad.HideDropDown();
                Assert.True(await Until(() => sm.IsConsoleVisible), "no console window");
                var console = sm.GetForm<ConsoleForm>();
                Assert.Equal(DockState.DockRight, console.DockState);
                Assert.Same(view, sm.EditorControl.SelectedCanvasView);
                console.Close();
                Assert.True(await Until(() => !sm.IsConsoleVisible), "console not closed");
            });
        }
    }
}
