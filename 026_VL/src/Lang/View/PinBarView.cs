/*
 * Lays out a node's visible input or output pins across a horizontal bar, spaced evenly between
 * its edges. It also draws a thin rectangle under each run of pins that share a pin group. Setting
 * Model syncs the pin views and the group rectangles with the node and its definition.
 * DoUpdateShapeAndStructure then positions the pins and stretches the group rectangles over them,
 * so it depends on the rectangles created by the Model setter. The bar never takes part in
 * picking. Invalidating its shape invalidates the views of the links attached to its pins, since
 * they depend on the pin positions.
 */
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Drawing;
using System.Linq;
using VL.Core.Viewer;
using VL.Core.Viewer.GraphicalEditor;
using VL.Lang.Symbols;
using VL.Model;
using static VL.Lang.Symbols.PatchAndDataflowHelpers;

namespace VL.Lang.View
{
    internal class PinBarView : ElementView
    {
        private float FWidth;
        private System.Drawing.SizeF FPinSize;
        private float FX;
        private bool FLeftAligned;
        /// <summary>
        /// When true the bar shows the node's outputs; otherwise it shows its inputs.
        /// </summary>
        private bool FIsLowerBar;

        private readonly RestoreViewHelpers.Synchronizer<PinView, Model.Pin> PinViewSynchronizer;

        private IRectangle RectBody { get { return Body as IRectangle; } }

        public float Width
        {
            get { return FWidth; }
            // The change check compares the requested value, but the stored width is clamped to
            // MinimumWidth. The body is then resized to that width at the pin height.
            set
            {
                if (FWidth != value)
                {
                    FWidth = Math.Max(MinimumWidth, value);
                    RectBody.Size = new SizeF(FWidth, Height);
                    InvalidateShape();
                }
            }
        }
        public float Height
        {
            get { return FPinSize.Height; }
        }

        private float PinWidth => FPinSize.Width;

        private float MinPinGap => PinWidth * 3;

        public float MinimumWidth
        {
            get
            {
                var pinCount = PinViews.Count;
                // With pin width 4 and 3 pins this is 4*3 + 12*2 = 36. With no pins the sum is
                // -12, which is clamped to 0.
                return Math.Max(0, PinWidth * pinCount + MinPinGap * (pinCount - 1));
            }
        }

        /// <summary>
        /// Two maps keyed by pin group name are swapped on each sync, so the spare one can be
        /// refilled without allocating.
        /// </summary>
        Dictionary<string, IRectangle> pinGroupVisualizers = new Dictionary<string, IRectangle>();
        Dictionary<string, IRectangle> tempPinGroupVisualizers = new Dictionary<string, IRectangle>();


        public IReadOnlyCollection<PinView> PinViews => PinViewSynchronizer.Views;
        public Node Node => this.Model as Node;

        public override Element Model
        {
            set
            {

                base.Model = value;

                // Group rectangles are only synced for application nodes, using the definition's
                // outputs or inputs to match this bar.
                if (Node.IsAnyApplication)
                {
                    var nodeDef = Node.NodeDefinitionSymbol;
                    var pinGroups = (FIsLowerBar ? nodeDef.Outputs : nodeDef.Inputs).GetPinGroups();
                    SynchronizePinGroupVisualizers(pinGroups);
                }

                var pins = FIsLowerBar ? Node.Outputs : Node.Inputs;

                // Only visible pins get views. Existing views are reused and given their new pin,
                // and new views are created for the rest.
                PinViewSynchronizer.Update(
                    pins.Where(IsVisible),
                    (m) => new PinView(CanvasView, this, m, Body),
                    (v, m) => v.Model = m);
                
                bool IsVisible(Model.Pin pin)
                {
                    // A pin that resolves to a pin symbol uses that symbol's visibility; otherwise
                    // its IsHidden flag decides.
                    if (pin.GetSymbol() is IPinSymbol ps)
                    {
                        return ps.IsVisible;
                    }
                    return !pin.IsHidden;
                }
            }
        }
        /// <summary>
        /// Reuses the rectangle of any group whose name is still present, and creates and adds
        /// rectangles for new names. Rectangles left in the old map are cleared and removed from
        /// the body. The old map then becomes the cleared spare.
        /// </summary>
        private void SynchronizePinGroupVisualizers(IEnumerable<IPinDefinitionSymbol> pinGroups)
        {
            var previousVisualizers = pinGroupVisualizers;
            pinGroupVisualizers = tempPinGroupVisualizers;
            foreach (var pinGroup in pinGroups)
            {
                var key = pinGroup.GetPinGroupName();
                if (!previousVisualizers.TryGetValue(key, out var visualizer))
                {
                    visualizer = CanvasEditor.CreateRectangle();
                    RectBody.Add(visualizer);
                }
                previousVisualizers.Remove(key);
                pinGroupVisualizers[key] = visualizer;
            }
            // Remove unused visualizers
            foreach (var item in previousVisualizers.Values)
            {
                item.Clear();
                RectBody.Remove(item);
            }
            tempPinGroupVisualizers = previousVisualizers;
            tempPinGroupVisualizers.Clear();
        }

