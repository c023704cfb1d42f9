using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using ImmutableObjectGraph;
using VL.Core;
using VL.Core.Utils;

namespace VL.Model.Internal
{
    /// <summary>
    /// Extension helpers over the immutable element tree. Every update returns the same instance
    /// when nothing changed, so callers can detect change by reference.
    /// </summary>
    internal static class ModelExtensions
    {
        /// <summary>
        /// Linear scan of direct children only; returns null when no child has that serialized id.
        /// The first match wins if ids repeat.
        /// </summary>
        public static Element GetChild(this Compound p, string guid)
        {
            foreach (var c in p.Children)
            {
                if (c.SerializedId == guid)
                    return c;
            }
            return null;
        }
        
        /// <summary>
        /// Recurses into every child compound, whether or not the callback changed it. The callback
        /// may return an Element to replace the child, an IEnumerable&lt;Element&gt; to splice in,
        /// or anything else (including null) to drop the child.
        /// </summary>
        public static TContainer UpdateDescendents<TContainer, TElement>(
            this TContainer container,
            Func<TElement, Compound, object> update,
            Func<Compound, Compound> updateAfterChildUpdate = null)
            where TContainer : Compound
            where TElement : Element
        {
            // Starts from the original array and applies edits by value, so iterating
            // container.Children stays stable while newChildren shrinks or grows.
            var newChildren = container.Children;
            foreach (var child in container.Children)
            {
                var result = child is TElement te ? update(te, container) : child;

                // The result may contain a new element - here we distinguish two cases:
                // - The result can be a new Element -> we will have to replace the child
                // - The result can be IEnumerable<Element> -> we have to remove the old child and add the elements
                if (result is Element e)
                {
                    // The update method may have changed the child
                    if (e is Compound cc)
                    {
                        // The child may have descendets of elements
                        cc = cc.UpdateDescendents(update, updateAfterChildUpdate);

                        // All compounds are recreated because they may have children of type TElement otherwise we wouldn't have called this function
                        // We have to allow the update function perform its update first and then touch the container if it wants.
                        if (updateAfterChildUpdate != null)
                            cc = updateAfterChildUpdate(cc);
                        // Because WithChildren is always called at the end, every compound on the
                        // path is rebuilt even when nothing below it changed.
                        e = cc;
                    }
                    
                    // Only replace when it's really a new instance
                    if (e != child)
                        newChildren = newChildren.Replace(child, e);
                }
                else
                    newChildren = UpdateInternalList(newChildren, child, result);
            }
            // WithChildren is called unconditionally, so the container is replaced even if no
            // child changed.
            return (TContainer)container.WithChildren(newChildren);
        }

        /// <summary>
        /// Spliced elements go at the end of the list, not at the removed child's position. A
        /// non-enumerable result just removes the child.
        /// </summary>
        static ImmutableArray<Element> UpdateInternalList(ImmutableArray<Element> newChildren, Element child, object result)
        {
            newChildren = newChildren.Remove(child);
            if (result is IEnumerable<Element> list)
                newChildren = newChildren.AddRange(list);
            return newChildren;
        }

        public static TCompound UpdateChildren<TCompound>(this TCompound compound, Func<Element, Element> update)
            where TCompound : Compound
        {
            return compound.UpdateChildren(CancellationToken.None, update);
        }

        /// <summary>
        /// Executes the supplied update callback for all children which are of type TElement.
        /// </summary>
        public static async Task<TCompound> UpdateChildrenAsync<TCompound, TElement>(this TCompound compound, Func<TElement, Task<TElement>> update)
            where TCompound : Compound
            where TElement : Element
        {
            return await compound.UpdateChildrenAsync(CancellationToken.None, update);
        }
        
