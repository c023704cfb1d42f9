/*
 * Finds, caches and queries the node liftings that apply to a node definition symbol. The static
 * constructor builds one fixed set of lifting instances. GetAvailableLiftings asks each of them to
 * add itself if it applies, then caches the resulting array per symbol in a weak table, so an
 * entry lasts only as long as its symbol. ClearLiftings drops an entry so that the next query
 * rebuilds it. HasLifting, TryGetLifting, IsHigherOrder, SupportsByPass and GetPinGroupCount all
 * read through this cache.
 */
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;
using System.Runtime.CompilerServices;
using VL.Core;
using VL.Core.Utils;
using VL.Model;

namespace VL.Lang.Symbols
{
    public static class Liftings
    {
        static ImmutableArray<INodeLifting> AllLiftings;

        /// <summary>
        /// Keyed by symbol instance: a new symbol object for the same definition gets its own
        /// entry.
        /// </summary>
        static readonly ConditionalWeakTable<INodeDefinitionSymbol, INodeLifting[]> FAvailableLiftings = new ConditionalWeakTable<INodeDefinitionSymbol, INodeLifting[]>();

        static Liftings()
        {
            // The order here is the order in which liftings appear in every cached array, and
            // TryGetLifting returns the first match in that order.
            AllLiftings = ImmutableArray.Create<INodeLifting>(
                new ApplyNodeLifting(true),
                new CustomRegionLifting(),
                new CustomRegionLifting2(),
                new HigherOrderNodeLifting(),
                new InputGroupNodeLifting());
        }

        internal static INodeLifting[] GetAvailableLiftings(this INodeDefinitionSymbol node)
        {
            // Dummy symbols always get an empty array and never enter the cache.
            if (node is Dummy)
                return [];

            // The factory runs only when the symbol has no entry yet; later calls return the same
            // array instance.
            return FAvailableLiftings.GetValue(node, n =>
            {
                using var builder = Pooled.GetArrayBuilder<INodeLifting>();

                foreach (var l in AllLiftings)
                {
                    //This may add more than one instance of a generic Lifting per node -> that's ok.
                    l.AddIfApplicable(n, builder.Value);
                }
                return builder.Value.ToArray();
            });
        }

        internal static void ClearLiftings(this INodeDefinitionSymbol node)
        {
            // The next GetAvailableLiftings call for this symbol reruns every AddIfApplicable
            // check.
            FAvailableLiftings.Remove(node);
        }

        public static bool IsProcess(this INodeSymbol node)
        {
            return node.NodeDefinition is IProcessDefinitionSymbol;
        }

        public static IEnumerable<string> GetFragments(this INodeSymbol node)
        {
            if (node is PatchedNodeSymbol n)
                return n.Fragments.Select(f => f.Name);

            return Enumerable.Empty<string>();
        }

        public static bool IsPinOfCreateFragment(this IPinSymbol pinSymbol)
        {
            if (pinSymbol is null)
                return false;

            // A pin qualifies only if it belongs to the "Create" fragment and its parent is a node
            // whose definition is a process definition.
            if (pinSymbol.FragmentId != "Create")
                return false;

            if (pinSymbol.Parent is not INodeSymbol parent)
                return false;

            return parent.IsProcess();
        }

        public static bool HasLifting<T>(this INodeDefinitionSymbol node)
        {
            return node.GetAvailableLiftings().Any(l => l is T);
        }

        public static bool TryGetLifting<T>(this INodeDefinitionSymbol node, out T lifting)
        {
            // Returns the first lifting of type T in cache order; any later instances of the same
            // type are ignored.
            foreach (var l in node.GetAvailableLiftings())
            {
                if (l is T t)
                {
                    lifting = t;
                    return true;
                }
            }
            lifting = default;
            return false;
        }

        public static bool IsHigherOrder(this INodeDefinitionSymbol node) => HasLifting<HigherOrderNodeLifting>(node);

        public static bool SupportsByPass(this INodeDefinitionSymbol node) => HasLifting<ApplyNodeLifting>(node);

        /// <summary>
        /// Counts pin groups, not pins. For example, a definition with one input group whose edit
        /// mode includes Binsize, one output group whose edit mode lacks it, and an
        /// InputGroupNodeLifting gives inCount 2 and outCount 0.
        /// </summary>
        public static void GetPinGroupCount(this VL.Model.Node node, out int inCount, out int outCount)
        {
            inCount = 0;
            outCount = 0;
            if (node.GetSymbol() is not INodeSymbol nodeSymbol)
                return;

            var nodeDef = nodeSymbol.NodeDefinition;
            foreach (var p in nodeDef.GetPins())
            {
                if (p.PinGroupKind != PinGroupKind.Single)
                {
                    // A group with no edit mode always counts; a group with an edit mode counts
                    // only if that mode includes Binsize.
                    if (p.PinGroupEditMode != null)
                    {
                        if (!p.PinGroupEditMode.Value.HasFlag(PinGroupEditModes.Binsize))
                            continue;
                    }

                    if (p.IsInput)
                        inCount++;
                    else
                        outCount++;
                }
            }

            // The input group lifting adds one extra input group on top of the declared ones.
            if (nodeDef.HasLifting<InputGroupNodeLifting>())
                inCount++;
        }
    }
}
