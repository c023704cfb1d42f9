/*
 * Shows a canvas's title in the patch editor as one row built from three string editors: a
 * canvas-type icon, the editable name and a patch icon at the right end. The label editor's body
 * serves as this view's body, and the two icon bodies are added into it, so all three move
 * together. Setting Model fills the label and the type icon according to the canvas type and, for
 * a label on the solid root, places it above the canvas. Edits typed into the label go back
 * through HandleLabelChanged, which derives a new solution from the canvas and syncs the views
 * with it.
 */
using System.Linq;
using VL.HDE.PatchEditor.Editors;
using VL.Model;
using VL.Core.Viewer;
using VL.HDE.PatchEditor;
using System.Drawing;
using VL.Core.Viewer.GraphicalEditor;

namespace VL.Lang.View
{
	public class CanvasLabelView : ModelView, IPatchCastView
	{
		StringEditor FCanvasTypeIcon;
		StringEditor FLabel;
        StringEditor FIcon;

        /// <summary>
        /// Row height shared by all three editors, and the distance the label sits above the canvas
        /// position.
        /// </summary>
        const float CHeight = 30;
        const int CPadding = 8;

		/// <summary>
		/// Bounds for picking and layout cover the base bounds plus the label and type-icon
		/// editors, in global coordinates.
		/// </summary>
		public override System.Drawing.RectangleF Bounds => System.Drawing.RectangleF.Union(System.Drawing.RectangleF.Union(base.Bounds, FLabel.GlobalBounds), FCanvasTypeIcon.GlobalBounds);

		public override System.Collections.Generic.IEnumerable<View> Views => base.Views.Concat(FLabel.YieldReturnIfNotNull()).Concat(FCanvasTypeIcon.YieldReturnIfNotNull()).Concat(FIcon.YieldReturnIfNotNull());

		public override VL.Model.Element Model
		{
			set
			{
                base.Model = value;
				// Only Group, Topic and FullCategory write text. Any other type, or a null canvas,
				// leaves the previous label and icon values in place. A Topic with a blank name
				// keeps its earlier icon, which is " " from the constructor on the first set.
				switch (Canvas?.CanvasType)
				{
					case CanvasType.Group:
						this.FLabel.Value = Canvas?.Name;
						FCanvasTypeIcon.Value = " ";
						break;
					case CanvasType.Topic:
						FLabel.Value = Canvas?.Name;
						if (!string.IsNullOrWhiteSpace(FLabel.Value))
							FCanvasTypeIcon.Value = Icons.Category;
						break;
					case CanvasType.FullCategory:
						FLabel.Value = Canvas?.ManualCategory?.FullName;
						FCanvasTypeIcon.Value = Icons.FullCategory;
						break;
				}

				// Only a label whose body hangs directly on the solid root follows the canvas. For
				// example, a canvas at (100, 200) puts the label at (100, 170).
				if (Canvas != null && Body.Parent == this.CanvasEditor.SolidRoot)
				{
					Position = ((System.Drawing.PointF)Canvas.Position).Minus(new System.Drawing.PointF(0, CHeight));
				}
			}
		}

		public Canvas Canvas => this.Model as Canvas;

		public CanvasLabelView(CanvasView containingCanvasView, CompoundView parentView, VL.Core.Viewer.GraphicalEditor.IGraphElement parentBody, VL.Model.Canvas canvas)
			: base(containingCanvasView, parentView)
		{
            // The type icon gets a fixed height only; its width of 0 is left for the editor to
            // size.
            FCanvasTypeIcon = new StringEditor(this.CanvasView, this, " ");
            FCanvasTypeIcon.VerticalValueAlignment = VerticalAlignment.Middle;
            FCanvasTypeIcon.HorizontalValueAlignment = HorizontalAlignment.Center;
            FCanvasTypeIcon.ManualSize = new System.Drawing.SizeF(0, CHeight);

            // The label starts with the canvas name and takes input as a canvas name. Its
            // ValueChanged event drives the model update in HandleLabelChanged.
            this.FLabel = new StringEditor(this.CanvasView, this, canvas?.Name, UserInputPurpose.CanvasName, false, true);
			this.FLabel.ValueChanged += HandleLabelChanged;
            this.FLabel.HorizontalValuePadding = CPadding;
            this.FLabel.VerticalValueAlignment = VerticalAlignment.Middle;
            this.FLabel.HorizontalValueAlignment = HorizontalAlignment.Left;

            FIcon = new StringEditor(this.CanvasView, this, Icons.Patch);
            FIcon.VerticalValueAlignment = VerticalAlignment.Middle;
            FIcon.HorizontalValueAlignment = HorizontalAlignment.Center;
            FIcon.ManualSize = new System.Drawing.SizeF(CHeight, CHeight);

            // Adopting the label's body means the icons added next become its children. parentBody
            // then receives the whole row at once.
            this.Body = this.FLabel.Body;
			this.Body.Add(FCanvasTypeIcon.Body);
			this.Body.Add(FIcon.Body);
			parentBody.Add(this.Body);
			// Model is set last because its setter writes into the editors and reads Body.Parent,
			// and both exist only after the lines above.
			this.Model = canvas;
		}