        /// <summary>
        /// Children are compared by reference. The builder is created lazily on the first change,
        /// so an update that returns every child unchanged allocates nothing and returns the same
        /// compound.
        /// </summary>
        public static TCompound UpdateChildren<TCompound>(this TCompound compound, CancellationToken token, Func<Element, Element> update)
            where TCompound : Compound
        {
            ImmutableArray<Element>.Builder builder = null; 

            var children = compound.Children;
            for (int i = 0; i < children.Length; i++)
            {
                // Cancellation discards all partial edits and returns the original compound, so a
                // half-updated child list is never produced.
                if (token.IsCancellationRequested)
                {
                    builder = null;
                    break;
                }

                var child = children[i];
                var updated = update(child);
                if (!ReferenceEquals(updated, child))
                {
                    if (builder == null)
                        builder = children.ToBuilder();
                    builder[i] = updated;
                }
            }

            if (builder != null)
                return (TCompound)compound.WithChildren(builder.MoveToImmutable());
            return compound;
        } 
        
        /// <summary>
        /// Children are awaited one at a time, in order. Children that are not TElement are kept as
        /// they are.
        /// </summary>
        public static async Task<TCompound> UpdateChildrenAsync<TCompound, TElement>(this TCompound compound, CancellationToken token, Func<TElement, Task<TElement>> update)
            where TCompound : Compound
            where TElement : Element
        {
            ImmutableArray<Element>.Builder builder = null; 

            var children = compound.Children;
            for (int i = 0; i < children.Length; i++)
            {
                // Same all-or-nothing rule as the sync version: once cancelled, earlier awaited
                // updates are dropped too.
                if (token.IsCancellationRequested)
                {
                    builder = null;
                    break;
                }

                var child = children[i];
                var updated = child;
                if (child is TElement te)
                    updated = await update(te);
                if (!ReferenceEquals(updated, child))
                {
                    if (builder == null)
                        builder = children.ToBuilder();
                    builder[i] = updated;
                }
            }

            if (builder != null)
                return (TCompound)compound.WithChildren(builder.MoveToImmutable());
            return compound;
        }  

        /// <summary>
        /// Updates the nodes input and output pins according to the supplied list of pins in one step. 
        /// </summary>
        public static T WithPins<T>(this T nodeOrPatch, IEnumerable<Pin> pins) where T : NodeOrPatch
        {
            // Inputs and outputs are synced separately, so removal only affects pins of the same
            // direction. Ordering is enforced within each direction.
            return nodeOrPatch
                .UpdateChildren(pins.Where(p => p.IsInput), true, p => p.IsInput)
                .UpdateChildren(pins.Where(p => p.IsOutput), true, p => p.IsOutput);
        }

        /// <summary>
        /// Updates the patches children according to the supplied list of patches in one step.
        /// </summary>
        public static T WithPatches<T>(this T nodeOrPatch, IEnumerable<Patch> patches) where T : NodeOrPatch
        {
            // Ordering is not enforced, so new patches are appended and existing ones stay where
            // they are.
            return nodeOrPatch.UpdateChildren(patches, false);
        }

        /// <summary>
        /// Updates the compounds children according to the supplied list of children in one step.
        /// If ensureOrder is set to true then the order of the children will match the order of the supplied elements.
        /// </summary>
        public static TCompound UpdateChildren<TCompound, TChild>(this TCompound compound, 
            IEnumerable<TChild> newChildren, 
            bool ensureOrdering,
            Func<TChild, bool> isMatch = null) 
            where TCompound : Compound
            where TChild : Element
        {
            // ImmutableArray compares by underlying array reference, so this detects whether
            // Update returned the untouched array.
            var newChildrenImmut = compound.Children.Update(newChildren, ensureOrdering, isMatch);
            if (newChildrenImmut != compound.Children)
                return (TCompound)compound.WithChildren(newChildrenImmut);
            return compound;
        }

