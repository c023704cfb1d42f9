/*
 * These helpers let the red model elements change their immutable green data and move through the
 * element tree. WithGreen is the central step, and every change funnels through it. An unchanged
 * green returns the same element. During a batch update it makes a sibling wrapper under the same
 * parent. Otherwise it uses the spine from the element up to the root to rebuild or re-create the
 * red element. The spine helpers produce that parent chain as a stack with the root on top.
 */
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;
using VL.Lang;
using VL.Lang.Symbols;
using VL.Model.Internal;

namespace VL.Model
{
    public static class ElementExtensions
    {
        internal static T AddChild<T>(this T container, VL.Model.Internal.Element value) where T : Compound
            => container.WithGreen(container.Green.AddChild(value));

        internal static T AddChildren<T>(this T container, IEnumerable<VL.Model.Internal.Element> values) where T : Compound
        {
            // With no values, the container is returned as it is, and no new green node is made.
            if (!values.Any())
                return container;
            return container.WithGreen(container.Green.AddChildren(values));
        }
        
        internal static T WithGreen<T>(this T element, VL.Model.Internal.Element newGreen) where T : Element
        {
            // Reference inequality of the green is the only change test. An identical green
            // returns the element itself.
            if (newGreen != element.Green)
            {
                if (element.inBatchUpdate)
                {
                    // In batch mode, the tree is not rebuilt up to the root. The new red reuses
                    // the old parent and links to the old element as its previous version.
                    return (T)newGreen.CreateRed(element.Parent, element, element.inBatchUpdate);
                }
                else
                {
                    var ancestors = element.GetSpineToRoot();
                    var ancestor = ancestors.Peek();
                    // The spine's top is compared with this element's own green. When they match,
                    // the red is re-created directly from the element. Otherwise the root replaces
                    // the descendant along the spine, and the element is looked up again in the
                    // new root.
                    if (ancestor != element.Green)
                    {
                        // The element is detached from the tree - rebuild spine to root
                        var newRoot = element.Root.ReplaceDescendent(ref ancestors, newGreen);
                        return newRoot.GetDescendent(ancestors) as T;
                    }
                    else
                    {
                        // The element is rooted - which is a common fast case
                        return (T)newGreen.CreateRed(element);
                    }
                }
            }
            return element;
        }

        internal static T WithMergeId<T>(this T element, uint value) where T : Element
            => element.WithGreen(element.Green.WithMergeId(value));
        
        public static Compound SelectInnerMost(params Compound[] cs)
        {
            // At least one compound is required, because cs[0] is read unconditionally.
            var result = cs[0];

            for (int i = 1; i < cs.Length; i++)
            {
                var c = cs[i];
                // A later compound replaces the result only if it descends from the current
                // result. For [root, patchA, child of patchA] the result is the child. A compound
                // outside that chain is never chosen.
                if (c.HasAncestor(result))
                    result = c;
            }
            return result;
        }

        /// <typeparam name="TElement">Type of given elements</typeparam>
        /// <param name="compound">Current compound</param>
        /// <param name="elements">Elements from old order</param>
        /// <returns>Elements in new order, which might even belong to a different compounds</returns>
        public static IEnumerable<TElement> GetNewElements<TElement>(this Compound compound, IEnumerable<TElement> elements) where TElement : Element
            => elements.Select(e => compound.GetNewElement(e)).Where(e => e != null);

        public static TCompound Sync<TCompound>(this TCompound compound, bool initializing = false) where TCompound : Compound
            => (TCompound)compound.SyncModel(initializing);

        internal static Stack<Element> GetSpine(this Element element)
        {
            var spine = new Stack<Element>();
            // Elements are pushed from the element upward, so the root ends on top. For E under P
            // under R, the pushes are E, P, R, and Peek returns R.
            spine.Push(element);
            var current = element.Parent;
            while (current != null)
            {
                spine.Push(current);
                current = current.Parent;
            }
            return spine;
        }

        /// <summary>
        /// Pooled version that shouldn't leak into any public API
        /// </summary>
        internal static VL.Core.Utils.Pooled<Stack<Element>> GetSpinePooled(this Element element)
        {
            // This builds the same order as GetSpine, but the stack comes from the shared pool
            // instead of a new allocation.
            var pooledSpine = VL.Core.Utils.Pooled.GetStack<Element>();
            var spine = pooledSpine.Value;
            spine.Push(element);
            var current = element.Parent;
            while (current != null)
            {
                spine.Push(current);
                current = current.Parent;
            }
            return pooledSpine;
        }
    }
}
