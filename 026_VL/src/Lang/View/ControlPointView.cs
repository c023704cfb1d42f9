/*
 * Shows a patch control point in one of four visual forms, chosen from whether it sits in a link,
 * is a border control point, or is a proxy. SetModel works out that form and rebuilds the body
 * whenever the form or the control point's kind changes. On every call it also refreshes the
 * position, the label and the signature index. Static factory methods build the icon shapes for
 * each control point kind. Hit testing adds vertical interaction margins that depend on the
 * point's links. The starting link direction comes from whether the proxy's referenced hub lies
 * upstream. StoreSettings writes the position back by undoing the same pad offset SetModel
 * applied.
 */
using System.Collections.Immutable;
using System.Drawing;
using System.Linq;
using VL.Core.View;
using VL.Core.Viewer;
using VL.Core.Viewer.GraphicalEditor;
using VL.HDE.PatchEditor;
using VL.HDE.PatchEditor.Editors;
using VL.Lang.Symbols;
using VL.Model;
using ICanvas = VL.Core.Viewer.GraphicalEditor.ICanvas;

namespace VL.Lang.View
{
    class ControlPointView : DataHubView, IConnectable
    {
        public ICircle CircleBody => Body as ICircle;

        IPolygon FRemoteLinkIndicator;

        protected StringEditor FSignatureIndex;

        protected override void CollectViews(ImmutableArray<View>.Builder views)
        {
            base.CollectViews(views);

            views.AddIfNotNull(FSignatureIndex);
        }

        public override SizeF Size
        {
            get
            {
                // Link points and link pointers report their circle's size. Every other form
                // reports a fixed PadHeight square, whatever its body actually is.
                if (FControlPointType is ControlPointType.LinkPointer or ControlPointType.LinkPoint)
                    return Body.Size;
                else
                    return new SizeF(VC.PadHeight, VC.PadHeight);
            }
        }

        public VL.Model.ControlPoint ControlPoint => Model as ControlPoint;

        /// <summary>
        /// FControlPointKind and FControlPointType together decide whether SetModel must rebuild
        /// the body.
        /// </summary>
        ControlPointKind FControlPointKind;
        ControlPointType FControlPointType;

