/*
 * Draws a patch control point on the canvas and rebuilds its graphical body whenever the model's
 * derived type or its kind changes. SetModel classifies the ControlPoint, discards any previous
 * body, and builds either a circle for link points and link pointers or a labelled shape for
 * border points and proxies, then attaches it to the canvas root. The style, layout and hit-test
 * overrides branch on the stored type and on which of the label, signature index and remote link
 * indicator exist. Inspector editors for proxied pins write visibility and exposition changes back
 * into a new solution through CanvasView.SyncViewAndModel.
 */
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Drawing;
using System.Linq;
using VL.Core;
using VL.Core.Properties;
using VL.Core.Viewer;
using VL.Core.Viewer.GraphicalEditor;
using VL.HDE.PatchEditor.Editors;
using VL.Model;
using FENROLIO.Utils;

namespace VL.Lang.View
{
    public class ControlPointView : DataHubView
    {
        /// <summary>
        /// GetControlPointType never returns Unknown, so Unknown exists only as the initial field
        /// value, which forces the first SetModel with a ControlPoint to build a body.
        /// </summary>
        enum ControlPointType
        {
            Unknown, 
            LinkPointer,
            LinkPoint,
            BorderControlPoint,
            Proxy
        }

        public ICircle CircleBody
        {
            get
            {
                return Body as ICircle;
            }
        }

        public override IEnumerable<View> Views
        {
            get
            {
                // The signature index editor is appended only when it exists, which is only for
                // proxies of pins on delegates or higher-order regions.
                return base.Views.Concat(FSignatureIndex.YieldReturnIfNotNull());
            }
        }

        /// <summary>
        /// Created only for bottom-aligned border control points and null otherwise; the style and
        /// layout overrides check for null before touching it.
        /// </summary>
        IPolygon FRemoteLinkIndicator = null;

        protected StringEditor FSignatureIndex;
        ControlPointType FControlPointType = ControlPointType.Unknown;
        ControlPointKind FControlPointKind = ControlPointKind.Unknown;

        public ControlPoint ControlPoint => Model as ControlPoint;

        /// <summary>
        /// Splicers use the top shape only for Alignment.Top and the bottom shape for every other
        /// alignment; any kind not listed, including Unknown, falls back to the small circle.
        /// </summary>
        public static IGraphElement GetControlPointIcon(ICanvas canvasEditor, ControlPointKind kind, Alignment alignment)
        {
            switch (kind)
            {
                case ControlPointKind.Accumulator:
                    return GetDiamondForAccumulatorBody(canvasEditor);                  
                case ControlPointKind.Splicer:
                    return alignment == Alignment.Top
                        ? GetTopSplicerBody(canvasEditor)
                        : GetBottomSplicerBody(canvasEditor);              
                case ControlPointKind.Border:
                    return GetRectangleForBorderBody(canvasEditor);
                default:
                    return GetDummyControlPointBody(canvasEditor);
            }
        }

        /// <summary>
        /// Recomputed on every access from the rounded ascent of the .datahub-font, converted from
        /// DIP to pixels; every pad shape below is sized from it.
        /// </summary>
        static float FPadHeight => Settings.DIPToPixel((float)Math.Round(FENROLIO.Utils.FontExtentions.GetAscentPixels(Styles.Catalog(".datahub-font").Font)));

        public override SizeF Size
        {
            get
            {
                // Link points and pointers report their circle's own size; all other types report
                // a square of FPadHeight per side, whatever shape the body actually has.
                if (FControlPointType == ControlPointType.LinkPointer || FControlPointType == ControlPointType.LinkPoint)
                {
                    return Body.Size;
                }
                else
                    return new SizeF(FPadHeight, FPadHeight);
            }
        }

        public static IRectangle GetRectangleForBorderBody(ICanvas canvasEditor)
        {
            IRectangle body = canvasEditor.CreateRectangle();
            // The border square is two thirds of the pad height per side.
            body.Size = new SizeF(FPadHeight * 0.66f, FPadHeight * 0.66f);
            return body;
        }

        public static IPolygon GetDiamondForAccumulatorBody(ICanvas canvasEditor)
        {
            IPolygon body = canvasEditor.CreatePolygon();
            // With FPadHeight 12, r is 6 and the points are (6,0), (12,6), (6,12), (0,6), a
            // diamond filling the 12 by 12 pad.
            float r = FPadHeight / 2;
            body.AddPoint(new PointF(r, 0f));
            body.AddPoint(new PointF(r * 2, r));
            body.AddPoint(new PointF(r, r * 2));
            body.AddPoint(new PointF(0, r));
            body.IsClosed = true;
            return body;
        }

