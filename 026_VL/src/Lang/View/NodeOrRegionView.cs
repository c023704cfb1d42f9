/*
 * Shared view logic for nodes and regions: pin bars, a help priority highlight, and inspector
 * entries that edit the node model. DoUpdateShapeAndStructure creates, places or disposes the
 * HelpFlagView based on the canvas's ShowHelpFlags and the node's HelpFocus, and DoUpdateStyle
 * keeps its style in step. PopulateInspektor adds one bool editor per optional pin of the node's
 * definition, plus an auto connect editor. Their handlers build a new Node, pass its solution to
 * CanvasView.SyncViewAndModel, make it current when the change goes to history, and request a
 * redraw.
 */
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Drawing;
using System.Linq;

using VL.Core.CompilerServices;
using VL.Core.Viewer;
using VL.Core.Viewer.GraphicalEditor;
using VL.HDE.PatchEditor.Editors;
using VL.Lang.Symbols;
using VL.Model;
using VL.UI.Core;
using SymbolKind = VL.Model.ElementKind;

namespace VL.Lang.View
{
    abstract class NodeOrRegionView : CompoundView
    {
        protected ISvg FIcon;
        protected HelpFlagView FHelpFlagHighlight;
        /// <summary>
        /// Whether the body's style had a visible stroke at the last DoUpdateStyle; see HasStroke.
        /// </summary>
        bool FHadStroke;

        public Node Node => this.Model as Node;

        public HelpFlagView HelpFlagHighlight => FHelpFlagHighlight;

        public PinBarView PinBarIn { get; protected set; }

        public PinBarView PinBarOut { get; protected set; }

        public IEnumerable<PinView> PinViews
        {
            get
            {
                // Inputs come first, then outputs; both bars must be set.
                return PinBarIn.PinViews.Concat(PinBarOut.PinViews);
            }
        }

        public NodeOrRegionView(CanvasView canvasView, CompoundView parentView) : base(canvasView, parentView)
        {
        }

        public override void Dispose()
        {
            if (FHelpFlagHighlight != null)
                FHelpFlagHighlight.Dispose();

            base.Dispose();
        }

        protected override void CollectViews(ImmutableArray<View>.Builder views)
        {
            base.CollectViews(views);
            // Adds the help flag only when it exists.
            views.AddIfNotNull(FHelpFlagHighlight);
        }

        protected override void DoUpdateStyle()
        {
            // When the previous style drew a stroke, the view is invalidated before restyling,
            // whatever the new style is.
            if (FHadStroke)
                Invalidate(false);

            base.DoUpdateStyle();

            FHadStroke = HasStroke();

            // Once lowercased below, this gives the same .helppriority-high or .helppriority-low
            // names that HelpFlagView picks in its constructor.
            string helpStyle = Node.HelpFocus == VL.Model.HelpPriority.High ? "High" : "Low";
            if (FHelpFlagHighlight != null)
                FHelpFlagHighlight.Body.Style = Styles.Instance.Catalog(".helppriority-" + helpStyle.ToLower());
        }

        bool HasStroke()
        {
            // True only for a stroke with positive width and non-zero alpha; a missing body, style
            // or stroke counts as no stroke.
            var stroke = Body?.Style?.Stroke;
            if (stroke != null)
            {
                if (stroke.StrokeWidth > 0)
                    return stroke.Color.Alpha > 0;

                return false;
            }

            return false;
        }

