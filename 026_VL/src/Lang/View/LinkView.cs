/*
 * Builds and styles the on-screen path of one link between two element views on a patch canvas.
 * DoUpdateShapeAndStructure computes the polyline. It resolves and caches the source and sink
 * views from the canvas model-to-view map. It then draws a short stub, routes through intermediate
 * data hubs, or tries three candidate routes from AutoSegmentation and keeps the shortest.
 * DoUpdateStyle picks a dash style from the type flowing through the source data hub and adds or
 * removes a warning overlay polygon through ShowMessageSock. WarnOnTempLink sets the connection
 * cursor for temp links, and pad views sharing a slot with either end are invalidated after shape
 * updates and on disposal.
 */
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Drawing;
using System.Windows.Forms;
using System.Linq;
using VL.Core.View;
using VL.Core.Viewer;
using VL.Core.Viewer.GraphicalEditor;
using VL.Core.Utils;
using VL.Lang.Symbols;
using VL.Model;
using VL.UI.Core;
using Stride.Core.Mathematics;
using RectangleF = System.Drawing.RectangleF;

namespace VL.Lang.View
{
    /// <summary>
    /// A canvas view for a Link model whose Body is an open polygon; picking, styling and geometry
    /// all work on that polygon.
    /// </summary>
    internal class LinkView : ModelView
    {
        /// <summary>
        /// Stroke widths in canvas units. The selected width also sets the minimum width of the
        /// warning overlay and scales the delegate dash pattern.
        /// </summary>
        private const float CLinkWidth = 1;
        private const float CSelectedLinkWidth = 3;

        /// <summary>
        /// Cached endpoint views, filled lazily by SourceView and SinkView and cleared when the
        /// structure is dirty.
        /// </summary>
        private ModelView FSourceView;
        private ModelView FSinkView;

        /// <summary>
        /// Child polygon of PathBody drawn over the end of the path while the link has a message;
        /// null otherwise.
        /// </summary>
        private IPolygon FWarningLink;

        /// <summary>
        /// Records whether FWarningLink currently exists, so ShowMessageSock only adds or removes
        /// it when the state changes.
        /// </summary>
        private bool FShowMessageSock;

        /// <summary>
        /// FCatalogStyle remembers the catalog entry last fetched, so FStyle, the derived stroke
        /// style, is only reset to it when that entry changes.
        /// </summary>
        private IStyle FCatalogStyle;
        private IStyle FStyle;

        /// <summary>
        /// Typed view of the base Body; it is null if Body is not a polygon.
        /// </summary>
        public IPolygon PathBody
        {
            get
            {
                return this.Body as IPolygon;
            }
            private set
            {
                this.Body = value;
            }
        }

        public LinkView(CanvasView containingCanvasView, CompoundView parentView, Link link) : base(containingCanvasView, parentView)
        {
            // An open polygon in the canvas link layer, so it is drawn as a polyline rather than a
            // filled shape.
            this.PathBody = this.CanvasEditor.CreatePolygon();
            this.PathBody.IsClosed = false;
            this.CanvasEditor.LinkRoot.Add(PathBody);
            Model = link;
        }

        public override void Dispose()
        {
            // Runs before base disposal, while Model still gives the Link whose pads need
            // redrawing.
            InvalidateRelatedPads();
            base.Dispose();
        }

        private void ShowMessageSock()
        {
            // Any positive severity shows the overlay; zero or negative hides it.
            var showSock = MessageSeverity > 0;

            // Acting only on a change keeps repeated style updates from adding a second overlay or
            // removing one twice.
            if (FShowMessageSock != showSock)
            {
                if(showSock)
                {
                    FWarningLink = CanvasEditor.CreatePolygon();
                    FWarningLink.IsClosed = false;
                    // Adding it as a child of PathBody ties its drawing to the link body.
                    PathBody.Add(FWarningLink);
                }
                else
                {
                    PathBody.Remove(FWarningLink);
                    FWarningLink = null;
                }
            }

            FShowMessageSock = showSock;
        }