        public static IPolygon GetTopSplicerBody(ICanvas canvasEditor)
        {
            const float f = 5;
            // Trapezoid that spans the full width at the top and narrows to a bottom edge of width
            // f; with FPadHeight 12, r is 3.5 and the bottom edge runs from 3.5 to 8.5, exactly 5
            // wide.
            float r = (FPadHeight - f) / 2;
            IPolygon body = canvasEditor.CreatePolygon();
            body.AddPoint(new PointF(0, 0));
            body.AddPoint(new PointF(FPadHeight, 0));
            body.AddPoint(new PointF(FPadHeight - r, FPadHeight));
            body.AddPoint(new PointF(r, FPadHeight));
            body.IsClosed = true;
            return body;
        }

        public static IPolygon GetBottomSplicerBody(ICanvas canvasEditor)
        {
            const float f = 5;
            // Mirror of the top splicer: a 5-wide top edge widening to the full pad width at the
            // bottom.
            float r = (FPadHeight - f) / 2;
            IPolygon body = canvasEditor.CreatePolygon();
            body.AddPoint(new PointF(r, 0));
            body.AddPoint(new PointF(FPadHeight - r, 0));
            body.AddPoint(new PointF(FPadHeight, FPadHeight));
            body.AddPoint(new PointF(0, FPadHeight));
            body.IsClosed = true;
            return body;
        }

        public static ICircle GetDummyControlPointBody(ICanvas canvasEditor)
        {
            var body = canvasEditor.CreateCircle();
            body.Radius = 2;
            return body;
        }

        /// <summary>
        /// The order of checks decides overlaps: a control point inside a link is a LinkPoint even
        /// if it is also a border point or proxy, and a border point wins over proxy; anything else
        /// is a LinkPointer.
        /// </summary>
        ControlPointType GetControlPointType(ControlPoint controlPoint)
        {
            if (controlPoint.IsControlPointInLink())
            {
                return ControlPointType.LinkPoint;
            }

            if (controlPoint.IsBorderControlPoint)
            {
                return ControlPointType.BorderControlPoint;
            }

            if (controlPoint.IsProxy)
            {
                return ControlPointType.Proxy;
            }

            return ControlPointType.LinkPointer;
        }

