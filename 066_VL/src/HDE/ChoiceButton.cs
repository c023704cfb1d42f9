/*
 * Defines the rows of a choice list. Each row shows a small icon chosen from its kind, a label
 * moved right to make room for it and, if asked for, a close button on the same row.
 * SpecialFolderChoice is a clickable category choice whose label reads "hide" or "show" depending
 * on its state. Assigning InteractionRect to a ChoiceButton splits the row between the label area
 * and a square close area, and InteractionAreas returns both so each one can be hit-tested. Render
 * first sets the fill, border and font colors from the checked, pressed, hover and selected state,
 * then draws the label, then picks one icon by testing Kind flags in a fixed order.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Diagnostics;
using System.Drawing.Drawing2D;
using System.IO;
using System.IO.Compression;
using System.Linq;
using VL.PatchEditor.Utils;
using VL.UI.Core;
using VL.UI.Core.Viewer;
using VL.Model;
using VL.Lib.Graphics.Drawing;
using VL.Skills;
using Stride.Core.Mathematics;
using Color = System.Drawing.Color;
using RectangleF = Stride.Core.Mathematics.RectangleF;

namespace VL.HDE
{
    public class SpecialFolderChoice : Choice, IClickableChoice
    {
        /// <summary>
        /// The label is built from the flag, so isOn true with label "system" gives "hide system
        /// nodes", and false gives "show system nodes".
        /// </summary>
        public SpecialFolderChoice(bool isOn, string label, NotifyDelegate onClick) : base(ElementKind.Category, (isOn ? "hide " : "show ") + label + " nodes")
        {
            this.OnClick = onClick;
        }
        public NotifyDelegate OnClick { get; }
    }

    public class CloseButton : Button
    {
        public Color XColor;

        /// <summary>
        /// XColor is a public field, so the owner can change the color of the cross after it is
        /// built.
        /// </summary>
        public CloseButton()
        {
            XColor = DefaultLabelColor;
        }

        /// <summary>
        /// Draws the base button first, then two diagonals set 4 DIP in from each corner, so the
        /// cross sits on top of the button background.
        /// </summary>
        public override void Render(Graphics drawingSession)
        {
            base.Render(drawingSession);
            var padding = 4;
            using (var pen = new Pen(XColor, DIPHelpers.DIPToPixel(1)))
            {
                drawingSession.DrawLineDIP(pen, InteractionRect.Left + padding, InteractionRect.Top + padding,  InteractionRect.Right - padding, InteractionRect.Bottom - padding);
                drawingSession.DrawLineDIP(pen, InteractionRect.Right - padding, InteractionRect.Top + padding, InteractionRect.Left + padding, InteractionRect.Bottom - padding);
            }
        }
    }

    public class ChoiceButton : Button
    {
        public ElementKind Kind;
        private IChoice choice;
        public Button CloseButton;

        /// <summary>
        /// Setting a choice copies its Label and Kind onto the button, so later direct writes to
        /// Kind can make the two differ. Assigning null throws, because choice.Label is read
        /// straight away.
        /// </summary>
        public IChoice Choice 
        {
            get => choice;
            set
            {
                choice = value;
                Label = choice.Label;
                Kind = choice.Kind;
            }
        }

        /// <summary>
        /// The close button exists only when closeClicked is given. It must exist before
        /// InteractionRect is set, because the setter checks for it to split the row. The lambda
        /// passes only the sender to clicked and drops the event's second argument.
        /// </summary>
        public ChoiceButton(IChoice choice, NotifyDelegate clicked, bool enabled = true, NotifyDelegate closeClicked = null, bool meta = false)
        {
            this.Choice = choice;
            HorizontalAlignment = StringAlignment.Near;
            
            Clicked += (sender, _) => clicked(sender);
            Enabled = enabled;

            if (closeClicked != null)
            {
                CloseButton = new CloseButton();
                CloseButton.Clicked += (sender, _) => closeClicked(sender);
                // Tag holds the owning row, so a handler that receives the close button can reach
                // the ChoiceButton it belongs to.
                CloseButton.Tag = this;
            }

            Italic = meta;
        }

        /// <summary>
        /// Starts disabled with no choice, so Render skips the background rectangle.
        /// </summary>
        public ChoiceButton()
        {
            HorizontalAlignment = StringAlignment.Near;
            Enabled = false;
        }

        /// <summary>
        /// Builds a row from a kind and a label without a choice, so the Choice property stays
        /// null. The row starts disabled.
        /// </summary>
        public ChoiceButton(ElementKind kind, TextSpanList label)
        {
            Label = label;
            Kind = kind;
            HorizontalAlignment = StringAlignment.Near;
            Enabled = false;
        }

        public override void Render(Graphics drawingSession)
        {
            // The background is filled only when the row is checked, pressed or hovered. The color
            // is chosen with checked first, then pressed, then hover.
            Fill = (Checked || Pressed || MouseIsOver);
            FillColor = Checked ? CheckedFillColor : Pressed ? PressedFillColor : HoverFillColor;
            BorderWidth = 1;
            BorderColor = Selected ? SelectedBorderColor : UnFocusBorderColor;
            FontColor = Checked ? CheckedFontColor : DefaultLabelColor;

            // A disabled row draws no background or border but still draws its label and icon.
            if (Enabled)
                DrawRectangle(drawingSession);

            // The label starts 28 DIP from the left edge. This clears the 20-DIP icon, which is
            // drawn 5 DIP in.
            var iconSize = 28;

            var stringformat = (StringFormat.GenericTypographic.Clone() as StringFormat);
            // With NoWrap and ellipsis trimming, a long label stays on one line and ends in an
            // ellipsis.
            stringformat.FormatFlags = StringFormatFlags.NoWrap;
            stringformat.Trimming = StringTrimming.EllipsisCharacter;


            // Spans of type ShyTextSpan are drawn at alpha 128 of 255, which is about half
            // opacity, in the font color. All other spans use the full color.
            var shyColor = Color.FromArgb(128, FontColor);
            using (var brush = new SolidBrush(FontColor))
            using (var shybrush = new SolidBrush(shyColor))
            {
                var spans = Label.Spans.Select(span => new DIPDrawing.TextSpan(span.Text, span is ShyTextSpan? shybrush : brush));
                RectangleF labelRect = InteractionRect;
                labelRect = new RectangleF(labelRect.X + iconSize, labelRect.Y, labelRect.Width - iconSize, labelRect.Height);
                drawingSession.DrawStringDIP(Italic? ItalicFont : Font, labelRect, spans, stringformat);
            }

            // The icon box is 20×10 DIP, offset 5 right and 3 down. With the row at left 0, top 36
            // this gives l=5, t=39, r=25, b=49, bx=15, by=44, hs=5. bx and hs use integer halves
            // of the integer sizes.
            var l = 5f + InteractionRect.Left;
            var t = 3f + InteractionRect.Top;

            var iconWidth = 20;
            var iconHeight = 10;


            var r = l + iconWidth;
            var b = t + iconHeight;
            float defaultLineWidth = 1;

            var bx = l + iconWidth / 2;
            var by = t + iconHeight / 2;
            var hs = iconHeight / 2;

            // Definition and Region icons are narrowed by 1 DIP on each side. r and b were taken
            // before this step, so they keep the unnarrowed edges.
            if (Kind.HasFlag(ElementKind.Definition) || Kind.HasFlag(ElementKind.Region))
            {
                l += 1;
                iconWidth -= 2;
            }
            
            using (var brush = new SolidBrush(FontColor))
            using (var defaultPen = new Pen(brush, DIPHelpers.DIPToPixel(defaultLineWidth)))
            {
                // Only the first matching branch draws. External must match Kind exactly, while
                // the later branches test single flags with HasFlag. So a Kind that has both
                // Definition and Region gets the Definition icon.
                if (Kind == ElementKind.External)
                    DIPDrawing.StyledRectangleDIP(drawingSession, CommonStyles.Instance.SymbolBrowser_Externals, l + 2, t + 2, iconWidth - 4, iconHeight - 4);
                else if (Kind.HasFlag(ElementKind.Definition))
                    DIPDrawing.StyledRectangleDIP(drawingSession, CommonStyles.Instance.SymbolBrowser_Node, l, t, iconWidth, iconHeight);
                else if (Kind.HasFlag(ElementKind.Region))
                {
                    brush.Color = StyleExt.ToGrey(190);
                    var h = 2f;
                    DIPDrawing.StyledRectangleDIP(drawingSession, CommonStyles.Instance.SymbolBrowser_Node, l, t, iconWidth, iconHeight);
                    // Two 2-DIP pin bars along the top and bottom edges of the node box mark a
                    // region.
                    DIPDrawing.FillRectangleDIP(drawingSession, CommonStyles.Instance.SymbolBrowser_PinBar.Fill, l, t, iconWidth, h);
                    DIPDrawing.FillRectangleDIP(drawingSession, CommonStyles.Instance.SymbolBrowser_PinBar.Fill, l, b - h, iconWidth, h);
                }
                else if (Kind.HasFlag(ElementKind.Path))
                {
                    DIPDrawing.StyledRectangleDIP(drawingSession, CommonStyles.Instance.SymbolBrowser_Region, l, t, iconWidth, iconHeight);
                }
                else if (Kind.HasFlag(ElementKind.Node))
                {
                    using (var Pen = new Pen(Color.LightGray, DIPHelpers.DIPToPixel(2)))
                        DIPDrawing.DrawRectangleDIP(drawingSession, Pen, l, t, iconWidth, iconHeight);
                }
                else if (Kind.HasFlag(ElementKind.Canvas))
                {
                    DIPDrawing.StyledRectangleDIP(drawingSession, CommonStyles.Instance.NodeBrowser_Frame, l, t, iconWidth, iconHeight);
                }
                else if (Kind.HasFlag(ElementKind.Pin))
                {
                    // Draws a 6×4 rectangle centered on the icon center (bx, by).
                    DIPDrawing.DrawRectangleDIP(drawingSession, defaultPen, bx - 3, by - 2, 6, 4);
                }
                else if (Kind.HasFlag(ElementKind.Group))
                {
                    // Groups from an external category draw their lines in the fill color of the
                    // externals style.
                    if (Kind.HasFlag(ElementKind.ExternalCategory))
                        defaultPen.Color = CommonStyles.Instance.SymbolBrowser_Externals.Fill.Color;

                    // An ensemble shows three narrow stacks, each 5 DIP wide, starting at l, l+7
                    // and l+14.
                    if (Kind.HasFlag(ElementKind.Ensemble))
                    {
                        DrawContainerIcon(drawingSession, defaultPen, l, t, iconHeight, l + 5);
                        DrawContainerIcon(drawingSession, defaultPen, l + 7, t, iconHeight, l + 12);
                        DrawContainerIcon(drawingSession, defaultPen, l + 14, t, iconHeight, l + 19);
                    }
                    else
                        DrawContainerIcon(drawingSession, defaultPen, l, t, iconHeight, r);
                }
                else if (Kind.HasFlag(ElementKind.Process))
                {
                    // Only the exact combination Process|Operation|Normal gets a vertical bar at x
                    // = l+11 (hs=5, plus 6), followed by a stack from there to r. Any other
                    // process kind gets a white circle centered at l+5 (hs/2 is 2 in integer
                    // division) in front of the stack.
                    if (Kind == (ElementKind.Process | ElementKind.Operation | ElementKind.Normal))
                    {
                        var x = l + hs + 6;
                        drawingSession.DrawLineDIP(defaultPen, x, t, x, b);
                        DrawContainerIcon(drawingSession, defaultPen, x, t, iconHeight, r);
                    }
                    else
                    {
                        drawingSession.FillCenteredCircleDIP(Brushes.White, l + hs / 2 + 3, by, hs);
                        DrawContainerIcon(drawingSession, defaultPen, l + hs + 6, t, iconHeight, r);
                    }
                }
                else if (Kind.HasFlag(ElementKind.Pad))
                {
                    // An IO box is a filled, outlined box with a closed curve through three points
                    // near its left side.
                    if (Kind.HasFlag(ElementKind.IOBox))
                    {
                        drawingSession.FillRectangleDIP(Brushes.WhiteSmoke, l, t, iconWidth, iconHeight);
                        drawingSession.DrawRectangleDIP(defaultPen, l, t, iconWidth, iconHeight);
                        drawingSession.DrawClosedCurveDIP(defaultPen, new PointF(l + 2, t + 2), new PointF(l + 2, b - 2), new PointF(l + 6, by));
                    }
                    else
                    {
                        drawingSession.FillCenteredCircleDIP(brush, l + hs / 2 + 3, by, hs);
                    }
                }
                else if (Kind.HasFlag(ElementKind.FromNuget))
                {
                    // The NuGet parcel is moved 4 DIP right and drawn iconHeight wide and
                    // iconHeight-2 tall, starting 2 DIP below t.
                    l += 4;
                    DrawParcelIcon(drawingSession, defaultPen, l, t + 2, iconHeight, iconHeight - 2);
                }
                else if (Kind.HasFlag(ElementKind.PadSpecial))
                {
                    // The pin marker is hs wide and 3 tall and sits at mid-height by default.
                    // PadBarTop moves it to the top and PadBarBottom moves it to b-3. If both
                    // flags are set, bottom wins because it is tested last. Kinds with Normal get
                    // an outlined marker and the others get a filled one.
                    l += 2;
                    iconWidth -= 4;
                    DIPDrawing.FillRectangleDIP(drawingSession, CommonStyles.Instance.SymbolBrowser_Node.Fill, l, t, iconWidth, iconHeight);
                    var pinY = by;

                    if (Kind.HasFlag(ElementKind.PadSpecial | ElementKind.PadBarTop))
                        pinY = t;

                    if (Kind.HasFlag(ElementKind.PadSpecial | ElementKind.PadBarBottom))
                        pinY = b - 3;

                    if (Kind.HasFlag(ElementKind.Normal))
                        DIPDrawing.DrawRectangleDIP(drawingSession, CommonStyles.Instance.NodeBrowser_Pin.Stroke, l + 2, pinY, hs, 3);
                    else
                        DIPDrawing.FillRectangleDIP(drawingSession, CommonStyles.Instance.NodeBrowser_Pin.Fill, l + 2, pinY, hs, 3);
                }
                else if (Kind.HasFlag(ElementKind.Patch))
                {
                    // A patch is an outlined box with three small circles 3 DIP apart across its
                    // center.
                    DIPDrawing.DrawRectangleDIP(drawingSession, defaultPen, l, t, iconWidth, iconHeight);
                    DIPDrawing.DrawCenteredCircleDIP(drawingSession, defaultPen, bx - 3, by, 1);
                    DIPDrawing.DrawCenteredCircleDIP(drawingSession, defaultPen, bx, by, 1);
                    DIPDrawing.DrawCenteredCircleDIP(drawingSession, defaultPen, bx + 3, by, 1);
                }
            }
        }

        private static void DrawParcelIcon(Graphics g, Pen defaultPen, float l, float t, float w, float h)
        {
            using (var greyp = new Pen(StyleExt.ToGrey(140), DIPHelpers.DIPToPixel(1)))
            using (var grey2p = new Pen(StyleExt.ToGrey(60), DIPHelpers.DIPToPixel(1)))
            {
                g.FillRectangleDIP(Brushes.White, l, t, w, h);
                g.DrawRectangleDIP(greyp, l, t, w, h);
                var tabx = l + 4;
                g.DrawLineDIP(grey2p, tabx, t, tabx, t + h);
                g.DrawLineDIP(grey2p, l, t + 4, l + w, t + 4);
                g.DrawLineDIP(grey2p, tabx, t, tabx - 2, t - 2);
                g.DrawLineDIP(grey2p, tabx, t, tabx + 2, t - 2);
            }
        }

        /// <summary>
        /// Draws three horizontal lines spread evenly from t to t+h. With h=10 they fall at t, t+5
        /// and t+10. The division is in floating point because h is a float.
        /// </summary>
        private static void DrawContainerIcon(Graphics g, Pen pen, float l, float t, float h, float r)
        {
            var linesAmount = 3;
            for (int i = 0; i < linesAmount; i++)
            {
                var y = t + i * h / (linesAmount - 1);
                g.DrawLineDIP(pen, l, y, r, y);
            }
        }

        /// <summary>
        /// Returns the row first, then its close button if there is one, so both can be hit-tested.
        /// </summary>
        public override IEnumerable<IInteractionRect> InteractionAreas
        {
            get
            {
                yield return this;
                if (CloseButton != null)
                    yield return CloseButton;
            }
        }

        RectangleF FInteractionRect;
        public override RectangleF InteractionRect
        {
            get { return FInteractionRect; }
            set
            {
                if (CloseButton != null)
                {
                    // The row gives up its height plus a 4-DIP gap on the right to a square close
                    // button. For a 200×18 row the label area is 178 wide, and the close button
                    // covers left+182 to left+200.
                    FInteractionRect = new RectangleF(value.Left, value.Top, value.Width - value.Height - 4, value.Height);
                    CloseButton.InteractionRect = new RectangleF(FInteractionRect.Right + 4, value.Top, value.Height, value.Height);
                }
                else FInteractionRect = value;
            }
        }

    }
}
