/*
 * Reorders the entries of a process explorer list by dragging one entry vertically. The picked
 * entry follows the pointer while keeping the offset at which it was grabbed, clamped between the
 * first and last movable entries. Whenever sorting the entries by Y gives a different order, the
 * process definition's fragments are rewritten in that order and synced into the view. Ending the
 * drag commits the last order as the current solution.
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
        internal class ProcessExplorerMouseHandler : MouseHandlerBase<CanvasView>
        {
            ImmutableArray<IExplorerEntryView> FAllEntries;
            Solution FCurrentSolution;
            ExplorerEntryView FPickedEntry;
            Patch FMasterPatch;
            float FMin, FMax, FX, FInitialPickOffsetY;
            public ProcessExplorerMouseHandler(CanvasView view, VMouseEventArgs initial, ExplorerEntryView clickedExplorerEntry) : base(view, initial, true)
            {
                FPickedEntry = clickedExplorerEntry;
                FAllEntries = (FPickedEntry.ParentView as ExplorerContainerView).Entries.ToImmutableArray();                
                FMasterPatch = FPickedEntry.Model.SelfOrMasterPatch;
                // Kept so the entry does not jump to align with the pointer when the drag starts.
                FInitialPickOffsetY = FPickedEntry.Body.GlobalPosition.Y - initial.Location.Y;

                // Entries labelled Create and CreateDefault push the lower bound down one index
                // each, and Dispose pulls the upper bound up one. Example: Create, Update, Foo,
                // Dispose gives minIndex 1 and maxIndex 2, so the entry moves from Update's Y
                // minus 5 to Foo's Y plus 5.
                var minIndex = 0;
                if (FAllEntries.Any(v => v.Label == "Create"))
                    minIndex++;
                if (FAllEntries.Any(v => v.Label == "CreateDefault"))
                    minIndex++;

                var maxIndex = FAllEntries.Count() - 1;
                if (FAllEntries.Any(v => v.Label == "Dispose"))
                    maxIndex--;

                FMin = FAllEntries[minIndex].Position.Y - 5;
                FMax = FAllEntries[maxIndex].Position.Y + 5;
             
                // The horizontal position is fixed for the whole drag.
                FX = FPickedEntry.Position.X + 5;
                FCurrentSolution = view.Canvas.Solution;
            }

            protected override IMouseEventHandler MouseDrag(VMouseEventArgs arg, PointF delta, PointF worldDelta)
            {
                // The pointer Y is moved into the parent's coordinates by subtracting the parent's
                // global Y, and the grab offset is added back.
                var displacement = FInitialPickOffsetY + arg.Location.Y - FPickedEntry.Body.Parent.GlobalPosition.Y;
                FPickedEntry.Position = new PointF(FX, Math.Min(Math.Max(FMin, displacement), FMax)); // let's do at least some basic bounds checking                                       

                var orderedEntries = FAllEntries.OrderBy(ev => ev.Position.Y);
                bool sorted = false;
                var index = 0;
                foreach (var t in orderedEntries)
                {
                    // Entries are compared by the identity of their model elements, in Y order
                    // against the current order.
                    if ((t.EntryModel as Element).Identity != (FAllEntries[index++].EntryModel as Element).Identity)
                    {
                        sorted = true;
                        break;
                    }
                }

                if (sorted)
                {
                    FAllEntries = orderedEntries.ToImmutableArray();                    
                    // Each entry's model is cast to a Fragment to form the new fragment sequence.
                    var newProcessDef = FMasterPatch.ProcessDefinition.WithFragments(FAllEntries.Select(e => e.EntryModel as Fragment));
                    var newPatch = FMasterPatch.WithProcessDefinition(newProcessDef);
                    FCurrentSolution = Instance.SyncViewAndModel(newPatch.Solution);
                }

                return base.MouseDrag(arg, delta, worldDelta);
            }

            protected override IMouseEventHandler EndMouseDrag(VMouseEventArgs arg)
            {
                // Built from the master patch captured at the start, using the final entry order.
                var lastProcessDef = FMasterPatch.ProcessDefinition.WithFragments(FAllEntries.Select(e => e.EntryModel as Fragment));
                var lastPatch = FMasterPatch.WithProcessDefinition(lastProcessDef);

                Instance.SyncViewAndModel(lastPatch.Solution, true, true).MakeCurrent();

                return base.EndMouseDrag(arg);
            }
        }
    }
}
