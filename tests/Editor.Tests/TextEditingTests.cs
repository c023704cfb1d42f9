/*
 * Drives the graphical editor's text element the way a window would, calling the canvas's
 * protected keyboard and mouse handlers directly. `NewText` builds a canvas holding one black
 * caption at 10,10. Each test turns `Edit` on before it types or presses keys, then checks the
 * caption and the edit state. The tests cover commit with Enter, discard with Escape, undo, new
 * lines in wrapping text, autocompletion, double-click word selection, and whether the caret timer
 * stops redrawing after a commit.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using SkiaSharp;
using VL.Core.Viewer;
using VL.Core.Viewer.GraphicalEditor;
using VL.GraphicalEditor.Skia;
using Xunit;

namespace Editor.Tests
{
    public class TextEditingTests
    {
        /// <summary>
        /// The canvas with its keyboard and mouse handlers reachable, as a window would call them.
        /// </summary>
        sealed class InputEditor : GraphEditor
        {
            public void Type(string text)
            {
                foreach (var c in text)
                    OnKeyPress(new KeyPressEventArgs(c));
                // Typed keys are inserted on a later pass of the message loop.
                Application.DoEvents();
            }

            /// <summary>
            /// Sends only the key-down, with no message-loop pass, so assertions right after a key
            /// see its effect at once.
            /// </summary>
            public void Press(Keys keys) => OnKeyDown(new KeyEventArgs(keys));

            /// <summary>
            /// A clicks value of 2 makes this a double click; the wheel delta is 0.
            /// </summary>
            public void Click(int x, int y, int clicks) => OnMouseDown(new MouseEventArgs(MouseButtons.Left, clicks, x, y, 0));
        }

        static (InputEditor, Text) NewText(string caption)
        {
            // Installs a WinForms synchronization context so that work the editor posts runs when
            // `Type` or `Pump` calls `DoEvents`.
            SynchronizationContext.SetSynchronizationContext(new WindowsFormsSynchronizationContext());
            var editor = new InputEditor() { Size = new Size(300, 100), BackColor = Color.White };
            editor.SolidRoot.Visible = true;
            var text = (Text)editor.CreateText(caption);
            text.Style = Style.DummyStyle.WithFill(DrawingResourceManager.GetBrush(SKColors.Black));
            text.Position = new PointF(10, 10);
            editor.SolidRoot.Add(text);
            return (editor, text);
        }

        [Fact]
        public void TypedTextReplacesTheSelectionAndIsCommittedWithEnter()
        {
            var (editor, text) = NewText("abc");
            var edited = 0;
            text.OnTextEdited += (s, e) => edited++;

            text.Edit = true;
            // Typing right after `Edit` is turned on replaces the whole caption, "abc", with "xy",
            // as the assertion expects.
            editor.Type("xy");
            Assert.Equal("xy", text.Caption);

            editor.Press(Keys.Enter);

            Assert.False(text.Edit);
            Assert.Equal("xy", text.Caption);
            // Committing with Enter raises `OnTextEdited` exactly once.
            Assert.Equal(1, edited);
            editor.Dispose();
        }

        /// <summary>
        /// Keeps the message loop running for the given time, so timers can tick; the 20 ms sleeps
        /// keep the loop from spinning.
        /// </summary>
        static void Pump(int milliseconds)
        {
            var end = DateTime.UtcNow.AddMilliseconds(milliseconds);
            while (DateTime.UtcNow < end)
            {
                Application.DoEvents();
                Thread.Sleep(20);
            }
        }

        [Fact]
        public void CommittedTextStopsTheCaretBlink()
        {
            var (editor, text) = NewText("abc");
            // Shown inside a form, the canvas gets a window handle, so its timers and
            // invalidations really happen; `Pump(200)` lets the first paints finish.
            using var form = new Form { ClientSize = editor.Size };
            form.Controls.Add(editor);
            form.Show();
            Pump(200);

            text.Edit = true;
            editor.Press(Keys.Enter);
            Assert.False(text.Edit);

            // The caret blinks every 500 ms, each time redrawing the canvas: more than two periods pass without it.
            var redraws = 0;
            // Attached only after the commit, so the redraw caused by leaving edit mode is not
            // counted.
            editor.Invalidated += (s, e) => redraws++;
            Pump(1300);
            Assert.Equal(0, redraws);
            editor.Dispose();
        }

        [Fact]
        public void UndoBackspaceAndEscape()
        {
            var (editor, text) = NewText("abc");
            var discarded = 0;
            text.OnTextDiscarded += (s, e) => discarded++;

            text.Edit = true;
            // Moves the caret to the end, so the typed text is appended instead of replacing the
            // selection.
            editor.Press(Keys.End);
            editor.Type("de");
            Assert.Equal("abcde", text.Caption);

            editor.Press(Keys.Back);
            Assert.Equal("abcd", text.Caption);

            // Undoes the backspace, bringing back "abcde".
            editor.Press(Keys.Control | Keys.Z);
            Assert.Equal("abcde", text.Caption);

            // Escape drops the whole edit session: the caption returns to the "abc" it had before
            // `Edit` was set, and `OnTextDiscarded` fires once.
            editor.Press(Keys.Escape);
            Assert.False(text.Edit);
            Assert.Equal("abc", text.Caption);
            Assert.Equal(1, discarded);
            editor.Dispose();
        }

        [Fact]
        public void ShiftEnterStartsANewLineInWrappingText()
        {
            var (editor, text) = NewText("first");
            // Wrapping mode with room for two lines lets Shift+Enter insert a line break instead
            // of committing.
            text.TextMode = TextMode.Wrap;
            text.Size = new SizeF(200, 60);

            text.Edit = true;
            editor.Press(Keys.Control | Keys.End);
            editor.Press(Keys.Shift | Keys.Enter);
            editor.Type("second");
            Assert.Equal("first" + Environment.NewLine + "second", text.Caption);

            // Up goes to the first line; typing there lands before "second".
            editor.Press(Keys.Up);
            // End on the first line puts the caret after "first", so "!" lands before the line
            // break.
            editor.Press(Keys.End);
            editor.Type("!");
            editor.Press(Keys.Enter);

            Assert.Equal("first!" + Environment.NewLine + "second", text.Caption);
            editor.Dispose();
        }

        [Fact]
        public void AutoCompletionSuggestsAndEnterInsertsTheFirstSuggestion()
        {
            var (editor, text) = NewText("");
            string[] nodes = { "LinearSpread", "Lerp", "Length" };
            // Receives the text host and the caret position, and matches the text from 0 to the
            // caret as a prefix. For "Le" this leaves Lerp and Length, in that order.
            text.AutoCompletionCallback = (host, caret) =>
            {
                var typed = host.GetText(0, caret);
                return AutoCompletionResult.FromStrings(nodes.Where(n => n.StartsWith(typed)));
            };

            text.Edit = true;
            editor.Type("Le");
            // The suggestion box is drawn on top of the canvas.
            using (var bitmap = new System.Drawing.Bitmap(editor.Width, editor.Height))
                editor.DrawToBitmap(bitmap, new System.Drawing.Rectangle(0, 0, editor.Width, editor.Height));

            editor.Press(Keys.Down);
            editor.Press(Keys.Enter);
            // After Down, Enter inserts "Length" and stays in edit mode; only the second Enter
            // commits.
            Assert.Equal("Length", text.Caption);
            Assert.True(text.Edit);

            editor.Press(Keys.Enter);
            Assert.False(text.Edit);
            Assert.Equal("Length", text.Caption);
            editor.Dispose();
        }

        [Fact]
        public void DoubleClickSelectsTheWordUnderTheMouse()
        {
            var (editor, text) = NewText("hello world");
            text.DoubleClickSelectsWord = true;
            text.Edit = true;
            // Taken after edit mode is on, so the bounds are those of the editing text.
            var bounds = text.GlobalBounds;

            // A point inside "world", the right part of the caption.
            editor.Click((int)(bounds.Left + bounds.Width * 0.8f), (int)(bounds.Top + bounds.Height / 2), 2);

            var selection = text.Selection.Value;
            // "world" starts after the six characters of "hello ", so it spans 6 to 11, the end of
            // the 11-character caption.
            Assert.Equal(6, selection.Minimum);
            Assert.Equal(11, selection.Maximum);
            editor.Dispose();
        }
    }
}
