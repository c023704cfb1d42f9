/*
 * Shows a WinForms text box over the canvas so the user can type a value, and reports back through
 * the TakeValue, TakeIntermediateValue and Discard callbacks. Enter or loss of focus commits
 * through CallTakeValue. That method prefers a drop-down selection and then clears TakeValue, so
 * one session commits at most once. Escape sets FDiscarding, so the focus loss that follows hides
 * the editor without committing. Setting Items opens a suggestion drop-down, and typing filters
 * it. UpdateSize sizes the box to the text, never smaller than the maximum size scaled by the zoom
 * factor.
 */
using System;
using System.Windows.Forms;
using System.Drawing;

using VL.Core.Viewer;
using VL.Lang;
using VL.Lang.Symbols;
using System.ComponentModel;

namespace VL.HDE.PatchEditor.Editors
{
    public class OverlayEditor : UserControl
    {
        public string Text
        {
            set 
            { 
                // Selecting all the text means the first keystroke replaces the preset value.
                TextBox.Text = value;
                TextBox.SelectAll();
            }
        }

        private float FZoomFactor = 1;
        public float ZoomFactor
        {
            get { return FZoomFactor; }
            set 
            { 
                FZoomFactor = value;
                // Scales the font by the given factor and then resizes the box to fit it.
                TextBox.Font = DrawingResourceManager.GetFont(TextBox.Font.FontFamily.Name, TextBox.Font.Size * value, FontStyle.Regular);
                UpdateSize();
            }
        }

        private bool FDiscarding;
        public Action<string> TakeValue;
        public Action<string> TakeIntermediateValue;
        public Action Discard;
        private bool FAllowEmptyStrings;
        private UserInputPurpose FInputPurpose;
        
        private OverlayEditorDropDown FDropDown;

        public string[] Items
        {
            set 
            {
                // New entries are allowed for every purpose except type names, which changes how
                // the drop-down selects a match.
                FDropDown = new OverlayEditorDropDown(FInputPurpose != UserInputPurpose.TypeName);
                FDropDown.Font = TextBox.Font;
                FDropDown.Items = value;
                // The drop-down becomes a sibling control and sits one font line below the
                // editor's top.
                FDropDown.Parent = Parent;
                FDropDown.Left = Left;
                FDropDown.Top = Top + FDropDown.Font.Height;
                
                // Clicking an item in the list commits it right away.
                FDropDown.SelectionChanged = (s) => CallTakeValue();
                FDropDown.Show();
                FDropDown.BringToFront();
            }
        }

        private Size FMaxSize;
        private bool FDynamicSize;
        private IContainer components;
        private TextBox TextBox;

        public OverlayEditor(Control parent, Color color, Font font, Size maxSize, UserInputPurpose purpose, bool allowEmptyStrings = false, bool dynamicSize = true)
        {
            InitializeComponent();
            Parent = parent;
            FDynamicSize = dynamicSize;
            FMaxSize = maxSize;

            TextBox.LostFocus += TextBoxLostFocus;
            TextBox.TextChanged += TextBox_TextChanged;
            // The color is used only when it is fully opaque; otherwise the default ControlDark
            // background from InitializeComponent stays.
            if (color.A == 255)
            {
                TextBox.BackColor = Color.FromArgb(color.R, color.G, color.B);
            }
            TextBox.Font = font;
            TextBox.AcceptsTab = true;
            // Numbers are right-aligned, and all other input is left-aligned.
            TextBox.TextAlign = (purpose == UserInputPurpose.Integer || purpose == UserInputPurpose.Float) ? HorizontalAlignment.Right : HorizontalAlignment.Left;
            TextBox.Multiline = purpose == UserInputPurpose.MultiLineString;
            TextBox.MouseWheel += TextBox_MouseWheel;

            // Limits key input to one character; a MaxLength of 0 means no limit in WinForms.
            TextBox.MaxLength = (purpose == UserInputPurpose.KeyboardKey) ? 1 : 0;
            FAllowEmptyStrings = allowEmptyStrings;
            FInputPurpose = purpose;
        }

        protected override void Dispose(bool disposing)
        {
            // The callbacks are cleared even when called from the finalizer, so no commit can run
            // after disposal.
            TakeValue = null;
            TakeIntermediateValue = null;
            Discard = null;

            if (disposing)
            {
                if (components != null)
                    components.Dispose();
                if (FDropDown != null)
                    FDropDown.Dispose();
            }
            base.Dispose(disposing);
        }