        public override void PopulateInspektor(InspektorView inspektor)
        {
            // Pin structure based on signature
            // Append pin structure stuff
            var nodeSymbol = (Node.GetSymbol() as INodeSymbol)?.NodeDefinition;
            // No pin entries are added when the node has no node definition symbol or the
            // definition reports no optional pins.
            var optionalPins = nodeSymbol?.GetOptionalPins();
            if (optionalPins is not null)
            {
                // Set once from the definition's DirectPins flag and never changed inside the
                // loop.
                var first = ((nodeSymbol.Kind & SymbolKind.DirectPins) != 0);
                string lastFragmentId = null;
                foreach (var pin in optionalPins)
                {
                    // Assigned before use, so it always holds the current pin's fragment id.
                    lastFragmentId = pin.FragmentId;
                    // Grab pin
                    var modelPin = Node.Pins.Where(
                        p => p.Name == pin.Name
                             && p.IsInput == pin.IsInput).FirstOrDefault();
                    // Make a bool editor for the state, show the name as the label
                    var editor = EditorFactory.GetEditor(this.CanvasView, this, modelPin is not null && !modelPin.IsHidden, typeof(bool));
                    editor.ValueChanged += Editor_ValueChanged;
                    editor.Tag = pin;
                    editor.Style = Styles.Instance.Catalog(".node.iobox");
                    editor.FontStyle = Styles.Instance.Catalog(".font.iobox-font");

                    // Applies only to definitions with direct pins and to pins whose kind is
                    // exactly IOBox | Connector. The caption then names the fragment, so fragment
                    // X gives Show Apply X, while other pins give Show plus the pin name.
                    bool isApplyDirectPin = first && pin.Kind == (SymbolKind.IOBox | SymbolKind.Connector);
                    var caption = isApplyDirectPin ? "Show Apply " + lastFragmentId : "Show " + pin.Name;
                    inspektor.AddEntry(editor, caption);
                    if (isApplyDirectPin)
                        (editor.ParentView as LabeledEditor).LabelEditor.FontStyle = Styles.Instance.Catalog(".font.type-font");
                }
            }
            // Definitions get no auto connect entry.
            if (!Node.IsAnyDefinition)
            {
                // AutoConnect editor
                var editor = EditorFactory.GetEditor(this.CanvasView, this, Node.AutoConnect, typeof(bool));
                editor.ValueChanged += AutoConnect_ValueChanged;
                editor.Style = Styles.Instance.Catalog(".node.iobox");
                editor.FontStyle = Styles.Instance.Catalog(".font.iobox-font");
                inspektor.AddEntry(editor, "Connect to Signature");
            }
        }

        protected void Editor_ValueChanged(object sender, ValueChangedEventArgs e)
        {
            // Ignores the event when the model is no longer a Node.
            if (this.Model is not Node originalNode)
                return;

            var pinDef = (IPinDefinitionSymbol)(sender as IValueEditor).Tag;
            var pinToRemove = originalNode.Pins.Where(p => p.Name == pinDef.Name && p.IsInput == pinDef.IsInput).FirstOrDefault();
            Node newNode = null;
            // Checking adds or unhides the pin and takes the resulting parent node, then looks
            // that node up in a temporary compilation of its solution. Unchecking removes the
            // matching pin only if the node has it.
            if ((bool)e.Value)
            {
                // Create IOBox and update node
                newNode = originalNode.GetOrAddPin(pinDef.Name, pinDef.IsInput).WithIsHidden(false).ParentNode;
                newNode = newNode.Solution.WithTempCompilation().GetNewElement(newNode);
            }
            else if (pinToRemove is not null)
            {
                // Remove from node
                newNode = originalNode.RemoveDescendentEager(pinToRemove);
            }
            // There is nothing to sync when unchecking a pin the node lacks.
            if (newNode == null)
                return;

            var solution = CanvasView.SyncViewAndModel(newNode.Solution);
            // MakeCurrent runs only when the event asks to add to history; otherwise the synced
            // solution is not made current.
            if (e.AddToHistory)
                solution.MakeCurrent();

            CanvasView.RequestUpdateSceneAndDraw();
        }

        private void AutoConnect_ValueChanged(object sender, ValueChangedEventArgs e)
        {
            // Same flow as Editor_ValueChanged, using the new AutoConnect value and with no null
            // check.
            Node newNode = Node.WithAutoConnect((bool)e.Value);
            var solution = CanvasView.SyncViewAndModel(newNode.Solution);
            if (e.AddToHistory)
                solution.MakeCurrent();

            CanvasView.RequestUpdateSceneAndDraw();
        }

        protected override void DoUpdateShapeAndStructure()
        {
            base.DoUpdateShapeAndStructure();

            // Create or destroy help highlighting if needed
            if (FHelpFlagHighlight is null && this.CanvasView.ShowHelpFlags && Node.HelpFocus.HasValue)
            {
                FHelpFlagHighlight = new HelpFlagView(this.CanvasView, this);
            }

            if (FHelpFlagHighlight != null)
            {
                if (this.CanvasView.ShowHelpFlags && Node.HelpFocus.HasValue)
                {
                    // Sized to the mark bounds, two units past Bounds on each side, and given the
                    // tooltip text Tooltips.HelpFlag followed by High or Low.
                    var bounds = GetMarkBounds();
                    FHelpFlagHighlight.Body.Position = bounds.Location;
                    ((IRectangle)FHelpFlagHighlight.Body).Size = bounds.Size;
                    string helpFocus = Node.HelpFocus == HelpPriority.High ? "High" : "Low";
                    FHelpFlagHighlight.Text = Tooltips.HelpFlag + helpFocus;
                }
                else
                {
                    // Turning help flags off or clearing the focus disposes the flag and clears
                    // the field, so a new one is created the next time the conditions hold.
                    FHelpFlagHighlight.Dispose();
                    FHelpFlagHighlight = null;
                }
            }
        }
    }
}
