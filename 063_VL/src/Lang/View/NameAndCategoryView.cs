/*
 * Shows a definition's name and category as one horizontal row of four string editors inside a
 * single rectangle body: the name, the category, and an opening and closing bracket. The row is
 * laid out according to the stored render style. The same style decides whether category edits are
 * listened to and whether the category may be emptied. Edits from the name and category editors
 * meet in LabelChanged, which passes them to the public NameChanged and CategoryChanged callbacks,
 * turning category text into a Category first. Category suggestions for the popup are gathered
 * from the definitions in the canvas document.
 */
using System;
using System.Linq;
using System.Drawing;
using System.Collections.Generic;
using VL.HDE.PatchEditor.Editors;
using VL.Core.Viewer;
using VL.Core.Viewer.GraphicalEditor;
using VL.Core.Viewer.PatchEditor;
using VL.Model;
using VL.Lang.Symbols;

namespace VL.Lang.View
{
    public class NameAndCategoryView : View
    {
        private StringEditor FNameLabel;
        private StringEditor FCategoryLabel;
        private StringEditor FOpenBracket;
        private StringEditor FCloseBracket;

        /// <summary>
        /// Receives the new name text together with the event's AddToHistory flag, so listeners can
        /// tell committed edits from intermediate ones.
        /// </summary>
        public Action<string, bool> NameChanged;
        public Action<Category, bool> CategoryChanged;
        /// <summary>
        /// Set to true by EditCategory; after that, each category change sets it to true while
        /// changes do not go to history and false once one does.
        /// </summary>
        public bool CategoryIsBeingEdited = false;
        private RenderStyle FRenderStyle;
        private int FHeight;
        private int  FPadding;

        /// <summary>
        /// Returns null when Body is not an IRectangle; DoUpdateShapeAndStructure depends on this
        /// cast to set the size.
        /// </summary>
        public IRectangle RectBody => Body as IRectangle;

        public PointF Position
        {
            get { return Body.Position; }
            set { Body.Position = value; }
        }

        public SizeF Size => Body.Size;
        public Single Width => Body.Size.Width;
        public Single Height => Body.Size.Height;

        public override IEnumerable<View> Views
        {
            // The four editors are appended after the base children so the framework also visits
            // the name, category and bracket views.
            get { return base.Views.Concat(FNameLabel.YieldReturn()).Concat(FCategoryLabel.YieldReturn()).Concat(FOpenBracket.YieldReturn()).Concat(FCloseBracket.YieldReturn()); }
        }

        Model.Canvas Canvas
        {
            get { return CanvasView.Canvas; }
        }

        public string Name
        {
            set { FNameLabel.Value = value; }
        }

        public string CategoryName
        {
            set
            {
                FCategoryLabel.Value = value;

                // In Category style the category is drawn before the name, so a dot is appended,
                // e.g. "Math" becomes "Math." and reads as "Math.Name"; empty or whitespace-only
                // categories get no dot.
                if(FRenderStyle == RenderStyle.Category && !string.IsNullOrWhiteSpace(FCategoryLabel.Value))
                {
                    FCategoryLabel.Value += ".";
                }
            }
        }

        public bool ShowName
        {
            get { return FNameLabel.Visible; }
            set { FNameLabel.Visible = value; }
        }

        public bool ShowCategory
        {
            get { return FCategoryLabel.Visible; }
            set
            {
                // The brackets only frame the category, so they follow its visibility;
                // InvalidateShape makes the width be recomputed, since a hidden category narrows
                // the body to the name alone.
                FCategoryLabel.Visible = value;
                FOpenBracket.Visible = value;
                FCloseBracket.Visible = value;
                InvalidateShape();
            }
        }

        public RenderStyle RenderStyle
        {
            set
            {
                // Detaching first keeps repeated assignments from attaching the handler twice, and
                // it also removes the subscription made in the constructor, so category edits are
                // ignored in every style where CanEditCategory is false.
                FCategoryLabel.ValueChanged -= LabelChanged;
                FRenderStyle = value;

                if (CanEditCategory())
                {
                    FCategoryLabel.ValueChanged += LabelChanged;
                    // Only NameCategory lets the category be cleared to an empty string;
                    // FullCategory keeps it non-empty.
                    FCategoryLabel.AllowEmptyStrings = FRenderStyle == RenderStyle.NameCategory;
                }
            }
        }