        protected override void SetModel(Element oldValue, Element value)
        {
            base.SetModel(oldValue, value);

            if(value is ControlPoint controlPoint)
            {
                var controlPointType = GetControlPointType(controlPoint);
                var kind = controlPoint.ControlPointKind;
                
                // The body is rebuilt only when type or kind changed; otherwise it is kept and
                // only position and texts are refreshed further down.
                if (controlPointType != FControlPointType || kind != FControlPointKind)
                {
                    if (Body != null)
                    {
                        // The old body is emptied and detached from its parent before a new one is
                        // assigned, so the canvas does not keep drawing the stale shape.
                        Body.Clear();
                        if (Body.Parent != null)
                        {
                            Body.Parent.Remove(Body);
                        }
                    }

                    FControlPointType = controlPointType;
                    FControlPointKind = kind;

                    switch (FControlPointType)
                    {
                        case ControlPointType.LinkPointer:
                        case ControlPointType.LinkPoint:

                            Body = CanvasEditor.CreateCircle();
                            if (FControlPointType == ControlPointType.LinkPointer)
                                CircleBody.Radius = 0.00001f;
                            else
                                CircleBody.Radius = 2f;
                            break;

                        case ControlPointType.BorderControlPoint:
                        case ControlPointType.Proxy:
                            FLabel = new StringEditor(CanvasView, this, ControlPoint.Name, UserInputPurpose.PinName, !(FControlPointType == ControlPointType.Proxy), true);
                            FLabel.ValueChanged += HandleLabelChanged;

                            FLabel.Style = Styles.Catalog(".datahub-label");
                            FLabel.FontStyle = Styles.Catalog(".datahub-font");
                            FLabel.VerticalValuePadding = 2;

                            FLabel.ManualSize = new SizeF(20f, FPadHeight);

                            // For a proxy the shape comes from the hub it references, otherwise
                            // from the control point itself: a pin gives a fixed-size
                            // CProxyPinSize rectangle, a control point its kind icon.
                            DataHub dh = ControlPoint.IsProxy ? ControlPoint.ReferencedHub : ControlPoint;
                            switch (dh)
                            {
                                case Pin pin:
                                    Body = CanvasEditor.CreateRectangle();
                                    (Body as IRectangle).Size = CProxyPinSize;
                                    break;

                                case ControlPoint cp:
                                    Body = GetControlPointIcon(CanvasEditor, cp.ControlPointKind, cp.Alignment);
                                    break;
                            }
                            // The label becomes a child of the body so it moves with it; its
                            // offset is set in DoUpdateShapeAndStructure.
                            Body.Add(FLabel.Body);
                                               
                            //Show the node index for dummy pins in higher order nodes
                            if (ControlPoint.ReferencedHub is Pin refPin)
                            {
                                // Only proxies whose referenced pin belongs to a delegate or
                                // higher-order region get the signature index; its text is written
                                // at the end of SetModel.
                                if (refPin.ParentNode.IsDelegate || refPin.ParentNode.IsHigherOrderRegion)
                                {
                                    if (FControlPointType == ControlPointType.Proxy)
                                    {
                                        FSignatureIndex = new StringEditor(CanvasView, this, ControlPoint.Name) {Style = Styles.Catalog(".datahub-label"), FontStyle = Styles.Catalog(".datahub-font"), VerticalValuePadding = 2 };
                                        Body.Add(FSignatureIndex.Body);
                                    }
                                }
                            }
                            
                            //show me a Remote LinkPointer which is here the child of an actual ControlPoint
                            if (FControlPointType == ControlPointType.BorderControlPoint && ControlPoint.Alignment == Alignment.Bottom)
                            {
                                // The triangle is drawn in the same style as the body and is shown
                                // only while the control point has proxies.
                                FRemoteLinkIndicator = CanvasEditor.CreatePolygon();
                                FRemoteLinkIndicator.IsClosed = true;

                                //Assign Triangle need to be adjusted if size changed
                                FRemoteLinkIndicator.AssignTriangle(new RectangleF(-3, -2, 6, 4), TriangleDirection.Up);
                                Body.Add(FRemoteLinkIndicator);
                            }

                            Body.Add(FTypeAnnotation);
                            break;                            
                    }

                    // The finished body, with all its children, is added to the canvas's solid
                    // root.
                    CanvasEditor.SolidRoot.Add(Body);
                }

                // This runs on every model update, whether or not the body was rebuilt.
                Center = ControlPoint.Position;
                

                if (FLabel != null)
                    FLabel.Value = ControlPoint.Name;

                if (FSignatureIndex != null)
                    FSignatureIndex.Value = (ControlPoint.ReferencedHub as Pin).Index.ToString() + ":";
            }
        }

        public ControlPointView(CanvasView canvasView, CompoundView parentView, ControlPoint controlPoint)
            : base(canvasView, parentView, controlPoint)
        {
            Model = controlPoint;
            canvasView.AddDatahubView(this);
        }

        public override void Dispose()
        {
            if (FSignatureIndex != null)
                FSignatureIndex.Dispose();

            base.Dispose();
        }

        protected override string GetBaseStyle()
        {
            // Proxies of pins take the Tint style; every other control point uses ".datahub".
            if (ControlPoint.IsProxy && ControlPoint.ReferencedHub is Pin)
                return Tint;
            return ".datahub";
        }

        public override void PopulateInspektor(InspektorView inspektor)
        {
            // Control points inside a link get no base inspector entries; the pin entries below
            // can still be added.
            if (!ControlPoint.IsControlPointInLink())
                base.PopulateInspektor(inspektor);

            if (ControlPoint.IsProxy && ControlPoint.ReferencedHub is Pin p && p.IsPinInPatch)
            {
                // The default value editor is added only for input pins, while the visibility
                // editor is added for every pin in a patch.
                if (p.IsInput)
                    AddDefaultEditor(inspektor, ControlPoint.ReferencedHub as Pin);
                var e = EditorFactory.GetEditor(CanvasView, this, typeof(PinVisibility), p.Visibility);
                e.ValueChanged += Editor_ValueChanged;
                e.Tag = p;
                e.Style = Styles.Catalog(".constant");
                e.FontStyle = Styles.Catalog(".constant-font");
                inspektor.AddEntry(e, "Visible");

                if (CommandLineArguments.Instance.ExposePins)
                { 
                    // This is experimental and users might get confused, so let's gate it behind a command line flag
                    e = EditorFactory.GetEditor(CanvasView, this, typeof(PinExpositionMode), p.Exposition ?? PinExpositionMode.Auto);
                    e.ValueChanged += Editor_ExpositionChanged;
                    e.Tag = p;
                    e.Style = Styles.Catalog(".constant");
                    e.FontStyle = Styles.Catalog(".constant-font");
                    inspektor.AddEntry(e, "Exposition");
                }
            }
        }

