/*
 * Draws a patch node on the canvas as a rectangle body holding a main label, an optional category
 * sub label, an input pin bar above and an output pin bar below, a thin bar shown when the node's
 * symbol mutates its state, and a small circle marking assignment. Setting Model hands the same
 * model to both pin bars and seeds FNewBounds, which layout then widens to fit the labels and
 * pins. DoUpdateStyle picks catalog styles and may change the sub label, which invalidates the
 * shape. DoUpdateShapeAndStructure then places labels, bars and indicators from FNewBounds. Hit
 * testing and Bounds extend the body by the pin bar heights.
 */
using SharpDX.Multimedia;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using VL.Core;
using VL.Core.Viewer;
using VL.Core.Viewer.GraphicalEditor;
using VL.HDE.PatchEditor.Editors;
using VL.Lang.Symbols;
using VL.Model;
using FENROLIO.Utils;
using VL.Core.Utils;
using VL.Core.Properties;

namespace VL.Lang.View
{
    public class NodeView : NodeOrRegionView
    {
        public PinBarView PinBarIn { get; protected set; }
        public PinBarView PinBarOut { get; protected set; }
        public IRectangle RectBody { get { return Body as IRectangle; } }

        IText FMainLabel;
        IText FSubLabel;
        IRectangle FMutationBar;
        ICircle FAssignmentIndicator;
        bool Mutation;

        /// <summary>
        /// The Views list is built once and reused; SetModel clears this flag so the list is
        /// rebuilt with the pin views of the new model.
        /// </summary>
        bool FViewsCached = false;
        public override IEnumerable<View> Views 
        {
            get
            {
                if (!FViewsCached)
                {
                    // The cache holds both pin bars followed by their pin views as they exist at
                    // build time.
                    _viewCache = new List<View>
                    {
                        PinBarIn,
                        PinBarOut,
                    };

                    _viewCache.AddRange(PinBarIn.PinViews);
                    _viewCache.AddRange(PinBarOut.PinViews);

                    FViewsCached = true;
                }
                return _viewCache;
            }
        }
        List<View> _viewCache = new List<View>();

        public IEnumerable<PinView> PinViews
        {
            get
            {
                // Built fresh on every call: input pins first, then output pins.
                return PinBarIn.PinViews.Concat(PinBarOut.PinViews);
            }
        }

        public override Model.Element Model
        {
            set
            {
                base.Model = value;

                // Let the pin bars share the model
                var node = value;
                PinBarIn.Model = node;
                PinBarOut.Model = node;

                // FNewBounds is seeded from the model; when the width or height is zero or less, X
                // and Y are kept and the size becomes the computed content width by 15.
                FNewBounds = (RectangleF)Node.Bounds;
                if (FNewBounds.IsEmpty)
                    FNewBounds = new RectangleF(FNewBounds.X, FNewBounds.Y, ComputeNodeWidth(), 15f);
            }
        }

        RectangleF FNewBounds;

        public override SizeF Size
        {
            // size change by hiding/showing views or model change
            set
            {
                // The body is only resized when the size actually differs.
                if (RectBody.Size != value)
                    RectBody.Size = value;
                base.Size = value;
            }
        }

        public override bool IntersectsWithResizeArea(RectangleF rect)
        {
            // The resize strip is 3 screen pixels wide in canvas units (at zoom 2 it is 1.5
            // units), sits at the right edge and leaves out one pin height at the top and at the
            // bottom.
            var fresizeWidth = ((1f / CanvasView.CanvasEditor.ZoomFactor) * 3f);
            var resizeArea = new RectangleF(FNewBounds.Right - fresizeWidth, FNewBounds.Top + ElementView.CNodePinSize.Height, fresizeWidth, FNewBounds.Height - (ElementView.CNodePinSize.Height * 2f));
            return resizeArea.IntersectsWith(rect);
        }

