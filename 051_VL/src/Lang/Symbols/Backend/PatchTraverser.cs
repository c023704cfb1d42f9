/*
 * Walks a patch symbol graph depth first, calling an optional preorder visitor before a symbol's
 * children and an optional postorder visitor after them. A private dispatcher maps each symbol's
 * Dispatch call to the Traverse overload for its concrete type. Each Traverse overload records the
 * symbol in TraversedSymbols, so no symbol is visited twice and cycles end. The TraverseChildren
 * overloads decide what counts as a child, as set by the flags: pins, data flow in either
 * direction within the same patch, and the patches nested in regions. StopTraversal, which only
 * this class or a subclass can set, cuts the walk short at its next check.
 */
using System.Collections.Generic;
using System.Linq;

namespace VL.Lang.Symbols.Backend
{
    public class PatchTraverser
    {
        /// <summary>
        /// Dispatcher that forwards every Dispatch call back to this traverser.
        /// </summary>
        readonly Dispatcher FDispatcher;

        public PatchTraverser()
        {
            FDispatcher = new Dispatcher(this);
        }

        /// <summary>
        /// Checked after the preorder visit, after the children and between the items of a
        /// sequence; once it is set, the remaining work unwinds without further visitor calls. No
        /// code here clears it, so it stays set for later Traverse calls on the same instance.
        /// </summary>
        protected bool StopTraversal { get; set; }

        /// <summary>
        /// When set, the walk follows a source hub's connections, a node's outputs and a patch's
        /// sources.
        /// </summary>
        public bool TraverseDownstream { get; set; }

        /// <summary>
        /// When set, the walk follows a sink hub's connections, a node's inputs, a region's
        /// referenced sources and a patch's sinks.
        /// </summary>
        public bool TraverseUpstream { get; set; }

        /// <summary>
        /// Visits a node's inputs and outputs whatever the direction flags are.
        /// </summary>
        public bool TraversePins { get; set; }

        /// <summary>
        /// When set, the walk descends into the patches nested inside regions.
        /// </summary>
        public bool TraverseIntoRegions { get; set; }

        /// <summary>
        /// Either visitor may be null, in which case that visit is skipped.
        /// </summary>
        public IPatchVisitor PreorderVisitor;

        public IPatchVisitor PostorderVisitor;

        /// <summary>
        /// Filled as symbols are reached and never emptied here, so a reused traverser skips
        /// everything it saw in earlier runs unless the caller clears the set.
        /// </summary>
        public readonly HashSet<object> TraversedSymbols = new HashSet<object>();

        /// <summary>
        /// Entry point for a symbol of any kind; dispatch selects the overload for its concrete
        /// type.
        /// </summary>
        public void Traverse(PatchSymbol symbol)
        {
            symbol.Dispatch(FDispatcher);
        }

        /// <summary>
        /// Each typed Traverse follows the same steps: claim the symbol in the visited set, run the
        /// preorder visit, walk the children, then run the postorder visit.
        /// </summary>
        public void Traverse(Constant constant)
        {
            // The symbol is added before it is visited, so a symbol reached again through its own
            // children returns here at once. Example: a pin walks to its node, the node (with
            // TraversePins set) walks its inputs, finds this pin already in the set, and stops
            // there.
            if (!TraversedSymbols.Add(constant))
                return;

            if (PreorderVisitor != null)
                PreorderVisitor.Visit(constant);

            if (StopTraversal)
                return;

            TraverseChildren(constant);

            // A stop raised during the children also skips this symbol's postorder visit.
            if (StopTraversal)
                return;


            if (PostorderVisitor != null)
                PostorderVisitor.Visit(constant);

        }

        public void Traverse(Pin pin)
        {
            if (!TraversedSymbols.Add(pin))
                return;

            if (PreorderVisitor != null)
                PreorderVisitor.Visit(pin);

            if (StopTraversal)
                return;

            // A pin's children include its node, so starting at one pin reaches the whole node.
            TraverseChildren(pin);

            if (StopTraversal)
                return;


            if (PostorderVisitor != null)
                PostorderVisitor.Visit(pin);

        }

        public void Traverse(ParameterPad pad)
        {
            if (!TraversedSymbols.Add(pad))
                return;

            if (PreorderVisitor != null)
                PreorderVisitor.Visit(pad);

            if (StopTraversal)
                return;

            TraverseChildren(pad);

            if (StopTraversal)
                return;


            if (PostorderVisitor != null)
                PostorderVisitor.Visit(pad);

        }

