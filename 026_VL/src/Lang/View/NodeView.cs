/*
 * Draws a patch node on the canvas as a rectangle body that holds a name label, an optional
 * category label, input and output pin bars, a mutation bar, an assignment dot and an
 * implementation icon. Setting Model forwards the node to both pin bars and seeds the working
 * bounds FNewBounds from the node's stored bounds. DoUpdateStyle chooses styles and visibility,
 * decides Mutation and sets the sub-label, and a changed sub-label invalidates the shape.
 * DoUpdateShapeAndStructure then lays out every child from FNewBounds, whose height depends on
 * that sub-label. Picking widens the hit area around the pin bars and keeps a resize strip on the
 * right edge, and StoreSettings writes FNewBounds back into a node model.
 */
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;
using System.Drawing;

using VL.Core;
using VL.Model;
using VL.Core.Viewer.GraphicalEditor;
using VL.Core.Viewer;
using VL.HDE.PatchEditor.Editors;
using Model = VL.Model;
using VL.UI.Core;
using VL.UI.Core.Viewer;
using static VL.Core.Viewer.VC;
using VL.Lang;
using VL.Lang.Symbols;
using VL.HDE.PatchEditor;
using VL.Lang.PublicAPI;
using VL.Model.Serialization;
using System.Reactive.Linq;

namespace VL.Lang.View
{
    class NodeView : NodeOrRegionView
    {
        /// <summary>
        /// Its caption is rewritten from UpdateMainLabel on every shape update.
        /// </summary>
        IText FMainText;
        /// <summary>
        /// An empty or whitespace caption keeps the node at single height.
        /// </summary>
        IText FSubText;
        /// <summary>
        /// A strip at x = 2 that is sized only while Mutation is true and is otherwise styled
        /// transparent.
        /// </summary>
        IRectangle FMutationBar;
        /// <summary>
        /// Drawn left of the body; it is visible only in a master-topology patch when the setting
        /// is on and the node is assigned.
        /// </summary>
        ICircle FAssignmentIndicator;
        /// <summary>
        /// Working bounds used for layout, resize picking and StoreSettings; layout keeps its
        /// location and width and recomputes its height.
        /// </summary>
        RectangleF FNewBounds;
        /// <summary>
        /// Written by CheckForMutation during style updates and read by layout; it keeps its
        /// previous value when the symbol is not an INodeSymbol.
        /// </summary>
        bool Mutation;

        public IRectangle RectBody => this.Body as IRectangle;
        protected override void CollectViews(ImmutableArray<View>.Builder views)
        {
            // Each pin bar is added before the pin views it holds.
            views.Add(PinBarIn);
            views.Add(PinBarOut);
            views.AddRange(PinBarIn.PinViews);
            views.AddRange(PinBarOut.PinViews);
        }

        #region Model
        public override VL.Model.Element Model
        {
            set
            {
                base.Model = value;

                // Fowrard the node's model also to the pinbars
                PinBarIn.Model = value;
                PinBarOut.Model = value;

                // RectangleF.IsEmpty is true when width or height is not positive; such bounds
                // keep X and Y but take the computed width and a height of 15.
                FNewBounds = Node.Bounds;
                if (FNewBounds.IsEmpty)
                {
                    FNewBounds = new RectangleF(FNewBounds.X, FNewBounds.Y, ComputeNodeWidth(), 15);
                }
            }
        }
        #endregion

        #region Size
        public override SizeF Size
        {
            set
            {
                // Writes the rectangle only when the size really changes.
                if (RectBody.Size != value)
                    RectBody.Size = value;

                base.Size = value;
            }
        }
        #endregion

        #region Main Label
        public bool EditMainText
        {
            get { return FMainText.Edit; }
            set { FMainText.Edit = value; }
        }

        /// <summary>
        /// Emits when the text got edited by the user
        /// </summary>
        public IObservable<string> MainTextChanged => Observable.Merge(
            // emits when editng is done
            Observable.FromEventPattern(FMainText, "OnTextEdited").Select(e => FMainText.Caption),
            // emits when editing is discarded
            Observable.FromEventPattern(FMainText, "OnTextDiscarded").Select(e => default(string))
            );


