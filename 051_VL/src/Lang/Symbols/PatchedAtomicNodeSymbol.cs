/*
 * Represents a patched node that invokes an operation, adding usage and sharing diagnostics to the
 * base messages and building its pin symbols from the resolved definition. Pin creation matches
 * each definition pin to a model pin by direction and name, removing matched model pins from a
 * working pool. Leftover pool pins are then distributed into pin groups, and the apply pin is
 * emitted last. Usage and sharing are read from the parent's sets only when the parent is a master
 * patch.
 */
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;
using VL.Core;
using VL.Model;

namespace VL.Lang.Symbols
{
    sealed class PatchedAtomicNodeSymbol : PatchedNodeSymbol
    {
        public PatchedAtomicNodeSymbol(PatchedPatchSymbol parent, Node node) : base(parent, node)
        {
        }

        /// <summary>
        /// When the parent is not a master patch, the node counts as in use.
        /// </summary>
        public bool IsInUse => (Parent as PatchedMasterPatchSymbol)?.UsedSymbols.Contains(this) ?? true;

        /// <summary>
        /// When the parent is not a master patch, the node counts as not shared.
        /// </summary>
        public bool IsShared => (Parent as PatchedMasterPatchSymbol)?.SharedSymbols.Contains(this) ?? false;

        public override IEnumerable<Message<ElementId>> Messages
        {
            get
            {
                foreach (var m in BaseMessages())
                    yield return m;

                if (!IsInUse)
                    yield return new Message<ElementId>(Element, MessageSeverity.Info, $"The node is not in use.");

                if (IsShared)
                {
                    // Lists the names of the master patch's sub-patches whose symbols contain this
                    // node, for the warning text.
                    var patchesSharedIn = (Parent as PatchedMasterPatchSymbol).SubPatches.Where(p => p.Symbols.Contains(this)).Select(m => m.Name);
                    yield return new Message<ElementId>(Element, MessageSeverity.Warning, $"The node is shared between {string.Join(", ", patchesSharedIn)}");
                }
            }
        }

        private IEnumerable<Message<ElementId>> BaseMessages()
        {
            return base.Messages;
        }

        public override T Dispatch<T>(ISymbolVisitor<T> visitor)
        {
            return visitor.Visit(this);
        }

        /// <summary>
        /// Extends the base rule so that a node outside the master patch's used set also reports as
        /// unused.
        /// </summary>
        protected override bool GetIsUnused()
        {
            return base.GetIsUnused() || !IsInUse;
        }

        protected override IResolveResult<INodeDefinitionSymbol> GetRawNodeDefinition()
        {
            // Resolves the node reference as an operation definition, using the symbol source's
            // resolver and this node's host.
            return Element.NodeReference.ResolveWithResult<IOperationDefinitionSymbol>(SymbolSource.Resolver, Element, Host);
        }

        protected override IEnumerable<IPinSymbol> CreatePins()
        {
            if (RawNodeDefinition == null)
                yield break;

            var pinPool = this.Element.Pins.ToList();
            IPinDefinitionSymbol applyPinDef = null;
            foreach (var pinDefinition in RawNodeDefinition.GetPins())
            {
                // The apply pin is set aside so it is appended after all other pins rather than in
                // definition order.
                if (PatchAndDataflowHelpers.IsApplyPin(pinDefinition))
                {
                    applyPinDef = pinDefinition;
                    continue;
                }

                var poolIndex = pinPool.FindIndex(p => p.IsInput == pinDefinition.IsInput && p.Name == pinDefinition.Name);
                // With no match the index is -1, and ElementAtOrDefault yields null, so the pin
                // symbol is built without a model pin.
                var pin = pinPool.ElementAtOrDefault(poolIndex);
                yield return new PatchedNodePinSymbol(Parent, this, pinDefinition, pin);
                if (poolIndex >= 0)
                    pinPool.RemoveAt(poolIndex);
            }

            // push the remainning matching group pins into the group
            if (pinPool.Any() && !IsRecursive)
                foreach (var pinGroup in RawNodeDefinition.PinGroups)
                {
                    var result = new List<PatchedNodePinSymbol>();
                    var name = pinGroup.Key;
                    var representative = pinGroup.Last();
                    new PatchAndDataflowHelpers.PinGroup<IPinSymbol>(name);

                    for (int i = 0; i < pinPool.Count; i++)
                    {
                        var pin = pinPool[i];
                        if (pin.IsInput == representative.IsInput && PatchAndDataflowHelpers.GetPinGroupName(pin.Name) == name)
                        {
                            // Decrementing i after removal keeps the loop from skipping the
                            // element that shifts into this slot.
                            pinPool.RemoveAt(i--);
                            result.Add(new PatchedNodePinSymbol(Parent, this, representative, pin, pinGroupName: name));
                        }
                    }

                    // Sorts by the numeric suffix after the group name, so pins named Input3 and
                    // Input1 come out as Input1 then Input3; a non-numeric suffix sorts last.
                    var r = result.OrderBy(p => { int order; return int.TryParse(p.Name.NamePart.Substring(p.PinGroupName.Length), out order) ? order : int.MaxValue; });
                    foreach (var p in r)
                        yield return p;
                }

            if (applyPinDef != null && pinPool.Any())
            {
                // Only a remaining input pin whose name equals the apply definition's name is
                // paired with it.
                var inputPin = pinPool.FirstOrDefault(p => p.IsInput && p.Name == applyPinDef.Name);
                pinPool.Remove(inputPin);
                yield return new PatchedNodePinSymbol(Parent, this, applyPinDef, inputPin);
            }
        }
    }
}
