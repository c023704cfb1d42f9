/*
 * Provides the base for a tree of editor views, each tied to one graph element (its Body) and to
 * subviews that are collected lazily and cached until ResetViews clears them. The root of the tree
 * must be the CanvasView, which every view reaches by walking ParentView. Changes flag three dirty
 * states (structure, shape, style) down the tree. UpdateScene then rebuilds only what is dirty, in
 * an order set by LayoutChildrenFirst, and clears the flags. Picking turns a point or rectangle
 * into two sets of pick data and walks the tree depth first, yielding the deepest hits before
 * their ancestors.
 */
using System.Collections.Immutable;
using System.Drawing;
using VL.Core.Utils;
using VL.Core.Viewer;
using VL.Core.Viewer.GraphicalEditor;
using static VL.Core.Viewer.VC;

namespace VL.Lang.View
{
    abstract class View : IDisposable, UI.Core.ITooltipInfo
    {
        private IGraphElement FBody;
        private ImmutableArray<View> views;
        private CanvasView FCanvasView;
        protected const int CPadding = 2;

        public Func<string> Tooltip;

        #region Disposable

        /// <summary>
        /// Clears and detaches the body and sets its Tag to null, so the element no longer points
        /// back at this view; then makes the parent recollect its subviews so it drops this one.
        /// </summary>
        public virtual void Dispose()
        {
            if (Body != null)
            {
                Body.Clear();
                if (Body.Parent != null)
                    Body.Parent.Remove(Body);
                Body.Tag = null;                
            }

            ParentView?.ResetViews();
        }
        #endregion

        #region Props

        private bool? FIsInViewSpace;

        public virtual string DebugInfo
        {
            // Falls back to the bare type name; subclasses may add more.
            get { return GetType().Name ?? ""; }
        }

        public IGraphElement Body
        {
            get { return FBody; }
            protected set
            {
                // The Tag links the graph element back to its owning view, so lookups from the
                // element side can find it.
                if (value != FBody)
                {
                    FBody = value;
                    FBody.Tag = this;
                }
            }
        }

        public ImmutableArray<View> Views
        {
            get
            {
                // A default array marks "not yet collected"; CollectViews runs only on the first
                // access after construction or ResetViews, and the pooled builder is freed once
                // the immutable copy is made.
                if (views.IsDefault)
                {
                    var views = Pooled.GetArrayBuilder<View>();
                    CollectViews(views.Value);
                    this.views = views.ToImmutableAndFree();
                }
                return this.views;
            }
        }

        /// <summary>
        /// Override this and collect all subviews in the given collection.
        /// </summary>
        protected virtual void CollectViews(ImmutableArray<View>.Builder views)
        {
        }

        /// <summary>
        /// Resets the previously collected sub views.
        /// Has to be called whenever the sub views of a view change or a sub view is no longer valid.
        /// </summary>
        /// <remarks>
        /// The CollectViews method will be only called again the next time the Views property is accessed.
        /// </remarks>
        protected void ResetViews()
        {
            views = default;
        }

        public CanvasView CanvasView
        {
            get
            {
                // Resolved once and cached: a view with a parent takes the parent's canvas, and a
                // view with no parent is taken to be the canvas itself, so a parentless view of
                // any other type makes the cast throw.
                if (FCanvasView == null)
                {
                    FCanvasView = ParentView?.CanvasView ?? (CanvasView)this;
                }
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
                if (Body == null)
                    return RectangleF.Empty;
                return Body.GlobalBounds; 
            }
        }

        public virtual ICanvas CanvasEditor
        {
            get { return this.CanvasView.CanvasEditor; }
        }

        /// <summary>
        /// Is it in the viewspace, i.e. placed below the overlay or frame views root?
        /// </summary>
        public virtual bool IsInViewSpace
        {
            get
            {
                if (Body == null)
                    return false;

                // Computed on first access and then kept. The loop climbs from the body's parent
                // upward and stops at the first overlay or frame-views root; a body with no parent
                // stays false.
                if (FIsInViewSpace == null)
                {
                    var n = Body;
                    FIsInViewSpace = false;
                    while (n.Parent != null)
                    {
                        n = n.Parent;
                        FIsInViewSpace = n == CanvasEditor.OverlayRoot || n == CanvasEditor.FrameViewsRoot;
                        if (FIsInViewSpace.Value)
                            break;
                    }
                }

                return FIsInViewSpace.Value;
            }
        }