        public override bool IsUnused
        {
            get
            {
                // A link counts as unused when it is itself unused or when either resolved
                // endpoint view is; a missing endpoint view does not make it unused.
                if (base.IsUnused)
                    return true;

                if (SourceView != null && SourceView.IsUnused)
                    return true;

                if (SinkView != null && SinkView.IsUnused)
                    return true;

                return false;
            }
        }

        public new Link Link => Model as Link;

        /// <summary>
        /// Looks the view up by the link's endpoint id. A null result is not cached, so the lookup
        /// repeats on each access until the view appears.
        /// </summary>
        public ElementView SourceView => FSourceView ?? (FSourceView = this.CanvasView.ModelToViewMap.ValueOrDefault(Link.SourceId, null));
        public ElementView SinkView => FSinkView ?? (FSinkView = this.CanvasView.ModelToViewMap.ValueOrDefault(Link.SinkId, null));

        public override RectangleF Bounds
        {
            get
            {
                // Disable picking on reference links
                if (Link.IsReference)
                    return RectangleF.Empty;

                return base.Bounds;
            }
        }

        /// <summary>
        /// Hidden or absent bodies are never hit; the test uses the pick area meant for links
        /// rather than a plain point.
        /// </summary>
        public override bool IntersectsWith(PickData pickData)
        {
            return Body != null && Body.Visible && Body.IntersectsWith(pickData.LinkPickAreaW);
        }

        /// <summary>
        /// Only NotExecuted yields a style class name; every other state yields an empty string.
        /// </summary>
        protected override string ExecutedStyle(ExecutionState executed)
        {
            switch (Execution)
            {
                case ExecutionState.Executed:
                    return "";
                case ExecutionState.NotExecuted:
                    return ".not-executed-link";
                default:
                    return "";
            }
        }

        /// <summary>
        /// Category of the value flowing through the link, chosen in DoUpdateStyle and mapped to a
        /// dash style by GetPenAttributes.
        /// </summary>
        private enum LinkType
        {
            Unknown = 0,
            Immutable = 1,
            Mutable = 2,
            Delegate = 3
        }

