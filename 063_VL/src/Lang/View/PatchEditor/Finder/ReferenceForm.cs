/*
 * Shows a borderless, topmost popup listing references. Setting References rebinds the list
 * through a BindingSource, selects the first entry and resizes the form to fit. Dragging the top
 * strip moves the form and dragging the bottom strip resizes it; both track screen cursor deltas
 * in FLastPosition while the strip holds mouse capture. Clicking an entry passes it to
 * ReferenceSelected and hides the form unless the pin checkbox is checked. A height set by
 * dragging is kept in FManualHeight and then caps later automatic resizing instead of the default
 * maximum.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Drawing;
using System.Windows.Forms;

namespace VL.Lang.View.PatchEditor.Finder
{
    public partial class ReferenceForm : Form
    {
        /// <summary>
        /// Set between a left mouse-down and the mouse-up on the top strip or the bottom strip
        /// respectively; the move handlers do nothing while these are false.
        /// </summary>
        bool FIsMoving;
        bool FIsSizing;
        private Point FLastPosition;
        /// <summary>
        /// Zero means the user has not resized the form yet; after a drag it holds the dragged
        /// height.
        /// </summary>
        private int FManualHeight = 0;

        IEnumerable<Reference> FReferences;
        public IEnumerable<Reference> References
        {
            set
            {
                FReferences = value.Any() ? value : Enumerable.Empty<Reference>();
                ResultsBinding.DataSource = FReferences;
                // The list is bound in the same order as FReferences, so SelectedIndex can later
                // index FReferences directly.
                ResultBox.SelectedIndex = FReferences.Any() ? 0 : -1;
                ResultBox.TopIndex = 0;
                AdaptHeight();
            }
        }

        public Action<Reference> ReferenceSelected;

        private int CMinWidth = 200;
        private int CDefaultMaxHeight = 150;
        private int CMinHeight = 50;
        private BindingSource ResultsBinding = new BindingSource();

        public ReferenceForm()
        {
            InitializeComponent();

            SizePanel.BackColor = Core.Viewer.Styles.Catalog(".finder-sizer").Fill.Color;
            TopPanel.BackColor = Core.Viewer.Styles.Catalog(".finder").Fill.Color;
            ResultBox.BackColor = TopPanel.BackColor;

            ResultBox.DataSource = ResultsBinding;

            // Rows are three font heights tall; AdaptHeight multiplies this by the item count.
            var itemHeight = ResultBox.Font.Height * 3;
            ResultBox.ItemHeight = itemHeight;

            DoubleBuffered = true;
        }

        /// <summary>
        /// Returning true lets the popup appear without taking focus from the window that was
        /// active.
        /// </summary>
        protected override bool ShowWithoutActivation
        {
            get
            {
                return true;
            }
        }

        protected override CreateParams CreateParams
        {
            get
            {
                CreateParams ret = base.CreateParams;
                ret.ExStyle |= 0x00000008;

                return ret;
            }
        }

        private int MinHeight => TopPanel.Height + SizePanel.Height;

        /// <summary>
        /// Fits the form to its two strips plus one row per item, capped by the default maximum or
        /// by the user's dragged height. With strips of 23 and 5 and 39-pixel rows, 3 items give 28
        /// + 117 = 145, under the cap of 150; 4 items give 184 and are cut to 150, leaving the list
        /// to scroll.
        /// </summary>
        private void AdaptHeight()
        {
            if (FManualHeight == 0)
                Height = Math.Min(CDefaultMaxHeight, MinHeight + ResultBox.ItemHeight * ResultBox.Items.Count);
            else
                Height = Math.Min(FManualHeight, MinHeight + ResultBox.ItemHeight * ResultBox.Items.Count);
        }

        private void SizePanelMouseDown(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left)
            {
                FIsSizing = true;
                SizePanel.Capture = true;
                FLastPosition = Cursor.Position;
            }
        }

        /// <summary>
        /// Adds the cursor movement since the last event to the size, with rightward movement
        /// widening and downward movement lengthening the form, clamped to CMinWidth and
        /// CMinHeight. The new height is stored so that AdaptHeight keeps it.
        /// </summary>
        private void SizePanelMouseMove(object sender, MouseEventArgs e)
        {
            if (FIsSizing)
            {
                var mouse = Cursor.Position;
                var mouseMoved = mouse.Minus(FLastPosition);
                this.PointToScreen(Location);
                Width = Math.Max(CMinWidth, Width + mouseMoved.X);
                Height = Math.Max(CMinHeight, Height + mouseMoved.Y);

                FLastPosition = mouse;
                FManualHeight = this.Height;
            }
        }

        private void SizePanelMouseUp(object sender, MouseEventArgs e)
        {
            FIsSizing = false;
            SizePanel.Capture = false;
        }

        private void TopPanelMouseDown(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left)
            {
                FIsMoving = true;
                TopPanel.Capture = true;
                FLastPosition = Cursor.Position;
            }
        }

        /// <summary>
        /// Shifts the form by the cursor delta, then rebases FLastPosition so each event applies
        /// only its own movement.
        /// </summary>
        private void TopPanelMouseMove(object sender, MouseEventArgs e)
        {
            if (FIsMoving)
            {
                var mouse = Cursor.Position;
                var mouseMoved = mouse.Minus(FLastPosition);
                this.PointToScreen(Location);
                Location = Location.Plus(mouseMoved);
                FLastPosition = mouse;
            }
        }

        private void TopPanelMouseUp(object sender, MouseEventArgs e)
        {
            FIsMoving = false;
            TopPanel.Capture = false;
        }

        private void ResultBox_MouseClick(object sender, MouseEventArgs e)
        {
            if (FReferences == null || ResultBox.SelectedIndex < 0)
                return;
            // ToArray enumerates the bound sequence again so the list index picks the matching
            // reference.
            var selected = FReferences.ToArray()[ResultBox.SelectedIndex];
            ReferenceSelected?.Invoke(selected);
            if (!PinCheckbox.Checked) 
                this.Hide();           
        }

        private void ResultBox_DrawItem(object sender, DrawItemEventArgs e)
        {
            var font1 = Core.Viewer.Styles.Catalog(".finder-font1");
            var font2 = Core.Viewer.Styles.Catalog(".finder-font2");
            var finder = Core.Viewer.Styles.Catalog(".finder");
            var selection = Core.Viewer.Styles.Catalog(".finder-selection");

            if ((e.State & DrawItemState.Selected) == DrawItemState.Selected)
                e.Graphics.FillRectangle(selection.Fill, e.Bounds);
            else
                e.Graphics.FillRectangle(finder.Fill, e.Bounds);

            // The index is range-checked because drawing can be requested with index -1 or for an
            // item that is not a Reference; such rows get only the background.
            if (e.Index >= 0 && e.Index < ResultBox.Items.Count && ResultBox.Items[e.Index] is Reference reference)
                TextRenderer.DrawText(e.Graphics, reference.Label, e.Font, e.Bounds, e.ForeColor, TextFormatFlags.Left | TextFormatFlags.VerticalCenter);
        }

        /// <summary>
        /// Unchecking the pin hides the form at once; checking it only stops later clicks from
        /// hiding it.
        /// </summary>
        private void PinCheckbox_CheckedChanged(object sender, EventArgs e)
        {
           if (!PinCheckbox.Checked)
                this.Hide();
        }
    }

    /// <summary>
    /// Pairs a model element with the text drawn for it in the list.
    /// </summary>
    public class Reference
    {
        public VL.Model.Element Data;
        public string Label;
    }
}