		public override void Dispose()
		{
            FCanvasTypeIcon.Dispose();

            // The handler is detached before disposal so a disposed label can no longer push names
            // into the model.
            this.FLabel.ValueChanged -= HandleLabelChanged;
            this.FLabel.Dispose();
            FIcon.Dispose();
			base.Dispose();
		}

		public void EditLabel()
		{
			FLabel.GoIntoEditMode();
		}

		protected override void DoUpdateStyle()
		{
			base.DoUpdateStyle();
			var styleName = ".canvas-label";
			// A selected label uses the "-selected" variant of the style name before style options
			// are applied. Both icons reuse the label's font so their glyphs match its size.
			if (this.Selected)
				styleName += "-selected";
			styleName = this.ApplyStyleOptions(styleName);
            FLabel.Style = VL.Core.Viewer.Styles.Catalog(styleName);
            FLabel.FontStyle = VL.Core.Viewer.Styles.Catalog(".canvas-label-font");


			FCanvasTypeIcon.Style = VL.Core.Viewer.Styles.Catalog(".transparent");
			FCanvasTypeIcon.FontStyle = FLabel.FontStyle;
            

            FIcon.Style = VL.Core.Viewer.Styles.Catalog(".transparent");
            FIcon.FontStyle = FLabel.FontStyle;
        }

		protected override void DoUpdateShapeAndStructure()
        {
            // The label's width is its minimum width, plus the patch icon, minus the padding and
            // the type icon. For example, a minimum of 100, an icon of 30 and a type icon of 20
            // give 100 + 30 - 8 - 20 = 102. The left padding is then set to the type icon's width,
            // so the text starts to its right.
            FLabel.ManualSize = new System.Drawing.SizeF(this.FLabel.MinimumSize.Width + FIcon.Width - CPadding - FCanvasTypeIcon.Width, CHeight);
            FLabel.HorizontalValuePadding = (int)FCanvasTypeIcon.Width;
            
            FCanvasTypeIcon.Position = new System.Drawing.PointF(FCanvasTypeIcon.Width / 4, 0);
            // The patch icon is right-aligned inside the label, using the width that was just set.
            FIcon.Position = new System.Drawing.PointF(FLabel.Width - FIcon.Width, 0);
        }

		private void HandleLabelChanged(object sender, ValueChangedEventArgs args)
        {
            var newLabel = (string)args.Value;

            Solution solution = null;
            // Group and Topic store the text as the canvas name, while FullCategory parses it into
            // a category. Either way, the edited element's Solution carries the change.
            switch (Canvas?.CanvasType)
            {
                case CanvasType.Group:
                case CanvasType.Topic:
                    solution = Canvas.WithName(newLabel).Solution;
                    break;
                case CanvasType.FullCategory:
                    solution = Canvas.WithCategory(VL.Lang.Symbols.Category.GetCategoryForFullName(newLabel)).Solution;
                    break;
            }

            // The views are synced with the new solution first. Only edits flagged for history
            // become the current solution; the others are synced and redrawn.
            solution = CanvasView.SyncViewAndModel(solution, sync3D: true);
            if (args.AddToHistory)
                solution.MakeCurrent();

            CanvasView.RequestUpdateSceneAndDraw();
        }

        public override bool IntersectsWith(RectangleF worldRect, PickyReason reason)
        {
            // Picking also hits the label's own area, even where it lies outside the base bounds.
            return base.IntersectsWith(worldRect, reason) || FLabel?.IntersectsWith(worldRect, reason) == true;
        }
	}
}
