/*
 * Custom WinForms ToolStrip renderer that paints menus, toolbars and dropdowns with colors looked
 * up in the Styles catalog. It tells the main strip passed to the constructor apart from other
 * strips: unless built as floating, the main strip keeps its own BackColor and gets no border,
 * while other strips get the menu fill and a border. Items whose Tag is a MenuEntry get extra
 * marks: a check box when Checked is non-null, a version-hint bar and an optional operation-color
 * square. Navigation buttons are recognized by item name and drawn as triangles, and text with one
 * bracketed shortcut is drawn in two colors.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using VL.Core.Viewer;
using VL.Lang.Menu;

namespace VL.HDE.PatchEditor
{
    using Rectangle = System.Drawing.Rectangle;
    internal class CoolToolStripRenderer : ToolStripProfessionalRenderer
    {
        /// <summary>
        /// Each brush and pen property here is evaluated again on every access instead of being
        /// cached.
        /// </summary>
        private SolidBrush MenuFill => Styles.Instance.Catalog(".control").Brush();
        private SolidBrush HoveredFill => Styles.Instance.Catalog(".control-hovered").Brush();
        private SolidBrush DisabledFill => Styles.Instance.Catalog(".control-disabled").Brush();
        private Pen HoveredPen => new Pen(HoveredFill.Color);
        private SolidBrush SelectedFill => Styles.Instance.Catalog(".control-selected").Brush();
        private SolidBrush FontFill => Styles.Instance.Catalog(".control-font").Brush();
        private SolidBrush QuadFill => Styles.Instance.Catalog(".quad").Brush();
        private Pen BorderPen => new Pen(MenuFill.Color);
        private Pen FontColorPen => new Pen(FontFill.Color);
        private Pen SeparatorPen => new Pen(SelectedFill.Color);

        /// <summary>
        /// Compared by reference with e.ToolStrip in the background and border overrides.
        /// </summary>
        private ToolStrip FMainStrip;
        private bool FIsFloating;

        public CoolToolStripRenderer(ToolStrip mainStrip, bool isfloating = false) : base()
        {
            FMainStrip = mainStrip;
            FIsFloating = isfloating;
            RoundedEdges = false;
        }

        protected override void OnRenderArrow(ToolStripArrowRenderEventArgs e)
        {
            e.ArrowColor = SelectedFill.Color;
            base.OnRenderArrow(e);
        }

        protected override void OnRenderToolStripBackground(ToolStripRenderEventArgs e)
        {
            using (var brush = new SolidBrush(e.ToolStrip.BackColor))
            {
                if (this.FIsFloating || e.ToolStrip != FMainStrip)
                    e.Graphics.FillRectangle(MenuFill, e.AffectedBounds);
                else
                    e.Graphics.FillRectangle(brush, e.AffectedBounds);
            }
        }

        /// <summary>
        /// Shrinks only width and height. With 1,1 the outline from DrawRectangle, which covers x
        /// through x plus width, stays inside the bounds: (0,0,100,20) becomes (0,0,99,19), so the
        /// border covers pixels 0 to 99 and 0 to 19.
        /// </summary>
        private Rectangle FixRectangle(Rectangle rect, int width, int height)
        {
            return new Rectangle(rect.X, rect.Y, rect.Width - width, rect.Height - height);
        }

        protected override void OnRenderToolStripBorder(ToolStripRenderEventArgs e)
        {
            if (e.ToolStrip != FMainStrip || this.FIsFloating)
            {
                e.Graphics.DrawRectangle(BorderPen, FixRectangle(e.AffectedBounds,1,1));
                // Fills the area where a dropdown joins its owning item with the menu fill, so no
                // border line is drawn across that join.
                e.Graphics.FillRectangle(MenuFill, e.ConnectedArea);
            }
        }

        protected override void OnRenderButtonBackground(ToolStripItemRenderEventArgs e)
        {
            using (var brush = new SolidBrush(e.ToolStrip.BackColor))
            {
                e.Graphics.FillRectangle(e.Item.Selected ? HoveredFill : brush, e.Item.ContentRectangle);
            }
            // Checked buttons get an underline one pixel above the bottom: for a 24-pixel-high
            // item the line runs at y 23 from x 5 to ContentRectangle.Width minus 3.
            if (e.Item is ToolStripButton button && button.Checked)
            {
                var left = 3;
                var top = e.Item.Bounds.Height - 1;
                e.Graphics.DrawLine(FontColorPen, new System.Drawing.Point(left + 2, top), new System.Drawing.Point(e.Item.ContentRectangle.Width - left, top));
            }
        }

        protected override void OnRenderOverflowButtonBackground(ToolStripItemRenderEventArgs e)
        {
            // Fills the clip bounds, then draws a downward triangle at integer fractions of the
            // item size; a 16 by 24 item gives points (4,12), (12,12) and (8,20).
            e.Graphics.FillRectangle(e.Item.Selected ? HoveredFill : MenuFill, e.Graphics.ClipBounds);
            var boundswidth = e.Item.Bounds.Width;
            var boundsheight = e.Item.Bounds.Height;
            var points = new PointF[3];
            points[0] = new PointF(boundswidth / 4, boundsheight / 2);
            points[1] = new PointF(3 * boundswidth / 4, boundsheight / 2);
            points[2] = new PointF(2 * boundswidth / 4, 5 * boundsheight / 6);
            e.Graphics.FillPolygon(HoveredFill, points);
        }

        protected override void OnRenderDropDownButtonBackground(ToolStripItemRenderEventArgs e)
        {
            // Assumes the item is a ToolStripDropDownButton. Image-only buttons fill the strip's
            // display rectangle with the quad color; the others clear the whole graphics surface.
            if ((e.Item as ToolStripDropDownButton)!.DisplayStyle == ToolStripItemDisplayStyle.Image)
            {
                e.Graphics.FillRectangle(Styles.Instance.Catalog(".quad").Brush(), e.ToolStrip.DisplayRectangle);
            }
            else
            {
                var rect = new Rectangle(0, 0, e.Item.Size.Width - 1, e.Item.Size.Height - 1);
                // Selected is tested before Pressed, so an item that is both gets the hovered
                // look.
                if (e.Item.Selected)
                {
                    e.Graphics.Clear(HoveredFill.Color);
                    e.Graphics.DrawRectangle(HoveredPen, rect);
                }
                else if (e.Item.Pressed)
                {
                    e.Graphics.Clear(MenuFill.Color);
                    e.Graphics.DrawRectangle(BorderPen, rect);
                }
                else
                {
                    e.Graphics.Clear(e.Item.BackColor);
                }
            }

            var menuEntry = e.Item.Tag as MenuEntry;
            if (menuEntry != null)
                DrawVersionHint(menuEntry, e);
        }


        private void DrawVersionHint(MenuEntry menuEntry, ToolStripItemRenderEventArgs e)
        {
            if (menuEntry.RenderHints.VersionHint != VL.Lang.Menu.VersionHint.None)
            {
                // Any hint other than None shows a bar, IndianRed for DocNewerThanHDE and green
                // otherwise.
                var fillColor = System.Drawing.Brushes.Green;
                if (menuEntry.RenderHints.VersionHint == VL.Lang.Menu.VersionHint.DocNewerThanHDE)
                    fillColor = System.Drawing.Brushes.IndianRed;
                var versionRect = VersionRect(e.Item.ContentRectangle);
                e.Graphics.FillRectangle(fillColor, versionRect);
            }
        }


        /// <summary>
        /// A square of half the row height near the right edge: a content rectangle (0,0,200,20)
        /// gives d 10 and a 10 by 10 box at (170,5).
        /// </summary>
        private Rectangle CheckRect(Rectangle rect)
        {
            var d = rect.Height / 2;
            var left = rect.Right - 3 * d;
            var top = rect.Top + d / 2;
            return new Rectangle(left, top, d, d);
        }

        /// <summary>
        /// The same rectangle gives a bar 3 pixels wide and 10 high at (3,5), near the left edge.
        /// </summary>
        private Rectangle VersionRect(Rectangle rect)
        {
            var d = rect.Height / 2;
            var left = rect.Left + d / 3;
            var top = rect.Top + d / 2;
            return new Rectangle(left, top, 3, d);
        }

        private void DrawCheckBox(Graphics g, ToolStripItem item)
        {
            var menu = item as ToolStripMenuItem;
            var rect = CheckRect(menu!.ContentRectangle);
            if (menu.Checked)
            {
                // A checked box is inset one pixel and filled with the font color, so
                // (170,5,10,10) becomes (171,6,9,9); an unchecked one is filled with the hover
                // color and outlined.
                rect = new Rectangle(rect.Left + 1, rect.Top + 1, rect.Width - 1, rect.Height - 1);
                g.FillRectangle(FontFill, rect);
            }
            else
            {
                g.FillRectangle(HoveredFill, rect);
                g.DrawRectangle(BorderPen, rect);
            }
        }

        protected override void OnRenderMenuItemBackground(ToolStripItemRenderEventArgs e)
        {
            if (e.Item.Selected)
                e.Graphics.FillRectangle(HoveredFill, e.Item.ContentRectangle);
            else
                e.Graphics.FillRectangle(MenuFill, e.Item.ContentRectangle);

            var menuEntry = e.Item.Tag as MenuEntry;
            if (menuEntry != null)
            {
                {
                    // Only entries whose Checked is non-null get a box at all.
                    if (menuEntry.Checked != null)
                        DrawCheckBox(e.Graphics, e.Item);
                }
            }
            if (menuEntry != null)
            {
                DrawVersionHint(menuEntry, e);
                if (menuEntry.RenderHints.OperationColor is Color color)
                    DrawColoredRectangle(color, e);
            }
        }

        private void DrawColoredRectangle(Color rectangleColor, ToolStripItemRenderEventArgs e)
        {
            // A square a third of the row height, four such units in from the right: height 21
            // gives a 7 by 7 square at Right minus 28, 7 pixels below Top.
            Rectangle ColoredRectangleRect(Rectangle rect)
            {
                var a = rect.Height / 3;
                var left = rect.Right - 4 * a;
                var top = rect.Top + a;
                return new Rectangle(left, top, a, a);
            }

            if (rectangleColor != Color.Empty)
            {
                var coloredRect = ColoredRectangleRect(e.Item.ContentRectangle);
                using (var fillBrush = new SolidBrush(rectangleColor))
                {
                    e.Graphics.FillRectangle(fillBrush, coloredRect);
                }
            }

        }

        protected override void OnRenderSeparator(ToolStripSeparatorRenderEventArgs e)
        {
            var t = e.Item.ContentRectangle;
            e.Graphics.DrawLine(SeparatorPen, t.X + 5, t.Y, t.Width - 5, t.Y);
        }

        protected override void OnRenderItemImage(ToolStripItemImageRenderEventArgs e)
        {
            var top = e.ImageRectangle.Top;
            var left = e.ImageRectangle.Left;
            var height = e.ImageRectangle.Height;

            // Items are told apart by Name; any other name gets no image, as the base method is
            // not called.
            if (e.Item.Name == "QuadButton")
            {
                e.Graphics.DrawImage(e.Image, e.ImageRectangle);
            }
            else if (e.Item.Name == "PreviousButton")
            {
                // Left-pointing triangle as wide as the image is high: left 10, top 4, height 16
                // gives (26,4), (26,20) and (10,12).
                var triangleLeft = new Point[] {
                    new Point(left+height,top),
                    new Point(left+height,height+top),
                    new Point(left,top+height/2)
                };

                var leftbrush = e.Item.Enabled ? QuadFill : DisabledFill;
                e.Graphics.FillPolygon(leftbrush, triangleLeft);
            }
            else if (e.Item.Name == "NextButton")
            {
                var triangleRight = new Point[] {
                    new Point(left,top),
                    new Point(left,height+top),
                    new Point(left+height,top+height/2)
                };

                var rightbrush = e.Item.Enabled ? QuadFill : DisabledFill;
                e.Graphics.FillPolygon(rightbrush, triangleRight);
            }
        }

        protected override void OnRenderItemText(ToolStripItemTextRenderEventArgs e)
        {
            e.Text = e.Text ?? "";
            // Splitting on both bracket characters yields exactly three parts only when the text
            // holds exactly two of them, as "Save [Ctrl+S]" gives "Save ", "Ctrl+S" and "".
            var shortcutKeys = e.Text.Split(new[] { '[', ']' });

            if (shortcutKeys.Length == 3) //we have parsed the shorcut text
            {
                // Order matters: label and bracketed part are drawn in gray, then the label alone
                // is drawn over them in the fore color, leaving only the shortcut gray; text after
                // the closing bracket is drawn last.
                var foreColor = e.Item.ForeColor;
                e.TextColor = Color.Gray;
                var keysString = shortcutKeys[0] + "[" + shortcutKeys[1] + "]";
                e.Text = keysString;

                base.OnRenderItemText(e);

                e.Text = shortcutKeys[0];
                e.TextColor = foreColor;
                base.OnRenderItemText(e);

                // An x position: the content rectangle's left edge plus the measured width of the
                // gray string, so the remainder starts right after it.
                float textWidth = e.Item.ContentRectangle.Left;
                textWidth += e.Graphics.MeasureString(keysString, e.TextFont).Width;

                e.Graphics.DrawString(shortcutKeys[2],
                            e.TextFont,
                            new SolidBrush(foreColor),
                            new PointF(textWidth, e.Item.ContentRectangle.Top + 1));
            }
            else
            {
                e.TextColor = e.Item.ForeColor;
                base.OnRenderItemText(e);
            }
        }
    }
}
