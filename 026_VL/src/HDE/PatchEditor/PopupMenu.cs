/*
 * Shows one MenuForm for each root entry of an IMenuProvider around a screen point. Setting
 * Provider moves the OnUpdate subscription, disposes the old forms and builds new hidden ones, and
 * each provider update then refreshes their enabled states. Popup puts a single menu beside the
 * point, or several menus into the quadrants around it by angle. HideTo hides every form and adds
 * the strips to the given form, and any form hiding itself triggers HideTo for all. As an
 * IMouseEventHandler it returns itself for every event until disposed.
 */
using System;
using System.Linq;
using System.Drawing;
using System.Windows.Forms;
using System.Collections.Generic;
using VL.Lang.Menu;
using VL.Core.Viewer;

namespace VL.HDE.PatchEditor
{
    /// <summary>
    /// PopupMenu that displays multiple roots menus radially from a given position.
    /// To build the menus MenuForm is used.
    /// </summary>
    public class PopupMenu : IMouseEventHandler, IDisposable
    {
        #region Fields

        /// <summary>
        /// One MenuForm per root entry, in the provider's order; Popup indexes into this list to
        /// place them.
        /// </summary>
        private List<MenuForm> FLeafs = new List<MenuForm>();
        /// <summary>
        /// The form last passed to Popup or HideTo; strips are added to it on hide and removed from
        /// it on cleanup.
        /// </summary>
        private Form FParent;

        public bool ShowHeader;

        #endregion Fields

        #region Properties

        private IMenuProvider FProvider;
        public IMenuProvider Provider
        {
            set
            {
                if (FProvider != null)
                {

                    FProvider.OnUpdate -= FProvider_OnUpdate;
                }

                FProvider = value;

                if (FProvider != null)
                {
                    FProvider.OnUpdate += FProvider_OnUpdate;
                }

                UpdateMenuStrips();
            }
        }

        #endregion Properties

        private void FProvider_OnUpdate()
        {
            // Iterates a snapshot so changes to FLeafs during an update do not break the loop.
            var l = FLeafs.ToArray();
            foreach (var item in l)
            {
                item.UpdateEnabledStates();
            }
        }

        #region Methods

        public void Dispose()
        {
            Dispose(true);
        }

        bool disposed;

        /// <summary>
        /// The disposed flag makes repeated Dispose calls do nothing and makes the mouse handlers
        /// return null from then on.
        /// </summary>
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

        private void CleanupMenu()
        {
            int menus = FLeafs.Count;
            // Each form's strip is taken off the parent and its hide handler is detached before
            // the form is disposed, working from the last form to the first.
            for (int i = menus - 1; i >= 0; i--)
            {
                MenuForm menu = FLeafs[i];
                if (FParent != null)
                {
                    FParent.Controls.Remove(menu.Strip);
                }
                menu.OnHideMenu -= leaf_OnHideMenu;
                menu.Dispose();
            }
            FLeafs.Clear();
        }

        private void UpdateMenuStrips()
        {
            CleanupMenu();
            foreach (var entry in FProvider.MenuEntries)
            {
                var menu = new MenuForm();
                menu.ShowHeader = ShowHeader;
                menu.Root = entry;
                menu.OnHideMenu += leaf_OnHideMenu;
                // Strips start hidden, and Popup makes them visible.
                menu.Strip.Visible = false;
                FLeafs.Add(menu);
            }
        }

        private void leaf_OnHideMenu()
        {
            // Hiding any one menu hides them all.
            HideTo(FParent);
        }

        public void Popup(Form parent, Point p, bool popLeft = false)
        {
            const int CPopUpOffsetX = 4;
            FParent = parent;

            int xOffset = CPopUpOffsetX;

            // A single menu gets an extra 10 px gap and is centred vertically on p. popLeft puts
            // it left of p and makes its submenus open leftwards.
            if (FLeafs.Count == 1)
            {
                xOffset += 10;

                if (popLeft)
                {
                    FLeafs[0].SetBounds(p.X - FLeafs[0].Width - xOffset, p.Y - FLeafs[0].Height / 2, FLeafs[0].Width, FLeafs[0].Height);
                    FLeafs[0].Strip.DefaultDropDownDirection = ToolStripDropDownDirection.Left;
                }
                else
                {
                    FLeafs[0].SetBounds(p.X + xOffset, p.Y - FLeafs[0].Height / 2, FLeafs[0].Width, FLeafs[0].Height);
                }

                FLeafs[0].Show();

                FLeafs[0].Strip.Visible = true;
                return;
            }

            int submenus = FLeafs.Count;
            for (int i = 0; i < submenus; i++)
            {
                // The angle is the index's fraction of a turn, shifted back by an eighth. With 4
                // menus: i=0 gives -π/4 (left, below), i=1 π/4 (right, below), i=2 3π/4 (right,
                // above), i=3 5π/4 (left, above). Screen Y grows downward.
                double frad = (((float)i / (float)(FLeafs.Count)) - 0.125) * (Math.PI * 2.0);
                double sin = Math.Sin(frad);
                double cos = Math.Cos(frad);

                int x, y;

                if (Math.Sign(sin) < 0)
                {
                    x = -FLeafs[i].Width - xOffset;
                }
                else
                {
                    x = xOffset;
                }

                if (Math.Sign(cos) < 0)
                {
                    y = -FLeafs[i].Height - xOffset;
                }
                else
                {
                    y = xOffset;
                }

                // cos lies in [-1, 1], so y = 4 gives true for menus placed below the point, and
                // the negative y of menus above gives false for any height over 1.
                if (y > cos)
                {
                    FLeafs[i].HeaderOnTop = true;
                }
                else
                {
                    FLeafs[i].HeaderOnTop = false;
                }

                FLeafs[i].SetBounds(p.X + x, p.Y + y, FLeafs[i].Width, FLeafs[i].Height);
                FLeafs[i].Show();

                FLeafs[i].Strip.Visible = true;
            }
        }

        public void HideTo(Form parent)
        {
            FParent = parent;
            int menus = FLeafs.Count;
            for (int i = 0; i < menus; i++)
            {
                MenuForm menu = FLeafs[i];
                if (FParent != null)
                {
                    // The strips are added to the parent's Controls while their forms are hidden.
                    FParent.Controls.Add(menu.Strip);
                }
                if (menu.Visible)
                {
                    menu.Strip.Visible = false;
                    menu.Hide();
                }
            }

            if (FParent != null)
            {
                FParent.BringToFront();
            }
            else
            {
                // Without a parent, the first open form is brought to the front.
                Application.OpenForms[0].BringToFront();
            }
        }

        internal bool InReach(Point mousePos)
        {
            // True when any menu form's desktop bounds touch a 50 by 50 pixel square centred on
            // the mouse.
            const int CInReachXPix = 25;
            const int CInReachYPix = 25;
            return FLeafs.Any(l => l.DesktopBounds.IntersectsWith(new System.Drawing.Rectangle(mousePos.X - CInReachXPix, mousePos.Y - CInReachYPix, CInReachXPix * 2, CInReachYPix * 2)));
        }

        #endregion Methods

        #region IMouseEventHandler

        IMouseEventHandler IMouseEventHandler.MouseDown(VMouseEventArgs arg)
        {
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

        #endregion IMouseEventHandler
    }
}
