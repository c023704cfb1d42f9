/*
 * Collects the set of symbols that one compilation unit takes over, starting from seed symbols and
 * following pins, control points, links, fragments and enclosing nodes outward. Run floods each
 * seed and returns every symbol visited. Add is the single gate: it skips symbols another consumer
 * already flooded, stamps newly taken PatchedSymbols with the target patch, and stops repeated
 * traversal. Flooding across node boundaries goes through FloodAncestorNode and
 * Flood(PatchedNodeSymbol, hub), which pick only the fragment or sub-patch that the reached hub
 * belongs to, so unrelated parts of a non-atomic node are not pulled in.
 */
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;
using VL.Model;

namespace VL.Lang.Symbols
{
    // For flooding we need a bit of context, we don't want to flood everything
    class FloodTraverser : IDisposable
    {
        /// <summary>
        /// FVisitedElements is the result returned by Run. FSeeds are the starting points and also
        /// let otherwise blocked patch pins and context control points through. The two "already
        /// flooded" sets come from the caller, may be null, and are only read here.
        /// </summary>
        readonly HashSet<ISymbol> FVisitedElements, FSeeds, FAlreadyFloodedByUs, FAlreadyFloodedByOthers;

        readonly IPatchSymbol FMainPatch;
        readonly IPatchSymbol FSubPatch;
        /// <summary>
        /// Target written into PatchedSymbol.AssignedTo for each symbol newly taken by Add; stays
        /// null when the sub patch is not a plain PatchSymbol or is a master patch, and then
        /// nothing is reassigned.
        /// </summary>
        readonly PatchSymbol FAssignTo;
        readonly INodeSymbol FContextNode;
        /// <summary>
        /// Scope for following a node's ingoing links: the context node when one is given,
        /// otherwise the main patch.
        /// </summary>
        readonly ICompoundSymbol FNodeOrMainPatch;

        readonly bool FIncludeFragments;

        public FloodTraverser(IPatchSymbol mainPatch, IPatchSymbol subPatch, INodeSymbol contextNode, HashSet<ISymbol> seeds, HashSet<ISymbol> alreadyFlooded, bool includeFragments = true, HashSet<ISymbol> alreadyFloodedByUs = null)
        {
            FMainPatch = mainPatch;
            FSubPatch = subPatch;
            FContextNode = contextNode;
            FNodeOrMainPatch = (ICompoundSymbol)contextNode ?? mainPatch;

            FVisitedElements = new HashSet<ISymbol>();
            FSeeds = seeds;
            FAlreadyFloodedByOthers = alreadyFlooded;
            FAlreadyFloodedByUs = alreadyFloodedByUs;
            FIncludeFragments = includeFragments;

            if (subPatch is PatchSymbol p && p is not MasterPatchSymbol)
                FAssignTo = p;
        }

        public void Dispose()
        {
        }

        /// <summary>
        /// Seeds may overlap or reach each other; the shared visited set makes later seeds skip
        /// what earlier ones already covered.
        /// </summary>
        public HashSet<ISymbol> Run()
        {
            foreach (var seed in FSeeds)
            {
                Flood(seed);
            }

            return FVisitedElements;
        }

        // we also assign the symbol to the assembly we are compiling
        bool Add(ISymbol s)
        {
            // A symbol this traverser already owns from an earlier run is accepted again without
            // being reassigned; the result is true only if it was not yet visited in this run.
            var haveWeFlooded = FAlreadyFloodedByUs;

            if (haveWeFlooded != null && haveWeFlooded.Contains(s))
                return FVisitedElements.Add(s);

            var otherConsumers = FAlreadyFloodedByOthers;
            // A symbol owned by another consumer is refused and not recorded, so the callers do
            // not flood beyond it.
            if (otherConsumers != null)
                if (otherConsumers.Contains(s))
                    return false;

            if (FAssignTo != null)
            {
                if (s is PatchedSymbol ps)
                    ps.AssignedTo = FAssignTo;
            }

            // Returning false for a symbol already visited is what ends cycles in the recursive
            // Flood calls.
            return FVisitedElements.Add(s);
        }

