/*
 * Adds a finder mark to element views. ShowSearchMark puts a rectangle, two units larger than
 * Bounds on each side, behind the body in the body's parent. Position and Size keep it aligned,
 * and DoUpdateStyle styles it as the active result or an ordinary one. HideSearchMark or Dispose
 * remove it.
 */
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Diagnostics;
using System.Drawing;

using VL.Core;
using VL.Core.Viewer;
using VL.Core.Viewer.GraphicalEditor;

namespace VL.Lang.View
{
    [DebuggerDisplay("{DebugInfo}")]
    abstract class ModelView : ElementView
    {
        public ModelView(CanvasView containingCanvasView, View parentView) : base(containingCanvasView, parentView)
        {
        }

        /// <summary>
        /// Removes the mark through its own Parent, and only while it is still attached.
        /// </summary>
        public override void Dispose()
        {
            if (FSearchMark != null && FSearchMark.Parent != null)
            {
                FSearchMark.Parent.Remove(FSearchMark);
            }
            base.Dispose();
        }

        bool FIsActiveSearchMark;
        public bool IsActiveSearchMark
        {
            // Restyles on every set, even when the value is unchanged; there is no getter.
            set
            {
                FIsActiveSearchMark = value;
                InvalidateStyle(false);
            }
        }

        IRectangle FSearchMark;
        internal bool ToBeDisposed;

        public override PointF Position
        {
            get => base.Position;
            set
            {
                base.Position = value;
                if (FSearchMark != null)
                {
                    FSearchMark.Position = GetMarkBounds().Location;
                }
            }
        }

        public override SizeF Size
        {
            // Only resizes the mark: the base setter, which throws, is not called, and the getter
            // is inherited from ElementView.
            set
            {
                if (FSearchMark != null)
                {
                    FSearchMark.Size = GetMarkBounds().Size;
                }
            }
        }

        /// <summary>
        /// For example, bounds at (10,10) of size 100x20 give (8,8) of size 104x24.
        /// </summary>
        public virtual RectangleF GetMarkBounds()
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
                // The active result gets .finder-result, and all other marks get .finder-results.
                if (FIsActiveSearchMark)
                {
                    FSearchMark.Style = Styles.Instance.Catalog(".finder-result");
                }
                else
                {
                    FSearchMark.Style = Styles.Instance.Catalog(".finder-results");
                }
            }
        }

        public void ShowSearchMark()
        {
            FSearchMark = CanvasEditor.CreateRectangle();
            var markBounds = GetMarkBounds();
            FSearchMark.Size = GetMarkBounds().Size;
            FSearchMark.Position = markBounds.Location;
            FSearchMark.Style = Styles.Instance.Catalog(".finder-results");
            // It shares the body's container and goes behind the body, so its inflated edge shows
            // around the element.
            Body.Parent.Add(FSearchMark);
            FSearchMark.MoveToBack();
        }

        public void HideSearchMark()
        {
            // Does nothing when no mark is shown.
            if (FSearchMark != null)
            {
                Body.Parent.Remove(FSearchMark);
                FSearchMark = null;
            }
        }

    }
}
