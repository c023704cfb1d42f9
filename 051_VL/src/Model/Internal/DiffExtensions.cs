/*
 * Computes and replays differences between two versions of an immutable element tree. Diff walks
 * both trees together and collects Diff records. Apply finds each record's element by the
 * identities along its path and puts the result of ApplyInternal in its place. Children at the
 * same index with equal identity are compared recursively. An identity mismatch anywhere in a
 * child list makes that list be diffed again by identity, ending with a reordering record.
 */
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;

namespace VL.Model.Internal
{
    static class DiffExtensions
    {
        public static ImmutableArray<Diff> Diff(this Compound a, Compound b)
        {
            if (a is null)
                throw new ArgumentNullException(nameof(a));

            if (b is null)
                throw new ArgumentNullException(nameof(b));

            // Diffing only makes sense between two versions of the same element. Equal inputs
            // return an empty array without walking the tree.
            if (a.Identity != b.Identity)
                throw new ArgumentException("A and B must have the same identity");

            if (a != b)
            {
                var diffs = ImmutableArray.CreateBuilder<Diff>();
                // The root has no parent, and its path holds only itself.
                diffs.BuildDiff(null, ImmutableStack.Create<Element>(a), a, b);
                return diffs.ToImmutable();
            }
            return ImmutableArray<Diff>.Empty;
        }