        public string MainText => FMainText.Caption;
        #endregion

        #region Constructor
        /// <summary>
        /// Every child must exist before the final Model assignment, because that setter forwards
        /// to the pin bars and ComputeNodeWidth reads both labels and both pin bars.
        /// </summary>
        public NodeView(CanvasView canvasView, CompoundView parentView, Model.Node node)
          : base(canvasView, parentView)
        {
            Body = CanvasEditor.CreateRectangle();
            // The stroke lies outside the rectangle edge, so the border does not eat into the body
            // area.
            Body.StrokePosition = StrokePosition.Outer;
            CanvasEditor.SolidRoot.Add(Body);

            //create main text - keyword/nodename depending on has-patch
            FMainText = CanvasEditor.CreateText(string.Empty);
            FMainText.Anchor = Anchor.BottomLeft;

            //create text bellow - category
            FSubText = CanvasEditor.CreateText(string.Empty);
            FSubText.Anchor = Anchor.BottomLeft;

            Body.Add(FMainText);
            Body.Add(FSubText);

            // Both bars use the same pin size; only the first flag differs between the input and
            // the output bar.
            PinBarIn = new PinBarView(canvasView, this, NodePinSize, false, true);
            PinBarOut = new PinBarView(canvasView, this, NodePinSize, true, true);
            Body.Add(PinBarOut.Body);
            Body.Add(PinBarIn.Body);

            FMutationBar = CanvasEditor.CreateRectangle();
            FMutationBar.Position = new PointF(2, 0);
            Body.Add(FMutationBar);

            FAssignmentIndicator = CanvasEditor.CreateCircle();
            FAssignmentIndicator.Radius = 3;
            Body.Add(FAssignmentIndicator);

            // Created here but shown only when layout finds the implementation in a referenced
            // document.
            FIcon = CanvasEditor.CreateSvg(Icons.GetSvg("HasPatch"));
            FIcon.Anchor = Anchor.BottomLeft;
            Body.Add(FIcon);

            this.Model = node;
        }

        public override void Dispose()
        {
            // The pin bars are released before the base view.
            PinBarIn.Dispose();
            PinBarOut.Dispose();
            base.Dispose();
        }

        #endregion

        #region Bounds
        public override RectangleF GetMarkBounds()
        {
            var bounds = this.Bounds;
            // Bounds already include the pin bars; for example (0,-4,60,23) inflated by 8 and 9
            // gives (-8,-13,76,41), and the offset below moves it to (-8,-12,76,41).
            bounds.Inflate(8, 9);
            bounds.Offset(0, 1);
            return bounds;
        }
        #endregion

        #region InvalidateShape
        protected override void DoInvalidateShape(bool excludeChildren)
        {
            // excludeChildren is ignored; the enclosing region and both pin bars are always
            // invalidated with false.
            foreach (var view in GetDependingViews())
                view.InvalidateShape(false);
        }

        IEnumerable<ElementView> GetDependingViews()
        {
            // The enclosing region comes first and only when the node sits inside one.
            var region = ParentAsRegionView;
            if (region != null)
                yield return region;
            yield return PinBarIn;
            yield return PinBarOut;
        }
        #endregion