        void Editor_ValueChanged(object sender, ValueChangedEventArgs e)
        {
            // WithVisibility yields a new model whose solution is synced into the view; it becomes
            // the current solution only when the event asks to be added to history.
            var model = (ControlPoint.ReferencedHub as Pin).WithVisibility((PinVisibility)e.Value);
            var newSolution = CanvasView.SyncViewAndModel(model.Solution);
            if (e.AddToHistory)
                newSolution.MakeCurrent();
        }

        private void Editor_ExpositionChanged(object sender, ValueChangedEventArgs e)
        {
            var model = (ControlPoint.ReferencedHub as Pin).WithExposition((PinExpositionMode)e.Value);
            var newSolution = CanvasView.SyncViewAndModel(model.Solution);
            if (e.AddToHistory)
                newSolution.MakeCurrent();
        }
        
        public override bool HoveredAsSink(PointF worldLocation)
        {
            // A proxy for a pin is a sink exactly when the pin is; a proxy for a control point
            // counts as a sink when that point is bottom-aligned; all other cases defer to the
            // base.
            if (ControlPoint.IsProxy)
            {
                if (ControlPoint.ReferencedHub is Pin p)
                    return p.IsSink;
                if (ControlPoint.ReferencedHub is ControlPoint cp)
                    return cp.Alignment == Alignment.Bottom;
            }
            return base.HoveredAsSink(worldLocation);
        }

        protected override void DoUpdateStyle()
        {
            base.DoUpdateStyle();
            // A link point uses ".datahub" when selected or when it is neither inside a link nor a
            // temporary control point, and ".transparent" otherwise; the early return skips the
            // second base call and the indicator styling.
            if (FControlPointType == ControlPointType.LinkPoint)
            {
                bool transparentMode = !ControlPoint.IsControlPointInLink() && !CanvasView.IsTempControlPoint(ControlPoint);
                Body.Style = Styles.Catalog(Selected || transparentMode ? ".datahub" : ".transparent");
                return;
            }
            else if (FControlPointType == ControlPointType.LinkPointer)
            {
                // Link pointers are hidden and then fall through to the remaining styling like the
                // other types.
                Body.Visible = false;
            }
            
            base.DoUpdateStyle();
            if (FRemoteLinkIndicator != null)
            {
                // The indicator takes the body's style so both are drawn alike.
                FRemoteLinkIndicator.Style = Body.Style;
            }
        }

        protected override void DoUpdateShapeAndStructure()
        {
            base.DoUpdateShapeAndStructure();
            if (FLabel != null)
            {
                // Layout is body, 1 pixel gap, optional index, then label; with a body 12 wide and
                // an index 10 wide, the index sits at x 13 and the label at x 23, both raised by
                // the vertical padding.
                var w = 0f;
                if (FSignatureIndex != null)
                {
                    FSignatureIndex.Position = new PointF(Body.Size.Width + 1, -FLabel.VerticalValuePadding);
                    w = FSignatureIndex.Width;
                }
                FLabel.Position = new PointF(Body.Size.Width + 1 + w, -FLabel.VerticalValuePadding);
            }
            if (FRemoteLinkIndicator != null)
            {
                // The indicator is centred horizontally on the body and placed its own height
                // above it.
                FRemoteLinkIndicator.Position = new PointF(Body.Size.Width / 2, -FRemoteLinkIndicator.Size.Height);
                FRemoteLinkIndicator.Visible = ControlPoint.Proxies.Any();
            }
        }

        public override bool IntersectsWith(RectangleF worldRect, PickyReason reason)
        {
            // When picking for a connection only the body counts; otherwise a hit on the label
            // also counts.
            if (reason == PickyReason.Connection)
                return base.IntersectsWith(worldRect, reason);
            if (FLabel == null)
                return base.IntersectsWith(worldRect, reason);

            return base.IntersectsWith(worldRect, reason) || FLabel.IntersectsWith(worldRect, reason);
        }

        internal override Element StoreSettings(Element e)
        {
            // Writes the view's Center back as the control point's position, passing the inverse
            // of the canvas's BordersChecked flag; the returned new element is what callers
            // receive, since reassigning e only changes the local parameter.
            var cp = (e as ControlPoint).WithPosition(Center, !CanvasView.Canvas.Green.BordersChecked);
            e = cp;
            return cp;
        }
    }
}
