/*
 * Draws a model overlay as a framed rectangle on the canvas. The frame has a wrapped caption at
 * its top and, under it, a toolbar strip with colour swatches, screenshot, recording and an
 * optional cursor marker. Model changes arrive through SetModel, which caches the bounds and name;
 * DoUpdateShapeAndStructure then lays out every part from those cached bounds. User edits go the
 * other way: each handler derives a new solution with an Overlay.With… call, syncs it with the
 * canvas view and usually makes it current. Recording runs in two stages: a one-second timer
 * counts down from three, and only at zero does capture begin.
 */
using System;
using System.Timers;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Diagnostics;
using System.Drawing;
using System.Linq;
using VL.Core.Viewer;
using VL.HDE.PatchEditor.Editors;
using System.Threading.Tasks;
using VL.Model;

using VL.Core.Viewer.GraphicalEditor;
using Timer = System.Timers.Timer;
using MouseButtons = VL.Lib.IO.MouseButtons;

namespace VL.Lang.View
{
    class OverlayView : ModelView, IPatchCastView
    {
        StringEditor FCaptionLabel;
        LabelView FSizeLabel;
        /// <summary>
        /// Lives in the canvas SolidRoot, not inside Body, so it is positioned in absolute
        /// coordinates and must be removed separately on dispose.
        /// </summary>
        IPolygon FCursorPointer;
        /// <summary>
        /// Toolbar strip attached under the frame; all buttons and editors except the caption and
        /// size label are its children.
        /// </summary>
        IRectangle FMoveRect;
        IconButton FPaletteButton;
        IconButton FSnapButton;
        IconButton FUseCursor;
        IntEditor FCursorPosX, FCursorPosY;
        IconButton FRecordButton;
        /// <summary>
        /// Child of the record button's body; it shows the countdown digits below that button.
        /// </summary>
        LabelView FRecordDelayIndicator;
        /// <summary>
        /// Working copy of the overlay bounds taken from the model; layout clamps it to the minimum
        /// region size, and StoreSettings writes it back.
        /// </summary>
        Model.Rectangle2 FNewBounds;
        /// <summary>
        /// Paths of the last snapshot and recording, kept so a back-button click can reveal the
        /// file in Explorer.
        /// </summary>
        string FLastSnapPath;
        string FLastGIFPath;
        int FBorderWidth;
        /// <summary>
        /// Non-null only while the pre-recording countdown runs; several checks use this as the
        /// "countdown pending" signal.
        /// </summary>
        Timer FTimer;
        int FCountdown;
        /// <summary>
        /// True from the end of the countdown until StopRecordingAsync starts; not set during the
        /// countdown itself.
        /// </summary>
        bool FRecording;
        /// <summary>
        /// Cached wrapped caption height; it is only recomputed when FRecomputeCaptionHeight is
        /// set, because measuring wrapped text is done per layout otherwise.
        /// </summary>
        float FCaptionHeight;
        bool FRecomputeCaptionHeight;

        /// <summary>
        /// Body is always created as a rectangle in the constructor, so this cast yields the frame
        /// shape.
        /// </summary>
        public IRectangle RectBody => Body as IRectangle;

        protected override void CollectViews(ImmutableArray<View>.Builder views)
        {
            base.CollectViews(views);

            views.Add(FCaptionLabel);
            views.Add(FPaletteButton);
            // Swatch buttons are included only while the palette is open; otherwise the list is
            // empty.
            views.AddRange(FStyleButtons);
            views.Add(FSnapButton);
            views.Add(FRecordButton);
            views.Add(FRecordDelayIndicator);
            views.Add(FUseCursor);
            views.Add(FSizeLabel);
            views.Add(FCursorPosX);
            views.Add(FCursorPosY);
        }

        public Model.Overlay Overlay => Model as Model.Overlay;

        List<StringButton> FStyleButtons = new List<StringButton>();
        
        public bool IsRecording => FRecording;

        IStyle BodyStyle
        {
            // Picks the frame style in priority order. A custom style wins, then the view-space
            // style, then ".frame" plus a non-negative colour index. For example, ColorIndex 3
            // gives ".frame3"; a null or negative index falls back to ".frame0".
            get
            {
                if (Overlay.HasCustomStyle)
                    return Overlay.CustomStyle;
                string k = ".frame0";
                if (IsInViewSpace)
                {
                    k = ".frame-viewspace";
                }
                else if (Overlay.ColorIndex.HasValue && Overlay.ColorIndex.Value >= 0)
                {
                    k = $".frame{Overlay.ColorIndex.Value}";
                }
                return Styles.Instance.Catalog(k);
            }
        }

