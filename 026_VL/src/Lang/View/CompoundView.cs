/*
 * A view for a compound model element that keeps one synchronizer per kind of child view and
 * exposes each kind's views. When the model is set, SetModel matches the compound's children
 * against six of these synchronizers. It passes a factory that creates a view and registers it
 * with the canvas view, and an updater that reassigns Model; patch and link views are not restored
 * there. Scene updates run in order: explicitly positioned children first, then this view's style
 * and shape, then implicitly positioned children such as node patches, links and pin bars. Helpers
 * collect views for searching and for the convex hull. CollectionHelpers disposes the disposable
 * items of any sequence.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Reactive;
using System.Reactive.Concurrency;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using VL.Model;
using VL.Core;
using VL.Core.Import;
using VL.Lang.Symbols;

namespace VL.Lang.View
{
    internal class CompoundView : ModelView, IPatchCastView
    {
        #region Child-ViewLoopers

        public IReadOnlyCollection<ControlPointView> ControlPointViews => ControlPointSync.Views;
        public IReadOnlyCollection<PadView> PadViews => PadSync.Views;
        public IReadOnlyCollection<NodeView> NodeViews => NodeSync.Views;
        public IReadOnlyCollection<RegionView> RegionViews => RegionSync.Views;
        public IReadOnlyCollection<OverlayView> OverlayViews => OverlaySync.Views;
        public IReadOnlyCollection<PatchView> PatchViews => PatchSync.Views;
        public IReadOnlyCollection<CanvasLabelView> CanvasLabelViews => CanvasLabelSync.Views;
        public IReadOnlyCollection<LinkView> LinkViews => LinkSync.Views;

        /// <summary>
        /// The order in which the kinds are added fixes their order in the collected array. The
        /// base class then appends its own views.
        /// </summary>
        protected override void CollectViews(ImmutableArray<View>.Builder views)
        {
            views.AddRange(ControlPointViews);
            views.AddRange(PadViews);
            views.AddRange(NodeViews);
            views.AddRange(RegionViews);
            views.AddRange(OverlayViews);
            views.AddRange(PatchViews);
            views.AddRange(CanvasLabelViews);
            views.AddRange(LinkViews);
            base.CollectViews(views);
        }

        /// <summary>
        /// Lazy concatenation, so each enumeration reads the synchronizers' current views.
        /// </summary>
        public IEnumerable<ElementView> ElementViews =>
            Enumerable.Empty<ElementView>()
            .Concat(ControlPointViews)
            .Concat(PadViews)
            .Concat(NodeViews)
            .Concat(RegionViews)
            .Concat(OverlayViews)
            .Concat(PatchViews)
            .Concat(CanvasLabelViews)
            .Concat(LinkViews);

        #endregion
        
        #region Synchronizers

        private readonly RestoreViewHelpers.Synchronizer<ControlPointView, ControlPoint> ControlPointSync;
        private readonly RestoreViewHelpers.Synchronizer<PadView, Pad> PadSync;
        private readonly RestoreViewHelpers.Synchronizer<NodeView, Node> NodeSync;
        private readonly RestoreViewHelpers.Synchronizer<RegionView, Node> RegionSync;
        private readonly RestoreViewHelpers.Synchronizer<OverlayView, Overlay> OverlaySync;
        internal readonly RestoreViewHelpers.Synchronizer<PatchView, Patch> PatchSync;
        private readonly RestoreViewHelpers.Synchronizer<CanvasLabelView, Canvas> CanvasLabelSync;
        internal readonly RestoreViewHelpers.Synchronizer<LinkView, Link> LinkSync;
        #endregion

        public CompoundView(CanvasView canvasView, CompoundView parentView)
            : base(canvasView, parentView)
        {
            // Each synchronizer is created with this view as its owner, one per child kind,
            // matching the readonly fields above.
            ControlPointSync = new(this);
            PadSync = new(this);
            NodeSync = new(this);
            RegionSync = new(this);
            OverlaySync = new(this);
            PatchSync = new(this);
            CanvasLabelSync = new(this);
            LinkSync = new(this);
        }
        
        /// <summary>
        /// Explicitly positioned children are updated before this view's style and shape are
        /// recomputed. Implicitly positioned children are updated last, so they are placed against
        /// the freshly updated shape.
        /// </summary>
        protected override void DoUpdateSceneIncludingChildViews()
        {
            foreach (var child in Views.Where(v => !ImplicitlyPositioned(v)))
                child.UpdateScene();
            
            if (IsStyleDirty)
                DoUpdateStyle();

            if (IsShapeDirty || IsStructureDirty)
                DoUpdateShapeAndStructure();

            foreach (var child in Views.Where(ImplicitlyPositioned))
                child.UpdateScene();
        }

        /// <summary>
        /// A patch view counts here only when its patch topology is Node. Other patch views are
        /// updated in the first pass.
        /// </summary>
        private bool ImplicitlyPositioned(View arg)
        {
            return arg is PatchView { Patch: { PatchTopo: PatchTopology.Node } }
                || arg is LinkView
                || arg is PinBarView;
        }

        private PatchView ParentViewAsPatchView => ParentView as PatchView;
        private CanvasView ParentViewAsCanvasView => ParentView as CanvasView;
        
        public IEnumerable<ElementView> CollectElementViewsForConvexHull()
        {
            // Keeps patch views, and pin views whose pin has a parent. Each result is cast to
            // ElementView.
            foreach (var pcv in Views.OfType<IPatchCastView>().Where(pcv => (pcv is PatchView) || ((pcv.Model as Pin)?.Parent != null)))
                yield return (ElementView)pcv;
        }
        
        public IEnumerable<ModelView> ContainedFindableElements()
        {
            // Links are left out of search results. Canvas labels come before regions here, unlike
            // the order in ElementViews.
            IEnumerable<ModelView> theseElements = ControlPointViews.OfType<ModelView>()
                .Concat(PadViews)
                .Concat(NodeViews)
                .Concat(CanvasLabelViews)
                .Concat(RegionViews)
                .Concat(OverlayViews)
                .Concat(PatchViews);
            // then all the recursive inner ones
            foreach (RegionView regionView in RegionViews)
            {
                theseElements = theseElements.Concat(regionView.ContainedFindableElements());
            }
            foreach (PatchView pview in PatchViews)
            {
                theseElements =
                    theseElements.Concat(pview.ContainedFindableElements());
            }
            
            return theseElements;
        }

        public bool HasOptionalPins()
        {
            // Returns true only when the model is a node with a node symbol and a node definition,
            // and that definition yields at least one optional pin. Any missing step gives false.
            if (Model is Node node && node.GetSymbol() is INodeSymbol nodeSymbol)
                if (nodeSymbol.NodeDefinition is { } nodeDefinition)
                    if (PatchAndDataflowHelpers.GetOptionalPins(nodeDefinition) is { } pinDefinitions)
                        return pinDefinitions.Any();
            return false;
        }


        /// <summary>
        /// Null when the model is not a Compound.
        /// </summary>
        public Compound Compound => this.Model as Model.Compound;

        protected override void SetModel(Element oldValue, Element value)
        {
            // Runs first so that Compound already reflects the new value when the children are
            // read below.
            base.SetModel(oldValue, value);
            RestoreViewHelpers.RestoreViews<ControlPointView, ControlPoint>(Compound.Children.OfType<ControlPoint>(), ControlPointSync, m => CanvasView.AddViewToMapAndRecording(new ControlPointView(this.CanvasView, this, m)), (v, m) => v.Model = m);
            RestoreViewHelpers.RestoreViews<PadView, Pad>(Compound.Children.OfType<Pad>(), PadSync, m => CanvasView.AddViewToMapAndRecording(new PadView(CanvasView, this, m)), (v, m) => v.Model = m);
            // Nodes are split by IsAnyRegion, so each node is handled by exactly one of NodeSync
            // and RegionSync.
            RestoreViewHelpers.RestoreViews<NodeView, Node>(Compound.Children.OfType<Node>().Where(n => !n.IsAnyRegion), NodeSync, m => CanvasView.AddViewToMapAndRecording(new NodeView(CanvasView, this, m)), (v, m) => v.Model = m);
            RestoreViewHelpers.RestoreViews<RegionView, Node>(Compound.Children.OfType<Model.Node>().Where(n => n.IsAnyRegion), RegionSync, m => CanvasView.AddViewToMapAndRecording(new RegionView(CanvasView, this, m)), (v, m) => v.Model = m);
            RestoreViewHelpers.RestoreViews<OverlayView, Overlay>(Compound.Children.OfType<Overlay>(), OverlaySync, m => CanvasView.AddViewToMapAndRecording(new OverlayView(CanvasView, this, m)), (v, m) => v.Model = m);
            RestoreViewHelpers.RestoreViews<CanvasLabelView, Canvas>(Compound.Children.OfType<Canvas>(), CanvasLabelSync, m => CanvasView.AddViewToMapAndRecording(new CanvasLabelView(CanvasView, this, CanvasEditor.SolidRoot, m)), (v, m) => v.Model = m);
            // Runs after all kinds are restored, so the reset sees the updated child views.
            ResetViews();
        }
    }
    public static class CollectionHelpers
    {
        /// <summary>
        /// Disposes only the elements that implement IDisposable and skips the rest. It works on
        /// any non-generic sequence.
        /// </summary>
        public static void DisposeElements(this System.Collections.IEnumerable elements)
        {
            foreach (var disposable in elements.OfType<IDisposable>())
                disposable.Dispose();
        }
    }
}