        public virtual bool Visible
        {
            get { return Body?.Visible ?? false; }
            set
            {
                // Only an actual change propagates, so the whole subtree is shown or hidden
                // together.
                if (value != this.Visible)
                {
                    this.Body.Visible = value;
                    foreach (var subView in Views)
                    {
                        subView.Visible = value;
                    }

                    // Becoming visible marks everything dirty so the next UpdateScene rebuilds
                    // what changed while hidden.
                    if (this.Visible)
                        Invalidate();
                }
            }
        }

        private bool FHovered;

        public bool Hovered
        {
            get { return FHovered; }
            set
            {
                // Each set restyles and redraws even when the value is unchanged.
                FHovered = value;
                InvalidateStyle();
                CanvasView.RequestUpdateSceneAndDraw();
            }
        }

        #endregion

        #region Constructor

        public View(CanvasView canvasView, View parentView)
        {
            // All three flags start dirty so the first UpdateScene does a full build, and the
            // parent's cached subview list is cleared so it picks up this new view next time.
            ParentView = parentView;

            IsShapeDirty = true;
            IsStyleDirty = true;
            IsStructureDirty = true;

            parentView?.ResetViews();
        }
        #endregion
    
        #region Activate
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
        #endregion

        #region MouseProps

        public virtual void OnMouseEnter(VMouseEventArgs arg)
        {
        }

        public virtual void OnMouseMove(VMouseEventArgs arg)
        {
        }

        public virtual void OnMouseWheel(VMouseEventArgs arg)
        {
        }

        public virtual void OnMouseLeave(VMouseEventArgs arg)
        {
        }
        #endregion

        #region Move / Scale

        protected bool IsStructureDirty { get; private set; }
        protected bool IsShapeDirty { get; private set; }
        protected bool IsStyleDirty { get; private set; }
        protected bool LayoutChildrenFirst = true;

        /// <summary>
        /// Marks structure, shape and style dirty, in that order, for this view and, unless
        /// excludeChidren is true, for its subviews.
        /// </summary>
        public void Invalidate(bool excludeChidren = false)
        {
            InvalidateStructure(excludeChidren);
            InvalidateShape(excludeChidren);
            InvalidateStyle(excludeChidren);
        }

        public void InvalidateStructure(bool excludeChidren = false)
        {
            // The guard stops repeated invalidation from recursing again, but it also means that
            // when this view is already dirty its children are not reached by this call.
            if (!IsStructureDirty)
            {
                IsStructureDirty = true;
                DoInvalidateStructure(excludeChidren);
            }
        }

        protected virtual void DoInvalidateStructure(bool excludeChidren)
        {
            if (!excludeChidren)
                foreach (var view in Views)
                    view.InvalidateStructure(excludeChidren);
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
                foreach (var view in Views)
                    view.InvalidateShape(excludeChidren);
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
                foreach (var view in Views)
                    view.InvalidateStyle(excludeChidren);
        }

        /// <summary>
        /// Default layout pass just recurses, so a subclass that overrides it must call the base or
        /// lay out subviews itself.
        /// </summary>
        protected virtual void DoUpdateLayout()
        {
            foreach ( var view in Views)
            {
                view.UpdateLayout();
            }
        }

        internal void UpdateLayout()
        {
            DoUpdateLayout();
        }

        protected virtual void DoUpdateShapeAndStructure()
        {
        }

        protected virtual void DoUpdateStyle()
        {
        }

        /// <summary>
        /// LayoutChildrenFirst decides whether subviews are updated before or after this view's own
        /// rebuild; style is always rebuilt before shape and structure, and both are skipped when
        /// clean.
        /// </summary>
        protected virtual void DoUpdateSceneIncludingChildViews()
        {
            if (LayoutChildrenFirst)
                foreach (var view in Views)
                    view.UpdateScene();

            if (IsStyleDirty)
                DoUpdateStyle();
            if (IsShapeDirty || IsStructureDirty)
                DoUpdateShapeAndStructure();

            if (!LayoutChildrenFirst)
                foreach (var view in Views)
                    view.UpdateScene();
        }

        internal void UpdateScene()
        {
            // Flags are cleared only after the whole subtree has been updated.
            DoUpdateSceneIncludingChildViews();
            IsStructureDirty = false;
            IsShapeDirty = false;
            IsStyleDirty = false;
        }

        protected virtual bool IntersectsWithResizeArea(RectangleF rect)
        {
            return false;
        }

        public virtual IMouseEventHandler GetHandlerForPosition(VMouseEventArgs args)
        {
            return null;
        }

        public virtual bool IntersectsWith(PickData pickData)
        {
            // Hidden or bodyless views are never hit; otherwise the body is tested against the
            // normal pick rectangle only.
            if (this.Body == null || !this.Body.Visible)
                return false;
            return Body.IntersectsWith(pickData.NormalPickAreaW);
        }

