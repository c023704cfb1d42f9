/*
 * A WinForms control that serves as the drawing canvas: it owns a tree of GraphElement nodes and
 * repaints it by calling FullRender on the root, which draws each node and then its children in
 * list order. The constructor builds the tree: an invisible root holds the Camera, whose link,
 * region and solid layers are drawn under the pan/zoom matrix, followed by an overlay layer drawn
 * last and outside the camera. Elements request repaints through the editor's Invalidate, which
 * coalesces them until OnPaint. Mouse and key input is re-raised as V-events, with mouse positions
 * converted through the camera.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

using VL.Core.Viewer;
using VL.Core.Viewer.GraphicalEditor;
using System.Diagnostics;

namespace VL.GraphicalEditor.Desktop
{
    public class GraphEditor : Control, ICanvas
    {
        /// <summary>
        /// Camera sits between Root and the three content layers, so only those layers are affected
        /// by pan and zoom.
        /// </summary>
        private readonly Camera Camera;
        private readonly GraphElement Root;
        /// <summary>
        /// Handed to every mouse event conversion; it is bound to Camera.LocalToView, so handlers
        /// receive canvas coordinates instead of control pixels.
        /// </summary>
        private Func<PointF, PointF> FControlToPatch;
        private System.ComponentModel.IContainer components = null;

        #region Events

        /// <summary>
        /// These events hide the Control events of the same name for code holding a GraphEditor
        /// reference; Control's own events still fire from the base On… calls below.
        /// </summary>
        public event EventHandler<VMouseEventArgs> MouseDown;
        public event EventHandler<VMouseEventArgs> MouseMove;
        public event EventHandler<VMouseEventArgs> MouseUp;

        public event EventHandler<VMouseEventArgs> MouseWheel;
        public event EventHandler<VMouseEventArgs> MouseHWheel;

        public event EventHandler<VKeyEventArgs> KeyDown;
        public event EventHandler<VKeyEventArgs> KeyUp;

        public event EventHandler<VKeyPressEventArgs> KeyPress;

        #endregion
        
        public GraphEditor()
            : base()
        {
            InitializeComponent();

            // Double buffering together with UserPaint and AllPaintingInWmPaint makes all drawing
            // happen in OnPaint into an off-screen buffer, which avoids flicker on whole-control
            // repaints; Selectable lets the control take focus so it receives key events.
            DoubleBuffered = true;

            SetStyle(ControlStyles.Selectable, true);
            SetStyle(ControlStyles.UserPaint, true);
            SetStyle(ControlStyles.AllPaintingInWmPaint, true);



            // Visible = false only suppresses this node's own circle; FullRender still walks its
            // children, so everything beneath it is drawn.
            Root = new Circle(this) { Visible = false };
            Camera = new Camera(this);
            Root.Add(Camera);
            


            RegionRoot = CreateCircle();
            SolidRoot = CreateCircle();
            LinkRoot = CreateCircle();

            // As with Root, each layer hides only its own placeholder circle, not the elements
            // added to it.
            RegionRoot.Visible = false;
            SolidRoot.Visible = false;
            LinkRoot.Visible = false;

            // the ordering within a parent determines drawing order: first is behind, last infront
            Camera.Add(LinkRoot);
            // Links are added first, so regions and then solids are painted over them.
            Camera.Add(RegionRoot);
            Camera.Add(SolidRoot);

            OverlayRoot = CreateCircle();
            OverlayRoot.Visible = false;
            // Added to Root after Camera, so the overlay is painted above all layers and in
            // control coordinates, unaffected by pan or zoom.
            Root.Add(OverlayRoot);

            FControlToPatch = Camera.LocalToView;
        }
      
        public bool IsEmpty
        {
            // Counts WinForms child controls, not graph elements, so adding elements to the layers
            // does not change it.
            get { return Controls.Count == 0; }
        }

        bool FInvalidated;

        /// <summary>
        /// Records a pending change and asks Windows for a paint once, and OnPaint clears the flag.
        /// This hides Control.Invalidate for calls made through a GraphEditor reference.
        /// </summary>
        public void Invalidate()
        {
            if (!FInvalidated)
            {
                FInvalidated = true;
                base.Invalidate();
            }
        }
        protected override void OnPaint(PaintEventArgs e)
        {
            // Cleared before rendering, so any change made while painting requests one more paint
            // instead of being swallowed by the flag.
            FInvalidated = false;

            var p = new Stopwatch();
            p.Start();

            // FullRender works with floating-point bounds, so the integer clip rectangle is
            // converted once here and handed down the tree by reference.
            var clipRect = new RectangleF(e.ClipRectangle.Location, e.ClipRectangle.Size);
            var graphics = e.Graphics;
            Root.FullRender(graphics, ref clipRect);

            base.OnPaint(e);
        }

        /// <summary>
        /// Yields the four layer nodes in the order region, link, solid, overlay; Clear uses it to
        /// empty every layer.
        /// </summary>
        IEnumerable<GraphElement> Roots { 
            get
            {
                var region = RegionRoot as GraphElement;
                if (region != null)
                    yield return region;

                var link = LinkRoot as GraphElement;
                if (link != null)
                    yield return link;

                var solid = SolidRoot as GraphElement;
                if (solid != null)
                    yield return solid;

                var overlay = OverlayRoot as GraphElement;
                if (overlay != null)
                    yield return overlay;
            } 
        }

        #region Interaction

        protected override void OnMouseDown(MouseEventArgs e)
        {
            // Taking focus on click routes the following key events to this control.
            Focus();

            // The handler is copied to a local first, so an unsubscribe between the null check and
            // the call cannot leave it null.
            var d = MouseDown;
            if (d != null)
                d.Invoke(this, e.ToVMouseEventArgs(FControlToPatch));

            base.OnMouseDown(e);
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            var d = MouseMove;
            if (d != null)
                d.Invoke(this, e.ToVMouseEventArgs(FControlToPatch));

            base.OnMouseMove(e);
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            var d = MouseUp;
            if (d != null)
                d.Invoke(this, e.ToVMouseEventArgs(FControlToPatch));

            base.OnMouseUp(e);
        }

        protected override void OnMouseWheel(MouseEventArgs e)
        {
            var d = MouseWheel;
            if (d != null)
                d.Invoke(this, e.ToVMouseEventArgs(FControlToPatch));

            base.OnMouseWheel(e);
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            // Key events carry no position, so no conversion through the camera is needed.
            var d = KeyDown;
            if (d != null)
                d.Invoke(this, e.ToVKeyEventArgs());

            base.OnKeyDown(e);
        }

        protected override void OnKeyUp(KeyEventArgs e)
        {
            var d = KeyUp;
            if (d != null)
                d.Invoke(this, e.ToVKeyEventArgs());

            base.OnKeyUp(e);
        }

        protected override void OnKeyPress(KeyPressEventArgs e)
        {
            var d = KeyPress;
            if (d != null)
                d.Invoke(this, e.ToVKeyPressEventArgs());

            base.OnKeyPress(e);
        }

        #endregion

        #region ICanvas

        public PointF PointToCanvas(PointF point)
        {
            // Same mapping the mouse events use: a control pixel goes through the camera's
            // inverted view matrix into canvas coordinates.
            return Camera.LocalToView(point);
        }

        public IRectangle CreateRectangle()
        {
            // Inside this namespace Rectangle names the graph element class, not
            // System.Drawing.Rectangle. Created elements have no parent and are not drawn until
            // added to one of the layers.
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

        #endregion

        #region static canvas parts

        public IGraphElement RegionRoot { get; private set; }
        public IGraphElement SolidRoot { get; private set; }
        public IGraphElement LinkRoot { get; private set; }
        public IGraphElement OverlayRoot { get; private set; }

        #endregion

        #region IWPFHostableControl

        public Color Color
        {
            get { return BackColor; }
            set { BackColor = value; }
        }

        System.Drawing.Drawing2D.Matrix ICanvas.Camera
        {
 	        get { return Camera.ViewMatrix; }
        }

        public float ZoomFactor
        {
            // This is M11 of the matrix; the camera only translates and scales uniformly, and
            // prepended translations leave M11 alone, so it equals the product of all zoom steps,
            // e.g. two ZoomCamera(2, …) calls give 4.
            get { return Camera.ViewMatrix.Elements[0]; }
        }

        public IntPtr ParentHandle
        {
            // Reading Handle creates the window handle if it does not exist yet.
            get { return this.Handle; }
        }

        public void PanCamera(PointF delta)
		{
			// The translation is prepended, so delta is in canvas units: at zoom 2 with no other
			// change, a delta of (10, 0) moves the content 20 pixels right.
			Camera.TranslateViewBy(delta.X, delta.Y);
		}
        public void PanTo(PointF target)
		{
		}

        public void ZoomTo(float zoom, PointF target)
		{
		}

        public void ZoomCamera(float scaleDelta, PointF scaleCenter)
		{
			// ScaleViewBy pivots in canvas coordinates, so the control-space center is converted
			// first; the canvas point under it then stays put, e.g. at zoom 1 with no pan,
			// ZoomCamera(2, (100, 50)) keeps (100, 50) fixed and moves canvas point (110, 50) to
			// pixel (120, 50).
			scaleCenter = Camera.LocalToView(scaleCenter);
			Camera.ScaleViewBy(scaleDelta, scaleCenter.X, scaleCenter.Y);
		}

        public void ZoomOverlay(float scaleDelta)
        {
        }

        public void Clear()
        {
            // Only the layers' children are removed; the layer nodes themselves stay attached
            // under Root and Camera.
            foreach (var root in Roots)
                root.Clear();
        }

        void ICanvas.Draw()
        {
            // Control.Update paints any already invalidated area right away instead of waiting for
            // the next paint message.
            Update();
        }

        #endregion

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.SuspendLayout();
            this.Size = new System.Drawing.Size(721, 336);
            this.ResumeLayout(false);
        }
    }

    /// <summary>
    /// Base node of the element tree: it holds a position relative to its parent, appearance,
    /// visibility and an ordered child list whose order is the drawing order, and exposes
    /// collection members over that list. Every visible change goes to Editor.Invalidate, which
    /// repaints the whole control.
    /// </summary>
    public abstract class GraphElement : IGraphElement
    {
        public readonly GraphEditor Editor;
        GraphElement parent = null;
        /// <summary>
        /// Created on first access through Children; FullRender and InvalidateGlobalPosition read
        /// the field directly, so leaf nodes never allocate a list.
        /// </summary>
        List<GraphElement> children = null;
        Brush brush;
        Pen pen;
        IStyle style;
        PointF position;
        /// <summary>
        /// Cache of Position summed over all ancestors; null means it must be recomputed on the
        /// next read.
        /// </summary>
        PointF? globalPosition;


        public abstract SizeF Size { get; }
        protected abstract void Render(Graphics graphics);

        #region Interaction Events

        public event EventHandler<VMouseEventArgs> MouseEnter;
        public event EventHandler<VMouseEventArgs> MouseLeave;
        public event EventHandler<VMouseEventArgs> MouseDown;
        public event EventHandler<VMouseEventArgs> MouseMove;
        public event EventHandler<VMouseEventArgs> MouseUp;

        #endregion


        public GraphElement(GraphEditor g)
        {
            Editor = g;
            // Every element starts with a black outline; going through the setter also requests a
            // repaint.
            Pen = Pens.Black;
        }

        public IGraphElement Parent { get { return parent; } }
        public List<GraphElement> Children
        {
            get
            {
                if (children == null)
                    children = new List<GraphElement>();

                return children;
            }
        }

        bool isVisible = true;

        public void Invalidate()
        {
           // Repaints the entire editor; there is no per-element dirty region.
           Editor.Invalidate();
        }

        public virtual Brush Brush
        {
            get { return brush; }
            set
            {
                if (!ReferenceEquals(brush, value))
                {
                    brush = value;
                    Invalidate();
                }
            }
        }

        public virtual Pen Pen
        {
            get { return pen; }
            set
            {
                if (!ReferenceEquals(pen, value))
                {
                    pen = value;
                    Invalidate();
                }
            }
        }

        public virtual IStyle Style
        {
            get { return style; }
            set
            {
                if (!ReferenceEquals(style, value))
                {
                    style = value;
                    // A style copies its Stroke and Fill into Pen and Brush; later Pen or Brush
                    // assignments override them without touching Style.
                    Pen = value.Stroke;
                    Brush = value.Fill;
                    Invalidate();
                }
            }
        }

        public bool Visible
        {
            // Only gates this element's own drawing; its children are rendered regardless.
            get { return isVisible; }
            set
            {
                if (value != isVisible)
                {
                    isVisible = value;
                    Invalidate();
                }
            }
        }

        public object Tag { get; set; }

        public bool Pickable { set { } }

        public PointF Position
        {
            get { return position; }
            set
            {
                // Position is relative to the parent, so changing it makes the cached global
                // position of this node and of every descendant stale.
                if (value != position)
                {
                    position = value;
                    InvalidateGlobalPosition();
                    Invalidate();
                }
            }
        }

        public PointF GlobalPosition
        {
            get
            {
                // Computed lazily by adding the parent's global position, e.g. an element at (10,
                // 20) under a parent at global (5, 5) gets (15, 25). The camera matrix is not part
                // of this sum.
                if (!globalPosition.HasValue)
                {
                    if (parent != null)
                    {
                        var parentPosition = parent.GlobalPosition;
                        globalPosition = new PointF(parentPosition.X + position.X, parentPosition.Y + position.Y);
                    }
                    else
                    {
                        globalPosition = position;
                    }
                }
                return globalPosition.Value;
            }
        }

        void InvalidateGlobalPosition()
        {
            globalPosition = null;
            if (children != null)
            {
                foreach (var child in children)
                {
                    // A node's value is only cached after its parent's, because GlobalPosition
                    // fills the parent first, so an uncached child has no cached descendants and
                    // the recursion can stop there.
                    if (child.globalPosition.HasValue)
                       child. InvalidateGlobalPosition();
                }
            }
        }

        public PointF GlobalMiddle
        {
            get
            {
                return GlobalBounds.GetCenter();
            }
        }

        public RectangleF GlobalBounds
        {
            get
            {
                // Uses the same tree coordinates as GlobalPosition, without the camera;
                // IntersectsWith tests against this box.
                return new RectangleF(GlobalPosition, Size);
            }
        }

        public virtual bool IntersectsWith(RectangleF rect)
        {
            return GlobalBounds.IntersectsWith(rect);
        }
        
        public void MoveToFront()
        {
            var children = parent.children;
            if (children != null && children.Count > 0)
            {
                children.Remove(this);
                // Later entries are drawn later, so the end of the parent's list is the front.
                children.Add(this);
                Invalidate();
            }
        }

        public void MoveToBack()
        {
            var children = parent.children;
            if (children != null && children.Count > 0)
            {
                children.Remove(this);
                children.Insert(0, this);
                Invalidate();
            }
        }

        public void MoveInFrontOf(IGraphElement sibling)
        {
            var children = parent.children;
            if (children != null && children.Count > 0)
            {
                var currentPos = children.IndexOf(this);
                var pos = children.IndexOf((GraphElement)sibling);
                // Moves only if this is behind the sibling; removing this shifts the sibling down
                // by one, so inserting at its old index lands just after it, e.g. [A, B, C] with
                // A.MoveInFrontOf(C) gives [B, C, A].
                if (currentPos < pos)
                {
                    children.Remove(this);
                    children.Insert(pos, this);
                }
                Invalidate();
            }
        }

        public void MoveInBackOf(IGraphElement sibling)
        {
            var children = parent.children;
            if (children != null && children.Count > 0)
            {
                var currentPos = children.IndexOf(this);
                var pos = children.IndexOf((GraphElement)sibling);
                // Moves only if this is in front; the removal leaves the sibling's index
                // unchanged, so inserting there lands just before it, e.g. [A, B, C] with
                // C.MoveInBackOf(A) gives [C, A, B].
                if (currentPos > pos)
                {
                    children.Remove(this);
                    children.Insert(pos, this);
                }
                Invalidate();
            }
        }

        public virtual void FullRender(Graphics graphics, ref RectangleF clipRect)
        {
            // The node's own shape is drawn in the current transform at its Position, then the
            // children are drawn under a translation by that Position, so child coordinates are
            // relative to this node; Save and Restore keep the translation from reaching siblings.
            if (Visible)
            {
                Render(graphics);
            }

            if (children != null)
            {
                System.Drawing.Drawing2D.GraphicsState state = graphics.Save();
                graphics.TranslateTransform(position.X, position.Y);
                foreach (var child in children)
                {
                    child.FullRender(graphics, ref clipRect);
                }
                graphics.Restore(state);
            }
        }


        #region ICollection<T> _Stuff

        public void Add(IGraphElement item)
        {
            // The cast throws for IGraphElement implementations other than GraphElement. The
            // child's global position is reset because its parent has changed.
            var g = (GraphElement)item;
            Children.Add(g);
            g.parent = this;
            g.InvalidateGlobalPosition();
            Invalidate();
        }

        public void Clear()
        {
            foreach (var child in Children)
            {
                // Children are detached before the list is emptied; their cached global positions
                // are reset when they are added somewhere again.
                child.parent = null;
            }
            Children.Clear();
            Invalidate();
        }

        public bool Contains(IGraphElement item)
        {
            return Children.Contains((GraphElement)item);
        }

        public void CopyTo(IGraphElement[] array, int arrayIndex)
        {
            // Copies in drawing order, back to front, starting at arrayIndex.
            for (int i = 0; i < Children.Count; i++)
                array[arrayIndex + i] = Children[i];
        }

        public int Count
        {
            get { return Children.Count; }
        }

        public bool IsReadOnly
        {
            get { return false; }
        }

        public bool Remove(IGraphElement item)
        {
            var g = (GraphElement)item;
            g.parent = null;
            Invalidate();
            // Returns whether the item was in the list.
            return Children.Remove(g);
        }

        public IEnumerator<IGraphElement> GetEnumerator()
        {
            return Children.GetEnumerator();
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return Children.GetEnumerator();
        }

        #endregion
    }
}
