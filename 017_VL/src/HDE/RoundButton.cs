/*
 * Renders a Button as a circle. Each Render recomputes fill, colors and border from the Checked,
 * Pressed, hover, Enabled and Selected state, then draws the filled circle, its outline and an
 * optional inner indicator.
 */
using SkiaSharp;
using VL.Lib.Graphics.Drawing;
using VL.Lib.IO.Notifications;
using VL.PatchEditor.Utils;
using VL.Skia;

namespace VL.HDE
{
    public class RoundButton : Button
    {
        public bool Indicator { get; set; }

        public RoundButton() 
        {
        }

        public override void Render(CallerInfo callerInfo)
        {
            var g = callerInfo.Canvas;
            Fill = Checked | Pressed | MouseIsOver;
            // Checked takes priority, then Pressed, then hover; the fill is only drawn when one of
            // them is true.
            FillColor = Checked ? CheckedFillColor : Pressed ? PressedFillColor : HoverFillColor;
            BorderWidth = 1f;
            FontColor = Enabled ? (Checked ? CheckedFontColor : DefaultLabelColor) : DisabledLabelColor;
            BorderColor = Selected ? SelectedBorderColor : CheckedFillColor;

            var center = InteractionRect.Center;
         
            using (var fillBrush = DrawingHelpers.CreateBrush(FillColor))
            using (var borderPen = DrawingHelpers.CreatePen(BorderColor, BorderWidth))
            {
                // Only the width is used, so the area's height is ignored. A width of 20 passes 18
                // for the circle and 9 for the indicator, which is drawn with alpha 180.
                var diameter = InteractionRect.Width - 2f;
                if (Fill)
                    g.DrawCenteredCircle(fillBrush, center.X, center.Y, diameter);

                if (BorderWidth != 0f)
                    g.DrawCenteredCircle(borderPen, center.X, center.Y, InteractionRect.Width - 2f);

                if (Indicator)
                {
                    using var indicatorBrush = DrawingHelpers.CreateBrush(System.Drawing.Color.FromArgb(180, CheckedFillColor.ToDrawingColor()));
                    g.DrawCenteredCircle(indicatorBrush, center.X, center.Y, diameter / 2f);
                }
            }
        }

        public override bool CanBeFocused =>  false;
    }
}