        public PinBarView(CanvasView canvasView, View parentView, SizeF pinSize, bool isLower, bool leftAligned = true) : base(canvasView, parentView)
        {
            FPinSize = pinSize;
            FIsLowerBar = isLower;
            FLeftAligned = leftAligned;
            this.Body = CanvasEditor.CreateRectangle();
            PinViewSynchronizer = new RestoreViewHelpers.Synchronizer<PinView, Model.Pin>(this);
        }


        /// <summary>
        /// excludeChildren is ignored; only the views of links on this bar's pins are invalidated.
        /// </summary>
        protected override void DoInvalidateShape(bool excludeChildren)
        {
            foreach (var view in GetDependingViews())
            {
                view.InvalidateShape(false);
            }
        }

        IEnumerable<ElementView> GetDependingViews()
        {
            // Links whose view is missing from the canvas map, or is not an ElementView, are
            // skipped.
            var models = PinViews.SelectMany(pv => pv.Pin.Links);

            foreach (var m in models)
            {
                ElementView view = null;
                if (CanvasView.ModelToViewMap.TryGetValue(m, out var v))
                {
                    view = v as ElementView;
                }

                if (view != null)
                {
                    yield return view;
                }
            }
        }

        public override bool IntersectsWith(PickData pickData)
        {
            return false;
        }

        protected override bool IntersectsWithChildren(PickData pickData)
        {
            return false;
        }

        /// <summary>
        /// Holds the group name of the previous pin during a layout pass, so a new run of the same
        /// group can be detected.
        /// </summary>
        string prevPinGroupName;
        protected override void DoUpdateShapeAndStructure()
        {
           
            // FX is the running offset that GetPosForNextPin advances, so it must restart at 0 on
            // each pass.
            FX = 0;
            prevPinGroupName = null;
            foreach (var pin in PinViews)
            {
                pin.Position = GetPosForNextPin();

                UpdateNexPinGroupVisualizer(pin);
            }
        }

        private void UpdateNexPinGroupVisualizer(PinView pin)
        {
            var pinGroupName =
                pin.Pin.GetSymbol() is IPinSymbol symbol &&
                symbol.Definition is IPinDefinitionSymbol pinDefinition
                ? pinDefinition.GetPinGroupName()
                : null;

            // Pins with no group, or whose group has no rectangle, get no visualizer. The
            // rectangle is 0.6 high and centred vertically in the bar.
            if (pinGroupName != null && pinGroupVisualizers.TryGetValue(pinGroupName, out var visualizer))
            {
                var pinGroupX = visualizer.Position.X;
                const float height = 0.6f;
                var y = RectBody.Size.Height * 0.5f - height * 0.5f;

                float pinGroupWidth;
                // A change of group name starts a new run at this pin. The rectangle's style is
                // taken from the pin's style name with the stroke, generic and accepted parts
                // removed.
                if (pinGroupName != prevPinGroupName)
                {
                    pinGroupX = pin.Position.X;
                    string stroke = 
                        pin.Style.Name
                        .Replace("-stroke", "")
                        .Replace(".generic", "")
                        .Replace(".accepted", "");
                    visualizer.Style = Core.Viewer.Styles.Instance.Catalog(stroke);
                }
                // Later pins in the same run keep the start X and widen the rectangle. For pins at
                // 0 and 16 with width 4, the width goes from 4 to 20.
                pinGroupWidth = pin.Position.X + pin.Size.Width - pinGroupX;

                visualizer.Position = new PointF((float)Math.Round(pinGroupX), (float)Math.Round(y));
                visualizer.Size = new SizeF(pinGroupWidth, height);
            }
            prevPinGroupName = pinGroupName;
        }


        private PointF GetPosForNextPin()
        {
            var pinCount = PinViews.Count;
            // Spacing puts the first and last pins on the bar's edges. Width 36, pin width 4 and 3
            // pins give a space of 16 and x positions 0, 16 and 32. A single pin sits at 0 when
            // left aligned, or at Width - PinWidth otherwise.
            var space = pinCount > 1 ? (Width - PinWidth) / (pinCount - 1) : FLeftAligned ? 0 : Width - PinWidth;

            PointF pos;
            if (FLeftAligned)
            {
                pos = new PointF((float)Math.Round(FX), 0);
            }
            else
            {
                // When right aligned, the first pin goes at the right edge and the rest follow
                // leftwards. Positions are rounded to whole units.
                pos = new PointF((float)Math.Round(Width - FX - PinWidth), 0);
            }
            FX += space;

            return pos;
        }
    }
}