        protected override void SetModel(Element oldValue, Element value)
        {
            base.SetModel(oldValue, value);

            if (value is ControlPoint cp)
            {
                var newType = GetControlPointType(cp);

                var newKind = cp.ControlPointKind;

                // FControlPointType starts as Unknown, which GetControlPointType never returns, so
                // the first control point assigned always builds a body.
                if (newType != FControlPointType || newKind != FControlPointKind)
                {
                    
                    if (Body is not null)
                    {
                        // The old body is emptied and detached from its parent before a
                        // replacement is created, so only one body per view stays on the canvas.
                        Body.Clear();
                        if (Body.Parent is not null)
                            Body.Parent.Remove(Body);
                    }

                    FControlPointType = newType;
                    FControlPointKind = newKind;

                    switch (FControlPointType)
                    {
                        case ControlPointType.LinkPointer:
                        case ControlPointType.LinkPoint:
                            {
                                Body = CanvasEditor.CreateCircle();

                                Body.Anchor = Anchor.Center;
                                if (FControlPointType == ControlPointType.LinkPointer)
                                    CircleBody.Radius = .00001f;
                                else
                                    CircleBody.Radius = VC.LinkPointRadius;

                            }
                            break;
                        case ControlPointType.BorderControlPoint:
                        case ControlPointType.Proxy:
                            {
                                // The fourth argument is true only for border control points and
                                // false for proxies.
                                FLabel = new StringEditor(CanvasView, this, ControlPoint.Name, UserInputPurpose.DecisionOnTextualLevel, FControlPointType != ControlPointType.Proxy, true, false)
                                {
                                    Style = Styles.Instance.Catalog(".transparent"),

                                    FontStyle = Styles.Instance.Catalog(".font.datahub-font"),
                                    HorizontalValuePadding = VC.LabelHPadding,
                                    VerticalValuePadding = 0
                                };
                                FLabel.ValueChanged += HandleLabelChanged;

                                // A proxy takes its shape from the hub it references. A border
                                // control point uses its own kind and alignment.
                                var otherHub = ControlPoint.IsProxy ? ControlPoint.ReferencedHub : ControlPoint;
                                switch (otherHub)
                                {
                                    case Pin p:
                                        // A proxy for a pin becomes a rectangle of ProxyPinSize.
                                        Body = CanvasEditor.CreateRectangle();

                                        Body.Anchor = Anchor.Center;
                                        ((IRectangle)Body).Size = VC.ProxyPinSize;
                                        break;
                                    case ControlPoint otherCP:
                                        Body = GetControlPointIcon(
                                            CanvasEditor,
                                            otherCP.ControlPointKind,
                                            otherCP.Alignment
                                            );
                                        break;
                                }

                                Body.Add(FLabel.Body);

                                // The signature index appears only on proxies whose referenced pin
                                // belongs to a delegate or higher-order region node. It shows the
                                // pin index followed by a colon, for example "2:" for index 2.
                                if (ControlPoint.ReferencedHub is Pin P)
                                {
                                    if (P.ParentNode.IsDelegate || P.ParentNode.IsHigherOrderRegion)
                                    {
                                        if (FControlPointType == ControlPointType.Proxy)
                                        {
                                            FSignatureIndex = new StringEditor(CanvasView, this, ControlPoint.Name, false)
                                            {
                                                Style = Styles.Instance.Catalog(".transparent"),

                                                FontStyle = Styles.Instance.Catalog(".font.datahub-font"),
                                                VerticalValuePadding = 2
                                            };

                                            Body.Add(FSignatureIndex.Body);
                                        }
                                    }
                                }

                                // Only bottom-aligned border control points get the small 6 by 4
                                // downward triangle. DoUpdateShapeAndStructure places it and shows
                                // it only when proxies exist.
                                if (FControlPointType == ControlPointType.BorderControlPoint && ControlPoint.Alignment == Alignment.Bottom)
                                {
                                    FRemoteLinkIndicator = CanvasEditor.CreatePolygon();
                                    FRemoteLinkIndicator.Anchor = Anchor.TopCenter;
                                    FRemoteLinkIndicator.IsClosed = true;
                                    FRemoteLinkIndicator.AssignTriangle(new RectangleF(0, 0, 6, 4), TriangleDirection.Down);
                                    Body.Add(FRemoteLinkIndicator);
                                }

                                Body.Add(FTypeAnnotation);
                            }
                            break;
                        default:
                            break;
                    }

                    // The new body goes on the canvas root only when it was rebuilt. Otherwise the
                    // existing one is kept.
                    CanvasEditor.SolidRoot.Add(Body);
                }

                // The view position is the model position plus PadOffset. For a model position of
                // (10, 20), the view sits at (10, 20) plus PadOffset, and StoreSettings subtracts
                // the offset again to store (10, 20).
                Position = VC.PadOffset.Plus(cp.Position);

                if (FLabel is not null)
                    FLabel.Value = cp.Name;

                if (FSignatureIndex is not null)
                {
                    if (ControlPoint.ReferencedHub is Pin p)
                        FSignatureIndex.Value = p.Index + ":";
                }
            }
        }

        /// <summary>
        /// Picks the icon by kind. Accumulators become a diamond, splicers a trapezoid whose
        /// orientation depends on alignment, and border points a square. Any other kind becomes a
        /// plain circle.
        /// </summary>
        public static IGraphElement GetControlPointIcon(ICanvas canvasEditor, ControlPointKind kind, Alignment alignment)
        {
            switch (kind)
            {
                case ControlPointKind.Accumulator:
                    return GetDiamondForAccumulatorBody(canvasEditor);
                case ControlPointKind.Splicer:
                    {
                        if (alignment == Alignment.Top)
                            return GetTopSplicerBody(canvasEditor);
                        else
                            return GetBottomSplicerBody(canvasEditor);
                    }
                case ControlPointKind.Border:
                    return GetRectangleForBorderBody(canvasEditor);
                default:
                    return GetDummyControlPointBody(canvasEditor);
            }
        }

