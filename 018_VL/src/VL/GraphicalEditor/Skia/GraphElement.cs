/*
 * Base class for the drawable elements of a Skia-backed graph editor. It holds stroke and fill
 * paints derived from a style, a position relative to a parent, and an ordered child list that it
 * also exposes as the collection side of its interface. Any change that affects appearance calls
 * Invalidate, which forwards to the owning editor so the editor redraws. Global positions are
 * computed lazily by adding positions up the parent chain, and are cached until a position or
 * parent change clears them for the subtree. FullRender draws the element through the virtual
 * Render hook, then its children in list order inside a canvas translated by this element's
 * Position, so later children paint over earlier ones and the Move methods change stacking by
 * reordering that list.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using SkiaSharp;

namespace VL.GraphicalEditor.Skia
{
    public class GraphElement : VL.Core.Viewer.GraphicalEditor.IGraphElement
    {
        protected VL.Core.Viewer.GraphicalEditor.StrokePosition FStrokePosition;
        protected VL.Core.Viewer.GraphicalEditor.Anchor FAnchor;

        protected bool FHasStroke;
        /// <summary>
        /// The stroke and fill paints are reused across frames. The Style setter copies style
        /// values into them, and subclasses draw with them directly.
        /// </summary>
        protected SKPaint FStrokePaint = new SKPaint() { IsStroke = true, IsAntialias = true };
        protected bool FHasFill;
        protected SKPaint FFillPaint = new SKPaint() { IsStroke = false, IsAntialias = true };
        private VL.Core.Viewer.IStyle FStyle;

        private PointF FPosition;
        /// <summary>
        /// Cached sum of ancestor positions plus this element's own position; null means it must be
        /// recomputed on the next read.
        /// </summary>
        private PointF? FGlobalPosition;

        private VL.Core.Viewer.GraphicalEditor.Shadow? FShadow;
        private bool FHasCheckerBackground;

        private bool FIsVisible = true;

        public GraphElement(GraphEditor g)
        {
            this.FEditor = g;
        }

        /// <summary>
        /// The owning editor. Invalidate on any element only forwards here, so a redraw is
        /// requested for the whole editor rather than for a region.
        /// </summary>
        public readonly GraphEditor FEditor;

        private GraphElement FParent;
        public VL.Core.Viewer.GraphicalEditor.IGraphElement Parent
        {
            get
            {
                return FParent;
            }
        }

        /// <summary>
        /// Created lazily by Children so leaf elements carry no list. Code that only reads it
        /// (rendering, invalidation, the Move methods) checks FChildren for null instead of going
        /// through Children, which would allocate.
        /// </summary>
        private List<GraphElement> FChildren;
        public List<GraphElement> Children
        {
            get
            {
                if (FChildren == null)
                    FChildren = new List<GraphElement>();
                return FChildren;
            }
        }

        public void Invalidate()
        {
            this.FEditor.Invalidate();
        }

        public VL.Core.Viewer.GraphicalEditor.StrokePosition StrokePosition
        {
            get
            {
                return FStrokePosition;
            }
            set
            {
                FStrokePosition = value;
            }
        }

        public virtual VL.Core.Viewer.GraphicalEditor.Anchor Anchor
        {
            get
            {
                return FAnchor;
            }
            set
            {
                FAnchor = value;
            }
        }

        public virtual VL.Core.Viewer.IStyle Style
        {
            get
            {
                return FStyle;
            }

            set
            {
                // This is a reference comparison, so assigning the same style object again does
                // nothing, and a style changed in place is not re-applied until a different
                // instance is assigned. The style must be non-null whenever it changes, since its
                // Stroke and Fill are read.
                if (this.FStyle != value)
                {
                    this.FStyle = value;

                    // When the new style has no stroke, the paint keeps its previous values but
                    // FHasStroke being false stops subclasses from drawing it. Fill works the same
                    // way, and only the fill color is taken from the style.
                    this.FHasStroke = value.Stroke != null;
                    if (this.FHasStroke)
                    {
                        this.FStrokePaint.Color = value.Stroke.Color;
                        this.FStrokePaint.StrokeWidth = value.Stroke.StrokeWidth;
                        this.FStrokePaint.PathEffect = value.Stroke.PathEffect;
                    }

                    this.FHasFill = value.Fill != null;
                    if (this.FHasFill)
                    {
                        this.FFillPaint.Color = value.Fill.Color;
                    }

                    Invalidate();
                }
            }
        }

        public bool Visible
        {
            get
            {
                return FIsVisible;
            }
            set
            {
                if (value != FIsVisible)
                {
                    FIsVisible = value;
                    Invalidate();
                }
            }
        }

        public object Tag { get; set; }

        public virtual PointF Position
        {
            get
            {
                return FPosition;
            }
            set
            {
                if (value != FPosition)
                {
                    FPosition = value;
                    // Clearing the cached global position before Invalidate makes the next hit
                    // test or GlobalBounds read use the new position for this element and all its
                    // descendants.
                    InvalidateGlobalPosition();
                    Invalidate();
                }
            }
        }
        /// <summary>
        /// Base elements have no extent: Size is always zero and the setter ignores the value.
        /// Subclasses that have a size override both.
        /// </summary>
        public virtual SizeF Size
        {
            get
            {
                return default(SizeF);
            }
            set
            {
            }
        }
        public PointF GlobalPosition
        {
            get
            {
                // Example: parent global (10, 20) and own Position (5, 5) give (15, 25); a root
                // element's global position is its own Position. Reading recursively fills the
                // caches of all ancestors as well.
                if (!FGlobalPosition.HasValue)
                    FGlobalPosition = FParent != null ? new PointF(FParent.GlobalPosition.X + this.Position.X, FParent.GlobalPosition.Y + this.Position.Y) : this.Position;
                return FGlobalPosition.Value;
            }
        }

        protected void InvalidateGlobalPosition()
        {
            FGlobalPosition = null;

            // Children without a cached value are skipped. A child's cache can only be filled
            // after its parent's, so an uncached child has no cached descendants and the walk can
            // stop there.
            if (FChildren != null)
                foreach (var c in FChildren)
                    if (c.FGlobalPosition.HasValue)
                        c.InvalidateGlobalPosition();
        }

        public virtual RectangleF GlobalBounds
        {
            get
            {
                return new RectangleF(GetTopLeft(GlobalPosition), Size);
            }
        }

        /// <summary>
        /// Turns an anchor point into the top-left corner by subtracting the share of Size that the
        /// anchor names. Example with Size 20 x 10 at p (100, 50): Center gives (90, 45) and
        /// BottomRight gives (80, 40). The three Circular anchors map like their Bottom
        /// counterparts, and an unknown anchor is treated as TopLeft.
        /// </summary>
        protected virtual PointF GetTopLeft(PointF p)
        {
            switch (FAnchor)
            {
                case VL.Core.Viewer.GraphicalEditor.Anchor.TopLeft:
                    return p;
                case VL.Core.Viewer.GraphicalEditor.Anchor.TopCenter:
                    return new PointF(p.X - Size.Width / 2.0f, p.Y);
                case VL.Core.Viewer.GraphicalEditor.Anchor.TopRight:
                    return new PointF(p.X - Size.Width, p.Y);
                case VL.Core.Viewer.GraphicalEditor.Anchor.CenterLeft:
                    return new PointF(p.X, p.Y - Size.Height / 2.0f);
                case VL.Core.Viewer.GraphicalEditor.Anchor.Center:
                    return new PointF(p.X - Size.Width / 2.0f, p.Y - Size.Height / 2.0f);
                case VL.Core.Viewer.GraphicalEditor.Anchor.CenterRight:
                    return new PointF(p.X - Size.Width, p.Y - Size.Height / 2.0f);
                case VL.Core.Viewer.GraphicalEditor.Anchor.BottomLeft:
                    return new PointF(p.X, p.Y - Size.Height);
                case VL.Core.Viewer.GraphicalEditor.Anchor.BottomCenter:
                    return new PointF(p.X - Size.Width / 2.0f, p.Y - Size.Height);
                case VL.Core.Viewer.GraphicalEditor.Anchor.BottomRight:
                    return new PointF(p.X - Size.Width, p.Y - Size.Height);
                case VL.Core.Viewer.GraphicalEditor.Anchor.CircularLeft:
                    return new PointF(p.X, p.Y - Size.Height);
                case VL.Core.Viewer.GraphicalEditor.Anchor.CircularCenter:
                    return new PointF(p.X - Size.Width / 2.0f, p.Y - Size.Height);
                case VL.Core.Viewer.GraphicalEditor.Anchor.CircularRight:
                    return new PointF(p.X - Size.Width, p.Y - Size.Height);
                default:
                    return p;
            }
        }

        public VL.Core.Viewer.GraphicalEditor.Shadow? Shadow
        {
            get
            {
                return FShadow;
            }
            set
            {
                FShadow = value;
                if (FShadow.HasValue)
                {
                    var shadow = FShadow.Value;
                    // The drop shadow is set as an image filter on the fill paint only, so it
                    // appears only for elements that draw a fill. Setting a null shadow removes
                    // the filter.
                    FFillPaint.ImageFilter = SKImageFilter.CreateDropShadow(
                        shadow.Offset.X, shadow.Offset.Y,
                        shadow.Sigma.X, shadow.Sigma.Y,
                        shadow.Color);
                }
                else
                {
                    FFillPaint.ImageFilter = null;
                }
            }
        }

        public bool HasCheckerBackground
        {
            get
            {
                return FHasCheckerBackground;
            }
            set
            {
                if (value != FHasCheckerBackground)
                {
                    FHasCheckerBackground = value;
                    // The checker paint is static and built once, for all elements, on first need.
                    // Turning the flag off leaves the paint in place.
                    if (FHasCheckerBackground && FCheckerPaint == null)
                    {
                        // A 2 x 2 bitmap with light gray top-left and bottom-right pixels on white
                        // is repeated in both directions and scaled by 4. This gives a
                        // checkerboard of 4-pixel squares that repeats every 8 pixels.
                        var checker = new SKBitmap(2, 2, false);
                        checker.Erase(SKColors.White);
                        checker.Erase(SKColors.LightGray, new SKRectI(0, 0, 1, 1));
                        checker.Erase(SKColors.LightGray, new SKRectI(1, 1, 2, 2));
                        FCheckerPaint = new SKPaint();
                        FCheckerPaint.Shader = SKShader.CreateBitmap(
                            checker,
                            SKShaderTileMode.Repeat,
                            SKShaderTileMode.Repeat,
                            SKMatrix.CreateScale(4, 4));
                    }
                }
            }
        }

        protected static SKPaint FCheckerPaint;

        public virtual bool IntersectsWith(PointF point)
        {
            // Point hit test against the anchored bounding box. With the base zero Size the box is
            // empty, and Contains returns false.
            return GlobalBounds.Contains(point);
        }

        public virtual bool IntersectsWith(RectangleF rect)
        {
            return GlobalBounds.IntersectsWith(rect);
        }

        public void MoveToFront()
        {
            // Order in the parent's list is drawing order, so the last entry is drawn on top. An
            // element with no parent, or whose parent has an empty list, is left alone.
            var list = FParent?.FChildren;
            if (list != null && list.Count > 0)
            {
                list.Remove(this);
                list.Add(this);
                Invalidate();
            }
        }

        public void MoveToBack()
        {
            var list = FParent?.FChildren;
            if (list != null && list.Count > 0)
            {
                list.Remove(this);
                list.Insert(0, this);
                Invalidate();
            }
        }

        public void MoveInFrontOf(VL.Core.Viewer.GraphicalEditor.IGraphElement sibling)
        {
            var list = FParent?.FChildren;
            if (list != null && list.Count > 0)
            {
                // Example: in [A, B, C], moving A in front of C gives indices 0 and 2. Removing A
                // leaves [B, C], and inserting at 2 gives [B, C, A], directly after C. If this
                // element is already after the sibling, or the sibling is not found (-1), the
                // order is kept.
                var index = list.IndexOf(this);
                var siblingIndex = list.IndexOf(sibling as GraphElement);
                if (index < siblingIndex)
                {
                    list.Remove(this);
                    list.Insert(siblingIndex, this);
                }
                Invalidate();
            }
        }

        public void MoveInBackOf(VL.Core.Viewer.GraphicalEditor.IGraphElement sibling)
        {
            var list = FParent?.FChildren;
            if (list != null && list.Count > 0)
            {
                var index = list.IndexOf(this);
                var siblingIndex = list.IndexOf(sibling as GraphElement);
                // Example: in [A, B, C], moving C behind A gives indices 2 and 0. Removing C does
                // not shift A, so inserting at 0 gives [C, A, B]. A sibling that is not found (-1)
                // leaves the order unchanged.
                if (siblingIndex >= 0 && index > siblingIndex)
                {
                    list.Remove(this);
                    list.Insert(siblingIndex, this);
                }
                Invalidate();
            }
        }

        /// <summary>
        /// Hook for subclasses to draw themselves in the parent's coordinate space; the base
        /// element draws nothing.
        /// </summary>
        protected virtual void Render(SKCanvas graphics)
        {
        }

        /// <summary>
        /// Fills rect with the shared checker pattern when HasCheckerBackground is set. Save and
        /// Restore keep the anti-aliased clip from affecting later drawing.
        /// </summary>
        protected void DrawChecker(SKCanvas canvas, SKRect rect)
        {
            if (HasCheckerBackground)
            {
                canvas.Save();
                canvas.ClipRect(rect, SKClipOperation.Intersect, true);
                canvas.DrawPaint(FCheckerPaint);
                canvas.Restore();
            }
        }

        public virtual void FullRender(SKCanvas canvas, ref RectangleF clipRect)
        {
            // Visibility only suppresses this element's own Render. Its children are still
            // traversed and drawn according to their own Visible flags.
            if (Visible)
            {
                Render(canvas);
            }

            if (FChildren != null)
            {
                canvas.Save();
                // Child positions are relative to this element, matching how GlobalPosition adds
                // them up. Restore undoes the translation for the siblings drawn after this
                // element.
                canvas.Translate(Position.X, Position.Y);

                foreach (var c in FChildren)
                {
                    c.FullRender(canvas, ref clipRect);
                }

                canvas.Restore();
            }
        }

        public void Add(VL.Core.Viewer.GraphicalEditor.IGraphElement item)
        { 
            // Only GraphElement instances can be added; any other IGraphElement makes the cast
            // throw InvalidCastException. The new parent link changes the child's global position,
            // so its cached value is cleared.
            var e = (GraphElement)item;
            this.Children.Add(e);
            e.FParent = this;
            e.InvalidateGlobalPosition();
            Invalidate();
        }

        public void Clear()
        {
            // Each child is detached and its global position cache cleared before the list is
            // emptied.
            foreach (var c in this.Children)
            {
                c.FParent = null;
                c.InvalidateGlobalPosition();
            }
            this.Children.Clear();
            Invalidate();
        }

        public bool Contains(VL.Core.Viewer.GraphicalEditor.IGraphElement item)
        {
            return this.Children.Contains((GraphElement)item);
        }

        public void CopyTo(VL.Core.Viewer.GraphicalEditor.IGraphElement[] array, int arrayIndex)
        {
            foreach (var c in this.Children)
            {
                // Writes the children in drawing order starting at arrayIndex, so the array needs
                // room for Count entries from that point.
                array[arrayIndex++] = c;
            }
        }

        public int Count
        {
            get
            {
                return this.Children.Count;
            }
        }

        public bool IsReadOnly
        {
            get
            {
                return false;
            }
        }

        public bool Remove(VL.Core.Viewer.GraphicalEditor.IGraphElement item)
        {
            // The item's parent link and cached global position are reset before the removal from
            // the list, and the removal's result is returned.
            var e = (GraphElement)item;
            e.FParent = null;
            e.InvalidateGlobalPosition();
            Invalidate();
            return this.Children.Remove(e);
        }

        public IEnumerator<VL.Core.Viewer.GraphicalEditor.IGraphElement> GetEnumerator()
        {
            return (IEnumerator<VL.Core.Viewer.GraphicalEditor.IGraphElement>)this.Children.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return (IEnumerator)this.Children.GetEnumerator();
        }
    }
}
