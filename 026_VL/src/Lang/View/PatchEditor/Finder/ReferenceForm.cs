/*
 * A borderless, always-on-top window that lists references and reports the one the user clicks.
 * Assigning References rebinds the owner-drawn list, selects the first row and fits the window
 * height to the rows, up to a default or user-set cap. Dragging the top strip moves the window,
 * and dragging the bottom strip resizes it. A click passes the selected reference to
 * ReferenceSelected and then hides the window, unless the pin checkbox is checked. Clearing the
 * pin hides the window at once.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using VL.Core.Viewer;
using VL.Skia;
using Extensions = VL.HDE.StyleExtensions;
using System.Linq;
using VL.Model;
using VL.Core;
using static VL.HDE.StyleExtensions;

namespace VL.Lang.View.PatchEditor.Finder
{
    public partial class ReferenceForm : Form
    {
        private bool FIsMoving;
        private bool FIsSizing;

        private Point FLastPosition;
        private int FManualHeight;

        /// <summary>
        /// The last assigned sequence. ResultBox_MouseClick indexes into it with
        /// ResultBox.SelectedIndex, so it must match what ResultsBinding shows.
        /// </summary>
        private IEnumerable<Reference> FReferences;

        // Adaptive fields
        private int CMinWidth = 200;
        private int CDefaultMaxHeight = 150;
        private int CMinHeight = 50;
        
        private BindingSource ResultsBinding = new BindingSource();

        /// <summary>
        /// Called with the clicked reference. If it is not set, a click only hides the window (when
        /// unpinned).
        /// </summary>
        public Action<Reference> ReferenceSelected;

        public IEnumerable<Reference> References
        {
            set
            {
                // An empty input is swapped for Enumerable.Empty, so the binding and the later
                // Any() checks see a plain empty source.
                FReferences = value.Any() ? value : Enumerable.Empty<Reference>();
                ResultsBinding.DataSource = FReferences;
                // Preselects the first row so a click with no prior selection still yields a
                // reference; -1 clears the selection when there is nothing to pick.
                ResultBox.SelectedIndex = FReferences.Any() ? 0 : -1;
                ResultBox.TopIndex = 0;
                // Must run after the binding is updated, because AdaptHeight reads
                // ResultBox.Items.Count.
                AdaptHeight();
            }
        }
        


        public ReferenceForm()
        {
            InitializeComponent();

            // do not set a pixel font, pixel fonts should be only used for pixel images 

            var bgColor = Styles.Instance.Catalog(".control-selected").Fill.Color.ToDrawingColor();
            var normalBgColor = Styles.Instance.Catalog(".control").Fill.Color.ToDrawingColor();

            SizePanel.BackColor = bgColor;
            TopPanel.BackColor = normalBgColor;

            ResultBox.BackColor = TopPanel.BackColor;

            ResultBox.DataSource = ResultsBinding;

            // Rows are three font heights tall, which replaces the designer's 20 px; for example,
            // a font height of 13 gives 39 px rows.
            int font = ResultBox.Font.Height;
            ResultBox.ItemHeight = font * 3;

            DoubleBuffered = true;
        }

        /// <summary>
        /// We don't want the window to become active. 
        /// </summary>
        protected override bool ShowWithoutActivation
        {
            // The form is shown without taking focus, so keyboard input stays with the window that
            // opened it.
            get { return true; }
        }

        /// <summary>
        /// Keeps the window on top.
        /// </summary>
        protected override CreateParams CreateParams
        {
            get
            {
                var parms = base.CreateParams;
                parms.ExStyle |= 0x00000008; //WS_EX_TOPMOST
                return parms;
            }
        }
   
        /// <summary>
        /// The height taken by the two strips, 23 + 5 = 28 px with the designer sizes, which is the
        /// height of an empty list.
        /// </summary>
        private int MinHeight
        {
            get
            {
                return TopPanel.Height + SizePanel.Height;
            }
        }

        /// <summary>
        /// The height is the strip height plus all rows, capped at 150 until the user has resized,
        /// then at the dragged height. For example, 5 rows of 39 px give 28 + 195 = 223, which is
        /// clamped to 150. FManualHeight is never reset here, so one resize sets the cap for good.
        /// </summary>
        private void AdaptHeight()
        {
            if (FManualHeight == 0)
                Height = Math.Min(CDefaultMaxHeight, MinHeight + ResultBox.ItemHeight * ResultBox.Items.Count);
            else
                Height = Math.Min(FManualHeight, MinHeight + ResultBox.ItemHeight * ResultBox.Items.Count);
        }
        #region Input
        /// <summary>
        /// The start point is stored in screen coordinates, and capture keeps move events coming
        /// when the cursor leaves the 5 px strip.
        /// </summary>
        void SizePanelMouseDown(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left)
            {
                FIsSizing = true;
                SizePanel.Capture = true;

                FLastPosition = Cursor.Position;
            }
        }

        void SizePanelMouseMove(object sender, MouseEventArgs e)
        {
            if (FIsSizing)
            {
                var curPos = Cursor.Position;
                var posDelta = curPos.Minus(FLastPosition);

                // Hack: For some reason the canvas seems to recenter resulting in stable screen space coordinates while the patch grows. 
                // Cancelling out that movement by getting the location everywhere and setting it everytime
                var curLoc = PointToScreen(Location);

                // Width and height follow the cursor and are clamped at 200 and 50; for example, a
                // height of 60 with an upward drag of 20 ends at 50.
                Width = Math.Max(CMinWidth, Width + posDelta.X);
                Height = Math.Max(CMinHeight, Height + posDelta.Y);

                FLastPosition = curPos;
                // From here on, AdaptHeight caps at this height instead of the default.
                FManualHeight = Height;
            }
        }

        /// <summary>
        /// The drag ends on any button release, not only the left one.
        /// </summary>
        void SizePanelMouseUp(object sender, MouseEventArgs e)
        {
            FIsSizing = false;
            SizePanel.Capture = false;
        }


        void TopPanelMouseDown(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left)
            {
                FIsMoving = true;
                TopPanel.Capture = true;

                FLastPosition = Cursor.Position;
            }
        }

        void TopPanelMouseMove(object sender, MouseEventArgs e)
        {
            if (FIsMoving)
            {
                var curPos = Cursor.Position;
                var posDelta = curPos.Minus(FLastPosition);

                // Hack: For some reason the canvas seems to recenter resulting in stable screen space coordinates while the patch grows. 
                // Cancelling out that movement by getting the location everywhere and setting it everytime
                var curLoc = PointToScreen(Location);

                // FLastPosition is updated after each move, so every event adds only the step
                // since the previous one.
                Location = Location.Plus(posDelta);

                FLastPosition = curPos;
            }
        }

        void TopPanelMouseUp(object sender, MouseEventArgs e)
        {
            FIsMoving = false;
            TopPanel.Capture = false;
        }

        void ResultBox_MouseClick(object sender, MouseEventArgs e)
        {
            // With no selection, the callback is skipped but the window still hides unless pinned.
            if (ResultBox.SelectedIndex >= 0)
                this.ReferenceSelected?.Invoke(FReferences.ToArray()[ResultBox.SelectedIndex]);

            if (!PinCheckbox.Checked)
                this.Hide();
        }

        #endregion

        private void ResultBox_DrawItem(object sender, DrawItemEventArgs e)
        {
            var titleFont = Styles.Instance.Catalog(".finder-font1");
            var subFont = Styles.Instance.Catalog(".finder-font2");
            var normalStyle = Styles.Instance.Catalog(".finder");
            var normalStyleSelected = Styles.Instance.Catalog(".finder-selection");

            if ((e.State & DrawItemState.Selected) == DrawItemState.Selected) //Selected state
                e.Graphics.FillRectangle(normalStyleSelected.Brush(), e.Bounds);
            else
                e.Graphics.FillRectangle(normalStyle.Brush(), e.Bounds);

            // The index is checked because owner-draw can ask for index -1 on an empty list. Only
            // the Label is drawn, left-aligned and vertically centred.
            if (e.Index >= 0 && e.Index < ResultBox.Items.Count && ResultBox.Items[e.Index] is Reference reference)
                TextRenderer.DrawText(e.Graphics, reference.Label, e.Font, e.Bounds, e.ForeColor, TextFormatFlags.Left | TextFormatFlags.VerticalCenter);
        }

        /// <summary>
        /// Checking the box only keeps the window open; unchecking it hides the window straight
        /// away.
        /// </summary>
        private void PinCheckbox_CheckedChanged(object sender, EventArgs e)
        {
            if (!PinCheckbox.Checked)
                this.Hide();
        }
    }
    /// <summary>
    /// A model element paired with the text shown for it in the list.
    /// </summary>
    public class Reference
    {
        public Element Data;
        public string Label;
    }
}
