/*
 * Draws one region node on the patch canvas: a rectangle body with a kind label, input and output
 * pin bars, and paired in/out region bars for the splicer, accumulator and border control points.
 * Definitions and delegates also get a name and category label, and then either a generic toggle
 * with a signature or a canvas label. SetModel rebuilds these dynamic parts when the node's
 * definition kind changes and hands the model to every bar. The region rectangle comes from two
 * caches (content bounds and border control point bounds). IdealBounds merges them with stored
 * explicit bounds, and DoUpdateLayout writes the result into FNewBounds. DoUpdateShapeAndStructure
 * then places pin bars, region bars, labels and border control points from it, and
 * DoInvalidateShape clears both caches. Label, generic button and inspektor edits create new
 * solutions through the node's With… methods and make them current only when the change goes to
 * history.
 */
using VL.Core;
using VL.Model;
using VL.Core.Viewer;
using VL.Core.Viewer.GraphicalEditor;
using VL.HDE.PatchEditor.Editors;
using VL.Lang.PublicAPI;
using VL.Lang.Symbols;
using System;
using System.Linq;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Drawing;
using Msg = VL.Model.SolutionUpdateKind;

namespace VL.Lang.View
{
    /// <summary>
    /// The region body is added to CanvasEditor.RegionRoot, not to the parent's body, while every
    /// bar, label and button is parented to that body. So their positions below are relative to the
    /// region's top-left corner, and negative values place them above or to the left of it.
    /// </summary>
    class RegionView : NodeOrRegionView
    {
        /// <summary>
        /// The definition kind for which the name label, generic button, signature and canvas label
        /// were last built. SetModel compares the node's current kind with this and rebuilds those
        /// parts only when the two differ.
        /// </summary>
        NodeDefinitionKind FNodeDefinitionKind = NodeDefinitionKind._NotAKind;
        StringButton FGenericButton;
        LabelView FRegionTypeLabel;
        NameAndCategoryView FNameAndCategory;
        /// <summary>
        /// Frame around the label area. It is parented to the name/category view when one exists,
        /// otherwise to Body. LabelBounds, style updates and picking use it, and for
        /// non-definitions it is shown only when there are messages.
        /// </summary>
        IRectangle FLabelBorder;
        CanvasLabelView FCanvasLabel;
        /// <summary>
        /// These three flags record whether the matching In/Out bar bodies are currently children
        /// of Body. The Has…Bar setters compare against them so a body is never added or removed
        /// twice.
        /// </summary>
        bool FHasSplicerBar;
        bool FHasAccumBar;
        bool FHasBorderBar;
        bool FMouseOver;
        /// <summary>
        /// Height of each region bar, set once in the constructor. Half of it sets the vertical
        /// inset of border control points and the padding of border bounds.
        /// </summary>
        int FRegionBarHeight;
        /// <summary>
        /// Views appended to the convex-hull set while they exist, for example views being dragged
        /// over the region. Only those not already parented to this region are added.
        /// </summary>
        IEnumerable<ElementView> FTemporaryElementViews;
        /// <summary>
        /// The region rectangle in canvas coordinates. Layout computes it, and it drives Position
        /// and Size, the hit and resize areas, the inspektor position and the bounds written back
        /// by StoreSettings. It excludes the labels above and to the left.
        /// </summary>
        RectangleF FNewBounds;
        IEnumerable<ElementView> FContentViews;
        readonly CacheForKey<ContentBounds> ContentBoundsCache;
        readonly CacheForKey<RectangleF?> BorderBoundsCache;
        /// <summary>
        /// True when the parent canvas has not yet had its borders checked. IdealBounds reads and
        /// clears it once, using explicit or implicit bounds alone for that one pass instead of
        /// their union.
        /// </summary>
        bool FFixBorders;
        /// <summary>
        /// The node as it was when a name or category edit began. It survives intermediate edits
        /// and is cleared when an edit is committed with addToHistory, so all steps of one edit
        /// start from the same pre-edit node.
        /// </summary>
        Node regionBeforeNameChange;

        public IRectangle RectBody
        {
            get { return Body as IRectangle; }
        }

        public bool MouseOver
        {
            set
            {
                if (FMouseOver != value)
                {
                    FMouseOver = value;
                }
            }
            get
            {
                return FMouseOver;
            }
        }

        /// <summary>
        /// Selection is forwarded to the canvas label as well, since that label is not a child of
        /// this view's selection state.
        /// </summary>
        public override bool Selected
        {
            set
            {
                base.Selected = value;
                if (FCanvasLabel != null)
                    FCanvasLabel.Selected = value;
            }
        }

        int CIconPadding = 2;
        /// <summary>
        /// Half the region bar height, rounded with Math.Round's default round-half-to-even. For
        /// example, 15 gives 7.5, which becomes 8, and 13 gives 6.5, which becomes 6.
        /// </summary>
        private int FHalfRegionBarHeight { get { return (int)Math.Round(FRegionBarHeight / 2f); } }

        #region Constructor, Dispose, Manage dynamic NodeViews
        /// <summary>
        /// The order matters. The caches and Body must exist before any bounds are asked for, and
        /// all bars are built before Model is set because SetModel writes the model into each of
        /// them. DoUpdateStyle needs FLabelBorder, which SetModel creates. Position and Size can
        /// only be taken from FNewBounds once SetModel has filled it.
        /// </summary>
        public RegionView(CanvasView canvasView, CompoundView parentView, Node region)
            : base(canvasView, parentView)
        {
            FFixBorders = !region.ParentCanvas.Green.BordersChecked;
            // Both caches take Region.Green as their key and the matching Compute method as their
            // producer. DoInvalidateShape also clears them explicitly.
            ContentBoundsCache = new(
                () => Region.Green,
                ComputeContentBounds);

            BorderBoundsCache = new(
                () => Region.Green,
                ComputeBorderBounds);

            Body = CanvasEditor.CreateRectangle();
            // OnBound stroke position is used for the body and the label border alike.
            Body.StrokePosition = StrokePosition.OnBound;
            CanvasEditor.RegionRoot.Add(Body);

            // The label text starts empty; SetModel fills it through GetRegionType.
            FRegionTypeLabel = new LabelView(CanvasView, this, "");
            FRegionTypeLabel.HorizontalLabelPadding = CIconPadding;
            FRegionTypeLabel.LabelPosition = Anchor.TopLeft;
            Body.Add(FRegionTypeLabel.Body);

            //formerly link bars are now used as regionbars for spreading and accumulating loops
            FRegionBarHeight = VC.LegacyPinInLoopSize.Height + 5;

            // Pin bars sit outside the body: PinBarIn above its top edge and PinBarOut below its
            // bottom edge, as set in DoUpdateShapeAndStructure.
            PinBarIn = new PinBarView(canvasView, this, VC.NodePinSize, false, true);

            // Each control point kind has an In bar aligned to Start (top) and an Out bar aligned
            // to End (bottom). Their bodies join Body only when the matching Has…Bar property is
            // switched on in SetModel.
            SplicerBarIn = new RegionBarView(canvasView, this, region, ControlPointKind.SpreadAndCopyFromBehind, Alignment.Start);
            SplicerBarOut = new RegionBarView(canvasView, this, region, ControlPointKind.SpreadAndCopyFromBehind, Alignment.End);

            AccumulatorBarIn = new RegionBarView(canvasView, this, region, ControlPointKind.AccumulateToBehind, Alignment.Start);
            AccumulatorBarOut = new RegionBarView(canvasView, this, region, ControlPointKind.AccumulateToBehind, Alignment.End);

            BorderBarIn = new RegionBarView(canvasView, this, region, ControlPointKind.BorderVariadic, Alignment.Start);
            BorderBarOut = new RegionBarView(canvasView, this, region, ControlPointKind.BorderVariadic, Alignment.End);

            PinBarOut = new PinBarView(canvasView, this, VC.NodePinSize, true, true);

            // Only the pin bars are attached unconditionally; visibility decides later whether
            // they show.
            Body.Add(PinBarIn.Body);
            Body.Add(PinBarOut.Body);

            Model = region;
            DoUpdateStyle();
            // FNewBounds here was set by SetModel: either the node's stored bounds or, when those
            // are empty, the bounds of the content plus the label.
            Position = FNewBounds.Location;
            Size = FNewBounds.Size;

            // Adjust label borders
            if (FNameAndCategory != null)
                FLabelBorder.Position = FNameAndCategory.Body.Position;

            // A negative x equal to its width puts the kind label flush against the left edge of
            // the body, at the top.
            FRegionTypeLabel.Position = new PointF(-FRegionTypeLabel.Size.Width, 0);
        }

