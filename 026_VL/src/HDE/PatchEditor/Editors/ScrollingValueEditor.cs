/*
 * Numeric-style value editor that changes its value by dragging the mouse, by typing text, or
 * through an optional slider bar. While a drag is active the cursor is hidden, and it jumps to the
 * opposite screen edge when it reaches a border, so dragging never runs out of room. Either the
 * slider maps the drag to a value, or every 4 pixels of movement count as one step for ApplyDelta.
 * Typed text is parsed first and then evaluated as an arithmetic expression. Subclasses supply
 * parsing, stepping and the slider mapping for the concrete value type.
 */
using System;
using System.Drawing;
using System.Reactive.Linq;
using System.Reactive.Threading.Tasks;
using System.Windows.Forms;

using VL.Lang;
using VL.Lang.View;
using VL.Core.Viewer;
using VL.Core.Viewer.GraphicalEditor;
using CoreHandler = VL.Core.Viewer.Handler;
using View = VL.Lang.View.View;
using Hef.Math;
using MouseButtons = VL.Lib.IO.MouseButtons;

namespace VL.HDE.PatchEditor.Editors
{
    using Rectangle = System.Drawing.Rectangle;
    /// <summary>
    /// Builds on SingleValueEditor's text display and adds drag and slider handling on top of it.
    /// </summary>
    abstract class ScrollingValueEditor<TValue> : SingleValueEditor<TValue>
    {
        /// <summary>
        /// Thin bar added to the body; DoUpdateShapeAndStructure sizes and places it, and it shows
        /// only while ShowSlider is set.
        /// </summary>
        protected IRectangle Slider;

        /// <summary>
        /// A flag indicating if the value of the editor is currently being changed using ref dragging.
        /// </summary>
        bool FIsBusy;

        /// <summary>
        /// Can be used to expose the slider.
        /// </summary>
        [Property(Default = false, Label = "Show Slider")]
        public bool ShowSlider { get; set; }

        [Property(Default = null, Label = "Slider Direction")]
        public SliderDirectionEnum SliderDirection { get; set; }

        /// <summary>
        /// Maps the drag position and pixel offset to a value while the slider is shown.
        /// </summary>
        protected abstract TValue GetValueForSlider(PointF cursorPos, int pixelsMoved);
        /// <summary>
        /// Returns the bar offset along the slider axis, for a track length of sliderMax.
        /// </summary>
        protected abstract float SliderPosition(float sliderMax);

        /// <summary>
        /// Applies a number of drag steps, scaled by the Shift/Ctrl modifier, to the current value.
        /// </summary>
        protected abstract TValue ApplyDelta(TValue value, int steps, float modifier);

        /// <summary>
        /// Parsing comes first when text is committed; FromDouble converts the result of the
        /// expression fallback in TryEvaluate.
        /// </summary>
        protected abstract bool TryParse(string x, out TValue value);
        protected abstract TValue FromDouble(double value);
        /// <summary>
        /// One shared interpreter serves every editor instance for evaluating typed expressions.
        /// </summary>
        static readonly Interpreter FInterpreter = new Interpreter();

        /// <summary>
        /// Passes allowEmpty = false and popupHasDynamicSize = false to the base. The slider is
        /// added to the body after the value text.
        /// </summary>
        public ScrollingValueEditor(CanvasView canvasView, View parentView, Type type, TValue value, UserInputPurpose purpose) : base(canvasView, parentView, type, value, purpose, false, false)
        {
            Slider = CanvasEditor.CreateRectangle();
            Slider.Style = Styles.Instance.Catalog(".iobox-on");

            Body.Add(Slider);
            FValueText.TextMode = TextMode.Exact;
        }

        /// <summary>
        /// Reports busy during text editing (base) and during a drag.
        /// </summary>
        public override bool IsBusy
        {
            get { return base.IsBusy || FIsBusy; }
        }

