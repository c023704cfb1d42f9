/*
 * Walks a graph of patch symbols depth first and calls optional preorder and postorder visitors
 * around each symbol's neighbours. A symbol reached through its base type is dispatched through
 * the nested Dispatcher, which calls back the matching typed Traverse overload. Each typed
 * overload applies the unused filter, records the symbol in TraversedSymbols so it is handled at
 * most once, visits it, then calls the matching virtual TraverseChildren. The TraverseChildren
 * overloads cast up the symbol hierarchy level by level, each level adding neighbours chosen by
 * the flags. StopTraversal, which only subclasses can set, unwinds the whole walk early.
 */
namespace VL.Lang.Symbols
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    public class PatchTraverser2
    {
        /// <summary>
        /// Visited set shared by every typed overload; a symbol already in it is skipped entirely,
        /// which also keeps cycles in the link graph and owner/pin or operation/region back
        /// references from recursing forever.
        /// </summary>
        public readonly HashSet<Symbol> TraversedSymbols;

        /// <summary>
        /// One dispatcher instance is reused for every Dispatch call; it holds a back reference to
        /// this traverser and forwards each Visit to the matching Traverse overload.
        /// </summary>
        readonly Dispatcher FDispatcher;

        /// <summary>
        /// Protected, so only subclasses create traversers. Passing an existing set lets several
        /// traversals share one visited set, so a later walk skips symbols an earlier one already
        /// reached; null starts with an empty set.
        /// </summary>
        protected PatchTraverser2(HashSet<Symbol> traversedSymbols = null)
        {
            this.TraversedSymbols = traversedSymbols ?? new HashSet<Symbol>();
            this.FDispatcher = new Dispatcher(this);
        }

        /// <summary>
        /// Called before a symbol's neighbours are traversed; when null, that step is skipped and
        /// the walk continues unchanged.
        /// </summary>
        public ISymbolVisitor PreorderVisitor;

        /// <summary>
        /// Called after all neighbours have been traversed, and only if StopTraversal is still
        /// false at that point.
        /// </summary>
        public ISymbolVisitor PostorderVisitor;

        /// <summary>
        /// Once true, nothing in this class resets it: every pending overload returns at its next
        /// check, so neither the remaining siblings nor the postorder visits of the already entered
        /// ancestors run.
        /// </summary>
        protected bool StopTraversal { get; set; }

        /// <summary>
        /// Follows links from source hubs to their sinks, node and region outputs, and a patch's
        /// source symbols.
        /// </summary>
        public bool TraverseDownstream { get; set; }

        /// <summary>
        /// Follows links from sink hubs to their sources, node and region inputs, region referenced
        /// sources, and a patch's sink symbols.
        /// </summary>
        public bool TraverseUpstream { get; set; }

        /// <summary>
        /// Traverses both inputs and outputs of every node, independent of the two direction flags.
        /// </summary>
        public bool TraversePins { get; set; }

        /// <summary>
        /// Enters a region's inner patch, and makes cross-patch links walk through every border
        /// region instead of a single one.
        /// </summary>
        public bool TraverseIntoRegions { get; set; }

        /// <summary>
        /// When set, links whose other end lies in a different patch are not followed, and neither
        /// are a region's referenced sources.
        /// </summary>
        public bool IgnoreLinksAcrossRegionBoundaries { get; set; }

        /// <summary>
        /// When false, process applications are neither visited nor added to the visited set.
        /// </summary>
        public bool TraverseProcessApplications { get; set; }

        /// <summary>
        /// When set, symbols whose IsUnused is true are skipped before being recorded or visited.
        /// </summary>
        public bool IgnoreUnusedSymbols { get; set; }

        /// <summary>
        /// Entry point for a symbol of unknown concrete type: the unused check here saves a
        /// dispatch, and the typed overload reached through the dispatcher repeats it.
        /// </summary>
        public void Traverse(Symbol symbol)
        {
            if (IgnoreUnusedSymbols && symbol.IsUnused)
            {
                return;
            }

            symbol.Dispatch(FDispatcher);
        }

        #region Symbols
        /// <summary>
        /// Every typed overload below follows this order: unused filter, record in the visited set
        /// (return if already there), preorder visit, stop check, children, stop check, postorder
        /// visit. Example: a constant reached through two links is visited on the first arrival; on
        /// the second, Add returns false and nothing happens.
        /// </summary>
        public void Traverse(Constant constant)
        {
            if (IgnoreUnusedSymbols && constant.IsUnused)
            {
                return;
            }

            if (!TraversedSymbols.Add(constant))
            {
                return;
            }

            if (PreorderVisitor != null)
            {
                PreorderVisitor.Visit(constant);
            }

            if (StopTraversal)
            {
                return;
            }

            TraverseChildren(constant);

            if (StopTraversal)
            {
                return;
            }

            if (PostorderVisitor != null)
            {
                PostorderVisitor.Visit(constant);
            }
        }

        public void Traverse(Pad pad)
        {
            if (IgnoreUnusedSymbols && pad.IsUnused)
            {
                return;
            }

            if (!TraversedSymbols.Add(pad))
            {
                return;
            }

            if (PreorderVisitor != null)
            {
                PreorderVisitor.Visit(pad);
            }

            if (StopTraversal)
            {
                return;
            }

            TraverseChildren(pad);

            if (StopTraversal)
            {
                return;
            }

            if (PostorderVisitor != null)
            {
                PostorderVisitor.Visit(pad);
            }
        }

        /// <summary>
        /// Reaching a pin first visits the pin, then, through TraverseChildren, its owning node;
        /// the node's own pin traversal skips this pin because it is already recorded.
        /// </summary>
        public void Traverse(Pin pin)
        {
            if (IgnoreUnusedSymbols && pin.IsUnused)
            {
                return;
            }

            if (!TraversedSymbols.Add(pin))
            {
                return;
            }

            if (PreorderVisitor != null)
            {
                PreorderVisitor.Visit(pin);
            }

            if (StopTraversal)
            {
                return;
            }

            TraverseChildren(pin);

            if (StopTraversal)
            {
                return;
            }

            if (PostorderVisitor != null)
            {
                PostorderVisitor.Visit(pin);
            }
        }

        public void Traverse(Link link)
        {
            if (IgnoreUnusedSymbols && link.IsUnused)
            {
                return;
            }

            if (!TraversedSymbols.Add(link))
            {
                return;
            }

            if (PreorderVisitor != null)
            {
                PreorderVisitor.Visit(link);
            }

            if (StopTraversal)
            {
                return;
            }

            // The cast selects TraverseChildren(Symbol), whose body here is empty, so in this
            // class a link leads to no further symbols.
            TraverseChildren((Symbol)link);

            if (StopTraversal)
            {
                return;
            }

            if (PostorderVisitor != null)
            {
                PostorderVisitor.Visit(link);
            }
        }

        public void Traverse(OperationApplication operation)
        {
            if (IgnoreUnusedSymbols && operation.IsUnused)
            {
                return;
            }

            if (!TraversedSymbols.Add(operation))
            {
                return;
            }

            if (PreorderVisitor != null)
            {
                PreorderVisitor.Visit(operation);
            }

            if (StopTraversal)
            {
                return;
            }

            TraverseChildren(operation);

            if (StopTraversal)
            {
                return;
            }

            if (PostorderVisitor != null)
            {
                PostorderVisitor.Visit(operation);
            }
        }

        public void Traverse(ProcessApplication process)
        {
            if (IgnoreUnusedSymbols && process.IsUnused)
            {
                return;
            }

            // Checked before the symbol is recorded, so with a shared visited set a later
            // traversal that has the flag on can still reach this process.
            if (!TraverseProcessApplications)
            {
                return;
            }

            if (!TraversedSymbols.Add(process))
            {
                return;
            }

            if (PreorderVisitor != null)
            {
                PreorderVisitor.Visit(process);
            }

            if (StopTraversal)
            {
                return;
            }

            TraverseChildren(process);

            if (StopTraversal)
            {
                return;
            }

            if (PostorderVisitor != null)
            {
                PostorderVisitor.Visit(process);
            }
        }

        public void Traverse(HigherOrderRegion region)
        {
            if (IgnoreUnusedSymbols && region.IsUnused)
            {
                return;
            }

            if (!TraversedSymbols.Add(region))
            {
                return;
            }

            if (PreorderVisitor != null)
            {
                PreorderVisitor.Visit(region);
            }

            if (StopTraversal)
            {
                return;
            }

            // Each region overload calls its own TraverseChildren, which passes down the chain to
            // the Region and NodeInNode levels.
            TraverseChildren(region);

            if (StopTraversal)
            {
                return;
            }

            if (PostorderVisitor != null)
            {
                PostorderVisitor.Visit(region);
            }
        }

        public void Traverse(ForLoopRegion region)
        {
            if (IgnoreUnusedSymbols && region.IsUnused)
            {
                return;
            }

            if (!TraversedSymbols.Add(region))
            {
                return;
            }

            if (PreorderVisitor != null)
            {
                PreorderVisitor.Visit(region);
            }

            if (StopTraversal)
            {
                return;
            }

            TraverseChildren(region);

            if (StopTraversal)
            {
                return;
            }

            if (PostorderVisitor != null)
            {
                PostorderVisitor.Visit(region);
            }
        }

        public void Traverse(ForEachLoopRegion region)
        {
            if (IgnoreUnusedSymbols && region.IsUnused)
            {
                return;
            }

            if (!TraversedSymbols.Add(region))
            {
                return;
            }

            if (PreorderVisitor != null)
            {
                PreorderVisitor.Visit(region);
            }

            if (StopTraversal)
            {
                return;
            }

            TraverseChildren(region);

            if (StopTraversal)
            {
                return;
            }

            if (PostorderVisitor != null)
            {
                PostorderVisitor.Visit(region);
            }
        }

        public void Traverse(VectorRegion region)
        {
            if (IgnoreUnusedSymbols && region.IsUnused)
            {
                return;
            }

            if (!TraversedSymbols.Add(region))
            {
                return;
            }

            if (PreorderVisitor != null)
            {
                PreorderVisitor.Visit(region);
            }

            if (StopTraversal)
            {
                return;
            }

            TraverseChildren(region);

            if (StopTraversal)
            {
                return;
            }

            if (PostorderVisitor != null)
            {
                PostorderVisitor.Visit(region);
            }
        }

        public void Traverse(IfElseRegion region)
        {
            if (IgnoreUnusedSymbols && region.IsUnused)
            {
                return;
            }

            if (!TraversedSymbols.Add(region))
            {
                return;
            }

            if (PreorderVisitor != null)
            {
                PreorderVisitor.Visit(region);
            }

            if (StopTraversal)
            {
                return;
            }

            TraverseChildren(region);

            if (StopTraversal)
            {
                return;
            }

            if (PostorderVisitor != null)
            {
                PostorderVisitor.Visit(region);
            }
        }

        public void Traverse(Region region)
        {
            if (IgnoreUnusedSymbols && region.IsUnused)
            {
                return;
            }

            if (!TraversedSymbols.Add(region))
            {
                return;
            }

            if (PreorderVisitor != null)
            {
                PreorderVisitor.Visit(region);
            }

            if (StopTraversal)
            {
                return;
            }

            TraverseChildren(region);

            if (StopTraversal)
            {
                return;
            }

            if (PostorderVisitor != null)
            {
                PostorderVisitor.Visit(region);
            }
        }

        public void Traverse(Layer layer)
        {
            if (IgnoreUnusedSymbols && layer.IsUnused)
            {
                return;
            }

            if (!TraversedSymbols.Add(layer))
            {
                return;
            }

            if (PreorderVisitor != null)
            {
                PreorderVisitor.Visit(layer);
            }

            if (StopTraversal)
            {
                return;
            }

            // A layer has no neighbours at this level: its TraverseChildren goes straight to the
            // empty Symbol overload.
            TraverseChildren(layer);

            if (StopTraversal)
            {
                return;
            }

            if (PostorderVisitor != null)
            {
                PostorderVisitor.Visit(layer);
            }
        }

        public void Traverse(Patch patch)
        {
            if (IgnoreUnusedSymbols && patch.IsUnused)
            {
                return;
            }

            if (!TraversedSymbols.Add(patch))
            {
                return;
            }

            if (PreorderVisitor != null)
            {
                PreorderVisitor.Visit(patch);
            }

            if (StopTraversal)
            {
                return;
            }

            TraverseChildren(patch);

            if (StopTraversal)
            {
                return;
            }

            if (PostorderVisitor != null)
            {
                PostorderVisitor.Visit(patch);
            }
        }
        #endregion

        #region Collections
        /// <summary>
        /// Regions go through Dispatch rather than Traverse(Region), so loop, vector, if/else and
        /// higher-order regions reach their specific overloads. StopTraversal is checked before
        /// each element in every collection overload.
        /// </summary>
        public void Traverse(List<Region> regions)
        {
            foreach (var region in regions)
            {
                if (StopTraversal)
                {
                    return;
                }

                region.Dispatch(FDispatcher);
            }
        }

        /// <summary>
        /// Dispatch routes each node application to its concrete overload, such as the operation or
        /// process one.
        /// </summary>
        public void Traverse(List<NodeApplication> nodes)
        {
            foreach (var node in nodes)
            {
                if (StopTraversal)
                {
                    return;
                }

                node.Dispatch(FDispatcher);
            }
        }

        /// <summary>
        /// The element type already matches the typed overload, so no dispatch is needed here.
        /// </summary>
        public void Traverse(IEnumerable<OperationApplication> operations)
        {
            foreach (var operation in operations)
            {
                if (StopTraversal)
                {
                    return;
                }

                Traverse(operation);
            }
        }

        public void Traverse(IEnumerable<NodeInNode> nodes)
        {
            foreach (var node in nodes)
            {
                if (StopTraversal)
                {
                    return;
                }

                node.Dispatch(FDispatcher);
            }
        }

        public void Traverse(List<Pad> pads)
        {
            foreach (var pad in pads)
            {
                if (StopTraversal)
                {
                    return;
                }

                Traverse(pad);
            }
        }

        public void Traverse(List<Constant> constants)
        {
            foreach (var constant in constants)
            {
                if (StopTraversal)
                {
                    return;
                }

                Traverse(constant);
            }
        }

        public void Traverse(List<Pin> pins)
        {
            foreach (var pin in pins)
            {
                if (StopTraversal)
                {
                    return;
                }

                Traverse(pin);
            }
        }

        /// <summary>
        /// Separate overloads for List and IEnumerable let calls with either argument type resolve
        /// to one body that dispatches each hub.
        /// </summary>
        public void Traverse(List<DataHub> dataHubs)
        {
            foreach (var dataHub in dataHubs)
            {
                if (StopTraversal)
                {
                    return;
                }

                dataHub.Dispatch(FDispatcher);
            }
        }

        public void Traverse(IEnumerable<DataHub> dataHubs)
        {
            foreach (var dataHub in dataHubs)
            {
                if (StopTraversal)
                {
                    return;
                }

                dataHub.Dispatch(FDispatcher);
            }
        }

        /// <summary>
        /// Catch-all for mixed sequences; each element is routed to its concrete overload through
        /// the dispatcher.
        /// </summary>
        public void Traverse(IEnumerable<Symbol> symbols)
        {
            foreach (var symbol in symbols)
            {
                if (StopTraversal)
                {
                    return;
                }

                symbol.Dispatch(FDispatcher);
            }
        }
        #endregion

        #region Traverse children
        /// <summary>
        /// Root of the TraverseChildren chain and empty here; a subclass overrides it to add
        /// neighbours for every symbol type.
        /// </summary>
        public virtual void TraverseChildren(Symbol symbol)
        {
        }

        /// <summary>
        /// Internal links (other end in the same containing patch) lead straight to the linked hub.
        /// External links do not visit the far hub; only the region or regions returned by
        /// GetBorderRegion(s) are traversed. Example: with TraverseDownstream set, a source with
        /// one sink in its own patch and one sink inside a region visits the first sink and the
        /// border region of the second.
        /// </summary>
        public virtual void TraverseChildren(DataHub dataHub)
        {
            if (TraverseDownstream && dataHub.IsSource)
            {
                Patch currentPatch = dataHub.GetContainingPatch();

                // Materialised as an array so that the IEnumerable<DataHub> overload dispatches
                // each sink in turn.
                var internalDataSinks = dataHub.Connections //
                    .Select(l => l.DataSink) //
                    .Where(sinkHub => sinkHub.GetContainingPatch() == currentPatch) //
                    .ToArray();

                Traverse(internalDataSinks);

                if (!IgnoreLinksAcrossRegionBoundaries)
                {
                    if (TraverseIntoRegions)
                    {
                        // Also traverse external data sinks, but only to the border region.

                        var externalDataSinkRegions = dataHub.Connections //
                            .Select(l => l.DataSink) //
                            .Where(sinkHub => sinkHub.GetContainingPatch() != currentPatch) //
                            .SelectMany(sinkHub => dataHub.GetBorderRegions(sinkHub).Reverse());

                        Traverse(externalDataSinkRegions);
                    }
                    else
                    {
                        // Only one border region per external sink; a null result means there is
                        // none, and those are dropped.
                        var externalDataSinkRegions = dataHub.Connections //
                            .Select(l => l.DataSink) //
                            .Where(sinkHub => sinkHub.GetContainingPatch() != currentPatch) //
                            .Select(sinkHub => dataHub.GetBorderRegion(sinkHub)) //
                            .Where(r => r != null);

                        Traverse(externalDataSinkRegions);
                    }
                }
            }

            if (TraverseUpstream && dataHub.IsSink)
            {
                Patch currentPatch = dataHub.GetContainingPatch();

                var internalDataSources = dataHub.Connections //
                    .Select(l => l.DataSource) //
                    .Where(sourceHub => sourceHub.GetContainingPatch() == currentPatch) //
                    .ToArray();

                Traverse(internalDataSources);

                if (!IgnoreLinksAcrossRegionBoundaries)
                {
                    if (TraverseIntoRegions)
                    {
                        // Also traverse external data sources, but only to the border region.
                        var externalDataSourceRegions = dataHub.Connections
                            .Select(l => l.DataSource)
                            .Where(sourceHub => sourceHub.GetContainingPatch() != currentPatch)
                            .SelectMany(sourceHub => sourceHub.GetBorderRegions(dataHub).Reverse());

                        Traverse(externalDataSourceRegions);
                    }
                    else
                    {
                        var externalDataSourceRegions = dataHub.Connections
                            .Select(l => l.DataSource)
                            .Where(sourceHub => sourceHub.GetContainingPatch() != currentPatch)
                            .Select(sourceHub => sourceHub.GetBorderRegion(dataHub))
                            .Where(r => r != null);

                        Traverse(externalDataSourceRegions);
                    }
                }
            }

            // After the link-following steps, the base Symbol level runs last.
            TraverseChildren((Symbol)dataHub);
        }

        public virtual void TraverseChildren(Constant constant)
        {
            // Constants are handled as pads, which are handled as data hubs, so a constant's
            // neighbours are its linked hubs.
            TraverseChildren((Pad)constant);
        }

        public virtual void TraverseChildren(Pad pad)
        {
            TraverseChildren((DataHub)pad);
        }

        public virtual void TraverseChildren(Pin pin)
        {
            // Any direction flag pulls in the owning node, so a walk that starts at a pin spreads
            // to that node and its other pins.
            if (TraverseUpstream || TraverseDownstream)
            {
                Traverse((Symbol)pin.Owner);
            }

            TraverseChildren((DataHub)pin);
        }

        /// <summary>
        /// Inputs are traversed for upstream and outputs for downstream; TraversePins traverses
        /// both again, and the visited set turns the repeated ones into no-ops.
        /// </summary>
        public virtual void TraverseChildren(NodeInNode node)
        {
            if (TraverseUpstream)
            {
                Traverse(node.Inputs);
            }
            if (TraverseDownstream)
            {
                Traverse(node.Outputs);
            }

            if (TraversePins)
            {
                Traverse(node.Inputs);
                Traverse(node.Outputs);
            }

            TraverseChildren((Symbol)node);
        }

        public virtual void TraverseChildren(NodeApplication node)
        {
            TraverseChildren((NodeInNode)node);
        }

        public virtual void TraverseChildren(OperationApplication operation)
        {
            // The process application is still subject to TraverseProcessApplications inside its
            // Traverse overload.
            if (operation.ProcessApplication != null)
            {
                Traverse(operation.ProcessApplication);
            }

            if (operation.HigherOrderRegion != null)
            {
                Traverse(operation.HigherOrderRegion);
            }

            TraverseChildren((NodeApplication)operation);
        }

        public virtual void TraverseChildren(ProcessApplication process)
        {
            // A process traverses its operations, which in turn point back to it; the visited set
            // stops that loop.
            Traverse(process.Operations);
            TraverseChildren((NodeApplication)process);
        }

        public virtual void TraverseChildren(HigherOrderRegion region)
        {
            // The back reference to the higher-order operation is followed; the operation is
            // skipped if the walk came from it.
            if (region.HigherOrderOperation != null)
            {
                Traverse(region.HigherOrderOperation);
            }

            TraverseChildren((Region)region);
        }

        public virtual void TraverseChildren(LoopRegion region)
        {
            TraverseChildren((Region)region);
        }

        public virtual void TraverseChildren(ForLoopRegion region)
        {
            TraverseChildren((LoopRegion)region);
        }

        public virtual void TraverseChildren(VectorRegion region)
        {
            // The split and join nodes are traversed before the standard region neighbours, so a
            // preorder visitor sees them first.
            Traverse(region.SplitAndJoinNodes.Values);

            TraverseChildren((Region)region);
        }

        public virtual void TraverseChildren(ForEachLoopRegion region)
        {
            TraverseChildren((LoopRegion)region);
        }

        public virtual void TraverseChildren(IfElseRegion region)
        {
            TraverseChildren((Region)region);
        }

        /// <summary>
        /// Order of steps: inputs and referenced sources, then the inner patch, then outputs, then
        /// pins through the NodeInNode level. That order sets the sequence in which visitors see
        /// these symbols.
        /// </summary>
        public virtual void TraverseChildren(Region region)
        {
            if (TraverseUpstream)
            {
                Traverse(region.Inputs);

                if (!IgnoreLinksAcrossRegionBoundaries)
                {
                    Traverse(region.GetReferencedSources());
                }
            }

            if (TraverseIntoRegions)
            {
                Traverse(region.Patch);
            }

            if (TraverseDownstream)
            {
                Traverse(region.Outputs);
            }


            TraverseChildren((NodeInNode)region);
        }

        public virtual void TraverseChildren(Layer layer)
        {
            TraverseChildren((Symbol)layer);
        }

        public virtual void TraverseChildren(Patch patch)
        {
            // Traverse data sources
            if (TraverseDownstream)
            {
                Traverse(patch.SourceSymbols());
            }

            // Traverse data sinks
            if (TraverseUpstream)
            {
                Traverse(patch.SinkSymbols());
            }

            Traverse(patch.Constants);
            Traverse(patch.Inlets);
            Traverse(patch.Outlets);
            Traverse(patch.Nodes);
            Traverse(patch.Layers);
        }
        #endregion

        /// <summary>
        /// Receives the double dispatch from Symbol.Dispatch and calls the typed Traverse overload
        /// for each concrete patch symbol type. The definition-level types at the end are not part
        /// of a patch graph, so dispatching one of them throws NotSupportedException and aborts the
        /// walk.
        /// </summary>
        class Dispatcher : ISymbolVisitor
        {
            readonly PatchTraverser2 FTraverser;


            public Dispatcher(PatchTraverser2 traverser)
            {
                FTraverser = traverser;
            }


            #region ISymbolVisitor Members

            public void Visit(Constant constant)
            {
                FTraverser.Traverse(constant);
            }

            public void Visit(Pad pad)
            {
                FTraverser.Traverse(pad);
            }

            public void Visit(Pin pin)
            {
                FTraverser.Traverse(pin);
            }

            public void Visit(OperationApplication operation)
            {
                FTraverser.Traverse(operation);
            }

            public void Visit(ProcessApplication process)
            {
                FTraverser.Traverse(process);
            }

            public void Visit(HigherOrderRegion region)
            {
                FTraverser.Traverse(region);
            }

            public void Visit(Link link)
            {
                FTraverser.Traverse(link);
            }

            public void Visit(ForLoopRegion region)
            {
                FTraverser.Traverse(region);
            }

            public void Visit(ForEachLoopRegion region)
            {
                FTraverser.Traverse(region);
            }

            public void Visit(VectorRegion region)
            {
                FTraverser.Traverse(region);
            }

            public void Visit(IfElseRegion region)
            {
                FTraverser.Traverse(region);
            }

            public void Visit(Region region)
            {
                FTraverser.Traverse(region);
            }

            public void Visit(Patch patch)
            {
                FTraverser.Traverse(patch);
            }

            public void Visit(Layer layer)
            {
                FTraverser.Traverse(layer);
            }

            /// <summary>
            /// Types, definitions and fields cannot be traversed; reaching one through Dispatch
            /// throws instead of being skipped.
            /// </summary>
            public void Visit(Symbols.Type type)
            {
                throw new NotSupportedException();
            }

            public void Visit(OperationDefinition operationDefinition)
            {
                throw new NotSupportedException();
            }

            public void Visit(ProcessDefinition processDefinition)
            {
                throw new NotSupportedException();
            }

            public void Visit(ProductTypeField productTypeField)
            {
                throw new NotSupportedException();
            }
            #endregion
        }

    }
}
