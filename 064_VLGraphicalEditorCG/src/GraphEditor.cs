/*
 * Hosts a WinForms control that draws a tree of graph elements through Direct2D and exposes it as
 * an ICanvas. A hidden root holds the camera, which carries the region, link and solid layers. An
 * overlay layer sits outside the camera and so ignores pan and zoom. Element changes bubble up as
 * invalidations that end in a repaint, where Draw clears the target and renders the tree from the
 * root. Mouse input is forwarded with the camera's inverse mapping, and colors and fonts are
 * converted once and cached for the elements.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

using VL.Core.Viewer;
using VL.Core.Viewer.GraphicalEditor;

using CrossGraphics;

using Color = System.Drawing.Color;
using Font = System.Drawing.Font;

namespace VL.GraphicalEditor.CG
{
    public partial class GraphEditor : UserControl, ICanvas
    {
        readonly Camera camera;
        readonly GraphElement root;
        /// <summary>
        /// Maps control pixels to canvas coordinates; it is handed along when mouse events are
        /// converted.
        /// </summary>
        Func<PointF, PointF> FControlToPatch;

        protected IGraphElement FRegionRoot;
        protected IGraphElement FSolidRoot;
        protected IGraphElement FLinkRoot;
        protected IGraphElement FOverlayRoot;

        /// <summary>
        /// Converted colors keyed by the WinForms color. Entries are added on first use and never
        /// removed here.
        /// </summary>
        readonly Dictionary<Color, CrossGraphics.Color> colorCache = new Dictionary<Color, CrossGraphics.Color>();
        readonly Dictionary<Font, CrossGraphics.Font> fontCache = new Dictionary<Font, CrossGraphics.Font>();

        public event EventHandler<VMouseEventArgs> MouseDown;
        public event EventHandler<VMouseEventArgs> MouseMove;
        public event EventHandler<VMouseEventArgs> MouseUp;
        public event EventHandler<VMouseEventArgs> MouseWheel;
        public event EventHandler<VMouseEventArgs> MouseHWheel;
        public event EventHandler<VKeyEventArgs> KeyDown;
        public event EventHandler<VKeyEventArgs> KeyUp;
        public event EventHandler<VKeyPressEventArgs> KeyPress;

        /// <summary>
        /// Counts WinForms child controls, not graph elements.
        /// </summary>
        public bool IsEmpty => this.Controls.Count == 0;

        public GraphEditor()
        {
            InitializeComponent();
            // Selectable together with TabStop lets the control take focus, which it needs to
            // receive the key events forwarded below.
            SetStyle(ControlStyles.Selectable, true);
            TabStop = true;

            // Hiding the root only suppresses its own circle. FullRender still draws the children
            // of invisible elements, and the same holds for the hidden layer roots below.
            root = new Circle(this);
            root.Visible = false;
            camera = new Camera(this);
            root.Add(camera);

            FRegionRoot = this.CreateCircle();
            FSolidRoot = this.CreateCircle();
            FLinkRoot = this.CreateCircle();
            FRegionRoot.Visible = false;
            FSolidRoot.Visible = false;
            FLinkRoot.Visible = false;

            // Children render in list order, so links are drawn first and end up behind regions
            // and solids.
            camera.Add(FLinkRoot);
            camera.Add(FRegionRoot);
            camera.Add(FSolidRoot);

            // The overlay hangs off the root rather than the camera, so it stays in control pixels
            // whatever the pan or zoom.
            FOverlayRoot = this.CreateCircle();
            FOverlayRoot.Visible = false;
            root.Add(FOverlayRoot);

            FControlToPatch = camera.LocalToView;

            // Forces the window handle to exist, since the Direct2D target is bound to it.
            CreateControl();
        }

        protected override void OnLoad(EventArgs e)
        {
            // The render target is created here rather than in the constructor. Until then
            // graphics is null, which OnClientSizeChanged checks for.
            ResetGraphics();

            base.OnLoad(e);
        }

        void ResetGraphics()
        {
            // Disposes any previous target first, so calling this again after a device error
            // replaces the target rather than keeping two.
            if (graphics != null)
            {
                graphics.Dispose();
                graphics = null;
            }

            graphics = new Direct2DGraphics(Handle, ClientSize.Width, ClientSize.Height);
            graphics.RenderTarget.TextAntialiasMode = SharpDX.Direct2D1.TextAntialiasMode.Cleartype;
        }

        protected override void OnClientSizeChanged(EventArgs e)
        {
            // Resizes the existing window target in place instead of recreating it.
            if (graphics != null)
                (graphics.RenderTarget as SharpDX.Direct2D1.WindowRenderTarget).Resize(new SharpDX.Size2(ClientSize.Width, ClientSize.Height));

            base.OnClientSizeChanged(e);
        }

        /// <summary>
        /// Left empty so WinForms does not erase the background; Draw clears the whole target with
        /// the canvas color instead.
        /// </summary>
        protected override void OnPaintBackground(PaintEventArgs e)
        {
        }

        readonly System.Diagnostics.Stopwatch stopwatch = new System.Diagnostics.Stopwatch();

        protected override void OnPaint(PaintEventArgs e)
        {
            stopwatch.Reset();
            stopwatch.Start();

            try
            {
                Draw();
            }
            catch (SharpDX.SharpDXException)
            {
                // On a Direct2D error the target is rebuilt and drawing is tried once more. A
                // second failure propagates out of OnPaint.
                ResetGraphics();
                Draw();
            }

            System.Diagnostics.Trace.TraceInformation("Rendering took {0} ms", stopwatch.ElapsedMilliseconds);
            base.OnPaint(e);
        }

        private void Draw()
        {
            graphics.BeginDrawing();
            try
            {
                // c is the converted form of Color, refreshed by the Color setter.
                graphics.Clear(c);
                root.FullRender(graphics);
            }
            finally
            {
                // EndDrawing runs even when rendering throws, keeping Begin and End paired for the
                // next frame.
                graphics.EndDrawing();
            }
        }

        /// <summary>
        /// Yields only the roots that are GraphElements, in region, link, solid, overlay order;
        /// Clear empties each of them.
        /// </summary>
        IEnumerable<GraphElement> Roots
        {
            get
            {
                if (RegionRoot is GraphElement region) yield return region;
                if (LinkRoot is GraphElement link) yield return link;
                if (SolidRoot is GraphElement solid) yield return solid;
                if (OverlayRoot is GraphElement overlay) yield return overlay;
            }
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            // The camera's control-to-canvas mapping goes with the conversion so subscribers work
            // in canvas space. The other mouse handlers follow the same pattern.
            if (MouseDown != null)
                MouseDown(this, e.ToVMouseEventArgs(FControlToPatch));

            base.OnMouseDown(e);
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            if (MouseMove != null)
                MouseMove(this, e.ToVMouseEventArgs(FControlToPatch));

            base.OnMouseMove(e);
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            if (MouseUp != null)
                MouseUp(this, e.ToVMouseEventArgs(FControlToPatch));

            base.OnMouseUp(e);
        }

        protected override void OnMouseWheel(MouseEventArgs e)
        {
            if (MouseWheel != null)
                MouseWheel(this, e.ToVMouseEventArgs(FControlToPatch));

            base.OnMouseWheel(e);
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            // Key events carry no position, so no mapping is passed.
            if (KeyDown != null)
                KeyDown(this, e.ToVKeyEventArgs());

            base.OnKeyDown(e);
        }

        protected override void OnKeyUp(KeyEventArgs e)
        {
            if (KeyUp != null)
                KeyUp(this, e.ToVKeyEventArgs());

            base.OnKeyUp(e);
        }

        protected override void OnKeyPress(KeyPressEventArgs e)
        {
            if (KeyPress != null)
                KeyPress(this, e.ToVKeyPressEventArgs());

            base.OnKeyPress(e);
        }

        /// <summary>
        /// Undoes the camera's pan and zoom, turning a control point into canvas coordinates.
        /// </summary>
        public PointF PointToCanvas(PointF point)
        {
            return camera.LocalToView(point);
        }

        public IRectangle CreateRectangle()
        {
            return new Rectangle(this);
        }

        public IPolygon CreatePolygon()
        {
            return new Polygon(this);
        }

        public ICircle CreateCircle()
        {
            return new Circle(this);
        }

        public IText CreateText(string caption)
        {
            return new Text(this, caption);
        }

        public IGraphElement RegionRoot => FRegionRoot;

        public IGraphElement SolidRoot => FSolidRoot;

        public IGraphElement LinkRoot => FLinkRoot;

        public IGraphElement OverlayRoot => FOverlayRoot;

        Color color;
        CrossGraphics.Color c;

        public Color Color
        {
            get { return color; }
            set
            {
                if (color != value)
                {
                    color = value;
                    // Converted once here so that Draw can clear with the cached value every
                    // frame.
                    c = GetColor(value);
                    Invalidate();
                }
            }
        }

        /// <summary>
        /// Returns the live matrix object, so changes made through it alter the view directly.
        /// </summary>
        Matrix ICanvas.Camera => camera.ViewMatrix;
        /// <summary>
        /// Element 0 is the x scale. With the uniform scaling ZoomCamera applies, it equals the
        /// zoom, for example 2 after zooming by 2 from identity.
        /// </summary>
        public float ZoomFactor => camera.ViewMatrix.Elements[0];

        public IntPtr ParentHandle => Handle;

        public void PanCamera(PointF delta)
        {
            // The delta is in canvas units because the translation is prepended. At zoom 2, a
            // delta of 5 moves the content 10 pixels.
            camera.TranslateViewBy(delta.X, delta.Y);
            Invalidate();
        }

        public void PanTo(PointF target)
        {
        }

        public void ZoomTo(float zoom, PointF target)
        {
        }

        public void ZoomCamera(float scaleDelta, PointF scaleCenter)
        {
            // The center arrives in control pixels and is mapped into canvas space first, since
            // ScaleViewBy works in canvas coordinates. That keeps the point under the cursor
            // fixed.
            scaleCenter = camera.LocalToView(scaleCenter);
            camera.ScaleViewBy(scaleDelta, scaleCenter.X, scaleCenter.Y);
            Invalidate();
        }

        public void ZoomOverlay(float scaleDelta)
        {
        }

        public void Clear()
        {
            foreach (var group in Roots)
            {
                group.Clear();
            }
            Invalidate();
        }

        public void ShowToolTip(PointF tipPoint, string tip)
        {
            if (!Visible)
                return;

            // HideToolTip deactivates the tooltip, so it is switched back on here before showing.
            if (!FToolTip.Active)
            {
                FToolTip.Active = true;
            }
            // The tip point is taken in control pixels and truncated, not rounded, to whole
            // pixels.
            FToolTip.Show(tip, this, new Point((int)tipPoint.X, (int)tipPoint.Y));
        }

        public void UpdateToolTip(string tip)
        {
            FToolTip.SetToolTip(this, tip);
        }

        public void HideToolTip()
        {
            FToolTip.Active = false;
        }

        private void GraphEditor_ParentChanged(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Records whether this control hid the cursor. This keeps Cursor.Hide and Cursor.Show
        /// paired, since Windows counts them.
        /// </summary>
        bool FCursorHidden;

        public void HideCursor()
        {
            if (!FCursorHidden)
            {
                Cursor.Hide();
                FCursorHidden = true;
            }
        }

        public void ShowCursor()
        {
            if (FCursorHidden)
            {
                Cursor.Show();
                FCursorHidden = false;
            }
        }

        Direct2DGraphics graphics;
        public IGraphics Graphics => this.graphics;

        protected override void OnLostFocus(EventArgs e)
        {
            base.OnLostFocus(e);
            // Restores the cursor when focus leaves, so it does not stay hidden over other
            // windows.
            ShowCursor();
        }

        internal CrossGraphics.Color GetColor(Color color)
        {
            // Converts by the R, G, B and A bytes and caches the result, so elements sharing a
            // color share one converted instance.
            if (!colorCache.TryGetValue(color, out CrossGraphics.Color c))
            {
                c = new CrossGraphics.Color(color.R, color.G, color.B, color.A);
                colorCache.Add(color, c);
            }
            return c;
        }

        internal CrossGraphics.Font GetFont(Font font)
        {
            if (!fontCache.TryGetValue(font, out var f))
            {
                // Needs graphics to exist already, because the point size is turned into pixels
                // through its Direct2D factory. Only the family name and the bold flag carry over;
                // every other style becomes Regular.
                var pixelSize = DwFactoryEx.PointsToPixel(graphics.D2DFactory, font.SizeInPoints);
                f = new CrossGraphics.Font(font.FontFamily.Name, font.Bold ? FontOptions.Bold : FontOptions.Regular, pixelSize);
                fontCache.Add(font, f);
            }
            return f;
        }

        public Point PointToScreen(PointF canvasPoint)
        {
            // The point is truncated to whole pixels and treated as a control point; the camera
            // transform is not applied.
            return base.PointToScreen(new Point((int)canvasPoint.X, (int)canvasPoint.Y));
        }

        public PointF PointToCanvas(Point sceenPoint)
        {
            // Converts a screen point to control pixels only. Unlike the PointF overload, this
            // does not undo the camera transform.
            return this.PointToClient(sceenPoint);
        }

        void ICanvas.Draw()
        {
            // Update paints any invalidated area right away rather than waiting for the message
            // loop.
            this.Update();
        }
    }
}