        /// <summary>
        /// Appends a route from p1 (source anchor) to p2 (sink anchor) that steers around node1 and
        /// node2, using the detour strategy picked by route (0, 1 or 2). The list starts with p1
        /// and ends with p2. Points are appended, not replaced, so callers pass an empty list.
        /// sourceIsOnLowerBorderOfSourceBounds pushes the first vertical leg below node1 for routes
        /// 1 and 2.
        /// </summary>
        public static void AutoSegmentation(List<PointF> points, PointF p1, PointF p2, RectangleF node1, RectangleF node2, int route, bool sourceIsOnLowerBorderOfSourceBounds)
        {
            points.Add(p1);

            // The route stays the straight segment p1 to p2 only when the anchors are nearly
            // vertically aligned and the sink lies at or below the source by at most
            // MinDistSegmentation; a sink above the source always routes.
            if (System.Math.Abs(p1.X - p2.X) > VC.MinDistSegmentation || p2.Y - p1.Y > VC.MinDistSegmentation || p1.Y - p2.Y > 0)
            {
                // y11 is the first turn just below the source anchor, and y21 is the last turn
                // just above the sink anchor.
                var y11 = p1.Y + VC.MinDistToNode;
                var y21 = p2.Y - VC.MinDistToNode;

                // Standard case
                if (y11 <= y21 && p2.X <= p1.X)
                {
                    // Reached when there is vertical room for both turns and the sink is not right
                    // of the source: down, across, down. For example, with MinDistToNode 10, p1
                    // (100,50) and p2 (80,200) give (100,50), (100,60), (80,190), (80,200).
                    points.Add(new PointF(p1.X, y11));
                    points.Add(new PointF(p2.X, y21));
                    points.Add(p2);
                    return;
                }
                else
                {
                    //  Links from top to top
                    if (route == 0)
                    {
                        // Route 0 first drops below the whole source node and enters the sink from
                        // above. When the sink is too high, it detours around the right side of
                        // one or both nodes.
                        y11 = System.Math.Max(y11, node1.Bottom + VC.MinDistToNode);
                        var x2 = node1.Right + VC.MinDistToNode;
                        points.Add(new PointF(p1.X, y11));
                        if (y11 < y21)
                        {
                            points.Add(new PointF(p2.X, y21));
                        }
                        else
                        {
                            // If the source's right edge and the sink's left edge are more than
                            // twice MinDistToNode apart, the route passes through that gap.
                            if (x2 < node2.Left - VC.MinDistToNode)
                            {
                                points.Add(new PointF(x2, y11));
                                points.Add(new PointF(node2.Left - VC.MinDistToNode, y21));
                                points.Add(new PointF(p2.X, y21));
                            }
                            else
                            {
                                // x clears the right side of both nodes by one margin.
                                var x = System.Math.Max(node2.Right + VC.MinDistToNode, node1.Right + VC.MinDistToNode);
                                if (node2.Bottom > node1.Bottom && node2.Left > p2.X)
                                {
                                    points.Add(new PointF(node2.Left - VC.MinDistToNode, node2.Bottom + VC.MinDistToNode));
                                    points.Add(new PointF(x, node2.Bottom + VC.MinDistToNode));
                                    points.Add(new PointF(x, y21));
                                }
                                else
                                {
                                    // Here the route wraps around the sink: y21 is raised to at
                                    // least a margin above node2's top, and y22 lies a margin
                                    // below its bottom.
                                    y21 = System.Math.Min(y21, node2.Top - VC.MinDistToNode);
                                    var y22 = node2.Bottom + VC.MinDistToNode;
                                    if (node1.Bottom < node2.Bottom && node1.Left < node2.Left)
                                        points.Add(new PointF(node2.Left - VC.MinDistToNode, node2.Bottom + VC.MinDistToNode));
                                    if (y11 > y22 || node1.Right > node2.Right)
                                        points.Add(new PointF(x2, y11));
                                    if (node1.Right < node2.Right)
                                    {
                                        points.Add(new PointF(x, y22));
                                        points.Add(new PointF(x, y21));
                                    }
                                    else
                                    {
                                        points.Add(new PointF(x2, node1.Top - VC.MinDistToNode));
                                        if (node1.Top < node2.Top)
                                            points.Add(new PointF(node1.Left - VC.MinDistToNode,
                                                node1.Top - VC.MinDistToNode));
                                        else
                                            points.Add(new PointF(node2.Right + VC.MinDistToNode,
                                                node2.Top - VC.MinDistToNode));
                                    }
                                }
                                // This is the final horizontal leg over the sink anchor; the
                                // append after all branches adds p2 itself.
                                points.Add(new PointF(p2.X, y21));
                            }
                        }
                    }
                    //  Links from top to left (180)
                    if (route == 1)
                    {
                        // Route 1 detours around the left side. x lies a margin left of both the
                        // source anchor and node1, and the last approach comes from above node2's
                        // top.
                        points.Add(new PointF(p1.X, y11));
                        y21 = System.Math.Min(y21, node2.Top - VC.MinDistToNode);

                        var x = System.Math.Min(p1.X, node1.Left) - VC.MinDistToNode;
                        var y22 = node2.Bottom + VC.MinDistToNode;
                        var x2 = node2.Right + VC.MinDistToNode;
                        // The left detour leg at y11 is taken when the source turn already lies
                        // below the sink or the sink starts right of the source node.
                        if (y11 > y22 || node2.Left > node1.Left)
                        {
                            if (sourceIsOnLowerBorderOfSourceBounds)
                            {
                                y11 = System.Math.Max(y11, node1.Bottom + VC.MinDistToNode);
                                points.Add(new PointF(p1.X, y11));
                            }
                            
                            points.Add(new PointF(x, y11));
                        }
                        if (y11 < y22 && x2 < p1.X)
                            points.Add(new PointF(x2, y22));
                        var x1 = node2.Left - VC.MinDistToNode;
                        // If the left detour line is still right of the sink's left margin, the
                        // route steps to that margin below the sink and rises along it; otherwise
                        // it climbs above node1 first.
                        if (x > x1)
                        {
                            points.Add(new PointF(x1, y22));
                            points.Add(new PointF(x1, y21));
                        }
                        else
                        {
                            points.Add(new PointF(x, node1.Top - VC.MinDistToNode));
                            if (node1.Top - VC.MinDistToNode > y21)
                                points.Add(new PointF(x1, y21));
                            else
                            {
                                var nx = node1.Right + VC.MinDistToNode;
                                points.Add(new PointF(nx, node1.Top - VC.MinDistToNode));
                                if (nx > p2.X && y21 > node1.Bottom + VC.MinDistToNode)
                                    points.Add(new PointF(nx, node1.Bottom + VC.MinDistToNode));
                            }
                        }
                        points.Add(new PointF(p2.X, y21));
                    }
                    //  Links from top to right (-90)
                    if (route == 2)
                    {
                        // Route 2 detours around the left of the source and the right of the sink,
                        // ending with a horizontal leg from x2 over to the sink anchor.
                        points.Add(new PointF(p1.X, y11));
                        y21 = System.Math.Min(y21, node2.Top - VC.MinDistToNode);

                        var x = node1.Left - VC.MinDistToNode;
                        var x2 = node2.Right + VC.MinDistToNode;

                        if (sourceIsOnLowerBorderOfSourceBounds)
                        {
                            y11 = System.Math.Max(y11, node1.Bottom + VC.MinDistToNode);
                            points.Add(new PointF(p1.X, y11));
                        }
                        points.Add(new PointF(x, y11));

                        // When the source-side detour lies left of the sink-side one, the path
                        // crosses above node1 toward node2's lower corner before rising on x2.
                        if (x < x2)
                        {
                            if (node1.Top < node2.Bottom)
                            {
                                points.Add(new PointF(x, node1.Top - VC.MinDistToNode));
                                points.Add(new PointF(node1.Right + VC.MinDistToNode, node1.Top - VC.MinDistToNode));
                                points.Add(new PointF(node2.Left - VC.MinDistToNode, node2.Bottom + VC.MinDistToNode));
                                points.Add(new PointF(x2, node2.Bottom + VC.MinDistToNode));
                            }
                            else
                            {
                                points.Add(new PointF(x, node1.Top));
                                points.Add(new PointF(x2, node2.Bottom));
                            }
                            points.Add(new PointF(x2, y21));
                        }
                        else
                        {
                            points.Add(new PointF(x, y11));
                        }
                        
                        points.Add(new PointF(x2, y21));
                        points.Add(new PointF(p2.X, y21));
                    }
                }
            }
            // Final point for the straight case and for routes 0, 1 and 2.
            points.Add(p2);
        }

