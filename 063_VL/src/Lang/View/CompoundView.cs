/*
 * Builds and maintains the editor's views for a patch's contents and keeps their scene in step
 * with the model. CompoundView holds one spread of child views per kind of model child. SetModel
 * rebuilds those spreads from the compound's children and clears the view cache that Views reads
 * from. DoUpdateSceneIncludingChildViews then updates the scene in two passes around this view's
 * own style and shape. PinBarView lays out a node's input or output pins along a bar, and
 * RegionBarView draws a bar rectangle with a control point icon beside it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Drawing;
using System.Windows.Forms;

using VL.Core;
using VL.Lib.Collections;
using VL.Lib.Basics.Resources;

using VL.Core.Viewer;
using VL.Core.Viewer.GraphicalEditor;
using VL.Core.Viewer.GraphicalEditor.PiccoloLayer.Scene;

using VL.Model;
using VL.PatchEditor;
using VL.Lib.Basics.Imaging;
using VL.Lang.Symbols;

namespace VL.Lang.View
{
    public class CompoundView : ModelView, IPatchCastView
    {
        //child views
        public Spread<ControlPointView> ControlPointViews = Spread<ControlPointView>.Empty;
        public Spread<PinView> PinViews = Spread<PinView>.Empty;
        public Spread<PadView> PadViews = Spread<PadView>.Empty;
        public Spread<NodeView> NodeViews = Spread<NodeView>.Empty;
        public Spread<RegionView> RegionViews = Spread<RegionView>.Empty;
        public Spread<OverlayView> OverlayViews = Spread<OverlayView>.Empty;
        public Spread<PatchView> PatchViews = Spread<PatchView>.Empty;
        public Spread<CanvasLabelView> CanvasLabelViews = Spread<CanvasLabelView>.Empty;
        public Spread<LinkView> LinkViews = Spread<LinkView>.Empty;

        //added to Views list -> caching for performance
        private volatile bool FViewsCached;
        /// <summary>
        /// Snapshot of the nine child spreads, built lazily by Views. It is rebuilt only after
        /// FViewsCached is cleared, which SetModel does, so a spread reassigned elsewhere stays out
        /// of the snapshot until then.
        /// </summary>
        private List<View> ViewCache = new List<View>();

        //explorer
        public Spread<ExplorerEntryView> FSlotEntryViews = Spread<ExplorerEntryView>.Empty;
        /// <summary>
        /// The three explorer entry spreads are kept out of Views and ElementViews; Dispose is the
        /// only member here that uses them.
        /// </summary>
        public Spread<ExplorerEntryView> FMemberEntryViews = Spread<ExplorerEntryView>.Empty;
        public Spread<ExplorerEntryView> FUtilityEntryViews = Spread<ExplorerEntryView>.Empty;

        public CompoundView(CanvasView canvasView, CompoundView parentView) : base(canvasView, parentView)
        {
        }

        /// <summary>
        /// Yields the base views first, then the cached children in fixed order: control points,
        /// pins, pads, nodes, regions, overlays, patches, canvas labels, links. Concat is lazy, so
        /// enumeration reads whichever cache list was assigned when this getter ran.
        /// </summary>
        public override IEnumerable<View> Views
        {
            get
            {
                if (!FViewsCached) //cache all child views
                {
                    ViewCache = new List<View>(32);
                    ViewCache.AddRange(ControlPointViews);
                    ViewCache.AddRange(PinViews);
                    ViewCache.AddRange(PadViews);
                    ViewCache.AddRange(NodeViews);
                    ViewCache.AddRange(RegionViews);
                    ViewCache.AddRange(OverlayViews);
                    ViewCache.AddRange(PatchViews);
                    ViewCache.AddRange(CanvasLabelViews);
                    ViewCache.AddRange(LinkViews);

                    FViewsCached = true;
                }
                return base.Views.Concat(ViewCache);
            }
        }

        /// <summary>
        /// Same kinds in the same order as Views, but without the base views and built fresh from
        /// the spreads on each call, so it never depends on the cache.
        /// </summary>
        public IEnumerable<ElementView> ElementViews
        {
            get
            {
                return Enumerable.Empty<ElementView>()
                    .Concat(ControlPointViews)
                    .Concat(PinViews)
                    .Concat(PadViews)
                    .Concat(NodeViews)
                    .Concat(RegionViews)
                    .Concat(OverlayViews)
                    .Concat(PatchViews)
                    .Concat(CanvasLabelViews)
                    .Concat(LinkViews);
            }
        }

        /// <summary>
        /// Disposes every child spread, including the explorer entries that Views omits, before the
        /// base view is disposed.
        /// </summary>
        public override void Dispose()
        {
            ControlPointViews.DisposeElements();
            PinViews.DisposeElements();
            PadViews.DisposeElements();
            NodeViews.DisposeElements();
            RegionViews.DisposeElements();
            OverlayViews.DisposeElements();
            PatchViews.DisposeElements();
            CanvasLabelViews.DisposeElements();
            FSlotEntryViews.DisposeElements();
            FMemberEntryViews.DisposeElements();
            FUtilityEntryViews.DisposeElements();
            LinkViews.DisposeElements();
            base.Dispose();
        }

        //update method
        protected override void DoUpdateSceneIncludingChildViews()
        {
            //update scene for all non implicitly positioned views
            foreach (var view in Views.Where(v => !ImplicitlyPositioned(v)))
            {
                // First pass covers all views except those ImplicitlyPositioned selects; they run
                // before this view's own style and shape update.
                view.UpdateScene();
            }

            //style
            if (IsStyleDirty)
            {
                DoUpdateStyle();
            }
            //shape
            if (IsShapeDirty || IsStructureDirty)
            {
                DoUpdateShapeAndStructure();
            }

            // Links, pin bars and patches with empty topology run last, after this view's shape
            // and structure update, so any layout they take from other views sees the current
            // state.
            foreach (var view in Views.Where(v => ImplicitlyPositioned(v)))
            {
                view.UpdateScene();
            }
        }

        //implicitly positioned views
        private bool ImplicitlyPositioned(View arg)
        {
            // A patch view qualifies only when its Patch is non-null; with a null Patch the lifted
            // comparison with PatchTopology.Empty is false.
            return (arg is PatchView pv && pv.Patch?.PatchTopo == PatchTopology.Empty) || arg is LinkView || arg is PinBarView;
        }

        private PatchView ParentViewAsPatchView => ParentView as PatchView;
        private CanvasView ParentViewAsCanvasView => ParentView as CanvasView;

        //collection for convexhull calculation 
        public IEnumerable<ElementView> CollectElementViewsForConvexHull()
        {
            // Drops nested patch views and pins whose parent is a Node, keeping other
            // IPatchCastView views including base views. The cast requires every remaining one to
            // be an ElementView.
            return from pcv in Views.OfType<IPatchCastView>()
                   where !(pcv is PatchView) && !(pcv.Model is Pin p && p.Parent is Node)
                   select (ElementView)pcv;
        }

        /// <summary>
        /// Lists direct children, with canvas labels before regions, then appends everything found
        /// recursively inside each region and each patch, so nested elements follow all direct
        /// ones.
        /// </summary>
        public IEnumerable<ModelView> ContainedFindableElements()
        {
            var result = ControlPointViews.OfType<ModelView>()
                .Concat(PinViews)
                .Concat(PadViews)
                .Concat(NodeViews)
                .Concat(CanvasLabelViews)
                .Concat(RegionViews)
                .Concat(OverlayViews)
                .Concat(PatchViews);
            foreach (var rv in RegionViews)
            {
                result = result.Concat(rv.ContainedFindableElements());
            }
            foreach (var pv in PatchViews)
            {
                result = result.Concat(pv.ContainedFindableElements());
            }

            return result;
        }

        public bool HasOptionalPins()
        {
            // True only when the model is a Node whose symbol is an INodeSymbol with an
            // INodeDefinitionSymbol definition, and that definition reports at least one optional
            // pin for the node's scope. A null pin list counts as false.
            if (Model is Node n && n.GetSymbol() is VL.Lang.Symbols.INodeSymbol ns && ns.NodeDefinition is VL.Lang.Symbols.INodeDefinitionSymbol nd)
            {
                var scope = n.GetScope();
                return nd.GetOptionalPins(scope)?.Any() ?? false;
            }

            return false;
        }
        #region model
        public Compound Compound => Model as Compound;

        protected override void SetModel(Element oldValue, Element value)
        {
            // Each RestoreViews call gets the model children of one kind, the spread by ref, a
            // factory that registers new views through CanvasView.AddViewToMapAndRecording, an
            // accessor for a view's model and a setter that rebinds a view to a model.
            base.SetModel(oldValue, value);

            ModelRestoreNodes.RestoreViews(Compound.Children.OfType<ControlPoint>(),
                ref ControlPointViews,
                (ControlPoint m) => CanvasView.AddViewToMapAndRecording(new ControlPointView(CanvasView, this, m)),
                v => v.ControlPoint,
                (v, m) => v.Model = m);
            ModelRestoreNodes.RestoreViews(Compound.Children.OfType<Pad>(),
                ref PadViews,
                m => CanvasView.AddViewToMapAndRecording(new PadView(CanvasView, this, m)),
                v => v.Pad,
                (v, m) => v.Model = m);
            // Nodes are split on IsAnyRegion, so each node lands in exactly one of NodeViews and
            // RegionViews.
            ModelRestoreNodes.RestoreViews(Compound.Children.OfType<Node>().Where(n => !n.IsAnyRegion),
                ref NodeViews,
                m => CanvasView.AddViewToMapAndRecording(new NodeView(CanvasView, this, m)),
                v => v.Node,
                (v, m) => v.Model = m);
            ModelRestoreNodes.RestoreViews(Compound.Children.OfType<Node>().Where(n => n.IsAnyRegion),
                ref RegionViews,
                m => CanvasView.AddViewToMapAndRecording(new RegionView(CanvasView, this, m)),
                v => v.Region,
                (v, m) => v.Model = m);
            ModelRestoreNodes.RestoreViews(Compound.Children.OfType<Overlay>(),
                ref OverlayViews,
                m => CanvasView.AddViewToMapAndRecording(new OverlayView(CanvasView, this, m)),
                v => v.Overlay,
                (v, m) => v.Model = m);
            ModelRestoreNodes.RestoreViews(Compound.Children.OfType<Canvas>(),
                ref CanvasLabelViews,
                m => CanvasView.AddViewToMapAndRecording(new CanvasLabelView(CanvasView, this, CanvasEditor.SolidRoot, m)),
                v => v.Canvas,
                (v, m) => v.Model = m);

            // The spreads were passed by ref and may now be different instances, so the cached
            // Views list must be rebuilt on next access.
            FViewsCached = false;
        }
        #endregion
    }

    public static class CollectionHelpers
    {
        /// <summary>
        /// Takes the non-generic IEnumerable so any spread can be passed; elements that are not
        /// IDisposable are skipped.
        /// </summary>
        public static void DisposeElements(this System.Collections.IEnumerable elements)
        {
            foreach (var element in elements)
            {
                if (element is IDisposable disposable)
                    disposable.Dispose();
            }
        }
    }

    /// <summary>
    /// Row of pin views for one node, either its inputs or, for a lower bar, its outputs, spaced
    /// evenly across the bar's width.
    /// </summary>
    public class PinBarView : ElementView
    {
        float FWidth;

        IRectangle RectBody => Body as IRectangle;
        /// <summary>
        /// The stored width never drops below MinimumWidth, and each change resizes the rectangle
        /// body and invalidates the shape.
        /// </summary>
        public float Width
        {
            get => FWidth;
            set
            {
                if (FWidth != value)
                {
                    FWidth = Math.Max(MinimumWidth, value);
                    RectBody.Size = new SizeF(FWidth, Height);
                    InvalidateShape();
                }
            }
        }

        SizeF FPinSize;
        public float Height => FPinSize.Height;

        float PinWidth => FPinSize.Width;
        float MinPinGap => PinWidth * 3;
        /// <summary>
        /// With PinWidth 4 and 3 pins the gap is 12, so the minimum is 4*3 + 12*2 = 36. With no
        /// pins the formula gives -12, which is clamped to 0.
        /// </summary>
        public float MinimumWidth
        {
            get
            {
                var n = FPinViews.Count;
                return Math.Max(0, PinWidth * n + MinPinGap * (n - 1));
            }
        }

        public Node Node => Model as Node;

        /// <summary>
        /// Rebinding the model restores the pin views from Outputs for a lower bar and from Inputs
        /// otherwise. Unlike CompoundView.SetModel, these pin views are constructed directly,
        /// without AddViewToMapAndRecording.
        /// </summary>
        public override Element Model
        {
            set
            {
                base.Model = value;
                if (FIsLowerBar)
                {
                    ModelRestoreNodes.RestoreViews<PinView, Pin>(Node.Outputs,
                        ref FPinViews,
                        m => new PinView(CanvasView, this, m, Body),
                        v => v.Pin,
                        (v, m) => v.Model = m);
                }
                else
                {
                    ModelRestoreNodes.RestoreViews<PinView, Pin>(Node.Inputs,
                        ref FPinViews,
                        m => new PinView(CanvasView, this, m, Body),
                        v => v.Pin,
                        (v, m) => v.Model = m);
                }
            }
        }
        public PinBarView(CanvasView canvasView, View parentView, SizeF pinSize, bool isLower, bool leftAligned = true) : base(canvasView, parentView)
        {
            FPinSize = pinSize;
            FIsLowerBar = isLower;
            FLeftAligned = leftAligned;
            // Width and the pin views depend on this body being an IRectangle.
            Body = CanvasEditor.CreateRectangle();
        }

        Spread<PinView> FPinViews = Spread<PinView>.Empty;
        bool FIsLowerBar = false;
        bool FLeftAligned = true;
        public override void Dispose()
        {
            FPinViews.DisposeElements();
            base.Dispose();
        }

        public Spread<PinView> PinViews { get => FPinViews; }

        //dependencies
        protected override void DoInvalidateShape(bool excludeChildren)
        {
            // Moving the bar moves its pins, so the views of all links attached to those pins must
            // recompute their shapes.
            foreach (var dv in GetDependingViews())
            {
                dv.InvalidateShape();
            }
        }
        private IEnumerable<ElementView> GetDependingViews()
        {
            foreach (var pv in FPinViews)
            {
                foreach (var link in pv.Pin.Links)
                {
                    // Links are found through the canvas model-to-view map; a link with no view
                    // there is skipped.
                    if (CanvasView.ModelToViewMap.ValueOrDefault((ElementId)link) is ElementView ev)
                        yield return ev;
                }
            }
        }

        /// <summary>
        /// Picking never hits a pin bar or anything through it.
        /// </summary>
        public override bool IntersectsWith(RectangleF worldRect, PickyReason reason)
        {
            return false;
        }
        protected override bool IntersectsWithChildren(RectangleF worldRect)
        {
            return false;
        }

        float FX;
        protected override void DoUpdateShapeAndStructure()
        {
            // FX is the running offset that GetPosForNextPin advances, so it must restart at 0
            // before each layout pass.
            FX = 0;
            foreach (var pv in FPinViews)
            {
                pv.Position = GetPosForNextPin();
            }
        }
        PointF GetPosForNextPin()
        {
            var n = FPinViews.Count;
            // Spacing puts the first and last pins at the bar's ends. With Width 36, PinWidth 4
            // and 3 pins, the gap is 32/2 = 16, so left-aligned pins sit at x 0, 16, 32 and
            // right-aligned ones at 32, 16, 0. A single pin sits at 0, or at Width - PinWidth when
            // right-aligned.
            var gap = (n > 1) ? (Width - PinWidth) / (n - 1) : (FLeftAligned? 0 : Width - PinWidth);
            PointF pos;
            if (FLeftAligned)
                pos = new PointF(FX, 0);
            else
                pos = new PointF(Width - FX - PinWidth, 0);
            FX += gap;
            return pos;
        }


    }

    /// <summary>
    /// Bar rectangle for a region control point, with the kind's icon drawn to its right. It starts
    /// hidden.
    /// </summary>
    public class RegionBarView : ElementView     
    {
        public VL.Core.Viewer.GraphicalEditor.IRectangle RectBody
        {
            get { return (VL.Core.Viewer.GraphicalEditor.IRectangle)Body; }
        }

        public override SizeF Size
        {
            get
            {
                return RectBody.Size;
            }
            set
            {
                if (value != RectBody.Size)
                    RectBody.Size = value;
            }
        }

        private VL.Core.Viewer.GraphicalEditor.IGraphElement FIcon;

        public readonly bool IsLower;
        public readonly bool IsAccumulatorBar;

        /// <summary>
        /// Showing or hiding the bar also shows or hides the icon, so FIcon must be assigned before
        /// Visible is set, as the constructor does.
        /// </summary>
        public override bool Visible 
        { 
            set
            {
                base.Visible = value;
                FIcon.Visible = value;
            }
        }
        
        public RegionBarView(CanvasView containingCanvasView, View parentView, Element parent, ControlPointKind kind, Alignment alignment) : base(containingCanvasView, parentView)
        {
            // Any alignment other than Top makes this a lower bar.
            IsLower = alignment == Alignment.Top ? false : true;
            IsAccumulatorBar = kind == ControlPointKind.Accumulator;
            Body = CanvasEditor.CreateRectangle();
            FIcon = ControlPointView.GetControlPointIcon(CanvasEditor, kind, alignment);
            Body.Add(FIcon);
            Model = parent;
            Visible = false;
        }

        protected override void DoUpdateStyle()
        {
            var style = ".definition-operation";
            Body.Style = Styles.Catalog(style);

            FIcon.Style = Styles.Catalog(".datahub.unused");
        }

        protected override void DoUpdateShapeAndStructure()
        {
            if (IsShapeDirty) // Conditional mainly for performance reasons (avoid duplicate transformation calculations caused by duplicate changes of various properties).
            {
                Position = Position;
                Size = Size;

                // Puts the icon 5 units right of the bar and centres it vertically: a 100 by 20
                // bar with a 10-high icon places it at (105, 5).
                FIcon.Position = new PointF(Size.Width + 5, (Size.Height / 2) - (FIcon.Size.Height / 2));
            }
        }
    }
}
