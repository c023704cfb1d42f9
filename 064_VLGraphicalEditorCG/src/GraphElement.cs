/*
 * Base class for each drawable node in the editor's scene tree. An element keeps a position
 * relative to its parent, a child list created on demand, and pen, brush and style values from
 * which it caches converted colors. A visible change marks the element dirty and walks up the
 * parent chain until the topmost element asks the editor control to repaint. FullRender draws the
 * element's own shape, then its children shifted by its position, clearing dirty flags as it goes.
 * List order is drawing order, so the last child ends up in front, and the collection and Move
 * members edit that list directly.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using VL.Core.Viewer;
using VL.Core.Viewer.GraphicalEditor;

using CrossGraphics;
using System.Drawing.Drawing2D;

namespace VL.GraphicalEditor.CG
{
    public abstract class GraphElement : IGraphElement, ICollection<IGraphElement>
    {
        public readonly GraphEditor Editor;
        GraphElement parent;
        List<GraphElement> children;
        bool isDirty, isVisible = true;

        Brush brush;
        /// <summary>
        /// Null when the brush is missing or not a SolidBrush; subclasses read null as "skip the
        /// fill".
        /// </summary>
        protected CrossGraphics.Color brushColor;
        Pen pen;
        /// <summary>
        /// The Pen setter keeps this in step with Pen, so it is null only when Pen is null.
        /// </summary>
        protected CrossGraphics.Color penColor;
        IStyle style;

        PointF position;

        public abstract SizeF Size { get; }
        protected abstract void Render(IGraphics graphics);

        public GraphElement(GraphEditor g)
        {
            Editor = g;
            // Every element starts with a black pen, so outlines draw unless a null pen is set;
            // the brush starts out null.
            Pen = Pens.Black;
        }

        public event EventHandler<VMouseEventArgs> MouseEnter;
        public event EventHandler<VMouseEventArgs> MouseLeave;
        public event EventHandler<VMouseEventArgs> MouseDown;
        public event EventHandler<VMouseEventArgs> MouseMove;
        public event EventHandler<VMouseEventArgs> MouseUp;

        public IGraphElement Parent => parent;

        public List<GraphElement> Children
        {
            get
            {
                // The list is created on first access. FullRender reads the field instead, so
                // elements that never had children skip the save, translate and restore.
                if (children == null)
                {
                    children = new List<GraphElement>();
                }

                return children;
            }
        }

        public virtual void Invalidate()
        {
            // Once the element is dirty, further calls stop here, so a burst of changes sends one
            // repaint request up the chain. FullRender clears the flag again.
            if (!isDirty)
            {
                isDirty = true;
                if (parent != null)
                    parent.Invalidate();
                else
                    Editor.Invalidate();
            }
        }

        public bool IsDirty => isDirty;

        public virtual Brush Brush
        {
            get => brush;
            set
            {
                if (brush != value)
                {
                    brush = value;


                    if (value is SolidBrush solidBrush)
                    {
                        brushColor = Editor.GetColor(solidBrush.Color);
                    }
                    else
                        brushColor = null;
                    Invalidate();
                }
            }
        }

        public virtual Pen Pen
        {
            get => pen;
            set
            {
                if (pen != value)
                {
                    pen = value;
                    if (value != null)
                        penColor = Editor.GetColor(value.Color);
                    else
                        penColor = null;
                    Invalidate();
                }
            }
        }

        public virtual IStyle Style
        {
            get => style;
            set
            {
                if (style != value)
                {
                    style = value;
                    // Goes through the Pen and Brush setters so the cached colors follow. A null
                    // style is not accepted, since its Stroke is read.
                    Pen = value.Stroke;
                    Brush = value.Fill;
                    Invalidate();
                }
            }
        }

        public bool Visible
        {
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
                if (value != position)
                {
                    position = value;
                    Invalidate();
                }
            }
        }

        public PointF GlobalPosition
        {
            get
            {
                // Sums positions up the parent chain; a parent at (10, 5) and a child at (2, 3)
                // give (12, 8). The camera matrix is not included.
                if (parent != null)
                    return new PointF(parent.GlobalPosition.X + position.X, parent.GlobalPosition.Y + position.Y);
                else
                    return position;
            }
        }

        public PointF GlobalMiddle => GlobalBounds.GetCenter();

        public RectangleF GlobalBounds => new RectangleF(GlobalPosition, Size);

        public virtual bool IntersectsWith(RectangleF rect)
        {
            return GlobalBounds.IntersectsWith(rect);
        }

        public void MoveToFront()
        {
            var children = parent.children;
            if (children != null && children.Count > 0)
            {
                var i = children.IndexOf(this);
                // Swaps with the last child rather than shifting the rest, so the child that was
                // in front takes this element's old slot. For example, B in [A, B, C, D] gives [A,
                // D, C, B]. Requires a parent.
                children[i] = children[children.Count - 1];
                children[children.Count - 1] = this;
                this.Invalidate();
            }
        }

        public void MoveToBack()
        {
            var children = parent.children;
            if (children != null && children.Count > 0)
            {
                var i = children.IndexOf(this);
                // Swaps with the first child in the same way; C in [A, B, C, D] gives [C, B, A,
                // D].
                children[i] = children[0];
                children[0] = this;
                this.Invalidate();
            }
        }

        public void MoveInFrontOf(IGraphElement sibling)
        {
            var children = parent.children;
            if (children != null && children.Count > 0)
            {
                var me = children.IndexOf(this);
                var him = children.IndexOf((GraphElement)sibling);
                // Moves only when this element is behind the sibling. Removing it first shifts the
                // sibling down one slot, so inserting at the old sibling index lands just after
                // it: A in front of C in [A, B, C, D] gives [B, C, A, D].
                if (me < him)
                {
                    children.Remove(this);
                    children.Insert(him, this);
                }
                this.Invalidate();
            }
        }

        public void MoveInBackOf(IGraphElement sibling)
        {
            var children = parent.children;
            if (children != null && children.Count > 0)
            {
                var me = children.IndexOf(this);
                var him = children.IndexOf((GraphElement)sibling);
                // Moves only when this element is in front of the sibling, and inserting at the
                // sibling's index lands just before it: D behind B in [A, B, C, D] gives [A, D, B,
                // C].
                if (me > him)
                {
                    children.Remove(this);
                    children.Insert(him, this);
                }
                this.Invalidate();
            }
        }

        // draw yourself into the Graphics
        public virtual void FullRender(IGraphics graphics)
        {
            // Visible gates only this element's own shape; its children are drawn either way.
            if (Visible)
            {
                Render(graphics);
            }

            if (children != null)
            {
                graphics.SaveState();
                // Children draw relative to this element's position, matching how GlobalPosition
                // adds offsets up the chain.
                graphics.Translate(position.X, position.Y);
                foreach (var child in children)
                {
                    child.FullRender(graphics);
                }
                graphics.RestoreState();
            }
            isDirty = false;
        }

        public void Add(IGraphElement item)
        {
            var element = (GraphElement)item;
            Children.Add(element);
            // The parent link is what lets the child's invalidations reach this element and lets
            // GlobalPosition include its offset.
            element.parent = this;
            Invalidate();
        }

        public void Clear()
        {
            foreach (var element in Children)
            {
                // Children are detached before the list is emptied, so their later invalidations
                // no longer reach this element.
                element.parent = null;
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
            foreach (var element in Children)
            {
                array[arrayIndex++] = element;
            }
        }

        public int Count => Children.Count;

        public bool IsReadOnly => false;

        public bool Remove(IGraphElement item)
        {
            var element = (GraphElement)item;
            // The parent link is cleared and a repaint requested even when the item was not a
            // child; the return value reports whether it was.
            element.parent = null;
            Invalidate();
            return Children.Remove(element);
        }

        public IEnumerator<IGraphElement> GetEnumerator()
        {
            return Children.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return Children.GetEnumerator();
        }
    }
}
