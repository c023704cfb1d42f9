/*
 * Pairs a value editor with a text label drawn at its right edge. The editor's body serves as this
 * view's body, and the label's body is attached to it. Layout places the label at the end of the
 * editor's width. Editor must be set before layout or view collection, since both read it, and it
 * must be a View for CollectViews to cast it.
 */
using System.Drawing;
using VL.Core.Viewer;
using VL.Core.Viewer.GraphicalEditor;
using VL.HDE.PatchEditor.Editors;
using VL.Lang;
using VL.Lang.View;

namespace VL.HDE.PatchEditor.Editors
{
    internal class LabeledEditor : View
    {
        private StringEditor FLabel;
        private IValueEditor FEditor;

        protected override void CollectViews(System.Collections.Immutable.ImmutableArray<View>.Builder views)
        {
            views.Add((View)FEditor);
            views.Add(FLabel);
        }

        public string Label => FLabel.Value;

        public StringEditor LabelEditor => FLabel;

        public LabeledEditor(CanvasView canvasView, View parentView, string label) : base(canvasView, parentView)
        {
            FLabel = new StringEditor(canvasView, parentView, label, false);
            FLabel.LabelPosition = Anchor.Right;
            FLabel.HorizontalValuePadding = 4;
        }

        public IValueEditor Editor
        {
            get
            {
                return FEditor;
            }
            set
            {
                FEditor = value;
                Body = FEditor.Body;
                // The label's body is added as a child of the editor's body.
                Body.Add(FLabel.Body);
                FLabel.Style = Styles.Instance.Catalog(".pinbar");
                FLabel.FontStyle = Styles.Instance.Catalog(".font.datahub-font");
            }
        }

        public override RectangleF Bounds
        {
            // Bounds extend the editor's bounds by the label's width, so the backdrop
            // InspektorView builds from Bounds also covers the label.
            get => new RectangleF(base.Bounds.Location, new SizeF(base.Bounds.Width + FLabel.Width, base.Bounds.Height));
        }

        protected override void DoUpdateShapeAndStructure()
        {
            FLabel.Position = new PointF(FEditor.Body.Size.Width, 0);
            // The label's height follows the editor's height, so the two share one row.
            FLabel.ManualSize = new SizeF(FLabel.Width, FEditor.Size.Height);
        }
    }
}
