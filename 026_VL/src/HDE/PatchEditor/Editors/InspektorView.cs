/*
 * Builds a floating panel of labeled editors attached to an inspected element view. The inspected
 * element's PopulateInspektor is asked to fill the panel, both at construction and on Refresh.
 * DoUpdateShapeAndStructure then copies values from the element's data hub, pin or pad into the
 * editors. It stacks the editors vertically at a shared width, positions the panel beside the
 * element, and builds a shadowed backdrop from the editors' bounds once per fill.
 */
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Collections.ObjectModel;
using System.Drawing;
using System.Linq;
using System.Reflection;
using VL.Core;
using VL.Core.Viewer;
using VL.Core.Viewer.GraphicalEditor;
using VL.HDE.PatchEditor.Editors;
using VL.Lang;
using VL.Lang.View;
using VL.Model;

namespace VL.HDE.PatchEditor.Editors
{
    internal class InspektorView : View
    {
        public ReadOnlyCollection<LabeledEditor> Editors;

        private List<LabeledEditor> FEditors = new List<LabeledEditor>();
        private IPath FBackdrop;
        /// <summary>
        /// True when the backdrop path must be built from the editors' bounds. It is set only when
        /// at least one editor exists, which lets that build call First() without checking.
        /// </summary>
        private bool FBackdropNeedsUpdate;
        private ElementView FInspectedElement;

        protected override void CollectViews(ImmutableArray<View>.Builder views)
        {
            base.CollectViews(views);
            views.AddRange(FEditors);
        }

        public InspektorView(CanvasView canvas, View parentView, ElementView elementView) : base(canvas, parentView)
        {
            Editors = new ReadOnlyCollection<LabeledEditor>(FEditors);

            this.Body = CanvasEditor.CreateRectangle();

            FBackdrop = CanvasEditor.CreatePath();
            FBackdrop.Shadow = new Shadow()
            {
                Offset = new PointF(2, 2),
                Sigma = new PointF(2, 2),
                Color = Styles.Instance.Catalog(".shadow").Fill.Color
            };
            FBackdrop.Style = Styles.Instance.Catalog(".node");
            Body.Add(FBackdrop);

            FInspectedElement = elementView;
            FInspectedElement.PopulateInspektor(this);
            // The panel's body becomes a child of the inspected element's body.
            FInspectedElement.Body.Add(Body);
            FInspectedElement.Invalidate(false);

            FBackdropNeedsUpdate = FEditors.Any();
        }

        public override void Dispose()
        {
            FInspectedElement = null;
            base.Dispose();
        }
        
        public void Refresh()
        {
            FEditors.Clear();
            // Body is emptied and the backdrop added back before the element repopulates. This
            // keeps the backdrop as Body's first child, ahead of the editor bodies added
            // afterwards.
            Body.Clear();
            Body.Add(FBackdrop);

            FInspectedElement.PopulateInspektor(this);

            // Reset discards the old rectangles, because the build in DoUpdateShapeAndStructure
            // only adds to the path.
            FBackdrop.Reset();
            FBackdropNeedsUpdate = FEditors.Any();
            DoUpdateShapeAndStructure();
        }
        
        public void AddEntry(IValueEditor editor, string label)
        {
           var LabeledEditor = new LabeledEditor(CanvasView, this, label);
           // Width is raised to at least 40 and height is kept non-negative; for example, a
           // requested 25 x 18 becomes 40 x 18.
           editor.ManualSize = new SizeF(Math.Max(editor.ManualSize.Width, 40f), Math.Max(editor.ManualSize.Height, 0f));
           editor.ParentView = LabeledEditor;

           LabeledEditor.Editor = editor;
           FEditors.Add(LabeledEditor);
           Body.Add(LabeledEditor.Body);
        }
        
        protected void RemoveEntry(int index)
        {
            var node = FEditors[index];
            FEditors.Remove(node);
        }

