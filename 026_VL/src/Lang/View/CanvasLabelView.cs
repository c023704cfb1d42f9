/*
 * Shows a canvas's title as an editable label, with a type icon on its left and a fixed "HasPatch"
 * svg on its right. The constructor builds the two string editors and the svg, makes the label
 * editor's body the view's body, and adds it to the given parent body. It then assigns the model,
 * which fills the label text and icon from the canvas type. For a canvas with no parent
 * definition, label edits are written back by renaming or recategorizing the canvas, syncing the
 * new solution with the view and making it current when the edit goes into history. Style and
 * layout are recomputed in the update overrides, and the layout shrinks to a square when the label
 * is empty.
 */
using System.Drawing;
using System.Linq;
using System.Reactive.Concurrency;
using System.Reactive.Linq;
using System.Collections.Immutable;
using System.Windows.Forms;

using VL.Core.Viewer;
using VL.Core.Viewer.GraphicalEditor;
using VL.HDE.PatchEditor.Editors;

using VL.Model;
using VL.Lang;

using VL.Lang.Symbols;

namespace VL.Lang.View
{
    class CanvasLabelView : ModelView, IPatchCastView
    {
        private readonly StringEditor FCanvasTypeIcon;
        private readonly StringEditor FLabel;
        private readonly ISvg FIcon;

        private const float CHeight = 30;
        private const int CPadding = 8;

        /// <summary>
        /// The label and type icon are children that can reach outside the base bounds, so their
        /// global bounds are unioned in to cover them when picking and drawing.
        /// </summary>
        public override RectangleF Bounds
        {
            get { return RectangleF.Union(RectangleF.Union(base.Bounds, FLabel.GlobalBounds), FCanvasTypeIcon.GlobalBounds); }
        }

        protected override void CollectViews(ImmutableArray<View>.Builder views)
        {
            base.CollectViews(views);
            views.AddIfNotNull(FLabel);
            views.AddIfNotNull(FCanvasTypeIcon);
        }

        public override Element Model
        {
            set
            {
                base.Model = value;
                // A null canvas matches no case, so the label and icon keep whatever values they
                // had.
                switch (Canvas?.CanvasType)
                {
                    case CanvasType.Normal:
                        FLabel.Value = Canvas?.Name;
                        // A single space rather than an empty string keeps the icon editor
                        // non-empty for Normal canvases.
                        FCanvasTypeIcon.Value = " ";
                        break;
                    case CanvasType.Partition:
                        FLabel.Value = Canvas?.Name;
                        // A Partition gets the category icon only when it has a visible name;
                        // otherwise the icon keeps its previous value.
                        if (!string.IsNullOrWhiteSpace(FLabel.Value))
                            FCanvasTypeIcon.Value = Icons.Category;
                        break;
                    case CanvasType.FullPath:
                        // FullPath canvases show the full name of their manual category, not the
                        // canvas name.
                        FLabel.Value = Canvas?.ManualCategory?.FullName;
                        FCanvasTypeIcon.Value = Icons.FullCategory;
                        break;
                }

                // Position is only derived from the canvas when the label's body hangs directly
                // under the solid root; it is the canvas position run through Minus with (0,
                // CHeight), so for a canvas at (100, 200) that offset is (0, 30).
                if (Canvas != null && Body.Parent == CanvasEditor.SolidRoot)
                {
                    Position = Canvas.Position.Minus(new PointF(0, CHeight));
                }
            }
        }

        public Canvas Canvas => this.Model as Canvas;