        #region UpdateStyle
        protected override void DoUpdateStyle()
        {
            base.DoUpdateStyle();

            // Gives ".node" or ".node-selected" before the style options are applied.
            var style = ".node";
            if (Selected)
                style += "-selected";

            style = ApplyStyleOptions(style, false);
            Body.Style = Styles.Instance.Catalog(style);

            FAssignmentIndicator.Style = Body.Style;

            FMainText.Style = Styles.Instance.Catalog(ApplyUnusedStyle(".font.node-font"));
            FSubText.Style = Styles.Instance.Catalog(ApplyUnusedStyle(".type-font"));

            string pinbarstyle = ".node";
            // Pin bars get their own style only for process-app nodes; for the others they are
            // hidden just below.
            if (Node.IsAnyProcessApp)
            {
                pinbarstyle = CommonStyles.SPinBar;
                pinbarstyle = ApplyUnusedStyle(pinbarstyle);
                this.PinBarIn.Body.Style = Styles.Instance.Catalog(pinbarstyle);
                this.PinBarOut.Body.Style = PinBarIn.Body.Style;
            }

            PinBarIn.Body.Visible = Node.IsAnyProcessApp;
            PinBarOut.Body.Visible = Node.IsAnyProcessApp;

            // Must run before the bar color is chosen here and before layout reads Mutation.
            CheckForMutation();
            var color = Mutation ? this.Tint : ".transparent";
            FMutationBar.Style = Styles.Instance.Catalog(color);

            if (this.Node.ParentPatch.PatchTopo == PatchTopology.Master)
                FAssignmentIndicator.Visible = SettingsManager.Settings.NodeShowAssignmentIcon.Value && Node.IsAssigned();
            else
                FAssignmentIndicator.Visible = false;

            //update sub label. only if it changed this invalidates the shape
            var label = UpdateSubLabel();
            // Only a changed caption invalidates the shape, because the sub-label decides the node
            // height and layout has to run again.
            if (FSubText.Caption != label)
            {
                FSubText.Caption = UpdateSubLabel();
                InvalidateShape(false);
            }

            if (FIcon != null)
                FIcon.Style = Styles.Instance.Catalog(".node");
        }

        int ComputeNodeWidth()
        {
            // For example, with a wider caption of 40.3 and a padding of 4, the label width is
            // 48.3; with pin bars needing 30 the method returns the ceiling, 49.
            var labelWidth = Math.Max(FSubText.CaptionExtents.Width, FMainText.CaptionExtents.Width) + VL.Core.Viewer.VC.NodeLabelPadding * 2;
            var pinbarWidth = Math.Max(PinBarIn.MinimumWidth, PinBarOut.MinimumWidth);

            return (int)Math.Ceiling(Math.Max(labelWidth, pinbarWidth));
        }
        #endregion

        #region UpdateShapeAndStructure
        protected override void DoUpdateShapeAndStructure()
        {
            var hasSubLabel = !string.IsNullOrWhiteSpace(FSubText.Caption);
            // Reads the caption that DoUpdateStyle set, so the style update has to come first for
            // the height to be current.
            var height = hasSubLabel ? NodeDoubleHeight : NodeHeight;

            // The caption is set before the width is computed, so the width fits the current name.
            FMainText.Caption = UpdateMainLabel();
            // Never allow for node to be smaller than the minimum width
            var nodeWidth = Math.Max(FNewBounds.Width, ComputeNodeWidth());

            // Both labels are anchored bottom-left: the name sits at half the single height and
            // the category ends at the single height.
            FMainText.Position = new PointF(VL.Core.Viewer.VC.NodeLabelPadding, NodeHeight / 2f);
            if (hasSubLabel)
                FSubText.Position = new PointF(VL.Core.Viewer.VC.NodeLabelPadding, NodeHeight);

            // Only size changes here; Position and Size are then pushed, and the Size setter also
            // resizes the body rectangle.
            FNewBounds = new RectangleF(FNewBounds.X, FNewBounds.Y, nodeWidth, height);
            Position = FNewBounds.Location;
            Size = FNewBounds.Size;

            base.DoUpdateShapeAndStructure();

            // The icon shows only when the global setting is on and the node has a patched
            // definition that lives in a referenced document.
            FIcon.Visible = ElementView.NodeShowImplementationIcon 
                            && this.Node.HasPatchedDefinition()
                            && this.Node.ImplementationIsInReferencedDocument();

            PinBarIn.Position = new PointF(0, 0);
            PinBarIn.Width = nodeWidth;
            // The output bar's top is one input-bar height above the body's bottom edge.
            PinBarOut.Position = new PointF(0, Size.Height - PinBarIn.Height);
            PinBarOut.Width = nodeWidth;

            // With radius 3 and body height 15 the dot sits at (-6, 4.5), left of the body and
            // vertically centered.
            FAssignmentIndicator.Position = new PointF(-FAssignmentIndicator.Radius * 2, RectBody.Size.Height / 2 - FAssignmentIndicator.Radius);

            // When not mutating, the bar keeps its last size but stays invisible through its
            // transparent style.
            if (Mutation)
            {
                //paint a bar with tinttextcolor to the left of the node
                FMutationBar.Size = new SizeF(1, this.Size.Height);
            }
            //if the svg is set to visible, update its and its backgrounds shape and position
            if (FIcon.Visible)
            {
                // Placed past the node's width, to the right of the body, level with the name
                // label.
                FIcon.Position = new PointF(nodeWidth + LabelHPadding, FMainText.Position.Y);
                FIcon.Aspect = Aspect.Clip;
                FIcon.Size = new SizeF(1, FMainText.CaptionExtents.Height / 2);
            }
        }
        #endregion

