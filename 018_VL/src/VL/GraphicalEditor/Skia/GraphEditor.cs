/*
 * Hosts a Skia-drawn graph editor in a WinForms control and implements ICanvas for it. The
 * constructor builds a fixed element tree. A root holds a zoomable camera with frame, region, link
 * and solid layers, plus a second camera for frame views and overlays. Painting clears the canvas,
 * draws an optional tiled clear pattern, renders the tree and then replays actions queued through
 * RenderAfter on top. Mouse and key input goes to FocusedElements first, last entry first, and
 * only reaches the public events when no focused element consumes it; pan and zoom methods change
 * the cameras and raise CameraChanged.
 */
#nullable enable

using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using VL.Core;
using Color = System.Drawing.Color;
using VL.Core.Viewer;
using VL.Core.Viewer.GraphicalEditor;
using SkiaSharp;
using VL.Skia;
using SkiaSharp.Extended.Svg;
using Microsoft.Extensions.Logging;
using Path = VL.GraphicalEditor.Skia.Path;
using Rectangle = VL.GraphicalEditor.Skia.Rectangle;

namespace VL.GraphicalEditor.Skia
{
    public partial class GraphEditor : SkiaControl, ICanvas
    {
        /// <summary>
        /// Input priority list: handlers walk it from the end, so the element added last is asked
        /// first. A non-empty list also makes HasFocus true, which keeps keys away from the public
        /// key events.
        /// </summary>
        public List<Text> FocusedElements { get; } = new List<Text>();

        /// <summary>
        /// Main camera whose view matrix supplies zoom and pan for the four graph layers and
        /// converts input to canvas space for the public events.
        /// </summary>
        private readonly Camera? Camera;
        /// <summary>
        /// Camera for frame views and overlays; only ZoomOverlay scales it, so panning and zooming
        /// the main camera leave it unchanged.
        /// </summary>
        private readonly Camera? OverlayCamera;
        private readonly GraphElement? Root;
        private readonly ILogger Logger;
        internal readonly IClipboard Clipboard;

        public float Pt2PxFactor;

        /// <summary>
        /// Win32 message ids that WndProc hands to FCanvas_MouseHWheel before normal handling.
        /// </summary>
        private const int WM_MOUSEWHEEL = 0x20A;
        private const int WM_MOUSEHWHEEL = 0x20E; // The only addition, WM_MOUSEHWHEEL.

        #region events

        /// <summary>
        /// These replace the WinForms events via new and carry VL argument types; the mouse and key
        /// ones fire only when no focused element consumed the input.
        /// </summary>
        public new event EventHandler<VMouseEventArgs>? MouseDown;
        public new event EventHandler<VMouseEventArgs>? MouseMove;
        public new event EventHandler<VMouseEventArgs>? MouseUp;
        public event EventHandler<VMouseEventArgs>? MouseWheel;
        public event EventHandler<VMouseEventArgs>? MouseHWheel;
        public new event EventHandler<VKeyEventArgs>? KeyDown;
        public new event EventHandler<VKeyEventArgs>? KeyUp;
        public new event EventHandler<VKeyPressEventArgs>? KeyPress;
        public new event EventHandler<VMouseEventArgs>? DragEnter;
        public new event EventHandler<VMouseEventArgs>? DragOver;
        public new event EventHandler<EventArgs>? DragLeave;
        public new event EventHandler<VMouseEventArgs>? DragDrop;
        /// <summary>
        /// Raised by PanCamera, PanTo, ZoomTo and ZoomCamera, even when ZoomCamera rejected the
        /// zoom; ZoomOverlay does not raise it.
        /// </summary>
        public event EventHandler<EventArgs>? CameraChanged;

        #endregion

