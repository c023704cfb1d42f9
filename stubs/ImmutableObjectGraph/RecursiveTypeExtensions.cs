// Stand-in for ImmutableObjectGraph's RecursiveTypeExtensions (package not served): lookup by identity
// in an immutable tree, spines (root on top, the node at the bottom), rebuilding the ancestors of a
// replaced node, and the lazily built identity lookup table (identity -> node and parent identity).
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;

namespace ImmutableObjectGraph
{
    public static class RecursiveTypeExtensions
    {
        /// <summary>The element itself, then all its descendents, depth first in child order.</summary>
        public static IEnumerable<IRecursiveType> GetSelfAndDescendents(this IRecursiveType root)
        {
            yield return root;
            if (root is IRecursiveParent parent)
                foreach (var child in parent.Children)
                    foreach (var descendent in child.GetSelfAndDescendents())
                        yield return descendent;
        }

        /// <summary>The lookup table of a parent, or null where it keeps none.</summary>
        private static ImmutableDictionary<uint, KeyValuePair<TRecursiveType, uint>> TableOf<TRecursiveType>(object parent)
            where TRecursiveType : IRecursiveType
            => (parent as IRecursiveParentWithLookupTable<TRecursiveType>)?.LookupTable;

        public static bool TryFind<TRecursiveParent, TRecursiveType>(this TRecursiveParent root, uint identity, out TRecursiveType value)
            where TRecursiveParent : class, IRecursiveParent<TRecursiveType>
            where TRecursiveType : class, IRecursiveType
        {
            if (root.Identity == identity && root is TRecursiveType self)
            {
                value = self;
                return true;
            }
            var table = TableOf<TRecursiveType>(root);
            if (table != null)
            {
                if (table.TryGetValue(identity, out var entry))
                {
                    value = entry.Key;
                    return true;
                }
                value = null;
                return false;
            }
            foreach (var child in root.Children)
            {
                if (child.Identity == identity)
                {
                    value = child;
                    return true;
                }
                if (child is TRecursiveParent childParent && childParent.TryFind<TRecursiveParent, TRecursiveType>(identity, out value))
                    return true;
            }
            value = null;
            return false;
        }

        public static TRecursiveType Find<TRecursiveParent, TRecursiveType>(this TRecursiveParent root, uint identity)
            where TRecursiveParent : class, IRecursiveParent<TRecursiveType>
            where TRecursiveType : class, IRecursiveType
        {
            if (root.TryFind<TRecursiveParent, TRecursiveType>(identity, out var value))
                return value;
            throw new KeyNotFoundException();
        }

        public static bool TryFindImmediateChild<TRecursiveParent, TRecursiveType>(this TRecursiveParent parent, uint identity, out TRecursiveType value)
            where TRecursiveParent : class, IRecursiveParent<TRecursiveType>
            where TRecursiveType : class, IRecursiveType
        {
            foreach (var child in parent.Children)
            {
                if (child.Identity == identity)
                {
                    value = child;
                    return true;
                }
            }
            value = null;
            return false;
        }

        public static ParentedRecursiveType<TRecursiveParent, TRecursiveType> GetParentedNode<TRecursiveParent, TRecursiveType>(this TRecursiveParent root, uint identity)
            where TRecursiveParent : class, IRecursiveParent<TRecursiveType>
            where TRecursiveType : class, IRecursiveType
        {
            if (root.Identity == identity)
                return new ParentedRecursiveType<TRecursiveParent, TRecursiveType>(root as TRecursiveType, null);

            var table = TableOf<TRecursiveType>(root);
            if (table != null)
            {
                if (table.TryGetValue(identity, out var entry))
                {
                    var parent = entry.Value == root.Identity ? root : (TRecursiveParent)(object)root.Find<TRecursiveParent, TRecursiveType>(entry.Value);
                    return new ParentedRecursiveType<TRecursiveParent, TRecursiveType>(entry.Key, parent);
                }
                return default;
            }

            foreach (var child in root.Children)
            {
                if (child.Identity == identity)
                    return new ParentedRecursiveType<TRecursiveParent, TRecursiveType>(child, root);
                if (child is TRecursiveParent childParent)
                {
                    var result = childParent.GetParentedNode<TRecursiveParent, TRecursiveType>(identity);
                    if (result.Value != null)
                        return result;
                }
            }
            return default;
        }