        /// <summary>
        /// Applies the given diffs to this compound and returns the result.
        /// </summary>
        public static TCompound Apply<TCompound>(this TCompound @this, ImmutableArray<Diff> diffs, bool backward = false) where TCompound : Compound
        {
            var result = @this;

            foreach (var diff in diffs)
            {
                // CreateRange pushes the path's elements top first, so the root identity ends up
                // on top, which is the order GetDescendent reads.
                var path = ImmutableStack.CreateRange(diff.Path.Select(e => e.Identity));
                var affected = result.GetDescendent(path);

                if (!affected.IsEmpty)
                {
                    // GetDescendent puts the root on top, so the last entry is the deepest element
                    // found.
                    var oldElement = affected.LastOrDefault();
                    var newElement = oldElement.ApplyInternal(diff, backward); // The element we should replace it with
                    // Unchanged elements skip the replacement, so the result keeps sharing the
                    // existing tree.
                    if (newElement != oldElement)
                    {
                        result = (TCompound)result.ReplaceDescendent(ref affected, newElement);
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Resolves a path of identities into a chain of elements, with this compound on top and
        /// the deepest match at the bottom. If an identity is not found, the chain ends at the last
        /// matched element. If the first identity is not this compound's own, it is looked up among
        /// its children.
        /// </summary>
        public static ImmutableStack<Element> GetDescendent(this Compound @this, ImmutableStack<uint> path)
        {
            var result = ImmutableStack<Element>.Empty;

            if (path.IsEmpty)
            {
                return result;
            }

            var id = path.Peek();
            if (id == @this.Identity)
            {
                return @this.GetDescendent(path.Pop()).Push(@this);
            }
            else
            {
                var child = @this.Children.FirstOrDefault(c => c.Identity == id);
                if (child != null)
                {
                    // A child that is not a compound ends the chain, even if identities remain in
                    // the path.
                    var stack = (child as Compound)?.GetDescendent(path.Pop()) ?? result;
                    return stack.Push(child);
                }
            }
            return result;
        }

        private static void BuildDiff(this ImmutableArray<Diff>.Builder result, Compound parent, ImmutableStack<Element> path, Element a, Element b)
        {
            // Nonzero flags name the properties in which a differs from b.
            var diffProperties = ((ImmutableObjectGraph.IRecursiveDiffingType<ElementChangedProperties, Element.DiffGram>)a).DiffProperties(b);
            if (diffProperties != 0)
            {
                var diff = new Diff(path, parent, a, b, DiffKind.Modified, diffProperties);
                result.Add(diff);
            }

            // Only compounds have children to compare. For other elements the property diff above
            // is the whole result.
            var comA = a as Compound;
            if (comA is null)
            {
                return;
            }

            var comB = b as Compound;
            if (comB is null)
            {
                return;
            }

            var elementsBefore = comA.Children;
            var elementsAfter = comB.Children;
            // ImmutableArray equality compares the underlying arrays, so shared children mean
            // nothing below this point changed.
            if (elementsBefore == elementsAfter)
            {
                // Both compounds have the modified same child(s) which got replaced with upwards going identity change
                return;
            }

            var elementOrderChanged = false;
            // Marks where this compound's child diffs begin, so they can be dropped if the
            // positional pass gives up.
            var countBefore = result.Count;
            var max = Math.Max(elementsBefore.Length, elementsAfter.Length);
            for (var i = 0; i < max; i++) // "if" more expensive than just going the whole loop (~500ns)
            {
                // ElementAtOrDefault yields null past the end of the shorter list, which marks
                // trailing additions or removals. For example, [A,B] to [A,B,C] gives one Added
                // diff for C at position 2.
                var eB = elementsBefore.ElementAtOrDefault(i);
                var eA = elementsAfter.ElementAtOrDefault(i);

                if (eB != eA)
                {
                    if (eB is null)
                    {
                        result.Add(new Diff(path, comB, null, eA, DiffKind.Added, positionBefore: -1, positionAfter: i));
                    }
                    else if (eA is null)
                    {
                        result.Add(new Diff(path, comA, eB, null, DiffKind.Removed, positionBefore: i, positionAfter: -1));
                    }
                    else
                    {
                        if (eB.Identity == eA.Identity)
                        {
                            result.BuildDiff(comA, path.Push(eB), eB, eA);
                        }
                        else
                        {
                            // That's a play with many unknows, so just report all children change as we can't make sense of this
                            elementOrderChanged = true;
                            // Drops every diff added for these children so far, nested ones
                            // included. The Modified diff for the compound itself is kept, because
                            // it was added before countBefore was taken.
                            for (var j = result.Count; j > countBefore; j--)
                            {
                                result.RemoveAt(j - 1);
                            }
                            break;
                        }
                    }
                }
            }

            // Second pass by identity. For [A,B] to [B,A] there are no Added or Removed diffs,
            // only nested diffs for children that changed, followed by ChildrenOrderChanged with
            // OrderBefore {A:0,B:1} and OrderAfter {A:1,B:0}.
            if (elementOrderChanged)
            {
                // ToDictionary throws if two children share an identity.
                var idBefore = elementsBefore.ToDictionary(c => c.Identity);
                var idAfter = elementsAfter.ToDictionary(c => c.Identity);

                // Element removed from the model
                for (var i = 0; i < elementsBefore.Length; i++)
                {
                    var eB = elementsBefore[i];
                    var id = eB.Identity;
                    var eA = idAfter.ValueOrDefault(id);
                    if (eA is null)
                    {
                        result.Add(new Diff(path, comA, eB, null, DiffKind.Removed, positionBefore: i, positionAfter: -1));
                    }
                    else
                    {
                        if (eB != eA)
                        {
                            result.BuildDiff(comA, path.Push(eB), eB, eA);
                        }
                    }
                }

                // Element added to the model
                for (var i = 0; i < elementsAfter.Length; i++)
                {
                    var eA = elementsAfter[i];
                    var id = eA.Identity;
                    var eB = idBefore.ValueOrDefault(id);
                    if (eB is null)
                    {
                        result.Add(new Diff(path, comA, null, eA, DiffKind.Added, positionBefore: -1, positionAfter: i));
                    }
                }

                result.Add(new Diff(path, parent, comA, comB, DiffKind.ChildrenOrderChanged, positionBefore: -1, positionAfter: -1) { OrderBefore = GetOrder(elementsBefore), OrderAfter = GetOrder(elementsAfter) });
            }
        }

        private static IReadOnlyDictionary<uint, int> GetOrder(this ImmutableArray<Element> elements)
        {
            // An empty list returns the shared empty dictionary instead of allocating a new one.
            if (elements.Length == 0)
                return ImmutableDictionary<uint, int>.Empty;

            var result = new Dictionary<uint, int>();
            for (var i = 0; i < elements.Length; i++)
            {
                result.Add(elements[i].Identity, i);
            }
            return result;
        }
    }
}
