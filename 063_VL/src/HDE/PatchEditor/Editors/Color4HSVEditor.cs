/*
 * Edits a SharpDX Color4 either from typed text or by dragging the mouse in HSV space. Text goes
 * through StringToColor, which accepts a known color name, an "H:.. S:.. V:.. A:.." or "R:.. G:..
 * B:.. A:.." list, or a 3, 4, 6 or 8 digit hex code, and keeps the current color for anything
 * else. ValueAsString produces the HSV form that this parser reads back. A right drag, or a left
 * drag outside a patch, hides the cursor and feeds pixel offsets to ApplyDelta, which carries HSV
 * values in fields between steps and is reset at each drag start.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Windows.Input;

using VL.Core;
using VL.Lang;
using VL.Lang.PatchNodes;
using VL.Model;
using VL.Lang.View;
using VL.Lang.UI;
using VL.UI.Core;
using VL.Core.Viewer;
using VL.Core.Viewer.GraphicalEditor;

namespace VL.HDE.PatchEditor.Editors
{
    /// <summary>
    /// A simple editor for Color4 values providing controls for the hue, saturation, value, and alpha components.
    /// </summary>
    public class Color4HSVEditor : SingleValueEditor<SharpDX.Color4>
    {
        #region Construction & Destruction
        public Color4HSVEditor(CanvasView canvasView, View parentView, SharpDX.Color4 value)
            : base(canvasView, parentView, typeof(SharpDX.Color4), value, UserInputPurpose.ViewSpecificValueTakeOver, notifyIntermediateTakes: true) { }
        #endregion

        #region IDataTypeSpecificEditor
        public override SharpDX.Color4 InternalValue
        {
            get
            {
                return (SharpDX.Color4)Value;
            }
        }

        protected override bool SetInternalValue(object externalValue)
        {
            // Returns true only when the incoming value is non-null and differs from the current
            // color; the cast expects a boxed Color4.
            return externalValue != null && ((SharpDX.Color4)externalValue) != this.InternalValue;
        }
        #endregion

        #region Tweaking
        protected override string ValueAsString()
        {
            // RGB is converted to hue, saturation and value, and each component is printed with
            // two decimals in the invariant culture, for example "H:0.00 S:1.00 V:1.00 A:1.00" for
            // opaque red.
            SharpDX.Color4 c = this.InternalValue;
            double hue, sat, val;
            FENROLIO.Utils.VColor.VColor.RGBtoHSV(c.Red, c.Green, c.Blue, out hue, out sat, out val);

            return "H:" + hue.ToString("N2", System.Globalization.CultureInfo.InvariantCulture)
                + " S:" + sat.ToString("N2", System.Globalization.CultureInfo.InvariantCulture)
                + " V:" + val.ToString("N2", System.Globalization.CultureInfo.InvariantCulture)
                + " A:" + c.Alpha.ToString("N2", System.Globalization.CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Returns true if input was parsed correctly - else false.
        /// </summary>
        /// <param name="input">
        /// Expecting string layout: 'H:0.5'
        /// </param>
        /// <param name="value"></param>
        /// <returns></returns>
        bool TryParseFloat(string input, out float value)
        {
            // The first two characters are treated as a label such as "H:" or "A:" and skipped, so
            // "S:0.75" parses as 0.75; a token shorter than two characters throws, and the take
            // methods catch that.
            return UserInputParsing.TryParseFloat(input.Substring(2), out value);
        }

        protected override void TakeIntermediateValue(string x)
        {
            x = x.Trim();
            try
            {
                // While typing, any exception from parsing is ignored so the color stays as it
                // was, and the change is signalled unreported only when SetValue accepts a new
                // value.
                if (SetValue(StringToColor(x)))
                    OnValueChanged(report: false);
            }
            catch (Exception)
            { }

            base.TakeIntermediateValue(x);
        }

        protected override void TakeValue(string x)
        {
            x = x.Trim();
            try
            {
                // A final take commits and reports the parsed color. StringToColor returns the
                // current color for most unrecognised text, so the discard path is reached only
                // when parsing throws, such as with an "H:" or "R:" list of fewer than four
                // entries.
                this.Value = StringToColor(x);
                OnValueChanged(report: true);
            }
            catch (Exception)
            {
                OnValueDiscarded();
            }

            base.TakeValue(x);
        }

        private SharpDX.Color4 StringToColor(string x)
        {
            // Starting from the current color means that input matching no branch, or failing to
            // parse, leaves the value unchanged.
            SharpDX.Color4 result = this.InternalValue;
            var colorFromName = System.Drawing.Color.FromName(x);
            colorFromName.ToArgb();
            // Color.FromName yields an ARGB of zero for unknown names, which is how a known color
            // name is told apart from other input; its 0..255 channels are then scaled to 0..1.
            if (colorFromName.ToArgb() != 0)
            {
                result = new SharpDX.Color4((float)colorFromName.R / 255.0f, (float)colorFromName.G / 255.0f, (float)colorFromName.B / 255.0f, (float)colorFromName.A / 255.0f);
            }
            else if (x.StartsWith("H:", StringComparison.OrdinalIgnoreCase))
            {
                //x value in HSV -format
                var splitted = x.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
                // Tokens come from splitting on spaces with empty entries dropped, and they are
                // read strictly by position as H, S, V, A whatever their labels say; all four must
                // parse or the current color is kept.
                var h = 0f; var s = 0f; var v = 0f; var a = 0f;
                if (TryParseFloat(splitted[0], out h)
                    && TryParseFloat(splitted[1], out s)
                    && TryParseFloat(splitted[2], out v)
                    && TryParseFloat(splitted[3], out a))
                {
                    var col = FENROLIO.Utils.VColor.VColor.FromHSVA(h, s, v, a);
                    // The channels from the HSV conversion are copied into Color4 directly,
                    // without the division by 255 used for named and hex colors.
                    result = new SharpDX.Color4((float)col.R, (float)col.G, (float)col.B, (float)col.A);
                }
            }
            else if (x.StartsWith("R:", StringComparison.OrdinalIgnoreCase))
            {
                //x value in RGB -format
                var splitted = x.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
                // This uses the same positional reading as the HSV branch, with the four floats
                // taken as red, green, blue and alpha directly.
                var r =0f; var g =0f; var b=0f; var a=0f;
                if (TryParseFloat(splitted[0], out r)
                    && TryParseFloat(splitted[1], out g)
                    && TryParseFloat(splitted[2], out b)
                    && TryParseFloat(splitted[3], out a))
                    result = new SharpDX.Color4(r,g,b,a);
            }
            else
            {
                try
                {
                    // Leading 'x', 'X' and '#' characters are stripped, and alpha defaults to 255
                    // so codes without an alpha part come out opaque.
                    x = x.TrimStart(new char[] { 'x', 'X', '#' });
                    byte r = 0, g = 0, b = 0, a = 255;
                    // Three-digit codes double each digit: "#F80" gives r 0xFF, g 0x88 and b 0x00,
                    // which is Color4(1, 0.533, 0, 1).
                    if (x.Length == 3)
                    {
                        string rr = x.Substring(0, 1);
                        r = Convert.ToByte(rr + rr, 16);

                        string gg = x.Substring(1, 1);
                        g = Convert.ToByte(gg + gg, 16);

                        string bb = x.Substring(2, 1);
                        b = Convert.ToByte(bb + bb, 16);

                        result = new SharpDX.Color4(r / 255.0f, g / 255.0f, b / 255.0f, a / 255.0f);
                    }
                    else if (x.Length == 4)
                    {
                        // Four digits add a doubled alpha digit, so "F808" gives alpha 0x88, about
                        // 0.533.
                        string rr = x.Substring(0, 1);
                        r = Convert.ToByte(rr + rr, 16);

                        string gg = x.Substring(1, 1);
                        g = Convert.ToByte(gg + gg, 16);

                        string bb = x.Substring(2, 1);
                        b = Convert.ToByte(bb + bb, 16);

                        string aa = x.Substring(3, 1);
                        a = Convert.ToByte(aa + aa, 16);

                        result = new SharpDX.Color4(r / 255.0f, g / 255.0f, b / 255.0f, a / 255.0f);
                    }

                    // Six and eight digit codes read two digits per channel in R, G, B, A order.
                    // Any other length, or a non-hex digit that makes Convert.ToByte throw inside
                    // this try, leaves the current color in place.
                    if (x.Length == 6)
                    {
                        r = Convert.ToByte(x.Substring(0, 2), 16);
                        g = Convert.ToByte(x.Substring(2, 2), 16);
                        b = Convert.ToByte(x.Substring(4, 2), 16);

                        result = new SharpDX.Color4(r / 255.0f, g / 255.0f, b / 255.0f, a / 255.0f);
                    }
                    if (x.Length == 8)
                    {
                        r = Convert.ToByte(x.Substring(0, 2), 16);
                        g = Convert.ToByte(x.Substring(2, 2), 16);
                        b = Convert.ToByte(x.Substring(4, 2), 16);
                        a = Convert.ToByte(x.Substring(6, 2), 16);

                        result = new SharpDX.Color4(r / 255.0f, g / 255.0f, b / 255.0f, a / 255.0f);
                    }
                }
                catch (Exception)
                { }
            }
            return result;
        }
        #endregion

        #region IView
        public override System.Drawing.SizeF MinimumSize
        {
            get
            {
                var baseSize = base.MinimumSize;
                // The editor is kept at least 20 units tall.
                return new System.Drawing.SizeF(baseSize.Width, Math.Max(baseSize.Height, 20));
            }
        }

        private bool FIsBusy;
        public override bool IsBusy
        {
            get
            {
                // The editor stays busy while the base reports busy or while a drag is in
                // progress.
                return base.IsBusy || FIsBusy;
            }
        }
        #endregion

        #region Editor-specific
        public override IMouseEventHandler GetInputHandler(VMouseEventArgs args)
        {
            base.GetInputHandler(args);

            if (args.Handled || !this.Enabled)
                return null;

            // A left double click enters text editing before any drag handling is considered.
            if (args.Button == System.Windows.Forms.MouseButtons.Left && args.Clicks == 2)
            {
                args.Handled = GoIntoEditMode();
                return null;
            }

            // Right drags always adjust the color; left drags do so only when the editor is not in
            // a patch.
            if (args.Button == System.Windows.Forms.MouseButtons.Right || (args.Button == System.Windows.Forms.MouseButtons.Left && !this.InPatch))
            {
                // The screen position at drag start is kept so that the cursor can be put back
                // there when the drag ends.
                var initialPosition = ToScreenSpace(args.Location);
                var position = initialPosition;

                return Handler.OnDragStart(dragStart =>
                {
                    FIsBusy = true;

                    System.Windows.Forms.Cursor.Hide();
                    // Clearing FHSVInitialized makes the first ApplyDelta of this drag start from
                    // the current color instead of from HSV values left over from an earlier drag.
                    FHSVInitialized = false;
                    return Handler.EndWith(Handler.Drag((drag, dragDelta) =>
                    {
                        var p = ToScreenSpace(drag.Location);

                        //wrap around
                        var r = System.Windows.Forms.Screen.FromPoint(p).Bounds;

                        bool jumpAroundChange = false;

                        // The cursor wraps to the opposite edge of the screen it is on, so a drag
                        // never stops at a border. The reference position moves with it so the
                        // jump is not read as a huge offset.
                        if (p.Y >= r.Top + r.Height - 1)
                        {
                            p = new System.Drawing.Point(p.X, r.Top + 1);
                            System.Windows.Forms.Cursor.Position = p;
                            jumpAroundChange = true;
                        }
                        else if (p.Y <= r.Top)
                        {
                            p = new System.Drawing.Point(p.X, r.Top + r.Height - 2);
                            System.Windows.Forms.Cursor.Position = p;
                            jumpAroundChange = true;
                        }

                        if (p.X >= r.Left + r.Width - 1)
                        {
                            p = new System.Drawing.Point(r.Left + 1, p.Y);
                            System.Windows.Forms.Cursor.Position = p;
                            jumpAroundChange = true;
                        }
                        else if (p.X <= r.Left)
                        {
                            p = new System.Drawing.Point(r.Left + r.Width - 2, p.Y);
                            System.Windows.Forms.Cursor.Position = p;
                            jumpAroundChange = true;
                        }

                        if (jumpAroundChange)
                        {
                            //update last position
                            position = p;
                        }

                        var hueDelta = 0;
                        var satDelta = 0;
                        var valDelta = 0;
                        var alphaDelta = 0;

                        bool updateRequired = false;

                        //BIG JUMP
                        var jump = position.X - p.X;
                        // An offset only counts once it exceeds CScrollStepSize pixels, and it is
                        // converted in units of CScrollStepSize + 1 by integer division. Moving
                        // right by 2 * (CScrollStepSize + 1) pixels gives a jump of -2 *
                        // (CScrollStepSize + 1) and a hueDelta of +2, which is +0.02 hue.
                        // Horizontal movement changes hue only while neither Ctrl nor Shift is
                        // held.
                        if (Math.Abs(jump) > CScrollStepSize
                            && !drag.CtrlKey && !drag.ShiftKey)
                        {
                            hueDelta = -jump / (CScrollStepSize + 1);

                            updateRequired = true;
                        }

                        //BIG JUMP
                        jump = position.Y - p.Y;
                        // Screen Y grows downward, so moving up gives a positive jump and raises
                        // the chosen component: saturation with Ctrl, alpha with Shift, value
                        // otherwise.
                        if (Math.Abs(jump) > CScrollStepSize)
                        {
                            int delta = jump / (CScrollStepSize + 1);
                            if (drag.CtrlKey)
                            {
                                satDelta = delta;
                            }
                            else if (drag.ShiftKey)
                            {
                                alphaDelta = delta;
                            }
                            else
                            {
                                valDelta = delta;
                            }

                            updateRequired = true;
                        }

                        if (updateRequired)
                        {
                            ApplyDelta(hueDelta, satDelta, valDelta, alphaDelta);
                            // The reference position advances only when a change was applied, so
                            // small movements accumulate until they pass the threshold; the
                            // remainder lost to integer division is dropped at that point.
                            position = p;
                        }
                    }), _ =>
                    {
                        // When the drag ends, the cursor is restored to where the drag began and
                        // shown again, and the accumulated change is reported once.
                        FIsBusy = false;
                        System.Windows.Forms.Cursor.Position = initialPosition;
                        System.Windows.Forms.Cursor.Show();

                        OnValueChanged(report: true);
                    });
                });
            }
            return null;
        }

        private bool FHSVInitialized = false;
        /// <summary>
        /// These fields carry HSV state between drag steps. Working from them instead of
        /// reconverting the RGB color keeps hue and saturation when value or saturation reaches
        /// zero and the RGB color no longer encodes them.
        /// </summary>
        private double FLastHue, FLastSat, FLastVal, FLastAlpha;
        private void ApplyDelta(float deltaHue, float deltaSat, float deltaValue, float deltaAlpha)
        {
            SharpDX.Color4 col = this.InternalValue;
            double hue, sat, val, alpha;
            if (!FHSVInitialized)
            {
                FENROLIO.Utils.VColor.VColor.RGBtoHSV(col.Red, col.Green, col.Blue, out hue, out sat, out val);
                alpha = col.Alpha;
                FHSVInitialized = true;
            }
            else
            {
                hue = FLastHue;
                sat = FLastSat;
                val = FLastVal;
                alpha = FLastAlpha;
            }

            // Each delta unit is 0.01. Hue wraps around the 0..1 range while saturation, value and
            // alpha are clamped, so hue 0.995 plus one unit becomes 0.005.
            hue = FENROLIO.Utils.VMath.VMath.Map(hue + deltaHue / 100.0f, 0, 1, 0, 1, FENROLIO.Utils.VMath.TMapMode.Wrap);
            sat = FENROLIO.Utils.VMath.VMath.Clamp(sat + deltaSat / 100.0f, 0, 1);
            val = FENROLIO.Utils.VMath.VMath.Clamp(val + deltaValue / 100.0f, 0, 1);
            alpha = FENROLIO.Utils.VMath.VMath.Clamp(alpha + deltaAlpha / 100.0f, 0, 1);

            var newCol = FENROLIO.Utils.VColor.VColor.FromHSVA(hue, sat, val, alpha);
            // Intermediate changes are signalled unreported; the drag end handler reports once.
            if (SetValue(new SharpDX.Color4((float)newCol.R, (float)newCol.G, (float)newCol.B, (float)newCol.A)))
                OnValueChanged(report: false);

            //remember
            FLastHue = hue;
            FLastSat = sat;
            FLastVal = val;
            FLastAlpha = alpha;
        }
        #endregion

        #region Own graphics
        /// <summary>
        /// You can set a style for the edit element.
        /// If the parent pad is not selected - the background will be filled with the current color value
        /// </summary>
        public override IStyle Style
        {
            get
            {
                return this.Body.Style;
            }
            set
            {
                if (this.Body.Style != value)
                {
                    base.Style = value;

                    var view = ParentView as PadView;
                    // The brush is replaced with the current color only when the parent is not a
                    // selected pad view; a parent that is not a PadView counts as not selected.
                    if (view?.Selected != true)
                    {
                        var col = this.InternalValue;
                        Body.Brush = new SolidBrush(Color.FromArgb((byte)(col.Alpha * 255), (byte)(col.Red * 255), (byte)(col.Green * 255), (byte)(col.Blue * 255)));
                    }
                }
            }
        }

        protected override void DoUpdateShapeAndStructure()
        {
            base.DoUpdateShapeAndStructure();

            var col = this.InternalValue;

            // Color4 channels in 0..1 are scaled to bytes for a GDI+ brush and truncated, so 0.5
            // becomes 127.
            Body.Brush = new SolidBrush(Color.FromArgb((byte)(col.Alpha * 255), (byte)(col.Red * 255), (byte)(col.Green * 255), (byte)(col.Blue * 255)));
        }
        #endregion
    }
}