        /// <summary>
        /// Returns the rectangle a route must avoid for an endpoint view. Pads use their own
        /// bounds, and pins use the bounds of the node or region owning their parent. Control
        /// points use their own bounds, except that a top one used as a link end and a bottom one
        /// used as a link start use the whole parent region. region is only assigned for top or
        /// bottom control points, and may still be null there. Other views give an empty rectangle.
        /// </summary>
        public static RectangleF GetNodeBounds(object view, bool start, out RegionView region)
        {
            region = null;

            if (view is PadView pad)
                return pad.Bounds;

            if (view is ControlPointView controlPoint)
            {
                switch (controlPoint.ControlPoint.Alignment)
                {
                    case Alignment.Top:
                        region = controlPoint.ParentAsRegionView;
                        if (region != null)
                            return start ? controlPoint.Bounds : region.Bounds;
                        else
                            return controlPoint.Bounds;
                    case Alignment.Bottom:
                        region = controlPoint.ParentAsRegionView;
                        if (region != null)
                            return !start ? controlPoint.Bounds : region.Bounds;
                        else
                            return controlPoint.Bounds;
                    default:
                        return controlPoint.Bounds;
                }
            }

            if (view is PinView pin)
            {
                if (pin.ParentView.ParentView is NodeView node)
                    return node.Bounds;
                
                if (pin.ParentView.ParentView is RegionView regionView)
                    return regionView.Bounds;
                else
                    return pin.Bounds;
            }

            return default(RectangleF);
        }

