/*
 * Circular variant of Button: it works out the same fill, border and label colours from pressed,
 * hover and focus state. It then draws a circle centred in InteractionRect and no label text. An
 * optional Indicator dot marks the button, and it opts out of keyboard focus.
 */
using System.Drawing;
using VL.Lib.Graphics;
using VL.Lib.Graphics.Drawing;
using VL.PatchEditor.Utils;

namespace VL.HDE
{
    public class RoundButton : Button
    {
        public bool Indicator { get; set; }

        public RoundButton()
        {
            // Makes the border dark grey whether focused or not.
            UnFocusBorderColor = FocusBorderColor;
        }

        public override void Render(Graphics drawingSession)
        {
            Fill = HoldPressed | TempPressed | MouseIsOver;

            FillColor = HoldPressed
                ? ClickFillColor
                : TempPressed
                    ? PressedFillColor
                    : MouseOverFillColor;

            BorderWidth = 1f;

            BorderColor = Focused ? FocusBorderColor : UnFocusBorderColor;

            FontColor = Enabled
              ? HoldPressed
                  ? ClickedLabelColor
                  : DefaultLabelColor
              : DisabledLabelColor;

            var center = InteractionRect.Center();

            using var fillBrush = new SolidBrush(FillColor);
            using var borderPen = new Pen(BorderColor, Core.Properties.Settings.DIPToPixel(BorderWidth));

            // The diameter comes from the width alone, so the height is ignored; a 20-wide rect
            // gives an 18 DIP circle.
            var size = InteractionRect.Width - 2;
            if (Fill)
            {
                drawingSession.FillCenteredCircleDIP(fillBrush, center.X, center.Y, size);
            }
            if (BorderWidth != 0f)
            {
                drawingSession.DrawCenteredCircleDIP(borderPen, center.X, center.Y, InteractionRect.Width - 2);
            }

            if (Indicator)
            {
                // Inner dot at half the diameter in FillColor with alpha 180; FillColor is always
                // assigned above, so the dot follows the hover and pressed colours even when no
                // fill is drawn.
                using var b = new SolidBrush(Color.FromArgb(180, FillColor));
                drawingSession.FillCenteredCircleDIP(b, center.X, center.Y, size / 2);
            }
        }

        public override bool CanBeFocused => false;
    }
}
