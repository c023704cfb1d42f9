/*
 * Pairs a value editor with a text label placed to the right of it. The label is a StringEditor;
 * setting Editor makes the editor's body this view's body and adds the label's shape to it, so
 * Editor must be set before any layout or drawing. Each layout pass moves the label to the
 * editor's right edge and matches the label's height to the editor.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Linq;

using VL.Core;
using VL.Core.Viewer;
using VL.Core.Viewer.GraphicalEditor;
using VL.Lang.View;
using FENROLIO.Utils.VMath;

namespace VL.HDE.PatchEditor.Editors
{
    public class LabeledEditor : View
    {
        private StringEditor FLabel;
        private IValueEditor FEditor;

        public LabeledEditor(CanvasView canvasView, View parentView, string label)
            : base(canvasView, parentView)
        {
            // The label is created with the outer parent view rather than this view.
            FLabel = new StringEditor(canvasView, parentView, label);

            FLabel.HorizontalValuePadding = 4;
            FLabel.VerticalValuePadding = 4;
            FLabel.VerticalValueAlignment = VerticalAlignment.Middle;
        }
        
        public override IEnumerable<View> Views
        {
            // Yields the editor first and then the label.
            get { return (FEditor as View).YieldReturn().Concat(FLabel.YieldReturn()); }
        }

        public string Label
        {
            get { return FLabel.InternalValue; }
        }

        public IValueEditor Editor
        {
            get { return FEditor; }
            set 
            {
                FEditor = value;
                // The body is shared with the editor, so moving this view's body also moves the
                // editor.
                Body = FEditor.Body;
                Body.Add(FLabel.Body);
                FLabel.Style = Styles.Catalog("inspektor");
                FLabel.FontStyle = Styles.Catalog("datahub-font");
            }
        }

        protected override void DoUpdateShapeAndStructure()
        {
            // The label starts at the editor body's right edge; an editor 40 wide puts the label
            // at x = 40.
            FLabel.Position = new PointF(FEditor.Body.Size.Width, 0);
            FLabel.ManualSize = new SizeF(FLabel.Width, FEditor.Size.Height);
        }
    }
}
