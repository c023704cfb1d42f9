/*
 * Deep-copies a patch graph in two passes that share one dictionary from originals to copies. The
 * Populator walks the patch and shallow-copies each symbol it reaches through PatchShallowCopier,
 * recording every pair in Mappings. The Substitutor then rewrites the tree, replacing each symbol
 * with its recorded copy and resolving references through the same dictionary. The populate pass
 * has to finish before rewriting starts, because most Substitutor lookups use the dictionary
 * indexer and fail for any symbol the Populator did not record. Entries passed to the constructor
 * are seeded into Mappings, so those originals are replaced by the values the caller supplied
 * rather than by fresh copies.
 */
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;

namespace VL.Lang.Symbols.Backend
{
    public class PatchDeepCopier
    {
        /// <summary>
        /// Records one shallow copy per symbol reached by the traversal. The constant, pad and pin
        /// overrides store the copy without calling base, so the base traversal of their children
        /// is skipped. The region, operation and patch overrides call base after recording, so the
        /// walk continues into what they contain.
        /// </summary>
        private class Populator : PatchTraverser
        {
            private readonly PatchShallowCopier FShallowCopier;
            private readonly Dictionary<object, object> FCopies;

            public Populator(PatchShallowCopier shallowCoper, Dictionary<object, object> copies)
            {
                FShallowCopier = shallowCoper;
                FCopies = copies;

                // Both flags are set before any traversal runs. The Substitutor looks up pins,
                // regions, operations and patches with the throwing indexer, so every one of them
                // that the rewrite meets must have been recorded by this walk.
                TraverseIntoRegions = true;
                TraversePins = true;
            }

            public override void TraverseChildren(Constant constant)
            {
                var copy = FShallowCopier.Copy(constant);
                // Dictionary.Add throws ArgumentException when the key is already present. An
                // original must therefore be reached at most once per copier, and that includes
                // keys the constructor seeded.
                FCopies.Add(constant, copy);
            }

            public override void TraverseChildren(RegionPad pad)
            {
                var copy = FShallowCopier.Copy(pad);
                FCopies.Add(pad, copy);
            }

            public override void TraverseChildren(IterationPad pad)
            {
                var copy = FShallowCopier.Copy(pad);
                FCopies.Add(pad, copy);
            }

            public override void TraverseChildren(AlivePad pad)
            {
                var copy = FShallowCopier.Copy(pad);
                FCopies.Add(pad, copy);
            }

            public override void TraverseChildren(AccumulatorPad pad)
            {
                var copy = FShallowCopier.Copy(pad);
                FCopies.Add(pad, copy);
            }

            public override void TraverseChildren(FieldPad pad)
            {
                var copy = FShallowCopier.Copy(pad);
                FCopies.Add(pad, copy);
            }

            public override void TraverseChildren(ParameterPad pad)
            {
                var copy = FShallowCopier.Copy(pad);
                FCopies.Add(pad, copy);
            }

            public override void TraverseChildren(AbstractionRegion region)
            {
                var copy = FShallowCopier.Copy(region);
                FCopies.Add(region, copy);
                // The region is recorded before base traversal descends further. Order within this
                // pass does not matter for correctness, because copies are only looked up later,
                // in the rewrite pass.
                base.TraverseChildren(region);
            }

            public override void TraverseChildren(ForLoopRegion region)
            {
                var copy = FShallowCopier.Copy(region);
                FCopies.Add(region, copy);
                base.TraverseChildren(region);
            }

            public override void TraverseChildren(ForEachLoopRegion region)
            {
                var copy = FShallowCopier.Copy(region);
                FCopies.Add(region, copy);
                base.TraverseChildren(region);
            }

            public override void TraverseChildren(VectorRegion region)
            {
                var copy = FShallowCopier.Copy(region);
                FCopies.Add(region, copy);
                base.TraverseChildren(region);
            }

            public override void TraverseChildren(IfElseRegion region)
            {
                var copy = FShallowCopier.Copy(region);
                FCopies.Add(region, copy);
                base.TraverseChildren(region);
            }

            public override void TraverseChildren(NeutralRegion region)
            {
                var copy = FShallowCopier.Copy(region);
                FCopies.Add(region, copy);
                base.TraverseChildren(region);
            }

            public override void TraverseChildren(OperationApplication operation)
            {
                var copy = FShallowCopier.Copy(operation);
                FCopies.Add(operation, copy);
                base.TraverseChildren(operation);
            }

            public override void TraverseChildren(Pin pin)
            {
                var copy = FShallowCopier.Copy(pin);
                FCopies.Add(pin, copy);
            }

            public override void TraverseChildren(Patch patch)
            {
                var copy = FShallowCopier.Copy(patch);
                FCopies.Add(patch, copy);
                base.TraverseChildren(patch);
            }
        }

        /// <summary>
        /// Swaps every original for the copy recorded by the Populator. Each Rewrite override looks
        /// up its argument and hands the copy, not the original, to the base rewriter. The
        /// RewriteReference overrides map references the same way, which matters because shallow
        /// copies still point at original objects.
        /// </summary>
        private class Substitutor : PatchRewriter
        {
            private readonly Dictionary<object, object> FMappings;

            public Substitutor(Dictionary<object, object> mappings)
            {
                FMappings = mappings;
            }

            public override Constant Rewrite(Constant constant)
            {
                // Indexer lookup: a constant with no recorded copy throws KeyNotFoundException.
                // The as-cast yields null if the stored value is not a Constant.
                var newValue = FMappings[constant] as Constant;
                return base.Rewrite(newValue);
            }