        public override void Dispose()
        {
            // The dynamic parts go first because they are built per definition kind. The fixed
            // label and bars follow, then the base class.
            ClearDynamicElements();
            FRegionTypeLabel.Dispose();

            PinBarIn.Dispose();

            SplicerBarIn.Dispose();
            SplicerBarOut.Dispose();
            AccumulatorBarIn.Dispose();
            AccumulatorBarOut.Dispose();
            BorderBarIn.Dispose();
            BorderBarOut.Dispose();

            PinBarOut.Dispose();

            base.Dispose();
        }

        /// <summary>
        /// The label area is grown by 6 horizontally and 7 vertically on each side. For example, a
        /// 20 by 15 label at (-20, 0) becomes a 32 by 29 mark rectangle at (-26, -7).
        /// </summary>
        public override RectangleF GetMarkBounds()
        {
            RectangleF lBounds = LabelBounds;
            lBounds.Inflate(6, 7);
            return lBounds;
        }

        /// <summary>
        /// Disposes whichever optional parts the last definition kind created. The generic button
        /// is unhooked from Clicked first so a disposed button no longer reaches
        /// GenericButtonClicked.
        /// </summary>
        void ClearDynamicElements()
        {
            if (FCanvasLabel != null)
            {
                FCanvasLabel.Dispose();
            }
            if (FSignature != null)
            {
                FSignature.Dispose();
            }

            if (FNameAndCategory != null)
                FNameAndCategory.Dispose();

            if (FGenericButton != null)
            {
                FGenericButton.Clicked -= GenericButtonClicked;
                FGenericButton.Dispose();
            }
        }

        void GenericButtonClicked(object sender, VMouseEventArgs e)
        {
            // Builds a node whose IsGeneric equals the button's toggled state and makes that
            // solution current as a UI change, which records it. The redraw then shows the new
            // button caption chosen in DoUpdateShapeAndStructure.
            Region.WithIsGeneric(FGenericButton.State).Solution.MakeCurrent(Msg.UiCode);
            CanvasView.RequestUpdateSceneAndDraw(false);
        }

        #endregion

        #region Collect Views
        /// <summary>
        /// Optional parts are added only when present; pin views come before their bars, and the
        /// base class adds its own views last.
        /// </summary>
        protected override void CollectViews(ImmutableArray<View>.Builder views)
        {
            views.AddIfNotNull(FGenericButton);
            views.AddIfNotNull(FNameAndCategory);
            views.AddIfNotNull(FSignature);
            views.AddIfNotNull(FCanvasLabel);
            views.Add(FRegionTypeLabel);
            views.AddRange(PinBarIn.PinViews);
            views.AddRange(PinBarOut.PinViews);
            views.Add(PinBarIn);
            views.Add(PinBarOut);
            views.Add(SplicerBarIn);
            views.Add(SplicerBarOut);
            views.Add(AccumulatorBarIn);
            views.Add(AccumulatorBarOut);
            views.Add(BorderBarIn);
            views.Add(BorderBarOut);
            base.CollectViews(views);
        }

        /// <summary>
        /// Collects the views that define the region's extent: this view's own element views, plus
        /// those of each patch view and of each patch view nested one level further inside it. The
        /// result is a lazy LINQ chain, so every enumeration by a caller walks all patch views
        /// again.
        /// </summary>
        public IEnumerable<ElementView> CollectElementViewsForConvexHull()
        {
            var elementViews = base.CollectElementViewsForConvexHull().Concat(
                PatchViews.SelectMany(pv =>
                  pv.CollectElementViewsForConvexHull()
                      .Concat(pv.PatchViews.SelectMany(pv2 => pv2.CollectElementViewsForConvexHull()))
                ));

            // For type definitions the canvas label is dropped, so the label does not stretch the
            // border.
            if (Region.IsAnyTypeDefinition)
            {
                // exclude the label border for the border computation
                var canvasLabels = elementViews.OfType<CanvasLabelView>();
                elementViews = elementViews.Except(canvasLabels);
            }

            // Temporary views already parented to this region are skipped; only outside views are
            // appended.
            if (TemporaryElementViews != null)
                elementViews = elementViews.Concat(TemporaryElementViews.Where(v => !object.ReferenceEquals(v.ParentAsRegionView, this)));

            return elementViews;
        }

        #endregion

        #region TemporaryElementViews, HitArea
        /// <summary>
        /// Swapping in a different sequence (compared by reference) invalidates the shape. That
        /// clears both bound caches so the next layout takes the temporary views into account.
        /// </summary>
        public IEnumerable<ElementView> TemporaryElementViews
        {
            get
            {
                return FTemporaryElementViews;
            }
            set
            {
                if (value != FTemporaryElementViews)
                {
                    FTemporaryElementViews = value;
                    InvalidateShape();
                }
            }
        }
        /// <summary>
        /// Only the body rectangle counts here; the labels outside it are not part of the hit area.
        /// </summary>
        public RectangleF HitArea
        {
            get { return FNewBounds; }
        }
        /// <summary>
        /// The tooltip is anchored at the bottom-left corner of the kind label.
        /// </summary>
        public override Point TooltipLocation
        {
            get
            {
                return new PointF(FRegionTypeLabel.Bounds.X, FRegionTypeLabel.Bounds.Y + FRegionTypeLabel.Bounds.Height).ToPoint();
            }
        }
        #endregion

        #region PinBar - eigentlich das control-bar

        public RegionBarView SplicerBarIn { get; protected set; }

        public RegionBarView SplicerBarOut { get; protected set; }

        public RegionBarView AccumulatorBarIn { get; protected set; }

        public RegionBarView AccumulatorBarOut { get; protected set; }

        public RegionBarView BorderBarIn { get; protected set; }

        public RegionBarView BorderBarOut { get; protected set; }

        /// <summary>
        /// Signature shown next to the name of operation definitions and delegates; it is null for
        /// every other kind.
        /// </summary>
        public SignatureView FSignature { get; protected set; }

        /// <summary>
        /// When switched on, the splicer In/Out bodies are attached to Body; when switched off,
        /// they are detached. Nothing happens if the value is unchanged.
        /// </summary>
        public bool HasSplicerBar
        {
            set
            {
                if (value != FHasSplicerBar)
                {
                    FHasSplicerBar = value;
                    if (value)
                    {
                        Body.Add(SplicerBarIn.Body);
                        Body.Add(SplicerBarOut.Body);
                    }
                    else
                    {
                        Body.Remove(SplicerBarIn.Body);
                        Body.Remove(SplicerBarOut.Body);
                    }
                }
            }
        }

        /// <summary>
        /// Same attach/detach pattern as HasSplicerBar, for the accumulator bars.
        /// </summary>
        public bool HasAccumBar
        {
            set
            {
                if (value != FHasAccumBar)
                {
                    FHasAccumBar = value;
                    if (value)
                    {
                        Body.Add(AccumulatorBarIn.Body);
                        Body.Add(AccumulatorBarOut.Body);
                    }
                    else
                    {
                        Body.Remove(AccumulatorBarIn.Body);
                        Body.Remove(AccumulatorBarOut.Body);
                    }
                }
            }
        }

