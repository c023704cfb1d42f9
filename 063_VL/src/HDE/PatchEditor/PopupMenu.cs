/*
 * Shows an IMenuProvider's root entries as separate MenuForm windows placed around a screen point,
 * one window per root entry, and hides them again into a parent form. Setting Provider rebuilds
 * the windows and subscribes to the provider's updates, which refresh their enabled states; any
 * previous provider is unsubscribed first. Popup works on the windows built by the latest Provider
 * assignment, and HideTo runs whenever a window asks to hide. As a mouse event handler, it keeps
 * claiming events for itself until disposed.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using System.Linq;

using VL.Core.Viewer;
using VL.Lang.Menu;

namespace VL.HDE.PatchEditor
{
    //handles the display and hide states of instances of MenuForm
    public class PopupMenu : IDisposable, IMouseEventHandler
    {
        List<MenuForm> FLeafs = new List<MenuForm>();
        Form FParent;

        bool disposed;

        const int CPopUpOffsetX = 4;
        const int CInReachXPix = 25;
        const int CInReachYPix = 25;
        public bool ShowHeader = false;


        #region Provider handling
        IMenuProvider FProvider;
        public IMenuProvider Provider
        {
            set
            {
                if (FProvider != null)
                    FProvider.OnUpdate -= FProvider_OnUpdate;

                FProvider = value;

                if (FProvider != null)
                    FProvider.OnUpdate += FProvider_OnUpdate;

                UpdateMenuStrips();
            }
        }

        private void FProvider_OnUpdate()
        {
            foreach (var leaf in FLeafs)
                leaf.UpdateEnabledStates();
        }
        #endregion

        #region Dispose
        public void Dispose()
        {
            Dispose(true);
        }
        protected virtual void Dispose(bool disposing)
        {
            if (!disposed)
            {
                if (disposing)
                {
                    CleanupMenu();
                }
                disposed = true;
            }
        }
        #endregion

        void CleanupMenu()
        {
            // Windows are detached from the parent form, unsubscribed and disposed before the list
            // is cleared, so a rebuild or Dispose leaves no handlers on old windows.
            for (int i = FLeafs.Count - 1; i >= 0; i--)
            {
                var leaf = FLeafs[i];

                if (FParent != null)
                    FParent.Controls.Remove(leaf.Strip);

                leaf.OnHideMenu -= leaf_OnHideMenu;
                leaf.Dispose();
            }
            FLeafs.Clear();
        }

        void UpdateMenuStrips()
        {
            CleanupMenu();

            // Each root entry gets its own hidden MenuForm carrying the current ShowHeader
            // setting, so changing ShowHeader later only affects windows built after the next
            // Provider assignment.
            foreach (var root in FProvider.MenuEntries)
            {
                var leaf = new MenuForm();
                leaf.ShowHeader = ShowHeader;
                leaf.Root = root;
                leaf.OnHideMenu += leaf_OnHideMenu;
                leaf.Strip.Visible = false;
                FLeafs.Add(leaf);
            }
        }

        void leaf_OnHideMenu()
        {
            HideTo(FParent);
        }

        public void Popup(Form parent, Point p, bool popLeft = false)
        {
            FParent = parent;
            var displayOffsetX = CPopUpOffsetX;
            // A single window is placed 14 pixels to the right of the point and centered
            // vertically on it. With popLeft set, it goes to the left of the point and its
            // submenus open leftward.
            if (FLeafs.Count == 1) //do not display as rundkiel but just one to the right
            {
                displayOffsetX += 10;
                if (popLeft)
                {
                    FLeafs[0].SetBounds(p.X - FLeafs[0].Width - displayOffsetX, p.Y - FLeafs[0].Height / 2, FLeafs[0].Width, FLeafs[0].Height);
                    FLeafs[0].Strip.DefaultDropDownDirection = ToolStripDropDownDirection.Left;
                }
                else
                    FLeafs[0].SetBounds(p.X + displayOffsetX, p.Y - FLeafs[0].Height / 2, FLeafs[0].Width, FLeafs[0].Height);

                FLeafs[0].Show();
                FLeafs[0].Strip.Visible = true;
                return;
            }

            for (int i = 0; i < FLeafs.Count; i++)
            {
                // Several windows are spread around the point by the angle (i / n - 1/8) * 2π. The
                // sign of the sine puts a window left or right of the point, and the sign of the
                // cosine puts it below or above, with screen Y growing downward. With four
                // windows, index 0 lands below left, 1 below right, 2 above right and 3 above
                // left.
                var a = (((float)i / (float)FLeafs.Count) - 1 / 8d) * Math.PI * 2;

                Double sin = Math.Sin(a);
                Double cos = Math.Cos(a);

                int x;
                if (Math.Sign(sin) < 0)
                    x = -FLeafs[i].Width - displayOffsetX;
                else
                    x = displayOffsetX;

                int y;
                if (Math.Sign(cos) < 0)
                    y = -FLeafs[i].Height - displayOffsetX;
                else
                    y = displayOffsetX;

                if (y > cos)
                    FLeafs[i].HeaderOnTop = true;
                else
                    FLeafs[i].HeaderOnTop = false;

                FLeafs[i].SetBounds(p.X + x, p.Y + y, FLeafs[i].Width, FLeafs[i].Height);
                FLeafs[i].Show();
                FLeafs[i].Strip.Visible = true;
            }
        }

        public void HideTo(Form parent)
        {
            FParent = parent;
            foreach (var leaf in FLeafs)
            {
                // Each strip is returned to the parent's controls, and only visible windows are
                // hidden.
                if (FParent != null)
                    FParent.Controls.Add(leaf.Strip);

                if (leaf.Visible)
                {
                    leaf.Strip.Visible = false;
                    leaf.Hide();
                }
            }

            // Without a parent, the first open application form is brought forward instead.
            if (FParent != null)
                FParent.BringToFront();
            else
                Application.OpenForms[0].BringToFront();  //back to mainform
        }

        internal bool InReach(Point mousePos)
        {
            // The mouse counts as in reach when a 50 by 50 square centered on it overlaps any
            // window; the two 25 pixel constants give the square's top-left offset.
            return FLeafs.Any(l => l.DesktopBounds.IntersectsWith(new Rectangle(mousePos.X - CInReachXPix, mousePos.Y - CInReachYPix, 50, 50)));
        }

		IMouseEventHandler IMouseEventHandler.MouseDown(VMouseEventArgs arg)
		{
		    // Returning itself keeps this object as the handler for the following mouse events;
		    // after disposal, null releases them.
		    if (disposed) return null;
		    return this;
		}

		IMouseEventHandler IMouseEventHandler.MouseMove(VMouseEventArgs arg)
		{
		    if (disposed) return null;
		    return this;
		}

		IMouseEventHandler IMouseEventHandler.MouseUp(VMouseEventArgs arg)
		{
            if (disposed) return null;
            return this;
        }

		IMouseEventHandler IMouseEventHandler.MouseWheel(VMouseEventArgs arg)
		{
		    if (disposed) return null;
		    return this;
		}
	}
}