        public static IRectangle GetRectangleForBorderBody(ICanvas canvasEditor)
        {
            var rectangle = canvasEditor.CreateRectangle();
            // The square's side is two thirds of PadHeight and it is centred on its position.
            rectangle.Size = new SizeF(VC.PadHeight * 0.66f, VC.PadHeight * 0.66f);
            rectangle.Anchor = Anchor.Center;
            return rectangle;
        }

        /// <summary>
        /// The diamond's corners sit on the axes at half of PadHeight from the origin, so its full
        /// width and height are both PadHeight.
        /// </summary>
        public static IPolygon GetDiamondForAccumulatorBody(ICanvas canvasEditor)
        {
            float spin = VC.PadHeight / 2f;
            var shape = canvasEditor.CreatePolygon();

            shape.AddPoint(new PointF(0, -spin));
            shape.AddPoint(new PointF(spin, 0));
            shape.AddPoint(new PointF(0, spin));
            shape.AddPoint(new PointF(-spin, 0));

            shape.IsClosed = true;

            return shape;
        }

        /// <summary>
        /// The top edge spans the full PadHeight and the bottom edge only half of it. If PadHeight
        /// were 16, the top edge would run from -8 to 8 at y = -8, and the bottom edge from -4 to 4
        /// at y = 8.
        /// </summary>
        public static IPolygon GetTopSplicerBody(ICanvas canvasEditor)
        {
            float linePosXinside = VC.PadHeight / 4f;
            float linePosZinside = VC.PadHeight / 2f;

            var shape = canvasEditor.CreatePolygon();

            shape.AddPoint(new PointF(-linePosZinside, -linePosZinside));
            shape.AddPoint(new PointF(linePosZinside, -linePosZinside));
            shape.AddPoint(new PointF(linePosXinside, linePosZinside));
            shape.AddPoint(new PointF(-linePosXinside, linePosZinside));

            shape.IsClosed = true;

            return shape;
        }

        /// <summary>
        /// The mirror of the top splicer: narrow at the top (half of PadHeight) and wide at the
        /// bottom (full PadHeight).
        /// </summary>
        public static IPolygon GetBottomSplicerBody(ICanvas canvasEditor)
        {
            float linePosXinside = VC.PadHeight / 4f;
            float linePosZinside = VC.PadHeight / 2f;

            var shape = canvasEditor.CreatePolygon();

            shape.AddPoint(new PointF(-linePosXinside, -linePosZinside));
            shape.AddPoint(new PointF(linePosXinside, -linePosZinside));
            shape.AddPoint(new PointF(linePosZinside, linePosZinside));
            shape.AddPoint(new PointF(-linePosZinside, linePosZinside));

            shape.IsClosed = true;

            return shape;
        }

        public static ICircle GetDummyControlPointBody(ICanvas canvasEditor)
        {
            var circle = canvasEditor.CreateCircle();
            circle.Radius = VC.LinkPointRadius;
            return circle;
        }

        /// <summary>
        /// Unknown is only the field's default value. GetControlPointType never returns it.
        /// </summary>
        enum ControlPointType
        {
            Unknown,
            LinkPointer, //an arrow pointing at a link driven by that other cp
            LinkPoint, // an actual connection
            BorderControlPoint, //the cp added by the 'magic' for drawings with WithXX-StayOnFront features
            Proxy, //an interface cp or a subpatch pin
        }

        /// <summary>
        /// Order matters: being in a link wins over being a border point or a proxy. A point that
        /// is none of these three is treated as a link pointer.
        /// </summary>
        ControlPointType GetControlPointType(ControlPoint controlPoint)
        {
            if (controlPoint.IsControlPointInLink())
            {
                return ControlPointType.LinkPoint;
            }
            else
            {
                if (controlPoint.IsBorderControlPoint)
                {
                    return ControlPointType.BorderControlPoint;
                }
                if (controlPoint.IsProxy)
                {
                    return ControlPointType.Proxy;
                }
            }
            return ControlPointType.LinkPointer;
        }

