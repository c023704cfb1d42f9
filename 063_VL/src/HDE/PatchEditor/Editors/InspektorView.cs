/*
 * Shows a panel of labeled value editors beside an inspected element view. The constructor creates
 * the panel rectangle, hands this view to the element's PopulateInspektor, and attaches the panel
 * to the element's body. Editors are added to one shared list that sets both the drawing order and
 * the hit testing. Each layout pass copies current values into the editors when the element is a
 * data hub, stacks the entries vertically, gives them all the widest width, and centers the panel
 * on the element's inspector position. Refresh clears all entries and builds them again.
 */
using System;
using System.Collections.Immutable;
using System.Collections.ObjectModel;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Reflection;

using VL.Core;
using VL.Core.Viewer.GraphicalEditor;
using VL.Lang.View;
using VL.Model;

namespace VL.HDE.PatchEditor.Editors
{
    public class InspektorView : View
    {
        /// <summary>
        /// Holds the entries in stacking order, top to bottom; layout, hit testing and Views all
        /// walk this list.
        /// </summary>
        private List<LabeledEditor> FEditors = new List<LabeledEditor>();
        /// <summary>
        /// A read-only wrapper over FEditors, so it always shows the current entries without
        /// copying them.
        /// </summary>
        public ReadOnlyCollection<LabeledEditor> Editors;

        public InspektorView(CanvasView canvas, View parentView, ElementView elementView)
            : base(canvas, parentView)
        {
            Editors = new ReadOnlyCollection<LabeledEditor>(FEditors);
            // Body must exist before PopulateInspektor runs, because any AddEntry call made from
            // there adds to Body.
            Body = CanvasEditor.CreateRectangle();

            FInspectedElement = elementView;
            FInspectedElement.PopulateInspektor(this);

            // The panel becomes a child shape of the inspected element's body, so it is drawn as
            // part of that element.
            FInspectedElement.Body.Add(Body);

            FInspectedElement.Invalidate(false);
        }

        public override void Dispose()
        {
            FInspectedElement = null;
            base.Dispose();
        }

        public void Refresh()
        {
            // Both the list and the shapes are cleared; if either were kept, repopulating would
            // show old entries twice.
            FEditors.Clear();
            Body.Clear();
            
            FInspectedElement.PopulateInspektor(this);
            
            DoUpdateShapeAndStructure();
        }

        public void AddEntry(IValueEditor editor, string label)
        {
            var labeledEditor = new LabeledEditor(CanvasView, this, label);
            // Sets a minimum width of 40 and keeps the height from going negative, so a width of
            // 25 becomes 40 and a width of 60 stays 60.
            editor.ManualSize = new SizeF(Math.Max(editor.ManualSize.Width, 40f), Math.Max(editor.ManualSize.Height, 0f));
            editor.ParentView = labeledEditor;
            // The LabeledEditor.Editor setter takes the editor's body as its own and adds the
            // label to it, so the Body added below holds both shapes.
            labeledEditor.Editor = editor;

            FEditors.Add(labeledEditor);
            Body.Add(labeledEditor.Body);
        }

        protected void RemoveEntry(int index)
        {
            // An index outside the list throws from the List indexer.
            var entry = FEditors[index];
            FEditors.Remove(entry);
        }

        public override IEnumerable<View> Views
        {
            // Adds the entries to the base child views, so they are visited along with the view's
            // other children.
            get { return base.Views.Concat(FEditors); }
        }

        public override bool IntersectsWith(RectangleF worldRect, PickyReason reason)
        {
            // A hit counts only on an entry's shape, not on the empty panel area, and never while
            // Body is null or hidden.
            return Body != null && Body.Visible && FEditors.Any(e => e.Body.IntersectsWith(worldRect));
        }

        private ElementView FInspectedElement;

        protected override void DoUpdateShapeAndStructure()
        {
            float y = 0;
            float maxX = 0;

            var datahub = FInspectedElement as DataHubView;
            var pad = FInspectedElement as PadView;
            // Null unless the element is a ControlPointView whose referenced hub is a Pin.
            var cp = (FInspectedElement as ControlPointView)?.ControlPoint.ReferencedHub as Pin;
            
            foreach (var labeledEditor in FEditors)
            {
                // Values are pushed only for data hub elements; labels are matched by their exact
                // text.
                if (datahub != null)
                {
                    if (labeledEditor.Label == "Type")
                    {
                        labeledEditor.Editor.Value =
                            datahub.DataHub.TypeAnnotation.ToClosedTypeString();
                    }
                    else if (labeledEditor.Label == "Default" && cp != null)
                    {
                        labeledEditor.Editor.Value = cp.GetClrValue();
                    }
                    else if (pad != null)
                    {
                        // The lookup first tries the pad's ValueBoxSettings under the lower-cased
                        // label, then the PropertyAttribute Default on the editor property named
                        // exactly like the label. For the label "Maximum" on an IntEditor with no
                        // setting, this gives the Default 9999.
                        var value = pad.Pad.ValueBoxSettings?.GetValueOrDefault(labeledEditor.Label.ToLower())
                             ?? ((pad.Editor?.GetType().GetProperty(labeledEditor.Label) as MemberInfo)?.GetCustomAttribute(typeof(PropertyAttribute)) as PropertyAttribute)?.Default;
                        // When no value is found, the editor keeps the value it already has.
                        if (value != null)
                        {
                            labeledEditor.Editor.Value = value;
                        }
                    }
                }
                    
                // Each entry sits right below the one before it, so heights 15 and 20 give
                // positions 0 and 15 and a total height of 35.
                labeledEditor.Body.Position = new PointF(0, y);                
                y += labeledEditor.Editor.Size.Height;
                maxX = Math.Max(labeledEditor.Bounds.Width, maxX);
            }

            // This runs as a second pass because all entries can take the common width only after
            // maxX is known.
            foreach (var labeledEditor in FEditors) {
                labeledEditor.Editor.ManualSize = new SizeF(maxX, labeledEditor.Bounds.Height);
                labeledEditor.Invalidate(false);
            }
            CanvasView.RequestUpdateSceneAndDraw();

            (Body as IRectangle).Size = new SizeF(maxX, y);

            var topLeft = FInspectedElement.InspektorPosition();
            // The panel's left edge sits at the inspector X, and it is centered vertically on Y.
            // With Y at 100 and a height of 30, the top is at 85.
            Body.Position = new PointF(topLeft.X, topLeft.Y - (Body.Size.Height / 2));
        }
    }
}
