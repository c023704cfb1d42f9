/*
 * Buffers console text in a StringBuilder and copies it into the box only when ApplyText is
 * called, so many appends cause one Text update. AppendToFifo trims the head of the buffer to keep
 * it near DisplaySize characters. FifoToString returns at most the last DisplaySize characters,
 * and every Text change moves the caret to the end and scrolls there.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows.Forms;

namespace ConsoleWidget
{
    public class RichTextBoxExt : RichTextBox
    {
        private const int DisplaySize = 100000;
        //flag for new text append
        private bool newText;

        protected override void OnTextChanged(EventArgs e)
        {
            // Place the caret after the last character before the base raises the event, so the
            // newest output stays in view.
            SelectionStart = Text.Length;
            ScrollToCaret();
            base.OnTextChanged(e);
        }

        public void ApplyText()
        {
            //it will trigger the OnTextChanged event
            if (newText)
            {
                Text = FifoToString();
            }
            // Cleared even when nothing was pending, so repeated calls without appends leave Text
            // untouched.
            newText = false;
        }

        public override void ResetText()
        {
            // also purge the fifo
            base.ResetText();
            fifo.Clear();
        }

        public void AppendToFifo(string s, bool newLine = false)
        {
            if (s.Length >= DisplaySize)
            {
                fifo.Clear();
                fifo.Append(s, s.Length - DisplaySize, DisplaySize);
            }
            if (fifo.Length + s.Length > fifo.Capacity)
            {
                // Drops enough leading characters that the buffer holds about DisplaySize after
                // the append: with Length 150000, s 60000 and capacity 200000, it removes 110000
                // and leaves 40000, then the append brings it to 100000; the clamp keeps the count
                // between 0 and Length.
                fifo.Remove(0, Math.Clamp(fifo.Length + s.Length - DisplaySize, 0, fifo.Length));
            }
            if (newLine)
            {
                fifo.AppendLine(s);
            }
            else
            {
                fifo.Append(s);
            }
            newText = true;
        }
        private StringBuilder fifo = new StringBuilder(200000);
        public string FifoToString()
        {
            if (fifo.Length <= DisplaySize)
            {
                return fifo.ToString();
            }
            else
            {
                // Only the tail is shown when the buffer has grown past DisplaySize.
                return fifo.ToString(fifo.Length - DisplaySize, DisplaySize);
            }
        }
    }
}
