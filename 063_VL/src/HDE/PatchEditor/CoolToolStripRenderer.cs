/*
 * Paints the patch editor's tool strips and menus. The strip given to the constructor gets the
 * ".patch" style fill and no border, while every other strip gets the base background plus a gray
 * frame. Items whose Tag is a MenuEntry get extra marks over their background: a colored version
 * bar at the left, and a hand-drawn checkbox near the right when the entry carries a Checked
 * value. Item text with exactly two bracket characters is drawn in pieces, so the bracketed part
 * shows gray.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using VL.Lang.Menu;
using VL.Model;

namespace VL.HDE.PatchEditor
{
    //better rendering for drop down arrows etc.
    class CoolToolStripRenderer : ToolStripProfessionalRenderer
    {
        /// <summary>
        /// Compared by reference to pick the main-strip styling in the background and border
        /// overrides.
        /// </summary>
        ToolStrip FMainStrip;

        public CoolToolStripRenderer(ToolStrip mainStrip)
        {
            this.FMainStrip = mainStrip;
            this.RoundedEdges = false;
        }

        protected override void OnRenderToolStripBackground(ToolStripRenderEventArgs e)
        {
            if (e.ToolStrip == FMainStrip)
            {
                e.Graphics.FillRectangle(VL.Core.Viewer.Styles.Catalog(".patch").Fill, e.AffectedBounds);
            }
            else
            {
                base.OnRenderToolStripBackground(e);
            }
        }

        protected override void OnRenderToolStripBorder(ToolStripRenderEventArgs e)
        {
            if (e.ToolStrip != FMainStrip)
            {
                // One pixel comes off the width and height because DrawRectangle also covers the
                // right and bottom pixel. Without this, those two edges would fall outside the
                // affected bounds.
                var borderRect = new Rectangle(e.AffectedBounds.X, e.AffectedBounds.Y, e.AffectedBounds.Width - 1, e.AffectedBounds.Height - 1);
                e.Graphics.DrawRectangle(Pens.Gray, borderRect);
                using (SolidBrush clearbrush = new SolidBrush(e.BackColor))
                {
                    // Paints over the frame where a drop-down joins its owner item, so the join
                    // has no gray line.
                    e.Graphics.FillRectangle(clearbrush, e.ConnectedArea);
                }
            }
        }

        protected override void OnRenderButtonBackground(ToolStripItemRenderEventArgs e)
        {
            var bg = VL.Core.Viewer.Styles.Catalog(".patch").Fill;
            e.Graphics.FillRectangle(bg, e.Item.ContentRectangle);
            // Only checked ToolStripButtons get the underline; other item types give null and
            // count as unchecked.
            if ((e.Item as ToolStripButton)?.Checked ?? false)
            {
                var border = 3;
                // The line sits at y = content height and runs from x = 5 to width - 3. For
                // example, a 24×20 content area gives a line from (5,20) to (21,20).
                e.Graphics.DrawLine(Pens.Gray, new Point(border + 2, e.Item.ContentRectangle.Height), new Point(e.Item.ContentRectangle.Width - border, e.Item.ContentRectangle.Height));
            }
        }

        protected override void OnRenderDropDownButtonBackground(ToolStripItemRenderEventArgs e)
        {
            // Expects the item to be a ToolStripDropDownButton. Image-only buttons fill the
            // strip's whole display rectangle with gray instead of using the base background.
            if((e.Item as ToolStripDropDownButton).DisplayStyle== ToolStripItemDisplayStyle.Image)
            {
                e.Graphics.FillRectangle(Brushes.Gray, e.ToolStrip.DisplayRectangle);
            }
            else { 
                base.OnRenderDropDownButtonBackground(e);
            }
            // The version hint is drawn after the background so it stays visible on top of it.
            var menuEntry = e.Item.Tag as MenuEntry;
            if (menuEntry != null)
            {
                DrawVersionHint(menuEntry, e);
            }
        }

        private void DrawVersionHint(MenuEntry menuEntry, ToolStripItemRenderEventArgs e)
        {
            // version marker
            if ((menuEntry.RenderHints.VersionHint) != VersionHint.none)
            {
                var brush = Brushes.Green;
                // Any hint other than none is green, except prerelease, which is red.
                if (menuEntry.RenderHints.VersionHint == VersionHint.prerelease)
                {
                    brush = Brushes.IndianRed;
                }

                var versionRect = VersionRect(e.Item.ContentRectangle);

                e.Graphics.FillRectangle(brush, versionRect);
            }
        }


        private Rectangle CheckRect(Rectangle rect)
        {
            var height = rect.Height / 2;
            // Gives a square with side h = half the height, whose right edge sits 2h short of the
            // rectangle's right. For example, height 22 and right 200 give h = 11, a box from x =
            // 167 to 178, and top = Top + 5.
            var left = rect.Right - 3 * height;
            var top = rect.Top + (height / 2);
            return new Rectangle(left, top, height, height);
        }
        private Rectangle VersionRect(Rectangle rect)
        {
            var height = rect.Height / 2;
            var left = rect.Left + (height / 3);
            var top = rect.Top + (height / 2);
            // Gives a 3-pixel-wide bar of half the item height, inset h/3 from the left. For
            // example, height 22 gives a 3×11 bar at Left + 3, Top + 5.
            return new Rectangle(left, top, 3, height);
        }

        private void DrawCheckBox(Graphics g, ToolStripItem item)
        {
            var menuItem = item as ToolStripMenuItem;

            var checkBoxRect = CheckRect(menuItem.ContentRectangle);

            g.FillRectangle(Brushes.White, checkBoxRect);
            g.DrawRectangle(Pens.Gray, checkBoxRect);

            if (menuItem.Checked)
            {
                // the actual check is painted inside the box
                checkBoxRect = new Rectangle(checkBoxRect.Left + 2, checkBoxRect.Top + 2, checkBoxRect.Width - 3, checkBoxRect.Height - 3);
                g.FillRectangle(Brushes.Gray, checkBoxRect);
            }
        }

        protected override void OnRenderMenuItemBackground(ToolStripItemRenderEventArgs e)
        {
            // Selected items get a light gray fill; unselected items keep the base background.
            if (e.Item.Selected)
            {
                e.Graphics.FillRectangle(Brushes.LightGray, e.Item.ContentRectangle);
            }
            else
            {
                base.OnRenderMenuItemBackground(e);
            }

            if (e.Item.Selected)
            {
                e.Graphics.FillRectangle(Brushes.LightGray, e.Item.ContentRectangle);
            }

            // The checkbox and version hint are drawn after the fill, so the fill does not cover
            // them.
            var menuEntry = e.Item.Tag as MenuEntry;
            if (menuEntry != null)
            {
                // if this is a check box we have to draw it ourselves
                if (menuEntry.Checked != null)
                {
                    DrawCheckBox(e.Graphics, e.Item);
                }
            }

            if (menuEntry != null)
            {
                DrawVersionHint(menuEntry, e);
            }
        }

        protected override void OnRenderSeparator(ToolStripSeparatorRenderEventArgs e)
        {
            var rect = e.Item.ContentRectangle;
            int yOffset = 5;
            // The separator is a line along the top of the content area, from X + 5 to Width - 5.
            e.Graphics.DrawLine(Pens.LightGray, rect.X + 5, rect.Y, rect.Width - yOffset, rect.Y);
        }

        protected override void OnRenderItemText(ToolStripItemTextRenderEventArgs e)
        {
            //colorize if it is a text in brackets
            e.Text = e.Text ?? "";
            // For "Add [Spreads] x", Split gives "Add ", "Spreads" and " x". Any other count of
            // bracket characters uses the plain base drawing.
            var texts = e.Text.Split(new[] { '[', ']' });
            if (texts.Count() == 3)
            {
                // The item color is saved before TextColor is switched to gray, so it can be
                // restored for the unbracketed parts.
                var c = e.Item.ForeColor;
                e.TextColor = Color.Gray;
                var text1 = texts[0] + "[" + texts[1] + "]";
                e.Text = text1;

                // Draws "Add [Spreads]" in gray first. The next pass redraws "Add " over it in the
                // item color.
                base.OnRenderItemText(e);

                //colorized
                e.Text = texts[0];
                e.TextColor = c;
                base.OnRenderItemText(e);

                float left = e.Item.ContentRectangle.Left;
                // The trailing text starts where the measured width of the bracketed prefix ends,
                // one pixel below the content top.
                left += e.Graphics.MeasureString(text1, e.TextFont).Width;
                e.Graphics.DrawString(texts[2], e.TextFont, new SolidBrush(c), new PointF(left, e.Item.ContentRectangle.Top+1));
            }
            else
            {
                base.OnRenderItemText(e);
            }
        }
    }
}