        protected override void DoUpdateStyle()
        {
            // Without both endpoint views there is nothing to color, so the previous style is
            // kept.
            bool startErrored = SourceView == null;
            bool endErrored = SinkView == null;

            if (startErrored || endErrored)
                return;

            var penWidth = Selected ? CSelectedLinkWidth : CLinkWidth;

            // Figure out link type
            LinkType linkType = LinkType.Unknown;

            // The category comes from the type on the source's data hub symbol. No symbol or no
            // type leaves it Unknown, and so does a type parameter.
            var dataHub = SourceView.Model.GetSymbol() as IDataHubSymbol;
            var dataHubType = dataHub?.SourceType;
            if (dataHubType != null)
            {
                if (dataHubType.IsDelegate())
                    linkType = LinkType.Delegate;
                else if (dataHubType is ITypeParameterSymbol)
                    linkType = LinkType.Unknown;
                else if (dataHubType.IsImmutable())
                    linkType = LinkType.Immutable;
                else
                    linkType = LinkType.Mutable;
            }


            // Get Pen attributes based on link type.
            DashStyle dashStyle;
            float[] dashPattern;
            GetPenAttributes(linkType, penWidth, out dashStyle, out dashPattern);

            string styleName = ".link";
            styleName = Tint;

            // The tint name plus "-stroke" selects the catalog entry; temp links skip the style
            // options applied to other links.
            styleName += "-stroke";

            if (!this.CanvasView.IsTempLink(Link))
                styleName = ApplyStyleOptions(styleName, true);

            var catalogStyle = Styles.Instance.Catalog(styleName);
            // Reference comparison: FStyle is reset to the catalog entry only when the catalog
            // returns a different object; otherwise the previously derived style is reused as the
            // base.
            if (catalogStyle != FCatalogStyle)
                FCatalogStyle = FStyle = catalogStyle;

            // Links are stroke-only; when the style has no stroke, the pen falls back to red.
            var style = FStyle.WithFill(null);
            //  Update style of in link
            style = style.WithStroke(DrawingResourceManager.GetPenForLink(style.Stroke?.Color ?? SkiaSharp.SKColors.Red, penWidth, dashStyle, dashPattern));

            PathBody.Style = FStyle = style;

            // Runs after the main style, so the overlay created or removed here is styled in the
            // same pass.
            ShowMessageSock();

            if (FWarningLink != null)
            {
                // The overlay pen is solid and at least as wide as a selected link, so it stands
                // out over the link body.
                var warningStyle = Styles.Instance.Catalog(".link.warning").WithFill(null);
                FWarningLink.Style = warningStyle.WithStroke(DrawingResourceManager.GetPenForLink(warningStyle.Stroke.Color, 
                    System.Math.Max(penWidth, CSelectedLinkWidth), 
                    DashStyle.Solid));
            }
        }

        /// <summary>
        /// Sums the lengths of consecutive segments, so fewer than two points give 0. For example,
        /// (0,0), (3,4), (3,10) give 5 + 6 = 11.
        /// </summary>
        public static float PathLength(IReadOnlyList<PointF> polygon)
        {
            var length = 0f;
            for (int i = 0; i < polygon.Count - 1; i++)
            {
                length += polygon[i].GetDistanceTo(polygon[i + 1]);
            }

            return length;
        }