        /// <summary>
        /// For proxies, a referenced pin decides through its own IsSink. A referenced control point
        /// counts as a sink only when it is bottom aligned.
        /// </summary>
        public override bool HoveredAsSink(PointF worldLocation)
        {
            if (ControlPoint.IsProxy)
            {
                switch (ControlPoint.ReferencedHub)
                {
                    case Pin p:
                        return p.IsSink;
                    case ControlPoint cp:
                        return cp.Alignment == Alignment.Bottom;
                }
            }
            return base.HoveredAsSink(worldLocation);
        }

        protected override string GetBaseStyle()
        {
            if (ControlPoint.IsProxy)
            {
                switch (ControlPoint.ReferencedHub)
                {
                    case Pin p:
                        // Proxies of pins take the Tint style. Everything else uses the datahub
                        // style.
                        return Tint;
                }
            }
            return ".datahub";
        }

        protected override void DoUpdateStyle()
        {
            base.DoUpdateStyle();

            if (FControlPointType == ControlPointType.LinkPoint)
            {
                // A link point that is no longer in a link and is not the canvas's temporary
                // control point stays visible. Otherwise it shows only while selected. The early
                // return skips the rest of the styling.
                bool selectedCP = !ControlPoint.IsControlPointInLink() && !CanvasView.IsTempControlPoint(ControlPoint);
                Body.Style = Styles.Instance.Catalog(Selected || selectedCP ? ".datahub" : ".transparent");
                return;
            }
            if (FControlPointType == ControlPointType.LinkPointer)
            {
                Body.Visible = false;
            }
            // Runs the base styling again after the pointer may have been hidden, so the remote
            // link indicator below copies the body's final style.
            base.DoUpdateStyle();

            if (FRemoteLinkIndicator != null)
                FRemoteLinkIndicator.Style = Body.Style;
        }

        protected override void DoUpdateShapeAndStructure()
        {
            base.DoUpdateShapeAndStructure();
            if (FLabel != null)
            {
                // The label sits to the right of the body, vertically centred. When a signature
                // index exists, the index takes that spot and the label moves right by the index's
                // width.
                float offsetX = 0;
                if(FSignatureIndex != null)
                {
                FSignatureIndex.Position = new PointF(Body.Size.Width / 2 + VC.LabelOffset, -FSignatureIndex.Height / 2);
                    offsetX = FSignatureIndex.Width;
                }
                FLabel.Position = new PointF(Body.Size.Width / 2 + VC.LabelOffset+offsetX, -FLabel.Height / 2);
            }
            if (FRemoteLinkIndicator is not null)
            {
                // With its TopCenter anchor at y = -height, the indicator sits above the body.
                FRemoteLinkIndicator.Position = new PointF(0, -Body.Size.Height);
                FRemoteLinkIndicator.Visible = ControlPoint.Proxies.Any();
            }
        }

