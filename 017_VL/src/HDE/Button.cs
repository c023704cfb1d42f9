/*
 * A clickable rectangle drawn with Skia, whose colors come from the shared symbol-browser styles.
 * Render derives fill, border and label color from the Checked, Pressed, hover, Selected and
 * Enabled state on every call, then draws the label aligned horizontally and centered vertically.
 * The input overrides keep Pressed in step with mouse down, up and leave, and raise Clicked on a
 * click or on Enter, only while Enabled. Enter, leave, focus and unfocus are also reported through
 * notify events after the base behaviour runs.
 */
using System;
using System.Windows.Forms;
using Stride.Core.Mathematics;
using VL.Lib.Animation;
using VL.Lib.IO.Notifications;
using VL.Lib.Graphics.Drawing;
using System.Drawing;

using VL.Model;
using VL.PatchEditor.Utils;
using VL.Skia;
using SkiaSharp;
using VL.UI.Core.Viewer;

namespace VL.HDE
{

    public class Button : Rectangle, IInteractionRect, IDrawing
    {
        /// <summary>
        /// Set on mouse down and cleared on mouse up or leave, so dragging off the button removes
        /// the pressed look.
        /// </summary>
        public bool Pressed;
        public bool CenterX;
        /// <summary>
        /// When set, the label's vertical center is measured from the rectangle's top instead of
        /// using half its height.
        /// </summary>
        public float? CustomLabelPosY;
        public StringAlignment HorizontalAlignment;
        public bool Italic = false;

        public event ButtonClickDelegate? Clicked;

        public TextSpanList Label = "";
        public readonly SKColor HoverFillColor = CommonStyles.Instance.SymbolBrowser_Hovered.Fill.Color;
        public readonly SKColor PressedFillColor = CommonStyles.Instance.SymbolBrowser_Pressed.Fill.Color;
        public readonly SKColor SelectedBorderColor = CommonStyles.Instance.SymbolBrowser_Selected.Stroke.Color;
        public SKColor UnFocusBorderColor = CommonStyles.Instance.SymbolBrowser.Fill.Color;
        public readonly SKColor CheckedFillColor = CommonStyles.Instance.SymbolBrowser_Checked.Fill.Color;
        public readonly SKColor CheckedFontColor = SKColors.White;
        public readonly SKColor DefaultLabelColor = CommonStyles.Instance.SymbolBrowser_Font.Fill.Color;
        /// <summary>
        /// The default label color with alpha 100 of 255.
        /// </summary>
        public SKColor DisabledLabelColor => System.Drawing.Color.FromArgb(100, DefaultLabelColor.ToDrawingColor()).ToSKColor();
        public SKColor FontColor { get; protected set; }
        public SKFont Font = DrawingHelpers.CreateFont(SKTypeface.FromFamilyName("SystemFont", 400, 4, SKFontStyleSlant.Upright), 12f);
        public SKFont BoldFont = DrawingHelpers.CreateFont(SKTypeface.FromFamilyName("SystemFont", 700, 4, SKFontStyleSlant.Upright), 12f);

        /// <summary>
        /// Render uses this instead of Font when Italic is set; the vertical offset is still
        /// computed from Font.Size.
        /// </summary>
        public SKFont ItalicFont = DrawingHelpers.CreateFont(SKTypeface.FromFamilyName("Consolas", 400, 4, SKFontStyleSlant.Italic), 12f);

        public SKFont ItalicBoldFont = DrawingHelpers.CreateFont(SKTypeface.FromFamilyName("Consolas", 700, 4, SKFontStyleSlant.Italic), 12f);


        public bool Checked { get; set; }
        public string? Tooltip { get; set; }

        public Button()
        {
            this.HorizontalAlignment = StringAlignment.Center;
            this.Enabled = true;
        }


        /// <summary>
        /// Replaces the rectangle, label and the whole Clicked handler list, so handlers added
        /// earlier with += are dropped; a null onClick leaves a handler that does nothing.
        /// </summary>
        public void Update(float x, float y, float width = 100.0f, float height = 10.0f, string label = "x", Action<Button, object> onClick = null)
        {
            this.InteractionRect = new Stride.Core.Mathematics.RectangleF(x, y, width, height);
            this.Label = label;
            this.Clicked = (Button sender, object state) =>
            {
                onClick?.Invoke(sender, state);
            };
        }

