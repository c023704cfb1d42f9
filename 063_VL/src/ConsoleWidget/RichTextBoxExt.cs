/*
 * A RichTextBox whose AppendText keeps the text within MaxLength by dropping the oldest characters
 * first.
 */
using System;
using System.Windows.Forms;

namespace ConsoleWidget
{
    public class RichTextBoxExt : RichTextBox
    {
        #region overridden methods
        public new void AppendText(String text)
        {
            if (!String.IsNullOrEmpty(text))
            {
                int freeChars = (this.MaxLength - (this.Text.Length + text.Length));
                // Example: with MaxLength 5000, 4990 characters present and 20 appended, freeChars
                // is -10, so the first 10 characters are cut and the text ends at 5000.
                if (freeChars >= 0)
                    base.AppendText(text);
                else // make space
                    this.Text = this.Text.Substring(Math.Min(-freeChars, this.Text.Length)) + text;
                
            }
        }
        #endregion overridden methods
    }
}