        protected override void DoUpdateShapeAndStructure()
        {
            // Dropping the cached endpoint views forces a fresh map lookup after the link's
            // structure changed.
            if (IsStructureDirty)
            {
                FSourceView = null;
                FSinkView = null;
            }

            bool startErrored = SourceView == null;
            bool endErrored = SinkView == null;
            bool bothErrored = startErrored && endErrored;

            // Reference links get no geometry here, matching their empty Bounds.
            if (Link.IsReference)
            {
                return;
            }
            else if (Link.IsFeedback)
            {
                FeedbackVisualization(startErrored, endErrored);
                return;
            }
            else if (startErrored && !endErrored)
            {
                // Only the sink exists, so a 15-unit stub above the sink anchor shows the dangling
                // end.
                var points = new List<PointF>();
                var endLinkAnchor = (SinkView as IConnectable).GetLinkAnchorPosition(false);
                points.Add(endLinkAnchor);
                var startPoint = endLinkAnchor.Minus(new PointF(0, 15));
                points.Add(startPoint);
                PathBody.AssignPoints(points);

            }
            else if (endErrored && !startErrored)
            {
                // Only the source exists, so a 15-unit stub below the source anchor shows the
                // dangling end.
                var points = new List<PointF>();
                var startLinkAnchor = (SourceView as IConnectable).GetLinkAnchorPosition(true);
                points.Add(startLinkAnchor);
                var endPoint = startLinkAnchor.Plus(new PointF(0, 15));
                points.Add(endPoint);
                PathBody.AssignPoints(points);
            }
            else if (!bothErrored)
            {
                var source = (SourceView as IConnectable);
                var sink = (SinkView as IConnectable);

                var startAnchor = source.GetLinkAnchorPosition(true);
                var endAnchor = sink.GetLinkAnchorPosition(false);
                // Holds the final polyline, filled from the chosen auto route, the fallback path,
                // or the intermediate data hubs.
                var pointsPooled = new List<PointF>(16);

                // Fewer than three data hubs means there are no intermediate hubs, so the route is
                // computed automatically.
                if (Link.DataHubs.Length < 3)
                {
                    var possibleToUseSegmentation = true;

                    // sourceRegion is non-null only for a region border control point; the routes
                    // use that to push the first leg below the region.
                    var n1Bounds = LinkView.GetNodeBounds(SourceView, true, out RegionView sourceRegion);
                    var n2Bounds = LinkView.GetNodeBounds(SinkView, false, out RegionView sinkRegion);

                    var isTempLink = this.CanvasView.IsTempLink(Link);

                    // Pooled lists are returned on dispose, so the chosen route is copied into
                    // pointsPooled before the using block ends.
                    using (var p1 = Pooled.GetList<PointF>())
                    using (var p3 = Pooled.GetList<PointF>())
                    using (var p5 = Pooled.GetList<PointF>())
                    {
                        AutoSegmentation(p1.Value, startAnchor, endAnchor, n1Bounds, n2Bounds, 0, sourceRegion != null);
                        AutoSegmentation(p3.Value, startAnchor, endAnchor, n1Bounds, n2Bounds, 1, sourceRegion != null);
                        AutoSegmentation(p5.Value, startAnchor, endAnchor, n1Bounds, n2Bounds, 2, sourceRegion != null);

                        var d = startAnchor.GetDistanceTo(endAnchor);
                        var d1 = PathLength(p1.Value);
                        var d2 = PathLength(p3.Value);
                        var d3 = PathLength(p5.Value);
                        // Picks the shortest of the three candidates. A tie between routes 0 and 1
                        // picks route 1, and route 2 wins any tie with the current minimum. For
                        // example, lengths 300, 250 and 250 select route 2.
                        var m = d1 < d2 ? d1 : d2;
                        var pl = d1 < d2 ? p1.Value : p3.Value;
                        m = m < d3 ? m : d3;
                        pl = m < d3 ? pl : p5.Value;

                        //Clienteinstellung soll ein-/ausschaltbar sein
                        if (!VL.UI.Core.SettingsManager.Settings.LinkAutoSegmentation.Value) possibleToUseSegmentation = false;

                        var _x = VC.MinDistToNode * 3;
                        var _y = VC.MinDistToNode * 3;

                        // The inflated bounds serve only as a proximity test: an anchor within
                        // three margins of the opposite node disables routing.
                        n1Bounds.Inflate(_x, _y);
                        n2Bounds.Inflate(_x, _y);

                        if (n2Bounds.Contains(startAnchor) || n1Bounds.Contains(endAnchor))
                            possibleToUseSegmentation = false;
                        // Overlong detours also fall back. With a direct distance of 100, a best
                        // route of 350 exceeds both 240 and 300, so the fallback is used.
                        if (m > d * 2.4f && m > 300)
                            possibleToUseSegmentation = false;

                        if (possibleToUseSegmentation)
                            pointsPooled.AddRange(pl);
                        else
                        {
                            // Fallback path: a straight line for short links; otherwise short
                            // vertical stubs at both anchors, shifted sideways when they would
                            // overlap.
                            pointsPooled.Add(startAnchor);
                            if (d > VC.MinEnableDistance * 2)
                            {
                                pointsPooled.Add(new PointF(startAnchor.X, startAnchor.Y + VC.MinDistToNode));
                                // The stubs overlap when the sink is less than two margins below
                                // the source. The extra points then step sideways toward the other
                                // anchor.
                                if (startAnchor.Y + VC.MinDistToNode > endAnchor.Y - VC.MinDistToNode)
                                {
                                    if (startAnchor.X < endAnchor.X)
                                    {
                                        pointsPooled.Add(new PointF(startAnchor.X + VC.MinDistToNode, startAnchor.Y + VC.MinDistToNode));
                                        pointsPooled.Add(new PointF(endAnchor.X - VC.MinDistToNode, endAnchor.Y - VC.MinDistToNode));
                                    }
                                    else
                                    {
                                        pointsPooled.Add(new PointF(startAnchor.X - VC.MinDistToNode, startAnchor.Y + VC.MinDistToNode));
                                        pointsPooled.Add(new PointF(endAnchor.X + VC.MinDistToNode, endAnchor.Y - VC.MinDistToNode));
                                    }
                                }
                                pointsPooled.Add(new PointF(endAnchor.X, endAnchor.Y - VC.MinDistToNode));
                            }
                            pointsPooled.Add(endAnchor);
                        }

                        // Only a temp link updates the connection handler cursor.
                        if (isTempLink)
                            WarnOnTempLink(source, sink, startAnchor, endAnchor, sourceRegion, sinkRegion);
                    }
                }
                else
                {

                    // With intermediate hubs, the path leaves the source vertically, visits each
                    // inner hub's position offset by PadOffset, and enters the sink vertically.
                    // The first and last hub entries are the endpoints and are skipped, as are
                    // null entries. For example, four hubs use indices 1 and 2.
                    pointsPooled.Add(startAnchor);
                    pointsPooled.Add(new PointF(startAnchor.X, startAnchor.Y + VC.MinDistToNode));
                    for (int i = 1; i < Link.DataHubs.Length - 1; i++)
                        if (Link.DataHubs[i] != null)
                            pointsPooled.Add(VC.PadOffset.Plus((PointF)Link.DataHubs[i].Position));
                    pointsPooled.Add(new PointF(endAnchor.X, endAnchor.Y - VC.MinDistToNode));
                    pointsPooled.Add(endAnchor);
                }

                pointsPooled.Add(endAnchor);

                PathBody.AssignPoints(pointsPooled);

                if (FWarningLink != null)
                {
                    // The overlay reuses the path's last three points, with the first pulled to at
                    // most 10 units from the second along their segment. For example, a (0,0) and
                    // b (0,30) put it at (0,20), so only the end of the link is marked.
                    var values = pointsPooled.TakeLast(3).ToArray();
                    var a = new Vector2(values[0].X, values[0].Y);
                    var b = new Vector2(values[1].X, values[1].Y);
                    var temp = a - b;

                    var temp2 = Vector2.Normalize(temp);

                    var setPoint = b + temp2 * System.Math.Min(10, temp.Length());

                    values[0] = new PointF(setPoint.X, setPoint.Y);

                    FWarningLink.AssignPoints(values);
                }

                pointsPooled.Clear();


            }

            // Reached by every case except reference and feedback links, which return earlier.
            InvalidateRelatedPads();
        }

