/*
 * Extends ElementView with two features. The first is registration in the canvas view map, keyed
 * by the model's Identity. The second is an optional search-mark rectangle placed in the body's
 * parent behind the view, which is kept aligned with the view's bounds whenever position or size
 * is set. DoUpdateStyle switches the mark between the active and the inactive finder style.
 */
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Runtime.CompilerServices;
using VL.Core;
using VL.Core.Viewer;
using VL.Core.Viewer.GraphicalEditor;
using VL.HDE.PatchEditor.Editors;
using VL.Model;

namespace VL.Lang.View
{
    [DebuggerDisplay("{DebugInfo}")]
    public abstract class ModelView : ElementView
    {
        private bool FIsActiveSearchMark;
        private IRectangle FSearchMark;

        public ModelView(CanvasView containingCanvasView, View parentView) : base(containingCanvasView, parentView) { }

        public override Element Model
        {
            set
            {
                // Only the step from no model to a model adds a map entry; Dispose removes the
                // entry using the current model's identity.
                if (Model == null && value != null)
                    CanvasView.AddToViewMap(value.Identity, this);

                base.Model = value;
            }
        }

        public override void Dispose()
        {
            if (Model != null && !FDisposed)
                CanvasView.RemoveFromViewMap(Model.Identity, this);

            if (FSearchMark != null && FSearchMark.Parent != null)
                FSearchMark.Parent.Remove(FSearchMark);

            base.Dispose();
        }

        /// <summary>
        /// Invalidates the style even when the value is unchanged; the flag is read only in
        /// DoUpdateStyle.
        /// </summary>
        public bool IsActiveSearchMark
        {
            set
            {
                FIsActiveSearchMark = value;
                InvalidateStyle(false);
            }
        }

        public override PointF Position
        {
            get { return base.Position; }
            set
            {
                base.Position = value;
                if (FSearchMark != null)
                    FSearchMark.Position = GetSearchMarkBounds().Location;
            }
        }

        public override SizeF Size
        {
            set
            {
                if (FSearchMark != null)
                    FSearchMark.Size = GetSearchMarkBounds().Size;
            }
        }

        /// <summary>
        /// Returns Bounds grown by 2 units on every side. For example, (10, 10, 100, 40) becomes
        /// (8, 8, 104, 44).
        /// </summary>
        public virtual RectangleF GetSearchMarkBounds()
        {
            var bounds = Bounds;
            bounds.Inflate(2, 2);
            return bounds;
        }

        protected override void DoUpdateStyle()
        {
            base.DoUpdateStyle();

            if (FSearchMark != null)
            {
                if (FIsActiveSearchMark)
                    FSearchMark.Style = Styles.Catalog(".finder-result");
                else
                    FSearchMark.Style = Styles.Catalog(".finder-results");
            }
        }

        public void ShowSearchMark()
        {
            FSearchMark = CanvasEditor.CreateRectangle();
            var searchMarkBounds = GetSearchMarkBounds();
            FSearchMark.Size = GetSearchMarkBounds().Size;
            FSearchMark.Position = searchMarkBounds.Location;
            FSearchMark.Style = Styles.Catalog(".finder-results");
            // Body must already have a parent, because the mark is added there; MoveToBack then
            // places the mark behind its siblings.
            Body.Parent.Add(FSearchMark);

            FSearchMark.MoveToBack();
        }

        public void HideSearchMark()
        {
            if (FSearchMark != null)
            {
                Body.Parent.Remove(FSearchMark);
                FSearchMark = null;
            }
        }
    }
}