        /// <summary>
        /// Same attach/detach pattern as HasSplicerBar, for the border variadic bars.
        /// </summary>
        public bool HasBorderBar
        {
            set
            {
                if (value != FHasBorderBar)
                {
                    FHasBorderBar = value;
                    if (value)
                    {
                        Body.Add(BorderBarIn.Body);
                        Body.Add(BorderBarOut.Body);
                    }
                    else
                    {
                        Body.Remove(BorderBarIn.Body);
                        Body.Remove(BorderBarOut.Body);
                    }
                }
            }
        }

        #endregion

        #region Model
        /// <summary>
        /// Refreshes everything derived from the node, in this order: patch views, starting bounds,
        /// the kind label, the dynamic label parts if the definition kind changed, name and
        /// category text, which region bars are attached, and finally the model of every bar before
        /// ResetViews.
        /// </summary>
        protected override void SetModel(Element oldValue, Element value)
        {
            base.SetModel(oldValue, value);

            // Patch views are restored from the compound's Patch children only when the region
            // does not have a master patch with a canvas. Each new PatchView is registered in the
            // canvas view map, and existing views just receive the new model.
            if (!Region.HasMasterPatchWithCanvas())
            {
                RestoreViewHelpers.RestoreViews<PatchView, Patch>
                    (
                    content: Compound.Children.OfType<Patch>(),
                    sync: PatchSync,
                    createOrGet: m => CanvasView.AddViewToMapAndRecording(new PatchView(CanvasView, this, m)),
                    update: (v, m) => v.Model = m
                    );
            }

            // Which node bounds to use?
            if (Node.Bounds == Rectangle2.Empty)
            {
                // With no stored bounds, the region starts at the bounding box of its hull views
                // and its label.
                FNewBounds = CompleteBounds();
            }
            else
            {
                FNewBounds = Node.Bounds;
            }

            string label = "";
            string tooltip;
            string helpUrl;
            // GetRegionType always assigns all three outputs, so the empty initial label is only a
            // default.
            GetRegionType(Region, out label, out tooltip, out helpUrl);
            FRegionTypeLabel.Text = label;
            // The lambda captures the local tooltip string from this call, so later calls replace
            // the lambda rather than change it.
            FRegionTypeLabel.Tooltip = () => tooltip;
            FRegionTypeLabel.HelpUrl = helpUrl;

            NodeDefinitionKind nodeDefinitionKind = Region.Kind.ToNodeDefinitionKind(); ;

            // Rebuilding only on a kind change keeps the name editor, button and signature alive
            // across ordinary model updates of the same kind.
            if (nodeDefinitionKind != FNodeDefinitionKind)
            {
                FNodeDefinitionKind = nodeDefinitionKind;

                ClearDynamicElements();

                // Only definitions and delegates get a name and category view; plain regions show
                // just the kind label.
                if (Region.IsAnyDefinition || Region.IsDelegate)
                {
                    FNameAndCategory = new NameAndCategoryView(CanvasView, this, VC.LabelHeight, VC.WidePadding, 0, Region, UserInputPurpose.TypeOrPatchOrAttributeName);
                    FNameAndCategory.NameChanged = HandleNameLabelChanged;
                    FNameAndCategory.CategoryChanged = HandleCategoryLabelChanged;

                    // The generic toggle exists only for operation definitions; its state starts
                    // from Region.IsGeneric.
                    if (Region.IsOperationDefinition)
                    {
                        FGenericButton = new StringButton(CanvasView, CanvasView, "");
                        FGenericButton.State = Region.IsGeneric;
                        FGenericButton.Clicked += GenericButtonClicked;
                        FGenericButton.LabelPosition = Anchor.TopLeft;
                        FGenericButton.HorizontalValuePadding = CIconPadding;
                        FGenericButton.Tooltip = () => FGenericButton.State ? Tooltips.GenericToggleIsOn : Tooltips.GenericToggleIsOff;
                        Body.Add(FGenericButton.Body);
                    }

                    // Type definitions show a canvas label for their master patch canvas.
                    // Operations and delegates instead show a signature nested inside the name
                    // view's body, so it moves with the name.
                    if (Region.IsAnyTypeDefinition)
                    {
                        var canvas = Region.MasterPatchCanvas();
                        FCanvasLabel = new CanvasLabelView(CanvasView, CanvasView, Body, canvas);
                    }
                    else if (Region.IsOperationDefinition || Region.IsDelegate)
                    {
                        FSignature = new SignatureView(CanvasView, this, Region.SinglePatch, false);

                        FNameAndCategory.Body.Add(FSignature.Body);
                    }

                    Body.Add(FNameAndCategory.Body);
                }

                //the borders of the label
                FLabelBorder = CanvasEditor.CreateRectangle();
                // The label border is recreated on every kind change. It goes inside the name view
                // when one exists so it follows that view; otherwise it goes directly on Body.
                FLabelBorder.StrokePosition = StrokePosition.OnBound;
                if (FNameAndCategory != null)
                    FNameAndCategory.Body.Add(FLabelBorder);
                else
                    Body.Add(FLabelBorder);
            }

            // Update Name and Category (might be relevant also for pins)
            if (Region.IsAnyDefinition || Region.IsDelegate)
            {
                // The name is refreshed on every SetModel, even without a kind change.
                FNameAndCategory.Name = new NameVersionAndTypeParameters(Region);

                if (Region.IsDelegate)
                {
                    // A delegate is labeled with the name of the sink of the first link leaving
                    // its "Functionality" output, or with "Delegate" when that output has no link.
                    // Its category is never shown.
                    var functionalityInput = Region.Outputs.FirstOrDefault(p => p.Name == "Functionality");
                    if (functionalityInput != null)
                    {
                        Link l = functionalityInput.Links.FirstOrDefault();
                        if (l == null)
                            FNameAndCategory.Name = new NameVersionAndTypeParameters("Delegate");
                        else
                            FNameAndCategory.Name = new NameVersionAndTypeParameters(l.Sink.Name);
                    }
                    FNameAndCategory.ShowCategory = false;
                }
                else
                {
                    // While the category is being edited, ShowCategory is left alone; otherwise it
                    // follows whether the category was set manually.
                    if (!FNameAndCategory.CategoryIsBeingEdited)
                        FNameAndCategory.ShowCategory = Region.CategoryIsSetManually;
                    FNameAndCategory.CategoryName = Region.Category.ToString();
                }
                Invalidate(false);

                if (Region.IsOperationDefinition || Region.IsDelegate)
                {
                    // The signature takes the first internal patch as its model, but only when
                    // this region already has patch views.
                    if (PatchViews.Any())
                    {
                        FSignature.Model = Region.InternalPatches.FirstOrDefault();
                    }
                }

                // Only type definitions own a canvas label, so for other kinds the defining canvas
                // is looked up but not used.
                var canvas = Region.GetDefiningCanvas();
                if (canvas != null && FCanvasLabel != null)
                {
                    FCanvasLabel.Model = canvas;
                }
            }

            // Each supported border flag attaches its pair of bars. For example, flags with
            // SpreadAndCopyFromBehind and AccumulateToBehind but without BorderVariadic attach
            // splicer and accumulator bars and detach the border bars.
            ControlPointKind supportedBorderPins = Region.SupportedBorderControlPoints;
            HasSplicerBar = supportedBorderPins.HasFlagFast(ControlPointKind.SpreadAndCopyFromBehind);
            HasAccumBar = supportedBorderPins.HasFlagFast(ControlPointKind.AccumulateToBehind);
            HasBorderBar = supportedBorderPins.HasFlagFast(ControlPointKind.BorderVariadic);

            {
                // Every bar gets the same model; each bar was built with its own control point
                // kind and alignment.
                PinBarIn.Model = value;
                PinBarOut.Model = value;
                SplicerBarIn.Model = value;
                SplicerBarOut.Model = value;
                AccumulatorBarIn.Model = value;
                AccumulatorBarOut.Model = value;
                BorderBarIn.Model = value;
                BorderBarOut.Model = value;
            }
            ResetViews();
        }