        public override bool Visible
        {
            set
            {
                // Acts only on an actual change. Sub-view visibility depends on Visible, and the
                // view is invalidated only when it becomes visible.
                if (value != this.Visible)
                {
                    Body.Visible = value;
                    SetSubViewsVisibility();
                    if (Visible)
                        Invalidate(false);
                }
            }
        }

        public OverlayView(CanvasView canvasView, View parentView, Model.Overlay overlay)
            : base(canvasView, parentView)
        {
            Body = CanvasEditor.CreateRectangle();
            Body.StrokePosition = StrokePosition.Outside;

            FCaptionLabel = new StringEditor(canvasView, this, "", UserInputPurpose.Name, true, true, false);
            FCaptionLabel.TextMode = VL.Core.Viewer.GraphicalEditor.TextMode.AutoWrap;
            FCaptionLabel.LabelDefinesMinimumSize = false;
            FCaptionLabel.HorizontalValuePadding = 4;
            FCaptionLabel.LabelPosition = Anchor.CenterLeft;
            FCaptionLabel.ValueChanged += FCaptionLabel_ValueChanged;
            Body.Add(FCaptionLabel.Body);

            //ViewSpace
            if (overlay.InViewSpace)
            {
                CanvasEditor.FrameViewsRoot.Add(this.Body);
            }
            //WorldSpace
            else
            {
                this.CanvasEditor.FrameRoot.Add(this.Body);
            }
            FMoveRect = this.CanvasEditor.CreateRectangle();
            Body.Add(FMoveRect);

            FPaletteButton = new IconButton(canvasView, this, Icons.GetSvg("Palette"), null);
            // Every toolbar item is a 20 by 20 square, matching the strip height used in layout.
            FPaletteButton.ManualSize = new SizeF(20, 20);
            FPaletteButton.Tooltip = () => FPaletteButton.Value ?  Tooltips.HidePalette: Tooltips.ShowPalette;
            FPaletteButton.Clicked += FPaletteButton_Clicked;
            FMoveRect.Add(FPaletteButton.Body);

            FSnapButton = new IconButton(canvasView, this, Icons.GetSvg("Screenshot"), null);
            FSnapButton.ManualSize = new SizeF(20, 20);
            FSnapButton.Tooltip = () => Tooltips.SnapShot;
            FSnapButton.Clicked += FSnapButton_Clicked;
            FMoveRect.Add(FSnapButton.Body);

            FRecordButton = new IconButton(canvasView, this, Icons.GetSvg("Record1"), Icons.GetSvg("Record2"));
            FRecordButton.ManualSize = new SizeF(20, 20);
            FRecordButton.Tooltip = () => FRecordButton.Value ? Tooltips.StopRecording : Tooltips.StartRecording;
            FRecordButton.Clicked += FRecordButton_Clicked;
            FMoveRect.Add(FRecordButton.Body);

            FRecordDelayIndicator = new LabelView(canvasView, this, "");
            FRecordDelayIndicator.ManualSize = new SizeF(20, 20);
            FRecordDelayIndicator.LabelPosition = Anchor.Center;
            FRecordDelayIndicator.Visible = false;
            FRecordButton.Body.Add(FRecordDelayIndicator.Body);

            FUseCursor = new IconButton(canvasView, this, Icons.GetSvg("Check1"), Icons.GetSvg("Check2"));
            FUseCursor.ManualSize = new SizeF(20, 20);
            FUseCursor.Tooltip = () => FUseCursor.Value ? Tooltips.UseCursorOn : Tooltips.UseCursorOff;
            FUseCursor.Clicked += FUseCursor_Clicked;
            FMoveRect.Add(FUseCursor.Body);

            FCursorPosX = new IntEditor(canvasView, this, 0);
            FCursorPosX.LabelPosition = Anchor.Center;
            FCursorPosX.Unit = "x";
            // The lower bound is 0; the upper bounds are set from the overlay size in SetModel, so
            // the cursor position stays inside the frame.
            FCursorPosX.Minimum = 0;
            FCursorPosX.ManualSize = new SizeF(20, 20);
            FCursorPosX.ValueChanged += FCursorPos_ValueChanged;
            FCursorPosX.Tooltip = () => Tooltips.CursorPos;
            FMoveRect.Add(FCursorPosX.Body);

            FCursorPosY = new IntEditor(canvasView, this, 0);
            FCursorPosY.LabelPosition = Anchor.Center;
            FCursorPosY.Unit = "y";
            FCursorPosY.Minimum = 0;
            FCursorPosY.ManualSize = new SizeF(20, 20);
            FCursorPosY.ValueChanged += FCursorPos_ValueChanged;
            FCursorPosY.Tooltip = () => Tooltips.CursorPos;
            FMoveRect.Add(FCursorPosY.Body);

            FSizeLabel = new LabelView(canvasView, this, "");
            FSizeLabel.HorizontalLabelPadding = 2;
            FSizeLabel.LabelPosition = Anchor.Center;
            Body.Add(FSizeLabel.Body);

            FCursorPointer = CanvasEditor.CreatePolygon();
            FCursorPointer.IsClosed = true;
            FCursorPointer.Style = Styles.Instance.Catalog(".frame-cursor");

            // A closed triangle 10 wide and 15 tall with its tip at the origin, so Position places
            // the tip on the cursor point.
            FCursorPointer.AddPoint(new PointF(0, 0));
            FCursorPointer.AddPoint(new PointF(0, 15));
            FCursorPointer.AddPoint(new PointF(10, 10));

            CanvasEditor.SolidRoot.Add(FCursorPointer);

            // Assigned last because the model update reads the caption, the cursor toggle and the
            // cursor editors, which must already exist.
            Model = overlay;
        }