        public GraphEditor(ILoggerFactory? loggerFactory = null, IClipboard? clipboard = null)
        {
            // Without a factory, logging goes to the no-op NullLoggerFactory; without a clipboard,
            // the platform default is used.
            Logger = (loggerFactory ?? Microsoft.Extensions.Logging.Abstractions.NullLoggerFactory.Instance).CreateLogger<GraphEditor>();
            Clipboard = clipboard ?? PlatformServices.Default.Clipboard;

            InitializeComponent();

            // Root gets two cameras: Camera holds the frame, region, link and solid layers, and
            // OverlayCamera holds frame views and overlay, added in the order below.
            Root = new GraphElement(this);

            // The camera matrix
            Camera = new Camera(this);
            Root.Add(Camera);

            // Overlays
            FrameRoot = new GraphElement(this);
            RegionRoot = new GraphElement(this);
            LinkRoot = new GraphElement(this);
            SolidRoot = new GraphElement(this);

            // All layers start hidden and stay invisible until something sets their Visible flag.
            FrameRoot.Visible = false;
            RegionRoot.Visible = false;
            LinkRoot.Visible = false;
            SolidRoot.Visible = false;

            Camera.Add(FrameRoot);
            Camera.Add(RegionRoot);
            Camera.Add(LinkRoot);
            Camera.Add(SolidRoot);

            // Overlay camera that doesn't zoom
            OverlayCamera = new Camera(this);
            Root.Add(OverlayCamera);

            FrameViewsRoot = new GraphElement(this);
            FrameViewsRoot.Visible = false;
            OverlayCamera.Add(FrameViewsRoot);

            OverlayRoot = new GraphElement(this);
            OverlayRoot.Visible = false;
            OverlayCamera.Add(OverlayRoot);

            // By default 1 point equals 1 virtual pixel
            // A GUI defined in 12pt will appear 12px big.
            // This variable relates points to pixels
            // And hence allows defining GUIs in points
            // It assumes a standard 96 dpi screen currently
            Pt2PxFactor = 1.3333334f;

            // So that the system knows which control is under the drag
            // No dropping can happen though without parametrization
            // This is done for example by "GraphEditorPlatformExtensions.EnableDragDrop()"
            AllowDrop = true;
        }

        /// <summary>
        /// Counts WinForms child controls, not graph elements in the layers.
        /// </summary>
        public bool IsEmpty => Controls.Count == 0;

        #region overridden, convert pure Event to the two camera space events

        /// <summary>
        /// Wheel messages are inspected first and then still passed to base.WndProc. A vertical
        /// wheel whose key flags equal 0x0004 can therefore raise both MouseHWheel and the ordinary
        /// OnMouseWheel path.
        /// </summary>
        protected override void WndProc(ref Message m)
        {
            try
            {
                int msg = m.Msg;
                switch (msg)
                {
                    case WM_MOUSEWHEEL:
                    case WM_MOUSEHWHEEL:
                        FCanvas_MouseHWheel(ref m);
                        break;
                }
                base.WndProc(ref m);
            }
            catch (Exception e)
            {
                // With a dev session the exception is reported and swallowed, which also skips
                // base.WndProc for that message if the throw came before it; without one it
                // propagates.
                if (VL.Lang.PublicAPI.IDevSession.Current is null)
                    throw;
                VL.Lang.PublicAPI.IDevSession.Current.ReportException(e);
            }
        }

        /// <summary>
        /// Trace-level logging method whose body is produced by the LoggerMessage source generator.
        /// </summary>
        [LoggerMessage(Level = LogLevel.Trace, Message = "WndProc: Message {message}")]
        private partial void LogMessage(in Message message);

        /// <summary>
        /// Splits the low 32 bits of a message parameter into signed 16-bit halves; on 64-bit the
        /// upper 32 bits are dropped. Example: 0xFF880004 gives hi = -120 and lo = 4.
        /// </summary>
        void Words(IntPtr ptr, out short hi, out short lo)
        {
            uint dw = unchecked((uint)(IntPtr.Size == 8 ? (int)ptr.ToInt64() : ptr.ToInt32()));
            hi = (short)(dw >> 16);
            lo = (short)dw;
        }

