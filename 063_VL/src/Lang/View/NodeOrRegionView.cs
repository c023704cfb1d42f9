/*
 * Base view for nodes and regions on a patch canvas. It tracks whether the body's style draws a
 * visible outline, so that style changes redraw the area around it. It also fills the inspector
 * with one boolean toggle per optional pin of the node's definition. Toggling adds or removes that
 * pin in the model, then syncs the canvas with the resulting solution and requests a redraw.
 */
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Drawing;
using System.Linq;
using VL.Core.CompilerServices;
using VL.Core.Import;
using VL.Core.Viewer;
using VL.HDE.PatchEditor;
using VL.HDE.PatchEditor.Editors;
using VL.Model;
using VL.Lang;
using VL.Lang.Patching;
using VL.Lang.Symbols;
using VL.Lang.View;

namespace VL.Lang.View
{
    public abstract class NodeOrRegionView : CompoundView, INodeInPatchView, IPatchCastView
    {
        public Node Node => Model as Node;
        
        public virtual IEnumerable<PinView> PinViews => base.PinViews;
        
        public NodeOrRegionView(CanvasView canvasView, CompoundView parentView) : base(canvasView, parentView)
        {
        }

        /// <summary>
        /// True when the last applied style had a visible stroke.
        /// </summary>
        private bool FHadStroke;

        protected override void DoUpdateStyle()
        {
            // Checked before the base update, so removing a stroke still invalidates the old drop
            // shadow.
            if (FHadStroke)
                Invalidate(false); // This is necessary to update the drop shadow
            
            base.DoUpdateStyle();
            FHadStroke = HasStroke();
        }

        private bool HasStroke()
        {
            var style = Body?.Style;
            if (style?.Stroke is Pen pen)
            {
                // A stroke counts only when it has a positive width and a non-transparent color.
                if (pen.Width > 0)
                    return pen.Color.A > 0;
            }

            return false;
        }

        public override void PopulateInspektor(InspektorView inspektor)
        {
            //create inspector entries
            var nodeSymbol = Node.GetSymbol() as INodeSymbol;
            var nodeDef = nodeSymbol?.NodeDefinition;
            var optionalPins = nodeDef?.GetOptionalPins(Node.GetScope());
            
            if (optionalPins != null)
            {

                foreach (var pin in optionalPins)
                {
                    // Each toggle starts checked when the node already has a pin of that name, and
                    // the pin definition travels in Tag for Editor_ValueChanged.
                    var editor = EditorFactory.GetEditor(CanvasView, this, typeof(bool), Node.Pins.Where(p => p.Name == pin.Name).Any());
                    editor.ValueChanged += Editor_ValueChanged;
                    editor.Tag = pin;
                    editor.Style = VL.Core.Viewer.Styles.Catalog(".constant");
                    editor.FontStyle = VL.Core.Viewer.Styles.Catalog(".constant-font");
                    inspektor.AddEntry(editor, "Show " + pin.Name);
                }
            }

        }

        protected void Editor_ValueChanged(object sender, ValueChangedEventArgs e)
        {
            var node = Model as Node;
            if (node == null)
                return; 

            var pinDef = (IPinDefinitionSymbol)((IValueEditor)sender).Tag;

            var pin = node.Pins.FirstOrDefault(p => p.Name == pinDef.Name);

            Node newElement = null;

            if ((bool)e.Value)
            {
                //create new pin and set only that node
                var newPin = node.GetOrAddPin(pinDef.Name, pinDef.IsInput);
                // The node is taken from the new pin rather than the old reference, then looked up
                // again in a temporary compilation of its solution through GetNewElement.
                newElement = newPin.ParentNode;
                newElement = newElement.Solution.WithTempCompilation().GetNewElement(newElement);
            }
            else if(pin != null)
            {
                newElement = node.RemoveDescendentEager(pin);
            }

            // Unchecking a pin that does not exist leaves newElement null, so nothing changes.
            if(newElement == null)
                return;
            
            var newSolution = CanvasView.SyncViewAndModel(newElement.Solution);
            // Only edits flagged for history make the new solution current.
            if (e.AddToHistory)
                newSolution.MakeCurrent(); 
            CanvasView.RequestUpdateSceneAndDraw();
        }
    }
}
