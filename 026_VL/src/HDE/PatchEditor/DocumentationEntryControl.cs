using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using VL.Core.Viewer;

namespace VL.HDE.PatchEditor
{
      //All the information in one documentation entry, supports single-line and multi-line text info
      public class DocumentationEntryControl : UserControl
      {

            public override string Text
            {
                  // Returns null when the box only shows the hint or the unchanged foreign docs,
                  // so neither is stored as the user's text.
                  get
                  {
                        string text = TextBox.Text.Trim();
                        if (text == FDefaultText || text == FForeignSymbolText) return null;
                        else return text;
                  }
            }

            // The window caption is read from Text when the handle is made; Mono's X11 backend throws on a null caption.
            protected override CreateParams CreateParams { get { var cp = base.CreateParams; cp.Caption ??= ""; return cp; } }

            //def-text is the text that is display when user does not edit this section
            private string FDefaultText;
            /// <summary>
            /// Docs from the forwarded symbol, shown when the model has none and restored by the
            /// reset button.
            /// </summary>
            private string FForeignSymbolText;
            private int FTextBoxPadding;
            private bool FIsURL;

            //callback to trigger when the control changes height
            public Action HeightChanged;

            private System.ComponentModel.IContainer components;
            private System.Windows.Forms.Label Label;
            private System.Windows.Forms.Panel panel1;
            private TextBoxAC TextBox;
            private System.Windows.Forms.Button ResetToXMLDocButton;
            private System.Windows.Forms.ToolTip ResetToolTip;
            
            /// <summary>
            /// Entries built this way use the label as their Entries key, so labels within one
            /// panel must be unique.
            /// </summary>
            public DocumentationEntryControl(string label, string defaultText, string modelText, string foreignSymbolText, bool multiLine = false, bool isURL = false, IEnumerable<string> autoCompleteList = null)
                  //default uniqueID is the label
                  : this(label, label, defaultText, modelText, foreignSymbolText, multiLine, isURL, autoCompleteList)
            {
            }

            public DocumentationEntryControl(string uniqueID, string label, string defaultText, string modelText, string foreignSymbolText, bool multiLine = false, bool isURL = false, IEnumerable<string> autoCompleteList = null)
            {
                  InitializeComponent();
                  this.Dock = DockStyle.Top;

                  //the name of the control
                  this.Name = uniqueID;

                  FIsURL = isURL;
                  
                  //set label
                  this.Label.Text = label;

                  //the support text
                  FDefaultText = defaultText;
                  FForeignSymbolText = foreignSymbolText;

                  // Border and margin height, kept so UpdateHeight can size the box in whole text
                  // lines.
                  FTextBoxPadding = TextBox.Height - TextBox.Font.Height;

                  //support multiline
                  TextBox.Multiline = multiLine;
                  TextBox.AcceptsReturn = multiLine;

                  //set the given text
                  TextBox.Text = modelText ?? foreignSymbolText;

                  //initialize tooltip
                  this.ResetToolTip.SetToolTip(ResetToXMLDocButton, Tooltips.ResetToXMLDoc);

                  //show reset button if found triple-slash xmldoc
                  AdaptResetVisibility();
                  
                  //if auto complete is requested, set the auto complete list
                  if (autoCompleteList != null)
                  {
                        // Both lists get the same words; TextBoxAC lowers the typed prefix and
                        // compares it against the second list, which is lowered to match.
                        TextBox.SetAutoCompletion(autoCompleteList.ToList(), autoCompleteList.Select(w => w.ToLower()).ToList());
                  }
                  
                  //init by showing the default text
                  if (string.IsNullOrWhiteSpace(TextBox.Text))
                  {
                        // The hint is put in after the reset check, so hint text alone never shows
                        // the reset button.
                        TextBox.Text = FDefaultText;
                  }

                  UpdateFont();
                  UpdateHeight();
            }

            //reset button appears if the textbox has got content and the foreign symbol has got something to show   
            private void AdaptResetVisibility()
            {
                  // Hidden when there are no foreign docs, when the box is empty, or when it
                  // already shows them.
                  ResetToXMLDocButton.Visible = !string.IsNullOrWhiteSpace(FForeignSymbolText) && !string.IsNullOrWhiteSpace(TextBox.Text) && TextBox.Text != FForeignSymbolText;
            }

