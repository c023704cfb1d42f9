/*
 * Reorders a patch's signature pins by dragging one pin view sideways. The constructor collects
 * every view of the clicked pin, the pin views on the same side (inputs or outputs), and the
 * patch's remaining pins. On each drag the moved views are clamped to the signature's width and
 * the side is sorted by X position. Whenever that order changes, a patch with the new pin order is
 * built and synced into the view. Ending the drag rebuilds that patch from the final order and
 * makes the synced solution current.
 */
using System;
using System.Collections.Immutable;
using System.Linq;
using VL.Core;
using System.Windows.Forms;
using VL.Lib.IO;
using VL.Model;
using System.Runtime.CompilerServices;
using System.Drawing;
using VL.Core.Viewer.GraphicalEditor;
using VL.Core.Viewer;
using VL.HDE.PatchEditor.Editors;
using VL.HDE.PatchEditor;
using VL.Lang.Symbols;
using VL.Lang.View;
using VL.Lang.PublicAPI;
using static VL.Model.ElementExtensions;
using static VL.Model.ModelExtensions;
using static VL.Core.Viewer.Styles;
using WeifenLuo.WinFormsUI.Docking;

namespace VL.Lang.View
{
    partial class CanvasView
    {
        internal class PinViewMouseHandler : MouseHandlerBase<CanvasView>
        {
            ImmutableArray<PinView> FAffectedPinViews;
            readonly ImmutableArray<Pin> FOtherPins;
            ImmutableArray<PinView> FPinViewsToMove;

            Solution FCurrentSolution;

            Patch FPatch;
            SignatureView FSignatureView;
            
            public PinViewMouseHandler(CanvasView view, VMouseEventArgs initial, PinView clickedPin) : base(view, initial, true)
            {

                if (Instance.SelectedNodes.All(n => n.Model.Solution == view.Model.Solution) == false)
                    // The model on the main thread has changed and is no longer in sync with the solution held by the input handler invoked on a background thread.
                    // For now we silently cancel this operation as interface definition nodes are currently not shown anywhere as explorer entries.
                    // For the future such notification will be required (and existing ones further enhanced).
                    throw new ModelSyncException();

                clickedPin.Body.MoveToFront();

                 
                // One pin can appear as several views; all views sharing the clicked pin's
                // identity are moved together.
                FPinViewsToMove = ((clickedPin.ParentView as SignatureView).PinViews.Where(pv => pv.Pin.Identity == clickedPin.Pin.Identity)).ToImmutableArray();


                FSignatureView = clickedPin.ParentView as SignatureView;
                FPatch = FSignatureView.Patch;
                
                FAffectedPinViews = FSignatureView.PinViews.Where(p => p.Pin.IsInput == clickedPin.Pin.IsInput).ToImmutableArray();
                // Pins outside the dragged side are appended after the reordered side, in their
                // existing order.
                FOtherPins = clickedPin.Pin.ParentPatch.Pins.Except(FAffectedPinViews.Select(pv => pv.Pin)).ToImmutableArray();
                FCurrentSolution = view.Canvas.Solution;
            }

            protected override IMouseEventHandler MouseDrag(VMouseEventArgs arg, PointF delta, PointF worldDelta)
            {
                if (FPinViewsToMove.Any())
                {
                    foreach (var p in FPinViewsToMove)
                        p.Position = new PointF(Math.Min(Math.Max(0, p.Position.X + worldDelta.X), FSignatureView.Size.Width - FAffectedPinViews.Last().Bounds.Width), p.Position.Y);
                    
                    var orderedPinViews = FAffectedPinViews.OrderBy(pv => pv.Position.X);
                    bool sorted = false;
                    // The X-sorted order is compared with the current order by identity; the first
                    // mismatch means the pins were reordered.
                    var index = 0; 
                    foreach (var pv in orderedPinViews)
                    {
                        if (pv.Pin.Identity != FAffectedPinViews[index++].Pin.Identity)
                        {
                            sorted = true;
                            break;
                        }
                    }

                    if (sorted)
                    {
                        FAffectedPinViews = orderedPinViews.ToImmutableArray();

                        var newPatch = FPatch.WithPins(FAffectedPinViews.Select(pv => pv.Pin).Concat(FOtherPins));
                        FCurrentSolution = Instance.SyncViewAndModel(newPatch.Solution);
                    }
                }
                return base.MouseDrag(arg, delta, worldDelta);
            }

            protected override IMouseEventHandler EndMouseDrag(VMouseEventArgs arg)
            {
                // Builds from the patch captured in the constructor, using the final order reached
                // during the drag.
                var newPatch = FPatch.WithPins(FAffectedPinViews.Select(pv => pv.Pin).Concat(FOtherPins));
                Instance.SyncViewAndModel(newPatch.Solution, true, true).MakeCurrent();
                return base.EndMouseDrag(arg);
            }
        }
    }
}