        public void Traverse(RegionPad pad)
        {
            if (!TraversedSymbols.Add(pad))
                return;

            if (PreorderVisitor != null)
                PreorderVisitor.Visit(pad);

            if (StopTraversal)
                return;

            TraverseChildren(pad);

            if (StopTraversal)
                return;


            if (PostorderVisitor != null)
                PostorderVisitor.Visit(pad);

        }

        public void Traverse(IterationPad pad)
        {
            if (!TraversedSymbols.Add(pad))
                return;

            if (PreorderVisitor != null)
                PreorderVisitor.Visit(pad);

            if (StopTraversal)
                return;

            TraverseChildren(pad);

            if (StopTraversal)
                return;


            if (PostorderVisitor != null)
                PostorderVisitor.Visit(pad);

        }

        public void Traverse(AlivePad pad)
        {
            if (!TraversedSymbols.Add(pad))
                return;

            if (PreorderVisitor != null)
                PreorderVisitor.Visit(pad);

            if (StopTraversal)
                return;

            TraverseChildren(pad);

            if (StopTraversal)
                return;


            if (PostorderVisitor != null)
                PostorderVisitor.Visit(pad);

        }

        public void Traverse(AccumulatorPad pad)
        {
            if (!TraversedSymbols.Add(pad))
                return;

            if (PreorderVisitor != null)
                PreorderVisitor.Visit(pad);

            if (StopTraversal)
                return;

            TraverseChildren(pad);

            if (StopTraversal)
                return;


            if (PostorderVisitor != null)
                PostorderVisitor.Visit(pad);

        }

        public void Traverse(FieldPad pad)
        {
            if (!TraversedSymbols.Add(pad))
                return;

            if (PreorderVisitor != null)
                PreorderVisitor.Visit(pad);

            if (StopTraversal)
                return;

            TraverseChildren(pad);

            if (StopTraversal)
                return;


            if (PostorderVisitor != null)
                PostorderVisitor.Visit(pad);

        }

        public void Traverse(OperationApplication operation)
        {
            if (!TraversedSymbols.Add(operation))
                return;

            if (PreorderVisitor != null)
                PreorderVisitor.Visit(operation);

            if (StopTraversal)
                return;

            TraverseChildren(operation);

            if (StopTraversal)
                return;


            if (PostorderVisitor != null)
                PostorderVisitor.Visit(operation);

        }

        public void Traverse(NeutralRegion region)
        {
            if (!TraversedSymbols.Add(region))
                return;

            if (PreorderVisitor != null)
                PreorderVisitor.Visit(region);

            if (StopTraversal)
                return;

            TraverseChildren(region);

            if (StopTraversal)
                return;


            if (PostorderVisitor != null)
                PostorderVisitor.Visit(region);

        }

        public void Traverse(AbstractionRegion region)
        {
            if (!TraversedSymbols.Add(region))
                return;

            if (PreorderVisitor != null)
                PreorderVisitor.Visit(region);

            if (StopTraversal)
                return;

            TraverseChildren(region);

            if (StopTraversal)
                return;


            if (PostorderVisitor != null)
                PostorderVisitor.Visit(region);

        }

        public void Traverse(ForLoopRegion region)
        {
            if (!TraversedSymbols.Add(region))
                return;

            if (PreorderVisitor != null)
                PreorderVisitor.Visit(region);

            if (StopTraversal)
                return;

            TraverseChildren(region);

            if (StopTraversal)
                return;


            if (PostorderVisitor != null)
                PostorderVisitor.Visit(region);

        }

        public void Traverse(ForEachLoopRegion region)
        {
            if (!TraversedSymbols.Add(region))
                return;

            if (PreorderVisitor != null)
                PreorderVisitor.Visit(region);

            if (StopTraversal)
                return;

            TraverseChildren(region);

            if (StopTraversal)
                return;


            if (PostorderVisitor != null)
                PostorderVisitor.Visit(region);

        }

        public void Traverse(VectorRegion region)
        {
            if (!TraversedSymbols.Add(region))
                return;

            if (PreorderVisitor != null)
                PreorderVisitor.Visit(region);

            if (StopTraversal)
                return;

            TraverseChildren(region);

            if (StopTraversal)
                return;


            if (PostorderVisitor != null)
                PostorderVisitor.Visit(region);

        }

        public void Traverse(IfElseRegion region)
        {
            if (!TraversedSymbols.Add(region))
                return;

            if (PreorderVisitor != null)
                PreorderVisitor.Visit(region);

            if (StopTraversal)
                return;

            TraverseChildren(region);

            if (StopTraversal)
                return;


            if (PostorderVisitor != null)
                PostorderVisitor.Visit(region);

        }

