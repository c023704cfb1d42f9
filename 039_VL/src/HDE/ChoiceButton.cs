/*
 * Renders one entry of a choice list as a button. It shows the choice's label, indented past a
 * small icon whose shape is picked from the ElementKind flags, and can have a close button beside
 * it. Setting Choice copies its Label and Kind, and Render reads those fields on every draw. When
 * a close callback is given, the constructor creates the CloseButton before any rectangle is
 * assigned. The InteractionRect setter can then split the assigned area between the two, and
 * InteractionAreas reports both for hit testing.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Reactive.Linq;
using VL.Core;
using VL.Core.Properties;
using VL.Lib.Graphics.Drawing;
using VL.Model;
using VL.PatchEditor.Utils;
using static VL.PatchEditor.Utils.DIPDrawing;

namespace VL.HDE
{
    public class ChoiceButton : Button
    {
        /// <summary>
        /// Drives the icon drawn in Render. The kind-and-label constructor sets it directly;
        /// otherwise it is copied from Choice.
        /// </summary>
        public ElementKind Kind;

        IChoice choice;
        public IChoice Choice
        {
            get { return choice; }
            // Reads choice.Label and choice.Kind, so assigning null throws. Label and Kind are
            // taken once here, and Render uses these fields rather than the choice.
            set { choice = value; Label = choice.Label; Kind = choice.Kind; }
        }

        /// <summary>
        /// Only the main constructor creates it, and only when a close callback is given; otherwise
        /// it stays null, and the rectangle split and InteractionAreas test for that.
        /// </summary>
        public Button CloseButton = null;

        public ChoiceButton(IChoice choice, NotifyDelegate clicked, bool enabled = true, NotifyDelegate closeClicked = null, bool meta = false)
        {
            this.Choice = choice;
            this.HorizontalAlignment = StringAlignment.Near;
            // Wraps the NotifyDelegate so the event's second argument is dropped and only the
            // sender is passed on.
            this.Clicked += (Button sender, object _) => { clicked(sender); };
            this.Enabled = enabled;

            if (closeClicked != null)
            {
                CloseButton = new CloseButton();
                CloseButton.Clicked += (Button sender, object _) => { closeClicked(sender); };
                // The close callback receives the CloseButton as sender; Tag lets it reach the
                // ChoiceButton it belongs to.
                CloseButton.Tag = this;
            }

            // Meta entries are drawn with ItalicFont in Render.
            this.Italic = meta;
        }

        /// <summary>
        /// Placeholder row: disabled, with no Choice, no label set here and the default Kind.
        /// </summary>
        public ChoiceButton()
        {
            this.HorizontalAlignment = StringAlignment.Near;
            this.Enabled = false;
        }

        /// <summary>
        /// Disabled row with its own kind and label but no Choice, so the Choice property stays
        /// null.
        /// </summary>
        public ChoiceButton(ElementKind kind, TextSpanList label)
        {
            this.Label = label;
            this.Kind = kind;
            this.HorizontalAlignment = StringAlignment.Near;
            this.Enabled = false;
        }

        public override void Render(Graphics drawingSession)
        {
            // Fill and colours are recomputed from press, hover and focus state on each draw.
            // HoldPressed wins over TempPressed, which wins over hover.
            this.Fill = this.HoldPressed || TempPressed || this.MouseIsOver;
            this.FillColor = this.HoldPressed ? ClickFillColor : TempPressed ? PressedFillColor : MouseOverFillColor;
            this.BorderWidth = 1;
            this.BorderColor = this.Focused ? FocusBorderColor : UnFocusBorderColor;
            this.FontColor = this.HoldPressed ?  ClickedLabelColor : DefaultLabelColor;

            // A disabled button skips only the background and border; the label and icon below are
            // still drawn.
            if (Enabled)
            {
                this.DrawRectangle(drawingSession);
            }

            #region Draw Label
            //Button positioning
            int leftMargin = 28;

            // The label starts 28 units right of the left edge, past the icon (which spans 5 to
            // 25), and is cut with an ellipsis instead of wrapping.
            var stringFormatter = StringFormat.GenericTypographic.Clone() as StringFormat;
            stringFormatter.FormatFlags = StringFormatFlags.NoWrap;
            stringFormatter.Trimming = StringTrimming.EllipsisCharacter;

            // Spans of type ShyTextSpan are drawn in the font colour at alpha 128, about half
            // opacity; all other spans use the full colour.
            var shyColor = Color.FromArgb(128, FontColor);
            using (var brush = new SolidBrush(FontColor))
            using (var shybrush = new SolidBrush(shyColor))
            {
                var spans = Label.Spans.Select(span => new TextSpan(span.Text, (span is ShyTextSpan) ? shybrush : brush));
                var rectF = InteractionRect;
                // Example: an InteractionRect of (0, 0, 178, 18) gives a label rectangle of (28,
                // 0, 150, 18).
                rectF = new RectangleF(rectF.X + leftMargin, rectF.Y, rectF.Width - leftMargin, rectF.Height);
                DIPDrawing.DrawStringDIP(drawingSession,
                    Italic ? ItalicFont : Font, 
                    rectF, 
                    spans, 
                    stringFormatter);
            }
            #endregion

            #region Draw Element Type
            // The icon box is 20 by 10 units, 5 right of and 3 below the rectangle's top-left
            // corner; horCenter and verCenter hold the box's left and top edges.
            float horCenter = 5 + InteractionRect.Left;
            float verCenter = 3 + InteractionRect.Top;
            int width = 20;
            int height = 10;

            float right = horCenter + width;
            float bottom = verCenter + height;
            float strokeWidth = 1;
            // width and height are ints, so width / 2 and height / 2 use integer division. Example
            // with the rectangle at (0, 0): the box runs from (5, 3) to (25, 13), midhor is 15,
            // midver is 8 and radius is 5.
            float midhor = horCenter + width / 2;
            float midver = verCenter + height / 2;
            int radius = height / 2;

            // The checks run in a fixed order, and each drawn icon ends the method by a return or
            // by the else-if chain. A Kind carrying several flags therefore gets the icon of the
            // first check it matches. Header is compared for equality; every other check uses
            // HasFlag.
            using (var brush = new SolidBrush(this.FontColor))
            using (var pen = new Pen(brush, Settings.DIPToPixel(strokeWidth)))
            {
                // Header
                if (Kind == ElementKind.Header)
                {
                    using (var white = new SolidBrush(Color.AliceBlue))
                    {
                        // Header draws only a filled AliceBlue box inset 2 units on each side, 16
                        // by 6.
                        drawingSession.FillRectangleDIP(white, horCenter + 2, verCenter + 2, width - 4, height - 4);
                        return;
                    }
                }

                // Program
                if (Kind.HasFlag(ElementKind.Advanced))
                {
                    drawingSession.DrawRectangleDIP(pen, horCenter, verCenter, width, height);
                    return;
                }

                // ActiveProgram
                if (Kind.HasFlag(ElementKind.AdvancedState))
                {
                    drawingSession.DrawRectangleDIP(pen, horCenter, verCenter, width, height);
                    // radius / 2 is the integer 2, so the filled circle sits at left + 13 and the
                    // white one at left + 5.
                    drawingSession.FillCenteredCircleDIP(brush, horCenter + (radius / 2) + 3 + radius + 3, midver, radius);
                    drawingSession.FillCenteredCircleDIP(Brushes.White, horCenter + (radius / 2) + 3, midver, radius);
                    return;
                }

                // ControlPoint
                if (Kind.HasFlag(ElementKind.Control))
                {
                    drawingSession.FillRectangleDIP(Brushes.LightGray, horCenter, verCenter, width, height);
                    return;
                }

                // Change
                if (Kind.HasFlag(ElementKind.Change))
                {
                    // A light grey pen 2 units wide, independent of the state-based font colour.
                    using (var dashedPen = new Pen(Color.LightGray, Settings.DIPToPixel(2)))
                    {
                        drawingSession.DrawRectangleDIP(dashedPen, horCenter, verCenter, width, height);
                        return;
                    }
                }

                // Primitive
                if (Kind.HasFlag(ElementKind.Primitive))
                {
                    drawingSession.FillRectangleDIP(Brushes.WhiteSmoke, horCenter, verCenter, width, height);
                    return;
                }

                // BuilderOperation
                if (Kind.HasFlag(ElementKind.BuilderOperation))
                {
                    // A 6 by 4 outline centred on the box's middle, smaller than the other icons.
                    drawingSession.DrawRectangleDIP(pen, midhor - 3, midver - 2, 6, 4);
                    return;
                }

                // Cluster
                if (Kind.HasFlag(ElementKind.Cluster))
                {
                    // Recolouring the pen here affects every container line drawn below for this
                    // cluster; the pen is disposed when the using block ends.
                    if (Kind.HasFlag(ElementKind.New)) pen.Color = Color.AliceBlue;

                    // Sequence
                    if (Kind.HasFlag(ElementKind.Sequence))
                    {
                        // Three narrow containers, each 5 units wide, at offsets 0, 7 and 14
                        // inside the box.
                        DrawContainerIcon(drawingSession, pen, horCenter, verCenter, height, horCenter + 5);
                        DrawContainerIcon(drawingSession, pen, horCenter + 7, verCenter, height, horCenter + 12);
                        DrawContainerIcon(drawingSession, pen, horCenter + 14, verCenter, height, horCenter + 19);
                    }

                    // List
                    else
                    {
                        // One container spanning the full box width.
                        DrawContainerIcon(drawingSession, pen, horCenter, verCenter, height, right);
                    }
                }

                // Projection (only valid for clusters)
                else if (Kind.HasFlag(ElementKind.Projection))
                {
                    // SequenceProjection
                    if (Kind == ElementKind.SequenceProjection)
                    {
                        // With radius 5, the vertical line and the container start at left + 11
                        // and run to the box's right edge.
                        float x = horCenter + radius + 6;
                        drawingSession.DrawLineDIP(pen, x, verCenter, x, bottom);
                        DrawContainerIcon(drawingSession, pen, x, verCenter, height, right);
                    }
                    // ListProjection
                    else
                    {
                        // The white circle sits where the AdvancedState icon puts its left circle,
                        // followed by a container shifted to its right.
                        drawingSession.FillCenteredCircleDIP(Brushes.White, horCenter + (radius / 2) + 3, midver, radius);
                        DrawContainerIcon(drawingSession, pen, horCenter + radius + 6, verCenter, height, right);
                    }
                }

                // Record 
                else if (Kind.HasFlag(ElementKind.Record))
                {
                    // Aliasing
                    if (Kind.HasFlag(ElementKind.Aliasing))
                    {
                        // Aliasing records get a filled, outlined box with a closed triangle near
                        // its left edge.
                        drawingSession.FillRectangleDIP(Brushes.WhiteSmoke, horCenter, verCenter, width, height);
                        drawingSession.DrawRectangleDIP(pen, horCenter, verCenter, width, height);
                        // Alias "<>"
                        drawingSession.DrawClosedCurveDIP(pen, new PointF[] 
                        { 
                            new PointF(horCenter + 2, verCenter + 2), 
                            new PointF(horCenter + 2, bottom - 2), 
                            new PointF(horCenter + 6, midver) 
                        });
                    }

                    else
                    {
                        // A filled circle in the font colour, centred at left + 5.
                        drawingSession.FillCenteredCircleDIP(brush, horCenter + (radius / 2) + 3, midver, radius);
                    }
                }

                // Nuget package
                else if (Kind.HasFlag(ElementKind.NugetPackage))
                {   // Parcel shape
                    // Shifting horCenter moves only the parcel; right, midhor and midver were
                    // computed earlier and stay put. The parcel is 10 wide and 8 high, starting 2
                    // below the box top.
                    horCenter += 4;
                    DrawParcelIcon(drawingSession, pen, horCenter, verCenter + 2, height, height - 2);
                }

                // Interface
                else if (Kind.HasFlag(ElementKind.Interface))
                {
                    // The lane shrinks to 16 units starting 2 further right, e.g. from 7 to 23
                    // when the box starts at 5; midver and bottom were fixed before this shift.
                    horCenter += 2;
                    width -= 4;
                    //Lane Background
                    drawingSession.FillRectangleDIP(Brushes.LightGray, horCenter, verCenter, width, height);
                    //Direction Slot
                    var slotVerCenter = midver;
                    if (Kind.HasFlag(ElementKind.Input)) slotVerCenter = verCenter;
                    // Output is tested after Input, so a kind with both flags gets the lower
                    // position; with neither flag the slot's top sits at midver.
                    if (Kind.HasFlag(ElementKind.Output)) slotVerCenter = bottom - 3;

                    // The slot is Math.Min(radius, 8) = 5 units wide and 3 high. Hole kinds get an
                    // outline; the others get a filled slot.
                    if (Kind.HasFlag(ElementKind.Hole))
                        //Outlined
                        drawingSession.DrawRectangleDIP(pen, horCenter + 2, slotVerCenter, Math.Min(radius, 8), 3);
                    else
                        //Filled
                        drawingSession.FillRectangleDIP(brush, horCenter + 2, slotVerCenter, Math.Min(radius, 8), 3);
                }

                // Type Instance 
                else if (Kind.HasFlag(ElementKind.TypeInstance))
                {
                    drawingSession.DrawRectangleDIP(pen, horCenter, verCenter, width, height);
                    // Three dots of radius 1, spaced 3 units apart around the box centre.
                    drawingSession.DrawCenteredCircleDIP(pen, midhor - 3, midver, 1);
                    drawingSession.DrawCenteredCircleDIP(pen, midhor, midver, 1);
                    drawingSession.DrawCenteredCircleDIP(pen, midhor + 3, midver, 1);
                }
            }
            #endregion
        }

        static void DrawParcelIcon(Graphics g, Pen defaultPen, float l, float t, float w, float h)
        {
            using (var lightpen = new Pen(140.ToGrey(), Settings.DIPToPixel(1)))
            using (var darkpen = new Pen(60.ToGrey(), Settings.DIPToPixel(1)))
            {
                g.FillRectangleDIP(Brushes.White, l, t, w, h);
                g.DrawRectangleDIP(lightpen, l, t, w, h);

                var x = l + 4;
                g.DrawLineDIP(darkpen, x, t, x, t + h);
                g.DrawLineDIP(darkpen, l, t + 4, l + w, t + 4);
                g.DrawLineDIP(darkpen, x, t, x - 2, t - 2);
                g.DrawLineDIP(darkpen, x, t, x + 2, t - 2);
            }
        }

        static void DrawContainerIcon(Graphics g, Pen pen, float l, float t, float h, float r)
        {
            var numLines = 3;
            for (var l_ = 0; l_ < numLines; l_++)
            {
                // h is a float, so the lines land at t, t + h/2 and t + h; with h = 10 that is 0,
                // 5 and 10 below t.
                var newT = t + l_ * (h) / (numLines - 1);
                g.DrawLineDIP(pen, l, newT, r, newT);
            }
        }

        #region interactions
        public override IEnumerable<IInteractionRect> InteractionAreas
        {
            get
            {
                // The button itself is listed first, then the close button if there is one.
                yield return this;
                if (this.CloseButton != null)
                    yield return this.CloseButton;
            }
        }

        RectangleF FInteractionRect;
        public override RectangleF InteractionRect
        {
            get { return FInteractionRect; }
            // With a close button, the area is split: this button keeps width minus height minus a
            // 4-unit gap, and the close button gets a square of side height at the far right.
            // Example: (0, 0, 200, 18) gives (0, 0, 178, 18) and a square at (182, 0, 18, 18). The
            // split happens only on assignment, so CloseButton must already be set.
            set
            {
                if (this.CloseButton != null)
                {
                    FInteractionRect = new RectangleF(value.Left, value.Top, value.Width - value.Height - 4, value.Height);
                    this.CloseButton.InteractionRect = new RectangleF(FInteractionRect.Right + 4, value.Top, value.Height, value.Height);
                }
                else
                {
                    FInteractionRect = value;
                }
            }
        }
        #endregion

    }
}
