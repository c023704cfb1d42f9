/*
 * Draws a region or definition node on the patch canvas as a rectangle body with a type label on
 * its left. Depending on the region's kind it also carries a name-and-category editor, a generic
 * toggle, a signature or canvas label, pin bars above and below, and paired splicer, accumulator
 * and border bars. SetModel rebuilds the kind-specific child views when the definition kind
 * changes, then refreshes labels and hands the model to every bar. DoUpdateLayout derives
 * FNewBounds from explicit bounds, contained element bounds and border control points, and
 * DoUpdateShapeAndStructure then places the body, bars and labels and snaps control points to the
 * top and bottom edges. Name, category and generic edits build a new solution through the node's
 * With methods, sync it with the canvas and make it current only when it goes into history.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Drawing;
using System.Drawing.Drawing2D;

using VL.Model;
using VL.HDE.PatchEditor.Editors;
using VL.Core.Viewer;
using VL.Core.Viewer.GraphicalEditor;
using VL.Core.Viewer.PiccoloEditor;

using VL.Core;
using VL.Lang.Symbols;
using System.Collections.Immutable;

using static VL.Core.Viewer.Constants;

namespace VL.Lang.View
{
    public class RegionView : NodeOrRegionView
    {
        /// <summary>
        /// Toggle that exists only for operation definitions. Its State starts from
        /// Region.IsGeneric and clicks write the state back to the model. It is created in SetModel
        /// and unhooked and disposed in ClearDynamicElements.
        /// </summary>
        StringButton FGenericButton;
        /// <summary>
        /// Always present. Its text comes from GetRegionType, and it is right-aligned and placed at
        /// negative X so that it ends where the body begins.
        /// </summary>
        StringEditor FRegionTypeLabel;

        /// <summary>
        /// Created only for definitions and delegates. It owns the signature as a child body, so
        /// the signature moves with it.
        /// </summary>
        NameAndCategoryView FNameAndCategory;
        /// <summary>
        /// Rectangle that outlines the label area. It is recreated on every kind change and
        /// parented under the name editor when one exists, otherwise under Body.
        /// </summary>
        IRectangle FLabelBorder;
        CanvasLabelView FCanvasLabel;

        /// <summary>
        /// The three flags record whether the matching bar bodies are currently children of Body.
        /// Their setters compare against them so that a bar is never added or removed twice.
        /// </summary>
        bool FHasSplicerBar;
        bool FHasAccumBar;
        bool FHasBorderBar;
        bool FMouseOver;
        /// <summary>
        /// Height of every region bar, set once in the constructor. If the legacy loop pin height
        /// were 10, bars would be 15 high.
        /// </summary>
        int FRegionBarHeight;

        /// <summary>
        /// Lazily filled by Views. SetModel clears FViewsCached so that dynamic views created or
        /// replaced there show up in the next enumeration.
        /// </summary>
        List<View> ViewCache = new List<View>();
        bool FViewsCached;

        /// <summary>
        /// Last definition kind for which the dynamic label views were built. SetModel tears them
        /// down and rebuilds them only when the region's kind maps to a different value.
        /// </summary>
        NodeDefinitionKind FNodeDefinitionKind = NodeDefinitionKind.Duty;

        // Contains views which are not part of this region
        IEnumerable<ElementView> FTemporaryElementViews;

        /// <summary>
        /// The region rectangle in canvas coordinates, without labels. It drives Position and Size,
        /// hit tests and resizing, and StoreSettings writes it back into the model.
        /// </summary>
        RectangleF FNewBounds;

        /// <summary>
        /// Set by ComputeContentBounds to the filtered element views it measured.
        /// </summary>
        IEnumerable<ElementView> FContentViews;
        /// <summary>
        /// Both caches are keyed on the region's Green value. Their compute methods are
        /// ComputeContentBounds and ComputeBorderBounds.
        /// </summary>
        CacheForKey<ContentBounds> ContentBoundsCache;
        CacheForKey<RectangleF?> BorderBoundsCache;
        /// <summary>
        /// True when the parent canvas has not had its borders checked. IdealBounds consumes it on
        /// its first call and resets it, so that path runs once per view.
        /// </summary>
        bool FFixBorders;
        bool FIsScript;

        // Used to restore the region before a label change
        Node regionBeforeNameChange;

        /// <summary>
        /// Order matters here: all bars exist before Model is assigned, because SetModel toggles
        /// the Has flags (which add bar bodies) and assigns each bar's model. DoUpdateStyle runs
        /// afterwards because it reads Region and styles FLabelBorder.
        /// </summary>
        public RegionView(CanvasView canvasView, CompoundView parentView, Node region) : base(canvasView, parentView)
        {
            FFixBorders = !region.ParentCanvas.Green.BordersChecked;
            FIsScript = region.IsScript();

            // The lambdas read Region at call time, so the caches follow later model changes
            // instead of the region passed in here.
            ContentBoundsCache = new CacheForKey<ContentBounds>(() => Region.Green, ComputeContentBounds);
            BorderBoundsCache = new CacheForKey<RectangleF?>(() => Region.Green, ComputeBorderBounds);

            Body = CanvasEditor.CreateRectangle();
            CanvasEditor.RegionRoot.Add(Body);

            FRegionTypeLabel = new StringEditor(CanvasView, this, "");
            FRegionTypeLabel.HorizontalValuePadding = 2;
            FRegionTypeLabel.VerticalValuePadding = 2;
            FRegionTypeLabel.VerticalValueAlignment = VL.HDE.PatchEditor.Editors.VerticalAlignment.Middle;
            FRegionTypeLabel.HorizontalValueAlignment = VL.HDE.PatchEditor.Editors.HorizontalAlignment.Right;
            Body.Add(FRegionTypeLabel.Body);
            
            // The extra 5 pixels make a bar taller than the legacy loop pin. FHalfRegionBarHeight
            // and the halfHeight in DoUpdateShapeAndStructure are both derived from this value.
            FRegionBarHeight = CLegacyPinInLoopSize.Height + 5;
            // Only the two pin bars are added to Body right away. The splicer, accumulator and
            // border bars get attached later by the HasSplicerBar, HasAccumBar and HasBorderBar
            // setters, according to the region's supported border control points.
            PinBarIn = new PinBarView(canvasView, this, CNodePinSize, false, true);
            SplicerBarIn = new RegionBarView(canvasView, this, region, ControlPointKind.Splicer, Alignment.Start);
            SplicerBarOut = new RegionBarView(canvasView, this, region, ControlPointKind.Splicer, Alignment.End);
            AccumulatorBarIn = new RegionBarView(canvasView, this, region, ControlPointKind.Accumulator, Alignment.Start);
            AccumulatorBarOut = new RegionBarView(canvasView, this, region, ControlPointKind.Accumulator, Alignment.End);
            BorderBarIn = new RegionBarView(canvasView, this, region, ControlPointKind.VerticalBarAccessXY, Alignment.Start);
            BorderBarOut = new RegionBarView(canvasView, this, region, ControlPointKind.VerticalBarAccessXY, Alignment.End);
            PinBarOut = new PinBarView(canvasView, this, CNodePinSize, true, true);

            Body.Add(PinBarIn.Body);
            Body.Add(PinBarOut.Body);

            Model = region;

            DoUpdateStyle();

            // FNewBounds is read here to give the new view its initial placement.
            Position = FNewBounds.Location;
            Size = FNewBounds.Size;
            if (FNameAndCategory != null)
                FLabelBorder.Position = FNameAndCategory.Body.Position;
            // Puts the type label's right edge on the body's left edge at the top.
            FRegionTypeLabel.Position = new PointF(-FRegionTypeLabel.Size.Width,0);
        }

        public IRectangle RectBody => Body as IRectangle;

        public PinBarView PinBarIn { get; protected set; }

        public RegionBarView SplicerBarIn { get; protected set; }

        public RegionBarView SplicerBarOut { get; protected set; }

        public RegionBarView AccumulatorBarIn { get; protected set; }

        public RegionBarView AccumulatorBarOut { get; protected set; }

        public RegionBarView BorderBarIn { get; protected set; }

        public RegionBarView BorderBarOut { get; protected set; }

        public PinBarView PinBarOut { get; protected set; }

        public SignatureView FSignature { get; protected set; }

        /// <summary>
        /// Returns the base views followed by the cached child views, including every pin view of
        /// both pin bars. AddIfNotNull skips the kind-specific views that plain regions lack.
        /// </summary>
        public override IEnumerable<View> Views
        {
            get
            {
                if (!FViewsCached)
                {
                    ViewCache = new List<View>(16);
                    ViewCache.AddIfNotNull(FGenericButton);
                    ViewCache.AddIfNotNull(FNameAndCategory);
                    ViewCache.AddIfNotNull(FSignature);
                    ViewCache.AddIfNotNull(FCanvasLabel);
                    ViewCache.Add(FRegionTypeLabel);
                    ViewCache.AddRange(PinBarIn.PinViews);
                    ViewCache.AddRange(PinBarOut.PinViews);
                    ViewCache.Add(PinBarIn);
                    ViewCache.Add(PinBarOut);
                    ViewCache.Add(SplicerBarIn);
                    ViewCache.Add(SplicerBarOut);
                    ViewCache.Add(AccumulatorBarIn);
                    ViewCache.Add(AccumulatorBarOut);
                    ViewCache.Add(BorderBarIn);
                    ViewCache.Add(BorderBarOut);

                    FViewsCached = true;
                }

                return base.Views.Concat(ViewCache);
            }
        }

        /// <summary>
        /// Views from elsewhere that should count toward this region's hull, for example while
        /// something is dragged over it. The shape is invalidated only when a different sequence
        /// instance is assigned.
        /// </summary>
        public IEnumerable<ElementView> TemporaryElementViews
        {
            get { return FTemporaryElementViews; }
            set
            {
                if (value != FTemporaryElementViews)
                {
                    FTemporaryElementViews = value;
                    InvalidateShape(false);
                }
            }
        }

        /// <summary>
        /// The bare region rectangle. Unlike Bounds, it leaves out the label area.
        /// </summary>
        public RectangleF HitArea
        {
            get { return FNewBounds; }
        }

        public override Point TooltipLocation
        {
            // Anchors the tooltip at the bottom-left corner of the type label, in global
            // coordinates.
            get { return new PointF(FRegionTypeLabel.GlobalBounds.X, FRegionTypeLabel.GlobalBounds.Y + FRegionTypeLabel.GlobalBounds.Height).ToPoint(); }
        }

        /// <summary>
        /// Write-only. Adding or removing both splicer bodies keeps bars of unsupported kinds from
        /// being drawn or picked.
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
        /// Same pattern as HasSplicerBar, for the accumulator bar pair.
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
        /// Same pattern as HasSplicerBar, for the border access bar pair.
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

        public bool MouseOver
        {
            get { return FMouseOver; }
            set { if (FMouseOver != value) { FMouseOver = value; } }
        }

        /// <summary>
        /// Forwards selection to the canvas label, so type definitions highlight their label
        /// together with the body.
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

        /// <summary>
        /// Rounds the half height, so a bar height of 15 gives 8 here, whereas the integer division
        /// in DoUpdateShapeAndStructure gives 7.
        /// </summary>
        int FHalfRegionBarHeight { get { return (int)Math.Round(FRegionBarHeight / 2f); } }

        /// <summary>
        /// Runs on every model assignment. It restores patch views, picks the initial bounds,
        /// rebuilds the kind-specific views if the kind changed, refreshes definition labels,
        /// toggles the bars and passes the model to each bar. Finally it marks the child view cache
        /// stale.
        /// </summary>
        protected override void SetModel(Element oldValue, Element value)
        {
            base.SetModel(oldValue, value);

            // Child patch views are kept only when the region has no master patch with a canvas.
            // Existing views are matched to patches: missing ones are created and registered with
            // the canvas, and matched ones get the new model.
            if (!Region.HasMasterPatchWithCanvas())
                ModelRestoreNodes.RestoreViews(Compound.Children.OfType<Patch>(), ref PatchViews, m => CanvasView.AddViewToMapAndRecording(new PatchView(CanvasView, this, m)), v => v.Patch, (v, m) => { v.Model = m; });

            // A node with empty stored bounds gets bounds computed from its contents and label.
            // Otherwise the stored bounds are used as they are.
            FNewBounds = (Node.Bounds == Rectangle2.Empty)
                ? CompleteBounds()
                : (RectangleF)Node.Bounds;

            // label
            FRegionTypeLabel.Value = GetRegionType(Region);

            // create specific label editor and/or region bars for an operation region
            var borderControlPoints = Region.SupportedBorderControlPoints;
            // Rebuilding happens only on a kind change, so repeated SetModel calls for the same
            // kind keep the existing editors, button and signature.
            if (NodeKindHelper.ToNodeDefinitionKind(Region.Kind) != FNodeDefinitionKind)
            {
                FNodeDefinitionKind = NodeKindHelper.ToNodeDefinitionKind(Region.Kind);

                ClearDynamicElements();

                if (Region.IsAnyDefinition || Region.IsDelegate)
                {
                    // create name and category editor
                    FNameAndCategory = new NameAndCategoryView(CanvasView, this, 30, 8, UserInputPurpose.AddOrRenameRegion);
                    FNameAndCategory.NameChanged = HandleNameLabelChanged;
                    FNameAndCategory.CategoryChanged = HandleCategoryLabelChanged;

                    // Only operation definitions get the generic toggle. Its tooltip reads the
                    // button state on every request, so it matches the current state.
                    if (Region.IsOperationDefinition)
                    {
                        FGenericButton = new StringButton(CanvasView, CanvasView, "");
                        FGenericButton.State = Region.IsGeneric;
                        FGenericButton.Clicked += GenericButtonClicked;
                        FGenericButton.HorizontalValueAlignment =
                        VL.HDE.PatchEditor.Editors.HorizontalAlignment.Center;
                        FGenericButton.HorizontalValuePadding = 2;
                        FGenericButton.VerticalValuePadding = 2;
                        FGenericButton.Tooltip = () => FGenericButton.State ? Tooltips.GenericToggleIsOn : Tooltips.GenericToggleIsOff;
                        Body.Add(FGenericButton.Body);
                    }

                    // a type and comp definition gets a canvas label not a signature
                    if (Region.IsAnyTypeDefinition)
                    {
                        var container = Region.MasterPatchCanvas();
                        FCanvasLabel = new CanvasLabelView(CanvasView, CanvasView, Body, container);
                    }
                    else if (Region.IsOperationDefinition || Region.IsDelegate)
                    {
                        FSignature = new SignatureView(CanvasView, this, Region.SinglePatch, false);
                        FNameAndCategory.Body.Add(FSignature.Body);
                    }

                    // label
                    Body.Add(FNameAndCategory.Body);
                }

                // The label border is recreated after each rebuild and parented under the name
                // editor when one exists, otherwise under Body.
                FLabelBorder = CanvasEditor.CreateRectangle();

                if (FNameAndCategory != null)
                    FNameAndCategory.Body.Add(FLabelBorder);
                else
                    Body.Add(FLabelBorder);
            }

            // update definition label
            if (Region.IsAnyDefinition || Region.IsDelegate)
            {
                FNameAndCategory.Name = Region.Name;
                if (Region.IsDelegate)
                {
                    // A delegate is labelled after the sink of the first link from its
                    // "Functionality" output, or "Delegate" when that output is unlinked. Without
                    // such an output the region name stays.
                    var functionalityOutput = Region.Outputs.FirstOrDefault(p => p.Name == "Functionality");
                    if (functionalityOutput != null)
                    {
                        var link = functionalityOutput.Links.FirstOrDefault();
                        FNameAndCategory.Name = (link != null) ? link.Sink.Name : "Delegate";
                    }
                    FNameAndCategory.ShowCategory = false;
                }
                else
                {
                    // While the user edits the category, its visibility is left unchanged so the
                    // open editor is not hidden.
                    if (!FNameAndCategory.CategoryIsBeingEdited)
                        FNameAndCategory.ShowCategory = Region.CategoryIsSetManually;
                    FNameAndCategory.CategoryName = Region.Category.ToString();
                }


                Invalidate();

                // The signature gets the first internal patch only once patch views exist for this
                // region.
                if (Region.IsOperationDefinition || Region.IsDelegate)
                {
                    // assign patch model to signature
                    if (PatchViews.Any())
                        FSignature.Model = Region.InternalPatches.FirstOrDefault();
                }

                // The container can be either the containing type or module. Can't be the assembly, so we will always have a label.
                var container = Region.GetDefiningCanvas();
                if (container != null && FCanvasLabel != null)
                    FCanvasLabel.Model = container;
            }

            // fill region bar views with connecting points
            HasSplicerBar = borderControlPoints.HasFlag(ControlPointKind.Splicer);
            HasAccumBar = borderControlPoints.HasFlag(ControlPointKind.Accumulator);
            HasBorderBar = borderControlPoints.HasFlag(ControlPointKind.VerticalBarAccessXY);

            PinBarIn.Model = value;
            PinBarOut.Model = value;
            SplicerBarIn.Model = value;
            SplicerBarOut.Model = value;
            AccumulatorBarIn.Model = value;
            AccumulatorBarOut.Model = value;
            BorderBarIn.Model = value;
            BorderBarOut.Model = value;

            // The child view list may now be stale, so Views rebuilds it on the next read.
            FViewsCached = false;
        }

        public Node Node
        {
            get { return Model as Node; }
        }

        public Node Region
        {
            get { return Model as Node; }
        }

        /// <summary>
        /// Bounds that cover every content element view plus the label area. This is used when the
        /// node has no stored bounds.
        /// </summary>
        RectangleF CompleteBounds()
        {
            return CollectElementViewsForConvexHull().Select(ev => ev.Bounds).Concat(LabelBounds.YieldReturn()).GetBounds();
        }

        public override RectangleF Bounds
        {
            // Includes the label area, which sits partly outside the region rectangle (to the left
            // or above).
            get { return RectangleF.Union(FNewBounds, LabelBounds); }
        }

        /// <summary>
        /// Starts from the type label. For definitions it adds the label border, then adds the
        /// signature and the name editor whenever they exist.
        /// </summary>
        public RectangleF LabelBounds
        {
            get
            {
                RectangleF labelBounds = FRegionTypeLabel.GlobalBounds;
                if (Region.IsAnyDefinition)
                {
                    if (FLabelBorder != null)
                        labelBounds = RectangleF.Union(labelBounds, FLabelBorder.GlobalBounds);
                }
                if (FSignature != null)
                    labelBounds = RectangleF.Union(labelBounds, FSignature.Bounds);
                if (FNameAndCategory != null)
                    labelBounds = RectangleF.Union(labelBounds, FNameAndCategory.Bounds);

                return labelBounds;
            }
        }

        /// <summary>
        /// Measures the content while ignoring border control points and temporary control points.
        /// Elements are split into in/out control points (those referencing a Pin) and all others.
        /// The others are inflated by halfIncreaseOfPinView plus 10 horizontally and by 20
        /// vertically. In/out points use plain bounds when other elements exist, otherwise
        /// GetMinBounds. They get another 10 margin only for regions with border points,
        /// definitions and delegates. PumpItUp marks the single-element case.
        /// </summary>
        ContentBounds ComputeContentBounds()
        {
            float halfIncreaseOfPinView = (float)Math.Round((CProxyPinSize.Width - CNodePinSize.Width) / 2f);
            float leftAndRightMargin = 10;
            float topAndBottomMargin = 10;
            float yInflate = 10;

            var elements = CollectElementViewsForConvexHull()
                .Where(ev => (ev as ControlPointView)?.ControlPoint.IsBorderControlPoint != true)
                .Where(ev => !CanvasView.IsTempControlPointView(ev));

            FContentViews = elements;
            if (elements.Any())
            {
                // elements directly connected to inputs/outputs
                var inOutElements = elements.Where(ev => (ev as ControlPointView)?.ControlPoint.ReferencedHub is Pin);

                // elements not connected inputs/outputs
                elements = elements.Except(inOutElements);

                // compute bounds of special elements, ie everything which is not directly connected to an input or output
                var specialElementsBounds = elements.Select(ev => ev.Bounds).Where(r => r != RectangleF.Empty).GetBounds();

                // inflate to include a margin and put into extra var
                if (elements.Any())
                {
                    // Example with one node at (100,100,40,20): top moves to 80 and height becomes
                    // 60, and each side grows by halfIncreaseOfPinView plus 10.
                    specialElementsBounds.Inflate(halfIncreaseOfPinView + leftAndRightMargin, yInflate + topAndBottomMargin);
                }

                // With no other content, each pin control point is stretched toward the region
                // interior so the region still gets some height.
                var inOutElementsBounds = elements.Any()
                    ? inOutElements.Select(ev => ev.Bounds).Where(r => r != RectangleF.Empty).GetBounds()
                    : inOutElements.Select(ev => GetMinBounds(ev, yInflate + topAndBottomMargin)).Where(r => r != RectangleF.Empty).GetBounds();

                // Only if we have border points: Add a margin around the in/out elements.
                // taking into account the height of the pin view makes super complicated code and doesn't give good results at all.
                if (inOutElements.Any())
                {
                    if (Region.SupportedBorderControlPoints != ControlPointKind.None || Region.IsAnyDefinition || Region.IsDelegate)
                        inOutElementsBounds.Inflate(leftAndRightMargin, topAndBottomMargin);
                }

                // Empty rectangles are dropped before combining, so a missing group does not pull
                // the result toward the origin.
                var contentBounds = new[] { specialElementsBounds, inOutElementsBounds }.Where(r => r != RectangleF.Empty).GetBounds();

                return new ContentBounds
                {
                    Bounds = contentBounds,
                    PumpItUp = inOutElements.Count() + elements.Count() == 1
                };
            }

            return new ContentBounds
            {
                Bounds = null
            };
        }

        /// <summary>
        /// Stretches a control point that references a pin by the margin plus its own height. An
        /// input grows downward and an output grows upward; any other element is returned
        /// unchanged. Example: bounds (0,0,10,6) with margin 20 gives 26. An input then spans
        /// 0..26, and an output spans -20..6.
        /// </summary>
        RectangleF GetMinBounds(ElementView ev, float borderMargin)
        {
            var result = ev.Bounds;
            borderMargin += result.Height;
            if ((ev as ControlPointView)?.ControlPoint.ReferencedHub is Pin pin)
            {
                if (pin.IsInput)
                    result = RectangleF.FromLTRB(result.Left, result.Top, result.Right, Math.Max(result.Bottom, result.Top + borderMargin));
                else
                    result = RectangleF.FromLTRB(result.Left, Math.Min(result.Top, result.Bottom - borderMargin), result.Right, result.Bottom);
            }
            return result;
        }

        ContentBounds ContentBounds { get { return ContentBoundsCache.Value; } }

        /// <summary>
        /// Builds bounds from border control points. Left and right come from the extreme edges.
        /// The top is the smallest centre Y of top-aligned points minus half a bar height, and the
        /// bottom is the largest centre Y of the other points plus half a bar height. Every border
        /// point falls into one of the two groups, so at least one of topV and bottomV is set. A
        /// missing side is placed MinimumRegionSize.Height away from the side that exists.
        /// </summary>
        RectangleF? ComputeBorderBounds()
        {
            var halfHeight = FHalfRegionBarHeight;
            var borderInflation = 10;

            var borders = CollectElementViewsForConvexHull().Where(ev => (ev as ControlPointView)?.ControlPoint.IsBorderControlPoint ?? false);
            if (borders.Any())
            {
                var left = borders.Min(ev => ev.Bounds.Left);
                var right = borders.Max(ev => ev.Bounds.Right);

                float? topV = null, bottomV = null;
                foreach (var cpv in borders)
                {
                    if (cpv.Model.IsTopAlignedHub())
                        topV = topV == null ? cpv.Center.Y : Math.Min(topV.Value, cpv.Center.Y);
                    else
                        bottomV = bottomV == null ? cpv.Center.Y : Math.Max(bottomV.Value, cpv.Center.Y);
                }

                // Example: top points centred at y 50 and bottom points at y 200, with half height
                // 8, give top 42 and bottom 208. With only the top point, the bottom becomes 50
                // plus the minimum height.
                var inRange = topV ?? bottomV.Value;
                var topm = topV - halfHeight ?? inRange - MinimumRegionSize.Height;
                var bottomm = bottomV + halfHeight ?? inRange + MinimumRegionSize.Height;

                // X moves left by 10 and the width grows by 10, so only the left edge gets the
                // margin and the right edge stays at the rightmost border.
                var rect = new RectangleF(left - borderInflation, topm, right - left + borderInflation, bottomm - topm);

                return rect;
            }

            return null;
        }
        RectangleF? BorderBounds { get { return BorderBoundsCache.Value; } }

        /// <summary>
        /// Grows the rectangle symmetrically up to MinimumRegionSize and keeps its centre. A null
        /// input stays null. Example: 40x20 with a 100x50 minimum is inflated by 30 and 15, which
        /// gives 100x50.
        /// </summary>
        RectangleF? pump(RectangleF? contentbounds)
        {
            if (contentbounds != null)
            {
                var bounds = contentbounds.Value;
                bounds.Inflate((Math.Max(bounds.Width, MinimumRegionSize.Width) - bounds.Width) / 2f,
                               (Math.Max(bounds.Height, MinimumRegionSize.Height) - bounds.Height) / 2f);
                return bounds;
            }
            return null;
        }

        /// <summary>
        /// Without borders it returns the content bounds, enlarged to the minimum size only when
        /// there is exactly one element. With borders but no content it returns the border bounds.
        /// With both, it returns their union. Null means the region has nothing to measure.
        /// </summary>
        RectangleF? ImplicitBounds
        {
            get
            {
                var contentBounds = ContentBounds;
                if (contentBounds.Bounds == null || BorderBounds == null)
                {
                    // no boders found
                    if (BorderBounds == null)
                    {
                        if (!contentBounds.PumpItUp)
                            return contentBounds.Bounds;

                        return pump(contentBounds.Bounds);
                    }
                    else
                        return BorderBounds;
                }

                // content and borders found -> fit to both
                var contentBoundsValue = (RectangleF)contentBounds.Bounds;
                return RectangleF.Union(contentBoundsValue, BorderBounds.Value);
            }
        }

        /// <summary>
        /// The first call, while FFixBorders is set, returns the explicit bounds alone, or the
        /// implicit bounds when there are none. Later calls return the union of explicit and
        /// implicit bounds, or whichever one exists, or null.
        /// </summary>
        RectangleF? IdealBounds
        {
            get
            {
                // Fix borders, but only once per model!
                if (FFixBorders)
                {
                    FFixBorders = false;
                    var eBounds = Region.ExplicitBounds
                               ?? (Rectangle2?)ImplicitBounds;

                    return eBounds == null
                        ? (RectangleF?)null
                        : (RectangleF)eBounds;
                }

                var eb = Region.ExplicitBounds;
                if (eb == null || ImplicitBounds == null)
                    return ImplicitBounds ?? (Region.ExplicitBounds == null
                        ? (RectangleF?)null
                        : (RectangleF)Region.ExplicitBounds);

                var explicitBounds = (RectangleF)Region.ExplicitBounds;
                return RectangleF.Union(explicitBounds, (RectangleF)ImplicitBounds);
            }
        }

        /// <summary>
        /// The rectangle body is resized only on a real change before the base size is stored.
        /// </summary>
        public override SizeF Size
        {
            set
            {
                if (RectBody.Size != value)
                    RectBody.Size = value;
                base.Size = value;
            }
        }

        /// <summary>
        /// The resize zone is a ring from 2 pixels outside the region to 10 pixels inside it,
        /// tested at the query rectangle's centre. For bounds (0,0,100,100), the point (5,50) is in
        /// the ring and (50,50) is not.
        /// </summary>
        public override bool IntersectsWithResizeArea(RectangleF rect)
        {
            var innerBounds = FNewBounds;
            var outerBounds = FNewBounds;
            outerBounds.Inflate(2, 2);
            innerBounds.Inflate(-10, -10);
            var center = rect.GetCenter();
            return outerBounds.Contains(center) && !innerBounds.Contains(center);
        }

        /// <summary>
        /// Frees the kind-specific views first, then the type label and all eight bars, then the
        /// base.
        /// </summary>
        public override void Dispose()
        {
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
        /// Pads the label area by 6 horizontally and 7 vertically for the search highlight.
        /// </summary>
        public override RectangleF GetSearchMarkBounds()
        {
            var labelBounds = LabelBounds;
            labelBounds.Inflate(6, 7);
            return labelBounds;
        }

        /// <summary>
        /// Disposes whichever kind-specific views exist. The button's click handler is removed
        /// first so it is not kept attached to a disposed button.
        /// </summary>
        void ClearDynamicElements()
        {
            // clean up
            if (FCanvasLabel != null)
                FCanvasLabel.Dispose();
            if (FSignature != null)
                FSignature.Dispose();
            if (FNameAndCategory != null)
                FNameAndCategory.Dispose();

            if (FGenericButton != null)
            {
                FGenericButton.Clicked -= GenericButtonClicked;
                FGenericButton.Dispose();
            }
        }

        /// <summary>
        /// Writes the button's state into the model and makes the resulting solution current
        /// straight away. Unlike the inspector handlers, there is no AddToHistory check and no
        /// SyncViewAndModel step.
        /// </summary>
        void GenericButtonClicked(object sender, VMouseEventArgs e)
        {
            Region.WithIsGeneric(FGenericButton.State).Solution.MakeCurrent();
            CanvasView.RequestUpdateSceneAndDraw();
        }

        /// <summary>
        /// Collects this region's element views, those of its patch views and those one patch level
        /// deeper. Type definitions drop canvas label views so the label does not size the region.
        /// Temporary views are added unless they belong to this region.
        /// </summary>
        public IEnumerable<ElementView> CollectElementViewsForConvexHull()
        {
            var views = base.CollectElementViewsForConvexHull()
                .Concat(this.PatchViews.SelectMany(pv =>
                    pv.CollectElementViewsForConvexHull()
                        .Concat(pv.PatchViews.SelectMany(pv2 => pv2.CollectElementViewsForConvexHull()))));


            if (Region.IsAnyTypeDefinition)
            {
                // let CanvasLabel decide how big the region is
                var labels = views.OfType<CanvasLabelView>();
                views = views.Except(labels);
            }

            if (TemporaryElementViews != null)
                views = views.Concat(TemporaryElementViews.Where(v => v.ParentAsRegionView != this));

            return views;
        }

        /// <summary>
        /// Resize picks use the edge ring. Any other pick hits only the type label or the label
        /// border, so clicking the empty interior does not pick the region.
        /// </summary>
        public override bool IntersectsWith(RectangleF rect, PickyReason reason)
        {
            if (reason == PickyReason.Resize)
            {
                return IntersectsWithResizeArea(rect);
            }
            else
            {
                // this test is only relevant for the top level regions
                return FRegionTypeLabel.Body.IntersectsWith(rect) || (FLabelBorder?.IntersectsWith(rect) ?? false);
            }
        }

        /// <summary>
        /// Checks cheap parts first: labels, button, signature, the splicer bars that stick out,
        /// the pin bars and the rectangle. Only then does it recurse into nested region views and
        /// test node views.
        /// </summary>
        protected override bool IntersectsWithChildren(RectangleF worldRect)
        {
            // an entity is considered to be intersecting if any child is inside the rectangle

            if (FRegionTypeLabel.Body.IntersectsWith(worldRect)) return true;
            if (FGenericButton?.Body.IntersectsWith(worldRect) ?? false) return true;
            if (FNameAndCategory?.Body.IntersectsWith(worldRect) ?? false) return true;
            if (FSignature?.IntersectsWith(worldRect, PickyReason.Any) ?? false) return true;
            if (IntersectsWithRegionBarsOutsideRegion(worldRect)) return true;
            if (PinBarIn.Body.IntersectsWith(worldRect)) return true;
            if (PinBarOut.Body.IntersectsWith(worldRect)) return true;
            if (FNewBounds.IntersectsWith(worldRect)) return true;

            if (PatchViews.SelectMany(pv => pv.RegionViews).Select(rv => rv.IntersectsWithChildren(worldRect)).Any(intersects => intersects)) return true;
            return PatchViews.SelectMany(pv => pv.NodeViews).Select(nv => nv.IntersectsWith(worldRect, PickyReason.Any)).Any(intersects => intersects);
        }

        /// <summary>
        /// Only the splicer bars are tested because, with inputs or outputs accepted, they can sit
        /// across the body edges.
        /// </summary>
        bool IntersectsWithRegionBarsOutsideRegion(RectangleF worldRect)
        {
            if (SplicerBarIn?.IntersectsWith(worldRect, PickyReason.Any) ?? false) return true;
            if (SplicerBarOut?.IntersectsWith(worldRect, PickyReason.Any) ?? false) return true;
            return false;
        }

        /// <summary>
        /// Only valid for definitions and delegates, because other regions have no name editor.
        /// </summary>
        public void EditLabel()
        {
            FNameAndCategory.EditLabel();
        }

        // for opening the inspektor
        public override PointF InspektorPosition()
        {
            // Opens the inspector just right of the label border, shifted up by half its height.
            return new PointF(FLabelBorder.Size.Width + 1, -FLabelBorder.Size.Height / 2);
        }

        /// <summary>
        /// Definitions get editors for Is Generic and Set Category, and operation definitions also
        /// get Show Category on Node. Each editor routes its ValueChanged to one of the handlers
        /// below.
        /// </summary>
        public override void PopulateInspektor(InspektorView inspektor)
        {
            base.PopulateInspektor(inspektor);

            var symbol = SymbolExtensions.GetSymbol(Node, null) as INodeDefinitionSymbol;

            if (Region.IsAnyDefinition)
            {
                var isGenericEditor = EditorFactory.GetEditor(CanvasView, this, typeof(bool), Region.IsGeneric);
                isGenericEditor.ValueChanged += DefinitionIsGeneric_ValueChanged;
                isGenericEditor.Style = Styles.Catalog(".constant");
                isGenericEditor.FontStyle = Styles.Catalog(".constant-font");
                inspektor.AddEntry(isGenericEditor, "Is Generic");

                if (Region.IsAnyOperationDefinition)
                {
                    // The symbol's value wins. Without a symbol, a null model flag counts as
                    // false.
                    var showCategory = symbol?.ShowCategory ?? Region.ShowCategoryOfNodeDefinition == true;
                    var showCategoryEditor = EditorFactory.GetEditor(CanvasView, this, typeof(bool), showCategory);
                    showCategoryEditor.ValueChanged += OperationShowCategory_ValueChanged;
                    showCategoryEditor.Style = Styles.Catalog(".constant");
                    showCategoryEditor.FontStyle = Styles.Catalog(".constant-font");
                    inspektor.AddEntry(showCategoryEditor, "Show Category on Node");
                }

                // In bang mode the editor acts as a button, which is why EditCategory_ValueChanged
                // reacts only to true.
                var editCategoryEditor = EditorFactory.GetEditor(CanvasView, this, typeof(bool), false);
                ((editCategoryEditor as BoolEditor)).ButtonMode = ButtonModeEnum.Bang;
                editCategoryEditor.ValueChanged += EditCategory_ValueChanged;
                editCategoryEditor.Style = Styles.Catalog(".constant");
                editCategoryEditor.FontStyle = Styles.Catalog(".constant-font");
                inspektor.AddEntry(editCategoryEditor, "Set Category");
            }
        }

        /// <summary>
        /// Starts category editing on the label and closes the inspector so the label editor can
        /// take input.
        /// </summary>
        void EditCategory_ValueChanged(object sender, ValueChangedEventArgs e)
        {
            var newValue = (bool)e.Value;
            if (newValue)
            {
                FNameAndCategory.EditCategory();
                CanvasView.HideInspektor();
            }
        }

        /// <summary>
        /// Syncs the new solution with the view on every change, but makes it current only when the
        /// change goes into history.
        /// </summary>
        void DefinitionIsGeneric_ValueChanged(object sender, ValueChangedEventArgs e)
        {
            var newNode = Region.WithIsGeneric((bool)e.Value);
            var newSolution = CanvasView.SyncViewAndModel(newNode.Solution);
            if (e.AddToHistory)
                newSolution.MakeCurrent();
        }

        void OperationShowCategory_ValueChanged(object sender, ValueChangedEventArgs e)
        {
            var newNode = Region.WithShowCategoryOfNodeDefinition((bool)e.Value);
            var newSolution = CanvasView.SyncViewAndModel(newNode.Solution);
            if (e.AddToHistory)
                newSolution.MakeCurrent();
        }

        /// <summary>
        /// Same sync pattern, applied to the type definition's structure.
        /// </summary>
        void TypeKnownTypeStructure_ValueChanged(object sender, ValueChangedEventArgs e)
        {
            var newNode = Region.WithStructureOfTypeDefinition((KnownTypeStructure)e.Value);
            var newSolution = CanvasView.SyncViewAndModel(newNode.Solution);
            if (e.AddToHistory)
                newSolution.MakeCurrent();
        }

        /// <summary>
        /// Same sync pattern, applied to the type annotation.
        /// </summary>
        void TypeAnnotation_ValueChanged(object sender, ValueChangedEventArgs e)
        {
            var newNode = Region.WithTypeAnnotation((TypeReference)e.Value);
            var newSolution = CanvasView.SyncViewAndModel(newNode.Solution);
            if (e.AddToHistory)
                newSolution.MakeCurrent();
        }

        /// <summary>
        /// Views whose shape depends on this region: its parent region, link views attached to its
        /// control points, all eight bars and the signature if present.
        /// </summary>
        IEnumerable<View> GetDependingViews()
        {
            if (ParentAsRegionView != null)
                yield return ParentAsRegionView;

            // Links are found through this region's control points and mapped back to their views.
            // Links without a view are skipped.
            var viewsToBeUpdated = this.ControlPointViews.SelectMany(cpv => cpv.ControlPoint.Links).Select(l => CanvasView.ModelToViewMap.ValueOrDefault(l)).Where(v => v != null);

            foreach (var v in viewsToBeUpdated)
                yield return v as LinkView;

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
        /// Link endpoints are computed from the region's control points, so a shape change must
        /// propagate to those links as well as to the bars.
        /// </summary>
        protected override void DoInvalidateShape(bool excludeChildren = false)
        {
            // If a region changed it's shape, the links to and from the region have to be updated too, because the link connection
            // border points are calculated with the connected control points. But, they are depended. Ouch.

            foreach (var v in GetDependingViews())
                v.InvalidateShape(false);
        }

        /// <summary>
        /// Definitions and delegates use the definition styles and outline label style, while other
        /// regions use region styles. The label border gets ".border" or ".border-selected" after
        /// style options are applied. The pin bars share Body's style.
        /// </summary>
        protected override void DoUpdateStyle()
        {
            base.DoUpdateStyle();
            string lStyleName, lLabelStyle, lBorderLabelStyle = ".definition-font";
            string FFontStyleKey = ".region-font";

            if (Region.IsAnyDefinition || Region.IsDelegate)
            {
                lStyleName = (Selected) ? ".definition-selected" : ".definition";
                lLabelStyle = ".region-outline";
            }
            else
            {
                lStyleName = (Selected) ? ".region-selected" : ".region";
                lLabelStyle = ".region";
            }

            Body.Style = Styles.Catalog(lLabelStyle);
            lStyleName = ApplyStyleOptions(lStyleName);

            var style = Styles.Catalog(lStyleName);
            var fontstyle = Styles.Catalog(FFontStyleKey);
            FRegionTypeLabel.Style = style;
            FRegionTypeLabel.FontStyle = fontstyle;

            if (Region.IsAnyDefinition || Region.IsDelegate)
            {
                Styles.Catalog(lBorderLabelStyle);

                if (Region.IsOperationDefinition)
                {
                    // Only operation definitions have a generic button, so the style is applied
                    // only in that case.
                    FGenericButton.Style = style;
                    FGenericButton.FontStyle = FRegionTypeLabel.FontStyle;
                }
            }

            lBorderLabelStyle = ".border";

            if (Selected)
            {
                lBorderLabelStyle += "-selected";
            }

            lBorderLabelStyle = ApplyStyleOptions(lBorderLabelStyle);

            FLabelBorder.Style = Styles.Catalog(lBorderLabelStyle);

            PinBarIn.Body.Style = Body.Style;
            PinBarOut.Body.Style = Body.Style;
        }

        /// <summary>
        /// Type definitions keep their location with zero size, so their size comes from the canvas
        /// label. Other regions use IdealBounds and fall back to the model bounds.
        /// </summary>
        protected override void DoUpdateLayout()
        {
            base.DoUpdateLayout();

            // compute bounds and adjust for ss2 regions
            if (Region.IsAnyTypeDefinition)
            {
                FNewBounds = new RectangleF(FNewBounds.Location, new SizeF(0, 00));
            }
            else
            {
                FNewBounds = IdealBounds ?? (RectangleF)Region.Bounds;
            }
        }

        protected override void DoUpdateShapeAndStructure()
        {
            // Layout is recomputed only when the canvas asks. Otherwise the existing FNewBounds is
            // reused.
            if (CanvasView.DoLayoutRegions)
                DoUpdateLayout();

            Position = FNewBounds.Location;
            Size = FNewBounds.Size;

            // pin bars and connecting points
            PinBarIn.Body.Visible = Region.IsAnyApplication && !Region.IsDelegate;
            PinBarOut.Body.Visible = Region.IsAnyApplication;

            if (PinBarIn.Body.Visible)
            {
                PinBarIn.Width = FNewBounds.Width;
                // The input pin bar sits fully above the top edge and the output pin bar starts at
                // the bottom edge.
                PinBarIn.Position = new PointF(0, -PinBarIn.Height);
            }

            if (PinBarOut.Body.Visible)
            {
                PinBarOut.Width = FNewBounds.Width;
                PinBarOut.Position = new PointF(0, FNewBounds.Height);
            }

            // For plain regions, bars become visible only while the current connection drag could
            // connect through them.
            var mouseHandler = CanvasView.ActiveConnectionHandler;
            var allowIn = AcceptInputs(mouseHandler);
            var allowOut = AcceptOutputs(mouseHandler);

            // update region bar and connection control points visibilities
            if (Region.IsAnyTypeDefinition)
            {
                RectBody.Visible = true;
                SplicerBarIn.Visible = SplicerBarOut.Visible = false;
                AccumulatorBarIn.Visible = AccumulatorBarOut.Visible = false;
                BorderBarIn.Visible = BorderBarOut.Visible = false;
            }
            else if (Region.IsOperationDefinition || Region.IsDelegate)
            {
                RectBody.Visible = true;
                SplicerBarIn.Visible = SplicerBarOut.Visible = false;
                AccumulatorBarIn.Visible = AccumulatorBarOut.Visible = false;
                BorderBarIn.Visible = BorderBarOut.Visible = false;

                // possibly existent signature is positioned according to the body
                FSignature.Position = new PointF(FNameAndCategory.Width, 0);
                FSignature.LabelSize = new SizeF(FNameAndCategory.Width, 30);
            }
            else
            {
                RectBody.Visible = true;
                SplicerBarIn.Visible = AccumulatorBarIn.Visible = BorderBarIn.Visible = allowIn;
                SplicerBarOut.Visible = AccumulatorBarOut.Visible = BorderBarOut.Visible = allowOut;
            }

            // Every bar spans the body width minus one node pin width and starts at that X offset.
            SplicerBarIn.Size = SplicerBarOut.Size = AccumulatorBarIn.Size = AccumulatorBarOut.Size = BorderBarIn.Size = BorderBarOut.Size =
                new SizeF(FNewBounds.Width - CNodePinSize.Width, FRegionBarHeight);

            int halfHeight = FRegionBarHeight / 2;

            // two region bar left
            if (Region.SupportedBorderControlPoints == ControlPointKind.VerticalBarAccessXY)
            {
                BorderBarIn.Position = new PointF(CNodePinSize.Width, 0);
                BorderBarOut.Position = new PointF(CNodePinSize.Width, FNewBounds.Height - FRegionBarHeight);
            }
            else if (Region.SupportedBorderControlPoints == ControlPointKind.Accumulator)
            {
                AccumulatorBarIn.Position = new PointF(CNodePinSize.Width, 0);
                AccumulatorBarOut.Position = new PointF(CNodePinSize.Width, FNewBounds.Height - FRegionBarHeight);
            }
            else
            {
                AccumulatorBarIn.Position = new PointF(CNodePinSize.Width, halfHeight + 1);
                AccumulatorBarOut.Position = new PointF(CNodePinSize.Width, FNewBounds.Height - FRegionBarHeight - halfHeight - 1);
            }

            // single region bar left
            SplicerBarIn.Position = allowIn ? new PointF(CNodePinSize.Width, -halfHeight - 1) : AccumulatorBarIn.Position;
            SplicerBarOut.Position = !allowOut ? AccumulatorBarOut.Position : AccumulatorBarOut.Position.Plus(new PointF(0, AccumulatorBarOut.Size.Height + 1));

            // Horizontal gap between the body and the labels placed left of it.
            var e = 2f;
            // position labels
            if (Region.IsAnyDefinition || Region.IsDelegate)
            {
                if (Region.IsAnyTypeDefinition)
                {
                    // The name editor sits above the body and the canvas label follows it,
                    // overlapping by 2. The border spans to the canvas label's right edge and is
                    // 30 high.
                    FNameAndCategory.Position = new PointF(0, -FNameAndCategory.Height);
                    FCanvasLabel.Position = new PointF(FNameAndCategory.Width - 2, -FNameAndCategory.Height);
                    FLabelBorder.Size = new SizeF(FCanvasLabel.Position.X + FCanvasLabel.Size.Width, 30);
                }
                else
                {
                    if (Region.IsOperationDefinition)
                    {
                        FGenericButton.Caption = Region.IsGeneric ? Icons.TypeClosed : Icons.CheckBoxUnchecked;
                        FGenericButton.Position = new PointF(-FGenericButton.Width - e, -FGenericButton.Height);
                    }

                    FNameAndCategory.Position = new PointF(0, -FNameAndCategory.Height);
                    FLabelBorder.Size = FNameAndCategory.Size;
                }
                // The type label sits left of the name editor at the same height.
                FRegionTypeLabel.Position = new PointF(-FRegionTypeLabel.Width - e, -FNameAndCategory.Height);
            }
            else
            {
                // For plain regions the label border frames the type label and is visible only
                // when the region has an error.
                FRegionTypeLabel.Position = new PointF(-FRegionTypeLabel.Width, 0);
                FLabelBorder.Size = FRegionTypeLabel.Size;
                FLabelBorder.Position = FRegionTypeLabel.Position;
                FLabelBorder.Visible = Error;
            }

            // update connection control points
            var outputYPosition = FNewBounds.Top + FHalfRegionBarHeight;
            var inputYPosition = FNewBounds.Bottom - FHalfRegionBarHeight;

            // In plain regions, source pins are snapped onto the top bar line and other pins onto
            // the bottom bar line, including pins of nested patches.
            if (!Region.IsAnyDefinition && !Region.IsDelegate)
            {
                foreach (var pv in PatchViews)
                    foreach (var v in pv.PinViews.Concat(pv.PatchViews.SelectMany(pv2 => pv2.PinViews)))
                    {
                        if (v.Pin.IsSource)
                            v.Center = new PointF(v.Center.X, outputYPosition);
                        else
                            v.Center = new PointF(v.Center.X, inputYPosition);
                    }
            }

            // Start-aligned border control points go to the top line and End-aligned ones to the
            // bottom line.
            foreach (var cpv in ControlPointViews.Where(cpv => cpv.ControlPoint.IsBorderControlPoint && cpv.ControlPoint.Alignment == Alignment.Start))
            {
                cpv.Center = new PointF(cpv.Center.X, outputYPosition);
            }

            foreach (var cpv in ControlPointViews.Where(cpv => cpv.ControlPoint.IsBorderControlPoint && cpv.ControlPoint.Alignment == Alignment.End))
            {
                cpv.Center = new PointF(cpv.Center.X, inputYPosition);
            }
        }

        /// <summary>
        /// Decides whether output bars may take part in the current drag. It returns false without
        /// a handler, without a single patch or without a hub. When the drag started at a sink, the
        /// hub must be able to be a sink in the parent patch and must not lie inside this region.
        /// Otherwise it must be able to be a source inside the region's patch.
        /// </summary>
        bool AcceptOutputs(CanvasView.ConnectionMouseHandler connectionHandler)
        {
            if (connectionHandler == null || Node.SinglePatch == null)
                return false;

            var hub = connectionHandler.ConnectionStateHub;
            if (hub == null)
                return false;

            if (connectionHandler.ClickedDataHubIsSink)
                return hub.CanBeSink(Region.ParentPatch) && !hub.IsDescendantOf(Region, Comparers.ByIdentity);
            else
                return hub.CanBeSource(Region.SinglePatch);
        }

        /// <summary>
        /// Mirror of AcceptOutputs for the input side. A sink drag must fit inside the region's
        /// patch, and a source drag must fit the parent patch from outside the region.
        /// </summary>
        bool AcceptInputs(CanvasView.ConnectionMouseHandler connectionHandler)
        {
            if (connectionHandler == null || Node.SinglePatch == null)
                return false;

            var hub = connectionHandler.ConnectionStateHub;
            if (hub == null)
                return false;

            if (connectionHandler.ClickedDataHubIsSink)
                return hub.CanBeSink(Region.SinglePatch);
            else
                return hub.CanBeSource(Region.ParentPatch) && !hub.IsDescendantOf(Region, Comparers.ByIdentity);
        }

        /// <summary>
        /// Remembers the region as it was before the first of a run of edits that do not go into
        /// history. When the edit is committed, that original inner canvas is tracked in the
        /// session, the memo is cleared and the solution becomes current. It redraws after every
        /// keystroke.
        /// </summary>
        private void HandleNameLabelChanged(string newName, bool addToHistory)
        {
            if (regionBeforeNameChange == null)
                regionBeforeNameChange = Region;

            var newSolution = Region.WithName(newName, addToHistory).Solution;
            newSolution = CanvasView.SyncViewAndModel(newSolution);
            if (addToHistory)
            {
                // Track original state in session to remember the original object for undo
                if (regionBeforeNameChange.InnerCanvas != null)
                    newSolution.Session.EnsureTracked(regionBeforeNameChange.InnerCanvas);

                regionBeforeNameChange = null;

                newSolution.MakeCurrent();
            }

            CanvasView.RequestUpdateSceneAndDraw();
        }

        /// <summary>
        /// Like HandleNameLabelChanged but without tracking the original state.
        /// </summary>
        private void HandleCategoryLabelChanged(Category newCategory, bool addToHistory)
        {
            var region = Region;
            var newSolution = region.WithCategory(newCategory).Solution;
            newSolution = CanvasView.SyncViewAndModel(newSolution);
            if (addToHistory)
                newSolution.MakeCurrent();

            CanvasView.RequestUpdateSceneAndDraw();
        }

        /// <summary>
        /// Operation calls show the name part, with the version in parentheses on a second line
        /// when present. An If data-flow region shows "If" and the source name of its first
        /// Condition link, or "?" when unlinked; for example "If\nBang". Patch regions with a
        /// reference use its label, listed kinds get fixed one-letter labels, and everything else
        /// shows the region name.
        /// </summary>
        string GetRegionType(Node region)
        {
            var nodeReference = region.NodeReference;
            if (region.IsAnyOperationCall)
            {
                return nodeReference.Name.NamePart + (nodeReference.Name.HasVersion ? "\n(" + nodeReference.Name.VersionPart + ")" : "");
            }
            else
                switch (region.Kind.GetRegionKind())
                {
                    case RegionKind.DataFlow:
                        {
                            if (region.Name == "If")
                            {
                                var condition = region.Inputs.FirstOrDefault(p => p.Name == "Condition");
                                if (condition != null)
                                {
                                    var link = condition.Links.FirstOrDefault();
                                    if (link == null)
                                        return "If\n?";
                                    return "If\n" + link.Source.Name;
                                }
                            }
                            break;
                        }
                    case RegionKind.Patch:
                        {
                            if (region.NodeReference != null)
                                return region.NodeReference.Label;
                            break;
                        }
                    case RegionKind.Behavior:
                        {
                            break;
                        }
                    case RegionKind.Instance:
                        {
                            return "I";
                        }
                    case RegionKind.Component:
                        {
                            return "C";
                        }
                    case RegionKind.Record:
                        {
                            return "R";
                        }
                    case RegionKind.Pad:
                        {
                            return "P";
                        }
                    case RegionKind.Field:
                        {
                            return "F";
                        }
                    case RegionKind.Output:
                        {
                            return "O";
                        }
                    default:
                        break;
                }
            return region.Name;
        }

        /// <summary>
        /// Writes FNewBounds back into the node and passes whether implicit bounds are missing.
        /// </summary>
        internal override Element StoreSettings(Element e)
        {
            var node = (e as Node)
                .WithBounds(FNewBounds, !ImplicitBounds.HasValue);

            e = node;
            return node;
        }

        /// <summary>
        /// Resize handle detection uses the bare region rectangle, not the label area.
        /// </summary>
        internal override void GetBorders(PointF location, out ResizeHorizontal h, out ResizeVertical v)
        {
            GetBorders(FNewBounds, location, out h, out v);
        }
    }
}