        public void Traverse(Patch patch)
        {
            if (!TraversedSymbols.Add(patch))
                return;

            if (PreorderVisitor != null)
                PreorderVisitor.Visit(patch);

            if (StopTraversal)
                return;

            TraverseChildren(patch);

            if (StopTraversal)
                return;


            if (PostorderVisitor != null)
                PostorderVisitor.Visit(patch);

        }


        /// <summary>
        /// Returns at the first item after which StopTraversal is set, leaving the rest unvisited.
        /// Also takes the filtered connection sequences, so those lazy filters are evaluated as the
        /// walk proceeds.
        /// </summary>
        public void Traverse(IEnumerable<PatchSymbol> symbols)
        {
            foreach (var symbol in symbols)
            {
                symbol.Dispatch(FDispatcher);
                if (StopTraversal)
                    return;
            }
        }

        /// <summary>
        /// Typed overload for node pins that calls Traverse(Pin) directly, without dispatch.
        /// </summary>
        public void Traverse(List<Pin> pins)
        {
            foreach (var pin in pins)
            {
                Traverse(pin);
                if (StopTraversal)
                    return;
            }
        }

        /// <summary>
        /// Base of every children chain; it does nothing here and is left for subclasses to add
        /// children common to all symbols.
        /// </summary>
        public virtual void TraverseChildren(PatchSymbol symbol)
        {

        }

        /// <summary>
        /// Data-flow step shared by constants, pins and pads. Only connections whose hub lies in
        /// the same containing patch are followed, so a connection never leads the walk into
        /// another patch. A hub that is both source and sink follows its connections twice when
        /// both directions are on, and the visited set makes the second pass do nothing.
        /// </summary>
        public virtual void TraverseChildren(DataHub dataHub)
        {
            if (TraverseDownstream && dataHub.IsSource)
            {
                var currentPatch = dataHub.ContainingPatch;
                var downstreamSinks = dataHub.Connections.Where(sinkHub => sinkHub.ContainingPatch == currentPatch);
                Traverse(downstreamSinks);
            }

            if (TraverseUpstream && dataHub.IsSink)
            {
                var currentPatch = dataHub.ContainingPatch;
                var upstreamSources = dataHub.Connections.Where(sourceHub => sourceHub.ContainingPatch == currentPatch);
                Traverse(upstreamSources);
            }

            TraverseChildren((PatchSymbol)dataHub);
        }

        public virtual void TraverseChildren(Constant constant)
        {
            TraverseChildren((DataHub)constant);
        }

        /// <summary>
        /// The pin's node is visited before its connections, so the preorder visitor sees the node
        /// before any linked hub.
        /// </summary>
        public virtual void TraverseChildren(Pin pin)
        {
            Traverse(pin.Node);

            TraverseChildren((DataHub)pin);
        }

        /// <summary>
        /// Pad kinds add no children of their own and all end in the data-hub step.
        /// </summary>
        public virtual void TraverseChildren(Pad pad)
        {
            TraverseChildren((DataHub)pad);
        }

        public virtual void TraverseChildren(ParameterPad pad)
        {
            TraverseChildren((Pad)pad);
        }

        public virtual void TraverseChildren(RelatedPad pad)
        {
            TraverseChildren((Pad)pad);
        }

        public virtual void TraverseChildren(RegionPad pad) => TraverseChildren((RelatedPad)pad);

        public virtual void TraverseChildren(IterationPad pad) => TraverseChildren((RelatedPad)pad);

        public virtual void TraverseChildren(AlivePad pad)
        {
            TraverseChildren((Pad)pad);
        }

        public virtual void TraverseChildren(AccumulatorPad pad) => TraverseChildren((RelatedPad)pad);

        public virtual void TraverseChildren(FieldPad pad)
        {
            TraverseChildren((Pad)pad);
        }

        /// <summary>
        /// Inputs come before outputs. With TraverseUpstream and TraversePins both set, the inputs
        /// are walked twice, and the second pass finds each pin already in the visited set.
        /// </summary>
        public virtual void TraverseChildren(Node node)
        {
            if (TraverseUpstream)
                Traverse(node.Inputs);

            if (TraverseDownstream)
                Traverse(node.Outputs);

            if (TraversePins)
            {
                Traverse(node.Inputs);
                Traverse(node.Outputs);
            }

            TraverseChildren((PatchSymbol)node);
        }

        public virtual void TraverseChildren(OperationApplication operation)
        {
            TraverseChildren((Node)operation);
        }

        /// <summary>
        /// Referenced sources are followed upstream before the node-level pins, so they are visited
        /// first.
        /// </summary>
        public virtual void TraverseChildren(Region region)
        {
            if (TraverseUpstream)
                Traverse(region.ReferencedSources);

            TraverseChildren((Node)region);
        }

