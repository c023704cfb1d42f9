/*
 * Helper extensions over patch symbols used during compilation: resolving references, finding pins
 * and crossing links, deciding whether a slot needs a backing field, deriving the element kinds a
 * node definition can be applied as, and spreading pin messages to proxies.
 */
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;
using VL.AppServices.CompilerServices;
using VL.Model;
using VL.AppServices.CompilerServices.CustomRegion;
using VL.Core.Logging;
using CustomRegion = VL.AppServices.CompilerServices.CustomRegion;

namespace VL.Lang.Symbols
{
    static class PatchedSymbolExtensions
    {
        // Dereference all RefSymbols we encounter
        public static PatchedSymbol Dereference(this PatchedSymbol s, PreCompilation compilation)
        {
            // Non-reference symbols are returned unchanged.
            if (s is RefSymbol r)
                return r.Dereference(compilation);
            return s;
        }

        public static PatchedPatchPinSymbol GetPinInPatch(this PatchSymbol patch, IPinDefinitionSymbol pinDefinition)
        {
            // Pins are matched by TracingId on the side given by the definition; null when no pin
            // matches.
            return (pinDefinition.IsInput ? patch.Inputs : patch.Outputs).FirstOrDefault(p => p.TracingId == pinDefinition.TracingId);
        }

        public static IEnumerable<ILinkSymbol> GetIngoingLinks(this INodeSymbol node, bool crossingLinksOnly)
        {
            foreach (var l in node.IngoingLinks)
            {
                // With crossingLinksOnly, links ending on the node's own pins or control points
                // are skipped, except those ending on a bottom border control point, which still
                // count as crossing.
                if (crossingLinksOnly && 
                    ReferenceEquals(l.DataSink.Parent, node) && 
                    (!(l.DataSink is IBorderControlPointSymbol cp) || cp.Alignment != Alignment.Bottom))
                    continue;

                yield return l;
            }
        }

        /// <summary>
        /// True when one accessor pad has outgoing links and a different pad has incoming links.
        /// Example: pads [incoming only, outgoing only] gives true at the second pad; a single pad
        /// with both is only counted against pads seen before it, so alone it gives false.
        /// </summary>
        public static bool GetNeedsBackingField(this ISlotSymbol slot)
        {
            bool hasOutGoing = false;
            bool hasIncoming = false;

            foreach (var pad in slot.AccessorPads)
            {
                // Do we have an outgoing link here?
                var pad_hasOutGoing = pad.OutgoingLinks.Any();
                var pad_hasIncoming = pad.IncomingLinks.Any();

                if (pad_hasOutGoing && hasIncoming)
                    return true;
                else if (pad_hasIncoming && hasOutGoing)
                    return true;

                hasOutGoing |= pad_hasOutGoing;
                hasIncoming |= pad_hasIncoming;
            }
            return false;
        }