        public override void Render(VL.Skia.CallerInfo callerInfo)
        {
            var safeCanvas = callerInfo.Canvas;
            // Fill color priority is Checked, then Pressed, then hover.
            this.Fill = (this.Checked || this.Pressed || this.MouseIsOver);
            this.FillColor = this.Checked ? this.CheckedFillColor : (this.Pressed ? this.PressedFillColor : this.HoverFillColor);
            this.BorderWidth = 1.0f;
            this.BorderColor = this.Selected ? SelectedBorderColor : UnFocusBorderColor;

            // A disabled button shows the faded label even when checked.
            this.FontColor = !this.Enabled ? DisabledLabelColor : this.Checked ? CheckedFontColor : DefaultLabelColor;

            DrawRectangle(safeCanvas);
            // The x anchor is left plus 4 for Near, the center for Center and right minus 4 for
            // Far; the brush alignment below matches it.
            var xtext = (int)this.InteractionRect.X;
            if (HorizontalAlignment == StringAlignment.Near)
                xtext += 4;
            if (HorizontalAlignment == StringAlignment.Center)
                xtext = (int)InteractionRect.Center.X;
            if (HorizontalAlignment == StringAlignment.Far)
                xtext = (int)InteractionRect.Right - 4;
            // Example: height 20, no custom position, font size 12 gives 10 − 6 = 4, so text is
            // drawn at Y + 14.
            var heightOffset = (CustomLabelPosY ?? InteractionRect.Height / 2) - (Font.Size / 2);

            using var brush = DrawingHelpers.CreateBrush(FontColor);
            if (HorizontalAlignment == StringAlignment.Center)
                brush.TextAlign = SKTextAlign.Center;
            if (HorizontalAlignment == StringAlignment.Far)
                brush.TextAlign = SKTextAlign.Right;
            DrawingHelpers.DrawText(safeCanvas, InteractionRect, xtext, InteractionRect.Y + heightOffset + 10,
                new DrawingHelpers.TextSpan(Label, brush, Italic ? this.ItalicFont : Font).YieldReturn());
        }

        public override void MouseClick<TState>(TState state, Vector2 p)
        {
            // The base click runs even when disabled; only the Clicked event is gated on Enabled.
            base.MouseClick(state, p);
            if (this.Enabled)
            {
                this.Clicked?.Invoke(this, state!);
            }
        }

        public void Click<TState>(TState state)
        {
            // A programmatic click at the center, subject to the same Enabled check.
            this.MouseClick(state, InteractionRect.Center);
        }

        public override void MouseDown(Vector2 p)
        {
            base.MouseDown(p);
            this.Pressed = true;
        }

        public override void MouseUp(Vector2 p)
        {
            base.MouseUp(p);
            this.Pressed = false;
        }

        public override void KeyDown<TState>(TState state, KeyDownNotification e)
        {
            base.KeyDown(state, e);
            // Enter triggers a click with the same state the key was forwarded with.
            if (e.KeyCode == Lib.IO.Keys.Enter)
            {
                Click(state);
            }
        }

        public event NotifyDelegate? OnMouseEnter;

        public override void MouseEnter(Vector2 p)
        {
            base.MouseEnter(p);
            this.OnMouseEnter?.Invoke(this);
        }

        public event NotifyDelegate? OnMouseLeave;

        public override void MouseLeave(Vector2 p)
        {
            base.MouseLeave(p);
            this.Pressed = false;
            this.OnMouseLeave?.Invoke(this);
        }

        public event NotifyDelegate? OnFocus;

        public override void Focus()
        {
            base.Focus();
            this.OnFocus?.Invoke(this);
        }

        public event NotifyDelegate? OnUnFocus;

        public override void UnFocus()
        {
            base.UnFocus();
            this.OnUnFocus?.Invoke(this);
        }
    }
}
