/*
 * Walks a patch symbol graph depth first and stops at the first step that reports true. Each
 * Traverse overload decides whether a symbol is visited at all; each virtual TraverseChildren
 * overload climbs the symbol's base types through statically typed casts, ending at
 * TraverseChildren(Symbol), which returns false. Subclasses override a TraverseChildren level to
 * act on symbols and return true to stop the whole walk. A nested Dispatcher lets a symbol whose
 * concrete kind is not known statically re-enter the typed Traverse overloads. LayerTraverser
 * filters by the current layer, unused state and already-visited symbols; FastPatchTraverser
 * applies none of these filters and remembers only pins.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace VL.Lang.Symbols
{
    /// <summary>
    /// Visits only symbols belonging to the layer held in Layer, skipping unused symbols unless
    /// asked, and entering each filtered symbol once per instance.
    /// </summary>
    public class LayerTraverser
    {
        /// <summary>
        /// Built in the constructor around this instance so double dispatch always returns into
        /// this traverser's overloads and overrides.
        /// </summary>
        readonly Dispatcher FDispatcher;
        /// <summary>
        /// Never cleared, so a second walk on the same instance skips every symbol already added
        /// during an earlier walk.
        /// </summary>
        readonly HashSet<object> TraversedSymbols = new HashSet<object>();
        /// <summary>
        /// Starts null and is only replaced while TraverseChildren(Layer) runs, so before that a
        /// symbol passes the layer checks only if its own layer is null.
        /// </summary>
        Layer Layer;
        /// <summary>
        /// When false, any symbol reporting IsUnused is rejected before it is recorded as visited.
        /// </summary>
        public bool TraverseUnusedSymbols;
        public bool TraversePins = true;
        public bool TraverseIntoRegions = true;

        public LayerTraverser()
        {
            FDispatcher = new Dispatcher(this);
        }

        /// <summary>
        /// Checks run in order: layer, unused, then visited. Because the set is updated last, a
        /// rejected constant is not marked and can still be entered later, when Layer points at its
        /// layer.
        /// </summary>
        public bool Traverse(Constant constant)
        {
            if (constant.Layer != Layer)
                return false;

            if (!TraverseUnusedSymbols && constant.IsUnused)
                return false;

            if (!TraversedSymbols.Add(constant))
                return false;

            // With no overrides the call climbs Constant, Pad, DataHub, Symbol and yields false.
            return TraverseChildren(constant);
        }

        public bool Traverse(Pad pad)
        {
            if (pad.Layer != Layer)
                return false;

            if (!TraverseUnusedSymbols && pad.IsUnused)
                return false;

            if (!TraversedSymbols.Add(pad))
                return false;

            return TraverseChildren(pad);
        }

        public bool Traverse(Pin pin)
        {
            // Pins are matched on AssociatedLayer instead of Layer.
            if (pin.AssociatedLayer != Layer)
                return false;

            if (!TraverseUnusedSymbols && pin.IsUnused)
                return false;

            if (!TraversedSymbols.Add(pin))
                return false;

            return TraverseChildren(pin);
        }

        public bool Traverse(OperationApplication operation)
        {
            if (operation.Layer != Layer)
                return false;

            if (!TraverseUnusedSymbols && operation.IsUnused)
                return false;

            if (!TraversedSymbols.Add(operation))
                return false;

            return TraverseChildren(operation);
        }

        /// <summary>
        /// Links skip the layer check and the visited set, so a link can be entered every time it
        /// is reached; its endpoints are filtered when dispatched in TraverseChildren(Link).
        /// </summary>
        public bool Traverse(Link link)
        {
            if (!TraverseUnusedSymbols && link.IsUnused)
                return false;

            return TraverseChildren(link);
        }

        /// <summary>
        /// Like links, a process is neither layer-checked nor recorded; its operations are filtered
        /// individually.
        /// </summary>
        public bool Traverse(ProcessApplication process)
        {
            if (!TraverseUnusedSymbols && process.IsUnused)
                return false;

            return TraverseChildren(process);
        }

        public bool Traverse(HigherOrderRegion region)
        {
            if (region.Layer != Layer)
                return false;

            if (!TraverseUnusedSymbols && region.IsUnused)
                return false;

            if (!TraversedSymbols.Add(region))
                return false;

            return TraverseChildren(region);
        }

        public bool Traverse(ForLoopRegion region)
        {
            if (region.Layer != Layer)
                return false;

            if (!TraverseUnusedSymbols && region.IsUnused)
                return false;

            if (!TraversedSymbols.Add(region))
                return false;

            return TraverseChildren(region);
        }

        public bool Traverse(VectorRegion region)
        {
            if (region.Layer != Layer)
                return false;

            if (!TraverseUnusedSymbols && region.IsUnused)
                return false;

            if (!TraversedSymbols.Add(region))
                return false;

            return TraverseChildren(region);
        }

        public bool Traverse(ForEachLoopRegion region)
        {
            if (region.Layer != Layer)
                return false;

            if (!TraverseUnusedSymbols && region.IsUnused)
                return false;

            if (!TraversedSymbols.Add(region))
                return false;

            return TraverseChildren(region);
        }

        public bool Traverse(IfElseRegion region)
        {
            if (region.Layer != Layer)
                return false;

            if (!TraverseUnusedSymbols && region.IsUnused)
                return false;

            if (!TraversedSymbols.Add(region))
                return false;

            return TraverseChildren(region);
        }

        public bool Traverse(Region region)
        {
            if (region.Layer != Layer)
                return false;

            if (!TraverseUnusedSymbols && region.IsUnused)
                return false;

            if (!TraversedSymbols.Add(region))
                return false;

            return TraverseChildren(region);
        }

        /// <summary>
        /// A patch is not recorded as visited, so reaching it twice walks its contents twice,
        /// though already-visited contents are then rejected one by one.
        /// </summary>
        public bool Traverse(Patch patch)
        {
            if (!TraverseUnusedSymbols && patch.IsUnused)
                return false;

            return TraverseChildren(patch);
        }

        /// <summary>
        /// A layer is not compared with Layer; entering it is what switches Layer, in
        /// TraverseChildren(Layer).
        /// </summary>
        public bool Traverse(Layer layer)
        {
            if (!TraverseUnusedSymbols && layer.IsUnused)
                return false;

            if (!TraversedSymbols.Add(layer))
                return false;

            return TraverseChildren(layer);
        }

        public bool Traverse(Category category)
        {
            if (!TraverseUnusedSymbols && category.IsUnused)
                return false;

            if (!TraversedSymbols.Add(category))
                return false;

            return TraverseChildren(category);
        }

        public bool Traverse(ProductTypeField productTypeField)
        {
            if (!TraverseUnusedSymbols && productTypeField.IsUnused)
                return false;

            if (!TraversedSymbols.Add(productTypeField))
                return false;

            return TraverseChildren(productTypeField);
        }

        public bool Traverse(Symbol symbol)
        {
            // The symbol calls back the matching Visit on the dispatcher, which forwards to the
            // typed Traverse overload for its concrete kind.
            return symbol.Dispatch(FDispatcher);
        }

        /// <summary>
        /// Stops at the first symbol that returns true. With symbols a, b, c, if b returns true, c
        /// is never visited and the result is true; an empty sequence gives false.
        /// </summary>
        public bool Traverse(IEnumerable<Symbol> symbols)
        {
            foreach (var symbol in symbols)
                if (Traverse(symbol)) 
                    return true;

            return false;
        }

        /// <summary>
        /// Root of every climb; overriding it intercepts every symbol kind whose chain reaches it.
        /// </summary>
        public virtual bool TraverseChildren(Symbol symbol) => false;

        /// <summary>
        /// The cast picks the Pad overload at compile time, so an override of TraverseChildren(Pad)
        /// also sees constants.
        /// </summary>
        public virtual bool TraverseChildren(Constant constant) => TraverseChildren(constant as Pad);

        public virtual bool TraverseChildren(Pad pad) => TraverseChildren(pad as DataHub);

        public virtual bool TraverseChildren(Pin pin) => TraverseChildren(pin as DataHub);

        public virtual bool TraverseChildren(DataHub hub) => TraverseChildren(hub as Symbol);

        /// <summary>
        /// The sink is dispatched before the source, and both pass through the typed Traverse
        /// filters, so an endpoint outside the current layer or already visited contributes false.
        /// </summary>
        public virtual bool TraverseChildren(Link link)
        {
            if (link.DataSink.Dispatch(FDispatcher))
                return true;

            if (link.DataSource.Dispatch(FDispatcher))
                return true;

            return TraverseChildren(link as Symbol);
        }

        public virtual bool TraverseChildren(OperationApplication operation) => TraverseChildren(operation as NodeInNode);

        /// <summary>
        /// Returns false after the operations without continuing to NodeInNode or Symbol, so on
        /// this path the process's own pins are not traversed.
        /// </summary>
        public virtual bool TraverseChildren(ProcessApplication process)
        {
            foreach (var operation in process.Operations)
                if (Traverse(operation))
                    return true;

            return false;
        }

        /// <summary>
        /// A null higher-order operation is skipped, and the walk goes on to the region's layers
        /// and pins.
        /// </summary>
        public virtual bool TraverseChildren(HigherOrderRegion region)
        {
            if (region.HigherOrderOperation != null)
                if (Traverse(region.HigherOrderOperation))
                    return true;

            return TraverseChildren(region as Region);
        }

        public virtual bool TraverseChildren(ForLoopRegion region) => TraverseChildren(region as LoopRegion);
        public virtual bool TraverseChildren(ForEachLoopRegion region) => TraverseChildren(region as LoopRegion);
        public virtual bool TraverseChildren(LoopRegion region) => TraverseChildren(region as Region);

        public virtual bool TraverseChildren(VectorRegion region)
        {
            // Split and join nodes are visited before the region's inner layers and pins.
            foreach (var otherNode in region.SplitAndJoinNodes.Values)
                if (Traverse(otherNode))
                    return true;

            return TraverseChildren(region as Region);
        }

        public virtual bool TraverseChildren(IfElseRegion region) => TraverseChildren(region as Region);

        /// <summary>
        /// Each inner layer goes through Traverse(Layer), which switches Layer, so the region's
        /// inner content is matched against its own layers and not the outer one.
        /// </summary>
        public virtual bool TraverseChildren(Region region)
        {
            if (TraverseIntoRegions)
                foreach (var layer in region.Patch.Layers)
                    if (Traverse(layer)) 
                        return true;

            return TraverseChildren(region as NodeInNode);
        }

        /// <summary>
        /// Inputs are walked before outputs; a pin from another layer, an unused one or one seen
        /// before is filtered by Traverse(Pin).
        /// </summary>
        public virtual bool TraverseChildren(NodeInNode node)
        {
            if (TraversePins)
            {
                if (Traverse(node.Inputs))
                    return true;

                if (Traverse(node.Outputs))
                    return true;
            }

            return TraverseChildren(node as Symbol);
        }

        /// <summary>
        /// Order is constants, inlets, outlets, then nodes; each element is dispatched by its
        /// concrete kind and checked against the current Layer.
        /// </summary>
        public virtual bool TraverseChildren(Patch patch)
        {
            if (Traverse(patch.Constants))
                return true;

            if (Traverse(patch.Inlets))
                return true;

            if (Traverse(patch.Outlets))
                return true;

            if (Traverse(patch.Nodes))
                return true;

            return TraverseChildren(patch as Symbol);
        }

        public virtual bool TraverseChildren(Layer layer)
        {
            // Saved so the finally block restores it even when the owner walk returns early or
            // throws.
            var parentLayer = Layer;
            try
            {
                Layer = layer;
                // The owner is walked with Layer set to this layer, so only its symbols on this
                // layer pass the filters.
                if (TraverseChildren(layer.Owner))
                    return true;
            }
            finally
            {
                // For example, with Layer set to L1, a region in L1 enters inner layer L2; Layer
                // becomes L2 for the inner walk and returns to L1, so sibling symbols in L1 still
                // pass.
                Layer = parentLayer;
            }

            // Reached only when the owner walk gave false, after Layer has been restored.
            return TraverseChildren(layer as Symbol);
        }

        public virtual bool TraverseChildren(Category category) => TraverseChildren(category as Symbol);

        public virtual bool TraverseChildren(ProductTypeField productTypeField) => TraverseChildren(productTypeField as Symbol);

        /// <summary>
        /// Routes a symbol's double dispatch back to the typed Traverse overloads. A Type has no
        /// typed overload and goes straight to TraverseChildren(Symbol).
        /// </summary>
        class Dispatcher : IPatchVisitor<bool>
        {
            /// <summary>
            /// The traverser every Visit call forwards to.
            /// </summary>
            readonly LayerTraverser Traverser;

            public Dispatcher(LayerTraverser traverser) => Traverser = traverser;

            public bool Visit(Constant constant) => Traverser.Traverse(constant);
            public bool Visit(Pad pad) => Traverser.Traverse(pad);
            public bool Visit(Pin pin) => Traverser.Traverse(pin);
            public bool Visit(OperationApplication operation) => Traverser.Traverse(operation);
            public bool Visit(Link link) => Traverser.Traverse(link);
            public bool Visit(ProcessApplication process) => Traverser.Traverse(process);
            public bool Visit(HigherOrderRegion region) => Traverser.Traverse(region);
            public bool Visit(ForLoopRegion region) => Traverser.Traverse(region);
            public bool Visit(ForEachLoopRegion region) => Traverser.Traverse(region);
            public bool Visit(VectorRegion region) => Traverser.Traverse(region);
            public bool Visit(IfElseRegion region) => Traverser.Traverse(region);
            public bool Visit(Region region) => Traverser.Traverse(region);
            public bool Visit(Patch patch) => Traverser.Traverse(patch);
            public bool Visit(Layer layer) => Traverser.Traverse(layer);
            public bool Visit(Type type) => Traverser.TraverseChildren(type as Symbol);
            public bool Visit(ProductTypeField productTypeField) => Traverser.Traverse(productTypeField);
        }
    }

    /// <summary>
    /// Walks a patch without layer, unused or visited checks, except that each pin is entered at
    /// most once per instance; both flags default to false, so by default pins and region interiors
    /// are skipped.
    /// </summary>
    public class FastPatchTraverser
    {
        readonly Dispatcher FDispatcher;
        /// <summary>
        /// Never cleared, so pins seen in one walk are skipped in every later walk on the same
        /// instance.
        /// </summary>
        readonly HashSet<Pin> FTraversedPins = new HashSet<Pin>();
        /// <summary>
        /// When true, a region's patch is walked as a whole through Traverse(Patch), not layer by
        /// layer.
        /// </summary>
        public bool TraverseIntoRegions;
        public bool TraversePins;

        public FastPatchTraverser()
        {
            FDispatcher = new Dispatcher(this);
        }

        /// <summary>
        /// Apart from pins, no Traverse overload here filters, so a symbol reached twice is entered
        /// twice.
        /// </summary>
        public bool Traverse(Constant constant) => TraverseChildren(constant);

        public bool Traverse(Pad pad) => TraverseChildren(pad);

        /// <summary>
        /// Add returns false for a pin already in the set, which short-circuits to false and skips
        /// its children.
        /// </summary>
        public bool Traverse(Pin pin) => FTraversedPins.Add(pin) && TraverseChildren(pin);

        public bool Traverse(OperationApplication operation) => TraverseChildren(operation);

        public bool Traverse(Link link) => TraverseChildren(link);

        public bool Traverse(ProcessApplication process) => TraverseChildren(process);

        public bool Traverse(HigherOrderRegion region) => TraverseChildren(region);

        public bool Traverse(ForLoopRegion region) => TraverseChildren(region);

        public bool Traverse(ForEachLoopRegion region) => TraverseChildren(region);

        public bool Traverse(VectorRegion region) => TraverseChildren(region);

        public bool Traverse(IfElseRegion region) => TraverseChildren(region);

        public bool Traverse(Region region) => TraverseChildren(region);

        public bool Traverse(Patch patch) => TraverseChildren(patch);
        public bool Traverse(Layer layer) => TraverseChildren(layer);
        /// <summary>
        /// A type has no TraverseChildren level of its own and goes straight to the Symbol root.
        /// </summary>
        public bool Traverse(Type type) => TraverseChildren(type as Symbol);
        public bool Traverse(ProductTypeField productTypeField) => TraverseChildren(productTypeField);
    


        public virtual bool TraverseChildren(Constant constant) => TraverseChildren(constant as Pad);

        public virtual bool TraverseChildren(Pad pad) => TraverseChildren(pad as DataHub);
        /// <summary>
        /// Only a hub reporting IsSource follows its connections, and the first connection
        /// returning true ends the walk.
        /// </summary>
        public virtual bool TraverseChildren(DataHub dataHub)
        {
            if (dataHub.IsSource)
                foreach (var connection in dataHub.Connections)
                    if (Traverse(connection))
                        return true;
     
            return TraverseChildren(dataHub as Symbol);
        }

        public virtual bool TraverseChildren(Symbol symbol) => false;
        public virtual bool TraverseChildren(Pin pin) => TraverseChildren(pin as DataHub);
        /// <summary>
        /// Operations climb through NodeApplication here before reaching NodeInNode, so an override
        /// of TraverseChildren(NodeApplication) sees them.
        /// </summary>
        public virtual bool TraverseChildren(OperationApplication operation) => TraverseChildren(operation as NodeApplication);
        public virtual bool TraverseChildren(NodeApplication nodeApplication) => TraverseChildren(nodeApplication as NodeInNode);
        public virtual bool TraverseChildren(NodeInNode node)
        {
            if (TraversePins)
            {
                foreach (var pin in node.Inputs)
                    if (Traverse(pin))
                        return true;
                foreach (var pin in node.Outputs)
                    if (Traverse(pin))
                        return true;
            }

            return TraverseChildren(node as Symbol);
        }

        public virtual bool TraverseChildren(Link link) => TraverseChildren(link as Symbol);

        /// <summary>
        /// Unlike LayerTraverser, the walk continues after the operations through NodeApplication,
        /// so the process's pins are also visited when TraversePins is set.
        /// </summary>
        public virtual bool TraverseChildren(ProcessApplication process)
        {
            foreach (var operation in process.Operations)
                if (Traverse(operation))
                    return true;

            return TraverseChildren(process as NodeApplication);
        }

        public virtual bool TraverseChildren(HigherOrderRegion region)
        {
            if (region.HigherOrderOperation != null)
                if (Traverse(region.HigherOrderOperation))
                    return true;

            return TraverseChildren(region as Region);
        }

        public virtual bool TraverseChildren(ForLoopRegion region) => TraverseChildren(region as LoopRegion);
        public virtual bool TraverseChildren(ForEachLoopRegion region) => TraverseChildren(region as LoopRegion);
        public virtual bool TraverseChildren(LoopRegion region) => TraverseChildren(region as Region);

        public virtual bool TraverseChildren(VectorRegion region)
        {
            foreach (var otherNode in region.SplitAndJoinNodes.Values)
                if (Traverse(otherNode))
                    return true;

            return TraverseChildren(region as Region);
        }

        public virtual bool TraverseChildren(IfElseRegion region) => TraverseChildren(region as Region);

        public virtual bool TraverseChildren(Region region)
        {
            // The region's patch is walked before the region's own pins.
            if (TraverseIntoRegions)
                if (Traverse(region.Patch))
                    return true;

            return TraverseChildren(region as NodeInNode);
        }

        /// <summary>
        /// Order is layers, constants, inlets, outlets, then nodes; the first true from any of them
        /// stops the walk.
        /// </summary>
        public virtual bool TraverseChildren(Patch patch)
        {
            // By default each layer climbs straight to TraverseChildren(Symbol); a layer's
            // contents are reached only through an override.
            foreach (var layer in patch.Layers)
                if (Traverse(layer))
                    return true;

            foreach (var constant in patch.Constants)
                if (Traverse(constant))
                    return true;

            foreach (var inlet in patch.Inlets)
                if (Traverse(inlet))
                    return true;

            foreach (var outlet in patch.Outlets)
                if (Traverse(outlet))
                    return true;

            // Nodes are dispatched by concrete kind, so regions and processes reach their specific
            // overloads.
            foreach (var node in patch.Nodes)
                if (node.Dispatch(FDispatcher))
                    return true;

            return TraverseChildren(patch as Symbol);
        }

        public virtual bool TraverseChildren(Layer layer) => TraverseChildren(layer as Symbol);

        public virtual bool TraverseChildren(Category category) => TraverseChildren(category as Symbol);

        public virtual bool TraverseChildren(ProductTypeField productTypeField) => TraverseChildren(productTypeField as Symbol);

        /// <summary>
        /// Routes a symbol's double dispatch back to this traverser's typed Traverse overloads.
        /// </summary>
        class Dispatcher : IPatchVisitor<bool>
        {
            readonly FastPatchTraverser Traverser;

            public Dispatcher(FastPatchTraverser traverser) => Traverser = traverser;

            public bool Visit(Constant constant) => Traverser.Traverse(constant);
            public bool Visit(Pad pad) => Traverser.Traverse(pad);
            public bool Visit(Pin pin) => Traverser.Traverse(pin);
            public bool Visit(OperationApplication operation) => Traverser.Traverse(operation);
            public bool Visit(Link link) => Traverser.Traverse(link);
            public bool Visit(ProcessApplication process) => Traverser.Traverse(process);
            public bool Visit(HigherOrderRegion region) => Traverser.Traverse(region);
            public bool Visit(ForLoopRegion region) => Traverser.Traverse(region);
            public bool Visit(ForEachLoopRegion region) => Traverser.Traverse(region);
            public bool Visit(VectorRegion region) => Traverser.Traverse(region);
            public bool Visit(IfElseRegion region) => Traverser.Traverse(region);
            public bool Visit(Region region) => Traverser.Traverse(region);
            public bool Visit(Patch patch) => Traverser.Traverse(patch);
            public bool Visit(Layer layer) => Traverser.Traverse(layer);
            /// <summary>
            /// Types go through Traverse(Type), which climbs straight to TraverseChildren(Symbol).
            /// </summary>
            public bool Visit(Type type) => Traverser.Traverse(type);
            public bool Visit(ProductTypeField productTypeField) => Traverser.Traverse(productTypeField);
        }
    }
}