        protected virtual bool IntersectsWithChildren(PickData pickData)
        {
            // Default lets picking always descend into subviews; an override can return false to
            // prune a whole subtree.
            return true;
        }

        /// <summary>
        /// Returns an empty string when no tooltip delegate is set.
        /// </summary>
        public string Tip => Tooltip?.Invoke() ?? "";

        public string? HelpUrl { get; set; }

        internal bool IntersectsWith(VMouseEventArgs args, PickyReason reason = PickyReason.Any)
        {
            // Asks for any pick of type object, so any hit view in this subtree, including this
            // one, counts; Any stops the lazy walk at the first hit.
            return this.GetPickPath<object>(args.Location, reason).Any();
        }

        public IEnumerable<T> GetPickPath<T>(PointF viewPos, PickyReason reason = PickyReason.Any)
            where T : class
        {
            // Two variants of the same pick are built, differing only in the flag passed to
            // ToWorldSpace; each view later picks one by its IsInViewSpace. The point is grown
            // into three rectangles of the sizes set for normal elements, datahubs and links.
            var pickdataW = new PickData()
            {
                Reason = reason,
                LocationW = CanvasView.ToWorldSpace(viewPos, false),
                NormalPickAreaW = CanvasView.ToWorldSpace(viewPos.GetRectangleForCenterAndSize(NormalPickArea), false),
                DataHubPickAreaW = CanvasView.ToWorldSpace(viewPos.GetRectangleForCenterAndSize(PickAreaForDatahubs), false),
                LinkPickAreaW = CanvasView.ToWorldSpace(viewPos.GetRectangleForCenterAndSize(PickAreaForLinks), false)
            };
            var pickdataV = new PickData()
            {
                Reason = reason,
                LocationW = CanvasView.ToWorldSpace(viewPos, true),
                NormalPickAreaW = CanvasView.ToWorldSpace(viewPos.GetRectangleForCenterAndSize(NormalPickArea), true),
                DataHubPickAreaW = CanvasView.ToWorldSpace(viewPos.GetRectangleForCenterAndSize(PickAreaForDatahubs), true)
            };
            return GetPickPathInternal<T>(pickdataW, pickdataV);
        }

        public IEnumerable<T> GetPickPath<T>(RectangleF viewRect, PickyReason reason = PickyReason.Any)
            where T : class
        {
            // The names vRect and wRect are swapped relative to the pick data that uses them: the
            // first variant takes the rectangle converted with false.
            var vRect = CanvasView.ToWorldSpace(viewRect, false);
            var wRect = CanvasView.ToWorldSpace(viewRect, true);
            var pickdataW = new PickData()
            {
                Reason = reason,
                LocationW = vRect.GetCenter(),
                NormalPickAreaW = vRect,
                DataHubPickAreaW = vRect,
                LinkPickAreaW = vRect,
                Inflated = 20 / CanvasEditor.ZoomFactor
            };
            var pickdataV = new PickData()
            {
                Reason = reason,
                LocationW = wRect.GetCenter(),
                NormalPickAreaW = wRect,
                DataHubPickAreaW = wRect,
                LinkPickAreaW = wRect,
                Inflated = 20
            };
            return GetPickPathInternal<T>(pickdataW, pickdataV);
        }

        public IEnumerable<T> GetPickPathCustomPickSize<T>(PointF viewPos, SizeF size, PickyReason reason = PickyReason.Any)
            where T : class
        {
            // Builds a rectangle of the given size centred on the point, then uses the rectangle
            // overload, so the inflation values above apply too.
            var viewRect = viewPos.GetRectangleForCenterAndSize(size);
            return GetPickPath<T>(viewRect, reason);
        }

        private IEnumerable<T> GetPickPathInternal<T>(PickData pickdataW, PickData pickdataV)
            where T : class
        {
            // Both pick data sets are passed down unchanged so every subview chooses its own space
            // rather than inheriting this view's choice.
            var spacedPickData = this.IsInViewSpace ? pickdataV : pickdataW;
            // Subviews are searched depth first in Views order and their hits are yielded before
            // this view's own, so callers see the innermost match first and the outermost last.
            if (Views.Any() && IntersectsWithChildren(spacedPickData))
            {
                foreach (var subView in Views)
                {
                    foreach (var subPick in subView.GetPickPathInternal<T>(pickdataW, pickdataV))
                    {
                        yield return subPick;
                    }
                }
            }

            // A view is yielded only when it is of the requested type and its own body is hit;
            // subviews of other types are still searched.
            if (this is T t && this.IntersectsWith(spacedPickData))
            {
                yield return t;
            }
        }
        #endregion
    }
}