        /// <summary>
        /// Sets the cursor to No when a temp link fails a region border test using a 12-unit
        /// tolerance around the region body, and to Default otherwise. A top-aligned source hub
        /// requires the end inside the region grown by 12. A bottom-aligned source hub requires the
        /// end outside the region shrunk by 12. A top-aligned sink hub requires the start outside
        /// the shrunk region.
        /// </summary>
        private void WarnOnTempLink(IConnectable source, IConnectable sink, System.Drawing.PointF startPos, System.Drawing.PointF endPos, RegionView sourceRegion, RegionView sinkRegion)
        {
            var showCursor = true;

            if (sourceRegion != null)
            {
                // RectangleF is a struct, so Inflate changes only this local copy, not the
                // region's bounds.
                var test = sourceRegion.Body.GlobalBounds;

                if (source.DataHub.IsTopAlignedHub())
                {
                    test.Inflate(12, 12);
                    if (!test.Contains(endPos)) showCursor = false;
                }

                if (source.DataHub.IsBottomAlignedHub())
                {
                    test.Inflate(-12, -12);
                    if (test.Contains(endPos)) showCursor = false;
                }
            }

            if (sinkRegion != null)
            {
                var test = sinkRegion.Body.GlobalBounds;

                if (sink.DataHub.IsTopAlignedHub())
                {
                    test.Inflate(-12, -12);
                    if (test.Contains(startPos)) showCursor = false;
                }


            }
            this.CanvasView.ActiveConnectionHandler.Cursor = showCursor ? Cursors.Default : Cursors.No;
        }