        /// <summary>
        /// Does nothing without subscribers. Horizontal wheel messages always qualify; vertical
        /// ones qualify only when the key-state word is exactly 0x0004, and are then reported as
        /// horizontal.
        /// </summary>
        private void FCanvas_MouseHWheel(ref Message m)
        {
            var receiver = this.MouseHWheel;
            if (receiver != null)
            {
                // higher is the signed wheel delta, loWord the key and button state flags.
                Words(m.WParam, out var higher, out var loWord);
                if ((m.Msg == WM_MOUSEHWHEEL) || (loWord == 0x0004))
                {
                    // https://social.msdn.microsoft.com/Forums/vstudio/en-US/8dc27409-e234-4c2b-82f4-42aa37cc36ad/mouseevents-leftbutton-statues-in-wheel-handling?forum=winforms
                    MouseButtons buttons = 0;
                    // After masking, only a single recognized flag selects a button; any
                    // combination matches no case and leaves buttons at none.
                    switch (loWord & 0x0F7F)
                    {
                        case 0x0001:
                            buttons = MouseButtons.Left;
                            break;
                        case 0x0010:
                            buttons = MouseButtons.XButton2;
                            break;
                        case 0x0002:
                            buttons = MouseButtons.Right;
                            break;
                        case 0x0020:
                            buttons = MouseButtons.XButton1;
                            break;
                        case 0x0040:
                            buttons = MouseButtons.Middle;
                            break;
                    }
                    // LParam carries y in its high word and x in its low word. The raw values fill
                    // both coordinate pairs, with no camera transform, unlike OnMouseWheel.
                    Words(m.LParam, out var y, out var x);
                    // The two booleans compare the whole flag word with 0x0004 and 0x0008, so each
                    // is true only when that flag is the only one set.
                    receiver(this, new VMouseEventArgs((VL.Lib.IO.MouseButtons)buttons, 0, x, y, x, y, false, loWord == 0x0004 ? true : false, loWord == 0x0008 ? true : false, higher, false, string.Empty));
                }
            }
        }

        protected override void OnPaint(CallerInfo callerInfo)
        {
            var canvas = callerInfo.Canvas;
            // Scales drawing so one unit equals one pixel at 96 dpi; at 144 dpi the factor is 1.5.
            canvas.Scale(DeviceDpi / 96f);
            // Color maps to BackColor, so the control's background color is the clear color.
            canvas.Clear(Color.ToSKColor());

            // FClearPaint exists once any clear-pattern setter has run. The rect is the visible
            // clip grown by 100 units on every side, so tiles reach past the visible edges.
            if (FClearPaint is not null)
            {
                canvas.Save();
                var rect = canvas.LocalClipBounds;
                rect.Inflate(100, 100);
                canvas.DrawRect(rect, FClearPaint);

                canvas.Restore();
            }

            // Taken after Restore, so the clip handed to the tree reflects only the DPI scale.
            RectangleF clipRect = canvas.LocalClipBounds.ToDrawingRect();

            /* release last tick material */
            FRenderActions.Clear();

            // Elements may call RenderAfter while rendering; those actions run in the loop below
            // after the whole tree, so they draw on top of it.
            Root?.FullRender(canvas, ref clipRect);

            foreach (var action in FRenderActions)
            {
                // Each action gets back the total matrix that was current when it was queued; the
                // canvas still holds the last one when base.OnPaint runs.
                canvas.SetMatrix(action.Matrix);
                action.Action(canvas);
            }

            base.OnPaint(callerInfo);
        }