        public NameAndCategoryView(CanvasView canvasView, CompoundView parentView, int height, int padding, UserInputPurpose labelInputPurpose) : base(canvasView, parentView)
        {
            Body = canvasView.CanvasEditor.CreateRectangle();
            FHeight = height;
            FPadding = padding;

            FNameLabel = new StringEditor(CanvasView, CanvasView, "", labelInputPurpose, showFetchPopupItmes: false, allowEmptyStrings: true);
            FNameLabel.ValueChanged += LabelChanged;
            FNameLabel.HorizontalValuePadding = padding;
            FNameLabel.VerticalValuePadding = padding;
            FNameLabel.VerticalValueAlignment = VerticalAlignment.Middle;
            FNameLabel.ManualSize = new SizeF(0, height);
            FNameLabel.Tooltip = () => Tooltips.NameLabel;

            FCategoryLabel = new StringEditor(CanvasView, CanvasView, "", UserInputPurpose.Category, showFetchPopupItmes: true, allowEmptyStrings: true);
            FCategoryLabel.FetchPopupItems = GetAvailableCategories;
            FCategoryLabel.ValueChanged += LabelChanged;
            FCategoryLabel.VerticalValuePadding = padding;
            FCategoryLabel.VerticalValueAlignment = VerticalAlignment.Middle;
            FCategoryLabel.ManualSize = new SizeF(10, height);
            FCategoryLabel.Tooltip = () => CanEditCategory() ? Tooltips.CategoryEditableLabel : Tooltips.CategoryLabel;

            FOpenBracket = new StringEditor(CanvasView, CanvasView, "[");
            FOpenBracket.VerticalValuePadding = padding;
            FOpenBracket.VerticalValueAlignment = VerticalAlignment.Middle;
            FOpenBracket.ManualSize = new SizeF(0, height);

            FCloseBracket = new StringEditor(CanvasView, CanvasView, "]");
            FCloseBracket.VerticalValuePadding = padding;
            FCloseBracket.VerticalValueAlignment = VerticalAlignment.Middle;
            FCloseBracket.ManualSize = new SizeF(0, height);

            // Children are added in the order they are drawn in the NameCategory layout; their
            // actual positions come from DoUpdateShapeAndStructure.
            Body.Add(FNameLabel.Body);
            Body.Add(FOpenBracket.Body);
            Body.Add(FCategoryLabel.Body);
            Body.Add(FCloseBracket.Body);
        }

        public override void Dispose()
        {
            // Handlers are detached before each editor is disposed so that a late value change
            // cannot call back into this view.
            FNameLabel.ValueChanged -= LabelChanged;
            FNameLabel.Dispose();

            FCategoryLabel.ValueChanged -= LabelChanged;
            FCategoryLabel.Dispose();

            FOpenBracket.Dispose();
            FCloseBracket.Dispose();

            base.Dispose();
        }

        private bool CanEditCategory()
        {
            return FRenderStyle == RenderStyle.NameCategory || FRenderStyle == RenderStyle.FullCategory;
        }

        /// <summary>
        /// Takes the category of every definition node in the document, removes duplicates and any
        /// category that is also a type in the canvas scope, and returns the full names sorted
        /// alphabetically; the query is lazy and runs again each time it is enumerated.
        /// </summary>
        private IEnumerable<string> GetAvailableCategories(string subString)
        {
            return Canvas.Document.GetDescendents()
                .OfType<Node>()
                .Where((n) => n.Kind.IsAnyDefinition())
                .Select((n) => n.Category)
                .Distinct()
                .Where((c) => !c.IsAlsoAType(Canvas.GetScope()))
                .Select((c) => c.FullName)
                .OrderBy((c) => c);
        }

        public void EditLabel()
        {
            // Layout runs first so the editor enters edit mode at its current position and size.
            DoUpdateShapeAndStructure();
            FNameLabel.GoIntoEditMode();
        }

        public void EditCategory()
        {
            // Forces the category (and its brackets) visible even if it was hidden, then lays out
            // at once so the editor exists at the right place before editing starts.
            CategoryIsBeingEdited = true;
            ShowCategory = true;
            DoUpdateShapeAndStructure();
            FCategoryLabel.GoIntoEditMode();
        }

