/*
 * Static entry points for editor operations on patches: clipboard cut, copy, paste and duplicate,
 * aligning, deleting, toggling patch flags and setting a category. Most of them build a Command
 * and insert it into the command history reached through the patch, so each operation becomes one
 * undoable step. Copy instead executes its command directly. A selection's patch and history come
 * from the containing body of its first patch cast, or else from its first link.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using System.Xml;

namespace VL.Lang.Commands
{
    using VL.Core;
    using VL.Core.Commands;
    using VL.Core.Model;
    using VL.Lang;
    using VL.Lang.Model;
    using VL.Lang.Symbols;
    using VL.Lang.Symbols.Backend;
    using VL.Lang.Platforms.CIL;
    using VL.Lang.Platforms.CIL.Cci;

    public static class VLCommander
	{
        public static Command CreateCutCommand(ISelection selection)
        {
            var commandHistory = selection.GetCommandHistory();
            var copyCommand = new CopyCommand(selection);
            var deleteCommand = CreateDeleteCommand(selection);
            return new CompoundCommand(copyCommand, deleteCommand);
        }

        /// <summary>
        /// Copy and delete go into one compound command, so a single undo restores the deleted
        /// elements.
        /// </summary>
        public static void Cut(ISelection selection)
        {
            var commandHistory = selection.GetCommandHistory();
            var command = CreateCutCommand(selection);
            TryExecute(commandHistory, command);
        }

        public static Command CreateCopyCommand(ISelection selection)
        {
            return new CopyCommand(selection);
        }

        /// <summary>
        /// Runs the copy at once rather than through a history, so copying is not an undoable step.
        /// </summary>
        public static void Copy(ISelection selection)
        {
            var command = CreateCopyCommand(selection);
            command.Execute();
        }

        public static Command CreatePasteCommand(VLBody patch, string text, PointF position)
        {
            return new PasteCommand(patch, text, position, false);
        }

        public static Command CreatePasteCommand(VLBody patch, PointF position)
        {
            return new PasteCommand(patch, Clipboard.GetText(), position, false);
        }

        /// <summary>
        /// Reads the clipboard text, but unlike the other overloads it passes a default zero point
        /// and true as the last PasteCommand argument.
        /// </summary>
        public static Command CreatePasteCommand(VLBody patch)
        {
            return new PasteCommand(patch, Clipboard.GetText(), new PointF(), true);
        }

        /// <summary>
        /// An XmlException raised while building or inserting the paste, for example from text that
        /// is not XML, is swallowed, so the call returns quietly.
        /// </summary>
        public static void Paste(VLBody patch, string text, PointF position)
        {
            try
            {
                var commandHistory = patch.GetCommandHistory();
                var command = CreatePasteCommand(patch, text, position);
                TryExecute(commandHistory, command);
            }
            catch (XmlException)
            {
            }
        }

        public static void Paste(VLBody patch, PointF position)
        {
            Paste(patch, Clipboard.GetText(), position);
        }

        public static void Duplicate(ISelection selection)
        {
            var commandHistory = selection.GetCommandHistory();

            var copyCommand = new CopyCommand(selection);
            // Duplication is skipped when the copy produced empty or null text.
            if (!string.IsNullOrEmpty(copyCommand.Text))
            {
                var patch = selection.GetPatch();
                var patchCasts = selection.OfType<VLPatchCast>();
                var topMostPatchCastY = patchCasts.Select(pc => pc.Position.Value.Y).Min();
                var leftMostPatchCastX = patchCasts.Select(pc => pc.Position.Value.X).Min();
                // Pastes 20 units right of and below the top-left corner of the selected patch
                // casts' bounds. For example, casts at (100,50) and (40,80) give a paste position
                // of (60,70).
                var pasteCommand = new PasteCommand(patch, copyCommand.Text, new PointF(leftMostPatchCastX + 20, topMostPatchCastY + 20), false);
                var command = new CompoundCommand(copyCommand, pasteCommand);

                TryExecute(commandHistory, command);
            }
        }

        public static void Align(IEnumerable<VLPatchCast> patchCasts)
        {
            var commandHistory = patchCasts.First().GetCommandHistory();
            var xValues = patchCasts.Select(pc => pc.Position.Value.X);
            var yValues = patchCasts.Select(pc => pc.Position.Value.Y);
            var minimumXValue = xValues.Min();
            var maximumXValue = xValues.Max();
            var minimumYValue = yValues.Min();
            var maximumYValue = yValues.Max();
            var xDistance = Math.Abs(minimumXValue - maximumXValue);
            var yDistance = Math.Abs(minimumYValue - maximumYValue);
            Command command;
            // The axis with the smaller spread wins. Casts at (10,0) and (14,100) have spreads of
            // 4 and 100, so both move to X = 10 and form a column. Equal spreads line the casts up
            // in a row at the smallest Y.
            if (xDistance < yDistance)
            {
                var newPositions = from pc in patchCasts
                                   select new PointF(minimumXValue, pc.Position.Value.Y);
                command = new MovePatchCastsCommand(patchCasts, newPositions);
            }
            else
            {
                var newPositions = from pc in patchCasts
                                   select new PointF(pc.Position.Value.X, minimumYValue);
                command = new MovePatchCastsCommand(patchCasts, newPositions);
            }
            commandHistory.Insert(command);
        }

        /// <summary>
        /// Returns Command.Empty when the selection holds no code elements, so callers always get a
        /// command to insert.
        /// </summary>
        public static Command CreateDeleteCommand(ISelection selection)
        {
            var elements = selection.OfType<VLCodeElement>();
            if (elements.Any())
                return CommandFactory.Delete(elements, CommandFactory.SideEffects.All);
            return Command.Empty;
        }

        public static void Delete(ISelection selection)
        {
            var commandHistory = selection.GetCommandHistory();
            var command = CreateDeleteCommand(selection);
            
            TryExecute(commandHistory, command);
        }

        /// <summary>
        /// With no history, for example a selection without patch casts or links, the command is
        /// dropped and never executed.
        /// </summary>
        private static void TryExecute(ICommandHistory commandHistory, Command command)
        {
            if (commandHistory != null)
            {
                commandHistory.Insert(command);
            }
        }

        /// <summary>
        /// Returns the first associated patch, or null when the selection has no patch casts or
        /// links.
        /// </summary>
        internal static  VLBody GetPatch(this ISelection selection)
        {
            return selection.GetAssociatedPatches().FirstOrDefault();
        }

        /// <summary>
        /// Patch cast bodies come before link bodies, and the same body can appear more than once.
        /// </summary>
        private static IEnumerable<VLBody> GetAssociatedPatches(this ISelection selection)
        {
            var patches1 = selection.OfType<VLPatchCast>().Select(p => p.ContainingBody);
            var patches2 = selection.OfType<VLLink>().Select(l => l.ContainingBody);
            return patches1.Concat(patches2);
        }

        /// <summary>
        /// Returns null when the selection holds no patch casts or links.
        /// </summary>
        private static ICommandHistory GetCommandHistory(this ISelection selection)
        {
            return selection.GetAssociatedPatches().Select(p => p.GetCommandHistory()).FirstOrDefault();
        }

        /// <summary>
        /// Saving the executable goes through the session's history like other edits.
        /// </summary>
        public static void ExportAssembly(VL.Lang.Model.VLSession session)
        {
            var commandHistory = session.GetCommandHistory();
            commandHistory.Insert(new SaveExeCommand(session));
        }

        #region Datatype Toggles
        /// <summary>
        /// The flag change and the layer edits form one compound command, so a single undo reverts
        /// them together.
        /// </summary>
        public static void ToggleDatatype(VLPatch patch)
        {
            var commandHistory = patch.GetCommandHistory();
            var value = !patch.IsDatatype.Value;
            var command = Command.Set(patch.IsDatatype, value);
            // Turning the flag on adds Create and Update layers where they are missing. Turning it
            // off removes each of them only if no patch cast sits on it, so layers in use survive.
            if (value)
            {
                // A capacity of 3 fits the flag change plus up to two layer commands.
                var cmds = new List<Command>(3) { command };
                AddLayerIfNotExistent(patch, cmds, "Create", () => VLLayer.CreateConstructor());
                AddLayerIfNotExistent(patch, cmds, "Update", () => VLLayer.CreateUpdate());
                command = new CompoundCommand(cmds);
            }
            else
            {
                //cleanup created dummies
                var cmds = new List<Command>(3) { command };
                RemoveLayerIfEmpty(patch, cmds, "Create");
                RemoveLayerIfEmpty(patch, cmds, "Update");
                command = new CompoundCommand(cmds);
            }
            commandHistory.Insert(command);
        }

        /// <summary>
        /// The creator runs only when no layer of that name exists, so no layer object is built
        /// needlessly.
        /// </summary>
        static void AddLayerIfNotExistent(VLPatch patch, List<Command> cmds, string layerName, Func<VLLayer> creator)
        {
            if (patch.Body.Layers.None(l => l.Name == layerName))
            {
                cmds.Add(Command.Add(patch.Body.Layers, creator()));
            }
        }

        static void RemoveLayerIfEmpty(VLPatch patch, List<Command> cmds, string layerName)
        {
            var layer = patch.Body.Layers.FirstOrDefault(l => l.Name == layerName);
            //Only remove if no patchcast is on this layer
            if (layer != null && patch.Body.AllPatchCasts.None(c => c.IsLayerableAndOnLayer(layer)))
            {
                cmds.Add(Command.Remove(patch.Body.Layers, layer));
            }
        }
        #endregion

        #region Mutable

        /// <summary>
        /// Flips the flag through a Set command in the history, so the change can be undone.
        /// </summary>
        public static void ToggleMutable(VLPatch patch)
        {
            var commandHistory = patch.GetCommandHistory();
            var command = Command.Set(patch.IsMutable, !patch.IsMutable.Value);
            commandHistory.Insert(command);
        }
        #endregion

        #region Toggle SubPatch closed
        /// <summary>
        /// Uses the same pattern as ToggleMutable, applied to IsClosed.
        /// </summary>
        public static void ToggleIsClosed(VLPatch type)
        {
            var commandHistory = type.GetCommandHistory();
            var command = Command.Set(type.IsClosed, !type.IsClosed.Value);
            commandHistory.Insert(command);
        }
        #endregion

        /// <summary>
        /// The name is turned into a category by the global symbol host before the Set command is
        /// queued.
        /// </summary>
        public static void SetCategory(VLPatch type, string name)
        {
            var commandHistory = type.GetCommandHistory();
            var command = Command.Set(type.Category, SymbolHost.GSymbolHost.GetCategoryForFullName(name, true));
            commandHistory.Insert(command);
        }
	}
}
