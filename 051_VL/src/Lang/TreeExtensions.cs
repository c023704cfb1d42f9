/*
 * Tests ancestry in trees whose nodes expose a Parent link, using the default equality comparer
 * unless a comparer is passed in.
 */
using System.Collections.Generic;

namespace VL.Lang
{
    public static class TreeExtensions
    {
        public static bool HasAncestor<T>(this T element, T ancestor) where T : IHasParent<T>
        {
            return element.HasAncestor(ancestor, EqualityComparer<T>.Default);
        }

        public static bool HasAncestor<T>(this T element, T ancestor, IEqualityComparer<T> comparer) where T : IHasParent<T>
        {
            // The walk starts at the parent, so an element is never its own ancestor, and it stops
            // at the first null Parent.
            for (T parent = element.Parent; parent != null; parent = parent.Parent)
            {
                if (comparer.Equals(parent, ancestor))
                {
                    return true;
                }
            }

            return false;
        }

        public static bool HasDescendent<T>(this T element, T descendent) where T : IHasParent<T>
        {
            return element.HasDescendent(descendent, EqualityComparer<T>.Default);
        }

        public static bool HasDescendent<T>(this T element, T descendent, IEqualityComparer<T> comparer) where T : IHasParent<T>
        {
            // A descendant check swaps the roles and walks up from descendent, so its cost grows
            // with descendent's depth.
            return descendent.HasAncestor(element, comparer);
        }
    }
}