            //adapt font style to serve as placholder and give user hints
            void UpdateFont()
            {
                  // Comparing with the hint decides placeholder styling, so a user who types
                  // exactly the hint text sees grey italics.
                  if (TextBox.Text == FDefaultText)
                  {
                        TextBox.Font = new Font(TextBox.Font, FontStyle.Italic);
                        TextBox.ForeColor = Color.Gray;
                  }
                  else if (IsValidURL(TextBox.Text))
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

            
            private void Text_Enter(object sender, EventArgs e)
            {
                  //if the user starts to edit, text is shown in regular font
                  if (TextBox.Text == FDefaultText)
                  {
                        // The hint is cleared on focus so typing does not append to it.
                        TextBox.Text = null;
                  }
                  if (FIsURL && IsValidURL(TextBox.Text))
                  {
                        //if it's a url and the users enters the box, the cursor becomes a hand
                        TextBox.Cursor = Cursors.Hand;
                  }
                  UpdateFont();
            }

            private void Text_Leave(object sender, EventArgs e)
            {
                  ResetToDefault();
                  TextBox.Cursor = Cursors.IBeam;
                  UpdateFont();
            }

            private void ResetToDefault()
            {
                  if (string.IsNullOrWhiteSpace(TextBox.Text))
                  {
                        TextBox.Text = FDefaultText;
                  }
            }

            /// <summary>
            /// Shows between 2 and 5 text lines. Example: 3 lines of text gives 4 lines, and 9
            /// lines is capped at 5 and scrolls.
            /// </summary>
            void UpdateHeight()
            {
                  //at least two lines
                  int lines = Math.Max(2, TextBox.Lines.Count() + 1);

                  //max 5 lines, the resto can be seen via scrolling
                  int maxLines = 5;
                  TextBox.Height = (Math.Min(lines, maxLines) * TextBox.Font.Height) + FTextBoxPadding;

                  //the panel exists only for the Reset button position
                  panel1.Height = TextBox.Height;                  

                  //add scrollbars if needed
                  TextBox.ScrollBars = lines > maxLines + 1 ? ScrollBars.Vertical : ScrollBars.None;

                  int entryHeight = Label.Height + TextBox.Height;

                  //if the entry height changed
                  if (entryHeight != this.Height)
                  {
                        // The parent is told only when the height really changes, so repeated text
                        // changes do not relayout it.
                        this.Height = entryHeight;

                        //tell parents about this change
                        if (HeightChanged != null) HeightChanged();
                  }
            }


            private void TextBox_TextChanged(object sender, EventArgs e)
            {
                  //for mutiline adjust the height
                  if (TextBox.Multiline) UpdateHeight(); 
                  if (FIsURL)
                  {
                        //changes to the URL could alter the ability to open it
                        UpdateFont(); 
                  }
                  AdaptResetVisibility();
            }

            private void TextBox_MouseUp(object sender, MouseEventArgs e)
            {
                  //if the text is a valid link, open an external browser with it upon middle click
                  if (FIsURL && IsValidURL(TextBox.Text) && e.Button.HasFlag(MouseButtons.Middle))
                  {
                        // UseShellExecute is needed on .NET 8 to open a URL in the default
                        // browser.
                        Process.Start(new ProcessStartInfo(TextBox.Text) { UseShellExecute = true });
                  }
            }

            private bool IsValidURL(string url)
            {
                  Uri uriResult;
                  // Only absolute http and https links count, so file or other schemes are never
                  // opened or underlined.
                  return Uri.TryCreate(TextBox.Text, UriKind.Absolute, out uriResult) && (uriResult.Scheme == Uri.UriSchemeHttp || uriResult.Scheme == Uri.UriSchemeHttps);
            }

            //reset all the text related information to the foreign symbol data (usualy triple-slash docs)
            private void ResetToXMLDocButton_Click(object sender, EventArgs e)
            {
                  // Resetting to empty foreign docs falls back to the hint.
                  TextBox.Text = FForeignSymbolText;
                  ResetToDefault();
                  UpdateFont();
            }

            protected override void Dispose(bool disposing)
            {
                  if (disposing && components != null)
                  {
                        components.Dispose();
                  }
                  base.Dispose(disposing);
            }

            private void InitializeComponent()
            {
                  this.components = new System.ComponentModel.Container();
                  this.Label = new System.Windows.Forms.Label();
                  this.panel1 = new System.Windows.Forms.Panel();
                  this.ResetToXMLDocButton = new System.Windows.Forms.Button();
                  this.ResetToolTip = new System.Windows.Forms.ToolTip(this.components);
                  this.TextBox = new TextBoxAC();
                  this.panel1.SuspendLayout();
                  this.SuspendLayout();
                  // 
                  // Label
                  // 
                  this.Label.AutoSize = true;
                  this.Label.Dock = System.Windows.Forms.DockStyle.Top;
                  this.Label.Font = new System.Drawing.Font("Microsoft Sans Serif", 6.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
                  this.Label.Location = new System.Drawing.Point(0, 0);
                  this.Label.Name = "Label";
                  this.Label.Padding = new System.Windows.Forms.Padding(0, 3, 0, 3);
                  this.Label.Size = new System.Drawing.Size(27, 18);
                  this.Label.TabIndex = 2;
                  this.Label.Text = "Label";
                  // 
                  // panel1
                  // 
                  this.panel1.Controls.Add(this.TextBox);
                  this.panel1.Controls.Add(this.ResetToXMLDocButton);
                  this.panel1.Dock = System.Windows.Forms.DockStyle.Top;
                  this.panel1.Location = new System.Drawing.Point(0, 18);
                  this.panel1.Name = "panel1";
                  this.panel1.Size = new System.Drawing.Size(581, 20);
                  this.panel1.TabIndex = 5;
                  // 
                  // ResetToXMLDocButton
                  // 
                  this.ResetToXMLDocButton.Dock = System.Windows.Forms.DockStyle.Right;
                  this.ResetToXMLDocButton.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
                  this.ResetToXMLDocButton.Location = new System.Drawing.Point(533, 0);
                  this.ResetToXMLDocButton.Name = "ResetToXMLDocButton";
                  this.ResetToXMLDocButton.Size = new System.Drawing.Size(48, 20);
                  this.ResetToXMLDocButton.TabIndex = 5;
                  this.ResetToXMLDocButton.Text = "Reset";
                  this.ResetToXMLDocButton.UseVisualStyleBackColor = true;
                  this.ResetToXMLDocButton.Click += new System.EventHandler(this.ResetToXMLDocButton_Click);
                  // 
                  // ResetToolTip
                  // 
                  this.ResetToolTip.AutoPopDelay = 10000;
                  this.ResetToolTip.InitialDelay = 500;
                  this.ResetToolTip.ReshowDelay = 100;
                  // 
                  // TextBox
                  // 
                  this.TextBox.Dock = System.Windows.Forms.DockStyle.Top;
                  this.TextBox.Location = new System.Drawing.Point(0, 0);
                  this.TextBox.Name = "TextBox";
                  this.TextBox.Size = new System.Drawing.Size(533, 20);
                  this.TextBox.TabIndex = 4;
                  this.TextBox.TextChanged += new System.EventHandler(this.TextBox_TextChanged);
                  this.TextBox.Enter += new System.EventHandler(this.Text_Enter);
                  this.TextBox.Leave += new System.EventHandler(this.Text_Leave);
                  this.TextBox.MouseUp += new System.Windows.Forms.MouseEventHandler(this.TextBox_MouseUp);
                  // 
                  // DocumentationEntryControl
                  // 
                  this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
                  this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
                  this.Controls.Add(this.panel1);
                  this.Controls.Add(this.Label);
                  this.Name = "DocumentationEntryControl";
                  this.Size = new System.Drawing.Size(581, 41);
                  this.panel1.ResumeLayout(false);
                  this.panel1.PerformLayout();
                  this.ResumeLayout(false);
                  this.PerformLayout();
            }
      }
}
