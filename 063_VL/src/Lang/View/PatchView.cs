using System.Linq;
using VL.Model;
using VL.Core;
using VL.Core.Viewer.GraphicalEditor;
using VL.Core.Viewer;


namespace VL.Lang.View
{
    public class PatchView : CompoundView
    {
        public Patch Patch
        {
            // Null when the model is not a Patch.
            get { return Model as Patch; }
        }

        protected override void SetModel(Element oldValue, Element value)
        {
            // Runs after the base call so Compound already reflects the new model.
            base.SetModel(oldValue, value);

            //get all child patches and restore the ones who don't have a view yet
            ModelRestoreNodes.RestoreViews<PatchView, Patch>(Compound.Children.OfType<Patch>(), ref PatchViews,
                (Patch m) => CanvasView.AddViewToMapAndRecording(new PatchView(CanvasView, this, m)),
                (PatchView v) => v.Patch,
                (PatchView v, Patch m) => { v.Model = m; });

            //get all link models and restore the ones who don't have a view yet
            ModelRestoreNodes.RestoreViews<LinkView, Link>(Compound.Children.OfType<Link>(), ref LinkViews,
                (Link m) => CanvasView.AddViewToMapAndRecording(new LinkView(CanvasView, this, m)),
                (LinkView v) => v.Link,
                (LinkView v, Link m) => { v.Model = m; });
        }

        public PatchView(CanvasView containingCanvasView, CompoundView parentView, Model.Patch patch)
            : base(containingCanvasView, parentView)
        {
            // Setting the model restores the child patch and link views through SetModel.
            Model = patch;
        }
    }
}