        // any symbol is allowed as a seed
        void Flood(ISymbol s)
        {
            // Ignore all pads
            if (s is IPadSymbol p)
            {
                // Pads are recorded but never followed, so nothing spreads through them.
                FVisitedElements.Add(p);
                return;
            }

            if (s is IControlPointSymbol cp)
            {
                // Asynchronous control points (and pins below) are recorded without passing
                // through Add, so they are not assigned and their links are not followed.
                if (!cp.IsSynchronous)
                {
                    FVisitedElements.Add(cp);
                    return;
                }

                if (IsFloodingAllowed(cp))
                    if (Add(cp))
                    {
                        FloodConnections(cp);
                        if (cp.Parent is INodeSymbol)
                            FloodAncestorNode(cp);
                    }
                return;
            }

            if (s is IPinSymbol pin)
            {
                if (!pin.IsSynchronous)
                {
                    FVisitedElements.Add(pin);
                    return;
                }

                if (IsFloodingAllowed(pin))
                    if (Add(pin))
                    {
                        FloodAncestorNode(pin);
                        FloodConnections(pin);
                    }

                return;
            }

            if (s is INodeSymbol node)
            {
                // An atomic node is taken whole: all pins, control points and the ingoing links
                // whose source lies under the context node or main patch.
                if (node.IsAtomic)
                {
                    if (Add(node))
                    {
                        foreach (var pin_ in node.Inputs)
                            Flood(pin_);
                        foreach (var pin_ in node.Outputs)
                            Flood(pin_);


                        if (node is PatchedNodeSymbol pnode)
                        {
                            foreach (var cp_ in pnode.ControlPoints)
                                Flood(cp_);
                            foreach (var l in pnode.IngoingLinks)
                                if (FNodeOrMainPatch.IsAncestorOf(l.DataSource))
                                    Flood(l, l.DataSource);
                        }
                        else
                        {
                            foreach (var cp_ in node.ControlPoints)
                                Flood(cp_);
                            foreach (var l in node.IngoingLinks)
                                if (FNodeOrMainPatch.IsAncestorOf(l.DataSource))
                                    Flood(l, l.DataSource);
                        }
                    }

                    return;
                }

                // A non-atomic node seed spreads only into its default fragments, and only when
                // fragments are included.
                if (!FIncludeFragments)
                    return;

                foreach (var fragment in node.Fragments)
                    if (fragment.IsDefault)
                        Flood(fragment);

                return;
            }

            if (s is FragmentSymbol f)
            {
                if (Add(f))
                {
                    // The fragment's node is recorded directly, bypassing Add, so it is neither
                    // assigned nor checked against other consumers.
                    FVisitedElements.Add(f.Parent);
                    foreach (var fragmentPin in f.Pins)
                        Flood(fragmentPin);

                    // Taking one default fragment also takes the node's other default fragments,
                    // unless WeShouldTakeCareOfDefaultFragments says another consumer holds them.
                    if (FIncludeFragments && f.IsDefault && WeShouldTakeCareOfDefaultFragments(f.Parent))
                        foreach (var otherFragment in f.Parent.Fragments)
                            if (otherFragment.IsDefault && !ReferenceEquals(otherFragment, f))
                                Flood(otherFragment);
                }

                return;
            }

            if (s is ILinkSymbol l2)
            {
                var oldestAncestor = l2.DataSource;
                var otherEnd = l2.DataSink;

                // The link is taken only when its source may be flooded; the sink is then followed
                // directly if it sits in the main patch, otherwise through the node that encloses
                // it there.
                if (IsFloodingAllowed(oldestAncestor))
                    if (Add(l2))
                    {
                        Flood(oldestAncestor);

                        if (otherEnd.SinkPatch == FMainPatch)
                            Flood(otherEnd);
                        else
                            FloodAncestorNode(otherEnd);
                    }

                return;
            }

            // Add is evaluated only for patches; any other symbol kind falls through and is
            // ignored.
            if (s is IPatchSymbol patch && Add(patch))
            {
                foreach (var pin_ in patch.Inputs)
                    Flood(pin_);
                foreach (var pin_ in patch.Outputs)
                    Flood(pin_);
            }
        }

        void FloodConnections(IDataHubSymbol dh)
        {
            foreach (var l in dh.IncomingLinks)
                FloodConnection(dh, l, l.DataSource);
            foreach (var l in dh.OutgoingLinks)
                FloodConnection(dh, l, l.DataSink);
        }