        public static TRecursiveParent GetParent<TRecursiveParent, TRecursiveType>(this TRecursiveParent root, TRecursiveType descendent)
            where TRecursiveParent : class, IRecursiveParent<TRecursiveType>
            where TRecursiveType : class, IRecursiveType
            => root.GetParentedNode<TRecursiveParent, TRecursiveType>(descendent.Identity).Parent;

        /// <summary>Root on top, the node with that identity at the bottom; empty when not found.</summary>
        public static ImmutableStack<TRecursiveType> GetSpine<TRecursiveParent, TRecursiveType>(this TRecursiveParent root, uint identity)
            where TRecursiveParent : class, IRecursiveParent<TRecursiveType>
            where TRecursiveType : class, IRecursiveType
        {
            var empty = ImmutableStack.Create<TRecursiveType>();
            var rootNode = root as TRecursiveType;
            if (root.Identity == identity)
                return empty.Push(rootNode);

            var table = TableOf<TRecursiveType>(root);
            if (table != null)
            {
                if (!table.TryGetValue(identity, out var entry))
                    return empty;
                var spine = empty.Push(entry.Key);
                while (entry.Value != root.Identity)
                {
                    entry = table[entry.Value];
                    spine = spine.Push(entry.Key);
                }
                return spine.Push(rootNode);
            }

            foreach (var child in root.Children)
            {
                if (child.Identity == identity)
                    return empty.Push(child).Push(rootNode);
                if (child is TRecursiveParent childParent)
                {
                    var childSpine = childParent.GetSpine<TRecursiveParent, TRecursiveType>(identity);
                    if (!childSpine.IsEmpty)
                        return childSpine.Push(rootNode);
                }
            }
            return empty;
        }

        public static ImmutableStack<TRecursiveType> GetSpine<TRecursiveParent, TRecursiveType>(this TRecursiveParent root, TRecursiveType descendent)
            where TRecursiveParent : class, IRecursiveParent<TRecursiveType>
            where TRecursiveType : class, IRecursiveType
            => root.GetSpine<TRecursiveParent, TRecursiveType>(descendent.Identity);

        /// <summary>
        /// Puts the tip of <paramref name="replacementStackTip"/> where the bottom of <paramref name="spine"/> was
        /// (or, with <paramref name="spineIncludesDeletedElement"/>, where the parent of the deleted bottom was)
        /// and rebuilds every ancestor. Returns the new spine: the new root on top, the replacement tip below.
        /// </summary>
        public static ImmutableStack<TRecursiveType> ReplaceDescendent<TRecursiveParent, TRecursiveType>(this TRecursiveParent root, ImmutableStack<TRecursiveType> spine, ImmutableStack<TRecursiveType> replacementStackTip, bool spineIncludesDeletedElement)
            where TRecursiveParent : class, IRecursiveParent<TRecursiveType>
            where TRecursiveType : class, IRecursiveType
        {
            if (spine.IsEmpty)
                throw new ArgumentException("The spine is empty.", nameof(spine));

            // Top (root) first.
            var path = spine.ToList();
            if (spineIncludesDeletedElement)
                path.RemoveAt(path.Count - 1);

            var oldSpine = ImmutableStack.Create(path[path.Count - 1]);
            var newSpine = replacementStackTip;
            for (int i = path.Count - 2; i >= 0; i--)
            {
                var parent = (IRecursiveParentWithChildReplacement<TRecursiveType>)path[i];
                var newParent = (TRecursiveType)parent.ReplaceChild(oldSpine, newSpine);
                oldSpine = oldSpine.Push(path[i]);
                newSpine = newSpine.Push(newParent);
            }
            return newSpine;
        }

