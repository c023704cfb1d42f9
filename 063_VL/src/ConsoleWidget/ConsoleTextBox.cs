/*
 * Hosts a dark rich text box that shows everything written to the process console and to Debug
 * output, and reports each line the user submits with Enter. The constructor replaces Console.Out
 * with a ConsoleStream bound to the text box and keeps the previous writer, which Dispose puts
 * back. Keyboard input is handled in KeyPress: Backspace clears the box, and Enter passes the line
 * holding the caret to OnNewLine.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Windows.Forms;

namespace ConsoleWidget
{
    public class ConsoleTextBox : System.Windows.Forms.UserControl
    {
        #region private fields
        private ConsoleStream FConsoleStream;
        private TextWriter FStdConsoleOut;
        private System.ComponentModel.IContainer components;
        private RichTextBoxExt FRichTextBox;
        #endregion private fields

        #region public properties
        public RichTextBoxExt TextBox
        {
            get { return this.FRichTextBox; }
        }
        #endregion public properties

        public ConsoleTextBox()
        {
            this.InitializeComponent();
            this.FConsoleStream = new ConsoleStream(this.FRichTextBox);
            
            //store console output
            this.FStdConsoleOut = System.Console.Out;

            //set new output streams
            System.Console.SetOut(this.FConsoleStream);
            // Console.Out already refers to the new ConsoleStream here, so Debug messages also end
            // up in the text box, and AutoFlush makes each one appear without an explicit flush.
            Debug.Listeners.Add(new TextWriterTraceListener(System.Console.Out));
            Debug.AutoFlush = true;
            
        }

        private void FRichTextBox_LinkClicked(object sender, LinkClickedEventArgs e)
        {
            // Opens the clicked link text through the shell.
            System.Diagnostics.Process.Start(e.LinkText);
        }

        #region public methods
        /// <summary>
        /// Stores the flag on the ConsoleStream instance created in the constructor.
        /// </summary>
        public void SetContextFlag(Boolean contextCreated)
        {
            this.FConsoleStream.ContextCreated = contextCreated;
        }
        #endregion public methods

        #region overridden methods
        protected override void Dispose(Boolean disposing)
        {
            if (disposing)
            {
                if (this.components != null)
                    this.components.Dispose();

                // restore console and debug
                System.Console.SetOut(this.FStdConsoleOut);
                Debug.Listeners.RemoveAt(1);
            }
            base.Dispose(disposing);
        }
        #endregion overridden methods


        #region generated code
        private void InitializeComponent()
        {
            this.FRichTextBox = new ConsoleWidget.RichTextBoxExt();
            this.SuspendLayout();
            // 
            // FRichTextBox
            // 
            this.FRichTextBox.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(16)))), ((int)(((byte)(16)))), ((int)(((byte)(16)))));
            this.FRichTextBox.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.FRichTextBox.Dock = System.Windows.Forms.DockStyle.Fill;
            this.FRichTextBox.Font = new System.Drawing.Font("Courier New", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.FRichTextBox.ForeColor = System.Drawing.Color.White;
            this.FRichTextBox.Location = new System.Drawing.Point(0, 0);
            this.FRichTextBox.MaxLength = 5000;
            this.FRichTextBox.Name = "FRichTextBox";
            this.FRichTextBox.Size = new System.Drawing.Size(532, 376);
            this.FRichTextBox.TabIndex = 1;
            this.FRichTextBox.Text = "";
            this.FRichTextBox.LinkClicked += this.FRichTextBox_LinkClicked;
            this.FRichTextBox.TextChanged += this.FRichTextBox_TextChanged;
            this.FRichTextBox.KeyPress += FRichTextBox_KeyPress;
            // 
            // ConsoleTextBox
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.FRichTextBox);
            this.Name = "ConsoleTextBox";
            this.Size = new System.Drawing.Size(532, 376);
            this.BackColorChanged += ConsoleTextBox_BackColorChanged;
            this.ResumeLayout(false);

            
        }
        #endregion generated code

        private void FRichTextBox_KeyPress(object sender, KeyPressEventArgs e)
        {
            // Key char 8 is Backspace, which wipes the whole console text rather than a single
            // character.
            if (e.KeyChar == 8)
            {
                TextBox.ResetText();
            }

            if (e.KeyChar == 13)
            {
                // KeyPress fires before the newline is inserted, so the entered text is the line
                // holding the caret.
                int lineIndex = this.TextBox.GetLineFromCharIndex(this.TextBox.SelectionStart);
                string[] lines = this.TextBox.Lines;
                // Falls back to an empty string when the caret's line index lies outside the Lines
                // array.
                string line = lineIndex >= 0 && lineIndex < lines.Length ? lines[lineIndex] : string.Empty;
                OnNewLine(line);
                this.TextBox.ScrollToCaret();
            }
        }
        /// <summary>
        /// Defaults to a no-op so Enter can invoke it before any handler is assigned, and assigning
        /// a handler replaces it rather than adding to it.
        /// </summary>
        public Action<string> OnNewLine = s => { };

        private void FRichTextBox_TextChanged(object sender, EventArgs e)
        {
        }

        private void ConsoleTextBox_BackColorChanged(object sender, EventArgs e)
        {
            TextBox.BackColor = BackColor;
        }

    }
}