        /// <summary>
        /// These are the body's global bounds stretched up and down. If
        /// DirectionIndicatorSize.Height were 8, a border point with no non-feedback incoming links
        /// would gain 12 above, or 4 when such links exist. A proxy would gain 12 or 7, counting
        /// only non-reference links. Other forms return null.
        /// </summary>
        public RectangleF? ExtraInteractionBounds
        {
            get
            {
                var localBounds = Body.GlobalBounds;
                float top = localBounds.Top;
                float bottom = localBounds.Bottom;

                // The larger margin applies on a side with no links of the counted sort. The
                // smaller one applies where such links exist.
                int backwardSoakLength = VC.DirectionIndicatorSize.Height + 4;
                int soakLength = VC.DirectionIndicatorSize.Height / 2;
                switch (FControlPointType)
                {
                    case ControlPointType.BorderControlPoint:
                        //Only take bigger bounds for ExtraInteractionBounds since this doesn't show any annoying indicators, but will avoid the user accidentally creating new CPs when he intended to start a network-link
                        //                                                                                                    | a feedback link has its own indicator                                                                             |
                        if (ControlPoint.IncomingLinks.None(l => !l.IsFeedback)) top -= backwardSoakLength; else top -= soakLength;
                        if (ControlPoint.OutgoingLinks.None(l => !l.IsFeedback)) bottom += backwardSoakLength; else bottom += soakLength;
                        return new RectangleF(localBounds.Left, top, localBounds.Width, bottom - top);
                    case ControlPointType.Proxy:
                        soakLength = VC.DirectionIndicatorSize.Height - 1;
                        if (ControlPoint.IncomingLinks.None(l => !l.IsReference)) top -= backwardSoakLength; else top -= soakLength;
                        if (ControlPoint.OutgoingLinks.None(l => !l.IsReference)) bottom += backwardSoakLength; else bottom += soakLength;
                        return new RectangleF(localBounds.Left, top, localBounds.Width, bottom - top);
                    default:
                        return null;
                }
            }
        }
        /// <summary>
        /// Resize picks never hit a control point. Connection picks use the body plus the extra
        /// bounds, except when directly over a forced connection. Select picks use the body alone.
        /// Alignment picks use the body against the normal pick area. All other picks may also hit
        /// the label.
        /// </summary>
        public override bool IntersectsWith(PickData pickData)
        {
            if (Body == null) return false;

            if (pickData.Reason == PickyReason.Resize) return false;

            bool Ret = Body.IntersectsWith(pickData.DataHubPickAreaW)
                   || (!pickData.Reason.HasFlag(PickyReason.DirectlyOverForcedConnection) && (ExtraInteractionBounds?.IntersectsWith(pickData.NormalPickAreaW) ?? false));
            if (pickData.Reason.HasFlag(PickyReason.Connection)) return Ret;
            if (pickData.Reason == PickyReason.Select) Ret = Body.IntersectsWith(pickData.DataHubPickAreaW);
            if (pickData.Reason == PickyReason.Alignment) return Body.IntersectsWith(pickData.NormalPickAreaW);
            return Ret || (FLabel?.IntersectsWith(pickData) ?? false);
        }

        TempLinkDirection IConnectable.GetStartingLinkDirection(PointF worldLocation)
        {
            return GetStartingLinkDirection();
        }

        /// <summary>
        /// Only proxies with a PatchedPatchControlPointSymbol get a single direction: Down when the
        /// referenced hub is upstream, Up otherwise. All other control points allow Both.
        /// </summary>
        private TempLinkDirection GetStartingLinkDirection()
        {
            if (ControlPoint.IsProxy)
            {
                var symbol = ControlPoint.DataHubSymbol() as PatchedPatchControlPointSymbol;
                if (symbol == null)
                {
                    return TempLinkDirection.Both;
                }
                if (symbol.ReferencedHubIsUpstream)
                {
                    return TempLinkDirection.Down;
                }
                return TempLinkDirection.Up;
            }
            return TempLinkDirection.Both;
        }

        /// <summary>
        /// IsSink and IsSource test the Up and Down flags of the same starting direction.
        /// </summary>
        public bool IsSink => GetStartingLinkDirection().HasFlag(TempLinkDirection.Up);

        public bool IsSource => GetStartingLinkDirection().HasFlag(TempLinkDirection.Down);

        internal override Element StoreSettings(Element e)
        {
            // Reverses the PadOffset that SetModel added. The second argument is the negation of
            // the canvas's BordersChecked flag.
            var localPosition = Position.Minus(VC.PadOffset);
            return (e as ControlPoint).WithPosition(localPosition, !CanvasView.Canvas.Green.BordersChecked);
        }

        public ControlPointView(CanvasView canvasView, CompoundView parentView, VL.Model.ControlPoint controlPoint) : base(canvasView, parentView, controlPoint)
        {
            Model = controlPoint;
        }

        public override void Dispose()
        {
            if (FSignatureIndex is not null)
                FSignatureIndex.Dispose();

            base.Dispose();
        }

        public override void PopulateInspektor(InspektorView inspektor)
        {
            // Control points inside links skip the base inspector entries.
            if (!ControlPoint.IsControlPointInLink())
                base.PopulateInspektor(inspektor);
            if (ControlPoint.IsProxy)
            {
                if (ControlPoint.ReferencedHub is Pin P)
                {
                    if (P.IsPinInPatch)
                        PinView.PopulateInspektor(inspektor, () => ControlPoint.ReferencedHub as Pin, this);
                }
            }
        }

    }
}