        public NodeView(CanvasView canvasView, CompoundView parentView, Model.Node node)
            : base(canvasView, parentView)
        {
            // Create views
            var rectBody = CanvasEditor.CreateRectangle();
            Body = rectBody;
            // The body goes into the solid root, and labels, pin bars and indicators are added to
            // it so they move with it.
            CanvasEditor.SolidRoot.Add(Body);

            FMainLabel = CanvasEditor.CreateText(String.Empty);
            FSubLabel = CanvasEditor.CreateText(String.Empty);

            Body.Add(FMainLabel);
            Body.Add(FSubLabel);

            PinBarIn = new PinBarView(canvasView, this, CNodePinSize, false, true);
            PinBarOut = new PinBarView(canvasView, this, CNodePinSize, true, true);

            Body.Add(PinBarOut.Body);
            Body.Add(PinBarIn.Body);

            // Create visualization of mutating node (gets visible if mutation detected)
            FMutationBar = CanvasEditor.CreateRectangle();
            // The mutation bar sits 1.5 units in from the left; its height is only set during
            // layout while Mutation is true.
            FMutationBar.Position = new PointF(1.5f, 0f);
            Body.Add(FMutationBar);

            FAssignmentIndicator = CanvasEditor.CreateCircle();
            FAssignmentIndicator.Radius = 3f;
            Body.Add(FAssignmentIndicator);

            // Model is assigned last because its setter uses the pin bars and labels created
            // above.
            Model = node;
        }

        public override void Dispose()
        {
            PinBarIn.Dispose();
            PinBarOut.Dispose();

            base.Dispose();
        }

        public override RectangleF GetSearchMarkBounds()
        {
            RectangleF bounds = this.Bounds;
            // Inflate then shift down by one, e.g. (0,0,40,30) becomes (-6,-9,52,48) and then
            // (-6,-8,52,48).
            bounds.Inflate(6f, 9f);
            bounds.Offset(0f, 1f);
            return bounds;
        }

        protected override void DoInvalidateShape(bool excludeChildren)
        {
            // excludeChildren is not used here; the parent region view and both pin bars are
            // invalidated instead.
            foreach (var dependingView in GetDependingViews())
            {
                dependingView.InvalidateShape(false);
            }
        }

        IEnumerable<ElementView> GetDependingViews()
        {
            var parentAsRegionView = this.ParentAsRegionView;
            if (parentAsRegionView != null)
                yield return parentAsRegionView;

            yield return PinBarIn;
            yield return PinBarOut;
        }

        int ComputeNodeWidth()
        {
            // Width is the wider label plus 5 padding, or the wider pin bar minimum if that is
            // larger, rounded up, e.g. 37.2 gives 38.
            float lWidthMainLabel = Math.Max(FSubLabel.Size.Width, FMainLabel.Size.Width) + 5f;
            float lWidthPinBars = Math.Max(PinBarIn.MinimumWidth, PinBarOut.MinimumWidth);
            
            float lWidth = Math.Max(lWidthMainLabel, lWidthPinBars);
            return (int) Math.Ceiling(lWidth);
        }

