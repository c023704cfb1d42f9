/*
 * Copies patch symbols in two flavours. PatchShallowCopier makes one new symbol per original,
 * built from the original's owner and constructor values and then filled by the new symbol's own
 * Copy method. PatchDeepCopier uses it in two passes over a branch. First, Populator visits the
 * branch and records a shallow copy of each visited symbol in the shared Mappings dictionary. Then
 * Substitutor, a PatchRewriter, swaps each original for its copy and redirects the copies'
 * references through that same dictionary. Populator has to run first so that copies exist before
 * any reference is remapped.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace VL.Lang.Symbols
{
    /// <summary>
    /// Copies a branch into a completely new symbol without connections.
    /// </summary>
    public class PatchShallowCopier
    {
        readonly Dispatcher FDispatcher;

        public PatchShallowCopier()
        {
            FDispatcher = new Dispatcher(this);
        }

        public Constant Copy(Constant constant)
        {
            // The copy keeps the original's Owner. Under PatchDeepCopier that owner reference is
            // remapped later by the rewriter.
            var copy = new Constant(constant.Owner);
            copy.Copy(constant);
            return copy;
        }

        public Pad Copy(Pad pad)
        {
            var copy = new Pad(pad.Owner, pad.IsInput);
            copy.Copy(pad);
            return copy;
        }

        public Pin Copy(Pin pin)
        {
            var copy = new Pin(pin.Owner, pin.IsInput, pin.Index);
            copy.Copy(pin);
            return copy;
        }

        public OperationApplication Copy(OperationApplication operation)
        {
            var copy = new OperationApplication(operation.Owner);
            copy.Copy(operation);
            return copy;
        }

        public Link Copy(Link link)
        {
            // The new link still joins the original source and sink. Only the deep copier's
            // rewrite step redirects them to copied hubs.
            var copy = new Link(link.DataSource, link.DataSink);
            copy.Copy(link);
            return copy;
        }

        public ProcessApplication Copy(ProcessApplication process)
        {
            var copy = new ProcessApplication(process.Owner);
            copy.Copy(process);
            return copy;
        }

        public HigherOrderRegion Copy(HigherOrderRegion region)
        {
            var copy = new HigherOrderRegion(region.Owner);
            copy.Copy(region);
            return copy;
        }

        public ForLoopRegion Copy(ForLoopRegion region)
        {
            var copy = new ForLoopRegion(region.Owner);
            copy.Copy(region);
            return copy;
        }

        public ForEachLoopRegion Copy(ForEachLoopRegion region)
        {
            var copy = new ForEachLoopRegion(region.Owner);
            copy.Copy(region);
            return copy;
        }

        public IfElseRegion Copy(IfElseRegion region)
        {
            var copy = new IfElseRegion(region.Owner);
            copy.Copy(region);
            return copy;
        }

        public VectorRegion Copy(VectorRegion region)
        {
            // ComponentCount is handed to the constructor rather than left to Copy.
            var copy = new VectorRegion(region.Owner, region.ComponentCount);
            copy.Copy(region);
            return copy;
        }

        public Region Copy(Region region)
        {
            var copy = new Region(region.Owner);
            copy.Copy(region);
            return copy;
        }

        public Patch Copy(Patch patch)
        {
            var copy = new Patch(patch.Owner);
            copy.Copy(patch);
            return copy;
        }

        public Layer Copy(Layer layer)
        {
            var copy = new Layer(layer.Owner);
            copy.Copy(layer);
            return copy;
        }

        public ProductTypeField Copy(ProductTypeField productTypeField)
        {
            // Unlike the other kinds, no owner is passed to this constructor.
            var copy = new ProductTypeField();
            copy.Copy(productTypeField);
            return copy;
        }

        public Type Copy(Type type)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Maps each symbol kind reached through a Dispatch call to the matching typed Copy
        /// overload and returns the result as a Symbol.
        /// </summary>
        class Dispatcher : IPatchVisitor<Symbol>
        {
            readonly PatchShallowCopier FCopier;

            public Dispatcher(PatchShallowCopier copier)
            {
                FCopier = copier;
            }

            public Symbol Visit(Constant constant)
            {
                return FCopier.Copy(constant);
            }

            public Symbol Visit(Pad pad)
            {
                return FCopier.Copy(pad);
            }

            public Symbol Visit(Pin pin)
            {
                return FCopier.Copy(pin);
            }

            public Symbol Visit(OperationApplication operation)
            {
                return FCopier.Copy(operation);
            }

            public Symbol Visit(Link link)
            {
                return FCopier.Copy(link);
            }

            public Symbol Visit(ProcessApplication process)
            {
                return FCopier.Copy(process);
            }

            public Symbol Visit(HigherOrderRegion region)
            {
                return FCopier.Copy(region);
            }

            public Symbol Visit(ForLoopRegion region)
            {
                return FCopier.Copy(region);
            }

            public Symbol Visit(ForEachLoopRegion region)
            {
                return FCopier.Copy(region);
            }

            public Symbol Visit(IfElseRegion region)
            {
                return FCopier.Copy(region);
            }

            public Symbol Visit(VectorRegion region)
            {
                return FCopier.Copy(region);
            }

            public Symbol Visit(Region region)
            {
                return FCopier.Copy(region);
            }

            public Symbol Visit(Patch patch)
            {
                return FCopier.Copy(patch);
            }

            public Symbol Visit(Layer layer)
            {
                return FCopier.Copy(layer);
            }

            public Symbol Visit(ProductTypeField productTypeField)
            {
                return FCopier.Copy(productTypeField);
            }

            public Symbol Visit(Type type)
            {
                return FCopier.Copy(type);
            }
        }
    }

    /// <summary>
    /// Copies a branch into a completely new symbol with reconnected links.
    /// </summary>
    public class PatchDeepCopier
    {
        readonly Populator FPopulator;
        readonly Substitutor FSubstitutor;
        /// <summary>
        /// Maps each original object to its copy. Populator fills it, Substitutor reads it, and it
        /// is public so callers can look up which copy belongs to which original after Copy.
        /// </summary>
        public readonly Dictionary<object, object> Mappings = new Dictionary<object, object>();
        readonly PatchShallowCopier FShallowCopier = new PatchShallowCopier();

        public PatchDeepCopier(Dictionary<object, object> mappings = null)
        {
            // Seeded pairs act as predefined substitutions: RewriteReference redirects any
            // reference to a seeded key to its value. For example, a seed can point a copied
            // patch's Owner at a new owner.
            if (mappings != null)
            {
                foreach (var pair in mappings)
                {
                    Mappings.Add(pair.Key, pair.Value);
                }
            }
            FPopulator = new Populator(FShallowCopier, Mappings);
            FSubstitutor = new Substitutor(Mappings);
        }

        public Patch Copy(Patch patch)
        {
            // Populate first, then rewrite starting from the original root. Substitutor fetches
            // the root's copy from Mappings, so the returned patch is the copy. Mappings is never
            // cleared, so pairs from earlier calls stay in the dictionary.
            FPopulator.Traverse(patch);
            return FSubstitutor.Rewrite(patch);
        }

        public OperationApplication Copy(OperationApplication operation)
        {
            FPopulator.Traverse(operation);
            // Rewrite returns object. The cast holds because the copy mapped for an
            // OperationApplication is made by the OperationApplication overload of the shallow
            // copier.
            return (OperationApplication)FSubstitutor.Rewrite(operation);
        }

        class Populator : FastPatchTraverser
        {
            readonly PatchShallowCopier FShallowCopier;
            readonly Dictionary<object, object> FCopies;

            public Populator(PatchShallowCopier shallowCoper, Dictionary<object, object> copies)
            {
                FShallowCopier = shallowCoper;
                FCopies = copies;
                // Region and pin traversal are enabled because the rewrite step looks up every
                // owned symbol it rewrites with the indexer. The indexer throws
                // KeyNotFoundException for any such symbol that received no copy here.
                TraverseIntoRegions = true;
                TraversePins = true;
            }

            public override bool TraverseChildren(Constant constant)
            {
                var copy = FShallowCopier.Copy(constant);
                // Dictionary.Add throws ArgumentException if this constant already has a mapping,
                // whether from an earlier visit or from a seeded pair.
                FCopies.Add(constant, copy);
                return base.TraverseChildren(constant);
            }

            public override bool TraverseChildren(Pad pad)
            {
                // Pads are checked first, so a seeded or earlier mapping for a pad is kept rather
                // than overwritten or causing an exception.
                if (!FCopies.ContainsKey(pad))
                {
                    var copy = FShallowCopier.Copy(pad);
                    FCopies.Add(pad, copy);
                }
                return base.TraverseChildren(pad);
            }

            public override bool TraverseChildren(Pin pin)
            {
                var copy = FShallowCopier.Copy(pin);
                FCopies.Add(pin, copy);
                return base.TraverseChildren(pin);
            }

            public override bool TraverseChildren(OperationApplication operation)
            {
                var copy = FShallowCopier.Copy(operation);
                // Each copy is registered under its original, which is the key that
                // FetchSymbolToRewrite and RewriteReference later look up.
                FCopies.Add(operation, copy);
                return base.TraverseChildren(operation);
            }

            public override bool TraverseChildren(Link link)
            {
                var copy = FShallowCopier.Copy(link);
                FCopies.Add(link, copy);
                return base.TraverseChildren(link);
            }

            public override bool TraverseChildren(ProcessApplication process)
            {
                var copy = FShallowCopier.Copy(process);
                FCopies.Add(process, copy);
                return base.TraverseChildren(process);
            }

            public override bool TraverseChildren(ForLoopRegion region)
            {
                var copy = FShallowCopier.Copy(region);
                FCopies.Add(region, copy);
                return base.TraverseChildren(region);
            }

            public override bool TraverseChildren(ForEachLoopRegion region)
            {
                var copy = FShallowCopier.Copy(region);
                FCopies.Add(region, copy);
                return base.TraverseChildren(region);
            }

            public override bool TraverseChildren(VectorRegion region)
            {
                var copy = FShallowCopier.Copy(region);
                FCopies.Add(region, copy);
                return base.TraverseChildren(region);
            }

            public override bool TraverseChildren(IfElseRegion region)
            {
                var copy = FShallowCopier.Copy(region);
                FCopies.Add(region, copy);
                return base.TraverseChildren(region);
            }

            public override bool TraverseChildren(HigherOrderRegion region)
            {
                var copy = FShallowCopier.Copy(region);
                FCopies.Add(region, copy);
                return base.TraverseChildren(region);
            }

            public override bool TraverseChildren(Layer layer)
            {
                var copy = FShallowCopier.Copy(layer);
                FCopies.Add(layer, copy);
                return base.TraverseChildren(layer);
            }

            public override bool TraverseChildren(ProductTypeField productTypeField)
            {
                var copy = FShallowCopier.Copy(productTypeField);
                FCopies.Add(productTypeField, copy);
                return base.TraverseChildren(productTypeField);
            }

            public override bool TraverseChildren(Region region)
            {
                // This uses the same guard as for pads: a region that is already mapped, by a seed
                // or by an earlier visit, keeps its existing copy.
                if (!FCopies.ContainsKey(region))
                {
                    var copy = FShallowCopier.Copy(region);
                    FCopies.Add(region, copy);
                }
                return base.TraverseChildren(region);
            }

            public override bool TraverseChildren(Patch patch)
            {
                var copy = FShallowCopier.Copy(patch);
                FCopies.Add(patch, copy);
                return base.TraverseChildren(patch);
            }
        }

        /// <summary>
        /// Turns the in-place rewriter into the second copy pass. Each owned symbol is replaced by
        /// its copy before its children are rewritten, so every change lands on the copy. Each
        /// reference is redirected through the mappings.
        /// </summary>
        class Substitutor : PatchRewriter
        {
            readonly Dictionary<object, object> FMappings;

            public Substitutor(Dictionary<object, object> mappings)
            {
                FMappings = mappings;
            }

            public override T FetchSymbolToRewrite<T>(T symbol)
            {
                // The indexer throws KeyNotFoundException when no copy was recorded for the
                // symbol, and "as T" yields null when the mapped value is not a T.
                return FMappings[symbol] as T;
            }

            public override T RewriteReference<T>(T symbol)
            {
                object mappedSymbol;
                if (FMappings.TryGetValue(symbol, out mappedSymbol))
                {
                    return (T)mappedSymbol;
                }
                else
                {
                    // References to symbols outside the copied branch that have no seeded pair
                    // keep pointing at the originals. For example, the root patch's Owner stays
                    // the original owner unless it was seeded.
                    return symbol;
                }
            }
        }
    }
}
