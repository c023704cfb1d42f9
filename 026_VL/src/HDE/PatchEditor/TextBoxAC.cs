using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace VL.HDE.PatchEditor
{
      //Auto-Complete implementation for Textboxes, accepts words and matches the still to be typed letters
      public class TextBoxAC : TextBox
      {
            /// <summary>
            /// Kept index-aligned with completionsLow: a match at index i in the lower-case list
            /// returns the word at index i here.
            /// </summary>
            List<String> completions = new List<string>();//box of words to be auto-completed
            List<String> completionsLow = new List<string>();//box of lower case words to be auto-completed
            
            //flags used during code execution
            bool autocompleting = false;//truly is true when auto-completing
            /// <summary>
            /// Must match the separator used to join and parse tags.
            /// </summary>
            const string TAGSEPARATOR = " ";

            //stuff for setting it off el ~off~
            bool acDisabled = true;

            //words to be compared to see what can be auto-completed.
            List<String> possibleCompletions = new List<string>();
            /// <summary>
            /// Index into possibleCompletions, cycled with Up and Down and set back to 0 on each
            /// new completion.
            /// </summary>
            int currentCompletion = 0;

            public TextBoxAC()
            {
                  // The completion box works on its own handlers, so it runs alongside whatever
                  // handlers the owner adds.
                  this.TextChanged += new EventHandler(TextBoxAC_TextChanged);
                  this.KeyPress += new KeyPressEventHandler(TextBoxAC_KeyPress);
                  this.KeyDown += new KeyEventHandler(TextBoxAC_KeyDown);
            }

            public void SetAutoCompletion(List<String> words, List<String> wordsLow)
            {
                  // An empty or null list keeps the previous words.
                  if (words == null || words.Count < 1)
                        return;//lazyness

                  completions = words;
                  completionsLow = wordsLow;
            }


            private void TextBoxAC_TextChanged(object sender, EventArgs e)
            {
                  // Guards against re-entry from setting Text below, and stays off after Back or
                  // Delete until a printable key is typed.
                  if (autocompleting || acDisabled)
                        return;

                  string text = Text;
                  // Completes only when the caret is at the end; edits in the middle are left
                  // alone.
                  if (text.Length != SelectionStart)//if you don't do this it's a hell of a debugger
                        return;
                  
                  int curpos = SelectionStart;

                  String beforeCarret = text.Substring(0, curpos);
                  int pos = beforeCarret.LastIndexOf(TAGSEPARATOR);

                  //first autocomplete iteration(if found text segment not split with "TAGSEPERATOR")
                  if (pos == -1)
                  {
                        beforeCarret = beforeCarret.ToLower();//case 5%
                        possibleCompletions.Clear();

                        int i = 0;
                        foreach (string com in completionsLow)
                        {
                              if (com.StartsWith(beforeCarret))
                                    possibleCompletions.Add(completions[i]);
                              i++;
                        }

                        if (possibleCompletions.Count < 1)
                              return;//lazyness

                        autocompleting = true;
                        // The first entry is the first match in list order, which is alphabetical
                        // only if the caller sorted the list.
                        Text = possibleCompletions[0];//set first alphabetical option
                        autocompleting = false;

                        // The completed suffix stays selected, so the next typed letter replaces
                        // it.
                        SelectionStart = curpos;
                        SelectionLength = (Text.Length - curpos);
                  }

                  else//second autocompletion iteration(if found segment is splitted with "TAGSEPERATOR")
                  {
                        // Only the last word, the text after the final space, is completed.
                        String afterSeperator = beforeCarret.Substring(pos + 1);//normaly containing 1 word to complete but containes atleast 1 space(if user input was "word ")
                        if (afterSeperator.Trim().Length < 1)
                              return;

                        String trimmedAfterSeperator;//after trimming it will cotain the word and will find no spaces
                        String trim;//will contain the removed part(almost always " ")
                        trimmedAfterSeperator = trimOut(afterSeperator, out trim);//the variables are send to the trimmOut function, removed content is put into "trim"
                        trimmedAfterSeperator = trimmedAfterSeperator.ToLower();

                        String beforeSeperator = beforeCarret.Substring(0, pos + 1);
                        possibleCompletions.Clear();

                        int i = 0;
                        foreach (string com in completionsLow)
                        {
                              if (com.StartsWith(trimmedAfterSeperator))
                                    possibleCompletions.Add(completions[i]);
                              i++;
                        }

                        if (possibleCompletions.Count < 1)
                              return;//lazy

                        autocompleting = true;
                        Text = beforeSeperator + trim + possibleCompletions[0];//set first alphabetical option with removed space added back in.
                        autocompleting = false;

                        SelectionStart = curpos;
                        // The selection covers the added suffix; trim.Length is added because
                        // leading spaces were put back before the word.
                        SelectionLength = Text.Length - curpos + trim.Length;
                  }

                  currentCompletion = 0;
            }

            private void TextBoxAC_KeyDown(object sender, KeyEventArgs e)
            {
                  //enter
                  if (e.KeyCode == Keys.Enter)
                  {
                        //add a space which triggers the next autocompletion
                        this.Text += " ";
                        this.SelectionStart = this.Text.Length;
                        return;
                  }

                  // Deletion keys turn completion off so the deleted suffix is not filled back in
                  // right away.
                  if (e.KeyCode == Keys.Back || e.KeyCode == Keys.Delete)
                        acDisabled = true;

                  //only up and down cycle through the completions
                  if (e.KeyCode != Keys.Up && e.KeyCode != Keys.Down)
                        return;

                  //this blocks the keydown event to be further processed by the form
                  if (acDisabled || possibleCompletions.Count < 1)
                        return;
                  // Up and Down are taken only while there are completions, so they move the caret
                  // normally otherwise.
                  e.Handled = true;

                  //if there are more possibilities to autocomplete
                  if (possibleCompletions.Count < 2)
                        return;

                  //go up and down
                  switch (e.KeyCode)
                  {
                        case Keys.Up:
                              currentCompletion--;
                              // Cycles with wrap-around at both ends.
                              if (currentCompletion < 0)
                                    currentCompletion = possibleCompletions.Count - 1;
                              break;


                        case Keys.Down:
                              currentCompletion++;
                              if (currentCompletion >= possibleCompletions.Count)
                                    currentCompletion = 0;
                              break;
                        default:
                              break;
                  }

                  //find the last space
                  int selStart = SelectionStart;
                  String tag = Text.Substring(0, SelectionStart);
                  int pos = tag.LastIndexOf(TAGSEPARATOR);

                  //if no space was found simply use the whole text field. (same as in the TextChanged event)
                  if (pos == -1)
                  {
                        // Moves back one character so the typed prefix lines up with the start of
                        // the selected suffix.
                        if (selStart < 1 || selStart - 1 > possibleCompletions[currentCompletion].Length)
                              return;
                        selStart--;
                        tag = Text.Substring(0, selStart);
                        autocompleting = true;
                        // Keeps the user's typed prefix and its case and swaps only the suffix.
                        Text = tag + possibleCompletions[currentCompletion].Substring(tag.Length);
                        autocompleting = false;

                        SelectionStart = selStart + 1;
                        SelectionLength = Text.Length - selStart;
                        return;
                  }

                  //same as in the TextChanged event, if user input ends with a space, don't do the following
                  String afterSpace = tag.Substring(pos + 1);
                  if (afterSpace.Trim().Length < 1)
                        return;

                  //remove the space before using the word
                  String trim;
                  String trimmedAfterSpace = trimOut(afterSpace, out trim);
                  trimmedAfterSpace = trimmedAfterSpace.ToLower();
                  
                  String beforeSpace = tag.Substring(0, pos + 1);

                  autocompleting = true;
                  Text = beforeSpace + trim + possibleCompletions[currentCompletion];//compared to the TextChanged event, the current completion is used here.
                  autocompleting = false;

                  SelectionStart = selStart;
                  // Clamped at 0 because WinForms rejects a negative selection length.
                  SelectionLength = Math.Max(0, Text.Length - selStart + trim.Length);//any value smaller then 0 will throw an exception
            }

            /// <summary>
            /// Any printable key turns completion back on after a deletion.
            /// </summary>
            private void TextBoxAC_KeyPress(object sender, KeyPressEventArgs e)
            {
                  //if key not a remove key
                  if (!Char.IsControl(e.KeyChar))
                        acDisabled = false;
            }

            //method that cuts off the first space if any and gives the result to the string this method returns.
            //The cut off string is given in the out variable
            private String trimOut(String toTrim, out String trim)
            {
                  // Example: "  tag" gives trimmed "tag" and trim "  ". IndexOf finds the first
                  // match, which is the trimmed start.
                  String trimmed = toTrim.TrimStart();
                  int pos = toTrim.IndexOf(trimmed);
                  trim = toTrim.Substring(0, pos);
                  return trimmed;
            }
      }
}
