/*
 * Shared base for independent patches: their kind is fixed, and whether they are default comes
 * from the patch description. Their execution graph and flooded symbols are derived from their own
 * children. Flooding builds a seed set from the patch's symbols, skipping links and picking only
 * certain fragments of process nodes. A traverser, given this patch as both master and current
 * patch, then expands that seed set. ReloadFloodedSymbols appends externally supplied symbols to
 * the existing flooded set.
 */
using Microsoft.CodeAnalysis;
using System.Collections.Generic;
using VL.Core.Utils;
using VL.Model;

namespace VL.Lang.Symbols
{
    /// <summary>
    /// Base class for static / independent patches.
    /// </summary>
    abstract class IndyPatchSymbol : PatchSymbol
    {
        public IndyPatchSymbol(
            DocSymbols document, 
            PatchedCompoundSymbol parent, 
            IPatch? patch, 
            PatchSymbol rootPatch)
            : base(document, parent, patch, rootPatch)
        {
        }

        public new PatchedSymbol Parent => FParent!;

        public sealed override ElementKind Kind => ElementKind.IndependentPatchFlag;

        public override bool IsDefault => PatchDescription.IsDefault;

        protected override ExecutionGraph GetGraph() => PatchAndDataflowHelpers.GetExecutionGraph(this, true);

        protected override HashSet<ISymbol> GetFloodedSymbols(BuildContext context, HashSet<ISymbol>? alreadyFlooded, bool includeFragments, bool includeUnassigned)
        {
            using var seedsObj = Pooled.GetHashSet<ISymbol>();
            var seeds = seedsObj.Value;

            foreach (var s in GetSymbols())
            {
                switch (s)
                {
                    case ILinkSymbol _:
                        continue;

                    case PatchedNodeSymbol node:
                        // An atomic node is seeded whole. A process node contributes only its
                        // Create, CreateDefault and Dispose fragments plus those ShouldBeAssigned
                        // accepts. A patched node that is neither atomic nor a process adds
                        // nothing.
                        if (node.IsAtomic)
                        {
                            seeds.Add(node);
                        }
                        else if (node.IsProcess)
                        {
                            foreach (var f in node.Fragments)
                            {
                                if (f.Name == "Create" || f.Name == "CreateDefault" || f.Name == "Dispose")
                                    seeds.Add(f);
                                else if (ShouldBeAssigned(node, f))
                                    seeds.Add(f);
                            }
                        }
                        break;

                    default:
                        // Any symbol that is neither a link nor a patched node is seeded as it is.
                        seeds.Add(s);
                        break;
                }
            }

            // No context node and no already-flooded set are passed in; the traverser works from
            // the seeds collected above.
            using var traverser = new FloodTraverser(this, this, null, seeds, null, includeFragments);
            return traverser.Run();
        }

        internal void ReloadFloodedSymbols(IEnumerable<ISymbol> newSymbols)
        {
            // Existing entries are kept, and the new symbols are added on top of them.
            FloodedSymbols.AddRange(newSymbols);
        }
    }
}