        protected override void DoUpdateStyle()
        {
            base.DoUpdateStyle();
            //update style if representation changed, or if node mutates

            string nodeStyle = ".node";
            // The style name is built as ".node" or ".node-selected" before the style options are
            // applied.
            if (Selected)
                nodeStyle += "-selected";
            nodeStyle = ApplyStyleOptions(nodeStyle);
            Body.Style = Styles.Catalog(nodeStyle);
            FAssignmentIndicator.Style = Body.Style;

            FMainLabel.Style = Styles.Catalog(ApplyUnusedStyle(".node-font"));
            FSubLabel.Style = Styles.Catalog(ApplyUnusedStyle(".type-font"));

            var barStyle = ".node";
            // Process applications draw their pin bars with ".pinbar" instead of the node style.
            if (Node.IsAnyProcessApp)
                barStyle = ".pinbar";
            barStyle = ApplyUnusedStyle(barStyle);
            PinBarIn.Body.Style = Styles.Catalog(barStyle);
            PinBarOut.Body.Style = PinBarIn.Body.Style;

            // Must run before the tint below, since it sets Mutation.
            CheckForMutation();

            var mutationTint = Mutation ? Tint : ".transparent";
            FMutationBar.Style = Styles.Catalog(mutationTint);

            // The assignment circle only shows in a runtime-topology patch, with the setting
            // enabled and the node assigned.
            if (Node.ParentPatch.PatchTopo == VLSession.Patch.SemanticTopo.Runtime)
                FAssignmentIndicator.Visible = Core.Properties.Settings.Default.NodeShowAssignmentIcon && Node.IsAssigned();
            else
                FAssignmentIndicator.Visible = false;

            //update the category label!
            var newSubLabel = UpdateSubLabel();
            // A caption change alters the node height, so the shape is invalidated to redo layout.
            if (FSubLabel.Caption != newSubLabel)
            {
                FSubLabel.Caption = UpdateSubLabel();
                InvalidateShape(false); //this will bubble up the size change because the label positions are in parent coordinates.
            }
        }

        protected override void DoUpdateShapeAndStructure()
        {
            // Set views
            FMainLabel.Caption = UpdateMainLabel();
            var labelP = new Point(3, -1);
            FMainLabel.Position = labelP;

            var dipFactor = Settings.DIPFactor();
            // Line height is the font line spacing scaled by the DIP factor and rounded up; the
            // sub label sits one pixel below the main line.
            var lineHeigth = (int)Math.Ceiling(FMainLabel.Font.GetLineSpacingPixels() * dipFactor);
            FSubLabel.Position = labelP + new Size(0, lineHeigth + 1);

            // Calculate node width
            float nodewidth = Math.Max(FNewBounds.Width, ComputeNodeWidth());
            
            // Calculate node height
            int nodeheight = lineHeigth + 2;
            if (!string.IsNullOrWhiteSpace(FSubLabel.Caption))
                nodeheight += (int)Math.Ceiling(FSubLabel.Font.GetLineSpacingPixels() * dipFactor);

            // Set bounds
            FNewBounds = new RectangleF(FNewBounds.X, FNewBounds.Y, nodewidth, nodeheight);
            Position = FNewBounds.Location;
            Size = FNewBounds.Size;

            // Update PinBarIn and PinBarOut
            PinBarIn.Position = new PointF(0, -PinBarIn.Height);
            PinBarIn.Width = nodewidth;
            
            PinBarOut.Position = new PointF(0, Size.Height);
            PinBarOut.Width = nodewidth;
            
            // The circle is placed left of the body and centered vertically: with radius 3 and
            // height 30, x is -6 and y is 12.
            FAssignmentIndicator.Position = new PointF(-FAssignmentIndicator.Radius * 2, RectBody.Size.Height / 2 - FAssignmentIndicator.Radius);
            
            // Without mutation the bar keeps its previous size but is styled transparent.
            if (Mutation)
                FMutationBar.Size = new SizeF(1, Size.Height);
        }

        void CheckForMutation()
        {
            // Check for mutation
            var symbol = Node.GetSymbol() as INodeSymbol;
            if (symbol != null)
                Mutation = symbol.GetStateInput() != null && symbol.GetStateOutput() != null && !symbol.GetStateType().IsImmutable();
        }

        string UpdateMainLabel()
        {
            var lNode = Node;
            var lName = lNode.Name.ToString();
            // Both branches take the NamePart of the node reference when one exists, otherwise the
            // node's own name stays.
            if (!Node.IsAnyProcessApp)
            {
                var c = lNode?.NodeReference;
                if (c != null)
                {
                    lName = c.Name.NamePart;
                }
            }
            else
            {
                var c = lNode?.NodeReference;
                if (c != null)
                {
                    lName = c.Name.NamePart;
                }
            }

            // Nodes with a patched definition get two spaces and the patch icon appended.
            if (NodeShowImplementationIcon)
            {
                if (lNode.HasPatchedDefinition())
                    lName = lName + "  " + Icons.Patch;
            }

            return lName;
        }