            public override Pad Rewrite(FieldPad pad)
            {
                object newValue;
                // Pads use TryGetValue instead of the indexer. A pad the populate pass did not
                // record is rewritten as the original object rather than throwing; the other pad
                // overrides below behave the same way.
                if (FMappings.TryGetValue(pad, out newValue))
                    return base.Rewrite(newValue as Pad);
                else
                    return base.Rewrite(pad);
            }

            public override Pad Rewrite(IterationPad pad)
            {
                object newValue;
                if (FMappings.TryGetValue(pad, out newValue))
                    return base.Rewrite(newValue as Pad);
                else
                    return base.Rewrite(pad);
            }

            public override Pad Rewrite(AlivePad pad)
            {
                object newValue;
                if (FMappings.TryGetValue(pad, out newValue))
                    return base.Rewrite(newValue as Pad);
                else
                    return base.Rewrite(pad);
            }

            public override Pad Rewrite(AccumulatorPad pad)
            {
                object newValue;
                if (FMappings.TryGetValue(pad, out newValue))
                    return base.Rewrite(newValue as Pad);
                else
                    return base.Rewrite(pad);
            }

            public override Pad Rewrite(ParameterPad pad)
            {
                object newValue;
                if (FMappings.TryGetValue(pad, out newValue))
                    return base.Rewrite(newValue as Pad);
                else
                    return base.Rewrite(pad);
            }

            public override Pad Rewrite(RegionPad pad)
            {
                object newValue;
                if (FMappings.TryGetValue(pad, out newValue))
                    return base.Rewrite(newValue as Pad);
                else
                    return base.Rewrite(pad);
            }

            public override Pin Rewrite(Pin pin)
            {
                var newValue = FMappings[pin] as Pin;
                return base.Rewrite(newValue);
            }

            public override OperationApplication Rewrite(OperationApplication operation)
            {
                var newValue = FMappings[operation] as OperationApplication;
                return base.Rewrite(newValue);
            }

            public override AbstractionRegion Rewrite(AbstractionRegion region)
            {
                var newValue = FMappings[region] as AbstractionRegion;
                return base.Rewrite(newValue);
            }

            public override ForLoopRegion Rewrite(ForLoopRegion region)
            {
                var newValue = FMappings[region] as ForLoopRegion;
                return base.Rewrite(newValue);
            }

            public override ForEachLoopRegion Rewrite(ForEachLoopRegion region)
            {
                var newValue = FMappings[region] as ForEachLoopRegion;
                return base.Rewrite(newValue);
            }

            public override VectorRegion Rewrite(VectorRegion region)
            {
                var newValue = FMappings[region] as VectorRegion;
                return base.Rewrite(newValue);
            }

            public override IfElseRegion Rewrite(IfElseRegion region)
            {
                var newValue = FMappings[region] as IfElseRegion;
                return base.Rewrite(newValue);
            }

            public override NeutralRegion Rewrite(NeutralRegion region)
            {
                var newValue = FMappings[region] as NeutralRegion;
                return base.Rewrite(newValue);
            }

            public override Patch Rewrite(Patch patch)
            {
                var newValue = FMappings[patch] as Patch;
                return base.Rewrite(newValue);
            }

            /// <summary>
            /// Every data hub reference needs an entry, since an unmapped hub throws
            /// KeyNotFoundException instead of keeping the original.
            /// </summary>
            public override DataHub RewriteReference(DataHub dataHub)
            {
                return FMappings[dataHub] as DataHub;
            }

            public override Node RewriteReference(Node node)
            {
                // Node references go through ValueOrDefault rather than the throwing indexer, so
                // an unmapped node does not raise KeyNotFoundException here.
                return FMappings.ValueOrDefault(node) as Node;
            }

            public override Patch RewriteReference(Patch patch)
            {
                return FMappings[patch] as Patch;
            }
        }

        private readonly Populator FPopulator;
        private readonly Substitutor FSubstitutor;

        /// <summary>
        /// Shared map from originals to copies: the Populator writes it and the Substitutor reads
        /// it. After Copy returns, callers can look up the copy made for any original symbol here.
        /// </summary>
        public readonly Dictionary<object, object> Mappings = new Dictionary<object, object>();

        private readonly PatchShallowCopier FShallowCopier = new PatchShallowCopier();

        public PatchDeepCopier(Dictionary<object, object> mappings = null)
        {
            // Field initializers run before this constructor body, so Mappings and FShallowCopier
            // already exist when the Populator receives them.
            FPopulator = new Populator(FShallowCopier, Mappings);

            // Each preset pair is put into Mappings and its key is added to the Populator's
            // TraversedSymbols. The Substitutor then replaces that key with the given value,
            // letting callers redirect chosen symbols to objects of their own.
            if (mappings != null)
                foreach (var kv in mappings)
                {
                    if (Mappings.ContainsKey(kv.Key))
                        Mappings[kv.Key] = kv.Value;
                    else
                        Mappings.Add(kv.Key, kv.Value);

                    FPopulator.TraversedSymbols.Add(kv.Key);
                }

            FSubstitutor = new Substitutor(Mappings);
        }

        /// <summary>
        /// Traverse must run before Rewrite, because the rewrite looks copies up by original and
        /// throws for patches, nodes and pins not yet recorded. The result is whatever the
        /// Substitutor yields for the root patch.
        /// </summary>
        public Patch Copy(Patch patch)
        {
            FPopulator.Traverse(patch);
            return FSubstitutor.Rewrite(patch);
        }

        public IEnumerable<PatchSymbol> Copy(IEnumerable<PatchSymbol> symbols)
        {
            // ToArray runs the rewrite right away, while Mappings holds the populated entries, and
            // hands the caller a fixed array instead of a lazy sequence.
            FPopulator.Traverse(symbols);
            return FSubstitutor.Rewrite(symbols).ToArray();
        }
    }
}
