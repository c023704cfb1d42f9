/*
 * Clickable, labelled button for a custom-drawn editor surface: it turns mouse and keyboard input
 * into pressed, hover and focus state, and Render turns that state into fill, border and label
 * colours on each draw. MouseDown and MouseUp switch the short pressed look on and off, and
 * MouseLeave clears it. A click or the Return key raises Clicked only while Enabled. Update
 * repositions the button, relabels it and rewires its click handler in one call. CustomDrawButton
 * runs a drawing callback supplied by the caller on top of the normal rendering.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using VL.Lib.Collections;
using VL.Lib.Graphics;
using VL.Lib.Graphics.Drawing;
using VL.Model;
using VL.PatchEditor.Utils;

namespace VL.HDE
{
    // respond to Click, MouseDown and MouseUp events
    // Also adheres to IInteractionRect

    public class Button : Rectangle, IInteractionRect
    {
        #region Styling Knobs
        public static readonly DIPFont Font = new DIPFont { FontInDIP = new Font("SystemFont", 12, GraphicsUnit.Pixel) };
        public static readonly DIPFont ItalicFont = new DIPFont { FontInDIP = new Font("Consolas", 12, FontStyle.Italic, GraphicsUnit.Pixel) };
        /// <summary>
        /// Pressed look set from outside; it wins over TempPressed in both the fill colour and the
        /// white label colour.
        /// </summary>
        public bool HoldPressed { get; set; }
        /// <summary>
        /// Set by MouseDown and cleared by MouseUp or MouseLeave.
        /// </summary>
        public bool TempPressed;  // e.g. the mouse moves over and presses the button
        public Color FontColor { get; protected set; }
        public string Tooltip { get; set; }
        public bool CenterX;
        /// <summary>
        /// Label top measured from the top of InteractionRect, in DIP; when null the label is
        /// centred vertically.
        /// </summary>
        public float? CustomLabelPosY;
        public StringAlignment HorizontalAlignment;
        public readonly Color MouseOverFillColor = StyleExt.ToGrey(208);
        public readonly Color PressedFillColor = StyleExt.ToGrey(190);
        public readonly Color FocusBorderColor = System.Drawing.Color.DarkGray;
        /// <summary>
        /// Not readonly so subclasses can change it; RoundButton sets it to FocusBorderColor.
        /// </summary>
        public Color UnFocusBorderColor = StyleExt.ToGrey(240);
        public readonly Color ClickFillColor = StyleExt.ToGrey(170);
        public readonly Color ClickedLabelColor = System.Drawing.Color.White;
        public readonly Color DefaultLabelColor = StyleExt.ToGrey(18);
        public readonly Color DisabledLabelColor = StyleExt.ToGrey(50);
        #endregion Styling Knobs
        public bool Italic;

        public Button()
        {
            HorizontalAlignment = StringAlignment.Center;
            // Rectangle's constructor sets Enabled to false, so this turns it back on after the
            // base constructors have run.
            Enabled = true;
        }

        public void Update(
            float x,
            float y,
            float width = 100,
            float height = 10,
            string label = "x",
            Action<Button, object> onClick = null
        )
        {
            this.InteractionRect = new RectangleF(x, y, width, height);
            this.Label = label;
            // Assigning the event field from inside the class replaces every handler added earlier
            // with +=, so after Update only this one remains. Wrapping onClick in a lambda lets a
            // null handler act as a no-op.
            this.Clicked = (Button sender, object state) => onClick?.Invoke(sender, state);
        }

        #region Event
        public TextSpanList Label = "";

        public event ButtonClickDelegate Clicked;
        public override void Render(Graphics drawingSession)
        {
            // Fill is drawn only when held, pressed or hovered; otherwise only the border shows.
            Fill = HoldPressed | TempPressed | MouseIsOver;

            // Precedence is HoldPressed, then TempPressed, then hover; for example a button that
            // is held and hovered gets ClickFillColor.
            FillColor = HoldPressed
                ? ClickFillColor
                : TempPressed
                    ? PressedFillColor
                    : MouseOverFillColor;

            BorderWidth = 1f;

            BorderColor = Focused ? FocusBorderColor : UnFocusBorderColor;

            // Disabled wins over everything; an enabled held button gets the white label to
            // contrast with the darkest fill.
            FontColor = Enabled
              ? HoldPressed
                  ? ClickedLabelColor 
                  : DefaultLabelColor
              : DisabledLabelColor;

            DrawRectangle(drawingSession);


            // Left-aligned labels get a 4 DIP indent so they stay off the border; centred and
            // far-aligned labels are not shifted.
            int alignment = 0;
            if (HorizontalAlignment == StringAlignment.Near)
            {
                alignment += 4;
            }

            // draw label
            var posY = (CustomLabelPosY.HasValue ? CustomLabelPosY.Value : InteractionRect.Height / 2) - Font.DIPSize / 2;

            // posY is the offset from the rect top to the text top: with height 20 and a 12 DIP
            // font it is 20/2 - 12/2 = 4.
            var textRect = this.InteractionRect;
            textRect.Offset(alignment, posY);

            using var brush = new SolidBrush(FontColor);
            // Ellipsis trimming shortens labels that do not fit the rect width.
            using var stringFormat = new StringFormat() { Alignment = this.HorizontalAlignment, Trimming = StringTrimming.EllipsisCharacter };

            drawingSession.DrawStringDIP(Label, Italic ? ItalicFont : Font, brush, textRect, stringFormat);
        }

        /// <summary>
        /// Base runs first; Clicked fires only when Enabled, so a disabled button still runs the
        /// base handling but raises nothing.
        /// </summary>
        public override void MouseClick<TState>(TState state, PointF p)
        {
            base.MouseClick(state, p);
            if (Enabled)
                Clicked?.Invoke(this, state);
        }

        public void Click<TState>(TState state)
        {
           // Synthesises a click at the rect centre so keyboard activation takes the same path as
           // a mouse click, including the Enabled check.
           this.MouseClick(state, this.InteractionRect.Center());
        }

        public override void MouseDown(PointF p)
        {
            base.MouseDown(p);
            TempPressed = true;
        }

        public override void MouseUp(PointF p)
        {
            base.MouseUp(p);
            TempPressed = false;
        }

        public override void KeyDown<TState>(TState state, FENROLIO.Utils.IO.KeyDownNotification e)
        {
            // Return activates the button through Click and marks the key handled so it is not
            // processed further; other keys only reach the base.
            base.KeyDown(state, e);
            if (e.KeyCode == Keys.Return)
            {
                Click(state);
                e.Handled = true;
            }
        }        

        public event NotifyDelegate OnMouseEnter;

        public override void MouseEnter(PointF p)
        {
            // Base runs first so OnMouseEnter handlers already see MouseIsOver set.
            base.MouseEnter(p);
            OnMouseEnter?.Invoke(this);
        }
        public event NotifyDelegate OnMouseLeave;

        public override void MouseLeave(PointF p)
        {
            base.MouseLeave(p);
            // Clearing TempPressed here means that pressing and then dragging off the button drops
            // the pressed look even without a MouseUp.
            TempPressed = false;
            OnMouseLeave?.Invoke(this);
        }

        public event NotifyDelegate OnFocus;
        public override void Focus()
        {
            // As with the mouse events, base updates Focused before the OnFocus and OnUnFocus
            // handlers run.
            base.Focus();
            OnFocus?.Invoke(this);
        }

        public event NotifyDelegate OnUnFocus;
        public override void UnFocus()
        {
            base.UnFocus();
            OnUnFocus?.Invoke(this);
        }
        #endregion Event
    }

    public class CustomDrawButton : Button
    {
        private Action<CustomDrawButton, Graphics> OnDraw;

        public CustomDrawButton(Action<CustomDrawButton, Graphics> onDraw)
        {
            // onDraw must not be null: Render calls it without a check.
            OnDraw = onDraw;
        }

        public override void Render(Graphics drawingSession)
        {
            // Base drawing comes first so the callback paints on top of the fill, border and
            // label.
            base.Render(drawingSession);

            OnDraw(this, drawingSession);
        }
    }
}