        public override IMouseEventHandler GetInputHandler(VMouseEventArgs args)
        {
            // The base handler runs first; if it marks the event handled, this editor does no
            // further work.
            base.GetInputHandler(args);
            if (args.Handled)
                return null;

            // A left double-click enters text editing, and the event counts as handled only if
            // edit mode actually started.
            if (args.Button == MouseButtons.Left && args.Clicks == 2)
            {
                args.Handled = GoIntoEditMode();
                return null;
            }

            if (!Enabled)
                return null;

            // Dragging only starts for buttons that InteractFor accepts. The initial screen
            // position is kept so the cursor can be put back when the drag ends.
            if (InteractFor(args))
            {
                var initialPosition = CanvasView.ToScreenSpace(args.Location);
                // Reference point for measuring drag distance; it moves forward after each
                // consumed step and after each edge wrap.
                var position = initialPosition;
                return CoreHandler.OnDragStart(
                    (dragStart, move, dx, dy) =>
                    {
                        System.Windows.Forms.Cursor.Hide();
                        return CoreHandler.EndWith(
                        CoreHandler.Drag(
                            (drag, dragDelta) =>
                        {
                            FIsBusy = true;
                            var cursorPos = CanvasView.ToScreenSpace(drag.Location);
                            // Edge wrapping uses the bounds of whichever screen the cursor is on.
                            // The cursor is warped to one pixel inside the opposite edge, so the
                            // next move does not immediately trigger another wrap.
                            Rectangle screen = Screen.FromPoint(cursorPos).Bounds;
                            bool moved = false;
                            if (cursorPos.Y >= screen.Top + screen.Height - 1)
                            {
                                cursorPos = new Point(cursorPos.X, screen.Top + 1);
                                System.Windows.Forms.Cursor.Position = cursorPos;
                                moved = true;
                            }
                            else if (cursorPos.Y <= screen.Top)
                            {
                                cursorPos = new Point(cursorPos.X, screen.Top + screen.Height - 2);
                                System.Windows.Forms.Cursor.Position = cursorPos;
                                moved = true;
                            }

                            if (cursorPos.X >= screen.Left + screen.Width - 1)
                            {
                                cursorPos = new Point(screen.Left + 1, cursorPos.Y);
                                System.Windows.Forms.Cursor.Position = cursorPos;
                                moved = true;
                            }
                            else if (cursorPos.X <= screen.Left)
                            {
                                cursorPos = new Point(screen.Left + screen.Width - 2, cursorPos.Y);
                                System.Windows.Forms.Cursor.Position = cursorPos;
                                moved = true;
                            }

                            // After a wrap the reference point is reset to the warped cursor, so
                            // the jump itself adds no movement. For example, on a screen 1080
                            // pixels high a cursor at y 1079 goes to y 1, and pixelsMoved becomes
                            // 0.
                            if (moved)
                            {
                                position = cursorPos;
                            }

                            // Upward movement counts as positive for vertical drags and rightward
                            // movement for horizontal drags. Any other direction value leaves
                            // pixelsMoved at 0.
                            int pixelsMoved = 0;
                            switch(SliderDirection)
                            {
                                case SliderDirectionEnum.Vertical: pixelsMoved = position.Y - cursorPos.Y; break;
                                case SliderDirectionEnum.Horizontal: pixelsMoved = cursorPos.X - position.X; break;
                            }

                            if (ShowSlider)
                            {
                                // Slider mode: the reference point only advances when SetValue
                                // accepts the value, so small movements keep adding up until they
                                // change it.
                                var value = GetValueForSlider(drag.Location, pixelsMoved);
                                if (SetValue(value))
                                {
                                    OnValueChanged();
                                    position = cursorPos;
                                }
                            }
                            else if (Math.Abs(pixelsMoved) >= CScrollStepSize)
                            {
                                pixelsMoved /= CScrollStepSize;

                                // Shift and Ctrl each scale the step by 0.1, or by 10 when Alt is
                                // held too, and the two multiply. Shift+Ctrl gives 0.01, and
                                // Shift+Ctrl+Alt gives 100.
                                float modifier = 1f;
                                if (drag.ShiftKey)
                                    modifier *= drag.AltKey ? 10f : .1f;
                                if (drag.CtrlKey)
                                    modifier *= drag.AltKey ? 10f : .1f;

                                var value = ApplyDelta(Value, pixelsMoved, modifier);
                                if (SetValue(value))
                                {
                                    OnValueChanged();
                                }
                                // Unlike slider mode, the reference point advances even if
                                // SetValue rejects the value.
                                position = cursorPos;
                            }
                        }
                    ),
                            _ =>
                        {
                            // When the drag ends, the busy flag is cleared, the cursor goes back
                            // to where the drag started and is shown again. OnValueChanged(true)
                            // is then raised once, whereas each drag step raises it without an
                            // argument.
                            FIsBusy = false;
                            System.Windows.Forms.Cursor.Position = initialPosition;
                            System.Windows.Forms.Cursor.Show();
                            
                            OnValueChanged(true);
                        }
                    )
                        ;

                    }
                );
            }

            return null;
        }