        public override bool IntersectsWith(PickData pickData)
        {
            // Picking tests only the editors' bodies, so gaps inside the panel's rectangle do not
            // catch the pointer.
            return Body is not null && Body.Visible && FEditors.Any(e => e.Body.IntersectsWith(pickData.NormalPickAreaW));
        }
        
        protected override void DoUpdateShapeAndStructure()
        {
            float y = 0;
            float maxWidth = 0;

            var dataHubView = FInspectedElement as DataHubView;

            var padView = FInspectedElement as PadView;
            var controlPointView = FInspectedElement as ControlPointView;
            var pin = controlPointView?.ControlPoint.ReferencedHub as Pin;  

            foreach (var editor in FEditors)
            {

                // Value syncing happens only for data hub views; the pin and pad cases below are
                // nested inside this check.
                if (dataHubView is not null)
                {
                    if (editor.Label == "Type")
                    {
                        editor.Editor.Value = dataHubView.DataHub.TypeAnnotation.ToClosedTypeString();
                    }
                    else if (editor.Label == "Default" && pin != null)
                    {
                        try
                        {
                            // When reading the pin's value throws, the exception is swallowed and
                            // the editor keeps its previous value.
                            editor.Editor.Value = pin.GetClrValue_Unsafe(editor.Editor.Type);
                        }
                        catch(Exception)
                        {
                        }
                    }
                    else if(padView is not null)
                    {
                        // A pad setting is looked up by the lowercased label, so "Minimum" is
                        // looked up as "minimum". When no setting is found, the Default of the
                        // PropertyAttribute on the pad editor's property of that name is used, for
                        // example -99999 for IntegerEditor.Minimum.
                        var val = padView.Pad.ValueBoxSettings?.GetValueOrDefault(editor.Label.ToLower());

                        if (val is null)
                        {
                            val = (padView.Editor?.GetType().GetProperty(editor.Label)?.GetCustomAttribute(typeof(PropertyAttribute)) as PropertyAttribute)?.Default;
                        }
                        if (val is not null)
                        {
                            editor.Editor.Value = val;
                        }
                    }
                }

                // Editors stack from top to bottom, and y ends as the total height of the panel.
                editor.Body.Position = new PointF(0, y);
                y += editor.Editor.Size.Height;
                
                maxWidth = Math.Max(editor.Body.Size.Width, maxWidth);
            }
            
            foreach (var node in FEditors)
            {
                // A second pass gives every editor the widest width, so the column lines up.
                node.Editor.ManualSize = new SizeF(maxWidth, node.Bounds.Height);

                node.Invalidate(false);
            }

            (Body as IRectangle).Size = new SizeF(maxWidth, y);

            var pos = FInspectedElement.InspektorPosition();
            var inspektorMidHeight = Body.Size.Height / 2;
            var compensationHeight = 0f;

            //PadView -> compensate the size of the first editor (because the NodeView is very smal), But calculate corrosly the ValueBox
            if (padView is not null && padView.Editor is not null)
            {
                compensationHeight = Math.Min(padView.Editor.Size.Height / 2, inspektorMidHeight + padView.Editor.FontStyle.Font.Spacing / 2);
            }
            
            // The panel is centered vertically on the element's inspector position, so a panel 60
            // high at pos.Y 100 starts at 70. For a pad whose editor is 20 high with font spacing
            // 4, the compensation is min(10, 32) = 10, so the panel starts at 80.
            Body.Position = new PointF(pos.X, pos.Y - (inspektorMidHeight - compensationHeight));
            
            if (FBackdropNeedsUpdate)
            {
                // Backdrop rectangles are expressed relative to the first editor's top-left
                // corner. The path is built once per fill and cleared again by Refresh.
                var topleft = FEditors.First().Bounds.Location;
                FBackdrop.AddRects(FEditors.Select(e => new RectangleF(GeometryExtensions.Minus(e.Bounds.Location, topleft), e.Bounds.Size)));

                FBackdropNeedsUpdate = false;
            }
            
            CanvasView.RequestUpdateSceneAndDraw(false);
        }
    }
}