        public Node Region
        {
            get { return Model as Node; }
        }
        #endregion

        #region Geometry
        /// <summary>
        /// Bounding box of every hull view's bounds together with the label bounds. It is used only
        /// when the node has no stored bounds.
        /// </summary>
        RectangleF CompleteBounds()
        {
            return CollectElementViewsForConvexHull().Select(ev => ev.Bounds).Concat(LabelBounds.YieldReturn()).GetBounds();
        }

        /// <summary>
        /// The full footprint: the body rectangle joined with the label area, which lies above or
        /// to the left of it.
        /// </summary>
        public override RectangleF Bounds
        {
            get
            {
                return RectangleF.Union(FNewBounds, LabelBounds);
            }
        }

        /// <summary>
        /// Starts from the kind label and adds the label border (definitions only), the signature
        /// and the name/category view, whichever exist.
        /// </summary>
        public RectangleF LabelBounds
        {
            get
            {
                var result = FRegionTypeLabel.Bounds;
                if (Region.IsAnyDefinition && FLabelBorder != null)
                    result = RectangleF.Union(result, FLabelBorder.GlobalBounds);
                if (FSignature != null)
                    result = RectangleF.Union(result, FSignature.Bounds);
                if (FNameAndCategory != null)
                    result = RectangleF.Union(result, FNameAndCategory.Bounds);

                return result;
            }
        }

        /// <summary>
        /// Computes the area the region must cover for its inner content, ignoring border control
        /// points and temporary link-drag control points. Views at control points that reference a
        /// Pin are handled apart. The other views are boxed and inflated horizontally by
        /// borderPadding + 10 and vertically by 20. For example, a single 40 by 20 node at (100,
        /// 100) gives a box 20 units taller on each side: top 80, height 60. Bounds is null when no
        /// views remain.
        /// </summary>
        ContentBounds ComputeContentBounds()
        {
            float baseContentPadding = 10;
            float padding = 10;
            // Half the width difference between proxy pins and node pins, rounded, so the box
            // clears the wider border pins.
            float borderPadding = (float)Math.Round((VC.ProxyPinSize.Width - VC.NodePinSize.Width) / 2f);
            float borderInflate = baseContentPadding;

            var elementViews = CollectElementViewsForConvexHull()
                .Where(ev => (ev as ControlPointView)?.ControlPoint.IsBorderControlPoint != true)
                .Where(ev => !CanvasView.IsTempControlPointView(ev));
                //don't include temporary control points that are only visible for link dragging

            FContentViews = elementViews; // Store for debugging

            if (elementViews.Any())
            {
                var pinsAtPinnedControlPoints = elementViews
                    .Where(ev => (ev as ControlPointView)?.ControlPoint.ReferencedHub is Pin)
                    .ToArray();
                // From here elementViews holds only the non-pinned views; the pinned ones are
                // measured separately below.
                elementViews = elementViews.Except(pinsAtPinnedControlPoints);
                var contentBounds = elementViews.Select(ev => ev.Bounds).Where(r => r != RectangleF.Empty).GetBounds();

                RectangleF minimalBounds;
                if (elementViews.Any())
                {
                    contentBounds.Inflate(borderPadding + baseContentPadding, borderInflate + padding);
                    // When there is other content, pinned control points add only their plain
                    // bounds; when they are alone, GetMinBounds stretches each one into the
                    // region.
                    minimalBounds = pinsAtPinnedControlPoints.Select(ev => ev.Bounds)
                    .Where(r => r != RectangleF.Empty)
                    .GetBounds();
                }
                else
                {
                    minimalBounds = pinsAtPinnedControlPoints
                        .Select(ev => GetMinBounds(ev, borderInflate + padding))
                        .Where(r => r != RectangleF.Empty)
                        .GetBounds();
                }

                // The inflation applies only when pinned control points exist and the region has
                // border control points or is a definition or delegate.
                if (pinsAtPinnedControlPoints.Any())
                {
                    // make sure the region is big enough
                    if (Region.SupportedBorderControlPoints != 0 || Region.IsAnyDefinition || Region.IsDelegate)
                        minimalBounds.Inflate(baseContentPadding, padding);
                }

                // Empty rectangles are dropped before joining, so a missing content box or pinned
                // box does not pull the result toward the origin.
                var result = contentBounds.YieldReturn()
                    .Concat(minimalBounds.YieldReturn())
                    .Where(r => r != RectangleF.Empty)
                    .GetBounds();

                return new ContentBounds()
                {
                    Bounds = result,
                    PumpItUp = pinsAtPinnedControlPoints.Count() + elementViews.Count() == 1 //only one element in region
                };
            }

            return new ContentBounds()
            {
                Bounds = null
            };
        }

        /// <summary>
        /// Stretches a pinned control point's box away from its border by its own height plus
        /// borderMargin. For example, an input with top 50 and height 10 and a margin of 20 gives
        /// 30, so its bottom becomes max(60, 80) = 80. The same output would get top min(50, 60 −
        /// 30) = 30.
        /// </summary>
        RectangleF GetMinBounds(ElementView ev, float borderMargin)
        {
            RectangleF result = ev.Bounds;
            borderMargin += result.Height;
            Pin pin = (ev as ControlPointView)?.ControlPoint.ReferencedHub as Pin;
            if (pin is not null)
            {
                if (pin.IsInput)
                    result = RectangleF.FromLTRB(result.Left, result.Top, result.Right, Math.Max(result.Bottom, result.Top + borderMargin));
                else
                    result = RectangleF.FromLTRB(result.Left, Math.Min(result.Top, result.Bottom - borderMargin), result.Right, result.Bottom);
            }

            return result;
        }

        ContentBounds ContentBounds => ContentBoundsCache.Value;

        /// <summary>
        /// Derives a rectangle from border control points. The left edge is shifted 10 units left
        /// while the width grows by the same 10, so the right edge stays at the rightmost point.
        /// Top-aligned hubs set the top and the others set the bottom, each pushed outward by half
        /// a bar height. For example, with only inputs at stack position 100 and a half bar of 8,
        /// the top is 92 and the bottom is 100 plus the minimum region height.
        /// </summary>
        RectangleF? ComputeBorderBounds()
        {
            var baseContentPadding = 10;
            var borderViews = CollectElementViewsForConvexHull().Where(ev => (ev as ControlPointView)?.ControlPoint.IsBorderControlPoint ?? false);
            if (borderViews.Any())
            {
                //3 possible use-cases:
                //1) only inputs - use the y-position of the inputs - this makes sure the contents stays in place
                //2) only outputs - use the outputs
                //3) inputs and outputs are given: use both

                var minX = borderViews.Min(ev => ev.Bounds.Left);
                var maxX = borderViews.Max(ev => ev.Bounds.Right);
                float? minY = null;
                float? maxY = null;
                foreach (var bv in borderViews)
                {
                    // PadOffset.Y is removed here, mirroring how DoUpdateShapeAndStructure adds it
                    // when it snaps border control points to the edges.
                    var stackPosition = bv.Position.Y - VC.PadOffset.Y;
                    if (bv.Model.IsTopAlignedHub())
                        minY = minY.HasValue ? Math.Min(minY.Value, stackPosition) : stackPosition;
                    else
                        maxY = maxY.HasValue ? Math.Max(maxY.Value, stackPosition) : stackPosition;
                }
                var cp = minY ?? maxY ?? 0;
                var pixels = FHalfRegionBarHeight;
                // The nullable subtraction stays null when there is no top-aligned hub; in that
                // case the edge is placed the minimum region height above the available point.
                var resultMinY = (minY - pixels) ?? cp - Constants.MinimumRegionSize.Height;
                var resultMaxY = (maxY + pixels) ?? cp + Constants.MinimumRegionSize.Height;
                return new RectangleF(
                    minX - baseContentPadding,
                    resultMinY,
                    maxX - minX + baseContentPadding,
                    resultMaxY - resultMinY);
            }

            return null;
        }