        private readonly List<(SKMatrix Matrix, Action<SKCanvas> Action)> FRenderActions = new List<(SKMatrix Matrix, Action<SKCanvas> Action)>();
        /// <summary>
        /// Queues a draw callback with the canvas's current total matrix. OnPaint empties the queue
        /// at its start, so only calls made during that paint's tree render get drawn, and
        /// PrintToSvg does not replay them.
        /// </summary>
        public void RenderAfter(SKCanvas canvas, Action<SKCanvas> action)
        {
            if (action is null)
                throw new ArgumentNullException(nameof(action));

            FRenderActions.Add((canvas.TotalMatrix, action));
        }

        /// <summary>
        /// Writes the tree to an SVG file whose canvas bounds come from clipRect; FullRender gets
        /// an empty rect as clip, and no DPI scale or clear color is applied. The canvas is
        /// disposed before the stream, so it finishes writing before the file closes.
        /// </summary>
        public void PrintToSvg(string filename, System.Drawing.Rectangle clipRect)
        {
            using (var stream = new SKFileWStream(filename))
            using (var canvas = SKSvgCanvas.Create(clipRect.ToSKRect(), stream))
            {
                RectangleF clip = SKRect.Empty.ToDrawingRect();
                Root?.FullRender(canvas, ref clip);
            }
        }

        /// <summary>
        /// Yields the six layer roots that are GraphElement instances; since the properties are
        /// typed IGraphElement, the pattern checks skip null or other implementations. The cameras
        /// themselves are not included.
        /// </summary>
        IEnumerable<GraphElement> Roots
        {
            get
            {
                if (FrameRoot is GraphElement frameRootElement) yield return frameRootElement;
                if (RegionRoot is GraphElement regionRootElement) yield return regionRootElement;
                if (LinkRoot is GraphElement linkRootElement) yield return linkRootElement;
                if (SolidRoot is GraphElement solidRootElement) yield return solidRootElement;
                if (FrameViewsRoot is GraphElement frameViewsRootElement) yield return frameViewsRootElement;
                if (OverlayRoot is GraphElement overlayRootElement) yield return overlayRootElement;
            }
        }

        /// <summary>
        /// Focused elements are tried last to first, each with coordinates mapped through its
        /// nearest camera. The first one returning true ends handling, so neither base nor
        /// MouseDown runs; otherwise MouseDown gets main camera coordinates.
        /// </summary>
        protected override void OnMouseDown(MouseEventArgs e)
        {

            for (var i= FocusedElements.Count - 1; i >= 0; i--)
            {
                if(FocusedElements[i].MouseDown(e.ToVMouseEventArgs(this, GetCamera(FocusedElements[i]).LocalToView))) return;
            }
            
            base.OnMouseDown(e);
            MouseDown?.Invoke(this, e.ToVMouseEventArgs(this, Camera.LocalToView));
        }

        /// <summary>
        /// Same routing as OnMouseDown.
        /// </summary>
        protected override void OnMouseMove(MouseEventArgs e)
        {
            for (var i = FocusedElements.Count - 1; i >= 0; i--)
            {
                if (FocusedElements[i].MouseMove(e.ToVMouseEventArgs(this, GetCamera(FocusedElements[i]).LocalToView))) return;
            }
            
            base.OnMouseMove(e);
            MouseMove?.Invoke(this, e.ToVMouseEventArgs(this, Camera.LocalToView));
        }

        /// <summary>
        /// Same routing as OnMouseDown.
        /// </summary>
        protected override void OnMouseUp(MouseEventArgs e)
        {
            for (var i = FocusedElements.Count - 1; i >= 0; i--)
            {
                if (FocusedElements[i].MouseUp(e.ToVMouseEventArgs(this, GetCamera(FocusedElements[i]).LocalToView))) return;
            }
            
            base.OnMouseUp(e);
            MouseUp?.Invoke(this, e.ToVMouseEventArgs(this, Camera.LocalToView));
        }

