/*
 * A labeled text field that tells three kinds of text apart: a gray italic placeholder shown while
 * the box is blank, a fallback text taken from another symbol, and the user's own text. The Text
 * override returns only the user's own text and gives null for the placeholder or an unchanged
 * fallback. A Reset button restores the fallback once the user has replaced it. Multiline boxes
 * grow with their text, and URL boxes underline http(s) links and open them on middle click.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using VL.Core.Viewer;

namespace VL.HDE.PatchEditor
{
    public partial class DocumentationEntryControl : UserControl
    {
        string FDefaultText;
        string FForeignSymbolText;
        int FTextBoxPadding;
        bool FIsURL;
        /// <summary>
        /// Invoked at the end of every UpdateHeight so a host can resize itself; the constructor's
        /// own call runs before any host has assigned it.
        /// </summary>
        public Action HeightChanged;

        public override string Text
        {
            get 
            {
                var text = TextBox.Text.Trim();
                if (text == FDefaultText || text == FForeignSymbolText)
                    return null;
                else
                    return text;
            }
        }

        public DocumentationEntryControl(string label, string defaultText, string modelText, string foreignSymbolText, bool multiLine = false, bool isURL = false, IEnumerable<string> autoCompleteList = null)
            : this(label, label, defaultText, modelText, foreignSymbolText, multiLine, isURL, autoCompleteList)
        {
        }

        public DocumentationEntryControl(string uniqueID, string label, string defaultText, string modelText, string foreignSymbolText, bool multiLine = false, bool isURL = false, IEnumerable<string> autoCompleteList = null)
        {
            InitializeComponent();
            Dock = DockStyle.Top;
            Name = uniqueID;
            FIsURL = isURL;
            Label.Text = label;
            // Set before TextBox.Text is assigned below, because that assignment raises
            // TextChanged, and its handler reads these fields to pick the font and the Reset
            // button's visibility.
            FDefaultText = defaultText;
            FForeignSymbolText = foreignSymbolText;
            // Measured before any font change as the space the box needs beyond its text rows,
            // e.g. a 20-pixel box with a 13-pixel font leaves 7, which UpdateHeight adds back.
            FTextBoxPadding = TextBox.Height - TextBox.Font.Height;
            TextBox.Multiline = multiLine;
            TextBox.AcceptsReturn = multiLine;
            // A null model text shows the fallback, so an entry nobody has edited displays the
            // inherited documentation.
            TextBox.Text = modelText ?? foreignSymbolText;
            ResetToolTip.SetToolTip(ResetToXMLDocButton, Tooltips.ResetToXMLDoc);
            AdaptResetVisibility();

            if (autoCompleteList is object)
                TextBox.SetAutoCompletion(autoCompleteList.ToList(), autoCompleteList.Select(w => w.ToLower()).ToList());

            if (string.IsNullOrWhiteSpace(TextBox.Text))
                TextBox.Text = FDefaultText;
            UpdateFont();
            UpdateHeight();
        }

        void AdaptResetVisibility()
        {
            // Hidden when there is no fallback, when the box is blank, or when it already shows
            // the fallback.
            ResetToXMLDocButton.Visible = (!string.IsNullOrWhiteSpace(FForeignSymbolText) && !string.IsNullOrWhiteSpace(TextBox.Text) && TextBox.Text != FForeignSymbolText);
        }

        void UpdateFont()
        {
            if (TextBox.Text == FDefaultText)
            {
                TextBox.Font = new Font(TextBox.Font, FontStyle.Italic);
                TextBox.ForeColor = Color.Gray;
            }
            else  if (IsValidURL(TextBox.Text))
            {
                TextBox.Font = new Font(TextBox.Font, FontStyle.Underline);
                TextBox.ForeColor = Color.Blue;
            }
            else
            {
                TextBox.Font = new Font(TextBox.Font, FontStyle.Regular);
                TextBox.ForeColor = Color.Black;
            }
        }

        void Text_Enter(object sender, EventArgs e)
        {
            // Clears the placeholder so typing starts in an empty box; Text_Leave puts it back if
            // the box is still blank.
            if (TextBox.Text == FDefaultText)
                TextBox.Text = null;
            if (FIsURL && IsValidURL(TextBox.Text))
                TextBox.Cursor = Cursors.Hand;
            UpdateFont();
        }

        void Text_Leave(object sender, EventArgs e)
        {
            ResetToDefault();
            TextBox.Cursor = Cursors.IBeam;
            UpdateFont();
        }

        void ResetToDefault()
        {
            if (string.IsNullOrWhiteSpace(TextBox.Text))
                TextBox.Text = FDefaultText;
        }

        void UpdateHeight()
        {
            // One spare row beyond the text, and at least two rows: three lines of text give four
            // rows, while eight lines give nine, which are capped to five rows with a vertical
            // scrollbar. The scrollbar appears once there are more than five lines.
            var lines = Math.Max(2, TextBox.Lines.Count() + 1);
            var maximumLines = 5;
            TextBox.Height = Math.Min(lines, maximumLines) * TextBox.Font.Height + FTextBoxPadding;
            panel1.Height = TextBox.Height;
            TextBox.ScrollBars = lines > maximumLines + 1 ? ScrollBars.Vertical : ScrollBars.None;

            Height = Label.Height + TextBox.Height;
            HeightChanged?.Invoke();
        }

        void TextBox_TextChanged(object sender, EventArgs e)
        {
            if (TextBox.Multiline)
                UpdateHeight();
            if (FIsURL)
                UpdateFont();

            AdaptResetVisibility();
        }

        private void TextBox_MouseUp(object sender, MouseEventArgs e)
        {
            if (FIsURL && IsValidURL(TextBox.Text) && e.Button.IsMiddle())
                Process.Start(TextBox.Text);
        }

        bool IsValidURL(string url) => Uri.TryCreate(TextBox.Text, UriKind.Absolute, out var uriResult) && (uriResult.Scheme == Uri.UriSchemeHttp || uriResult.Scheme == Uri.UriSchemeHttps);

        private void ResetToXMLDocButton_Click(object sender, EventArgs e)
        {
            // Assigning the fallback raises TextChanged, which hides the Reset button again.
            TextBox.Text = FForeignSymbolText;
            ResetToDefault();
            UpdateFont();
        }
    }
}
