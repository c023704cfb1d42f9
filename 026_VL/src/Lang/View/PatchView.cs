/*
 * Shows a nested patch: after the base compound view takes the new model, child views are
 * reconciled against the compound's nested patches and then its links, where the create callback
 * builds a PatchView or LinkView and registers it with the canvas, and the update callback hands
 * an existing view its matching model.
 */
using System.Linq;
using VL.Core.Viewer;
using VL.Core.Viewer.GraphicalEditor;
using VL.HDE.PatchEditor.Editors;
using VL.Lang.Menu;
using VL.Lang.Symbols;
using VL.Model;

namespace VL.Lang.View
{
    class PatchView : CompoundView
    {
        public VL.Model.Patch Patch => Model as VL.Model.Patch;

        protected override void SetModel(Element oldValue, Element value)
        {
            base.SetModel(oldValue, value);

            RestoreViewHelpers.RestoreViews(Compound.Children.OfType<VL.Model.Patch>(), 
                                            PatchSync, 
                                            (m) => CanvasView.AddViewToMapAndRecording(new PatchView(CanvasView, this, m)), 
                                            (v,m) => { v.Model = m; });

            RestoreViewHelpers.RestoreViews(Compound.Children.OfType<VL.Model.Link>(), 
                                            LinkSync, 
                                            (m) => CanvasView.AddViewToMapAndRecording(new LinkView(CanvasView, this, m)),
                                            (v,m) => { v.Model = m; });
        }

        public PatchView(CanvasView containingCanvasView, CompoundView parentView, VL.Model.Patch patch)
            : base(containingCanvasView, parentView)
        {
            this.Model = patch;
        }
    }
}
