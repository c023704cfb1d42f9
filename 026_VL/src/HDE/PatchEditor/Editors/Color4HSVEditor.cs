/*
 * Edits a Color4 through its hue, saturation, value and alpha. Typed text is read as a color name,
 * an "H:" or "R:" tagged list, or a hex code. A mouse drag nudges the HSV components while the
 * cursor is hidden and wrapped at the screen edges. During a drag, ApplyDelta keeps the components
 * in fields between steps instead of converting each new color back, and FHSVInitialized tells it
 * when to start again from Value. The fill shows the color itself, and the caption switches
 * between dark and light text by the color's brightness.
 */
using SkiaSharp;
using Stride.Core.Mathematics;
using System;
using System.Drawing;
using System.Globalization;
using SizeF = System.Drawing.SizeF;
using PointF = System.Drawing.PointF;
using Point = System.Drawing.Point;
using Color = System.Drawing.Color;
using VL.Core;
using VL.Core.Viewer;
using VL.Lang;
using VL.Lang.View;
using VL.Core.Viewer.GraphicalEditor;
using VL.Lib.ColorMath;
using VL.Lib.Mathematics;
using MouseButtons = VL.Lib.IO.MouseButtons;

namespace VL.HDE.PatchEditor.Editors
{
    internal class Color4HSVEditor : SingleValueEditor<Color4>
    {
        /// <summary>
        /// Caption paints, chosen in DoUpdateStyle by the color's brightness.
        /// </summary>
        private static readonly SKPaint DarkGray = new SKPaint { Color = SKColors.DarkGray};
        private static readonly SKPaint AntiqueWhite = new SKPaint { Color = SKColors.AntiqueWhite };

        /// <summary>
        /// True from drag start to drag end; folded into IsBusy.
        /// </summary>
        private bool FIsBusy;
        /// <summary>
        /// Cleared at each drag start so the first ApplyDelta reads HSV from Value. Set afterwards
        /// so later steps reuse the cached components below.
        /// </summary>
        private bool FHSVInitialized;
        /// <summary>
        /// HSV and alpha after the last drag step. Reusing them keeps hue and saturation from being
        /// lost when the color passes through gray or black, where converting RGB back to HSV
        /// cannot recover them.
        /// </summary>
        private float FLastHue;
        private float FLastSat;
        private float FLastVal;
        private float FLastAlpha;

        public Color4HSVEditor(CanvasView canvasView, View parentView, Color4 value) 
            : base(canvasView, parentView, typeof(Color4), value, UserInputPurpose.Text, false)
        {
            FValueText.TextMode = TextMode.HorizontalScrolling;
            // A checker pattern behind the fill lets partly transparent colors be told apart.
            this.Body.HasCheckerBackground = true;
        }

