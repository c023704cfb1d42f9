/*
 * Edits a solution by setting pin values and changing pin groups, then commits the edits with
 * Confirm. The SetPinValue overloads return ISolution, so calls can be chained, while
 * ModifyPinGroup returns a builder. Confirm takes a SolutionUpdateKind that says what gets
 * updated.
 */
using System;
using System.Collections.Immutable;

using VL.Core;
using VL.Model;

namespace VL.Lang.PublicAPI
{
    public interface ISolution
    {
        /// <summary>
        /// The uint-keyed members are marked obsolete. The UniqueId overloads below take the same
        /// arguments.
        /// </summary>
        [Obsolete("Please use ISolution.ModifyPinGroup2")]
        public PinGroupBuilder ModifyPinGroup(uint nodeId, string pinGroup, bool isInput);
        [Obsolete("Please use ISolution.SetPinValue2")]
        public ISolution SetPinValue(uint node, string pin, object value);
        [Obsolete("Please use ISolution.SetPinValue2")]
        public ISolution SetPinValue(ImmutableStack<uint> stack, string pin, object value);

        /// <summary>
        /// Default sets every Affect flag plus AddToHistory, so calling with no argument updates
        /// the UI, session, compilation and runtime, and adds a history entry.
        /// </summary>
        public void Confirm(SolutionUpdateKind solutionUpdateKind = SolutionUpdateKind.Default);
        public PinGroupBuilder ModifyPinGroup(UniqueId nodeId, string pinGroup, bool isInput);
        public ISolution SetPinValue(UniqueId node, string pin, object value);
        /// <summary>
        /// This overload addresses the node by an immutable stack of ids instead of a single id.
        /// </summary>
        public ISolution SetPinValue(ImmutableStack<UniqueId> stack, string pin, object value);
    }
}