        void FloodConnection(IDataHubSymbol dh, ILinkSymbol l, IDataHubSymbol otherEnd)
        {
            // Don't chase parameter variables back to their inputs
            if (ReferenceEquals(dh.Parent, otherEnd.Parent) &&
                !ReferenceEquals(FContextNode, dh.Parent) &&
                dh is IBorderControlPointSymbol &&
                otherEnd is IBorderControlPointSymbol)
                return;

            // Other ends in the main patch, the sub patch or on the context node are reached
            // directly via the link; anything nested deeper is reached through its enclosing node
            // in the main patch.
            var otherContainingPatch = otherEnd.GetContainingPatch();
            if (otherContainingPatch == FMainPatch || otherContainingPatch == FSubPatch || otherEnd.Parent == FContextNode)
            {
                Flood(l, otherEnd);
                return;
            }

            if (otherEnd.GetAncestor<PatchedNodeSymbol>(r => r.Parent == FMainPatch) is PatchedNodeSymbol oldestAncestor)
            {
                // The link itself is kept when it crosses into that node from outside, even though
                // Flood(link, otherEnd) is not used for it.
                if (dh.Parent != oldestAncestor)
                    Add(l);
                Flood(oldestAncestor, otherEnd);
            }
        }

        void Flood(ILinkSymbol l, IDataHubSymbol otherEnd)
        {
            // Only links whose source lies in the main patch are followed.
            if (IsFloodingAllowed(otherEnd))
                if (l.DataSource.SourcePatch == FMainPatch)
                    if (Add(l))
                        Flood(otherEnd);
        }

        void FloodAncestorNode(IDataHubSymbol dh)
        {
            // A hub directly in the main patch leads to its own node; a nested hub leads to its
            // outermost enclosing node whose parent is the main patch.
            if (dh.GetContainingPatch() == FMainPatch)
            {
                if (dh.Parent is PatchedNodeSymbol pn)
                    Flood(pn, dh);
                return;
            }

            if (dh.GetAncestor<PatchedNodeSymbol>(r => r.Parent == FMainPatch) is PatchedNodeSymbol node)
                Flood(node, dh);
        }

        /// <summary>
        /// Floods the part of a node that the given hub needs. Atomic nodes are taken whole.
        /// Otherwise the node is only marked visited, and for process nodes the fragment matching
        /// the hub, its control points, and the main-patch links feeding that same fragment are
        /// flooded. For nodes with patches, a hub on the node itself selects the sub patch named
        /// like it, and a nested hub selects the sub patch containing it, whose same-named output
        /// is then flooded.
        /// </summary>
        void Flood(PatchedNodeSymbol node, IDataHubSymbol hub)
        {
            if (node.IsAtomic)
            {
                Flood(node);
                return;
            }

            // Marked directly without Add, so a non-atomic node is neither assigned nor blocked by
            // other consumers.
            FVisitedElements.Add(node);

            if (node.IsProcess)
            {
                var fragmentId = GetFragmentId(node, hub);
                if (fragmentId != null)
                {
                    var fragment = node.Fragments.FirstOrDefault(f => f.Name == fragmentId);
                    if (fragment != null)
                        Flood(fragment);

                    foreach (var cp in node.ControlPoints.Where(cp => cp.FragmentId == fragmentId))
                        Flood(cp);

                    foreach (var l in node.IngoingLinks)
                        if (l.DataSource.SourcePatch == FMainPatch)
                            if (GetFragmentId(node, l.DataSink) == fragmentId)
                                if (Add(l))
                                    Flood(l.DataSource);
                }
            }

            if (node.Patches.Any())
            {
                var patch = node.Patches.FirstOrDefault();
                if (ReferenceEquals(hub.Parent, node))
                {
                    // A pin on the node is matched to a sub patch by name; links into the node are
                    // then taken only if their sink lies in that sub patch's flooded symbols.
                    var subPatch = patch.Patches.FirstOrDefault(p => p.Name == hub.Name);
                    if (subPatch != null)
                    {
                        foreach (var l in node.IngoingLinks)
                        {
                            if (l.DataSource.SourcePatch == FMainPatch)
                            {
                                var dependentHub = l.DataSink.GetSelfAndAncestors().FirstOrDefault(a => a.Parent == patch);
                                if (subPatch.FloodedSymbols.Contains(dependentHub))
                                    Flood(l);
                            }
                        }
                        return;
                    }
                }
                else
                {
                    // The hub's ancestor that sits directly in the first patch identifies which
                    // sub patch flooded it.
                    var owningSymbol = hub.GetSelfAndAncestors().FirstOrDefault(a => a.Parent == patch);
                    var subPatch = patch.Patches.FirstOrDefault(p => p.FloodedSymbols.Contains(owningSymbol));
                    if (subPatch != null)
                    {
                        var output = node.Outputs.FirstOrDefault(p => p.Name == subPatch.Name);
                        if (output != null)
                            Flood(output);
                    }
                }
            }
        }

