/*
 * A boolean editor drawn on the canvas as a rectangle, circle or triangle, chosen by ButtonMode,
 * with an optional value caption on top. DoUpdateShapeAndStructure shows and lays out the shape
 * for the current mode, and DoUpdateStyle fills or outlines it from the current value.
 * GetInputHandler gives each mode its own mouse behaviour. Toggle flips on click or sets the value
 * by vertical drag. Bang sets true and lets FBangTimer clear it, and Press holds true only while
 * the button is down. SetValue hops onto the form's UI thread when needed before it stores the
 * value and requests a redraw.
 */
using System;
using System.Drawing;
using VL.Lang.View;
using System.Windows.Forms;
using VL.Lang;
using VL.Core.Viewer;
using VL.Core.Viewer.GraphicalEditor;
using System.Reactive.Threading.Tasks;
using VL.Skia;
using Timer = System.Windows.Forms.Timer;
using View = VL.Lang.View.View;

namespace VL.HDE.PatchEditor.Editors
{
    class BoolEditor : SingleValueEditor<bool>
    {
        public BoolEditor(CanvasView canvasView, View parentView, bool value)
            : base(canvasView, parentView, typeof(bool), value, UserInputPurpose.Parameterization, allowEmpty: false)
        {
            // All three shapes are created and added to Body here, and only the one matching
            // ButtonMode is made visible later, so changing the mode needs no new shapes.
            ToggleButton = CanvasEditor.CreateRectangle();
            ToggleButton.Anchor = Anchor.Center;
            ToggleButton.StrokePosition = StrokePosition.Centered;

            BangButton = CanvasEditor.CreateCircle();
            BangButton.Anchor = Anchor.Center;
            BangButton.StrokePosition = StrokePosition.Centered;

            PressButton = CanvasEditor.CreatePolygon();
            PressButton.Anchor = Anchor.Center;
            PressButton.StrokePosition = StrokePosition.Centered;
            PressButton.IsClosed = true;

            Body.Add(ToggleButton);
            Body.Add(BangButton);
            Body.Add(PressButton);

            // Brought to front after the shapes were added, so the value caption draws over the
            // button instead of under it.
            FValueText.MoveToFront();

            // A bang stays true for 75 ms before FBangTimer_Tick clears it.
            FBangTimer = new Timer { Interval = 75 };
            FBangTimer.Tick += FBangTimer_Tick;
        }



        IRectangle ToggleButton;
        ICircle BangButton;

        IPolygon PressButton;

        Timer FBangTimer;
        /// <summary>
        /// Holds FValue as it was just before the latest bang, and is handed to OnValueChanged when
        /// the timer ends that bang.
        /// </summary>
        bool FNeedsReset;
        /// <summary>
        /// Set by a vertical drag in Toggle mode, so that the mouse-up ending the drag does not
        /// also flip the value.
        /// </summary>
        bool FWasDraging;

        /// <summary>
        /// Defines the visual representation and interactions of this BoolEditor.
        /// </summary>
        [Property(Default = ButtonModeEnum.Toggle, Label = "Button Mode")]
        public ButtonModeEnum ButtonMode { get; set; }

        [Property(Default = false, Label = "Show Value")]
        public bool ShowValue { get; set; } = false;
        
        [Property(Default = true, Label = "Show Button")]
        public bool ShowButton { get; set; } = true;

        public override void Dispose()
        {

            // The tick handler is detached before the timer is disposed, so no tick can reach this
            // editor once it is torn down.
            FBangTimer.Tick -= FBangTimer_Tick;
            FBangTimer.Dispose();

            base.Dispose();
        }
        public override bool SetValue(bool value)
        {
            // Returns false and changes nothing when the value is unchanged, and returns true
            // after an update.
            if (value != Value)
            {
                // Invoke runs the same four steps synchronously on the form's thread when the
                // caller is on another thread, so FValue and the scene only change on the UI
                // thread.
                if (CanvasView.ParentForm.InvokeRequired)
                {
                    CanvasView.ParentForm.Invoke(new Action(() =>
                    {
                        FValue = value;
                        ValueUpdated();
                        Invalidate(false);

                        CanvasView.RequestUpdateSceneAndDraw();
                    }));
                }
                else
                {
                    FValue = value;
                    ValueUpdated();
                    Invalidate(false);

                    CanvasView.RequestUpdateSceneAndDraw();
                }

                return true;
            }
            return false;
        }

        private void FBangTimer_Tick(object sender, EventArgs e)
        {
            // Stopping first makes each bang produce exactly one reset tick.
            FBangTimer.Stop();
            Value = false;
            OnValueChanged(FNeedsReset);
        }

        protected override void DoUpdateStyle()
        {
            base.DoUpdateStyle();
            bool tmp = this.Value;
            var fill = Styles.Instance.Catalog(".iobox-on");
            var outline = Styles.Instance.Catalog(".iobox-off");

            // Only the shape of the current mode gets a style, and it uses the on style when Value
            // is true and the off style otherwise.
            switch (ButtonMode)
            {
                case ButtonModeEnum.Toggle:
                    ToggleButton.Style = tmp ? fill : outline;
                    break;
                case ButtonModeEnum.Bang:
                    BangButton.Style = tmp ? fill : outline;
                    break;
                case ButtonModeEnum.Press:
                    PressButton.Style = tmp ? fill : outline;
                    break;
                default:
                    break;
            }
        }

