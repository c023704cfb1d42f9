/*
 * Base for single-value editors that the user changes by dragging the mouse. A double left click
 * opens the text popup. A right drag, or a left drag outside a patch, hides the cursor and turns
 * pointer travel into whole steps passed to ApplyDelta. The cursor wraps at the screen edges so a
 * drag can go on without limit. On release, the cursor is put back where the drag started and the
 * host is notified once. Subclasses supply ApplyDelta and SliderPosition. The optional slider bar,
 * 5 pixels thick, is laid out in DoUpdateShapeAndStructure from SliderPosition.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

using VL.Core;
using VL.Core.Viewer;
using VL.Core.Viewer.GraphicalEditor;
using VL.Core.UI;
using VL.Lang;
using VL.Lang.View;

namespace VL.HDE.PatchEditor.Editors
{
    /// <summary>
    /// Allows to scroll a value by moving up or down the mouse.
    /// The scrollbar is enabled by setting Min.
    /// </summary>
    public abstract class ScrollingValueEditor<TInternal> : SingleValueEditor<TInternal>
    {
        /// <summary>
        /// Added to Body in the constructor. It is shown only when ShowSlider is set.
        /// </summary>
        protected IRectangle Slider;
        /// <summary>
        /// True from the first drag move until release, and folded into IsBusy.
        /// </summary>
        bool FIsBusy;

        [Property(Default = false)]
        public bool ShowSlider { get; set; }
        [Property(Default = SliderDirectionEnum.Vertical)]
        public SliderDirectionEnum SliderDirection { get; set; }

        /// <summary>
        /// Receives the free travel length of the bar. The result is the offset from the bottom for
        /// vertical sliders and from the left for horizontal ones.
        /// </summary>
        protected abstract float SliderPosition(float sliderMax);

        /// <summary>
        /// delta is a signed whole number of steps, and stepFactor is the modifier-key multiplier
        /// worked out during the drag.
        /// </summary>
        protected abstract void ApplyDelta(float delta, float stepFactor);

        public ScrollingValueEditor(CanvasView canvasView, View parentView, Type type, object value, UserInputPurpose purpose)
            : base(canvasView, parentView, type, value, purpose, popoupHasDynamicSize : true)
        {
            Slider = CanvasEditor.CreateRectangle();
            Body.Add(Slider);
        }

        public override bool IsBusy
        {
            get
            {
                return base.IsBusy || FIsBusy;
            }
        }

        public override IMouseEventHandler GetInputHandler(VMouseEventArgs args)
        {
            // The base runs first so it can mark the event handled, in which case this editor
            // ignores it.
            base.GetInputHandler(args);
            if (args.Handled || !Enabled)
                return null;

            if (args.Button == MouseButtons.Left && args.Clicks == 2)
            {
                args.Handled = GoIntoEditMode();
                return null;
            }

            // A right drag works anywhere, but a left drag only scrubs when the editor is not
            // inside a patch.
            if (args.Button == MouseButtons.Right || (args.Button == MouseButtons.Left && !InPatch))
            {
                // initialPosition is where the cursor is put back on release. position is the
                // reference point, moved after every applied step or wrap.
                Point initialPosition = ToScreenSpace(args.Location);
                Point position = initialPosition;
                return Handler.OnDragStart((dragStart) =>
                {
                    Cursor.Hide();

                    return Handler.EndWith(Handler.Drag(
                        (drag, dragDelta) =>
                        {
                            FIsBusy = true;

                            var newPos = ToScreenSpace(drag.Location);

                            bool setPos = false;

                            // The bounds of the screen under the pointer are used, so wrapping
                            // works on whichever monitor the drag is on.
                            var screenBounds = Screen.FromPoint(newPos).Bounds;
                            // Wrap around
                            if (newPos.Y >= screenBounds.Top + screenBounds.Height - 1)
                            {
                                // Hitting the bottom edge moves the cursor to one pixel below the
                                // top. Hitting the top moves it to two pixels above the bottom, so
                                // the new point is not itself an edge.
                                newPos = new Point(newPos.X, screenBounds.Top + 1);
                                Cursor.Position = newPos;
                                setPos = true;
                            }
                            else if (newPos.Y <= screenBounds.Top)
                            {
                                newPos = new Point(newPos.X, screenBounds.Top + screenBounds.Height - 2);
                                Cursor.Position = newPos;
                                setPos = true;
                            }
                            if (newPos.X >= screenBounds.Left + screenBounds.Width - 1)
                            {
                                newPos = new Point(screenBounds.Left + 1, newPos.Y);
                                Cursor.Position = newPos;
                                setPos = true;
                            }
                            else if (newPos.X <= screenBounds.Left)
                            {
                                newPos = new Point(screenBounds.Left + screenBounds.Width - 2, newPos.Y);
                                Cursor.Position = newPos;
                                setPos = true;
                            }

                            // After a wrap the reference point jumps with the cursor, so the jump
                            // gives no difference and applies no step.
                            if (setPos)
                                position = newPos;

                            float difference = 0;
                            switch (SliderDirection)
                            {
                                case SliderDirectionEnum.Vertical:
                                    // Screen Y grows downward, so moving up gives a positive
                                    // difference. Horizontally, moving right is positive.
                                    difference = position.Y - newPos.Y;
                                    break;
                                case SliderDirectionEnum.Horizontal:
                                    difference = newPos.X - position.X;
                                    break;
                            }

                            // Moves of up to 4 pixels (CScrollStepSize) accumulate, because
                            // position is left unchanged until the threshold is passed.
                            if (Math.Abs(difference) > CScrollStepSize)
                            {
                                // The difference is divided by 5 and truncated toward zero. For
                                // example, 12 pixels gives 2 steps and -7 gives -1. Since position
                                // then jumps to newPos, the leftover pixels are dropped.
                                difference = (int)(difference / (CScrollStepSize + 1));
                                // Shift or Ctrl alone scale the steps by 0.1, or by 10 with Alt
                                // held. Both together give 0.01, or 100 with Alt.
                                float stepFactor = 1;
                                if (drag.ShiftKey)
                                    stepFactor *= drag.AltKey ? 10f : 0.1f;
                                if (drag.CtrlKey)
                                    stepFactor *= drag.AltKey ? 10f : 0.1f;
                                ApplyDelta(difference, stepFactor);
                                position = newPos;
                            }
                        }),
                        (_) =>
                        {
                            // On release the busy flag is cleared and the cursor is put back and
                            // shown. The host is notified once, because ApplyDelta during the drag
                            // does not report its changes.
                            FIsBusy = false;
                            Cursor.Position = initialPosition;
                            Cursor.Show();
                            OnValueChanged(notifyHost: true, userInput: false);
                        });
                });
            }

            return null;
        }

        protected override void DoUpdateShapeAndStructure()
        {
            base.DoUpdateShapeAndStructure();

            SizeF s = Body.Size;
            Slider.Visible = ShowSlider;
            if (ShowSlider)
            {
                float width = 0, height = 0;
                float sliderMax = 0;
                float tick = 5;//fixed!
                switch (SliderDirection)
                {
                    case SliderDirectionEnum.Vertical:
                        height = tick;
                        width = s.Width;
                        sliderMax = s.Height - height;
                        // The vertical bar is measured from the bottom. With a body height of 25,
                        // sliderMax is 20, and a SliderPosition of 20 puts the bar at y 0, the
                        // top.
                        Slider.Position = new PointF(0, sliderMax - SliderPosition(sliderMax));
                        break;
                    case SliderDirectionEnum.Horizontal:
                        width = tick;
                        height = s.Height;
                        sliderMax = s.Width - width;
                        // The horizontal bar is measured from the left edge.
                        Slider.Position = new PointF(SliderPosition(sliderMax), 0);
                        break;
                }
                Slider.Size = new SizeF(width, height);
            }
        }
    }

    /// <summary>
    /// Marks editor members as properties with an optional Default. In C# an attribute is metadata
    /// only, so it does not assign that value to the member.
    /// </summary>
    public class PropertyAttribute : Attribute
    {
        public object Default { get; set; }
    }
}