        RectangleF? BorderBounds => BorderBoundsCache.Value;

        /// <summary>
        /// Grows a rectangle to at least the minimum region size while keeping its center, and
        /// never shrinks it. For example, 40 by 60 with a minimum of 100 by 80 is inflated by 30
        /// and 10, giving 100 by 80 around the same center. Null stays null.
        /// </summary>
        RectangleF? pump(RectangleF? contentbounds)
        {
            if (contentbounds.HasValue)
            {
                var b = contentbounds.Value;
                b.Inflate((Math.Max(b.Width, Constants.MinimumRegionSize.Width) - b.Width) / 2,
                (Math.Max(b.Height, Constants.MinimumRegionSize.Height) - b.Height) / 2);
                return b;
            }
            return null;
        }

        /// <summary>
        /// The bounds implied by the content alone. If both content and border bounds exist, they
        /// are joined (without pumping). With only content, it is pumped when it holds a single
        /// view. With only border points, the border bounds are used. With neither, the result is
        /// null.
        /// </summary>
        RectangleF? ImplicitBounds
        {
            get
            {
                var c = ContentBounds;
                if (c.Bounds is not null && BorderBounds is not null)
                {
                    var r = c.Bounds.Value;
                    return RectangleF.Union(r, BorderBounds.Value);
                }

                if (BorderBounds is null)
                {
                    return ContentBounds.PumpItUp ? pump(ContentBounds.Bounds) : ContentBounds.Bounds;
                }

                return BorderBounds;
            }
        }

        /// <summary>
        /// Chooses the region rectangle for layout. On the first read after FFixBorders was set,
        /// the explicit bounds win outright and the flag is cleared, so a getter call changes
        /// state. After that, explicit bounds are joined with the implicit ones, which means
        /// content can grow a stored rectangle but never cut it. Either one alone is used as is,
        /// and null means neither exists.
        /// </summary>
        RectangleF? IdealBounds
        {
            get
            {
                Rectangle2? explicitBounds;
                if (FFixBorders)
                {
                    FFixBorders = false;
                    var r = Region.ExplicitBounds ?? ImplicitBounds ?? default(Rectangle2?);
                    if (!r.HasValue)
                        return null;
                    return r.Value;
                }
                else
                {
                    explicitBounds = Region.ExplicitBounds;
                    if (explicitBounds.HasValue)
                    {
                        if (ImplicitBounds.HasValue)
                        {
                            var resultUnexpanded = RectangleF.Union(explicitBounds.Value, ImplicitBounds.Value);
                            return resultUnexpanded;
                        }
                    }

                    if (ImplicitBounds is null)
                    {
                        return explicitBounds is null ? null : explicitBounds.Value;
                    }

                    return ImplicitBounds;
                }
            }
        }

        /// <summary>
        /// The rectangle body is resized only on a real change; the base size is always forwarded.
        /// </summary>
        public override SizeF Size
        {
            set
            {
                if (RectBody.Size != value)
                {
                    RectBody.Size = value;
                }
                base.Size = value;
            }
        }

        /// <summary>
        /// Tests for a ring around the body. The outer rectangle is FNewBounds extended down by the
        /// output pin bar and grown by the resize margin; the inner one is FNewBounds shrunk by the
        /// margin. A rectangle hits the ring when it touches the outer one without lying fully
        /// inside the inner one. The margin is divided by the zoom factor, so a ResizeArea of 4 at
        /// zoom 2 is 2 canvas units.
        /// </summary>
        protected override bool IntersectsWithResizeArea(RectangleF rect)
        {
            var boundsIntersectArea = FNewBounds;
            var boundsResizeArea = new RectangleF(FNewBounds.Location, new SizeF(FNewBounds.Width, FNewBounds.Height + PinBarOut.Height));
            float resizeAreaSize = 1 / CanvasEditor.ZoomFactor * VC.ResizeArea;
            boundsResizeArea.Inflate(resizeAreaSize, resizeAreaSize);
            boundsIntersectArea.Inflate(-resizeAreaSize, -resizeAreaSize);

            return boundsResizeArea.IntersectsWith(rect) && !boundsIntersectArea.Contains(rect);
        }
        #endregion


        #region Get Views

        /// <summary>
        /// Lazily yields the views whose shape depends on this region: the parent region, the views
        /// of links on its control points that are found in the view map, all eight bars, and the
        /// signature.
        /// </summary>
        IEnumerable<View> GetDependingViews()
        {
            var parentRegion = ParentAsRegionView;
            if (parentRegion != null)
                yield return parentRegion;

            foreach (var l in ControlPointViews.SelectMany(cpv => cpv.ControlPoint.Links))
            {
                var lv = CanvasView.ModelToViewMap.ValueOrDefault(l, null);
                if (lv != null)
                    yield return lv as LinkView;
            }

            yield return PinBarIn;
            yield return PinBarOut;
            yield return SplicerBarIn;
            yield return SplicerBarOut;
            yield return AccumulatorBarIn;
            yield return AccumulatorBarOut;
            yield return BorderBarIn;
            yield return BorderBarOut;

            if (FSignature != null)
                yield return FSignature;
        }

        /// <summary>
        /// Invalidates dependent views first, such as the parent region, which re-fits around this
        /// one, then drops both bound caches so the next ContentBounds and BorderBounds reads
        /// recompute.
        /// </summary>
        protected override void DoInvalidateShape(bool excludeChildren = false)
        {
            foreach (var v in GetDependingViews())
            {
                v.InvalidateShape(false);
            }

            BorderBoundsCache.Invalidate();
            ContentBoundsCache.Invalidate();
        }

        #endregion

        #region Update Style

        /// <summary>
        /// Picks catalog styles from the region kind and selection state. Nested plain regions
        /// alternate between the base style and its "2" variant so neighbouring depths differ.
        /// </summary>
        protected override void DoUpdateStyle()
        {
            base.DoUpdateStyle();

            string bodystyle;
            string regionStyle;
            string labelStyle = ".font.region-outline-font";
            string regionTextStyle = ".font.region-font";

            if (Region.IsAnyDefinition || Region.IsDelegate)
            {
                labelStyle = ".large-font.definition-font";
                regionStyle = ".region-outline";
                bodystyle = ".node";
            }
            else
            {
                bodystyle = ".node";
                regionStyle = ".region";
            }
            if (Selected)
                bodystyle += "-selected";

            // The alternation switches every two patch depths. With parentDepth 2, depth 2 gives 0
            // and the base style, depth 4 gives 1 and "2", depth 6 the base again. C# integer
            // division and % keep the sign, so depth 0 gives −1, which is not 0, and picks "2".
            // Definitions and delegates always use the base.
            var parentDepth = 2; //two levels in regions for implicit typedefs the first level should be ignored
            if (Region.ParentDefinition is not null && Region.ParentDefinition.IsOperationDefinition)
                parentDepth = Region.ParentDefinition.ParentDefinition == null ? 2 : -1;//-1=handled differently, ignored

            if (Region.IsDelegate || Region.IsAnyDefinition || ((Region.PatchDepth - parentDepth) / 2) % 2 == 0)
                Body.Style = Styles.Instance.Catalog(regionStyle);
            else
                Body.Style = Styles.Instance.Catalog(regionStyle + "2");

            bodystyle = ApplyStyleOptions(bodystyle, false);
            var style = Styles.Instance.Catalog(bodystyle);
            FRegionTypeLabel.Style = style;
            FRegionTypeLabel.FontStyle = Styles.Instance.Catalog(regionTextStyle);

            if (Region.IsAnyDefinition || Region.IsDelegate)
            {
                var labelFontStyle = Styles.Instance.Catalog(labelStyle);
                // The generic button shares the kind label's body style and font.
                if (Region.IsOperationDefinition)
                {
                    FGenericButton.Style = style;
                    FGenericButton.FontStyle = FRegionTypeLabel.FontStyle;
                }
            }

            // The label border has its own canvas-label style with a selected variant, independent
            // of the body style chosen above.
            bodystyle = ".canvas-label";
            if (Selected)
                bodystyle += "-selected";
            bodystyle = ApplyStyleOptions(bodystyle, false);

            FLabelBorder.Style = Styles.Instance.Catalog(bodystyle);

            // Pin bars match the region body, except for delegates, which use the plain node
            // style.
            var pinBarStyle = Body.Style;

            if (Region.IsDelegate)
            {
                pinBarStyle = Styles.Instance.Catalog(".node");

            }
            PinBarIn.Body.Style = pinBarStyle;
            PinBarOut.Body.Style = pinBarStyle;
        }
        #endregion