        #region MutationTest
        void CheckForMutation()
        {
            bool OutputPointsToInput(INodeSymbol n)
            {
                var output = n.GetStateOutput();
                var input = n.GetStateInput();

                // A node counts as mutating when it has a visible state output, has a state input,
                // and the output type is not immutable.
                return output != null && output.IsVisible && input != null && !output.Type.IsImmutable();
            }

            //check if node itself has set target
            var symbol = this.Node.GetSymbol();
            if (symbol is INodeSymbol n)
                Mutation = OutputPointsToInput(n);
        }
        #endregion

        #region UpdateLabel
        string UpdateMainLabel()
        {
            // Prefers the name part of the node reference and falls back to the node's own name
            // when the reference or its name part is null.
            var name = Node.Name.ToString();
            if (!Node.IsAnyProcessApp)
                name = Node?.NodeReference?.Name.NamePart ?? name;
            else
                name = Node?.NodeReference?.Name.NamePart ?? name;

            return name;
        }

        string UpdateSubLabel()
        {
            // Stays empty unless the symbol is a patched node whose definition asks for its
            // category to be shown.
            var label = "";
            if (Node != null)
            {
                if (Node.GetSymbol() is IPatchedNodeSymbol ns)
                    if (ns.RawNodeDefinition.ShowCategory)
                        label = ns.RawNodeDefinition.ParentCategory.Category.Name;
            }

            return label;
        }
        #endregion

        #region Inspektor
        public override PointF InspektorPosition()
        {
            // Right of the body by LabelOffset, at half its height.
            return new PointF(Body.Size.Width + LabelOffset, Body.Size.Height / 2);
        }

        public override void PopulateInspektor(InspektorView inspektor)
        {
            base.PopulateInspektor(inspektor);

            var definition = Node.NodeDefinitionSymbol;

            // Each dictionary pin group gets one string editor per matching pin instance, labeled
            // "Name #1", "Name #2" and so on; the counter starts again for every group.
            var pinGroups = definition.GetPins().Where(p => p.PinGroupKind == PinGroupKind.Dictionary);
            foreach (var def in pinGroups)
            {
                var counter = 1;

                foreach (var pin in Node.Pins)
                {
                    var pinSymbol = pin.GetSymbol() as IPinSymbol;
                    // Test pin group kinds manually as we will not be using id but instance here
                    if (pinSymbol?.IsPinGroupPin ?? false)
                        if (pinSymbol.Definition.UninstantiateAndUnspecialize() == def.UninstantiateAndUnspecialize())
                        {
                            var editor = EditorFactory.GetEditor(CanvasView, this, pin.Name, typeof(string), false);
                            editor.ValueChanged += (s, e) =>
                            {
                                // A rename builds a new pin model, syncs the canvas to the
                                // resulting solution, and makes it current only when the edit
                                // should enter history.
                                var newPin = pin.WithName((string)e.Value);
                                var newView = CanvasView.SyncViewAndModel(newPin.Solution);

                                if (e.AddToHistory)
                                    newView.MakeCurrent(SolutionUpdateKind.All);
                            };
                            editor.Style = Styles.Instance.Catalog(".node.iobox");
                            editor.FontStyle = Styles.Instance.Catalog(".font.iobox-font");
                            inspektor.AddEntry(editor, $"{def.Name} #{counter++}");
                        }
                }
            }
        }
        #endregion

