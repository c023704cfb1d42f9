/*
 * Shows a node's name and its category in one rectangle body, built from a name editor, a category
 * string editor and two bracket labels. RenderStyle decides the order in which
 * DoUpdateShapeAndStructure lays these out. It also decides whether edits to the category are
 * forwarded, and how dim the category font is. Edits from either editor arrive in LabelChanged and
 * are passed on through NameChanged or CategoryChanged. Category text is turned into a Category on
 * the way. The category editor's popup lists category full names taken from the definitions in the
 * document.
 */
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Drawing;
using System.Linq;
using VL.Core.Viewer;
using VL.Core.Viewer.GraphicalEditor;
using VL.HDE.PatchEditor.Editors;
using VL.Model;
using VL.Lang.PublicAPI;
using VL.Core;
using SkiaSharp;
using Microsoft.CodeAnalysis.Options;
using VL.Lang.Symbols;

namespace VL.Lang.View
{
    /// <summary>
    /// A type to show a patch's name and category.
    /// </summary>
    internal class NameAndCategoryView : View
    {
        private NameVersionAndTypeParametersEditor FNameLabel;
        private StringEditor FCategoryLabel;
        private LabelView FOpenBracket;
        private LabelView FCloseBracket;

        /// <summary>
        /// The bool passed to both callbacks is the editor's AddToHistory flag.
        /// </summary>
        public Action<NameVersionAndTypeParameters, bool> NameChanged;
        public Action<Category, bool> CategoryChanged;

        /// <summary>
        /// Set true by EditCategory. LabelChanged keeps it true while category edits arrive without
        /// AddToHistory.
        /// </summary>
        public bool CategoryIsBeingEdited;

        private RenderStyle FRenderStyle;

        public IRectangle RectBody { get { return Body as IRectangle; } }
        public PointF Position
        {
            get { return Body.Position; }
            set { Body.Position = value; }
        }
        public SizeF Size
        {
            get { return Body.Size; }
        }
        public float Width { get { return Body.Size.Width; } }
        public float Height { get { return Body.Size.Height; } }

        /// <summary>
        /// FHeight is the fixed body height used by every layout. FHPadding is the outer padding
        /// used on the edges of the layout.
        /// </summary>
        private int FHeight;
        private int FHPadding;

        /// <summary>
        /// Adds the four child views after the base views, so they take part in whatever the base
        /// class does with this list.
        /// </summary>
        protected override void CollectViews(ImmutableArray<View>.Builder views)
        {
            base.CollectViews(views);
            views.Add(FNameLabel);
            views.Add(FCategoryLabel);
            views.Add(FOpenBracket);
            views.Add(FCloseBracket);
        }

        private Canvas Canvas => CanvasView.Canvas;

        public NameVersionAndTypeParameters Name 
        { 
            set => FNameLabel.Value = value; 
        }