        string UpdateSubLabel()
        {
            var lUpperLabel = "";
            if(Node != null)
            {
                var symbol = Node.GetSymbol() as IPatchedNodeSymbol;
                if(symbol != null)
                {
                    var nodedef = symbol.RawNodeDefinition;
                    // Only patched node symbols whose definition has ShowCategory get the parent
                    // category name; otherwise the empty label removes the second line from the
                    // layout.
                    if (nodedef.ShowCategory)
                    {
                        lUpperLabel = nodedef.ParentCategory.Category.Name;
                    }
                }
            }
            return lUpperLabel;
        }


        public override void PopulateInspektor(InspektorView inspektor)
        {
            base.PopulateInspektor(inspektor);

            // A bool editor shows Node.AutoConnect and writes changes back through
            // AutoConnect_ValueChanged.
            var editor = EditorFactory.GetEditor(CanvasView, this, typeof(bool), Node.AutoConnect);
            editor.ValueChanged += AutoConnect_ValueChanged;
            editor.Style = Styles.Catalog(".constant");
            editor.FontStyle = Styles.Catalog(".constant-font");
            inspektor.AddEntry(editor, "Connect to Signature");
        }

        void AutoConnect_ValueChanged(object sender, ValueChangedEventArgs e)
        {
            // The change produces a new model; the view is synced to its solution, which only
            // becomes current when the edit should go into history, then the scene is redrawn.
            var newModel = this.Node.WithAutoConnect((bool)e.Value);
            var nextSolution = CanvasView.SyncViewAndModel(newModel.Solution, respectChanges: true);
            if (e.AddToHistory)
                nextSolution.MakeCurrent();
            CanvasView.RequestUpdateSceneAndDraw();
        }

        public override bool IntersectsWith(RectangleF rect, PickyReason reason)
        {
            // A hit on the body or on either pin bar counts as a hit on the node.
            return Body.IntersectsWith(rect) || PinBarIn.Body.IntersectsWith(rect) || PinBarOut.Body.IntersectsWith(rect);
        }

        public override RectangleF Bounds
        {
            get
            {
                var lBounds = base.Bounds;
                // Bounds grows upward by the input bar height and downward by both bar heights,
                // e.g. body height 30 with bars of 4 gives 38.
                return new RectangleF(lBounds.X, lBounds.Y - PinBarIn.Height, lBounds.Width, lBounds.Height + PinBarIn.Height + PinBarOut.Height);
            }
        }

        RectangleF ChildArea
        {
            get
            {
                var lBounds = base.Bounds;
                // The input bar height plus 5 is used as the margin on both the top and bottom
                // sides.
                var lChildOffset = PinBarIn.Height + 5; // for clicking
                return new RectangleF(lBounds.X, lBounds.Y - lChildOffset, lBounds.Width, lBounds.Height + 2 * lChildOffset);
            }
        }

        protected override bool IntersectsWithChildren(RectangleF worldRect)
        {
            // Value editors inside the pin views are hit-tested on their own, since they can reach
            // past ChildArea.
            bool lChildrenIntersect =
                PinViews
                .SelectMany(pv => pv.Views)
                .OfType<IValueEditor>().Cast<View>()
                .Select<View, bool>(ev => ev.IntersectsWith(worldRect, PickyReason.Any))
                .Any(intersects => intersects);

            return ChildArea.IntersectsWith(worldRect) || lChildrenIntersect;
        }

        protected override void SetModel(Element oldValue, Element value)
        {
            // The views cache is cleared before the base applies the new model.
            this.FViewsCached = false;
            base.SetModel(oldValue, value);
        }

        #region Settings

        internal override VL.Model.Element StoreSettings(VL.Model.Element e)
        {
            // The current FNewBounds are written into the node with includeBounds set to false.
            return (e as VL.Model.Node).WithBounds(FNewBounds, includeBounds: false);
        }
        #endregion
    }
}