        protected override void DoUpdateShapeAndStructure()
        {
            base.DoUpdateShapeAndStructure();

            ToggleButton.Visible = ShowButton && ButtonMode == ButtonModeEnum.Toggle;
            BangButton.Visible = ShowButton && ButtonMode == ButtonModeEnum.Bang;
            PressButton.Visible = ShowButton && ButtonMode == ButtonModeEnum.Press;

            // xHalf and yHalf are quarters of the size, and doubling them gives both the centre
            // and half the size. For a 40 by 20 editor: xHalf 10, yHalf 5, toggle at (20, 10)
            // sized 20 by 10, bang radius min(10, 5) = 5.
            var xHalf = Size.Width / 4;
            var yHalf = Size.Height / 4;

            switch (ButtonMode)
            {
                case ButtonModeEnum.Toggle:
                    ToggleButton.Position = new PointF(xHalf * 2, yHalf * 2);
                    ToggleButton.Size = new SizeF(xHalf * 2, yHalf * 2);
                    break;
                case ButtonModeEnum.Bang:
                    BangButton.Position = new PointF(xHalf * 2, yHalf * 2);
                    BangButton.Radius = Math.Min(xHalf, yHalf);
                    break;
                case ButtonModeEnum.Press:
                    // The right-pointing triangle is fitted into a half-size box and then centred
                    // like the other shapes, since all of them use a centre anchor.
                    PressButton.AssignTriangle(new RectangleF(0, 0, xHalf * 2, yHalf * 2), TriangleDirection.Right);
                    PressButton.Position = new PointF(xHalf * 2, yHalf * 2);
                    break;
                default:
                    break;
            }

            // The caption shows only when the editor itself is visible and ShowValue is set, and
            // it sits at the centre of Body.
            FValueText.Visible = Visible && ShowValue;
            FValueText.Position = new PointF(Body.Size.Width / 2, Body.Size.Height / 2);

        }

        public override IMouseEventHandler GetInputHandler(VMouseEventArgs args)
        {
            base.GetInputHandler(args);
            // The base handler runs first, and nothing more happens when it already consumed the
            // event or the editor is disabled.
            if (args.Handled || !Enabled) return null;

            if (InteractFor(args))
            {
                // Stored in screen space so the hidden cursor can be put back where the drag
                // began.
                Point initialPosition = CanvasView.ToScreenSpace(args.Location);
                switch (ButtonMode)
                {
                    case ButtonModeEnum.Toggle:
                        FWasDraging = false;
                        // Click and drag handlers run side by side, and FWasDraging tells the up
                        // handler whether a drag already set the value.
                        return Handler.InParallelWith
                            (Handler.OnUp(click =>
                            {
                                if (!FWasDraging)
                                {
                                    Value = !Value;
                                }

                                OnValueChanged(true);
                                return null;
                            }),
                            Handler.OnDragStart((dragStart, move, dx, dy) =>
                            {
                                Cursor.Hide();
                                return Handler.EndWith(Handler.Drag((drag, dragDelta) =>
                                {
                                    // A drag changes the value only once the vertical delta
                                    // reaches CScrollStepSize. Moving up (negative Y) gives true
                                    // and moving down gives false. For example a delta of
                                    // -CScrollStepSize sets true.
                                    if (Math.Abs(dragDelta.Y) >= CScrollStepSize)
                                    {
                                        Value = dragDelta.Y < 0;
                                        FWasDraging = true;
                                        OnValueChanged();
                                    }
                                }), _ =>
                                {
                                    // When the drag ends, the cursor is restored and shown, and
                                    // the change is reported with true.
                                    Cursor.Position = initialPosition;
                                    Cursor.Show();
                                    OnValueChanged(true);
                                });
                            }));


                    case ButtonModeEnum.Bang:
                        // Restarting the timer on every press makes rapid clicks stretch one
                        // pulse. FNeedsReset keeps the value from before the pulse.
                        FBangTimer.Stop();
                        FNeedsReset = FValue;
                        Value = true;
                        OnValueChanged();
                        FBangTimer.Start();

                        // The up handler does nothing itself; the timer, not the mouse-up, ends
                        // the bang.
                        return Handler.OnUp(up =>
                        {
                            return null;
                        });

                    // Press sets true on mouse-down and false on mouse-up, so the value follows
                    // the held button.
                    case ButtonModeEnum.Press:
                        Value = true;
                        OnValueChanged();
                        return Handler.OnUp(up =>
                        {
                            Value = false;
                            OnValueChanged();
                            return null;
                        });

                    default:
                        break;
                }
            }

            return null;
        }
        /// <summary>
        /// The minimum width is always VC.DefaultEditorWidth, and only the height comes from the
        /// base editor.
        /// </summary>
        public override SizeF MinimumSize => new SizeF(VC.DefaultEditorWidth, base.MinimumSize.Height);
    }
}