        /// <summary>
        /// Yields the element kinds a node definition can appear as: the plain kind when the Node
        /// choice survives, then a region kind when the Region choice survives. The sequence may be
        /// empty, for example when only Region is chosen and then stripped because the node is
        /// named Invoke.
        /// </summary>
        public static IEnumerable<ElementKind> GetApplicationKinds(this INodeDefinitionSymbol nodeDefinition, ElementKind nodeKind)
        {
            bool weHaveAnyDelegateInput = false;
            bool weHaveAllActionsOrFuncs = true;
            bool weHaveACustomRegionInput = false;
            CustomRegion.NodeOrRegionChoice? nodeOrRegionChoice = default;

            if (nodeDefinition is IProcessDefinitionSymbol process)
            {
                // Make everything a region for nodes that emit a lifting pattern for custom loop regions (that's the only ones we have right now that don't have a delegate input)
                if (Liftings.GetAvailableLiftings(process).Any(l => l is CustomRegionLifting2))
                {
                    // Such processes yield only a stateful region and nothing else.
                    yield return nodeKind | ElementKind.StatefulRegion;
                    yield break;
                }
            }

            // Check if this node has an delegate input typically Func/Action
            foreach (var i in nodeDefinition.Inputs)
            {
                if (i.Type.IsDelegate())
                {
                    weHaveAnyDelegateInput = true;
                    weHaveAllActionsOrFuncs &= i.Type.IsFuncOrActionDelegate();
                }

                if (i.Type.IsCustomRegion()) // See CustomRegionLifting class
                {
                    weHaveACustomRegionInput = true;
                    // Without an attribute a custom region input means Region; with several such
                    // inputs the last one decides.
                    nodeOrRegionChoice = i.GetCustomRegionAttribute()?.NodeOrRegionChoice ?? CustomRegion.NodeOrRegionChoice.Region;

                    if (nodeDefinition.ContainingType?.Name == "ICustomRegion")
                        nodeOrRegionChoice = CustomRegion.NodeOrRegionChoice.Node;
                }
            }

            if (nodeOrRegionChoice == null)
            {
                if (weHaveAnyDelegateInput)
                {
                    // The attribute is read only when there is exactly one delegate input; with
                    // none or many the default Node|Region applies.
                    var lastFuncDelegateInput = nodeDefinition.Inputs.Where(i => i.Type.IsDelegate()).SingleOrDefaultIfNoneOrMany();
                    if (lastFuncDelegateInput != null)
                        nodeOrRegionChoice = lastFuncDelegateInput.GetCustomRegionAttribute()?.NodeOrRegionChoice ?? (CustomRegion.NodeOrRegionChoice.Node | CustomRegion.NodeOrRegionChoice.Region);
                    nodeOrRegionChoice = nodeOrRegionChoice ?? (CustomRegion.NodeOrRegionChoice.Node | CustomRegion.NodeOrRegionChoice.Region);

                    // If any delegate input is not a Func or Action, the plain node option is
                    // removed.
                    if (!weHaveAllActionsOrFuncs)
                        nodeOrRegionChoice = nodeOrRegionChoice & ~CustomRegion.NodeOrRegionChoice.Node;

                }
                else
                    nodeOrRegionChoice = nodeOrRegionChoice ?? CustomRegion.NodeOrRegionChoice.Node;
                
            }

            // We want a normal node
            if (nodeOrRegionChoice.Value.HasFlag(CustomRegion.NodeOrRegionChoice.Node))
            {
                yield return nodeKind;
            }

            // If it's a delegate we want to be either a normal node or a lambda node but not a region
            if (nodeDefinition?.ContainingType?.IsDelegate() == true)
                nodeOrRegionChoice &= ~CustomRegion.NodeOrRegionChoice.Region;

            // Invoke node is never a region
            if (nodeDefinition.Name == "Invoke")
                nodeOrRegionChoice &= ~CustomRegion.NodeOrRegionChoice.Region;

            if (nodeOrRegionChoice.Value.HasFlag(CustomRegion.NodeOrRegionChoice.Region))
            {
                if (weHaveACustomRegionInput)
                    yield return nodeKind | ElementKind.StatefulRegion;
                else if (weHaveAnyDelegateInput)
                {
                    // A TState type parameter or an input delegate carrying explicit state makes
                    // the region stateful; otherwise a plain region flag is used.
                    if (nodeDefinition.TypeParameters.Any(tp => tp.Name == "TState") || 
                        nodeDefinition.Inputs.Any(p => p.Type is IConcreteTypeSymbol p2 && p2.IsDelegateWithExplicitState()))
                        yield return nodeKind | ElementKind.StatefulRegion;
                    else
                        yield return nodeKind | ElementKind.RegionFlag;
                }
            }
        }

        public static IEnumerable<Message> GeneratePinMessages(this PatchedPatchPinSymbol pin, MessageSeverity severity, string m)
        {
            // The message goes to the pin first, then to each of its proxies.
            yield return pin.CreateMessage(severity, m);

            foreach (var proxy in pin.GetProxies())
                yield return proxy.CreateMessage(severity, m);
        }

        /// <summary>
        /// The proxies of the pin: the control points tied to it by reference links (links on the washer).
        /// </summary>
        static IEnumerable<IControlPointSymbol> GetProxies(this PatchedPatchPinSymbol pin)
            => pin.GetConnections().Where(l => l.IsReference).Select(l => l.OtherEnd(pin)).OfType<IControlPointSymbol>();

        /// <summary>
        /// Unused slots are left out.
        /// </summary>
        public static IEnumerable<ISlotSymbol> GetSlots(this IPatchSymbol patch) => patch.Symbols.OfType<ISlotSymbol>().Where(s => !s.IsUnused);
    }
}
