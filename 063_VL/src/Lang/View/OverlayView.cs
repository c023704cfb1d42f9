/*
 * Draws an Overlay model as a framed rectangle on the patch canvas, with a caption, a toolbar
 * under the frame and a color strip along the inner bottom edge. The toolbar holds snapshot,
 * record and use-cursor buttons and cursor x/y editors, and the color strip doubles as a drag
 * handle. Each edit builds a new solution from one of the Overlay's With... methods, passes it
 * through CanvasView.SyncViewAndModel, usually makes it current, and then requests a redraw.
 * DoUpdateShapeAndStructure lays everything out from Overlay.Bounds and the FBorderWidth last set
 * by DoUpdateStyle. Recording starts after a three-tick countdown whose timer ticks are posted
 * back to the UI synchronization context, and hit testing also drives a delayed hover outline on
 * the grab handle.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using VL.Core.Viewer;
using VL.Core.Viewer.GraphicalEditor;
using VL.HDE.PatchEditor.Editors;
using VL.Model;
using SharpDX;
using System.Drawing.Imaging;
using VL.Core;
using RectangleF = System.Drawing.RectangleF;
using Point = System.Drawing.Point;

namespace VL.Lang.View
{
    public class OverlayView : ModelView, IPatchCastView
    {
        StringEditor FCaptionLabel;
        StringEditor FSizeLabel;
        IPolygon FCursorPointer;
        IRectangle FGrabRect;
        IRectangle FMoveRect;
        StringButton FSnapButton;
        StringButton FUseCursor;
        IntEditor FCursorPosX;
        IntEditor FCursorPosY;
        Color4HSVEditor FColorEditor;
        StringButton FRecordButton;
        StringEditor FRecordDelayIndicator;
        /// <summary>
        /// Bounds copied from the model in SetModel and handed back by StoreSettings; no other
        /// member of this class writes it.
        /// </summary>
        Rectangle2 FNewBounds;
        /// <summary>
        /// Path returned by the last snapshot; a right click on the snap button selects it in
        /// Explorer instead of taking a new one.
        /// </summary>
        string FLastSnapPath;
        string FLastGIFPath;
        /// <summary>
        /// Stroke width of the frame style, rounded up; used to push the body outside the overlay
        /// bounds and to inset the sub-views.
        /// </summary>
        int FBorderWidth;
        /// <summary>
        /// Non-null only while the pre-record countdown runs; the record click and the pointer
        /// visibility test its presence to detect a countdown in progress.
        /// </summary>
        private System.Timers.Timer FTimer;
        /// <summary>
        /// Captured in StartRecording so that countdown ticks can be re-posted to the thread that
        /// started the recording.
        /// </summary>
        private System.Threading.SynchronizationContext FUIContext;
        private int FCountdown;
        private bool FRecording;
        /// <summary>
        /// Delayed hover state that shows the grab outline, as opposed to FIsOverGrabHandle, which
        /// is the raw result of the last pointer test.
        /// </summary>
        private bool FGrabHovered;
        private bool FIsOverGrabHandle;
        /// <summary>
        /// Pending hover delay; while it exists, HoverGrabHandle only records the raw state and the
        /// tick applies it.
        /// </summary>
        private System.Windows.Forms.Timer FGrabHoverTimer;

        public IRectangle RectBody => this.Body as IRectangle;

        /// <summary>
        /// Appends the caption, toolbar buttons, color editor and cursor editors to the base views.
        /// </summary>
        public override IEnumerable<View> Views
        {
            get
            {
                return base.Views
                    .Concat(FCaptionLabel.YieldReturn())
                    .Concat(FSnapButton.YieldReturn())
                    .Concat(FRecordButton.YieldReturn())
                    .Concat(FUseCursor.YieldReturn())
                    .Concat(FColorEditor.YieldReturn())
                    .Concat(FCursorPosX.YieldReturn())
                    .Concat(FCursorPosY.YieldReturn()
                    );
            }
        }

        public Overlay Overlay => this.Model as Overlay;
        public bool IsRecording => FRecording;

        /// <summary>
        /// Chooses ".frame" or ".frame-selected" from the catalog; its fill is the default color
        /// when the overlay has none, and its stroke width sets FBorderWidth.
        /// </summary>
        IStyle BodyStyle
        {
            get
            {
                var style = ".frame";
                if (Selected) style += "-selected";
                return Styles.Catalog(style);
            }
        }

        public override bool Visible
        {
            // Acts only on a real change; the sub-views are recomputed because each combines
            // Visible with selection, recording and view-space state, and a redraw is requested
            // only when becoming visible.
            set
            {
                if (value != Visible)
                {
                    Body.Visible = value;

                    SetSubViewsVisibility();

                    if (Visible)
                        Invalidate(skipOtherViews: false);
                }
            }
        }

        /// <summary>
        /// The caption and color strip are children of the body, the buttons are children of
        /// FMoveRect, and the size label and grab outline are children of the color editor, so
        /// layout positions are relative to those parents. Model is assigned last so that SetModel
        /// finds every editor already built.
        /// </summary>
        public OverlayView(CanvasView canvasView, View parentView, Overlay overlay)
            : base(canvasView, parentView)
        {
            Body = CanvasEditor.CreateRectangle();
            FCaptionLabel = new StringEditor(canvasView, this, "", UserInputPurpose.Default, true, true)
            {
                HorizontalValuePadding = 2,
                HorizontalValueAlignment = HorizontalAlignment.Left,
                VerticalValuePadding = 2,
                VerticalValueAlignment = VerticalAlignment.Top,
                ManualSize = new SizeF(30, 30)
            };
            FCaptionLabel.ValueChanged += FCaptionLabel_ValueChanged;
            Body.Add(FCaptionLabel.Body);

            // The overlay's InViewSpace flag picks the root the frame is drawn under; view-space
            // overlays also have their bounds converted with ToWorldSpace before capture.
            if (overlay.InViewSpace)
            {
                CanvasEditor.FrameViewsRoot.Add(Body);
            }
            else
            {
                CanvasEditor.FrameRoot.Add(Body);
            }
            
            // A 20x20 square placed under the frame's lower left corner in layout; the buttons are
            // lined up to its right, starting at its width.
            FMoveRect = CanvasEditor.CreateRectangle();
            FMoveRect.Size = new SizeF(20, 20);
            Body.Add(FMoveRect);

            FSnapButton = new StringButton(canvasView, this, Icons.Snapshot)
            {
                HorizontalValuePadding = 2,
                HorizontalValueAlignment = HorizontalAlignment.Center,
                VerticalValuePadding = 2,
                VerticalValueAlignment = VerticalAlignment.Middle,
                ManualSize = new SizeF(20, 20),
                Tooltip = () => Tooltips.SnapShot
            };
            FSnapButton.Clicked += FSnapButton_Clicked;
            FMoveRect.Add(FSnapButton.Body);

            FRecordButton = new StringButton(canvasView, this, Icons.Record)
            {
                HorizontalValuePadding = 2,
                HorizontalValueAlignment = HorizontalAlignment.Center,
                VerticalValuePadding = 2,
                VerticalValueAlignment = VerticalAlignment.Middle,
                ManualSize = new SizeF(20, 20),
                Tooltip = () => FRecordButton.State ? Tooltips.StopRecording : Tooltips.StartRecording,
            };
            FRecordButton.Clicked += FRecordButton_Clicked;
            // The button's State decides both its icon in layout and its tooltip, so it starts
            // off.
            FRecordButton.State = false;
            FMoveRect.Add(FRecordButton.Body);

            // Shows the countdown digits below the record button; hidden until StartRecording.
            FRecordDelayIndicator = new StringEditor(canvasView, this, "")
            {
                HorizontalValuePadding = 2,
                HorizontalValueAlignment = HorizontalAlignment.Right,
                VerticalValuePadding = 2,
                VerticalValueAlignment = VerticalAlignment.Middle,
                Visible = false
            };
            FRecordButton.Body.Add(FRecordDelayIndicator.Body);

            FUseCursor = new StringButton(canvasView, parentView, Icons.CheckBoxUnchecked)
            {
                HorizontalValuePadding = 2,
                HorizontalValueAlignment = HorizontalAlignment.Center,
                VerticalValuePadding = 2,
                VerticalValueAlignment = VerticalAlignment.Middle,
                ManualSize = new SizeF(20, 20),
                Tooltip = () => FUseCursor.State ? Tooltips.UseCursorOn : Tooltips.UseCursorOff
            };
            FUseCursor.Clicked += FUseCursor_Clicked;
            FMoveRect.Add(FUseCursor.Body);

            // Both cursor editors start at 0 with Minimum 0; SetModel sets each Maximum from the
            // overlay size.
            FCursorPosX = new IntEditor(canvasView, this, typeof(int), 0)
            {
                VerticalValueAlignment = VerticalAlignment.Middle,
                Unit = "x",
                Minimum = 0,
                ManualSize = new SizeF(20, 20)
            };
            FCursorPosX.ValueChanged += FCursorPos_ValueChanged;
            FCursorPosX.Tooltip = () => Tooltips.CursorPos;
            FMoveRect.Add(FCursorPosX.Body);

            FCursorPosY = new IntEditor(canvasView, this, typeof(int), 0)
            {
                VerticalValueAlignment = VerticalAlignment.Middle,
                Unit = "y",
                Minimum = 0,
                ManualSize = new SizeF(20, 20)
            };
            FCursorPosY.ValueChanged += FCursorPos_ValueChanged;
            FCursorPosY.Tooltip = () => Tooltips.CursorPos;
            FMoveRect.Add(FCursorPosY.Body);

            // Starts as all-zero color until SetModel loads the model's fill color.
            FColorEditor = new Color4HSVEditor(CanvasView, this, new Color4(0))
            {
                HorizontalValuePadding = 2,
                HorizontalValueAlignment = HorizontalAlignment.Left,
                VerticalValueAlignment = VerticalAlignment.Bottom,
                VerticalValuePadding = 2
            };
            FColorEditor.ValueChanged += FColorEditor_ValueChanged;

            Body.Add(FColorEditor.Body);

            FSizeLabel = new StringEditor(canvasView, this, "")
            {
                HorizontalValuePadding = 2,
                HorizontalValueAlignment = HorizontalAlignment.Center,
                VerticalValuePadding = 2,
                VerticalValueAlignment = VerticalAlignment.Middle
            };
            FColorEditor.Body.Add(FSizeLabel.Body);

            // Stays hidden until the hover delay passes; layout sizes it to the color strip.
            FGrabRect = CanvasEditor.CreateRectangle();
            FGrabRect.Visible = false;
            FColorEditor.Body.Add(FGrabRect);

            // Cursor pointer indicator
            FCursorPointer = CanvasEditor.CreatePolygon();
            FCursorPointer.AddPoint(new PointF(0, 0));
            FCursorPointer.AddPoint(new PointF(0, 15));
            FCursorPointer.AddPoint(new PointF(10, 10));
            CanvasEditor.SolidRoot.Add(FCursorPointer);

            Model = overlay;
        }

        /// <summary>
        /// Each handler is unhooked before its editor is disposed, and the pointer is removed from
        /// SolidRoot explicitly because it is not a child of the body.
        /// </summary>
        public override void Dispose()
        {
            FCaptionLabel.Dispose();

            FSnapButton.Clicked -= FSnapButton_Clicked;
            FSnapButton.Dispose();

            FRecordButton.Clicked -= FRecordButton_Clicked;
            FRecordButton.Dispose();

            FUseCursor.Clicked -= FUseCursor_Clicked;
            FUseCursor.Dispose();

            CanvasEditor.SolidRoot.Remove(FCursorPointer);
            FCursorPointer = null;

            FCursorPosX.ValueChanged -= FCursorPos_ValueChanged;
            FCursorPosX.Dispose();

            FCursorPosY.ValueChanged -= FCursorPos_ValueChanged;
            FCursorPosY.Dispose();

            FColorEditor.ValueChanged -= FColorEditor_ValueChanged;
            FColorEditor.Dispose();

            FSizeLabel.Dispose();

            base.Dispose();
        }

        /// <summary>
        /// Loads the editors from the model. A fill of R 255, G 128, B 0, A 255 becomes Color4(1.0,
        /// about 0.502, 0, 1.0); a null fill falls back to the frame style's fill color.
        /// </summary>
        protected override void SetModel(Element oldValue, Element value)
        {
            base.SetModel(oldValue, value);

            FNewBounds = Overlay.Bounds;

            FCaptionLabel.Value = Overlay.Name;

            // Bounding the editors by the overlay size keeps the cursor position within 0..width
            // and 0..height.
            FCursorPosX.Maximum = Overlay.Bounds.Size.Width;
            FCursorPosY.Maximum = Overlay.Bounds.Size.Height;

            FUseCursor.State = Overlay.CursorStyle == CursorStyle.ShowAndUseCursor;
            FCursorPosX.Value = Overlay.CursorPosition.X;
            FCursorPosY.Value = Overlay.CursorPosition.Y;

            System.Drawing.Color color = (Overlay.FillColor == null) ? BodyStyle.Fill.Color : (System.Drawing.Color)Overlay.FillColor;
            FColorEditor.Value = new Color4((float)color.R / byte.MaxValue, (float)color.G / byte.MaxValue, (float)color.B / byte.MaxValue, (float)color.A / byte.MaxValue);
        }

        public void EditLabel()
        {
            FCaptionLabel.GoIntoEditMode();
        }

        /// <summary>
        /// Renames the overlay; the synced solution is made current only when the edit asks for
        /// history, but the scene is redrawn either way.
        /// </summary>
        void FCaptionLabel_ValueChanged(object sender, ValueChangedEventArgs e)
        {
            var name = (string)e.Value;
            var solution = Overlay.WithName(name).Solution;
            solution = CanvasView.SyncViewAndModel(solution, sync: true);
            if (e.AddToHistory)
                solution.MakeCurrent(VLSession.SolutionUpdateKind.Default, null);
            CanvasView.RequestUpdateSceneAndDraw();
        }

        /// <summary>
        /// Hides the caption, color strip, size label and pointer, which are drawn inside the
        /// captured bounds, before a snapshot or recording.
        /// </summary>
        private void BeforeRecording()
        {
            FCaptionLabel.Visible = false;
            FColorEditor.Visible = false;
            FSizeLabel.Visible = false;
            FCursorPointer.Visible = false;
            CanvasView.RequestUpdateSceneAndDraw();
        }

        /// <summary>
        /// Restores visibility from the current state rather than turning everything on: the color
        /// strip only outside view space, the size label only when selected, and the pointer only
        /// when the use-cursor toggle is on. The record button is also reset to off.
        /// </summary>
        private void AfterRecording()
        {
            FCaptionLabel.Visible = true;
            FColorEditor.Visible = !IsInViewSpace;
            FSizeLabel.Visible = Selected;
            FCursorPointer.Visible = FUseCursor.State;
            FRecordButton.State = false;
            Invalidate(skipOtherViews: false);
            CanvasView.RequestUpdateSceneAndDraw();
        }

        /// <summary>
        /// Scales by the DIP factor before the canvas conversion; with a factor of 1.5, the rect
        /// (10, 20, 100, 50) becomes (15, 30, 150, 75) first.
        /// </summary>
        RectangleF ToWorldSpace(RectangleF rect)
        {
            var dipFactor = VL.Core.Properties.Settings.DIPFactor();
            rect = new RectangleF(rect.Location.Multiply(dipFactor), new SizeF(rect.Width * dipFactor, rect.Height * dipFactor));
            rect = CanvasView.ToWorldSpace(rect);
            return rect;
        }

        /// <summary>
        /// Takes one snapshot of the overlay bounds, passing the cursor position only when the
        /// toggle is on; it returns true in every case.
        /// </summary>
        public bool Snap()
        {
            BeforeRecording();

            var rect = (RectangleF)Overlay.Bounds;
            var worldspace = IsInViewSpace ? ToWorldSpace(rect) : rect;

            if (FUseCursor.State)
                FLastSnapPath = CanvasView.Snapshot((Rectangle2)worldspace, Overlay.Name, cursorpos: (Point2)new Point((int)FCursorPosX.Value, (int)FCursorPosY.Value));
            else
                FLastSnapPath = CanvasView.Snapshot((Rectangle2)worldspace, Overlay.Name);

            AfterRecording();
            return true;
        }

        void FSnapButton_Clicked(object sender, VMouseEventArgs e)
        {
            // A right click with a stored path only opens Explorer on the last snapshot; every
            // other click takes a new one.
            if (e.Button == System.Windows.Forms.MouseButtons.Right && !string.IsNullOrWhiteSpace(FLastSnapPath))
            {
                System.Diagnostics.Process.Start("explorer.exe", "/select, \"" + FLastSnapPath + "\"");
                return;
            }
            Snap();
        }

        /// <summary>
        /// Branch order matters. A right click only opens the last GIF and sets the button State
        /// back to FRecording. Otherwise a running countdown is cancelled before FRecording is
        /// consulted, so clicking during the countdown never starts a second timer.
        /// </summary>
        async void FRecordButton_Clicked(object sender, VMouseEventArgs e)
        {
            if (e.Button == System.Windows.Forms.MouseButtons.Right)
            {
                if (!string.IsNullOrWhiteSpace(FLastGIFPath))
                    System.Diagnostics.Process.Start("explorer.exe", "/select, \"" + FLastGIFPath + "\"");
                FRecordButton.State = FRecording;
            }
            else if (FTimer != null)
            {
                StopCountdown();
                AfterRecording();
            }
            else if (!FRecording)
            {
                StartRecording();
            }
            else if (FRecording)
            {
                StopRecording();
            }
            Invalidate(skipOtherViews: false);
            CanvasView.RequestUpdateSceneAndDraw();
        }

        /// <summary>
        /// Does not capture yet: a 1000 ms timer counts 3, 2, 1, and capture begins on the tick
        /// that reaches zero, about three seconds later.
        /// </summary>
        public void StartRecording()
        {
            BeforeRecording();

            // If the calling thread has no synchronization context, FUIContext is null and ticks
            // are handled directly on the timer thread.
            FUIContext = System.Threading.SynchronizationContext.Current;
            FTimer = new System.Timers.Timer()
            {
                Interval = 1000
            };
            FTimer.Elapsed += FTimer_Elapsed;
            FRecordDelayIndicator.Visible = true;
            FCountdown = 3;
            FRecordDelayIndicator.Value = FCountdown.ToString();
            FTimer.Enabled = true;
        }

        /// <summary>
        /// Does nothing unless a recording is running; the flag is cleared before the await, so a
        /// repeated call during the await returns early. The returned path feeds the right-click
        /// action.
        /// </summary>
        public async void StopRecording()
        {
            if (!FRecording) return;
            FRecording = false;
            FLastGIFPath = await CanvasView.StopRecording();
            AfterRecording();
        }

        /// <summary>
        /// Setting FTimer to null ends the countdown for the record click and the pointer test, and
        /// makes any later tick from the old timer fail the sender check.
        /// </summary>
        void StopCountdown()
        {
            FRecordDelayIndicator.Visible = false;
            FTimer.Enabled = false;
            FTimer.Elapsed -= FTimer_Elapsed;
            FTimer.Dispose();
            FTimer = null;
        }

        /// <summary>
        /// Each tick passes through twice: first with real event args, which re-posts it with null
        /// args, then again on the captured context. From 3, the first tick shows 2, the second
        /// shows 1, and the third reaches 0, tears the countdown down and starts recording the
        /// converted bounds.
        /// </summary>
        void FTimer_Elapsed(object sender, System.Timers.ElapsedEventArgs e)
        {
            // Ticks are handed over to the UI thread so they run in order with clicks.
            if (e != null && FUIContext != null)
            {
                FUIContext.Post(_ => FTimer_Elapsed(sender, null), null);
                return;
            }
            // A tick from a countdown that has already been torn down is ignored.
            if (sender != FTimer)
                return;
            FCountdown--;
            if (FCountdown == 0)
            {
                StopCountdown();

                var rect = (RectangleF)Overlay.Bounds;
                var worldspace = IsInViewSpace ? ToWorldSpace(rect) : rect;
                CanvasView.StartRecording((Rectangle2)worldspace);
                // Set only after StartRecording is called on the canvas; from here on, hit testing
                // and dragging are disabled.
                FRecording = true;
            }
            else
            {
                FRecordDelayIndicator.Value = FCountdown.ToString();
            }
            Invalidate(skipOtherViews: false);
            CanvasView.RequestUpdateSceneAndDraw();
        }

        /// <summary>
        /// Toggles between Show and ShowAndUseCursor; any style other than ShowAndUseCursor becomes
        /// ShowAndUseCursor.
        /// </summary>
        void FUseCursor_Clicked(object sender, VMouseEventArgs e)
        {
            var solution = Overlay.WithCursorStyle(Overlay.CursorStyle == CursorStyle.ShowAndUseCursor ? CursorStyle.Show : CursorStyle.ShowAndUseCursor).Solution;
            solution = CanvasView.SyncViewAndModel(solution, sync: true);
            solution.MakeCurrent(VLSession.SolutionUpdateKind.Default, null);
            Invalidate(skipOtherViews: false);
            CanvasView.RequestUpdateSceneAndDraw();
        }

        /// <summary>
        /// Both editors share this handler, so each change writes the full point read from both
        /// editors.
        /// </summary>
        void FCursorPos_ValueChanged(object sender, ValueChangedEventArgs e)
        {
            var point = new Point2((int)FCursorPosX.Value, (int)FCursorPosY.Value);
            var solution = Overlay.WithCursorPosition(point).Solution;
            solution = CanvasView.SyncViewAndModel(solution, sync: true);
            solution.MakeCurrent(VLSession.SolutionUpdateKind.Default, null);
            Invalidate(skipOtherViews: false);
            CanvasView.RequestUpdateSceneAndDraw();
        }

        /// <summary>
        /// Inverse of the conversion in SetModel, truncating on the way back: 0.502 becomes 128,
        /// while 0.5 becomes 127.
        /// </summary>
        System.Drawing.Color ColorFromEditor()
        {
            var color = FColorEditor.InternalValue;
            return System.Drawing.Color.FromArgb((int)(color.Alpha * byte.MaxValue), (int)(color.Red * byte.MaxValue), (int)(color.Green * byte.MaxValue), (int)(color.Blue * byte.MaxValue));
        }

        /// <summary>
        /// DoUpdateStyle reads the editor rather than the model, so the fill and border follow the
        /// editor value.
        /// </summary>
        void FColorEditor_ValueChanged(object sender, ValueChangedEventArgs e)
        {
            var solution = Overlay.WithFillColor(ColorFromEditor()).Solution;
            solution = CanvasView.SyncViewAndModel(solution, sync: true);
            solution.MakeCurrent(VLSession.SolutionUpdateKind.Default, null);
            Invalidate(skipOtherViews: false);
            CanvasView.RequestUpdateSceneAndDraw();
        }

        /// <summary>
        /// The toolbar shows only when selected; the caption, color strip and size label hide while
        /// recording; the use-cursor toggle and color strip also hide in view space; and the cursor
        /// editors follow the toggle's visibility and state.
        /// </summary>
        void SetSubViewsVisibility()
        {
            FMoveRect.Visible = Visible && Selected;
            FGrabRect.Visible = Visible && FGrabHovered;
            FCaptionLabel.Visible = Visible && !FRecording;
            FSnapButton.Visible = Visible && Selected;
            FRecordButton.Visible = Visible && Selected;
            FUseCursor.Visible = Visible && Selected && !IsInViewSpace;
            FCursorPosX.Visible = FUseCursor.Visible && FUseCursor.State;
            FCursorPosY.Visible = FUseCursor.Visible && FUseCursor.State;
            FColorEditor.Visible = Visible && Selected && !FRecording && !IsInViewSpace;
            FSizeLabel.Visible = Visible && Selected && !FRecording;
        }

        /// <summary>
        /// Derives every sub-view style from the frame style and the editor color, then reapplies
        /// visibility.
        /// </summary>
        protected override void DoUpdateStyle()
        {
            base.DoUpdateStyle();

            var fontStyle = Styles.Catalog(".frame-font");
            var smallFontStyle = Styles.Catalog(".frame-font-small");
            var iconFontStyle = Styles.Catalog(".frameicons-font");

            var labelStyle = ".frame-label";
            if (Selected) labelStyle += "-selected";

            var bodyStyle = BodyStyle;
            // Rounds up, so a stroke of 1.5 gives a border of 2.
            FBorderWidth = (int)Math.Ceiling(bodyStyle.Stroke.Width);
            var fillColor = ColorFromEditor();

            // The border is the fill color with alpha forced to 255, so a fill of ARGB(64, 200, 0,
            // 0) still gets an opaque (255, 200, 0, 0) border.
            var borderColor = System.Drawing.Color.FromArgb(255, fillColor.R, fillColor.G, fillColor.B);
            bodyStyle = bodyStyle.WithStroke(new System.Drawing.Pen(borderColor, FBorderWidth));

            // In view space the fill is fully transparent and only the border shows.
            if (IsInViewSpace)
            {
                bodyStyle = bodyStyle.WithFill(new System.Drawing.SolidBrush(System.Drawing.Color.FromArgb(0, 0, 0, 0)));
            }
            else
            {
                bodyStyle = bodyStyle.WithFill(new System.Drawing.SolidBrush(fillColor));
            }


            Body.Style = bodyStyle;
            
            FCaptionLabel.FontStyle = fontStyle;
            // Body style without a stroke and filled with the border color; the move rect,
            // buttons, editors and size label all share it.
            FCaptionLabel.Style = bodyStyle.WithStroke(null).WithFill(new System.Drawing.SolidBrush(borderColor));
            FMoveRect.Style = FCaptionLabel.Style;

            FSnapButton.FontStyle = iconFontStyle;
            FSnapButton.Style = FCaptionLabel.Style;
            FRecordButton.FontStyle = FSnapButton.FontStyle;
            FRecordButton.Style = FCaptionLabel.Style;
            FRecordDelayIndicator.FontStyle = FRecordButton.FontStyle;
            FRecordDelayIndicator.Style = FRecordButton.Style;
            FUseCursor.FontStyle = FSnapButton.FontStyle;
            FUseCursor.Style = FCaptionLabel.Style;
            FCursorPosX.FontStyle = smallFontStyle;
            FCursorPosX.Style = FCaptionLabel.Style;
            FCursorPosY.FontStyle = smallFontStyle;
            FCursorPosY.Style = FCaptionLabel.Style;
            FColorEditor.FontStyle = smallFontStyle;
            FColorEditor.Style = FCaptionLabel.Style;
            
            FGrabRect.Style = new Style().WithFill(null).WithStroke(System.Drawing.Pens.Gray);

            FSizeLabel.FontStyle = smallFontStyle;
            FSizeLabel.Style = FCaptionLabel.Style;

            SetSubViewsVisibility();
        }

        /// <summary>
        /// The body grows outward by the border on every side: bounds (100, 50, 200, 100) with a
        /// border of 2 give a body of (98, 48, 204, 104), so the stroke lies outside the bounds.
        /// </summary>
        protected override void DoUpdateShapeAndStructure()
        {
            base.DoUpdateShapeAndStructure();

            var pos = Overlay.Bounds.Position;
            var size = Overlay.Bounds.Size;
            var innerBorders = new Rectangle2(pos.X - FBorderWidth, pos.Y - FBorderWidth, size.Width + 2 * FBorderWidth, size.Height + 2 * FBorderWidth);
            RectBody.Position = (PointF)innerBorders.Position;
            RectBody.Size = (SizeF)innerBorders.Size;

            FCaptionLabel.Position = new System.Drawing.PointF(0, FBorderWidth);
            FCaptionLabel.Value = Overlay.Name;
            // The toolbar sits just below the body; each item's x is the sum of the widths of
            // FMoveRect and the items before it.
            FMoveRect.Position = new System.Drawing.PointF(0, RectBody.Size.Height);
            FSnapButton.Position = new System.Drawing.PointF(FMoveRect.Size.Width, 0);
            FRecordButton.Position = new System.Drawing.PointF(FMoveRect.Size.Width + FSnapButton.Width, 0);
            FRecordButton.Value = FRecordButton.State ? Icons.Recording : Icons.Record;
            FRecordDelayIndicator.Position = new System.Drawing.PointF(0, FRecordButton.Height);
            FUseCursor.Position = new System.Drawing.PointF(FMoveRect.Size.Width + FSnapButton.Width + FRecordButton.Width, 0);
            FUseCursor.State = Overlay.CursorStyle == CursorStyle.ShowAndUseCursor;
            FUseCursor.Caption = FUseCursor.State ? Icons.CheckBoxChecked : Icons.CheckBoxUnchecked;
            FCursorPosX.Position = new System.Drawing.PointF(FMoveRect.Size.Width + FSnapButton.Width + FRecordButton.Width + FUseCursor.Width, 0);
            FCursorPosX.Visible = FUseCursor.State;
            FCursorPosY.Position = new System.Drawing.PointF(FMoveRect.Size.Width + FSnapButton.Width + FRecordButton.Width + FUseCursor.Width + FCursorPosX.Width, 0);
            FCursorPosY.Visible = FUseCursor.State;

            // The pointer sits at the view's Position plus the cursor values plus the border.
            // Math.Min clamps it to the overlay's right and bottom edges, since the inner right
            // edge minus the border equals pos.X + size.Width.
            var x = Position.X + (int)FCursorPosX.Value + FBorderWidth;
            var y = Position.Y + (int)FCursorPosY.Value + FBorderWidth;
            FCursorPointer.Position = new PointF(Math.Min(x, innerBorders.Position.X + innerBorders.Size.Width - FBorderWidth), Math.Min(y, innerBorders.Position.Y + innerBorders.Size.Height - FBorderWidth));
            // Hidden during the countdown and while recording; when shown, it is moved to the
            // front each layout.
            FCursorPointer.Visible = FUseCursor.State && !FRecording && FTimer == null;
            if (FCursorPointer.Visible) FCursorPointer.MoveToFront();

            // The color strip spans the body width minus both borders and rests on the inner
            // bottom edge; the grab outline takes the same size.
            FColorEditor.Position = new System.Drawing.PointF(FBorderWidth, RectBody.Size.Height - FColorEditor.Height - FBorderWidth);
            FColorEditor.ManualSize = new SizeF(RectBody.Size.Width - FBorderWidth * 2, FColorEditor.Height);
            FGrabRect.Size = FColorEditor.ManualSize;
            // Text such as "200/100" for width and height, right-aligned inside the color strip.
            FSizeLabel.Value = Overlay.Bounds.Size.Width + "/" + Overlay.Bounds.Size.Height;
            FSizeLabel.Position = new PointF(RectBody.Size.Width - FSizeLabel.Width - FBorderWidth, FColorEditor.Height - FSizeLabel.Height);
        }

        /// <summary>
        /// Hits a band around the edge: the rect must touch the bounds grown by 2 and must not lie
        /// wholly inside the bounds shrunk by 10.
        /// </summary>
        public override bool IntersectsWithResizeArea(RectangleF rect)
        {
            var db = Bounds;
            var inner = Bounds;

            inner.Inflate(2, 2);
            db.Inflate(-10, -10);

            var c = rect.GetCenter();

            return inner.IntersectsWith(rect) && !db.Contains(rect);
        }

        /// <summary>
        /// Nothing hits while hidden or recording. Every test also updates the grab hover from the
        /// rect's center; a resize test checks only the edge band, while other tests also check
        /// each sub-element, with the cursor controls checked only when visible.
        /// </summary>
        public override bool IntersectsWith(RectangleF rect, PickyReason reason)
        {
            if (!Visible || FRecording)
                return false;

            HoverGrabHandle(rect.GetCenter());

            if (reason == PickyReason.Resize)
            {
                return IntersectsWithResizeArea(rect);
            }
            else
            {
                if (IntersectsWithResizeArea(rect)
                    || FMoveRect.IntersectsWith(rect)
                    || FColorEditor.Body.IntersectsWith(rect)
                    || FCaptionLabel.Body.IntersectsWith(rect)
                    || FSnapButton.Body.IntersectsWith(rect)
                    || FRecordButton.Body.IntersectsWith(rect)
                    || (FUseCursor.Visible && FUseCursor.Body.IntersectsWith(rect))
                    || (FCursorPosX.Visible && (FCursorPosX.Body.IntersectsWith(rect) || FCursorPosY.Body.IntersectsWith(rect))))
                    return true;
            }
            return false;
        }

        /// <summary>
        /// The grab handle is the color strip's global bounds; it reports false while recording so
        /// the overlay cannot be dragged.
        /// </summary>
        public bool IntersectsWithGrabHandle(PointF point)
        {
            if (FRecording)
                return false; //don't move when recording
            return FColorEditor.Body.GlobalBounds.Contains(point);
        }

        /// <summary>
        /// Shows the outline only when the pointer is over the handle, no tooltip is showing and
        /// the mouse handler is idle.
        /// </summary>
        public void UpdateGrabHovered()
        {
            FGrabHovered = FIsOverGrabHandle && !CanvasView.Tooltip.Visible && CanvasView.MouseHandlerIsIdle;
            FGrabRect.Visible = FGrabHovered;
        }

        /// <summary>
        /// Only the change from not-over to over starts the delay timer, using the tooltip delay; a
        /// delay of 0 or less applies the state at once. With no timer pending, other calls update
        /// immediately, so leaving the handle hides the outline without delay.
        /// </summary>
        public void HoverGrabHandle(PointF point)
        {
            var over = IntersectsWithGrabHandle(point);
            var somethingChanged = over && !FIsOverGrabHandle;
            FIsOverGrabHandle = over;

            if (FGrabHoverTimer == null & somethingChanged)
            {
                var tooltipDelay = VL.Core.Properties.Settings.Default.TooltipStdDelayInMilliSeconds;
                if (tooltipDelay > 0)
                {
                    FGrabHoverTimer = new System.Windows.Forms.Timer()
                    {
                        Interval = tooltipDelay
                    };
                    FGrabHoverTimer.Tick += (s, e) =>
                    {
                        DiscardHoverTimer();
                        UpdateGrabHovered();
                    };
                    FGrabHoverTimer.Start();
                }
                else
                {
                    DiscardHoverTimer();
                    UpdateGrabHovered();
                }
            }
            else if (FGrabHoverTimer == null)
            {
                UpdateGrabHovered();
            }
        }

        /// <summary>
        /// Does nothing when no delay is pending.
        /// </summary>
        void DiscardHoverTimer()
        {
            if (FGrabHoverTimer != null)
            {
                FGrabHoverTimer.Stop();
                FGrabHoverTimer.Dispose();
                FGrabHoverTimer = null;
            }
        }

        /// <summary>
        /// Returns the element with its bounds replaced by FNewBounds, the bounds taken from the
        /// model in SetModel.
        /// </summary>
        internal override Element StoreSettings(Element e)
        {
            var element = e as VL.Model.Overlay;
            var result = element.WithBounds(FNewBounds);
            return result;
        }
    }
}