        public override void Dispose()
        {
            // Button handlers are detached before each dispose; the pointer is removed from
            // SolidRoot explicitly because it is not a child of Body.
            FCaptionLabel.Dispose();

            FPaletteButton.Clicked -= FPaletteButton_Clicked;
            FPaletteButton.Dispose();

            FSnapButton.Clicked -= FSnapButton_Clicked;
            FSnapButton.Dispose();

            FRecordButton.Clicked -= FRecordButton_Clicked;
            FRecordButton.Dispose();

            FUseCursor.Clicked -= FUseCursor_Clicked;
            FUseCursor.Dispose();

            CanvasEditor.SolidRoot.Remove(FCursorPointer);

            FCursorPosX.ValueChanged -= FCursorPos_ValueChanged;
            FCursorPosX.Dispose();
            FCursorPosY.ValueChanged -= FCursorPos_ValueChanged;
            FCursorPosY.Dispose();

            FSizeLabel.Dispose();

            base.Dispose();
        }

        protected override void SetModel(Element oldValue, Element value)
        {
            base.SetModel(oldValue, value);
            // Bounds and name are copied only when they differ, and either change flags the
            // caption height for remeasuring at the next layout.
            if (Overlay.Bounds != FNewBounds)
            {
                FNewBounds = Overlay.Bounds;
                FRecomputeCaptionHeight = true;
            }
            if (Overlay.Name != FCaptionLabel.Value)
            {
                FCaptionLabel.Value = Overlay.Name;
                FRecomputeCaptionHeight = true;
            }
            // Maximum is set before the values, so the allowed range reflects the current overlay
            // size when the positions are assigned. For example, a 200-by-100 overlay allows x
            // 0..200 and y 0..100.
            FCursorPosX.Maximum = (int)Overlay.Bounds.Size.Width;
            FCursorPosY.Maximum = (int)Overlay.Bounds.Size.Height;
            FUseCursor.Value = Overlay.CursorStyle == CursorStyle.HandRelative;
            FCursorPosX.Value = Overlay.CursorPosition.X;
            FCursorPosY.Value = Overlay.CursorPosition.Y;
        }

        public void EditLabel()
        {
            this.FCaptionLabel.GoIntoEditMode();
        }

        private void FCaptionLabel_ValueChanged(object sender, ValueChangedEventArgs e)
        {
            var text = (string)e.Value;
            // The model is immutable: WithName yields a new solution, which is synced with the
            // view. It becomes current only when the event requests a history entry.
            var s = Overlay.WithName(text).Solution;
            s = CanvasView.SyncViewAndModel(s, true, true);
            if (e.AddToHistory)
                s.MakeCurrent();
            CanvasView.RequestUpdateSceneAndDraw();
        }