        /// <summary>
        /// Two decimals in invariant culture, e.g. "H:0.50 S:1.00 V:1.00 A:1.00". This
        /// space-separated tagged form is the one the HSV branch of StringToColor reads back.
        /// </summary>
        protected override string ValueAsString()
        {
            var value = Value;
            ColorConversions.ToHSV(value, out var hue, out var sat, out var val, out var _);
            return "H:" + hue.ToString("N2", CultureInfo.InvariantCulture) + " S:" + sat.ToString("N2", CultureInfo.InvariantCulture) + " V:" + val.ToString("N2", CultureInfo.InvariantCulture) + " A:" + value.A.ToString("N2", CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// The same layout with four decimals, for the popup.
        /// </summary>
        protected override string PopupString()
        {
            var value = Value;
            ColorConversions.ToHSV(value, out var hue, out var sat, out var val, out var _);
            return "H:" + hue.ToString("N4", CultureInfo.InvariantCulture) + " S:" + sat.ToString("N4", CultureInfo.InvariantCulture) + " V:" + val.ToString("N4", CultureInfo.InvariantCulture) + " A:" + value.A.ToString("N4", CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Drops the first two characters, the tag such as "S:", before parsing, so each part
        /// passed in must be at least two characters long.
        /// </summary>
        private bool TryParseFloat(string input, out float value)
        {
            return UserInputParsing.TryParseFloat(input.Substring(2), out value);
        }

        /// <summary>
        /// Any exception from parsing, such as an "H:" list with fewer than four parts indexing
        /// past its end, discards the input instead of changing Value. base.TakeValue runs in both
        /// cases.
        /// </summary>
        protected override void TakeValue(string x)
        {
            x = x.Trim();
            try
            {
                Value = StringToColor(x);
                OnValueChanged(true);
            }
            catch (Exception)
            {
                OnValueDiscarded();
            }

            base.TakeValue(x);
        }

        /// <summary>
        /// Tries the formats in order: known color name, HSV list, RGBA list, then hex. When a
        /// format is recognised but a part fails to parse, the current Value comes back unchanged.
        /// </summary>
        private Color4 StringToColor(string x)
        {
            Color4 tmpColor = Value;
            //Check if a color name has been input
            var systemColor = Color.FromName(x);
            systemColor.ToArgb();
            // An unrecognised name gives a color whose ARGB is 0, which sends the input on to the
            // other formats.
            if (systemColor.ToArgb() != 0)
            {
                // Bytes 0 to 255 are scaled to 0 to 1; e.g. 128 gives about 0.502.
                return new Color4(systemColor.R / 255f, systemColor.G / 255f, systemColor.B / 255f, systemColor.A / 255f);
            }

            //Parsing HSV
            if (x.StartsWith("H:", StringComparison.OrdinalIgnoreCase))
            {
                char[] sep = { ' ' };
                // Parts are split on spaces, so "H:0.5 S:1 V:1 A:1" gives four parts, each still
                // carrying its tag.
                string[] values = x.Split(sep, StringSplitOptions.RemoveEmptyEntries);

                float tH = 0f;
                float tS = 0f;
                float tV = 0f;
                float tA = 0f;
                // All four parts must parse; && stops at the first failure, and tmpColor then
                // keeps the current value.
                if (TryParseFloat(values[0], out tH) &&
                TryParseFloat(values[1], out tS) &&
                TryParseFloat(values[2], out tV) &&
                TryParseFloat(values[3], out tA))
                {
                    tmpColor = ColorConversions.FromHSV(tH, tS, tV, tA);
                }

                return tmpColor;
            }
            
            //Parsing RGBA
            if (x.StartsWith("R:", StringComparison.OrdinalIgnoreCase))
            {
                // Splitting on the tags removes them, e.g. "R:1 G:0.5 B:0 A:1" gives "1 ", "0.5 ",
                // "0 " and "1".
                string[] sep = { "R:", "G:", "B:", "A:" };
                string[] values = x.Split(sep, StringSplitOptions.RemoveEmptyEntries);

                float tR = 0f;
                float tG = 0f;
                float tB = 0f;
                float tA = 0f;
                // Tags are already removed by Split, so each part is parsed as it is.
                if (UserInputParsing.TryParseFloat(values[0], out tR) &&
                UserInputParsing.TryParseFloat(values[1], out tG) &&
                UserInputParsing.TryParseFloat(values[2], out tB) &&
                UserInputParsing.TryParseFloat(values[3], out tA))
                {
                    // Reached only when all four parse; the channels are written as given, with no
                    // clamping.
                    tmpColor.R = tR;
                    tmpColor.G = tG;
                    tmpColor.B = tB;
                    tmpColor.A = tA;
                }
                return tmpColor;
            }

            //Hex Parsing
            try
            {
                // Removes any leading x, X or # characters, so "#ff8800" and "xff8800" both reach
                // the length checks as "ff8800".
                x = x.TrimStart('x', 'X', '#');
                byte r = 0;
                byte g = 0;
                byte b = 0;
                byte a = 255;
                // Short forms double each digit: "f80" becomes ff, 88, 00, which is (1, 0.533, 0,
                // 1) with alpha left at 255.
                if (x.Length == 3)
                {
                    var component = x.Substring(0, 1);
                    r = Convert.ToByte(component + component, 16);
                    component = x.Substring(1, 1);
                    g = Convert.ToByte(component + component, 16);
                    component = x.Substring(2, 1);
                    b = Convert.ToByte(component + component, 16);
                    tmpColor = new Color4(r / 255f, g / 255f, b / 255f, a / 255f);
                }
                else if (x.Length == 4)
                {
                    var component = x.Substring(0, 1);
                    r = Convert.ToByte(component + component, 16);
                    component = x.Substring(1, 1);
                    g = Convert.ToByte(component + component, 16);
                    component = x.Substring(2, 1);
                    b = Convert.ToByte(component + component, 16);
                    component = x.Substring(3, 1);
                    a = Convert.ToByte(component + component, 16);
                    tmpColor = new Color4(r / 255f, g / 255f, b / 255f, a / 255f);
                }
                // Six digits give RGB with full alpha, and eight add alpha last. Any length other
                // than 3, 4, 6 or 8 leaves the current value.
                if (x.Length == 6)
                {
                    r = Convert.ToByte(x.Substring(0, 2), 16);
                    g = Convert.ToByte(x.Substring(2, 2), 16);
                    b = Convert.ToByte(x.Substring(4, 2), 16);
                    tmpColor = new Color4(r / 255f, g / 255f, b / 255f, a / 255f);
                }
                if (x.Length == 8)
                {
                    r = Convert.ToByte(x.Substring(0, 2), 16);
                    g = Convert.ToByte(x.Substring(2, 2), 16);
                    b = Convert.ToByte(x.Substring(4, 2), 16);
                    a = Convert.ToByte(x.Substring(6, 2), 16);
                    tmpColor = new Color4(r / 255f, g / 255f, b / 255f, a / 255f);
                }
            } catch(Exception)
            { }
            
            // Also reached for bad hex: Convert.ToByte throws before tmpColor is reassigned, and
            // the empty catch lets the current value come back.
            return tmpColor;
        }

        /// <summary>
        /// Reports busy for the whole drag, as well as whatever the base tracks.
        /// </summary>
        public override bool IsBusy => base.IsBusy || FIsBusy;

        public override IMouseEventHandler GetInputHandler(VMouseEventArgs args)
        {
            // The base handler gets the first chance; once it marks the event handled, this editor
            // does nothing.
            base.GetInputHandler(args);
            if (args.Handled)
                return null;

            // Go into edit mode
            if (args.Button == VL.Lib.IO.MouseButtons.Left && args.Clicks == 2)
            {
                args.Handled = GoIntoEditMode();
                return null;
            }
            // A disabled editor still enters edit mode on double-click above, but it cannot be
            // dragged.
            if (!Enabled)
                return null;
            if (InteractFor(args))
            {
                var initialPosition = CanvasView.ToScreenSpace(args.Location);
                var position = initialPosition;
                // Drag start hides the cursor, marks the editor busy and clears FHSVInitialized,
                // so this drag starts from the current color.
                return Handler.OnDragStart((dragStart, move, dx, dy) =>
                {
                    FIsBusy = true;
                    global::System.Windows.Forms.Cursor.Hide();
                    FHSVInitialized = false;

                    return Handler.EndWith(
                        Handler.Drag((drag, dragDelta) =>
                        {
                            var newPosition = CanvasView.ToScreenSpace(drag.Location);
                            var screen = global::System.Windows.Forms.Screen.FromPoint(newPosition).Bounds;

                            // When the cursor touches a screen edge, it is moved to the opposite
                            // side and the reference position is reset, so the jump is not read as
                            // movement. E.g. on a screen with top 0 and height 1080, y 1079 goes
                            // to 1 and y 0 goes to 1078.
                            bool warped = false;
                            if (newPosition.Y >= screen.Top + (screen.Height - 1))
                            {
                                newPosition = new Point(newPosition.X, screen.Top + 1);
                                global::System.Windows.Forms.Cursor.Position = newPosition;
                                warped = true;
                            }
                            else if (newPosition.Y <= screen.Top)
                            {
                                newPosition = new Point(newPosition.X, screen.Top + screen.Height - 2);
                                global::System.Windows.Forms.Cursor.Position = newPosition;
                                warped = true;
                            }
                            if (newPosition.X >= screen.Left + (screen.Width - 1))
                            {
                                newPosition = new Point(screen.Left + 1, newPosition.Y);
                                global::System.Windows.Forms.Cursor.Position = newPosition;
                                warped = true;
                            }
                            else if (newPosition.X <= screen.Left)
                            {
                                newPosition = new Point(screen.Left + screen.Width - 2, newPosition.Y);
                                global::System.Windows.Forms.Cursor.Position = newPosition;
                                warped = true;
                            }
                            if (warped)
                                position = newPosition;
                    
                            var deltaX = 0;
                            var deltaY = 0;
                            var deltaZ = 0;
                            var deltaW = 0;

                            int steps = 0;
                            // Movement is counted from position, the point of the last applied
                            // step. A step needs more than CScrollStepSize pixels and yields
                            // distance / (CScrollStepSize + 1) whole units. Moving right makes
                            // integerDelta negative and so raises hue. Horizontal motion is
                            // ignored while Ctrl or Shift is held.
                            var integerDelta = position.X - newPosition.X;
                            if (Math.Abs(integerDelta) > CScrollStepSize && !drag.CtrlKey && !drag.ShiftKey)
                            {
                                deltaX = -integerDelta / (CScrollStepSize + 1);
                                steps++;
                            }
                        
                            // Upward motion gives a positive delta. Vertical steps go to
                            // saturation with Ctrl, to alpha with Shift, and otherwise to value.
                            integerDelta = position.Y - newPosition.Y;
                            if (Math.Abs(integerDelta) > CScrollStepSize)
                            {
                                var integerDeltaY = integerDelta / (CScrollStepSize + 1);
                                if (drag.CtrlKey)
                                    deltaY = integerDeltaY;
                                else if (drag.ShiftKey)
                                    deltaW = integerDeltaY;
                                else
                                    deltaZ = integerDeltaY;
                                steps++;
                            }

                            // position moves only once a step is applied, so slow motion adds up
                            // until it crosses the threshold.
                            if (steps > 0)
                            {
                                ApplyDelta(deltaX, deltaY, deltaZ, deltaW);
                                position = newPosition;
                            }
                        }), 
                        drag => 
                        {
                            // Drag end puts the cursor back where the drag began and raises one
                            // more change with true; the intermediate steps raised it with false.
                            FIsBusy = false;
                            global::System.Windows.Forms.Cursor.Position = initialPosition;
                            global::System.Windows.Forms.Cursor.Show();
                            OnValueChanged(true);
                        });
                });
            }
            return null;
        }

        /// <summary>
        /// Each unit moves a component by 0.01. Hue wraps around, e.g. 0.99 plus 2 units gives
        /// 0.01. Saturation, value and alpha are clamped to 0..1.
        /// </summary>
        private void ApplyDelta(float deltaHue, float deltaSat, float deltaValue, float deltaAlpha)
        {
            Color4 color = Value;
            float hue;
            float sat;
            float val;
            float alpha;
            if (!FHSVInitialized)
            {
                ColorConversions.ToHSV(color, out hue, out sat, out val, out alpha);
                FHSVInitialized = true;
            }
            else
            {
                hue = FLastHue;
                sat = FLastSat;
                val = FLastVal;
                alpha = FLastAlpha;
            }

            hue = VLMath.Map(hue + deltaHue / 100f, 0F, 1F, 0F, 1F, MapMode.Wrap);
            sat = VLMath.Clamp(sat + deltaSat / 100f, 0F, 1F);
            val = VLMath.Clamp(val + deltaValue / 100f, 0F, 1F);
            alpha = VLMath.Clamp(alpha + deltaAlpha / 100f, 0F, 1F);
            Color4 newColor = ColorConversions.FromHSV(hue, sat, val, alpha);

            if (SetValue(newColor))
                OnValueChanged(false);

            // Cached even when SetValue reported no change, so the next step continues from these
            // components.
            FLastHue = hue;
            FLastSat = sat;
            FLastVal = val;
            FLastAlpha = alpha;
        }


        public override IStyle Style
        {
            get
            {
                return Body.Style;
            }
            // The assigned style is not used. A differing style triggers a fresh fill from the
            // current color, without a stroke unless the parent pad is selected.
            set
            {
                if (Body.Style != value)
                {
                    var fillStyle = new Style().WithFill(BrushFromValue());
                    if ((ParentView as PadView)?.Selected != true)
                        fillStyle = fillStyle.WithStroke(null);
                    base.Style = fillStyle;
                }
            }
        }

        /// <summary>
        /// Rebuilds the fill from the current color, then picks the caption paint by HSV value:
        /// dark gray text above 0.5, otherwise antique white, for contrast with the fill.
        /// </summary>
        protected override void DoUpdateStyle()
        {
            base.DoUpdateStyle();
            var style = new Style();
            // Set normal window style
            Style= style.WithFill(BrushFromValue());

            // Text style
            if (FontStyle is not null)
            {
                var color = GetAsColor();
                color.ToHsv(out var h, out var s, out var v);
                if (v > 0.5)
                    FontStyle = FontStyle.WithFill(DarkGray);
                else
                    FontStyle = FontStyle.WithFill(AntiqueWhite);
            }
        }

        /// <summary>
        /// Channels are scaled to bytes by truncation, e.g. 0.5 gives 127.
        /// </summary>
        private SKColor GetAsColor()
        {
            var color = Value;
            return new SKColor((byte)(color.R * 255), (byte)(color.G * 255), (byte)(color.B * 255), (byte)(color.A * 255));
        }

        private SKPaint BrushFromValue()
        {
            return new SKPaint() { Color = GetAsColor() };
        }
    }
}