        public static class LookupTable<TRecursiveType, TRecursiveParent>
            where TRecursiveType : class, IRecursiveType
            where TRecursiveParent : class, IRecursiveParentWithLookupTable<TRecursiveType>
        {
            /// <summary>Past this many nodes reached without a table, a parent asks for one.</summary>
            private const uint InefficiencyLoadThreshold = 16;

            /// <summary>Stands for "a table is wanted, not built yet".</summary>
            public static readonly ImmutableDictionary<uint, KeyValuePair<TRecursiveType, uint>> LazySentinel
                = ImmutableDictionary.Create<uint, KeyValuePair<TRecursiveType, uint>>().Add(0, new KeyValuePair<TRecursiveType, uint>());

            public struct InitializeLookupTableResult
            {
                public ImmutableDictionary<uint, KeyValuePair<TRecursiveType, uint>> LookupTable;
                public uint InefficiencyLoad;
            }

            public static InitializeLookupTableResult Initialize(TRecursiveParent parent, Optional<ImmutableDictionary<uint, KeyValuePair<TRecursiveType, uint>>> priorLookupTable)
            {
                if (priorLookupTable.IsDefined)
                    return new InitializeLookupTableResult { LookupTable = priorLookupTable.Value, InefficiencyLoad = 1 };

                uint load = 1;
                foreach (var child in ((IRecursiveParentWithLookupTable<TRecursiveType>)parent).Children)
                {
                    if (child is IRecursiveParentWithLookupTable<TRecursiveType> childParent)
                        load += childParent.InefficiencyLoad;
                    else
                        load++;
                }
                if (load > InefficiencyLoadThreshold)
                    return new InitializeLookupTableResult { LookupTable = LazySentinel, InefficiencyLoad = 1 };
                return new InitializeLookupTableResult { LookupTable = null, InefficiencyLoad = load };
            }

            public static ImmutableDictionary<uint, KeyValuePair<TRecursiveType, uint>> CreateLookupTable(TRecursiveParent parent)
            {
                var builder = ImmutableDictionary.CreateBuilder<uint, KeyValuePair<TRecursiveType, uint>>();
                AddDescendents(builder, parent);
                return builder.ToImmutable();
            }

            /// <summary>
            /// The table of <paramref name="parent"/> after one of its children was replaced: the nodes of the
            /// new spine replace their old versions, and the subtree below the deepest replaced node is swapped.
            /// </summary>
            public static ImmutableDictionary<uint, KeyValuePair<TRecursiveType, uint>> Fixup(TRecursiveParent parent, ImmutableDeque<TRecursiveType> updatedSpine, ImmutableDeque<TRecursiveType> oldSpine)
            {
                var builder = parent.LookupTable.ToBuilder();
                var parentIdentity = parent.Identity;
                TRecursiveType oldBottom = null, newBottom = null;
                var oldItems = oldSpine.ToList();
                var newItems = updatedSpine.ToList();
                int i = 0;
                for (; i < oldItems.Count && i < newItems.Count && oldItems[i].Identity == newItems[i].Identity; i++)
                {
                    oldBottom = oldItems[i];
                    newBottom = newItems[i];
                    builder[newBottom.Identity] = new KeyValuePair<TRecursiveType, uint>(newBottom, parentIdentity);
                    parentIdentity = newBottom.Identity;
                }
                if (newBottom == null)
                {
                    // The top of the old spine was swapped for a node of another identity.
                    if (oldItems.Count > 0)
                        RemoveSubtree(builder, oldItems[0]);
                    if (newItems.Count > 0)
                    {
                        builder[newItems[0].Identity] = new KeyValuePair<TRecursiveType, uint>(newItems[0], parent.Identity);
                        if (newItems[0] is IRecursiveParent<TRecursiveType> p)
                            AddDescendents(builder, p);
                    }
                    return builder.ToImmutable();
                }
                if (oldBottom is IRecursiveParent<TRecursiveType> oldParent)
                    foreach (var child in oldParent.Children)
                        RemoveSubtree(builder, child);
                if (newBottom is IRecursiveParent<TRecursiveType> newParent)
                    AddDescendents(builder, newParent);
                return builder.ToImmutable();
            }

            private static void AddDescendents(ImmutableDictionary<uint, KeyValuePair<TRecursiveType, uint>>.Builder builder, IRecursiveParent<TRecursiveType> parent)
            {
                foreach (var child in parent.Children)
                {
                    builder[child.Identity] = new KeyValuePair<TRecursiveType, uint>(child, parent.Identity);
                    if (child is IRecursiveParent<TRecursiveType> childParent)
                        AddDescendents(builder, childParent);
                }
            }

            private static void RemoveSubtree(ImmutableDictionary<uint, KeyValuePair<TRecursiveType, uint>>.Builder builder, TRecursiveType node)
            {
                builder.Remove(node.Identity);
                if (node is IRecursiveParent<TRecursiveType> p)
                    foreach (var child in p.Children)
                        RemoveSubtree(builder, child);
            }
        }
    }
}