        protected override void DoUpdateStyle()
        {
            var suffix = ".definition";
            // A selected region parent turns the body style from ".definition" into
            // ".definition-selected".
            if (ParentView is RegionView region)
                suffix += (region.Selected ? "-selected" : "");

            Body.Style = Styles.Catalog(suffix);

            var fillStyle = Styles.Catalog(".transparent");
            var fontStyle = Styles.Catalog(".explorer-font");
            FNameLabel.Style = fillStyle;
            FNameLabel.FontStyle = fontStyle;
            FOpenBracket.Style = fillStyle;
            FOpenBracket.FontStyle = fontStyle;
            FCategoryLabel.Style = fillStyle;
            FCloseBracket.Style = fillStyle;
            FCloseBracket.FontStyle = fontStyle;

            // The category font is dimmed when the category is not editable, or when the parent
            // patch is a type definition whose category was not set manually; a null
            // ParentDefinition falls back to true, so that second case does not apply.
            if (!CanEditCategory() || (CanvasView.ParentPatchIsTypeDef && !(Canvas.ParentDefinition?.CategoryIsSetManually ?? true)))
                fontStyle = Styles.Catalog(".explorer-font.light-stroke");
            FCategoryLabel.FontStyle = fontStyle;
        }

        /// <summary>
        /// Neighbouring pieces overlap by fixed offsets to close visual gaps. Example, NameCategory
        /// with name width 60, padding 4, open bracket 10, category 30, close bracket 10: open at
        /// 56, category at 63, close at 63 + max(10, 25) = 88, body width 88 + 10 + 4 = 102.
        /// </summary>
        protected override void DoUpdateShapeAndStructure()
        {
            var width = 0f;
            switch (FRenderStyle)
            {
                case RenderStyle.NameCategory:
                case RenderStyle.Group:
                    // [Name[Category]]
                    FNameLabel.Position = new PointF(0f, 0f);
                    FOpenBracket.Position = new PointF(FNameLabel.Width - FPadding, 0f);
                    FCategoryLabel.Position = FOpenBracket.Position.Plus(new PointF(FOpenBracket.Width - 3f, 0f));
                    FCloseBracket.Position = FCategoryLabel.Position.Plus(new PointF(Math.Max(10, FCategoryLabel.Width - 5), 0));
                    width = 0;
                    // With the category hidden, the width ends at the name, so the hidden brackets
                    // add no space.
                    if (ShowName && !ShowCategory)
                        width = FNameLabel.Width;
                    else
                        width = FCloseBracket.Position.X + FCloseBracket.Width + FPadding;
                    break;
                case RenderStyle.Category:
                    // [[Category]Name]
                    FOpenBracket.Position = new PointF(0f, 0f);
                    FCategoryLabel.Position = FOpenBracket.Position.Plus(new PointF(FOpenBracket.Width - 3f, 0f));
                    FNameLabel.Position = FCategoryLabel.Position.Plus(new PointF(FCategoryLabel.Width - 5, 0));
                    FCloseBracket.Position = FNameLabel.Position.Plus(new PointF(FNameLabel.Width - 8, 0));
                    width = FCloseBracket.Position.X + FCloseBracket.Width + FPadding;
                    break;
                case RenderStyle.FullCategory:
                    // [Category]
                    FOpenBracket.Position = new PointF(0f, 0f);
                    FCategoryLabel.Position = FOpenBracket.Position.Plus(new PointF(FOpenBracket.Width - 3f, 0f));
                    FCloseBracket.Position = FCategoryLabel.Position.Plus(new PointF(FCategoryLabel.Width - 5, 0));
                    width = FCloseBracket.Position.X + FCloseBracket.Width + FPadding;
                    break;
                // Any other style leaves width at 0, so the body collapses to zero width while
                // keeping its height.
                default:
                    break;
            }
            RectBody.Size = new SizeF(width, FHeight);
        }

        private void LabelChanged(object sender, ValueChangedEventArgs args)
        {
            var value = (string)args.Value;
            if (sender == FNameLabel)
            {
                NameChanged?.Invoke(value, args.AddToHistory);
            }
            else if (sender == FCategoryLabel)
            {
                // A change that is not added to history counts as an edit still in progress.
                CategoryIsBeingEdited = !args.AddToHistory;
                // Empty text becomes a null category, which listeners receive as a cleared
                // category; any other text is resolved by its full name.
                var category = string.IsNullOrEmpty(value) ? null : Category.GetCategoryForFullName(value, null);
                CategoryChanged?.Invoke(category, args.AddToHistory);
            }
        }
    }
}