        public CanvasLabelView(CanvasView containingCanvasView, CompoundView parentView, IGraphElement parentBody, Canvas canvas)
            : base(containingCanvasView, parentView)
        {
            FCanvasTypeIcon = new StringEditor(CanvasView, this, " ", false)
            {
                ManualSize = new SizeF(0, CHeight)
            };

            FLabel = new StringEditor(CanvasView, this, canvas?.Name, UserInputPurpose.CategoryName, false, true)
            {
                HorizontalValuePadding = CPadding,
                LabelPosition = Anchor.CenterLeft
            };

            // Label edits are written back only for canvases whose ParentDefinition is null; for
            // other canvases the label is display-only.
            if (canvas != null && canvas.ParentDefinition == null)
            {
                FLabel.ValueChanged += HandleLabelChanged;
            }

            FIcon = CanvasEditor.CreateSvg(Icons.GetSvg("HasPatch"));
            FIcon.Anchor = Anchor.CenterRight;
            FIcon.Aspect = Aspect.Fit;
            FIcon.Size = new SizeF(CHeight, 15f);

            // The label editor's body doubles as this view's body, so the type icon and svg move
            // with it. It must be set before parentBody.Add and before the model is assigned,
            // because the Model setter reads Body.Parent.
            Body = FLabel.Body;
            Body.Add(FCanvasTypeIcon.Body);
            Body.Add(FIcon);

            parentBody.Add(Body);

            // Assigned last so the setter finds the editors and the body already in place.
            this.Model = canvas;
        }

        public override void Dispose()
        {
            FCanvasTypeIcon.Dispose();

            FLabel.ValueChanged -= HandleLabelChanged;
            FLabel.Dispose();
            base.Dispose();
        }

        public void EditLabel()
        {
            FLabel.GoIntoEditMode();
        }

        protected override void DoUpdateStyle()
        {
            base.DoUpdateStyle();

            // Selection swaps the whole style string before ApplyStyleOptions adds any options to
            // it; the type icon reuses the label's font so both line up.
            var style = ".patch.canvas-label";
            if (Selected)
                style = ".node-selected.canvas-label-selected";
            style = ApplyStyleOptions(style);

            FLabel.Style = Styles.Instance.Catalog(style);
            FLabel.FontStyle = Styles.Instance.Catalog(".large-font.canvas-label-font");
            FCanvasTypeIcon.Style = Styles.Instance.Catalog(".transparent");
            FCanvasTypeIcon.FontStyle = FLabel.FontStyle;
            FIcon.Style = Styles.Instance.Catalog(".node");
        }

        protected override void DoUpdateShapeAndStructure()
        {
            // With an empty label the view collapses to a CHeight square (30×30) with the svg at
            // (15, 15), and the type icon is not repositioned.
            if (string.IsNullOrEmpty(FLabel.Value))
            {
                FLabel.ManualSize = new SizeF(CHeight, CHeight);
                FIcon.Position = new PointF(15, 15);
                return;
            }
            // The icon's x is 15 minus twice VC.LabelHPadding, so it starts inside the label's
            // 15-unit left padding set just below.
            int iconOffset = 15 - VC.LabelHPadding*2;
            FCanvasTypeIcon.Position = new PointF(iconOffset, 0);

            FLabel.HorizontalValuePadding = 15;
            // Width is the text's minimum width plus CPadding plus 7. For example, a minimum width
            // of 100 gives 115, and the svg is then placed at x = 100.
            FLabel.ManualSize = new System.Drawing.SizeF(FLabel.MinimumSize.Width + CPadding + 7f, CHeight);
            FIcon.Position = new PointF(FLabel.ManualSize.Width - 15, 15);
        }

        private void HandleLabelChanged(object sender, ValueChangedEventArgs args)
        {
            // The edited value arrives boxed and is cast to string. Normal and Partition canvases
            // are renamed, while FullPath canvases get the category whose full name matches the
            // text.
            var value = (string)args.Value;

            Solution solution = null;
            switch (Canvas?.CanvasType)
            {
                case CanvasType.Normal:
                case CanvasType.Partition:
                    solution = Canvas.WithName(value).Solution;
                    break;
                case CanvasType.FullPath:
                    solution = Canvas.WithCategory(Category.GetCategoryForFullName(value, null)).Solution;
                    break;
            }

            // The changed solution is synced with the view first, and is made current only when
            // the edit is meant to enter the undo history.
            solution = CanvasView.SyncViewAndModel(solution);

            if (args.AddToHistory)
                solution.MakeCurrent();

            Invalidate();
            CanvasView.RequestUpdateSceneAndDraw();
        }

        public override bool IntersectsWith(PickData pickData)
        {
            // Resize picks never hit the label, so it can't be resized; any other pick hits if the
            // base view or the label editor does.
            if (pickData.Reason == PickyReason.Resize)
                return false;

            if (base.IntersectsWith(pickData))
                return true;

            return FLabel?.IntersectsWith(pickData) ?? false;
        }
    }
}