        #region Update Shape and Structure
        /// <summary>
        /// Type definitions collapse to zero size at their current location, leaving only their
        /// label visible. Other regions take IdealBounds, or the node's own Bounds when no ideal
        /// bounds exist. Reading IdealBounds may clear FFixBorders.
        /// </summary>
        protected override void DoUpdateLayout()
        {
            base.DoUpdateLayout();
            if (Region.IsAnyTypeDefinition)
            {
                //reset size
                FNewBounds = new RectangleF(FNewBounds.Location, new SizeF(0, 0));
                return;
            }
            FNewBounds = IdealBounds ?? Region.Bounds;
        }

        /// <summary>
        /// When the canvas does not ask for region layout, the last FNewBounds is reused unchanged.
        /// Everything below places parts relative to it.
        /// </summary>
        protected override void DoUpdateShapeAndStructure()
        {
            if (CanvasView.DoLayoutRegions)
            {
                DoUpdateLayout();
            }

            Position = FNewBounds.Location;
            Size = FNewBounds.Size;

            // Only applications have pin bars; delegates keep the output bar but hide the input
            // bar.
            bool hasPins = Region.IsAnyApplication && !Region.IsDelegate;
            PinBarIn.Body.Visible = hasPins;
            PinBarOut.Body.Visible = Region.IsAnyApplication;
            if (PinBarIn.Body.Visible)
            {
                PinBarIn.Width = FNewBounds.Width;
                PinBarIn.Position = new PointF(0, -PinBarIn.Height);
            }
            if (PinBarOut.Body.Visible)
            {
                PinBarOut.Width = FNewBounds.Width;
                PinBarOut.Position = new PointF(0, FNewBounds.Height);
            }

            // The region bars show only while a link drag is active and border control points
            // could be made on that side, as decided by AcceptBCPs for the top and the bottom.
            bool canAcceptBCPsIn = AcceptBCPs(CanvasView.ActiveConnectionHandler, true, out _);
            bool canAcceptBCPsOut = AcceptBCPs(CanvasView.ActiveConnectionHandler, false, out _);
            if (Region.IsAnyTypeDefinition)
            {
                RectBody.Visible = false;
                SplicerBarIn.Visible = false;
                SplicerBarOut.Visible = false;
                AccumulatorBarIn.Visible = false;
                AccumulatorBarOut.Visible = false;
                BorderBarIn.Visible = false;
                BorderBarOut.Visible = false;
            }
            else if (Region.IsOperationDefinition || Region.IsDelegate)
            {
                RectBody.Visible = true;
                SplicerBarIn.Visible = false;
                SplicerBarOut.Visible = false;
                AccumulatorBarIn.Visible = false;
                AccumulatorBarOut.Visible = false;
                BorderBarIn.Visible = false;
                BorderBarOut.Visible = false;
                FSignature.Position = new PointF(FNameAndCategory.Width, 0);
                FSignature.LabelSize = new SizeF(FNameAndCategory.Width, VC.LabelHeight);
            }
            else
            {
                RectBody.Visible = true;
                SplicerBarIn.Visible = AccumulatorBarIn.Visible = BorderBarIn.Visible = canAcceptBCPsIn;
                SplicerBarOut.Visible = AccumulatorBarOut.Visible = BorderBarOut.Visible = canAcceptBCPsOut;
            }
            // All six bars share one size: the body width minus one node pin width, by one bar
            // height. Each one starts one node pin width from the left.
            SplicerBarIn.Size = new SizeF(FNewBounds.Width - VC.NodePinSize.Width, FRegionBarHeight);
            SplicerBarOut.Size = AccumulatorBarIn.Size = AccumulatorBarOut.Size = BorderBarIn.Size = BorderBarOut.Size = SplicerBarIn.Size;
            int PinBarPadding = FRegionBarHeight / 2;

            // Placement depends on the exact flag value. Only BorderVariadic puts border bars on
            // the top and bottom edges, and only AccumulateToBehind does the same for
            // accumulators. Otherwise accumulators are inset by PinBarPadding + 1. With a bar
            // height of 15, PinBarPadding is 7, so the accumulator In bar sits at y 8 and the Out
            // bar at height − 23.
            if (Region.SupportedBorderControlPoints == ControlPointKind.BorderVariadic)
            {
                BorderBarIn.Position = new PointF(VC.NodePinSize.Width, 0);
                BorderBarOut.Position = new PointF(VC.NodePinSize.Width, FNewBounds.Height - FRegionBarHeight);
            }
            else if (Region.SupportedBorderControlPoints == ControlPointKind.AccumulateToBehind)
            {
                AccumulatorBarIn.Position = new PointF(VC.NodePinSize.Width, 0);
                AccumulatorBarOut.Position = new PointF(VC.NodePinSize.Width, FNewBounds.Height - FRegionBarHeight);
            }
            else
            {
                AccumulatorBarIn.Position = new PointF(VC.NodePinSize.Width, PinBarPadding + 1);
                AccumulatorBarOut.Position = new PointF(VC.NodePinSize.Width, FNewBounds.Height - FRegionBarHeight - PinBarPadding - 1);
            }
            // While a drag is accepted, the splicer In bar sits above the top edge at
            // −(PinBarPadding + 1), and the splicer Out bar sits one unit below the accumulator
            // Out bar (height − 7 in the example above). Otherwise each lies on top of its
            // accumulator bar.
            SplicerBarIn.Position = canAcceptBCPsIn ? new PointF(VC.NodePinSize.Width, -PinBarPadding - 1) : AccumulatorBarIn.Position;
            SplicerBarOut.Position = canAcceptBCPsOut ? AccumulatorBarOut.Position.Plus(new PointF(0, AccumulatorBarOut.Size.Height + 1)) : AccumulatorBarOut.Position;

            var space = 2f;

            if (Region.IsAnyDefinition || Region.IsDelegate)
            {
                // For type definitions, the name sits one label height above the body and the
                // canvas label overlaps its right end by 2. The label border spans both.
                if (Region.IsAnyTypeDefinition)
                {
                    FNameAndCategory.Position = new PointF(0, -VC.LabelHeight);
                    FCanvasLabel.Position = new PointF(FNameAndCategory.Width - 2, -VC.LabelHeight);
                    FLabelBorder.Size = new SizeF(FCanvasLabel.Position.X + FCanvasLabel.Size.Width, VC.LabelHeight);
                }
                else
                {
                    // The generic caption reflects the current IsGeneric value, and the button
                    // sits left of the name with a 2 unit gap.
                    if (Region.IsOperationDefinition)
                    {
                        FGenericButton.Caption = Region.IsGeneric ? Icons.TypeClosed : Icons.CheckBoxUnchecked;
                        FGenericButton.Position = new PointF(-FGenericButton.Width - space, -FGenericButton.Height);
                    }
                    FNameAndCategory.Position = new PointF(0, -FNameAndCategory.Height);
                    FLabelBorder.Size = FNameAndCategory.Size;
                }

                // The kind label is placed left of the name and forced square, with its height
                // used for both sides.
                FRegionTypeLabel.Position = new PointF(-FRegionTypeLabel.Size.Width - space, -FNameAndCategory.Height);
                FRegionTypeLabel.ManualSize = new SizeF(FRegionTypeLabel.Size.Height, FRegionTypeLabel.Size.Height);
            }
            else
            {
                // For plain regions the label border exactly covers the kind label and appears
                // only when there is at least one message.
                FRegionTypeLabel.Position = new PointF(-FRegionTypeLabel.Size.Width, 0);
                FLabelBorder.Size = FRegionTypeLabel.Size;
                FLabelBorder.Position = FRegionTypeLabel.Position;
                FLabelBorder.Visible = MessageSeverity > MessageSeverity.None;
            }

            // Border control points are snapped vertically, keeping their x. Start-aligned ones go
            // half a bar below the top, and end-aligned ones half a bar above the bottom, both
            // shifted by PadOffset.Y. For a top-aligned hub, ComputeBorderBounds maps this back to
            // the top: (Top + half + PadOffset.Y) − PadOffset.Y − half = Top.
            float topBoundary = FNewBounds.Top + FHalfRegionBarHeight + VC.PadOffset.Y;
            float bottomBoundary = FNewBounds.Bottom - FHalfRegionBarHeight + VC.PadOffset.Y;
            foreach (var cpv in ControlPointViews.Where(cpv => cpv.ControlPoint.IsBorderControlPoint && cpv.ControlPoint.Alignment == Alignment.Start))
            {
                cpv.Position = new PointF(cpv.Position.X, topBoundary);
            }
            foreach (var cpv in ControlPointViews.Where(cpv => cpv.ControlPoint.IsBorderControlPoint && cpv.ControlPoint.Alignment == Alignment.End))
            {
                cpv.Position = new PointF(cpv.Position.X, bottomBoundary);
            }
        }