        /// <summary>
        /// Same routing as OnMouseDown; focused elements see wheel input before the public event.
        /// </summary>
        protected override void OnMouseWheel(MouseEventArgs e)
        {
            for (var i = FocusedElements.Count - 1; i >= 0; i--)
            {
                if (FocusedElements[i].MouseWheel(e.ToVMouseEventArgs(this, GetCamera(FocusedElements[i]).LocalToView))) return;
            }
            
            base.OnMouseWheel(e);
            MouseWheel?.Invoke(this, e.ToVMouseEventArgs(this, Camera.LocalToView));
        }

        /// <summary>
        /// Walks from the element itself up through GraphElement parents and returns the first
        /// Camera found, so overlay elements map through OverlayCamera. An element under no camera
        /// falls back to the main Camera.
        /// </summary>
        private Camera GetCamera(GraphElement e)
        {
            while(e!=null)
            {
                if (e is Camera camera)
                    return camera;
                e = e.Parent as GraphElement;
            }
            return Camera;
        }

        /// <summary>
        /// While any element has focus, every key counts as an input key, so WinForms delivers
        /// navigation keys such as arrows and Tab to OnKeyDown instead of moving focus.
        /// </summary>
        protected override void OnPreviewKeyDown(PreviewKeyDownEventArgs e)
        {
            if (HasFocus)
            {
                e.IsInputKey = true;
            }
            else base.OnPreviewKeyDown(e);
        }

        /// <summary>
        /// Unlike mouse input, every focused element receives the key and return values are
        /// ignored; base and KeyDown run only when nothing has focus.
        /// </summary>
        protected override void OnKeyDown(KeyEventArgs e)
        {
            if (FocusedElements.Count > 0)
            {
                for (var i = FocusedElements.Count - 1; i >= 0; i--)
                {
                    FocusedElements[i].KeyDown(e.ToVKeyEventArgs());
                }
            }
            else
            {
                base.OnKeyDown(e);
                KeyDown?.Invoke(this, e.ToVKeyEventArgs());
            }
        }

        /// <summary>
        /// Same routing as OnKeyDown: all focused elements receive it, and the public event fires
        /// only with no focus.
        /// </summary>
        protected override void OnKeyUp(KeyEventArgs e)
        {
            if (FocusedElements.Count > 0)
            {
                for (var i = FocusedElements.Count - 1; i >= 0; i--)
                {
                    FocusedElements[i].KeyUp(e.ToVKeyEventArgs());
                }
            }
            else
            {
                base.OnKeyUp(e);
                KeyUp?.Invoke(this, e.ToVKeyEventArgs());
            }
        }

        /// <summary>
        /// Stops at the first focused element that handles the character and marks the WinForms
        /// event handled. If none does, KeyPress still does not fire, because it fires only with no
        /// focused elements.
        /// </summary>
        protected override void OnKeyPress(KeyPressEventArgs e)
        {
            if (FocusedElements.Count > 0)
            {
                for (var i = FocusedElements.Count - 1; i >= 0; i--)
                {
                    if (FocusedElements[i].KeyPress(e.ToVKeyPressEventArgs()))
                    {
                        e.Handled = true;
                        break;
                    }
                }
            }
            else
            {
                base.OnKeyPress(e);
                KeyPress?.Invoke(this, e.ToVKeyPressEventArgs());
            }
        }

        /// <summary>
        /// Drag events bypass FocusedElements and always reach the public events with main camera
        /// coordinates.
        /// </summary>
        protected override void OnDragEnter(DragEventArgs drgevent)
        {
            base.OnDragEnter(drgevent);
            DragEnter?.Invoke(this, drgevent.ToVMouseEventArgs(this, Camera.LocalToView));
        }

        protected override void OnDragOver(DragEventArgs drgevent)
        {
            base.OnDragOver(drgevent);
            DragOver?.Invoke(this, drgevent.ToVMouseEventArgs(this, Camera.LocalToView));
        }