        void BeforeRecording()
        {
            // Hides caption, size label and cursor marker so they are not captured in a snapshot
            // or recording.
            FCaptionLabel.Visible = false;
            FSizeLabel.Visible = false;
            FCursorPointer.Visible = false;
            CanvasView.RequestUpdateSceneAndDraw();
        }

        void AfterRecording()
        {
            FCaptionLabel.Visible = true;
            // Restores what capture hid: the size label only when selected, the marker only when
            // the cursor option is on. The record toggle is also reset to off.
            FSizeLabel.Visible = Selected;
            FCursorPointer.Visible = FUseCursor.Value;
            FRecordButton.Value = false;
            Invalidate(false);
            CanvasView.RequestUpdateSceneAndDraw();
        }

        public bool Snap()
        {
            BeforeRecording();
            // Bounds go to view space (honouring whether the overlay lives there) and then back to
            // world space. This gives the world rectangle the canvas captures for either kind of
            // overlay.
            var rectV = (RectangleF)Overlay.Bounds;
            var rectW = CanvasView.ToWorldSpace(CanvasView.ToViewSpace(rectV, IsInViewSpace));
            if (FUseCursor.Value)
                FLastSnapPath = CanvasView.Snapshot(rectW, Overlay.Name, new Point2(FCursorPosX.Value, FCursorPosY.Value));
            else
                FLastSnapPath = CanvasView.Snapshot(rectW, Overlay.Name);
            AfterRecording();
            // Always returns true; the captured file path is kept in FLastSnapPath.
            return true;
        }

        private void FSnapButton_Clicked(object sender, VMouseEventArgs e)
        {
            // The back mouse button reveals the last snapshot in Explorer. Without a previous
            // snapshot, it falls through and takes a new one like any other button.
            if (e.Button == VL.Lib.IO.MouseButtons.XButton1 && !String.IsNullOrWhiteSpace(FLastSnapPath))
                Process.Start("explorer.exe", "/select, \"" + FLastSnapPath + "\"");
            else
                Snap();
        }

        private void FPaletteButton_Clicked(object sender, VMouseEventArgs e)
        {
            // Value is the palette toggle state. When on, one swatch per frame style is laid out
            // in a row under the palette button; when off, the swatches are removed.
            if (FPaletteButton.Value)
            {
                for (int i = 0; i < Styles.Instance.FramesCount; i++)
                {
                    var s = i.ToString();
                    var stringButton = new StringButton(CanvasView, this, s);
                    stringButton.ManualSize = new SizeF(20, 20);
                    stringButton.LabelPosition = Anchor.Center;
                    stringButton.Style = Styles.Instance.Catalog(".frame" + s);
                    stringButton.FontStyle = Styles.Instance.Catalog(".node-font.swatch-font");
                    stringButton.Clicked += StyleButton_Clicked;
                    FStyleButtons.Add(stringButton);
                    FMoveRect.Add(stringButton.Body);
                    // Swatch i sits at x = i times its width, so with 20-pixel swatches, swatch 3
                    // starts at x = 60.
                    stringButton.Position = new PointF(i * stringButton.Width, FPaletteButton.Height);
                }
            }
            else
            {
                ClearStyleButtons();
            }
        }

        void ClearStyleButtons()
        {
            // Handlers are detached and bodies removed before clearing, so discarded swatches no
            // longer react to clicks.
            foreach (var b in FStyleButtons)
            {
                b.Clicked -= StyleButton_Clicked;
                FMoveRect.Remove(b.Body);
            }
            FStyleButtons.Clear();
        }

        private void StyleButton_Clicked(object sender, VMouseEventArgs e)
        {
            // Setting the palette toggle off here does not by itself remove the swatches. They are
            // cleared below, once the picked index has been read.
            FPaletteButton.Value = false;

            // The swatch's list position is the colour index, matching the ".frame" plus index
            // style it was given. A sender that is not in the list gives -1, which BodyStyle
            // treats as ".frame0".
            var i = FStyleButtons.IndexOf(sender as StringButton);
            ClearStyleButtons();
            var s = Overlay.WithColorIndex(i).Solution;
            s.MakeCurrent();
        }