        /// <summary>
        /// Redraws every pad that shares a slot with either end of the link, found through the
        /// slot's accessor pads. Ends that are not pads or have no slot are skipped, and accessor
        /// pads without a view are ignored.
        /// </summary>
        void InvalidateRelatedPads()
        {
            if (this.Link.Source is VL.Model.Pad sourcePad)
            {
                var sourceSlot = sourcePad.Slot;
                if (sourceSlot != null)
                {
                    sourceSlot.AccessorPads.ForEach(p =>
                    {
                        if (this.CanvasView.ModelToViewMap.TryGetValue(p.Identity, out var view)) view.Invalidate(false);
                    });
                }
            }

            if (!(this.Link.Sink is VL.Model.Pad sinkPad)) return;
            var sinkSlot = sinkPad.Slot;
            if (sinkSlot == null) return;

            sinkSlot.AccessorPads.ForEach(p =>
            {
                if (this.CanvasView.ModelToViewMap.TryGetValue(p.Identity, out var view)) view.Invalidate(false);
            });
        }

        /// <summary>
        /// Unknown and any other category stay dotted with an empty pattern. The delegate pattern
        /// is divided by the pen width: width 1 gives {12, 2}, and the selected width 3 gives {4,
        /// about 0.67}.
        /// </summary>
        void GetPenAttributes(LinkType linkType, float penWidth, out DashStyle dashStyle, out float[] dashPattern)
        {
            dashPattern = new float[0];
            dashStyle = DashStyle.Dot;
            switch (linkType)
            {
                case LinkType.Immutable:
                    dashStyle = DashStyle.Solid;
                    break;
                case LinkType.Mutable:
                    dashStyle = DashStyle.Dash;
                    break;
                case LinkType.Delegate:
                    dashStyle = DashStyle.Custom;
                    dashPattern = new float[] { 12 / penWidth, 2 / penWidth };
                    break;
            }
        }

        private void FeedbackVisualization(bool startErrored, bool endErrored)
        {
        }
    }
}