        /// <summary>
        /// Children are matched by identity, not by value. Matches are replaced in place when the
        /// value differs and unknown ones are appended. Children of type T that pass isMatch but
        /// are absent from newChildren are removed. Other children are never touched.
        /// </summary>
        static ImmutableArray<Element> Update<T>(this ImmutableArray<Element> children, 
            IEnumerable<T> newChildren,
            bool ensureOrdering,
            Func<T, bool> isMatch = null)
            where T: Element
        {
            ImmutableArray<Element>.Builder builder = null;
            void startUpdateIfNeeded()
            {
                if (builder == null)
                    builder = children.ToBuilder();
            }

            foreach (var update in newChildren)
            {
                // Indices refer to the original array. They stay valid in the builder because
                // removals happen only after this loop.
                var index = children.IndexOf(update, 0, Comparers.ByIdentity);
                if (index >= 0)
                {
                    // Check if a replace is needed
                    if (children[index] != (Element)update)
                    {
                        startUpdateIfNeeded();
                        builder[index] = update;
                    }
                }
                else
                {
                    // Add it at the end
                    startUpdateIfNeeded();
                    builder.Add(update);
                }
            }

            // Remove old children that match type and aren't in the supplied list
            foreach (var old in children)
            {
                if (old is T t && 
                    (isMatch == null || isMatch(t)) && 
                    !newChildren.Contains(t, Comparers.ByIdentity))
                {
                    startUpdateIfNeeded();
                    builder.Remove(old);
                }
            }

            if (ensureOrdering)
            {
                var typedElements = 
                    builder?.OfType<T>() ?? 
                    children.OfType<T>();
                // The ordering check covers only matching elements of type T; unrelated children
                // do not count.
                if (!typedElements.Where(isMatch ?? (_ => true)).SequenceEqual(newChildren, Comparers.ByIdentity))
                {
                    startUpdateIfNeeded();
                    // Sort the elements to match the given order
                    // First rank them according their index in the newChildren collection
                    var labels = new Dictionary<Element, int>();
                    // Non-matching elements inherit the rank of the last matching element before
                    // them, so they stay attached behind it. Leading ones get -1 and stay in
                    // front. Example: ranks [B=1, x, A=0] become [1, 1, 0], which sorts to A, B,
                    // x.
                    var i = -1;
                    foreach (var e in builder)
                    {
                        if (e is T t && (isMatch == null || isMatch(t)))
                            i = newChildren.IndexOf(x => x == t);
                        labels[e] = i;
                    }
                    // Then stable sort the builder by this determined ranking
                    using var sorted = builder.OrderBy(e => labels[e]).ToPooledList();
                    builder.Clear();
                    builder.AddRange(sorted.Value);
                }
            }

            return builder != null 
                ? builder.ToImmutable()
                : children;
        }

        /// <summary>
        /// Bumps TouchCount to make a new instance, so reference-based change detection sees the
        /// element as changed even when its content is the same.
        /// </summary>
        internal static T Touch<T>(this T element) where T: Element
        {
            return (T)element.WithTouchCount(element.TouchCount + 1);
        }

        /// <summary>
        /// Goes down the tree and collect all elements with the given id.
        /// </summary>
        /// <param name="descendent">The graphid to look for.</param>
        public static ImmutableStack<Element> GetSpine(this Compound self, string descendent)
        {
            // Result stack has the root on top and the found element at the bottom. An empty stack
            // means the id was not found.
            var startStack = ImmutableStack.Create<Element>();
            if (self.SerializedId == descendent)
                return startStack.Push(self);
            ImmutableStack<Element> result = startStack;
            foreach (var child in self.Children)
            {
                if (child is Compound c)
                    result = GetSpine(c, descendent);
                else if (child.SerializedId == descendent)
                    result = result.Push(child);
                if (!result.IsEmpty)
                    return result.Push(self);
            }
            return startStack;
        }

        /// <summary>
        /// Returns the bottom of the stack or the default value.
        /// </summary>
        internal static T GetBottomOfStack<T>(this ImmutableStack<T> spine)
        {
            // Empty spine gives default(T), for example null for elements.
            var result = default(T);
            while (!spine.IsEmpty)
            {
                result = spine.Peek();
                spine = spine.Pop();
            }
            return result;
        }
    }
}