        /// <summary>
        /// DragLeave carries no position, so the plain EventArgs is passed on.
        /// </summary>
        protected override void OnDragLeave(EventArgs e)
        {
            base.OnDragLeave(e);
            DragLeave?.Invoke(this, e);
        }

        protected override void OnDragDrop(DragEventArgs drgevent)
        {
            base.OnDragDrop(drgevent);
            DragDrop?.Invoke(this, drgevent.ToVMouseEventArgs(this, Camera.LocalToView));
        }

        #endregion

        /// <summary>
        /// Maps a control-space point through the main camera only, not the overlay camera.
        /// </summary>
        public PointF PointToCanvas(PointF point)
        {
            return Camera.LocalToView(point);
        }

        /// <summary>
        /// Each factory returns a new element bound to this editor.
        /// </summary>
        public IRectangle CreateRectangle()
        {
            return new Rectangle(this);
        }

        public IPath CreatePath()
        {
            return new Path(this);
        }

        public IPolygon CreatePolygon()
        {
            return new Polygon(this);
        }

        public IPolyLineDrawing CreatePolyLineDrawing()
        {
            return new PolyLineDrawing(this);
        }

        public ICircle CreateCircle()
        {
            return new Circle(this);
        }

        public IText CreateText(string caption)
        {
            return new Text(this, caption);
        }

        /// <summary>
        /// The cast throws InvalidCastException when svg is not an SKSvg.
        /// </summary>
        public ISvg CreateSvg(object svg)
        {
            return new Svg(this, (SKSvg)svg);
        }

        public IBitmap CreateBitmap(string filename)
        {
            return new VL.GraphicalEditor.Skia.Bitmap(this, filename);
        }

        public IGeneralPurposeElement CreateGeneralPurposeElement()
        {
            return new GeneralPurposeElement(this);
        }

        /// <summary>
        /// Assigned once in the constructor; Clear calls Clear on them but never replaces them.
        /// </summary>
        public IGraphElement FrameRoot { get; private set; }
        public IGraphElement RegionRoot { get; private set; }
        public IGraphElement SolidRoot { get; private set; }
        public IGraphElement LinkRoot { get; private set; }
        public IGraphElement FrameViewsRoot { get; private set; }
        public IGraphElement OverlayRoot { get; private set; }

        public Color Color { get { return BackColor; } set { BackColor = value; } }

        /// <summary>
        /// Explicit ICanvas members expose the view matrices of the two cameras.
        /// </summary>
        Matrix ICanvas.Camera => Camera!.ViewMatrix;
        Matrix ICanvas.OverlayCamera => OverlayCamera!.ViewMatrix;
        /// <summary>
        /// Element 0 is the horizontal scale of the view matrix; with no rotation or skew this is
        /// the zoom, for example 2 at 200 percent.
        /// </summary>
        public float ZoomFactor => Camera!.ViewMatrix.Elements[0];

        /// <summary>
        /// Reading Handle creates the window handle if the control has none yet.
        /// </summary>
        public IntPtr ParentHandle => Handle;

        public object ClearPattern
        {
            // The cast throws InvalidCastException for anything but an SKPath; each setter
            // rebuilds the paint at once.
            set { FClearPattern = (SKPath)value; UpdateClearPaint(); }
        }

        public Color ClearPatternColor
        {
            set { FClearPatternColor = value.ToSKColor(); UpdateClearPaint(); }
        }

        public bool ClearFill
        {
            set { FClearFill = value; UpdateClearPaint(); }
        }

        private SKPath? FClearPattern;
        private SKColor FClearPatternColor;
        private bool FClearFill;
        private SKPaint? FClearPaint;
        private System.ComponentModel.IContainer? components;

        public bool HasFocus => FocusedElements.Count > 0;

