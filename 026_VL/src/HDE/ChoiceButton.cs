/*
 * Draws the rows of the symbol browser and lays them out in a clipped list. ChoiceButton takes its
 * label and kind from an IChoice and paints a state-dependent background, the label as styled
 * spans, and a small icon chosen from its IO box flag or kind. An optional close button shares its
 * row and its hit testing. ChoiceListBox keeps only as many buttons as fit in its height and gives
 * each a layouter that computes its row from the list's current rectangle. It then renders them
 * inside a clip that is restored afterwards.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using SkiaSharp;
using Stride.Core.Mathematics;
using VL.Core.Viewer;
using VL.Lib.Graphics.Drawing;
using VL.Model;
using VL.HDE.SymbolBrowsers;
using VL.PatchEditor.Utils;
using VL.Skia;
using VL.UI.Core.Viewer;
using VL.UI.Forms;
using Color = System.Drawing.Color;
using RectangleF = Stride.Core.Mathematics.RectangleF;

namespace VL.HDE
{
    public class ChoiceButton : Button
    {
        public ElementKind Kind;
        private IChoice choice;
        public Button CloseButton;
        public SymbolBrowser Parent;
        /// <summary>
        /// When not None, this flag replaces the kind-based icon with a press, bang or toggle
        /// glyph.
        /// </summary>
        public VolatileIOBoxConfigFlag IOBoxConfigFlag;

        public IChoice Choice
        {
            get { return choice; }
            // Label and Kind are read from the choice once, here; rendering uses these copies, and
            // a null choice throws when its Label is read.
            set
            {
                choice = value;
                Label = choice.Label;
                Kind = choice.Kind;
            }
        }

        /// <summary>
        /// The NotifyDelegate callbacks are adapted to the two-argument Clicked events by dropping
        /// the second argument. A close button is created only when closeClicked is given, and meta
        /// switches the label to italic fonts.
        /// </summary>
        public ChoiceButton(SymbolBrowser parent, IChoice choice, NotifyDelegate clicked, bool enabled = true, NotifyDelegate closeClicked = null, bool meta = false)
        {
            Parent = parent;
            Choice = choice;
            HorizontalAlignment = StringAlignment.Near;
            Clicked += (sender, _) => clicked(sender);
            Enabled = enabled;
            if (closeClicked != null)
            {
                CloseButton = new CloseButton();
                CloseButton.Clicked += (sender, _) => closeClicked(sender);
                // The close button's Tag holds the row that owns it.
                CloseButton.Tag = this;
            }

            Italic = meta;
        }

        /// <summary>
        /// Rows built without a choice are disabled, so RenderMainPart draws no background
        /// rectangle for them.
        /// </summary>
        public ChoiceButton()
        {
            HorizontalAlignment = StringAlignment.Near;
            Enabled = false;
        }

        /// <summary>
        /// Also disabled, but with a given label and kind, so text and icon still render.
        /// </summary>
        public ChoiceButton(ElementKind kind, TextSpanList label)
        {
            Label = label;
            Kind = kind;
            HorizontalAlignment = StringAlignment.Near;
            Enabled = false;
        }
        
        

        public override void Render(CallerInfo callerinfo)
        {
            // The close button, if any, is drawn after the row, in the rectangle that the
            // InteractionRect setter assigned to it.
            RenderMainPart(callerinfo);

            if (CloseButton != null)
            {
                CloseButton.Render(callerinfo);
            }
        }

        private void RenderMainPart(CallerInfo callerinfo)
        {
            var g = callerinfo.Canvas;

            // Style properties are recomputed from the interaction state on every render: fill
            // shows when checked, pressed or hovered, and the fill colour prefers checked over
            // pressed over hover.
            Fill = Checked || Pressed || MouseIsOver;
            FillColor = Checked ? CheckedFillColor : Pressed ? PressedFillColor : HoverFillColor;
            BorderWidth = 1;
            BorderColor = Selected ? SelectedBorderColor : UnFocusBorderColor;
            FontColor = Checked ? CheckedFontColor : DefaultLabelColor;

            if (Enabled)
                DrawRectangle(g);

            // Icon geometry is a 20 by 10 box starting 5 px into the row and centred vertically.
            // For a 19 px row at left 0 and top 0: x = 5, tx = 25, y = 4.5, ty = 14.5, centre (15,
            // 9.5), cr = 5.
            float x = 5 + InteractionRect.Left;
            float w = 20;
            float h = 10;
            // Move right so that the label is aligned with the others
            float tx = x + w;
            float y = InteractionRect.Top + (InteractionRect.Height - h) / 2;
            float ty = y + h;
            float thickness = 1f;

            float cx = x + w / 2;
            float cy = y + h / 2;
            float cr = h / 2;

            // Names use the font colour at full opacity, and overloads use it at alpha 128, half
            // opacity.
            var strongColorBrushColor = Color.FromArgb(255, FontColor.ToDrawingColor()).ToSKColor();
            var weakColorBrushColor = Color.FromArgb(128, FontColor.ToDrawingColor()).ToSKColor();
            var fontColor = FontColor;

            // All paints are disposed when the method returns, which is after DrawText has
            // consumed the lazy span sequence below.
            using var highlightedbrush = DrawingHelpers.CreateBrush(strongColorBrushColor);
            using var brush = DrawingHelpers.CreateBrush(fontColor);
            using var dimmedbrush = DrawingHelpers.CreateBrush(weakColorBrushColor);
            using var pen = DrawingHelpers.CreatePen(highlightedbrush.Color, thickness);
            using var p2 = DrawingHelpers.CreatePen(brush.Color, thickness);
            using var p3 = DrawingHelpers.CreatePen(dimmedbrush.Color, thickness);

            // Draw label

            const float space = 29;

            var sf = (StringFormat.GenericTypographic.Clone() as StringFormat);
            sf.FormatFlags = StringFormatFlags.NoWrap;
            sf.Trimming = StringTrimming.EllipsisCharacter;

            // Each span picks its brush and font from its idea: names are bold and full strength,
            // overloads dimmed, arguments plain, with italic variants for meta rows. Because
            // Select is lazy, an unknown idea throws NotImplementedException only when DrawText
            // enumerates the spans.
            var spans = Label.Spans.Select(span =>
            {
#pragma warning disable CA1062 // Validate arguments of public methods
                var b = span.Idea switch {
                   TextSpanIdea.Argument => brush, 
                   TextSpanIdea.Overload => dimmedbrush,
                   TextSpanIdea.Name => highlightedbrush,
                   _ => throw new NotImplementedException()
                };
#pragma warning restore CA1062 // Validate arguments of public methods
                var c = span.Idea switch {
                    TextSpanIdea.Argument => Italic ? ItalicFont : Font, 
                    TextSpanIdea.Overload => Italic ? ItalicFont : Font, 
                    TextSpanIdea.Name => Italic ? ItalicBoldFont : BoldFont, 
                     _ => throw new NotImplementedException()
                };

                return new DrawingHelpers.TextSpan(span.Text, b, c);
            } );

            var labelRect = InteractionRect;
            // The label starts 29 px into the row, 4 px past the icon's right edge at 25 px, and
            // gives up the same width on the right.
            labelRect = new RectangleF(labelRect.X + space, labelRect.Y + 1, labelRect.Width - space, labelRect.Height);

            DrawingHelpers.DrawText(g, labelRect, labelRect.X, ty, spans);

            // The icon branches form one chain, so only the first match draws. The IO box flag
            // beats any kind, Root is tested by equality, and the rest use HasFlag, which holds
            // only when every bit of the tested value is set in Kind. Reordering the branches
            // changes the icon of kinds that carry several flags.
            if (IOBoxConfigFlag != VolatileIOBoxConfigFlag.None)
            {
                // Here x and w become the left and right edges of a square of side h centred on
                // cx; with cx = 15 and h = 10, x = 10 and w = 20. The press triangle runs from the
                // top edge down to (cx, ty).
                x = cx - h / 2;
                w = cx + h / 2;
                switch (IOBoxConfigFlag)
                {
                    case VolatileIOBoxConfigFlag.Press:
                        DrawingHelpers.DrawPolygon(g, p2, new[]{new SKPoint(x, y), new SKPoint(w, y), new SKPoint(cx, ty)});
                        break;
                    case VolatileIOBoxConfigFlag.Bang:
                        DrawingHelpers.DrawCenteredCircle(g, p2, cx, cy, h);
                        break;
                    case VolatileIOBoxConfigFlag.Toggle:
                        DrawingHelpers.DrawRectangle(g, p2, x, y, h, h);
                        break;
                    default:
                        break;
                }
            }
            else if (Kind == ElementKind.Root)
            {
                // The root icon is inset by 2 px on each side, giving a 16 by 6 box.
                DrawingHelpers.StyledRectangle(g, CommonStyles.Instance.SymbolBrowser_Externals, x + 2, y + 2, w - 4, h - 4);
            }
            else if (Kind.HasFlag(ElementKind.Patch))
            {
                DrawingHelpers.StyledRectangle(g, CommonStyles.Instance.SymbolBrowser_Node, x, y, w, h);
            }
            else if (Kind.HasFlag(ElementKind.Pin))
            {
                brush.Color = StyleExt.ToGrey(190);
                // Two 2 px bars along the top and bottom edges of the node box form the pin icon.
                var b = 2f;
                DrawingHelpers.StyledRectangle(g, CommonStyles.Instance.SymbolBrowser_Node, x, y, w, h);
                DrawingHelpers.StyledRectangle(g, CommonStyles.Instance.SymbolBrowser_PinBar, x, y, w, b);
                DrawingHelpers.StyledRectangle(g, CommonStyles.Instance.SymbolBrowser_PinBar, x, ty - b, w, b);
            }
            else if (Kind.HasFlag(ElementKind.Region))
            {
                DrawingHelpers.StyledRectangle(g, CommonStyles.Instance.SymbolBrowser_Region, x , y, w, h);
            }
            else if (Kind.HasFlag(ElementKind.Slider))
            {
                using (var slider = DrawingHelpers.CreatePen(Color.LightGray, 2))
                {
                    DrawingHelpers.DrawRectangle(g, slider, x, y, w, h);
                }
            }
            else if (Kind.HasFlag(ElementKind.Trigger))
            {
                DrawingHelpers.StyledRectangle(g, CommonStyles.Instance.NodeBrowser_Frame, x, y, w, h);
            }
            else if (Kind.HasFlag(unchecked((ElementKind)long.MinValue)))
            {
                DrawingHelpers.DrawRectangle(g, pen, cx - 3, cy - 2, 6, 4);
            }
            else if (Kind.HasFlag(ElementKind.Package))
            {
                IStyle style;
                if (Kind.HasFlag(ElementKind.LocalPackage))
                    style = CommonStyles.Instance.SymbolBrowser_Externals;
                else
                    style = CommonStyles.Instance.SymbolBrowser_Category;


                // A solution package shows two containers side by side, each 9 px wide with a 2 px
                // gap; other packages show one container ending 3 px before tx.
                if (Kind.HasFlag(ElementKind.SolutionPackage))
                {
                    DrawContainerIcon(g, style, x, y, h, x + 9);
                    DrawContainerIcon(g, style, x + 11, y, h, x + 20);
                }
                else
                {
                    DrawContainerIcon(g, style, x, y, h, tx - 3);
                }
            }
            else if (Kind.HasFlag(ElementKind.Platform))
            {
                var style = CommonStyles.Instance.SymbolBrowser_Category_ForType;
                 DrawContainerIcon(g, style, x, y, h, tx - 3);
                
                {
                    var typeIcon = CommonStyles.Instance.SymbolBrowser_TypeIcon.StrokeAntiAlias;
                    // Only the first composite mask whose bits are all present in Kind picks the
                    // overlay drawn on the type container.
                    if (Kind.HasFlag((ElementKind)3221225600))
                    {
                        // Line
                        g.DrawLine(x + 2, y + 2, x + 2, ty - 2, typeIcon);
                        DrawContainerIconOld(g, typeIcon, x + 2, y + 2, h - 4, x + 8);
                    }
                    else if (Kind.HasFlag((ElementKind)2424307712))
                    {
                        // Value
                    }
                    else if (Kind.HasFlag((ElementKind)3221225472))
                    {
                        // Object
                        DrawingHelpers.DrawCenteredCircle(g, typeIcon, x + 5, cy, 5);
                        DrawingHelpers.DrawCenteredCircle(g, typeIcon, x + 5, cy, 0.6f);
                    }
                    else if (Kind.HasFlag((ElementKind)2684354560))
                    {
                        // Spread
                        DrawingHelpers.DrawCurve(g, typeIcon, new[]{
                            new SKPoint(x + 3,  cy + 1), 
                            new SKPoint(x + 5,  cy - 2), 
                            new SKPoint(x + 7,  cy + 1), 
                            new SKPoint(x + 11, cy + 1)});
                    }
                }
            }
            else if (Kind.HasFlag((ElementKind)262144))
            {
                if (Kind.HasFlag((ElementKind)1310722))
                {
                    DrawingHelpers.DrawRectangle(g, pen, x, y, w, h);
                    DrawingHelpers.DrawClosedCurve(g, pen, new[] { new SKPoint(x + 2, y + 2), new SKPoint(x + 2, ty - 2), new SKPoint(x + 6, cy) });
                }
                else if (Kind.HasFlag((ElementKind)262146))
                {
                    DrawingHelpers.DrawCenteredCircle(g, pen, x + (cr / 2) + 3, cy, cr);
                }
            }
            else if (Kind.HasFlag((ElementKind)4194304))
            {
                // The parcel icon is shifted 4 px right and drawn 2 px lower and 2 px shorter than
                // the icon box.
                x += 4f;
                // Constructor
                DrawParcelIcon(g, pen, x, y + 2, w, h - 2);
            }
            else if (Kind.HasFlag((ElementKind)524288))
            {
                DrawingHelpers.DrawRectangle(g, CommonStyles.Instance.SymbolBrowser_Node.Fill, x, y, w, h);
                // The pin marker defaults to the vertical centre, and the two masks below move it
                // to the top or bottom. If both match, the bottom position wins because it is
                // assigned last. The marker is a bar cr wide and 3 px high, 2 px in from the left,
                // and is stroked or filled depending on a third mask.
                var pinY = cy;
                if (Kind.HasFlag((ElementKind)1572865))
                    pinY = y;
                if (Kind.HasFlag((ElementKind)1572866))
                    pinY = ty - 3;
                if (Kind.HasFlag((ElementKind)128))
                {
                    DrawingHelpers.DrawRectangle(g, CommonStyles.Instance.NodeBrowser_Pin.Stroke, x + 2, pinY, cr, 3);
                }
                else
                {
                    DrawingHelpers.DrawRectangle(g, CommonStyles.Instance.NodeBrowser_Pin.Fill, x + 2, pinY, cr, 3);
                }
            }
            else if (Kind.HasFlag((ElementKind)1152921504606846976))
            {
                DrawingHelpers.DrawRectangle(g, pen, x, y, w, h);
                DrawingHelpers.DrawCenteredCircle(g, pen, cx - 3, cy, 1);
                DrawingHelpers.DrawCenteredCircle(g, pen, cx, cy, 1);
                DrawingHelpers.DrawCenteredCircle(g, pen, cx + 3, cy, 1);
            }
        }

        private static void DrawParcelIcon(SKCanvas g, SKPaint defaultPen, float l, float t, float w, float h)
        {
            var cross = defaultPen;
            var body = defaultPen;

            DrawingHelpers.DrawRectangle(g, body, l, t, w, h);

            var lineX = l + 4;
            g.DrawLine(lineX, t, lineX, t + h, cross);
            g.DrawLine(l, t + 4, l + w, t + 4, cross);
            g.DrawLine(lineX, t, lineX - 2, t - 2, cross);
            g.DrawLine(lineX, t, lineX + 2, t - 2, cross);
        }

        /// <summary>
        /// Draws a folder-like outline: a tab along the top from l+1 to b, a 2 px diagonal step
        /// down, then the body out to r and down to t+h. The tab end b is 42% of the width, clamped
        /// to at least 3 px past l and at most 4 px before r; the lower bound is applied last, so
        /// it wins on narrow icons. For l = 0: r = 17 gives b = 7.14, r = 9 gives 3.78, and r = 5
        /// gives 3.
        /// </summary>
        private static void DrawContainerIcon(SKCanvas g, IStyle style, float l, float t, float h, float r)
        {
            var b = l + (r - l) * 0.42f;
            b = Math.Min(b, r - 4);
            b = Math.Max(b, l + 3);

            DrawingHelpers.StyledPolygon(g, style, new[]
            {
                new SKPoint(l + 1, t),
                new SKPoint(b, t),
                new SKPoint(b + 2, t + 2),
                new SKPoint(r - 1, t + 2),
                new SKPoint(r, t + 3),
                new SKPoint(r, t + h),
                new SKPoint(l, t + h),
                new SKPoint(l, t + 1)
            }, true);
        }

        /// <summary>
        /// Draws evenly spaced horizontal lines from l to r over height h; with three steps and h =
        /// 6 they lie 0, 3 and 6 px below t.
        /// </summary>
        private static void DrawContainerIconOld(SKCanvas g, SKPaint pen, float l, float t, float h, float r)
        {
            int steps = 3;
            for (int i = 0; i < steps; i++)
            {
                var u = t + i * h / (steps - 1);
                g.DrawLine(l, u, r, u, pen);
            }
        }

        public override IEnumerable<IInteractionRect> InteractionAreas
        {
            get
            {
                // The row is reported first and the close button second, so each is hit-tested on
                // its own rectangle.
                yield return this;
                if (CloseButton != null)
                    yield return CloseButton;
            }
        }


        public override RectangleF InteractionRect
        {
            get
            {
                return base.InteractionRect;
            }
            set
            {
                // With a close button, the row keeps the full width minus a square of the row's
                // height and a 4 px gap, and the close button takes that square at the right end.
                // For a 200 by 19 rectangle at left 0, the row is 177 px wide and the close button
                // spans from 181 to 200.
                if (CloseButton != null)
                {
                    var labelRect = new RectangleF(value.Left, value.Top, value.Width - value.Height - 4, value.Height);

                    base.InteractionRect = labelRect;
                    CloseButton.InteractionRect = new RectangleF(labelRect.Right + 4, value.Top, value.Height, value.Height);
                }
                else
                {
                    base.InteractionRect = value;
                }
            }
        }
    }

    public class ChoiceListBox : DefaultInteractionRect
    {
        public List<ChoiceButton> Items = new List<ChoiceButton>();
        /// <summary>
        /// Rows have a fixed height of 19 px; both row placement and LineCount depend on it.
        /// </summary>
        private int lineHeight = 19;

        public void AssignItems(IEnumerable<ChoiceButton> newItems)
        {
            Items.Clear();
            // Only LineCount buttons are kept. Null entries are skipped but still use up a line,
            // so they leave an empty row.
            var selectedNewItems = newItems.Take(LineCount);
            var i = 0;
            foreach (var item in selectedNewItems)
            {
                if (item != null)
                {
                    // The loop counter is copied so each layouter captures its own row index
                    // instead of the final value of i.
                    var j = i;
                    // The layouter reads InteractionRect each time it is called, so rows follow
                    // the list when it moves or resizes.
                    item.Layouter = () =>
                    {
                        var r = InteractionRect;
                        return new RectangleF(r.Left, r.Top + j * lineHeight, r.Width, lineHeight);
                    };
                    Items.Add(item);
                }
                i++;
            }
        }

        public override IEnumerable<IInteractionRect> InteractionAreas
        {
            get
            {
                return Items.SelectMany(i => i.InteractionAreas);
            }
        }

        /// <summary>
        /// Integer division drops a partial row: a height of 100 gives 5 lines. Convert.ToInt32
        /// rounds the height first, so 18.6 already counts as one line.
        /// </summary>
        public int LineCount => Convert.ToInt32(InteractionRect.Height)/lineHeight;

        public override void Render(global::VL.Skia.CallerInfo callerInfo)
        {
            // The clip keeps rows from drawing outside the list. Restore runs in finally, so the
            // clip is removed even if an item throws.
            callerInfo.Canvas.Save();
#pragma warning disable CA1416 // This call site is reachable on all platforms. 'SKClipOperation.Intersect' is unsupported on: 'ios', 'maccatalyst', 'tvos'
            callerInfo.Canvas.ClipRect(VL.Skia.Conversions.ToSKRect_(InteractionRect), operation: SkiaSharp.SKClipOperation.Intersect, false);
#pragma warning restore CA1416
            try
            {
                foreach (var item in Items)
                {
                    item.Render(callerInfo);
                }
            }
            finally
            {
                callerInfo.Canvas.Restore();
            }
        }
    }
}
