/*
 * Extends a Windows Forms text box with inline completion of space-separated tags. When the caret
 * is at the end of the text, the word after the last space is matched case-insensitively against a
 * word list. The first match is written into the box and its untyped remainder is selected, so
 * further typing replaces it. Up and Down cycle through the other matches, and Return appends a
 * space to start the next tag. Backspace or Delete pause completion until a printable character is
 * typed again, and the fields carry this state between the text and key handlers.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace VL.HDE.PatchEditor
{
    public class TextBoxAC : TextBox
    {
        private const string TAGSEPARATOR = " ";
        /// <summary>
        /// Parallel lists: the lookup loops walk the lowercase list and take the entry at the same
        /// index from this one, so both must share order and this one must be at least as long.
        /// </summary>
        private List<string> completions = new List<string>();
        private List<string> completionsLow = new List<string>();
        /// <summary>
        /// Set while this class assigns Text itself, because that assignment raises TextChanged
        /// again and would otherwise restart completion from inside the handler.
        /// </summary>
        private bool autocompleting = false;
        /// <summary>
        /// Starts true, so nothing is completed until the first printable key press.
        /// </summary>
        private bool acDisabled = true;
        /// <summary>
        /// Index into possibleCompletions for Up/Down cycling; reset to 0 whenever a new match set
        /// is built.
        /// </summary>
        private int currentCompletion = 0;
        private List<string> possibleCompletions = new List<string>();

        public TextBoxAC()
        {
            TextChanged += TextBoxAC_TextChanged;
            KeyPress += TextBoxAC_KeyPress;
            KeyDown += TextBoxAC_KeyDown;
        }

        public void SetAutoCompletion(List<string> words, List<string> wordsLow)
        {
            // A null or empty list is ignored and the previous lists stay in use; wordsLow itself
            // is not checked.
            if (words == null || words.Count < 1) { return; }
            completions = words;
            completionsLow = wordsLow;
        }

        private void TextBoxAC_TextChanged(object sender, EventArgs e)
        {
            if (autocompleting || acDisabled) { return; }
            var text = Text;
            var carret = SelectionStart;
            // Completing only when the caret is at the end keeps edits in the middle of the text
            // from being overwritten.
            if (text.Length != carret) { return; }
            var tmp = text.Substring(0, carret);
            var idx = tmp.LastIndexOf(TAGSEPARATOR);
            if (idx == -1)
            {
                tmp = tmp.ToLower();
                possibleCompletions.Clear();
                int i = 0;
                foreach (var completion in completionsLow)
                {
                    // With typed "ab" and lowercase entries "abc" and "xab", only index 0 matches,
                    // so its original-case word is added.
                    if (completion.StartsWith(tmp))
                    {
                        possibleCompletions.Add(completions[i]);
                    }
                    i++;
                }
                if (possibleCompletions.Count < 1) { return; }
                autocompleting = true;
                Text = possibleCompletions[0];
                autocompleting = false;
                SelectionStart = carret;
                // Selecting from the old caret to the end marks the suggested tail, so the next
                // typed character replaces it.
                SelectionLength = Text.Length - carret;
            }
            else
            {
                string lastTag = tmp.Substring(idx + 1);
                if (lastTag.Trim().Length < 1) { return; }
                string trimAway;
                // trimOut splits off leading whitespace so it is kept in front of the inserted
                // completion.
                lastTag = trimOut(lastTag, out trimAway);
                lastTag = lastTag.ToLower();
                string goodEnd = tmp.Substring(0, idx + 1);
                possibleCompletions.Clear();
                int i = 0;
                foreach (var completion in completionsLow)
                {
                    if (completion.StartsWith(lastTag))
                    {
                        possibleCompletions.Add(completions[i]);
                    }
                    i++;
                }
                if (possibleCompletions.Count < 1) { return; }
                autocompleting = true;
                Text = goodEnd + trimAway + possibleCompletions[0];
                autocompleting = false;
                SelectionStart = carret;
                SelectionLength = Text.Length - carret + trimAway.Length;
            }
            currentCompletion = 0;
        }

        void TextBoxAC_KeyDown(object Sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Return)
            {
                // Return commits the shown completion by appending the separator, which starts a
                // new, still empty tag.
                Text = Text + TAGSEPARATOR;
                SelectionStart = Text.Length;
            }
            else if ((e.KeyCode == Keys.Back) || (e.KeyCode == Keys.Delete))
            {
                // Pausing completion here keeps a deleted suffix from being filled straight back
                // in by the next TextChanged.
                acDisabled = true;
            }
            else if ((e.KeyCode == Keys.Up) || (e.KeyCode == Keys.Down))
            {
                if (acDisabled || possibleCompletions.Count < 1) { return; }
                // Marking the key handled stops the caret from moving even when there is only one
                // match to cycle to.
                e.Handled = true;
                if (possibleCompletions.Count < 2) { return; }
                switch (e.KeyCode)
                {
                    case Keys.Up:
                        currentCompletion--;
                        // Wraps around: with three matches, Up from index 0 goes to 2.
                        if (currentCompletion < 0) { currentCompletion = possibleCompletions.Count - 1; }
                        break;
                    case Keys.Down:
                        currentCompletion++;
                        if (currentCompletion >= possibleCompletions.Count) { currentCompletion = 0; }
                        break;
                }

                var carret = SelectionStart;
                var text = Text.Substring(0, carret);
                var idx = text.LastIndexOf(TAGSEPARATOR);
                if (idx == -1)
                {
                    if (carret < 1 || carret - 1 > possibleCompletions[currentCompletion].Length) { return; }
                    carret--;
                    text = Text.Substring(0, carret);
                    autocompleting = true;
                    // Typed "ab" with the caret at 2 and the next match "Abc": the text keeps "a",
                    // takes "bc" from the match and becomes "abc".
                    Text = text + possibleCompletions[currentCompletion].Substring(text.Length);
                    autocompleting = false;
                    SelectionStart = carret + 1;
                    SelectionLength = Text.Length - carret;
                }
                else
                {
                    string lastTag = text.Substring(idx + 1);
                    if (lastTag.Trim().Length < 1) { return; }
                    string trimAway;
                    lastTag = trimOut(lastTag, out trimAway);
                    lastTag = lastTag.ToLower();
                    string goodEnd = text.Substring(0, idx + 1);
                    autocompleting = true;
                    Text = goodEnd + trimAway + possibleCompletions[currentCompletion];
                    autocompleting = false;
                    SelectionStart = carret;
                    SelectionLength = Math.Max(0, Text.Length - carret + trimAway.Length);
                }
            }
        }

        void TextBoxAC_KeyPress(object Sender, KeyPressEventArgs e)
        {
            if (!Char.IsControl(e.KeyChar))
            {
                // KeyPress comes before the text changes, so a printable key re-enables completion
                // in time for the TextChanged it causes.
                acDisabled = false;
            }
        }

        private string trimOut(string toTrim, out string trim)
        {
            // An empty char array makes TrimStart remove leading white-space, and the removed
            // prefix is then recovered through the position of the trimmed text.
            string cut = toTrim.TrimStart(new char[0]);
            int idx = toTrim.IndexOf(cut);
            trim = toTrim.Substring(0, idx);
            return cut;
        }
    }
}