        /// <summary>
        /// Tells whether the active link drag could create border control points on the top (inputs
        /// true) or bottom edge. It is false without a handler, a single patch or a clicked hub. Up
        /// needs the hub as a sink, Down as a source, and Both accepts either. For Both it also
        /// returns a provider that picks the direction later: if both work, it is Down when the
        /// edge lies below the start view's anchor Y, and Up otherwise.
        /// </summary>
        public bool AcceptBCPs(CanvasView.ConnectionMouseHandler connectionHandler, bool inputs, out Func<TempLinkDirection> linkDirectionPreferenceProvider)
        {
            linkDirectionPreferenceProvider = null;
            if (connectionHandler is null || Node.SinglePatch is null)
            {
                return false;
            }

            var clickedHub = connectionHandler.ConnectionStateHub;
            if (clickedHub is null)
            {
                return false;
            }
            switch (connectionHandler.LinkDirection)
            {
                case TempLinkDirection.Up: return canSink();
                case TempLinkDirection.Down: return canSource();
                case TempLinkDirection.Both:
                    var otherCanSink = canSink();
                    var otherCanSource = canSource();
                    linkDirectionPreferenceProvider = () =>
                    {
                        if (otherCanSink && otherCanSource)
                        {
                            float pointerY = connectionHandler.StartView.GetLinkAnchorPosition(asSource: false).Y;
                            if ((inputs ? Bounds.Top : Bounds.Bottom) > pointerY)
                                return TempLinkDirection.Down;
                            else
                                return TempLinkDirection.Up;
                        }
                        else if (!otherCanSource)
                            return TempLinkDirection.Up;
                        else
                            return TempLinkDirection.Down;
                    };
                    return otherCanSink || otherCanSource;
                default:
                    return false;
            }

            // Top-edge sinks must fit inside the region's own patch. Bottom-edge sinks must fit in
            // the parent patch and must not come from inside this region.
            bool canSink()
            {
                if (!inputs)
                {
                    return clickedHub.CanBeSink(Region.ParentPatch) && !clickedHub.IsDescendantOf(Region);  // outputs and adding new backsinks - backwards
                }
                else
                    return clickedHub.CanBeSink(Region.SinglePatch);  // inputs and originating backsources - backwards
            }
            // Sources mirror the sinks: for the bottom edge they must fit the region's own patch,
            // and for the top edge the parent patch, again excluding hubs inside this region.
            bool canSource()
            {
                if (!inputs)
                    return clickedHub.CanBeSource(Region.SinglePatch);  // outputs and originating backsinks - backwards
                else
                    return clickedHub.CanBeSource(Region.ParentPatch) && !clickedHub.IsDescendantOf(Region);  // inputs and adding new backsources - forward
            }
        }

        /// <summary>
        /// Applies a rename and its explicit type parameters to the single patch, then syncs view
        /// and model on every keystroke. Only a history-bound change records the solution and
        /// tracks the pre-edit inner canvas in the session. It then clears the captured pre-edit
        /// node.
        /// </summary>
        void HandleNameLabelChanged(NameVersionAndTypeParameters newName, bool addToHistory)
        {
            if (regionBeforeNameChange is null)
                regionBeforeNameChange = Region;

            var renamed = Region.WithName(newName.Name);
            // The type parameters are set on the renamed node's patch, so both changes land in one
            // solution.
            var solution = renamed.WithSinglePatch(renamed.SinglePatch.WithExplicitTypeParameters(newName.TypeParameters)).Solution;
            solution = CanvasView.SyncViewAndModel(solution, true, false);

            if (addToHistory)
            {
                if (regionBeforeNameChange.InnerCanvas != null)
                    CanvasView.Session.EnsureTracked(regionBeforeNameChange.InnerCanvas);
                regionBeforeNameChange = null;
                solution.MakeCurrent(Msg.UiCode);
            }

            Invalidate(false);
            CanvasView.RequestUpdateSceneAndDraw(false);
        }

        /// <summary>
        /// Unlike renaming, the new category is applied to the node captured when the edit began,
        /// not to the current Region. Intermediate edits are synced but not made current.
        /// </summary>
        void HandleCategoryLabelChanged(Category newCategory, bool addToHistory)
        {
            if (regionBeforeNameChange is null)
                regionBeforeNameChange = Region;

            var solution = regionBeforeNameChange.WithCategory(newCategory).Solution;
            solution = CanvasView.SyncViewAndModel(solution, true, false);

            if (addToHistory)
            {
                regionBeforeNameChange = null;
                solution.MakeCurrent(Msg.UiCode);
            }

            CanvasView.RequestUpdateSceneAndDraw(false);
        }

        #endregion

        #region Inspektor
        /// <summary>
        /// The inspektor opens to the right of the body, at its top.
        /// </summary>
        public override PointF InspektorPosition()
        {
            return new PointF(FNewBounds.Width + VC.LabelOffset, 0);
        }

        /// <summary>
        /// Only definitions get entries: an Is Generic toggle, a Show Category toggle for operation
        /// definitions, and a Set Category bang. For the category toggle, the node definition
        /// symbol's setting is used when there is one; otherwise the node's own value, with false
        /// when unset.
        /// </summary>
        public override void PopulateInspektor(InspektorView inspektor)
        {
            base.PopulateInspektor(inspektor);
            var nodedef = Node.GetSymbol() as INodeDefinitionSymbol;

            if (Region.IsAnyDefinition)
            {
                var fs = Styles.Instance.Catalog(".font.iobox-font");
                var s = Styles.Instance.Catalog(".font.iobox");

                {
                    var editor = EditorFactory.GetEditor(CanvasView, this, Region.IsGeneric, typeof(bool));
                    editor.ValueChanged += DefinitionIsGeneric_ValueChanged;
                    editor.Style = s;
                    editor.FontStyle = fs;
                    inspektor.AddEntry(editor, "Is Generic");
                }

                if (Region.IsAnyOperationDefinition)
                {
                    bool s2 = nodedef == null ? Region.ShowCategoryOfNodeDefinition ?? false : nodedef.ShowCategory;
                    var editor = EditorFactory.GetEditor(CanvasView, this, s2, typeof(bool));
                    editor.ValueChanged += OperationShowCategory_ValueChanged;
                    editor.Style = s;
                    editor.FontStyle = fs;
                    inspektor.AddEntry(editor, "Show Category on Node");
                }

                {
                    // The bool editor is switched to bang mode, so it reports true only when
                    // pressed; EditCategory_ValueChanged ignores false.
                    var editor = EditorFactory.GetEditor(CanvasView, this, false, typeof(bool));
                    (editor as BoolEditor).ButtonMode = ButtonModeEnum.Bang;
                    editor.ValueChanged += EditCategory_ValueChanged;
                    editor.Style = s;
                    editor.FontStyle = fs;
                    inspektor.AddEntry(editor, "Set Category");
                }
            }

        }