        /// <summary>
        /// In Category style a non-blank value gets a trailing dot, so "Math" is shown as "Math.".
        /// </summary>
        public string CategoryName 
        { 
            set
            {
                FCategoryLabel.Value = value;

                if (FRenderStyle == RenderStyle.Category && !string.IsNullOrWhiteSpace(FCategoryLabel.Value))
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
            // The brackets are shown and hidden together with the category. The shape is
            // invalidated because the width depends on whether the category is shown.
            set
            {
                this.FCategoryLabel.Visible = value;
                FOpenBracket.Visible = value;
                FCloseBracket.Visible = value;
                InvalidateShape(false);
            }
        }


        public RenderStyle RenderStyle
        {
            set
            {

                // The handler is removed first, so setting the style again cannot attach it twice.
                // It is then re-attached only for the editable styles, and category edits in other
                // styles are no longer forwarded.
                FCategoryLabel.ValueChanged -= LabelChanged;

                FRenderStyle = value;

                if (CanEditCategory())
                {
                    FCategoryLabel.ValueChanged += LabelChanged;
                    FCategoryLabel.AllowEmptyStrings = FRenderStyle == RenderStyle.NameCategory || FRenderStyle == RenderStyle.FullCategory;
                }

                // The name editor's input purpose follows the style: CategoryName in Category
                // style, NotesLabel otherwise.
                if (FRenderStyle == RenderStyle.Category)
                {
                    FNameLabel.SetInputPurpose(UserInputPurpose.CategoryName);
                }
                else
                {
                    FNameLabel.SetInputPurpose(UserInputPurpose.NotesLabel);
                }
            }
        }

        /// <summary>
        /// Body is created first because the four child bodies are added to it at the end. Each
        /// child gets the same manual height so they line up in one row.
        /// </summary>
        public NameAndCategoryView(CanvasView canvasView, CompoundView parentView, int height, int hPadding, int vPadding, VL.Model.Node node, UserInputPurpose labelInputPurpose) : base(canvasView, parentView)
        {
            this.Body = canvasView.CanvasEditor.CreateRectangle();

            FHeight = height;
            FHPadding = hPadding;

            // Setup Name Editor
            FNameLabel = new NameVersionAndTypeParametersEditor(CanvasView, CanvasView, new NameVersionAndTypeParameters(""));
            FNameLabel.ValueChanged += LabelChanged;
            FNameLabel.HorizontalValuePadding = hPadding;
            FNameLabel.VerticalValuePadding = vPadding;
            FNameLabel.ManualSize = new SizeF(0, height);
            FNameLabel.Tooltip = () => Tooltips.NameLabel;

            // Setup Category Editor
            FCategoryLabel = new StringEditor(CanvasView, CanvasView, "", UserInputPurpose.CategoryName, true, true, executeOnLooseFocus: false);
            // Category suggestions come from GetAvailableCategories and are filtered by what the
            // user has typed.
            FCategoryLabel.FetchPopupItems = GetAvailableCategories;
            FCategoryLabel.AutoCompletionSelectionMode = AutoCompletionSelectionMode.AddAsFilterToUser;
            FCategoryLabel.ValueChanged += LabelChanged;
            FCategoryLabel.VerticalValuePadding = vPadding;
            FCategoryLabel.ManualSize = new SizeF(10, height);
            // The tooltip is a lambda, so it reflects the RenderStyle at the time it is shown
            // rather than at construction.
            FCategoryLabel.Tooltip = () => CanEditCategory() ? Tooltips.CategoryEditableLabel : Tooltips.CategoryLabel;
            

            
            FOpenBracket = new LabelView(this.CanvasView, CanvasView, "[");
            FOpenBracket.VerticalLabelPadding = vPadding;
            FOpenBracket.ManualSize = new SizeF(0, height);

            FCloseBracket = new LabelView(CanvasView, CanvasView, "]");
            FCloseBracket.VerticalLabelPadding = vPadding;
            FCloseBracket.ManualSize = new SizeF(0, height);

            // Child bodies are added in name, open bracket, category, close bracket order. Their
            // positions, though, are set only in DoUpdateShapeAndStructure.
            Body.Add(FNameLabel.Body);
            Body.Add(FOpenBracket.Body);
            Body.Add(FCategoryLabel.Body);
            Body.Add(FCloseBracket.Body);
        }

        public override void Dispose()
        {
            // Handlers are removed before each editor is disposed.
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
            // Only NameCategory and FullCategory let the user edit the category.
            return FRenderStyle == RenderStyle.NameCategory || FRenderStyle == RenderStyle.FullCategory;
        }

        /// <summary>
        /// Walks all descendant nodes that are definitions and takes their distinct categories. It
        /// drops any category that is also a type under the canvas resolver. It keeps full names
        /// that start with subString, ignoring case, and sorts them. For example, "ma" keeps "Main"
        /// and "math.Vector". The query is lazy, so it runs against the document as it is when the
        /// popup enumerates it.
        /// </summary>
        private IEnumerable<string> GetAvailableCategories(string subString)
        {
            return
                Canvas.Document.GetDescendents().OfType<VL.Model.Node>()
                .Where(n => NodeKindHelper.IsAnyDefinition(n.Kind))
                .Select(n => n.Category)
                .Distinct()
                .Where(c => !c.IsAlsoAType(Canvas.GetResolver()))
                .Select(c => c.FullName)
                .Where(n => n != null && n.StartsWith(subString, StringComparison.OrdinalIgnoreCase))
                .OrderBy(c => c);
        }

        
        public void EditLabel()
        {
            // The layout runs first so the editor is in place before it enters edit mode.
            DoUpdateShapeAndStructure();
            FNameLabel.GoIntoEditMode();
        }

        public void EditCategory()
        {
            // The flag is set and the category is shown before the layout, so the layout already
            // includes the category and its brackets.
            CategoryIsBeingEdited = true;
            ShowCategory = true;
            DoUpdateShapeAndStructure();
            FCategoryLabel.GoIntoEditMode();
        }

        protected override void DoUpdateStyle()
        {
            string EditableLabelLowerStyles = ".node";
            string SecondaryTextStyles = ".large-font.explorer-font";
            // Inside a region the body uses the selected node style while that region is selected.
            if(ParentView is RegionView rv )
            {
                EditableLabelLowerStyles = rv.Selected ? ".node-selected" : ".node";
            }

            Body.Style = Styles.Instance.Catalog(EditableLabelLowerStyles);

            var styleCatalogTransparent = Styles.Instance.Catalog(".transparent");
            var styleCatalogLargeFonts = Styles.Instance.Catalog(SecondaryTextStyles);


            FNameLabel.Style = styleCatalogTransparent;
            FNameLabel.FontStyle = styleCatalogLargeFonts;


            FOpenBracket.FontStyle = styleCatalogLargeFonts;

            FCategoryLabel.Style = styleCatalogTransparent;
            FCloseBracket.FontStyle = styleCatalogLargeFonts;

            // The category font is dimmed when the category cannot be edited. Inside a type
            // definition it is also dimmed when the parent definition exists and its category is
            // not set manually. With no parent definition, the ?? true keeps it bright.
            if (!(CanEditCategory() && (!CanvasView.ParentPatchIsTypeDef || (Canvas.ParentDefinition?.CategoryIsSetManually ?? true))))
            {
                styleCatalogLargeFonts = Styles.Instance.Catalog(SecondaryTextStyles + ".light");
            }

            FCategoryLabel.FontStyle = styleCatalogLargeFonts; 
        }

        protected override void DoUpdateShapeAndStructure()
        {
            float width = 0;

            // Each case places the children left to right, starting from the previous child's
            // position. Any style not listed leaves width at 0.
            switch (FRenderStyle)
            {
                case RenderStyle.NameCategory:
                case RenderStyle.Group:
                    FNameLabel.Position = new PointF(0, 0);
                    FOpenBracket.Position = new PointF(FNameLabel.Width, 0);
                    FCategoryLabel.Position = FOpenBracket.Position.Plus(new PointF(FOpenBracket.Size.Width, 0));
                    FCloseBracket.Position = FCategoryLabel.Position.Plus(new PointF(FCategoryLabel.Width, 0));

                    width = 0;

                    // Worked example: name 50, bracket 8, category 30 and padding 4 put the close
                    // bracket at 88, for a total width of 100. With the name shown and the
                    // category hidden, the width is just the name's 50.
                    if (ShowName && !ShowCategory)
                    {
                        width = FNameLabel.Width;
                    }
                    else
                    {
                        width = FCloseBracket.Position.X + FCloseBracket.Size.Width + FHPadding;
                    }
                    break;

                case RenderStyle.Category:
                    FOpenBracket.Position = new PointF(FHPadding, 0);
                    FCategoryLabel.Position = FOpenBracket.Position.Plus(new PointF(FOpenBracket.Size.Width, 0));
                    // In Category style the name follows the category. Both the name and the close
                    // bracket are pulled back by the padding, and a null category adds no width.
                    // With padding 4, bracket 8, category 30 and name 40, the positions are 4, 12,
                    // 38 and 74, for a width of 86.
                    FNameLabel.Position = FCategoryLabel.Position.Plus(new PointF((FCategoryLabel.Value == null ? 0 : FCategoryLabel.Width) - FHPadding, 0));
                    FCloseBracket.Position = FNameLabel.Position.Plus(new PointF(FNameLabel.Width - FHPadding, 0));
                    width = FCloseBracket.Position.X + FCloseBracket.Size.Width + FHPadding;
                    break;

                case RenderStyle.FullCategory:
                    // FullCategory places only the brackets and the category, and leaves the name
                    // label where it was.
                    FOpenBracket.Position = new PointF(FHPadding, 0);
                    FCategoryLabel.Position = FOpenBracket.Position.Plus(new PointF(FOpenBracket.Size.Width, 0));
                    FCloseBracket.Position = FCategoryLabel.Position.Plus(new PointF(FCategoryLabel.Width, 0));
                    width = FCloseBracket.Position.X + FCloseBracket.Size.Width + FHPadding;
                    break;

            }

            // Only the width changes between styles; the height is always FHeight.
            RectBody.Size = new SizeF(width, FHeight);
        }


        private void LabelChanged(object sender, ValueChangedEventArgs args)
        {
            if(sender == FNameLabel)
            {
                NameVersionAndTypeParameters finalName = (NameVersionAndTypeParameters)args.Value;
                NameChanged?.Invoke(finalName, args.AddToHistory);
            }
            else if (sender == FCategoryLabel)
            {
                CategoryIsBeingEdited = !args.AddToHistory;
                string short_v = (string)args.Value;
                // An empty or null entry becomes a null category, which clears it. Any other text
                // is parsed as a full category name.
                var short_cat = string.IsNullOrEmpty(short_v) ? null : Symbols.Category.GetCategoryForFullName((string)args.Value);
                CategoryChanged?.Invoke(short_cat, args.AddToHistory);
            }
            // Every change, committed or not, invalidates this view so it can be laid out again at
            // the new text width.
            Invalidate(false);
        }
    }
}
