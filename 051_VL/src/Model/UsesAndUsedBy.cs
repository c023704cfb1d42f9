/*
 * Finds dependency relations between definitions from the solution's compiled symbols. It answers
 * which definitions a node uses, and which definitions use a given node or patch. The Element
 * overloads send the call to the Node or Patch overload at runtime. A patch's users are found by
 * taking the users of the definition the patch belongs to, then keeping only those whose
 * non-master patches reference the patch's identity. That check relies on AllFloodedSymbols, which
 * gathers flooded symbols recursively through nested compound patches.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using Microsoft.CSharp.RuntimeBinder;
using VL.Lang.Symbols;

namespace VL.Model
{
    public static class UsesAndUsedBy
    {
        public static IEnumerable<Node> GetUsedDefinitions(this Node node)
        {
            var compilation = node.Solution.Compilation;
            // Only definition symbols have referenced definitions; any other node gives an empty
            // sequence. Symbols whose elements are not Nodes are filtered out, and the query runs
            // lazily.
            if (node.GetSymbol() is IDefinitionSymbol nodeSymbol)
                return compilation.GetUserReferencedDefinitions(nodeSymbol).Select(n => node.Solution.GetElementFromSymbol(n) as Node).Where(n => n != null);
            return Enumerable.Empty<Node>();
        }

        /// <summary>
        /// A patch is treated as using no definitions, so this always gives an empty sequence.
        /// </summary>
        public static IEnumerable<Node> GetUsedDefinitions(this Patch patch)
        {
            return Enumerable.Empty<Node>();
        }

        public static IEnumerable<Node> GetUsedDefinitions(this Element element)
        {
            // Dispatch happens at runtime on the element's concrete type, so a Node or Patch
            // reaches its own overload; any other element type fails with a binder exception.
            if (!(element is Node) && !(element is Patch))
                throw new RuntimeBinderException($"No GetUsedDefinitions overload for {element?.GetType()}");
            return GetUsedDefinitions((dynamic)element);
        }
        /// <summary>
        /// Lazy iterator. Each candidate definition is checked by looking at everything that
        /// definition references.
        /// </summary>
        internal static IEnumerable<Node> GetUsedByDefinitions(this Node node, IEnumerable<IDefinitionSymbol> allDefinitions)
        {
            var compilation = node.Solution.Compilation;
            foreach (var symbol in allDefinitions)
            {
                // Skips the node's own definition, so a definition that references itself is not
                // listed as its own user.
                if (node.Identity == symbol.Node?.Identity)
                {
                    continue;
                }
                var allUsed = compilation.GetUserReferencedDefinitions(symbol);
                foreach (var n in allUsed)
                {
                    if (node.Identity == n.Node?.Identity)
                    {
                        var parent = node.Solution.GetElementFromSymbol(symbol) as Node;
                        if (parent != null)
                        {
                            yield return parent;
                            // The break yields each using definition at most once, however many
                            // times it references the node.
                            break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Fills the caller's set in place. Using a set removes duplicate symbols reached through
        /// several nested patches.
        /// </summary>
        internal static void AllFloodedSymbols(this IPatchSymbol patch, HashSet<ISymbol> symbols)
        {
            symbols.AddRange(patch.FloodedSymbols);
            foreach (var f in patch.FloodedSymbols)
            {
                // Descends only into compound symbols, adding the flooded symbols of each of their
                // patches.
                if (f is ICompoundSymbol compound)
                {
                    foreach (var subPatch in compound.Patches)
                    {
                        AllFloodedSymbols(subPatch, symbols);
                    }
                }
            }
        }

        /// <summary>
        /// A patch without a patch symbol yields nothing. Otherwise the whole result is collected
        /// at once into a set.
        /// </summary>
        internal static IEnumerable<ISymbol> AllFloodedSymbols(this Patch patch)
        {
            if (patch.GetSymbol() is IPatchSymbol patchSymbol)
            {
                var floodedSymbols = new HashSet<ISymbol>();
                AllFloodedSymbols(patchSymbol, floodedSymbols);
                return floodedSymbols;
            }
            return Enumerable.Empty<ISymbol>();
        }

        /// <summary>
        /// True when any flooded node symbol anywhere in the patch's nesting comes from a
        /// definition element whose identity equals the given one.
        /// </summary>
        internal static bool SubPatchContainsReferenceToSymbol(this Patch patch, uint definition)
        {
            var allSymbols = patch.AllFloodedSymbols();
            foreach (var symbol in allSymbols)
            {
                if (symbol is INodeSymbol node && node.NodeDefinition?.Element is IElement element)
                {
                    if (element.Identity.Equals(definition))
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        internal static IEnumerable<Node> GetUsedByDefinitions(this Patch patch, IEnumerable<IDefinitionSymbol> allDefinitions)
        {
            var node = patch.SelfOrParentDefinition;
            var myPatch = (patch.ParentDefinition.GetSymbol() as ICompoundSymbol).Patches.FirstOrDefault(p => (ElementId)p.Element.Identity == patch.Identity);

            var nodes = node.GetUsedByDefinitions(allDefinitions);
            // Starts from the users of the definition that owns the patch (or the patch itself).
            // It then keeps only users that have a non-master patch referencing this patch's
            // identity.
            return nodes.Where(n => n.Patches.Any(p => p.PatchTopo != PatchTopology.Master && p.SubPatchContainsReferenceToSymbol((uint)patch.Identity)));
        }

        public static IEnumerable<Node> GetUsedByDefinitions(this Element element, IEnumerable<IDefinitionSymbol> allDefinitions)
        {
            if (!(element is Node) && !(element is Patch))
                throw new RuntimeBinderException($"No GetUsedByDefinitions overload for {element?.GetType()}");
            // Runtime dispatch to the Node or Patch overload, with the same guard as
            // GetUsedDefinitions.
            return GetUsedByDefinitions((dynamic)element, allDefinitions);
        }

        /// <summary>
        /// The definitions of the element's solution that use it (all definitions of its compilation's documents).
        /// </summary>
        public static IEnumerable<Node> GetUsedByDefinitions(this Element element)
        {
            // The candidates are each document symbol's TopLevelDefinitions, flattened into one
            // sequence and checked lazily.
            return element.GetUsedByDefinitions(element.Solution.Compilation.DocumentSymbols.SelectMany(d => d.TopLevelDefinitions));
        }
    }
}