        #region Intersection
        public override bool IntersectsWith(PickData pickData)
        {
            var hub = pickData.DataHubPickAreaW;
            // Resize picks need the resize strip and must miss every pin; alignment picks test
            // inflated bounds; any other pick tests the body and both pin bars.
            if (pickData.Reason == PickyReason.Resize)
            {
                if (!IntersectsWithResizeArea(hub))
                    return false;

                // The resize reason is dropped so that pins are tested with ordinary picking.
                var pickPinData = pickData.WithOutReason();

                // Resize shouldn't work on pins
                return PinViews.None(pv => pv.IntersectsWith(pickPinData));
            }
            else if (pickData.Reason == PickyReason.Alignment)
                return InflatedBounds(pickData.Inflated).IntersectsWith(pickData.NormalPickAreaW);

            return Body.IntersectsWith(hub) || PinBarIn.Body.IntersectsWith(hub) || PinBarOut.Body.IntersectsWith(hub);
        }

        /// <summary>
        /// Returns a bounding rect that also includes the pins
        /// </summary>
        public override RectangleF Bounds
        {
            get
            {
                var b = base.Bounds;
                // With base bounds (10,20,60,15) and bars 4 high this gives (10,16,60,19).
                return new RectangleF(b.X, b.Y - PinBarIn.Height, b.Width, b.Height + PinBarOut.Height);
            }
        }

        public RectangleF InflatedBounds(float i)
        {
            var b = Bounds;
            // Grows the rectangle by i on every side.
            b.Inflate(i, i);
            return b;
        }

        protected override bool IntersectsWithChildren(PickData pickData)
        {
            //Better give the hub a little extra place
            var bounds = base.Bounds;
            var hubHeight = PinBarIn.Height + 5; // +5 cause otherwise the inspektoripin fails to hit in defferent patches/node resolutions
            // With base (0,0,60,15), an input-bar height of 4 (hub height 9) and an extra size of
            // (2,3), the hub rectangle is (-2,-12,64,39).
            var hubRect = new RectangleF(bounds.X - NodePinExtraSize.Width, bounds.Y - hubHeight - NodePinExtraSize.Height,
                bounds.Width + 2 * NodePinExtraSize.Width, bounds.Height + 2 * (hubHeight + NodePinExtraSize.Height));

            //it could be that an edit is placed "over" the pinbar - check for editors as well
            var hitEditor = PinViews.SelectMany(pv => pv.Views).OfType<IValueEditor>().Cast<View>()
                .Any(ev => ev.IntersectsWith(pickData));

            return (hubRect.IntersectsWith(pickData.DataHubPickAreaW) || hitEditor);
        }

        protected override bool IntersectsWithResizeArea(RectangleF rect)
        {
            // "Scale" resize area
            var resizeArea = 1 / this.CanvasView.CanvasEditor.ZoomFactor * ResizeArea;

            // Resize area of the node itself. Should be slightly smaller horizontally
            // since otherwise it would be really hard to grab a node if it has a defined size.
            var resizeRect = new RectangleF(FNewBounds.Right - resizeArea, FNewBounds.Top + NodePinSize.Height,
                2 * resizeArea, FNewBounds.Height - 2 * NodePinSize.Height);

            return resizeRect.IntersectsWith(rect);
        }
        #endregion

        #region SetModel
        protected override void SetModel(Element oldValue, Model.Element value)
        {
            //first reset the "views" union
            ResetViews();

            base.SetModel(oldValue, value);
        }
        #endregion

        #region Store Settings
        internal override Element StoreSettings(Element e)
        {
            // Writes the working bounds, including a width the user widened, into the node passed
            // in.
            return (e as Model.Node).WithBounds(FNewBounds, false);
        }
        #endregion
    }
}