        /// <summary>
        /// Returns the fragment id a hub belongs to within the node, or null. A hub on the node
        /// gives its own FragmentId. A nested hub is walked upward, innermost first, until the node
        /// is reached; the first sub patch whose flooded symbols contain a step and whose
        /// description is a MutableModel.Patch supplies the id.
        /// </summary>
        internal static string GetFragmentId(INodeSymbol node, IDataHubSymbol hub)
        {
            string fragmentId = null;
            if (ReferenceEquals(hub.Parent, node))
            {
                fragmentId = hub.FragmentId;
            }
            else
            {
                // Master patch regions wrap their sub patches in one extra patch, so their
                // candidates are the sub patches of the first patch.
                var patches = node.Kind.IsAnyMasterPatchRegion() && node.Patches.Length > 0
                    ? node.Patches[0].Patches
                    : node.Patches;

                foreach (var owningSymbol in hub.GetSelfAndAncestors())
                {
                    if (ReferenceEquals(owningSymbol, node))
                        break;

                    foreach (var subPatch in patches)
                        if (subPatch.FloodedSymbols.Contains(owningSymbol))
                            // VL patch fragments are currently backed by MutableModel.Patch
                            if (subPatch.PatchDescription is VL.MutableModel.Patch impl)
                                return impl.FragmentId;
                }
            }

            return fragmentId;
        }

        /// <summary>
        /// Pins, proxy control points and bottom border control points have their own rules; every
        /// other hub may be flooded.
        /// </summary>
        bool IsFloodingAllowed(IDataHubSymbol hub)
        {
            if (hub is IPinSymbol pin)
                return IsFloodingAllowed(pin);

            if (hub is PatchedPatchControlPointSymbol proxy && proxy.IsProxy)
                return IsFloodingAllowed(proxy);

            if (hub is PatchedBorderControlPointSymbol cp && cp.Alignment == Model.Alignment.Bottom)
                return IsFloodingAllowed(cp);

            return true;
        }

        bool IsFloodingAllowed(IPinSymbol pin)
        {
            // Patch pins are reached only when they are seeds themselves.
            return !pin.IsPatchPin() || FSeeds.Contains(pin);
        }

        bool IsFloodingAllowed(PatchedPatchControlPointSymbol proxy)
        {
            return IsFloodingAllowed(proxy.ReferencedHub);
        }

        bool IsFloodingAllowed(PatchedBorderControlPointSymbol cp)
        {
            // A bottom control point of the context node is blocked only when it is synchronous
            // and not a seed.
            return !ReferenceEquals(cp.Parent, FContextNode) || FSeeds.Contains(cp) || !cp.IsSynchronous;
        }


        /// <summary>
        /// Decides whether flooding one default fragment should also take the node's other default
        /// fragments.
        /// </summary>
        bool WeShouldTakeCareOfDefaultFragments(INodeSymbol node)
        {
            // We have a seed in this node
            if (FSeeds.Contains(node))
                return true;

            // If one of our fragments are assigned to a higher assembly than I am- let's skip them
            if (node is PatchedNodeSymbol n && n.UserAssignedTo is object)
                return ReferenceEquals(n.UserAssignedTo, FSubPatch);

            // All previous fragments are empty and have not been taken - let's take them
            foreach (var existingFragment in node.Fragments.Reverse())
            {
                if (existingFragment.IsDefault)
                {
                    if (FAlreadyFloodedByUs != null && FAlreadyFloodedByUs.Contains(existingFragment))
                        return true;

                    var otherConsumers = FAlreadyFloodedByOthers;
                    if (otherConsumers != null && otherConsumers.Contains(existingFragment))
                        return false;
                }
            }

            return true;
        }
    }
}