        private void FRecordButton_Clicked(object sender, VMouseEventArgs e)
        {
            // Back-button clicks only reveal the last recording. Resetting the toggle to
            // FRecording undoes the state change the click would otherwise make.
            if (e.Button == VL.Lib.IO.MouseButtons.XButton1)
            {
                if (!String.IsNullOrWhiteSpace(FLastGIFPath))
                    Process.Start("explorer.exe", "/select, \"" + FLastGIFPath + "\"");

                FRecordButton.Value = FRecording;
            }
            else if (FTimer != null)
            { 
                StopCountdown();
                AfterRecording();
            }
            else if (!FRecording)
                StartRecording();
            else if (FRecording)
                this.CanvasView.Session.RunAndForget(StopRecordingAsync);

            Invalidate(false);
            CanvasView.RequestUpdateSceneAndDraw();
        }
        public void StartRecording()
        {
            BeforeRecording();
            // SynchronizingObject makes Elapsed run through the graph editor control, so the
            // handler can touch views. The three one-second ticks show "3", "2", "1" and then
            // start capture.
            FTimer = new Timer { Interval = 1000, SynchronizingObject = CanvasView.GraphEditor };
            FTimer.Elapsed += FTimer_Elapsed;
            FRecordDelayIndicator.Visible = true;
            FCountdown = 3;
            FRecordDelayIndicator.Text = FCountdown.ToString();
            FTimer.Enabled = true;
        }
        public async Task StopRecordingAsync()
        {
            if (!FRecording)
                return;
            // Cleared before the await, so a second stop request arriving meanwhile returns at the
            // guard above.
            FRecording = false;
            FLastGIFPath = await CanvasView.StopRecordingAsync();
            AfterRecording();
        }

        void StopCountdown()
        {
            FRecordDelayIndicator.Visible = false;
            // Disabled, detached, disposed and nulled in that order; a null FTimer is what tells
            // the click handler and layout that no countdown is pending.
            FTimer.Enabled = false;
            FTimer.Elapsed -= FTimer_Elapsed;
            FTimer.Dispose();
            FTimer = null;
        }
        /// <summary>
        /// This runs on the UI thread, through the canvas control, once per second until the
        /// countdown reaches zero. A tick queued before the countdown was torn down is ignored.
        /// </summary>
        private void FTimer_Elapsed(object sender, ElapsedEventArgs e)
        {
            if (sender != FTimer)
                return;
            // Each tick decrements the count. At zero, the timer is torn down before capture
            // starts, and FRecording is set only after CanvasView.StartRecording returns.
            FCountdown--;
            if (FCountdown == 0)
            {
                StopCountdown();
                var rectV = (RectangleF)Overlay.Bounds;
                var rectW = CanvasView.ToWorldSpace(CanvasView.ToViewSpace(rectV, IsInViewSpace));
                CanvasView.StartRecording(rectW);
                FRecording = true;
            }
            else
                FRecordDelayIndicator.Text = FCountdown.ToString();
            Invalidate(false);
            CanvasView.RequestUpdateSceneAndDraw();
        }

        private void FUseCursor_Clicked(object sender, VMouseEventArgs e)
        {
            // Toggles from the model's cursor style, not from the button state, switching between
            // HandRelative and Default.
            var s = Overlay.WithCursorStyle(Overlay.CursorStyle == CursorStyle.HandRelative ? CursorStyle.Default : CursorStyle.HandRelative).Solution;
            s = CanvasView.SyncViewAndModel(s, true, true);
            s.MakeCurrent();
            Invalidate(false);
            CanvasView.RequestUpdateSceneAndDraw();
        }

        private void FCursorPos_ValueChanged(object sender, ValueChangedEventArgs args)
        {
            // Both editors share this handler, so the position is rebuilt from both current values
            // whichever one changed. It is committed only when the edit asks for a history entry.
            var cursorPos = new Point2(FCursorPosX.Value, FCursorPosY.Value);
            var s = Overlay.WithCursorPosition(cursorPos).Solution;
            s = CanvasView.SyncViewAndModel(s, true, true);
            if (args.AddToHistory)
                s.MakeCurrent();
            Invalidate(false);
            CanvasView.RequestUpdateSceneAndDraw();
        }

