/*
 * Draws one data-flow link on the canvas as an open polyline. Its ends are the views found under
 * the link's source and sink ids in the canvas's DataHubMap. Style updates build a stroke from the
 * catalog, the selection state and the source's symbol type, which sets solid, dashed, dotted or
 * custom dashing. Shape updates route the line through the link's intermediate data hubs, or
 * through corner points that AutoSegmentation computes from the two anchors and the bounds around
 * them. An optional warning polyline, a child of the main path, redraws the last segments, and
 * each reshape ends by invalidating the accessor pads that share a slot with either end.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;

using VL.Core.Viewer;
using VL.Core.Viewer.GraphicalEditor;
using VL.Lang;
using VL.Lang.Symbols;
using VL.Model;
using FENROLIO.Utils.VMath;

using System.Linq;
using VL.Lang.View.GraphicalEditor;

namespace VL.Lang.View
{
    public class LinkView : ModelView
    {
        /// <summary>
        /// Classifies the source's data type; GetPenAttributes turns it into a dash style: Unknown
        /// is dotted, Immutable solid, Mutable dashed and Delegate a custom pattern.
        /// </summary>
        private enum LinkType
        {
            Unknown,
            Immutable,
            Mutable,
            Delegate
        }

        #region Properties

        /// <summary>
        /// True while FWarningLink exists; DoUpdateStyle compares it with Warning so ShowWarning
        /// runs only on a change and never creates or removes the overlay twice.
        /// </summary>
        private bool FHadWarning;
        private IPolygon FWarningLink;

        /// <summary>
        /// Last style object returned by the catalog; FStyle is reset to it only when the catalog
        /// returns a different instance, otherwise FStyle keeps the previously derived stroke and
        /// fill.
        /// </summary>
        private IStyle FCatalogStyle;
        private IStyle FStyle;

        public IPolygon PathBody
        {
            get { return Body as IPolygon; }
            private set { Body = value; }
        }

        /// <summary>
        /// Filled by UpdateSourceAndSinkViews and left null when an id has no view; a null end cuts
        /// the style update short and turns the shape update into a stub.
        /// </summary>
        public ElementView SourceView;
        public ElementView SinkView;

        #endregion

        /// <summary>
        /// Layout distances in canvas units for AutoSegmentation; with both clamp bounds at 4,
        /// every vertical lead-in and lead-out is exactly 4 units long.
        /// </summary>
        private const float MinEnableDistance = 10f;
        private const float MinDistSegmentation = 0f;
        private const float MinDistToNode = 4f;
        private const float MaxDistToSource = 4f;
        private const float MaxDistToSink = 4f;
        private const float MaxDistToSinkFromBelow = 4f;

        /// <summary>
        /// Stroke widths for normal and selected links, chosen in DoUpdateStyle.
        /// </summary>
        private float CLinkWidth = 1f;
        private float CSelectedLinkWidth = 3f;

        public LinkView(CanvasView containingCanvasView, CompoundView parentView, VL.Model.Link link) : base(containingCanvasView, parentView)
        {
            // The polygon is open and has no brush, so it is stroked as a line; it is placed under
            // the editor's LinkRoot.
            PathBody = CanvasEditor.CreatePolygon();
            PathBody.IsClosed = false;
            PathBody.Brush = null;
            CanvasEditor.LinkRoot.Add(PathBody);

            // Model has to be set before the ends are looked up, because UpdateSourceAndSinkViews
            // reads the ids through Link.
            Model = link;
            UpdateSourceAndSinkViews();
        }

        public override void Dispose()
        {
            // Accessor pads of the slots at both ends are invalidated so they redraw once the link
            // is gone.
            InvalidateRelatedPads();
            SourceView = null;
            SinkView = null;
            base.Dispose();
        }

        private void ShowWarning(Boolean show)
        {
            // The overlay is a child of PathBody, so it is added and removed with it; its points
            // are set in DoUpdateShapeAndStructure and its style in DoUpdateStyle.
            if (show)
            {
                FWarningLink = CanvasEditor.CreatePolygon();
                FWarningLink.IsClosed = false;
                PathBody.Add(FWarningLink);
            }
            else
            {
                PathBody.Remove(FWarningLink);
                FWarningLink = null;
            }

            FHadWarning = show;
        }

        /// <summary>
        /// A link counts as unused when it is unused itself or either attached view is; a missing
        /// end does not count.
        /// </summary>
        public override bool IsUnused => base.IsUnused || (SourceView?.IsUnused ?? false) || (SinkView?.IsUnused ?? false);

        public VL.Model.Link Link => Model as VL.Model.Link;

        public override RectangleF Bounds
        {
            get
            {
                // Reference links take no space, in line with DoUpdateShapeAndStructure, which
                // leaves their path untouched.
                if (Link.IsReference)
                    return RectangleF.Empty;

                return base.Bounds;
            }
        }

        protected override string ExecutedStyle(ExecutionState executed)
        {
            // The result follows the Execution property rather than the argument, and only
            // NotExecuted adds the not-executed link class.
            var parentState = Execution;
            switch (parentState)
            {
                case ExecutionState.Executed: return "";
                case ExecutionState.NotExecuted: return ".not-executed-link";
                default: return "";
            }
        }

        /// <summary>
        /// Returns the corner points between two anchors, not the anchors themselves; nothing is
        /// yielded when they are at most MinEnableDistance (10) apart, so the caller draws a
        /// straight segment.
        /// </summary>
        public static IEnumerable<PointF> AutoSegmentation(PointF p1, PointF p2, RectangleF node1, RectangleF node2)
        {

            // With MinDistSegmentation at 0, any two distinct points pass the second test, so the
            // distance check does the filtering.
            if (p1.GetDistanceTo(p2) > MinEnableDistance && (System.Math.Abs(p1.X - p2.X) > MinDistSegmentation || p2.Y - p1.Y > MinDistSegmentation 
                || p1.Y - p2.Y > MinDistSegmentation))
            {


                // Reads as (sink less than 8 below the source and the nodes more than 8 apart
                // horizontally) or (source node's bottom below the sink node's top). Example: p1
                // (100,50), p2 (200,40), node1 right edge 120, node2 left edge 180: dy is -10 and
                // 128 < 180, so this is a back edge.
                bool backEdge = (p2.Y - p1.Y < 2 * MaxDistToSink) && (((node1.Right + 2 * MaxDistToSink) < node2.Left) || (node1.Left - 2 * MaxDistToSink > node2.Right)) || (node1.Bottom > node2.Top);

                var toP2y = backEdge ? p1.Y - p2.Y : p2.Y - p1.Y;

                if (backEdge)
                {
                    var y1 = p1.Y + MaxDistToSource;

                    yield return new PointF(p1.X, y1); // move down


                    // Clamping between 4 and 4 makes y2 always p2.Y - 4, just above the sink.
                    var y2 = p2.Y - (float)VMath.Clamp(toP2y*0.25f, MaxDistToSinkFromBelow, MaxDistToSinkFromBelow);


                    // Going right, the path first clears the source node's right side; if the sink
                    // node starts left of that line, the path detours 8 below the sink node and
                    // past its right side before rising to y2.
                    if (p1.X < p2.X)
                    {
                        var x2 = node1.Right + MinDistToNode;

                        if (node1.Right + MinDistToNode > node2.Left)
                        {
                            var x3 = Math.Max(node2.Right + MinDistToNode, node1.Right + MinDistToNode); ;
                            var y3 = node2.Bottom + 2 * MaxDistToSink;

                            yield return new PointF(x2, Math.Max(y1, y3)); // move right
                            yield return new PointF(x3, y3); // move right
                            yield return new PointF(x3, y2);

                        }
                        else
                        {
                            // Example continued: y1 = 54, y2 = 36, x2 = 124; 124 is not past 180,
                            // so x3 = 176, giving (100,54), (124,54), (176,36), (200,36).
                            var x3 = node2.Left - MinDistToNode;

                            yield return new PointF(x2, y1); // move right
                            yield return new PointF(x3, y2);
                        }

                    }
                    else
                    {
                        var x2 = node1.Left - MinDistToNode;

                        // Mirror of the rightward case: the path clears the source node's left
                        // side and, on overlap, passes left of and below the sink node.
                        if (node1.Left < node2.Right + MinDistToNode)
                        {
                            var x3 = Math.Min(node2.Left - MinDistToNode, node1.Left - MinDistToNode);
                            var y3 = node2.Bottom + 2 * MaxDistToSink;

                            yield return new PointF(x2, Math.Max(y1, y3)); // move left
                            yield return new PointF(x3, y3); // move left
                            yield return new PointF(x3, y2);

                        }
                        else
                        {
                            var x3 = node2.Right + MinDistToNode;

                            yield return new PointF(x2, y1); // move left
                            yield return new PointF(x3, y2);

                        }
                    }


                    // The final corner sits straight above the sink anchor, so the last segment
                    // enters it vertically.
                    yield return new PointF(p2.X, y2);
                }
                else
                {
                    // The node on top is above the node on the bottom

                    var y1 = p1.Y + (float)VMath.Clamp(toP2y * 0.25, MaxDistToSource, MaxDistToSinkFromBelow);
                    yield return new PointF(p1.X, y1);

                    // In the forward case both clamps have the range 4..4, so the path drops 4
                    // below the source, runs diagonally and ends 4 above the sink; (100,50) to
                    // (130,150) gives (100,54) and (130,146).
                    var y2 = p2.Y - (float)VMath.Clamp(toP2y * 0.25f, MaxDistToSource, MaxDistToSinkFromBelow);
                    yield return new PointF(p2.X, y2);
                }
            }
        }


        /// <summary>
        /// Picks the rectangle AutoSegmentation routes around for an endpoint view; start is true
        /// for the source end and false for the sink end.
        /// </summary>
        public static RectangleF GetNodeBounds(object view, Boolean start = true)
        {
            if (view is PadView)
            {
                var padView = (PadView)view;
                return padView.Bounds;
            }    
            else if (view is ControlPointView)
            {
                var controlPoint = (ControlPointView)view;
                switch (controlPoint.ControlPoint.Alignment)
                {
                    // An input control point inside a region stands for the whole region when it
                    // is the sink and for its own box when it is the source; Out control points
                    // reverse this.
                    case Alignment.In:
                        var parentRegion1 = controlPoint.ParentAsRegionView;

                        if (parentRegion1 != null)
                        {
                            if (start)
                                return controlPoint.Bounds;

                            return parentRegion1.Bounds;
                        }
                        else
                            return controlPoint.Bounds;

                    case Alignment.Out:
                        var parentRegion2 = controlPoint.ParentAsRegionView;

                        if (parentRegion2 != null)
                        {
                            if (!start)
                                return controlPoint.Bounds;

                            return parentRegion2.Bounds;
                        }
                        else
                            return controlPoint.Bounds;
                }

                    // Any other alignment falls back to the control point's own box.
                    return controlPoint.Bounds;
            }
            else if (view is PinView)
            {
                var pin = (PinView)view;
                // A pin is routed around the node or region two levels up, and only without either
                // around its own bounds.
                var parentNode = pin.ParentView.ParentView as NodeView;

                if(parentNode != null)
                {
                    return parentNode.Bounds;
                }

                var parentRegion = pin.ParentView.ParentView as RegionView;

                if(parentRegion != null)
                {
                    return parentRegion.Bounds;
                }

                return pin.Bounds;
            }

            // Any other view type gives an empty rectangle at the origin.
            return new RectangleF();
        }

        private void UpdateSourceAndSinkViews()
        {
            // Both lookups run on every call, so an end whose view is no longer in the map becomes
            // null.
            CanvasView.DataHubMap.TryGetValue(Link.SourceId, out SourceView);
            CanvasView.DataHubMap.TryGetValue(Link.SinkId, out SinkView);
        }

        protected override void DoUpdateStyle()
        {
            bool startDataHubView = this.SourceView == null;
            bool endDataHubView = this.SinkView == null;

            // With an end missing, the previous style stays in place.
            if(startDataHubView || endDataHubView) return;

            float penWidth = this.Selected ? this.CSelectedLinkWidth : this.CLinkWidth;

            LinkType linkType = LinkType.Unknown;
            // Delegate types are checked before type parameters, and a type parameter stays
            // Unknown (dotted). A source without a data-hub symbol also leaves the link Unknown.
            var sourceType = (SourceView.Model.GetSymbol(null) as IDataHubSymbol)?.SourceType;
            if (sourceType != null)
            {
                if (sourceType.IsDelegate())
                    linkType = LinkType.Delegate;
                else if (sourceType is ITypeParameterSymbol)
                    linkType = LinkType.Unknown;
                else if (sourceType.IsImmutable())
                    linkType = LinkType.Immutable;
                else
                    linkType = LinkType.Mutable;
            }

            DashStyle dashStyle;
            float[] dashPattern;
            this.GetPenAttributes(linkType, penWidth, out dashStyle, out dashPattern);

            var LStyleName = Tint + ".link";

            // Temporary links and links with a warning keep the plain tint link style, without the
            // options ApplyStyleOptions adds.
            if(!CanvasView.IsTempLink(Link) && !Warning)
                LStyleName = ApplyStyleOptions(LStyleName);

            var LCatalogStyle = Styles.Catalog(LStyleName);
            if (LCatalogStyle != FCatalogStyle)
                FCatalogStyle = FStyle = LCatalogStyle;

            // The stroke colour comes from the style, or red when it has none; width and dashing
            // come from the selection and link type. Because FStyle is overwritten, the next call
            // builds on this derived style unless the catalog returns a new object.
            var LStyle = FStyle.WithFill((SolidBrush)null);
            LStyle = LStyle.WithStroke((DrawingResourceManager.GetPenForLink(LStyle.Stroke?.Color ?? Color.Red, penWidth, dashStyle, dashPattern)));
            this.PathBody.Style = FStyle = LStyle;

            if (Warning != FHadWarning)
                ShowWarning(this.Warning);

            if(FWarningLink != null)
            {
                // The warning overlay uses its own catalog style and a pen at least 3 wide, so it
                // stays visible over a thin link.
                var warningStyle = Styles.Catalog(".link.warning").WithFill((System.Drawing.SolidBrush)null);
                FWarningLink.Style = warningStyle
                     .WithStroke((DrawingResourceManager.GetPenForLink(warningStyle.Stroke.Color, Math.Max(penWidth, 3f))));
            }

        }

        protected override void DoUpdateShapeAndStructure()
        {    

        // The ends are looked up again only when the structure has changed.
        if (IsStructureDirty)
            UpdateSourceAndSinkViews();

            bool startDataHubView = this.SourceView == null;
            bool endDataHubView = this.SinkView == null;
            bool bothDataHubViewsMissing = startDataHubView && endDataHubView;
            
            // Reference and feedback links return here, before the related pads are invalidated.
            if (Link.IsReference)
                return;

            if (Link.IsFeedback)
            {
                FeedbackVisualization(startDataHubView, endDataHubView);
                return;
            }

            // With one end present, a 15-unit vertical stub is drawn from the middle of that end's
            // body so the dangling link stays visible; with both ends missing no points are
            // assigned.
            if (startDataHubView && !endDataHubView)
            {
                var points = new List<PointF>();
                points.Add(SinkView.Body.GlobalMiddle);
                var point2 = SinkView.Body.GlobalMiddle.Minus(new PointF(0, 15));
                points.Add(point2);
                PathBody.AssignPoints(points);

            }
            else if (endDataHubView && !startDataHubView)
            {
                var points = new List<PointF>();
                points.Add(SourceView.Body.GlobalMiddle);
                var point2 = SourceView.Body.GlobalMiddle.Plus(new PointF(0, 15));
                points.Add(point2);
                PathBody.AssignPoints(points);

            }
            else if (!bothDataHubViewsMissing)
            {
                // The sink anchor is requested with false, as is GetNodeBounds for it, so both
                // treat it as the end of the link.
                PointF originPin = ViewHelpers.GetLinkAnchorPosition(SourceView, true);
                PointF targetPin = ViewHelpers.GetLinkAnchorPosition(SinkView, false);


                List<PointF> pointList = new List<PointF>(16);

                pointList.Add(originPin);

                var enumerable = Enumerable.Empty<PointF>();

                // With fewer than three data hubs there are no intermediate hubs and the link is
                // auto-routed. Otherwise the path goes 4 below the source anchor, through every
                // hub except the first and last, then 4 above the sink anchor.
                if (Link.DataHubs.Length < 3)
                {

                    enumerable = AutoSegmentation(
                        originPin,
                        targetPin,
                        GetNodeBounds(SourceView),
                        GetNodeBounds(SinkView, false)
                        );


                    pointList.AddRange(enumerable);
                }
                else
                {
                    pointList.Add(new PointF(originPin.X, originPin.Y + 4));
                    for (var i = 1; i < Link.DataHubs.Length - 1; i++)
                    {
                        var point = (PointF)Link.DataHubs[i].Position;
                        pointList.Add(point);
                    }
                    pointList.Add(new PointF(targetPin.X, targetPin.Y - 4));
                }

                pointList.Add(targetPin);
                PathBody.AssignPoints(pointList);

                // pointList always holds both anchors, so workingSet has at least two points. Its
                // first point is replaced by one built from the second point and the
                // first-minus-second difference, scaled by at most 10, so the overlay covers only
                // the tail of the path.
                if (FWarningLink != null)
                {
                    // Take the last 3 points to redraw the warningLink (part of the link that have an graphical error)
                    var workingSet = pointList.TakeLast(3).ToArray();
                    // Get the vector between the first two of these points
                    var initialVectors = new Vector2D(workingSet[0].X, workingSet[0].Y);
                    var localVectors = new Vector2D(workingSet[1].X, workingSet[1].Y);
                    var vectors = initialVectors - localVectors;

                    // We define a new vector using the last 2 points (representing the link and graph error part of the link)
                    var invertVector = ~vectors;
                    var distance = localVectors + invertVector * Math.Min(MinEnableDistance, (float)vectors.Length);
                    workingSet[0] = new PointF((float)distance.x, (float)distance.y);
                    FWarningLink.AssignPoints(workingSet);
                }      

                pointList.Clear();  
            }

            InvalidateRelatedPads();
        }

        private void InvalidateRelatedPads()
        {
            // For each end that is a pad with a slot, every accessor pad of that slot with a view
            // on this canvas is invalidated; ends that are not pads or have no slot are skipped.
            if (this.Link.Source is Pad sourcePad)
            {
                var slot = sourcePad.Slot;
                if (slot != null)
                {
                    slot.AccessorPads.ForEach(p =>
                    {
                        if (CanvasView.DataHubMap.TryGetValue(p.Identity, out var view))
                        {
                            view.Invalidate();
                        }
                    });
                }
            }

            if (!(this.Link.Sink is Pad sinkPad)) return;

            var slotSink = sinkPad.Slot;
            if (slotSink == null) return;

            slotSink.AccessorPads.ForEach(p =>
            {
                if (CanvasView.DataHubMap.TryGetValue(p.Identity, out var view))
                {
                    view.Invalidate();
                }
            });
        }

        private void GetPenAttributes(LinkType linkType, float penWidth, out DashStyle dashStyle, out float[] dashPattern)
        {
            // Unknown falls through to the dotted default with an empty pattern.
            dashPattern = new float[0];
            dashStyle = System.Drawing.Drawing2D.DashStyle.Dot;
            
            switch (linkType)
            {
                case LinkType.Immutable:
                    dashStyle = System.Drawing.Drawing2D.DashStyle.Solid;
                    break;
                case LinkType.Mutable:
                    dashStyle = System.Drawing.Drawing2D.DashStyle.Dash;
                    break;
                case LinkType.Delegate:
                    dashStyle = System.Drawing.Drawing2D.DashStyle.Custom;
                    // The entries are divided by the width because GDI+ scales dash lengths by pen
                    // width, keeping the dash near 12 and the gap near 2 units; at width 3 the
                    // pattern is {4, 0.667}.
                    dashPattern = new float[] { 12 / penWidth, 2 / penWidth };
                    break;
            }
        }

        private void FeedbackVisualization(bool startErrored, bool endErrored)
        {
        }
    }
}
