/*
 * Implements a text field whose text is held by a WinForms TextBox while input arrives as VL key
 * notifications. Printable characters are appended through Text, which moves the caret to the end
 * and raises TextChanged. While the editor is selected, Return raises TextEntered and Escape
 * raises Canceled. Selection comes from the base flag or from the IsCustomFocused callback. A
 * timer toggles a cursor flag and requests a redraw, and Render draws only a border whose color
 * marks focus.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

using Stride.Core.Mathematics;
using VL.Lib.IO.Notifications;
using SkiaSharp;
using VL.Lib.Graphics.Drawing;
using VL.PatchEditor.Utils;
using VL.Skia;
using Timer = System.Windows.Forms.Timer;

namespace VL.HDE
{
    public class TextEditor : DefaultInteractionRect, IDisposable
    {
        public TextBox TextBox;

        Timer Timer;

        public event TextChangedDelegate TextChanged;

        public event TextChangedDelegate TextEntered;

        public event EventHandler InvalidDrawing;

        public event TextChangedDelegate Canceled;

        /// <summary>
        /// Optional extra focus source; when it returns true, the editor counts as selected even if
        /// the base flag is false.
        /// </summary>
        public Func<bool> IsCustomFocused;

        bool CursorVisible = false;

        readonly Control mainControl;

        public override Stride.Core.Mathematics.RectangleF InteractionRect
        {
            get => base.InteractionRect;
            set
            {
                // The width is cut to an int before 10 is subtracted, then scaled to device
                // pixels: a width of 110.7 gives 100 logical pixels, or 150 at 150 % scaling. The
                // height is kept, and this setter also runs on every read while a Layouter is set.
                TextBox.Size = new Size(mainControl.LogicalToDeviceUnits((int)value.Width - 10), TextBox.Size.Height);
                base.InteractionRect = value;
            }
        }

        public string Text
        {
            get => TextBox.Text;
            set
            {
                TextBox.Text = value;
                TextBox.SelectionStart = TextBox.Text.Length; //Changing the Text resets the Cursor Position, so place it behind the last letter
                TextBox.SelectionLength = 0;
                TextChanged?.Invoke(Text, this);
            }
        }

        public override bool Selected
        {
            get => base.Selected || (IsCustomFocused?.Invoke() ?? false);
            set
            {
                // Setting true, including through Focus(), also moves keyboard focus to the
                // TextBox.
                base.Selected = value;
                if (value)
                    TextBox.Focus();
            }
        }

        public static readonly SKFont Font = DrawingHelpers.CreateFont("SystemFont", 16f);
        public readonly SKColor FocusBorderColor = System.Drawing.Color.DarkGray.ToSKColor();
        public SKColor UnFocusBorderColor = System.Drawing.Color.LightGray.ToSKColor();

        public TextEditor(Control mainControl)
        {
            this.mainControl = mainControl;
            TextBox = new TextBox();
            TextBox.TextChanged += TextBox_TextChanged;
            TextBox.KeyDown += TextBox_KeyDown;
            Timer = new Timer();
            // 500 ms between cursor toggles.
            Timer.Interval = 500;
            Timer.Tick += Timer_Tick;
        }

        private void TextBox_KeyDown(object sender, KeyEventArgs e)
        {
            // These keys are swallowed by the TextBox so it does not act on them; Return and
            // Escape are handled from notifications in KeyDown instead.
            if (e.KeyCode == Keys.Enter || e.KeyCode == Keys.Tab || e.KeyCode == Keys.Escape)
                e.Handled = e.SuppressKeyPress = true;
        }

        private void TextBox_TextChanged(object sender, EventArgs e)
        {
            TextChanged?.Invoke(Text, this);
        }

        private void Timer_Tick(object sender, EventArgs e)
        { 
            // Only blinks while selected, so an unselected editor is not redrawn by the timer.
            if (Selected) 
            {
                CursorVisible = !CursorVisible; 
                InvalidDrawing?.Invoke(this, new EventArgs());    
            }
        }

        public void Dispose()
        {
            // Clears the selection before the timer is released.
            UnFocus();
            Timer.Dispose();
        }

        public override void KeyDown<TState>(TState state, KeyDownNotification e)
        {
            base.KeyDown(state, e);
            if (Selected)
            {
                if (e.KeyCode == Lib.IO.Keys.Return)
                    TextEntered?.Invoke(Text, this);
                else if (e.KeyCode == Lib.IO.Keys.Escape)
                    Canceled?.Invoke(Text, this);
            }
        }

        public override void TextInput(KeyPressNotification e)
        {
            // Control characters such as backspace are skipped, so this path only ever appends.
            if (Selected && !char.IsControl(e.KeyChar))
                Text += e.KeyChar;
            
        }

        public override void Render(CallerInfo callerInfo)
        {
            var g = callerInfo.Canvas;
            using var pen = DrawingHelpers.CreatePen(Selected ? FocusBorderColor : UnFocusBorderColor, 1f);
            g.DrawRectangle(pen, InteractionRect.X, InteractionRect.Y, InteractionRect.Width, InteractionRect.Height);
        }
    }
}