        void SetSubViewsVisibility()
        {
            // The strip stays visible while recording so the record button can stop it; otherwise
            // it needs the overlay to be visible and selected (&& binds tighter than ||).
            FMoveRect.Visible = FRecording || this.Visible && Selected;
            FCaptionLabel.Visible = Visible && !FRecording;
            FPaletteButton.Visible = FMoveRect.Visible && !FRecording;
            // A hidden palette button also drops any open swatches, so they cannot linger while
            // recording or after deselection.
            if (!FPaletteButton.Visible)
                ClearStyleButtons();
            FSnapButton.Visible = FMoveRect.Visible && !FRecording;
            FRecordButton.Visible = FMoveRect.Visible;
            // The cursor option is not offered for view-space overlays, and the position editors
            // appear only when it is shown and switched on.
            FUseCursor.Visible = FMoveRect.Visible && !FRecording && !this.IsInViewSpace;
            FCursorPosX.Visible = FUseCursor.Visible && FUseCursor.Value;
            FCursorPosY.Visible = FUseCursor.Visible && FUseCursor.Value;
            FSizeLabel.Visible = FMoveRect.Visible && !FRecording;
        }

        protected override void DoUpdateStyle()
        {
            base.DoUpdateStyle();

            var style = Styles.Instance.Catalog(".frame-font");
            var btnStyle = Styles.Instance.Catalog(".frame-icons");

            var selStyle = ".frame-selected";
            Body.Style = BodyStyle;
            FCaptionLabel.FontStyle = style;
            FCaptionLabel.Style = Styles.Instance.Catalog(".transparent");
            FMoveRect.Style = Styles.Instance.Catalog(selStyle);
            FPaletteButton.FontStyle = btnStyle;
            FPaletteButton.Style = FCaptionLabel.Style;
            FSnapButton.FontStyle = btnStyle;
            FSnapButton.Style = FCaptionLabel.Style;
            FRecordButton.FontStyle = FSnapButton.FontStyle;
            FRecordButton.Style = FCaptionLabel.Style;
            FRecordDelayIndicator.FontStyle = FRecordButton.FontStyle;
            FRecordDelayIndicator.Style = FRecordButton.Style;
            FUseCursor.FontStyle = btnStyle;
            FUseCursor.Style = FCaptionLabel.Style;
            FCursorPosX.FontStyle = btnStyle;
            FCursorPosX.Style = FCaptionLabel.Style;
            FCursorPosY.FontStyle = btnStyle;
            FCursorPosY.Style = FCaptionLabel.Style;
            FSizeLabel.FontStyle = btnStyle;
            FSizeLabel.Style = FCaptionLabel.Style;
            // Visibility is reapplied because it depends on Selected and FRecording, not only on
            // Visible.
            SetSubViewsVisibility();
        }

        protected override void DoUpdateShapeAndStructure()
        {
            base.DoUpdateShapeAndStructure();

            // Raises each side of the working bounds to at least the minimum region size before
            // anything is laid out from them.
            FNewBounds = new RectangleF(FNewBounds.Position, new SizeF(Math.Max(FNewBounds.Size.Width, Constants.MinimumRegionSize.Width), Math.Max(FNewBounds.Size.Height, Constants.MinimumRegionSize.Height)));

            var z = FNewBounds.Position;
            var s = FNewBounds.Size;
            // The frame is grown by the border width on every side. Children of Body are placed
            // relative to this outer rectangle.
            var newBounds = new Model.Rectangle2(z.X - FBorderWidth, z.Y - FBorderWidth, s.Width + 2 * FBorderWidth, s.Height + 2 * FBorderWidth);
            RectBody.Position = (PointF)newBounds.Position;
            RectBody.Size = (SizeF)newBounds.Size;

            FCaptionLabel.Position = new PointF(0, FBorderWidth);
            if (this.FRecomputeCaptionHeight)
            {
                FCaptionHeight = FCaptionLabel.GetHeightOfTextWrappedAtWidth(s.Width);
                this.FRecomputeCaptionHeight = false;
            }
            // The caption gets the full inner width, and its height is the wrapped text height but
            // never more than the frame height.
            FCaptionLabel.ManualSize = new SizeF(s.Width, Math.Min(s.Height, FCaptionHeight));

            // Placed at the bottom edge of the body, so the strip hangs just below the frame.
            FMoveRect.Position = new PointF(0, RectBody.Size.Height);
            FMoveRect.Size = new SizeF(newBounds.Size.Width, 20);
            // The first button starts at x = strip height (20), leaving a 20-pixel square free at
            // the left. Each following item sits right after the previous one's width.
            FPaletteButton.Position = new PointF(FMoveRect.Size.Height, 0);
            FSnapButton.Position = new PointF(FPaletteButton.Position.X + FPaletteButton.Width, 0);
            FRecordButton.Position = new PointF(FSnapButton.Position.X + FSnapButton.Width, 0);
            FRecordDelayIndicator.Position = new PointF(0, FRecordButton.Height);
            FUseCursor.Position = new PointF(FRecordButton.Position.X + FRecordButton.Width, 0);
            FUseCursor.Value = Overlay.CursorStyle == CursorStyle.HandRelative;
            FCursorPosX.Position = new PointF(FUseCursor.Position.X + FUseCursor.Width, 0);
            FCursorPosX.Visible = FUseCursor.Value;
            FCursorPosY.Position = new PointF(FCursorPosX.Position.X + FCursorPosX.Width, 0);
            FCursorPosY.Visible = FUseCursor.Value;

            // The marker is offset from the view's position by the cursor coordinates, then
            // clamped to the right and bottom edges. For example, with bounds at x 100 and width
            // 200 and a border of 0, px 400 is limited to 300.
            var px = Position.X + FCursorPosX.Value + FBorderWidth;
            var py = Position.Y + FCursorPosY.Value + FBorderWidth;
            FCursorPointer.Position = new PointF(Math.Min(px, newBounds.Position.X + newBounds.Size.Width - FBorderWidth), Math.Min(py, newBounds.Position.Y + newBounds.Size.Height - FBorderWidth));
            // Hidden while recording and during the countdown so it is not captured; brought to
            // the front otherwise so other solid shapes do not cover it.
            FCursorPointer.Visible = FUseCursor.Value && !FRecording && FTimer == null;
            if (FCursorPointer.Visible)
                FCursorPointer.MoveToFront();

            // Shows the clamped inner size as width/height, for example "200/150", in the frame's
            // bottom-right corner.
            FSizeLabel.Text = s.Width.ToString() + "/" + s.Height.ToString();
            FSizeLabel.Position = new PointF(RectBody.Size.Width - FSizeLabel.Size.Width, RectBody.Size.Height - FSizeLabel.Size.Height);
        }