        /// <summary>
        /// The nested patch comes before the region's own referenced sources and pins.
        /// </summary>
        public virtual void TraverseChildren(NeutralRegion region)
        {
            if (TraverseIntoRegions)
                Traverse(region.Patch);

            TraverseChildren((Region)region);
        }

        public virtual void TraverseChildren(AbstractionRegion region)
        {
            if (TraverseIntoRegions)
                Traverse(region.Patch);

            TraverseChildren((Region)region);
        }

        /// <summary>
        /// Shared by for and for-each loops: a null create patch is skipped, while the update patch
        /// is walked without a null check.
        /// </summary>
        public virtual void TraverseChildren(LoopRegion region)
        {
            if (TraverseIntoRegions)
            {
                if (region.CreatePatch != null)
                    Traverse(region.CreatePatch);

                Traverse(region.UpdatePatch);
            }

            TraverseChildren((Region)region);
        }

        public virtual void TraverseChildren(ForLoopRegion region) => TraverseChildren((LoopRegion)region);

        public virtual void TraverseChildren(ForEachLoopRegion region) => TraverseChildren((LoopRegion)region);

        public virtual void TraverseChildren(VectorRegion region)
        {
            if (TraverseIntoRegions)
            {
                if (region.CreatePatch != null)
                    Traverse(region.CreatePatch);

                Traverse(region.UpdatePatch);
            }

            TraverseChildren((Region)region);
        }

        /// <summary>
        /// The true patch is entered only when descending into regions is enabled.
        /// </summary>
        public virtual void TraverseChildren(IfElseRegion region)
        {
            if (TraverseIntoRegions)
                Traverse(region.TruePatch);

            TraverseChildren((Region)region);
        }

        /// <summary>
        /// Sources or sinks come first, as set by the direction flags; then constants, inlets,
        /// outlets and nodes are walked in that order, whatever the flags are.
        /// </summary>
        public virtual void TraverseChildren(Patch patch)
        {
            if (TraverseDownstream)
                Traverse(patch.Sources());

            if (TraverseUpstream)
                Traverse(patch.Sinks());

            Traverse(patch.Constants);
            Traverse(patch.Inlets);
            Traverse(patch.Outlets);
            Traverse(patch.Nodes);
            TraverseChildren((PatchSymbol)patch);
        }

        /// <summary>
        /// Maps each symbol's Dispatch to the traverser overload for its concrete type, and holds
        /// nothing but the traverser.
        /// </summary>
        class Dispatcher : IPatchVisitor
        {
            readonly PatchTraverser FTraverser;

            public Dispatcher(PatchTraverser traverser)
            {
                FTraverser = traverser;
            }

            void IPatchVisitor.Visit(Constant constant)
            {
                FTraverser.Traverse(constant);
            }

            void IPatchVisitor.Visit(Pin pin)
            {
                FTraverser.Traverse(pin);
            }

            void IPatchVisitor.Visit(ParameterPad pad)
            {
                FTraverser.Traverse(pad);
            }

            void IPatchVisitor.Visit(RegionPad pad)
            {
                FTraverser.Traverse(pad);
            }

            void IPatchVisitor.Visit(IterationPad pad)
            {
                FTraverser.Traverse(pad);
            }

            void IPatchVisitor.Visit(AlivePad pad)
            {
                FTraverser.Traverse(pad);
            }

            void IPatchVisitor.Visit(AccumulatorPad pad)
            {
                FTraverser.Traverse(pad);
            }

            void IPatchVisitor.Visit(FieldPad pad)
            {
                FTraverser.Traverse(pad);
            }

            void IPatchVisitor.Visit(OperationApplication operation)
            {
                FTraverser.Traverse(operation);
            }

            void IPatchVisitor.Visit(NeutralRegion region)
            {
                FTraverser.Traverse(region);
            }

            void IPatchVisitor.Visit(AbstractionRegion region)
            {
                FTraverser.Traverse(region);
            }

            void IPatchVisitor.Visit(ForLoopRegion region)
            {
                FTraverser.Traverse(region);
            }

            void IPatchVisitor.Visit(ForEachLoopRegion region)
            {
                FTraverser.Traverse(region);
            }

            void IPatchVisitor.Visit(IfElseRegion region)
            {
                FTraverser.Traverse(region);
            }

            void IPatchVisitor.Visit(VectorRegion region)
            {
                FTraverser.Traverse(region);
            }

            void IPatchVisitor.Visit(Patch patch)
            {
                FTraverser.Traverse(patch);
            }
        }
    }
}
