/*
 * Base class for the editor's view tree; each view may own an IGraphElement body in the scene
 * graph. Changes mark views dirty through three flags: structure, shape and style. Invalidation
 * spreads down to child views, but stops at any view that is already dirty. UpdateScene walks the
 * tree, runs only the update hooks whose flags are set, and then clears the flags. Picking
 * descends into child Views, while coordinate conversions climb ParentView until a view in view
 * space, or the root, answers.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using VL.Core;
using VL.Core.Viewer;
using VL.Core.Viewer.GraphicalEditor;
using VL.Model;
using FENROLIO.Utils;

namespace VL.Lang.View
{
    public abstract class View : IDisposable
    {
        IGraphElement FBody;

        CanvasView FCanvasView;

        /// <summary>
        /// Shared by every view and filled on the first read of CPadRadius; nothing here resets it.
        /// </summary>
        protected static int? FCachedPadRadius = null;
        public virtual string DebugInfo
        {
            get
            {
                return $"{this.GetType().Name}";
            }
        }

        public IGraphElement Body
        {
            get { return FBody; }
            // Setting a different body tags it with this view, so the scene element can be mapped
            // back to its view through Tag.
            protected set 
            { 
                if (value != FBody)
                {
                    FBody = value;
                    FBody.Tag = this;
                }
            }
        }
        public CanvasView CanvasView 
        { 
            get 
            {
                // Resolved lazily and cached: the nearest ancestor's CanvasView, or this view
                // itself when it has no parent. A root view that is not a CanvasView throws an
                // InvalidCastException here.
                if (FCanvasView == null)
                    FCanvasView =  ParentView?.CanvasView ?? (CanvasView)this;
                
                return FCanvasView;
            }
        }
        public View ParentView { get; set; }

        public ElementView ParentAsElementView
        {
            get { return ParentView as ElementView; }
        }

        public CompoundView ParentAsCompoundView
        {
            get { return ParentView as CompoundView; }
        }

        public virtual RectangleF Bounds
        {
            get 
            { 
                if (Body == null) return RectangleF.Empty;
                return Body.GlobalBounds;
            }
        }

        public VL.Core.Viewer.GraphicalEditor.ICanvas CanvasEditor
        {
            get { return CanvasView.CanvasEditor; }
        }

        protected const int CPinDistance = 15;
        protected const int CPadding = 2;
        protected const int CWidePadding = 8;
        protected const int CLabelHeight = 30;
        protected const int CQuadHeight = 22;
        protected const int CLabelOffset = 1;
        protected const int CLinkPointRadius = 2;
        protected const int CAnnotationPointRadius = 2;
        protected const int CMinEditorWidth = 20;

        protected static Size2 CNodePinSize = new Size2(5, 3);
        public static int CPadRadius
        {
            get
            {
                // Half the datahub font ascent in pixels, rounded up; for example, an ascent of 11
                // gives Ceiling(5.5) = 6. Because the value is cached statically, later style
                // changes are not picked up.
                return InterlockedHelper.CacheNoLock(ref FCachedPadRadius, () => (int)(Math.Ceiling(VL.Core.Properties.Settings.DIPToPixel(Core.Viewer.Styles.Catalog(".datahub-font").Font.GetAscentPixels()) / 2)));
            }

        }

        protected static Size2 CProxyPinSize
        {
            get
            {
                // 2.5 times the pad radius, truncated; a radius of 6 gives 15×15.
                return  new Size2((int)(CPadRadius * 2.5f), (int)(CPadRadius * 2.5f));
            }
        }

        protected static Size2 CLegacyPinInLoopSize
        {
            get
            {
                // The pad diameter in both directions; a radius of 6 gives 12×12.
                return new Size2(CPadRadius * 2, CPadRadius * 2);
            }
        }

        protected static int CAccumulatorPointRadius
        {
            get
            {
                return CPadRadius;
            }
        }

        private bool? FIsInViewSpace;
        public virtual bool IsInViewSpace
        {
            get
            {
                // Without a body this returns false and caches nothing, so the check runs again
                // once a body exists.
                if (Body == null) return false;
                // Cached on first use, so moving the body under another root later does not change
                // the answer.
                if (!FIsInViewSpace.HasValue)
                {
                    var root = Body;
                    while (root.Parent != null)
                        root = root.Parent;

                    // A body whose root is the overlay or the frame-views root lives in canvas
                    // coordinates, so picking and conversions skip the world transform for it.
                    FIsInViewSpace = (root == CanvasEditor.OverlayRoot || root == CanvasEditor.FrameViewsRoot);
                }
                return FIsInViewSpace.Value;
            }
        }
    
        public virtual bool Visible
        {
            get 
            {
                if (Body == null) return false;
                return Body.Visible;
            }

            set
            {
                // The setter pushes the new value to every child view. A view that becomes visible
                // is fully invalidated, together with its children.
                if (value == Visible) return;
                Body.Visible = value;
                foreach (View view in Views)
                {
                    view.Visible = value;
                }
                if (Visible) Invalidate();
            }
        }
        
        public bool Hovered
        {
            get { return FHovered; }
            // Every assignment restyles the view and requests a redraw, even when the value does
            // not change.
            set 
            { 
                FHovered = value;
                InvalidateStyle();
                CanvasView.RequestUpdateSceneAndDraw();
            }
        }


        /// <summary>
        /// Empty by default, so a leaf view runs no recursion; subclasses override this to expose
        /// their children.
        /// </summary>
        public virtual IEnumerable<View> Views { get; private set; } = Enumerable.Empty<View>();
        public string HelpUrl = "";
        public Func<string> Tooltip;
        /// <summary>
        /// Chooses whether child views update their scene before or after this view's own style and
        /// shape updates.
        /// </summary>
        protected bool LayoutChildrenFirst = true;
        bool FHovered = false;

        /// <summary>
        /// All three dirty flags start true, so the first UpdateScene builds everything. Until
        /// then, Invalidate calls are no-ops.
        /// </summary>
        public View(CanvasView canvasView, View parentView)
        {
            ParentView = parentView;
            IsShapeDirty = true;
            IsStyleDirty = true;
            IsStructureDirty = true;
        }

        
        /// <summary>
        /// Empties the body's child elements, detaches the body from its parent and clears its Tag,
        /// which breaks the link from element back to view.
        /// </summary>
        public virtual void Dispose()
        {
            if (Body != null)
            {
                ((ICollection<IGraphElement>)Body).Clear();
                if (Body.Parent != null)
                    ((ICollection<IGraphElement>)Body.Parent).Remove(Body);
                Body.Tag = null;
            }
        }

        #region Managing invalidation
        protected bool IsStructureDirty { get; private set; }
        protected bool IsShapeDirty { get; private set; }
        protected bool IsStyleDirty { get; private set; } 

        public void Invalidate(bool excludeChidren = false)
        {
            InvalidateStructure(excludeChidren);
            InvalidateShape(excludeChidren);
            InvalidateStyle(excludeChidren);
        }

        public void InvalidateStructure(bool excludeChidren = false)
        {
            // An already dirty view returns without recursing, so its children are not reached
            // either.
            if (!IsStructureDirty)
            {
                IsStructureDirty = true;
                DoInvalidateStructure(excludeChidren);
            }
        }

        /// <summary>
        /// Override to add work; calling the base keeps the push down to children unless
        /// excludeChidren is set.
        /// </summary>
        protected virtual void DoInvalidateStructure(bool excludeChidren)
        {
            if (!excludeChidren)
            {
                foreach (var view in Views)
                {
                    view.InvalidateStructure(excludeChidren);
                }
            }
        }

        public void InvalidateShape(bool excludeChidren = false)
        {
            if (!IsShapeDirty)
            {
                IsShapeDirty = true;
                DoInvalidateShape(excludeChidren);
            }
        }

        protected virtual void DoInvalidateShape(bool excludeChidren)
        {
            if (!excludeChidren)
            {
                foreach (var view in Views)
                {
                    view.InvalidateShape(excludeChidren);
                }
            }
        }

        public void InvalidateStyle(bool excludeChidren = false)
        {
            if (!IsStyleDirty)
            {
                
                IsStyleDirty = true;
                DoInvalidateStyle(excludeChidren);
            }
        }

        protected virtual void DoInvalidateStyle(bool excludeChidren)
        {
            if (!excludeChidren)
            {
                foreach (var view in Views)
                {
                    view.InvalidateStyle(excludeChidren);
                }
            }
        }
        #endregion

        public virtual void OnActivated()
        {
            foreach (var view in Views)
                view.OnActivated();
        }

        public virtual void OnDeActivated()
        {
            foreach (var view in Views)
                view.OnDeActivated();
        }

        public virtual void OnMouseEnter(VMouseEventArgs arg)
        {
        }

        public virtual void OnMouseMove(VMouseEventArgs arg)
        {
        }

        public virtual void OnMouseLeave(VMouseEventArgs arg)
        {
        }

        #region Updating
        /// <summary>
        /// A layout pass separate from UpdateScene; it recurses into children and leaves the dirty
        /// flags untouched.
        /// </summary>
        protected virtual void DoUpdateLayout()
        {
            foreach (var view in Views)
                view.UpdateLayout();
        }

        internal void UpdateLayout()
        {
            DoUpdateLayout();
        }

        #region Updating: Main methods for ordering. You can call them from subclasses

        protected virtual void DoUpdateShapeAndStructure()
        { }

        protected virtual void DoUpdateStyle()
        { }
        #endregion

        /// <summary>
        /// Style runs before shape and structure, so the shape code sees the current style.
        /// Structure and shape share a single hook, which runs if either flag is set.
        /// </summary>
        protected virtual void DoUpdateSceneIncludingChildViews()
        {
            if (LayoutChildrenFirst)
            {
                foreach (var view in Views)
                    view.UpdateScene();
            }

            if (IsStyleDirty)
                DoUpdateStyle();

            if (IsShapeDirty || IsStructureDirty)
                DoUpdateShapeAndStructure();

            if (!LayoutChildrenFirst)
            {
                foreach (var view in Views)
                    view.UpdateScene();
            }

        }

        /// <summary>
        /// The flags are cleared only after the whole subtree has updated. Any invalidation raised
        /// during the update hits an already dirty flag, does nothing, and is then cleared and
        /// lost.
        /// </summary>
        internal void UpdateScene()
        {
            DoUpdateSceneIncludingChildViews();
            IsStructureDirty = false;
            IsShapeDirty = false;
            IsStyleDirty = false;
        }
        #endregion

        public virtual bool IntersectsWithResizeArea(RectangleF rect)
        {
            return false;
        }

        #region Picking
        public virtual bool IntersectsWith(RectangleF worldRect, PickyReason reason)
        {
            return Body != null && Body.Visible && Body.IntersectsWith(worldRect);
        }

        /// <summary>
        /// The default never prunes; an override can return false to skip the entire subtree during
        /// picking.
        /// </summary>
        protected virtual bool IntersectsWithChildren(RectangleF worldRect)
        {
            return true;
        }

        public IEnumerable<T> GetPickPath<T>(PointF canvasPoint, PickyReason reason = PickyReason.Any) where T : class
        {
            // A point is picked as a 1×1 rectangle whose corner sits at that point.
            return GetPickPath<T>(new RectangleF(canvasPoint, new SizeF(1,1)), reason);
        }

        public IEnumerable<T> GetPickPath<T>(RectangleF canvasRect, PickyReason reason = PickyReason.Any) where T : class
        {
            // The world rectangle is computed once, from the view where picking starts, and reused
            // for the whole subtree.
            return GetPickPathInternal<T>(canvasRect, ToWorldSpace(canvasRect), reason);
        }

        private IEnumerable<T> GetPickPathInternal<T>(RectangleF canvasRect, RectangleF worldRect, PickyReason reason) where T : class
        {
            // Each view tests whichever rectangle matches its own space, the canvas one or the
            // world one.
            var rect = IsInViewSpace 
                    ? canvasRect
                    : worldRect;

            // Children are yielded before their parent, so the innermost hit comes first and the
            // starting view comes last.
            if (Views.Any() && IntersectsWithChildren(rect))
            {
                foreach (var v in Views)
                {
                    foreach (var r in v.GetPickPathInternal<T>(canvasRect, worldRect, reason))
                        yield return r;
                }
            }

            if (this is T && IntersectsWith(rect, reason))
            {
                yield return this as T;
            }
        }


        #endregion

        #region Coordinate space conversions
        public virtual PointF ToWorldSpace(PointF canvasPoint)
        {
            // Views in view space return the input unchanged. Others defer to their parent, and
            // the root returns it as is, so only an override higher in the chain can transform the
            // value.
            if (IsInViewSpace) return canvasPoint;
            if (ParentView != null)
            {
                return ParentView.ToWorldSpace(canvasPoint);
            }
            return canvasPoint;
        }      

        public virtual RectangleF ToWorldSpace(RectangleF canvasRect)
        {
            if (IsInViewSpace) return canvasRect;
            if (ParentView != null)
            {
                return ParentView.ToWorldSpace(canvasRect);
            }
            return canvasRect;
        }

        public virtual PointF ToViewSpace(PointF point)
        {
            if (IsInViewSpace) return point;
            if (ParentView != null)
            {
                return ParentView.ToViewSpace(point);
            }
            return point;
        }

        public virtual RectangleF ToViewSpace(RectangleF rect)
        {
            if (IsInViewSpace) return rect;
            if (ParentView != null)
            {
                return ParentView.ToViewSpace(rect);
            }
            return rect;
        }

        public virtual Point ToScreenSpace(PointF point)
        {
            // Unlike the other conversions, this ignores IsInViewSpace and always climbs to the
            // root.
            if (ParentView != null)
                return ParentView.ToScreenSpace(point);
            return point.ToPoint();
        }

        public virtual Rectangle ToScreenSpace(Rectangle rect)
        {
            if (ParentView != null)
                return ParentView.ToScreenSpace(rect);
            return rect;
        }
        #endregion
    }
}