        protected override bool IntersectsWithResizeArea(RectangleF rect)
        {
            var outerRect = Bounds;
            var innerRect = this.Bounds;
            // The edge band is 1 unit in view space; in world space it is VC.ResizeArea divided by
            // the zoom factor, so its on-screen width stays the same. At zoom 2 it is half as wide
            // in world units.
            var eps = IsInViewSpace ? 1 : 1 / CanvasEditor.ZoomFactor * VC.ResizeArea;
            innerRect.Inflate(eps, eps);
            outerRect.Inflate(-eps, -eps);
            // True when the pick rectangle touches the enlarged bounds but is not entirely inside
            // the shrunk bounds, so only a band around the edge counts as resize area.
            return innerRect.IntersectsWith(rect) && !outerRect.Contains(rect);
        }

        public override bool IntersectsWith(PickData pickData)
        {
            // A hidden or recording overlay cannot be picked, so the captured frame cannot be
            // moved or resized mid-recording.
            if (!Visible || FRecording)
                return false;

            var rect = pickData.NormalPickAreaW;

            // Resize picks test only the edge band; other picks also hit the strip, caption and
            // visible toolbar items. The visibility of the X editor gates both cursor editors.
            if (pickData.Reason == PickyReason.Resize)
                return IntersectsWithResizeArea(rect);
            else
                return IntersectsWithResizeArea(rect) || FMoveRect.IntersectsWith(rect) ||
                FCaptionLabel.Body.IntersectsWith(rect) || FSnapButton.Body.IntersectsWith(rect) ||
                FRecordButton.Body.IntersectsWith(rect) || (FUseCursor.Visible && FUseCursor.Body.IntersectsWith(rect)) ||
                FCursorPosX.Visible && (FCursorPosX.Body.IntersectsWith(rect) || FCursorPosY.Body.IntersectsWith(rect));
        }

        public bool IntersectsWithGrabHandle(PointF point)
        {
            // The caption area serves as the drag handle, tested in global coordinates; it is
            // disabled during recording.
            if (!FRecording)
                return FCaptionLabel.Body.GlobalBounds.Contains(point);
            return false;
        }

        internal override Element StoreSettings(Element e)
        {
            // Writes the clamped working bounds back to the overlay and returns the resulting
            // element.
            var result = (e as Overlay).WithBounds(FNewBounds);
            e = result;
            return result;
        }
    }
}
