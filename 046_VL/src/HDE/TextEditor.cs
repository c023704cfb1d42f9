/*
 * Single-line text field: typed characters are appended to Text and Backspace removes the last
 * one. Return raises TextEntered, Escape raises Canceled, and every change to Text raises
 * TextChanged. A WinForms timer started in the constructor toggles a blinking cursor every 500 ms
 * while the field is focused, and raises InvalidDrawing so the host repaints. Input is ignored and
 * the cursor hidden unless Focused, which is also true when the IsCustomFocused callback returns
 * true. Dispose unfocuses the field and releases the timer.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Linq;
using VL.Lib.Graphics;
using VL.Lib.Graphics.Drawing;
using VL.PatchEditor.Utils;
using FENROLIO.Utils.IO;

namespace VL.HDE
{
    public class TextEditor : DefaultInteractionRect, IDisposable
    {
        #region Styling
        public static readonly DIPFont Font = new DIPFont { FontInDIP = new Font("SystemFont", 16, GraphicsUnit.Pixel) };
        public readonly Color FocusBorderColor = System.Drawing.Color.DarkGray;
        public Color UnFocusBorderColor = System.Drawing.Color.LightGray;
        #endregion Styling

        string text;
        public string Text
        {
            get { return this.text; }
            set
            {
                // Fires on every assignment, including one per typed character and assignments of
                // an equal value.
                this.text = value;
                TextChanged?.Invoke(this.text, this);
            }
        }

        public event TextChangedDelegate TextChanged;
        public event TextChangedDelegate TextEntered;
        public event TextChangedDelegate Canceled;

        /// <summary>
        /// Lets an owner count as focused without calling Focus; a null callback counts as false.
        /// </summary>
        public Func<bool> IsCustomFocused;

        public override bool Focused
        {
            get { return base.Focused || (IsCustomFocused?.Invoke() ?? false); }
            set { base.Focused = value; }
        }

        public TextEditor()
        {
            // A WinForms timer raises Tick on the thread running the message loop that owns it.
            Timer = new System.Windows.Forms.Timer();
            Timer.Interval = 500;
            Timer.Tick += Timer_Tick;
            Timer.Start();
        }

        private void Timer_Tick(object sender, EventArgs e)
        {
            // The cursor only blinks while focused; when unfocused it freezes in its last state,
            // but Render hides it anyway.
            if (this.Focused)
            {
                CursorVisible = !CursorVisible;
                InvalidDrawing?.Invoke(this, new EventArgs());
            }
        }

        private System.Windows.Forms.Timer Timer;
        public event EventHandler InvalidDrawing;
        private bool CursorVisible;

        public void Dispose()
        {
            this.UnFocus();
            Timer.Dispose();
        }

        public override void KeyDown<TState>(TState state, KeyDownNotification e)
        {
            base.KeyDown<TState>(state, e);
            if (Focused)
            {
                if (e.KeyCode == Keys.Back)
                {
                    // Removes the last character. A null Text is left as it is. An empty string
                    // stays empty because Take of -1 yields nothing.
                    if (Text != null)
                        Text = new string(Text.Take(Text.Length - 1).ToArray());
                    e.Handled = true;
                }
                else if (e.KeyCode == Keys.Return)
                {
                    // Passes the current text; the field does not clear itself afterwards.
                    TextEntered?.Invoke(text, this);
                    e.Handled = true;
                }
                else if (e.KeyCode == Keys.Escape)
                {
                    Canceled?.Invoke(text, this);
                    e.Handled = true;
                }
            }
        }

        public override void TextInput(KeyPressNotification e)
        {
            // Control characters such as backspace and return are left to KeyDown. Appending to a
            // null Text yields the single character.
            if (Focused && char.IsControl(e.KeyChar) == false)
                Text += e.KeyChar;
        }

        public override void Render(Graphics drawingSession)
        {
            using var p = new Pen(this.Focused ? FocusBorderColor : UnFocusBorderColor, Core.Properties.Settings.DIPToPixel(1));
            drawingSession.DrawRectangleDIP(p, InteractionRect.X, InteractionRect.Y, InteractionRect.Width, InteractionRect.Height);

            // Unfocused fields get a light grey fill inset 2 DIP inside the border.
            if (!Focused)
            {
                var m = 1f;
                var r = InteractionRect;
                r.Inflate(-2, -2);
                r.Width *= m;
                using var b = new SolidBrush(StyleExt.ToGrey(230));
                drawingSession.FillRectangleDIP(b, r);
            }

            var textRect = this.InteractionRect;
            // Text starts 3 DIP in from the left, matching the +3 used for the cursor x.
            textRect.Inflate(-3, -1);

            drawingSession.DrawStringDIP(Text, Font, Brushes.Black, textRect);
            if (Focused && CursorVisible)
            {
                // MeasureString works on the pixel-sized font, so its width is converted back to
                // DIP before it is added to DIP coordinates.
                var rect = this.InteractionRect;
                var x = Core.Properties.Settings.DIP(drawingSession.MeasureString(Text, Font.Font).Width) + rect.X + 3; // Be save about DPI/Pixel conversions.
                // The cursor is not drawn once the text runs past the right edge.
                if (x < rect.Right)
                {
                    drawingSession.DrawLineDIP(Pens.Black, x, rect.Y + 2, x, rect.Bottom - 2);
                }
            }
        }
    }
}