        public override bool Visible
        {
            set
            {
                base.Visible = value;
                // The slider and the clipping indicator follow the new visibility; the slider also
                // depends on ShowSlider.
                Slider.Visible = ShowSlider && Visible;
                FClippingIndicator.Visible = Visible && !OmitClippingIndicator && FValueText.IsClipped;
            }
        }

        protected override void DoUpdateShapeAndStructure()
        {
            base.DoUpdateShapeAndStructure();

            var bodySize = Body.Size;
            Slider.Visible = ShowSlider && Visible;
            if (ShowSlider)
            {
                float sliderX = 0f, sliderY = 0f, sliderMax = 0f;
                // Slider thickness in pixels. A vertical slider is a full-width bar 5 high, and a
                // horizontal one is 5 wide and full height.
                var th = 5;
                switch (SliderDirection)
                {
                    case SliderDirectionEnum.Vertical:
                        sliderY = th;
                        sliderX = bodySize.Width;
                        sliderMax = bodySize.Height - sliderY;
                        // The vertical offset is measured from the bottom. With a body 25 high,
                        // sliderMax is 20; SliderPosition returning 0 puts the bar at y 20
                        // (bottom), and returning 20 puts it at y 0 (top).
                        Slider.Position = new PointF(0, sliderMax - SliderPosition(sliderMax));
                        break;
                    case SliderDirectionEnum.Horizontal:
                        sliderX = th;
                        sliderY = bodySize.Height;
                        sliderMax = bodySize.Width - sliderX;
                        // The horizontal offset is measured from the left edge, across a track of
                        // body width minus thickness.
                        Slider.Position = new PointF(SliderPosition(sliderMax), 0);
                        break;
                }
                Slider.Size = new SizeF(sliderX, sliderY);
            }
        }

        protected override void TakeValue(string x)
        {
            try
            {
                // Text starting with an underscore discards the edit instead of setting a value.
                if (x != null && x.StartsWith("_"))
                {
                    OnValueDiscarded();
                }
                else
                {
                    TValue v;
                    // A direct parse is tried first; if it fails, the text is evaluated as an
                    // expression. If both fail, or anything throws, the edit is discarded.
                    if (TryParse(x, out v) || TryEvaluate(out v, x))
                    {
                        Value = v;
                        OnValueChanged(true);
                    }
                    else
                    {
                        OnValueDiscarded();
                    }
                }
            }
            catch (Exception)
            {
                OnValueDiscarded();
            }
            // The base TakeValue runs after every outcome, including discards.
            base.TakeValue(x);
        }

        bool TryEvaluate(out TValue value, string x)
        {
            try
            {
                // Any exception from the interpreter or from FromDouble yields default(TValue) and
                // false.
                value = FromDouble(FInterpreter.Calculate(x));
                return true;
            }
            catch
            {
                value = default(TValue);
                return false;
            }
        }
    }
}