        private void EditCategory_ValueChanged(object sender, ValueChangedEventArgs e)
        {
            // A press opens category editing in the name view and closes the inspektor so the
            // editor can be reached.
            if ((bool)e.Value == true)
            {
                FNameAndCategory.EditCategory();
                CanvasView.HideInspektor();
            }
        }

        /// <summary>
        /// Every value change is synced into the view at once, but only history-bound changes
        /// become the current solution. The handlers below follow the same pattern.
        /// </summary>
        void DefinitionIsGeneric_ValueChanged(object sender, ValueChangedEventArgs e)
        {
            var node = Region.WithIsGeneric((bool)e.Value);
            var sln = CanvasView.SyncViewAndModel(node.Solution, true, true);
            if (e.AddToHistory)
                sln.MakeCurrent(Msg.UiCode);
        }

        void OperationShowCategory_ValueChanged(object sender, ValueChangedEventArgs e)
        {
            var node = Region.WithShowCategoryOfNodeDefinition((bool)e.Value);
            var sln = CanvasView.SyncViewAndModel(node.Solution, true, true);
            if (e.AddToHistory)
                sln.MakeCurrent(Msg.UiCode);
        }

        void TypeKnownTypeStructure_ValueChanged(object sender, ValueChangedEventArgs e)
        {
            var node = Region.WithStructureOfTypeDefinition((KnownTypeStructure)e.Value);
            var sln = CanvasView.SyncViewAndModel(node.Solution, true, true);
            if (e.AddToHistory)
                sln.MakeCurrent(Msg.UiCode);
        }

        void TypeAnnotation_ValueChanged(object sender, ValueChangedEventArgs e)
        {
            var node = Region.WithTypeAnnotation((TypeReference)e.Value);
            var sln = CanvasView.SyncViewAndModel(node.Solution, true, true);
            if (e.AddToHistory)
                sln.MakeCurrent(Msg.UiCode);
        }

        #endregion

        #region Store settings
        /// <summary>
        /// Writes FNewBounds back to the node, with the flag set when ImplicitBounds is null, that
        /// is, when neither content nor border control points size the region.
        /// </summary>
        internal override Element StoreSettings(Element e)
        {
            var newNode = (e as Node).WithBounds(FNewBounds, !ImplicitBounds.HasValue);
            e = (newNode);
            return e;
        }
        #endregion

        #region GetBorders

        /// <summary>
        /// Resize borders come from the body rectangle alone, so the labels cannot be dragged to
        /// resize.
        /// </summary>
        internal override void GetBorders(PointF location, out ResizeHorizontal h, out ResizeVertical v, out PointF anchorPoint)
        {
            GetBorders(FNewBounds, location, out h, out v, out anchorPoint);
        }

        /// <summary>
        /// After the region itself, every node or region view inside it is brought forward, so the
        /// contents stay drawn above the region body.
        /// </summary>
        public override void MoveToFront()
        {
            base.MoveToFront();
            var nodeOrRegionViews = CollectElementViewsForConvexHull().Where(v => v is NodeOrRegionView);
            foreach (var item in nodeOrRegionViews)
            {
                item.MoveToFront();
            }
        }
        #endregion
        #region GetNodeType

        /// <summary>
        /// Definitions get one letter plus a tooltip and, except interfaces, a help link. Other
        /// regions show their name, and an "If" region gets a second line with the name of the
        /// source linked to its "Condition" input, or "?" when nothing is linked. Delegates are
        /// labeled "D" last, overriding everything else.
        /// </summary>
        void GetRegionType(Node region, out string type, out string tooltip, out string helpUrl)
        {
            type = region.Name.NamePart;
            tooltip = "";
            helpUrl = "";

            switch (region.Kind)
            {
                case ElementKind.OperationDefinition:
                    type = "O";
                    tooltip = Tooltips.OperationDefinitionLabel;
                    helpUrl = HelpUrls.Operation;
                    break;
                case ElementKind.InterfaceDefinition:
                    type = "I";
                    tooltip = Tooltips.InterfaceDefinitionLabel;
                    break;
                case ElementKind.ClassDefinition:
                    type = "C";
                    tooltip = Tooltips.ClassDefinitionLabel;
                    helpUrl = HelpUrls.Class;
                    break;
                case ElementKind.RecordDefinition:
                    type = "R";
                    tooltip = Tooltips.RecordDefinitionLabel;
                    helpUrl = HelpUrls.Record;
                    break;
                case ElementKind.ContainerDefinition:
                    type = "P";
                    tooltip = Tooltips.ContainerDefinitionLabel;
                    helpUrl = HelpUrls.Process;
                    break;
                case ElementKind.ForwardDefinition:
                    type = "F";
                    tooltip = Tooltips.ForwardDefinitionLabel;
                    helpUrl = HelpUrls.Forward;
                    break;
                case ElementKind.EnumSetDefinition:
                case ElementKind.EnumDefinition:
                default:
                    if (region.Name == "If")
                    {
                        var conditionInput = region.Inputs.FirstOrDefault(p => p.Name == "Condition");
                        if (conditionInput != null)
                        {
                            Link l = conditionInput.Links.FirstOrDefault();
                            if (l == null)
                                type = "If\n?";
                            else
                                type = "If\n" + l.Source.Name;
                        }
                    }
                    break;
            }
            if (region.IsDelegate)
            {
                type = "D";
            }
        }
        #endregion

        #region Pick Mechanics

        /// <summary>
        /// For alignment, the whole footprint, inflated, is tested against the normal pick area.
        /// For resizing, the point must hit the resize ring and no pin, so pins win over the
        /// border. Otherwise only the label border is pickable; the body interior is not.
        /// </summary>
        public override bool IntersectsWith(PickData pickData)
        {
            RectangleF pickArea = pickData.DataHubPickAreaW;
            
            if (pickData.Reason == PickyReason.Alignment)
            {
                return InflatedBounds(pickData.Inflated).IntersectsWith(pickData.NormalPickAreaW);
            }

            if (pickData.Reason == PickyReason.Resize)
            {
                if (!IntersectsWithResizeArea(pickArea)) 
                {
                    return false;
                }

                var pickPinData = pickData.WithOutReason();
                return !PinViews.Any(pv => pv.IntersectsWith(pickPinData));
            }

            bool result = FLabelBorder?.IntersectsWith(pickArea) ?? false;

            return result;
        }

        public RectangleF InflatedBounds(float i)
        {
            var result = Bounds;
            result.Inflate(i, i);
            return result;
        }

        /// <summary>
        /// Always true, so picking also tests child views such as the pins.
        /// </summary>
        protected override bool IntersectsWithChildren(PickData pickData)
        {
            // Include pins into picking
            return true;
        }
        /// <summary>
        /// Works only for kinds that built a name view, namely definitions and delegates.
        /// </summary>
        public void EditLabel()
        {
            FNameAndCategory.EditLabel();
        }

        #endregion
    }
}
