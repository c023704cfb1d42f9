/*
 * A labelled button with two modes. The first constructor makes a pad button with a default pad
 * name; the second makes a region button tied to a ChoiceBasedNodeReference. The mode depends only
 * on NodeReference being non-null, and a click calls the callback and then leaves the button held
 * pressed.
 */
using System.Drawing;
using System.Reactive.Linq;
using VL.Core.Properties;
using VL.Lang;
using VL.Lib.Graphics.Drawing;
using VL.Model;
using VL.PatchEditor.Utils;

namespace VL.HDE
{
    public class PadOrRegionButton : Button
    {
        public string DefaultPadName;
        public ChoiceBasedNodeReference NodeReference;

        public PadOrRegionButton(string label, string defaultPadName, RectangleF rectangle, NotifyDelegate cb)
        {
            this.Label = label;
            this.CenterX = true;
            this.InteractionRect = rectangle;
            this.Clicked += (sender, state) =>
            {
                cb(sender);
                // HoldPressed is set after the callback runs, and nothing in this class clears it.
                sender.HoldPressed = true;
            };

            this.DefaultPadName = defaultPadName;
            // Reads the rectangle assigned just above, so these lines must stay in this order.
            this.CustomLabelPosY = this.InteractionRect.Height - 7;
        }

        public PadOrRegionButton(string label, RectangleF rectangle, NotifyDelegate cb, ChoiceBasedNodeReference nodeReference)
        {
            this.FillColor = 200.ToGrey();
            this.Fill = true;
            this.Label = label;
            this.CenterX = true;
            this.Clicked += (sender, state) =>
            {
                cb(sender);
                sender.HoldPressed = true;
            };
            this.InteractionRect = rectangle;
            this.NodeReference = nodeReference;
        }

        bool IsRegionBtn => this.NodeReference != null;

        public override void Render(Graphics drawingSession)
        {
            // Region buttons get a darker fill inset 4 units per side; e.g. a (0, 0, 60, 40)
            // rectangle is filled at (4, 4, 52, 32). Pad buttons fill the whole rectangle.
            var offset = IsRegionBtn ? 4 : 0;
            using (var fillBrush = new SolidBrush(IsRegionBtn ? 200.ToGrey() : 232.ToGrey()))
            {
                drawingSession.FillRectangleDIP(fillBrush,
                    this.InteractionRect.Left + offset,
                    this.InteractionRect.Top + offset,
                    this.InteractionRect.Width - offset - offset,
                    this.InteractionRect.Height - offset - offset);
            }

            // Base rendering runs after the fill, so it draws over it.
            base.Render(drawingSession);

            if (!IsRegionBtn)
            {
                // Pad buttons add a 10 by 10 outlined square, centred horizontally with its centre
                // 7 units above the bottom edge.
                float x = this.InteractionRect.Center().X;
                float y = this.InteractionRect.Bottom - 7;
                using (var p = new Pen(this.FontColor, Settings.DIPToPixel(1)))
                {
                    drawingSession.DrawRectangleDIP(p, x - 5, y - 5, 10, 10);
                }
            }
        }
    }
}