        /// <summary>
        /// Runs after any of the three setters. It disposes the old paint, then tiles FClearPattern
        /// with Create2DPath on a lattice the size of the pattern's bounds, so a 10 by 10 pattern
        /// repeats every 10 units. The style switches between fill and stroke.
        /// </summary>
        void UpdateClearPaint()
        {
            if (FClearPaint is not null)
            {
                FClearPaint.Dispose();
                FClearPaint = null;
            }

            FClearPaint = new SKPaint();
            FClearPaint.Color = FClearPatternColor;

            if (FClearPattern is not null)
            {
                var matrix = SKMatrix.CreateScale(FClearPattern.Bounds.Width, FClearPattern.Bounds.Height);
                FClearPaint.PathEffect = SKPathEffect.Create2DPath(matrix, FClearPattern);
            }
            else
            {
                FClearPaint.PathEffect = null;
            }

            FClearPaint.Style = FClearFill ? SKPaintStyle.Fill : SKPaintStyle.Stroke;
            FClearPaint.IsAntialias = true;
        }

        /// <summary>
        /// Shifts the view by delta; unlike PanTo it does not call Invalidate.
        /// </summary>
        public void PanCamera(PointF delta)
        {
            Camera!.TranslateViewBy(delta.X, delta.Y);
            CameraChanged?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Keeps scale and rotation (elements 0 to 3) and replaces the translation with the negated
        /// target. For example, target (50, 20) gives offsets (-50, -20) whatever the zoom.
        /// </summary>
        public void PanTo(PointF target)
        {
            var currMatrix = Camera!.ViewMatrix;
            var ptIndepMatrix = new Matrix(currMatrix.Elements[0], currMatrix.Elements[1], currMatrix.Elements[2], currMatrix.Elements[3], -target.X, -target.Y);
            Camera.ViewMatrix = ptIndepMatrix;
            CameraChanged?.Invoke(this, EventArgs.Empty);
            Invalidate();
        }

        public void ZoomTo(float zoom, PointF target)
        {
            // The target is mapped into view space like in ZoomCamera and the view is scaled around
            // it to reach zoom, so the current pan is kept.
            var center = Camera!.LocalToView(target);
            // Scaling by the ratio reaches the requested zoom: going from 2 to 4 scales by 2. No
            // range limit applies here, unlike ZoomCamera.
            Camera.ScaleViewBy(zoom / ZoomFactor, center.X, center.Y);
            CameraChanged?.Invoke(this, EventArgs.Empty);
            Invalidate();
        }

        public void ZoomCamera(float scaleDelta, PointF scaleCenter)
        {
            scaleCenter = Camera!.LocalToView(scaleCenter);

            var newZoomAfterScaling = ZoomFactor * scaleDelta;

            // Zoom stays strictly between 0.06 and 100: at zoom 95 a delta of 1.1 would give 104.5
            // and is ignored. CameraChanged is still raised, and this method does not call
            // Invalidate.
            if (newZoomAfterScaling > 0.06 && newZoomAfterScaling < 100f)
            { 
                Camera.ScaleViewBy(scaleDelta, scaleCenter.X, scaleCenter.Y);
            }

            CameraChanged?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Scales the overlay camera about its origin; it raises no event and does not invalidate.
        /// </summary>
        public void ZoomOverlay(float scaleDelta)
        {
            OverlayCamera!.ScaleViewBy(scaleDelta, 0, 0);
        }

        /// <summary>
        /// Empties the six layers; the cameras and their view matrices stay as they are.
        /// </summary>
        public void Clear()
        {
            foreach (var root in Roots)
            {
                root.Clear();
            }
        }

        /// <summary>
        /// Refresh repaints right away; Invalidate only schedules a paint.
        /// </summary>
        void ICanvas.Draw(bool force)
        {
            if (force)
                this.Refresh();
            else
                this.Invalidate();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Sets the default size inside Suspend/ResumeLayout; passing false skips an immediate
        /// layout pass.
        /// </summary>
        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // GraphEditor
            // 
            this.Size = new System.Drawing.Size(721, 336);
            this.ResumeLayout(false);
        }
    }
}