        private void CallTakeValue()
        {
            if ((TakeValue != null))
            {
                string textToTake = TextBox.Text;
                // A non-empty drop-down selection wins over the typed text.
                if ((FDropDown != null) && (FDropDown.Selection != ""))
                {
                    textToTake = FDropDown.Selection;
                }
                TakeValue(textToTake);
                // Clearing the callback makes a second call do nothing, for example a focus loss
                // right after Enter.
                TakeValue = null;
            }
        }

        private void TextBoxLostFocus(object sender, EventArgs e)
        {
            // Focus that moved into the drop-down, as on a click on an item, keeps the editor open
            // and does not commit.
            if ((FDropDown != null) && FDropDown.ContainsFocus)
            {
                return;
            }
            
            if (!FDiscarding)
            {
                CallTakeValue();
            }
            
            // The editor is hidden after a commit and after a discard.
            Hide();
        }
        
        private void TextBoxKeyDown(object sender, KeyEventArgs e)
        {
            // Shift+Enter is left to the text box, so a multi-line value can take a new line
            // without committing.
            if (e.KeyCode == Keys.Return && !e.Shift)
            {
                CallTakeValue();
            }
            else if ((e.KeyCode == Keys.Escape))
            {
                // The flag stops the commit on the focus loss that follows.
                FDiscarding = true;
                if (Discard != null)
                {
                    Discard();
                }
            }
            else if ((e.KeyCode == Keys.Up))
            {
                if (FDropDown != null) FDropDown.MoveSelectionUp();
            }
            else if ((e.KeyCode == Keys.Down))
            {
                if (FDropDown != null) FDropDown.MoveSelectionDown();
            }
            else if (e.Control && e.KeyCode == Keys.A)
            {
                TextBox.SelectAll();
            }
        }
        
        private void TextBox_TextChanged(object sender, EventArgs e)
        {
            // Resizes the box, reports the text typed so far, then filters the drop-down by it.
            UpdateSize();
            TakeIntermediateValue?.Invoke(TextBox.Text);
            // set selection in dropdown
            if (FDropDown != null)
            {
                FDropDown.Selection = TextBox.Text;
            }
        }

        private void TextBox_MouseWheel(object sender, MouseEventArgs e)
        {
            if (FDropDown != null)
            {
                FDropDown.ScrollUpDown(e.Delta);
            }
        }

        private void UpdateSize()
        {
            // With a maximum size of 76x15 and a zoom of 2, the floor is 152x30.
            double zoomedWidth = FMaxSize.Width * FZoomFactor;
            double zoomedHeight = FMaxSize.Height * FZoomFactor;
            var width = (int)Math.Round(zoomedWidth);
            var height = (int)Math.Round(zoomedHeight);

            if (FDynamicSize)
            {
                using (var g = CreateGraphics())
                {
                    var measure = g.MeasureString(TextBox.Text, TextBox.Font).ToSize();
                    // A trailing newline is not measured, so one line height is added to keep the
                    // empty last line visible.
                    if (TextBox.Text.EndsWith(Environment.NewLine))
                    {
                        measure = new Size(measure.Width, measure.Height + TextBox.Font.Height);
                    }

                    // Adds 5 pixels of width margin and never drops below the zoomed size, so text
                    // measuring 200x20 against 152x30 gives 205x30.
                    TextBox.Size = new Size(Math.Max(measure.Width + 5, width), Math.Max(measure.Height, height));
                    Size = TextBox.Size;
                }
            }
            else
            {
                // Without dynamic sizing, the box always takes the zoomed maximum size.
                TextBox.Size = new Size(width, height);
                Size = TextBox.Size;
            }
        }

        private void InitializeComponent()
        {
            TextBox = new TextBox();
            SuspendLayout();
            TextBox.BackColor = SystemColors.ControlDark;
            TextBox.BorderStyle = BorderStyle.None;
            TextBox.Location = new Point(0, 0);
            TextBox.Margin = new Padding(1);
            TextBox.Name = "TextBox";
            TextBox.Size = new Size(76, 13);
            TextBox.TabIndex = 1;
            TextBox.Text = "0";
            TextBox.TextAlign = HorizontalAlignment.Right;
            TextBox.KeyDown += TextBoxKeyDown;
            AutoScaleDimensions = new SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            BackColor = SystemColors.ControlDark;
            Controls.Add(TextBox);
            ForeColor = SystemColors.ControlDark;
            Name = "OverlayEditor";
            Size = new Size(76, 15);
            ResumeLayout(false);
            PerformLayout();
        }
    }
}
