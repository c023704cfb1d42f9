extern alias Ix;
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Collections.Immutable;
using System.Collections.Concurrent;
using System.Linq;
using System.Runtime.CompilerServices;
using VL.Core;
using VL.Core.Utils;
using VL.Model.Serialization;
using VL.Lang;
using VL.Lang.PublicAPI;
using VL.Lang.Symbols;

namespace VL.Model
{
    /// <summary>
    /// Compounds are container elements which can have children.
    /// </summary>
    public abstract class Compound : Element, ICompound
    {
        ImmutableArray<Element> _children;
        ImmutableArray<Element> _actualChildren;
        ImmutableArray<Node> _allTopLevelDefinitions;

        internal Compound(Compound parent, Compound previous, Internal.Compound green, Boolean inBatchUpdate)
            : base(parent, previous, green, inBatchUpdate)
        { }

        internal Internal.Compound Green => base.Green as Internal.Compound;

        /// <summary>
        /// Gets the direct children of this compound.
        /// </summary>
        public ImmutableArray<Element> Children
        {
            get
            {
                if (_children.IsDefault)
                {
                    // The wrappers are created once on first access and cached; later reads return
                    // the same array, so element instances stay stable for reference comparisons.
                    return _children.Init(GetChildren());
                }
                return _children;
            }
        }

        /// <summary>
        /// Retrieves the given direct child element with the given identifier and returns null if absent. Complexity is O(n), with
        /// n the number of children of this compound.
        /// </summary>
        /// <param name="id">The identifier of the child to retrieve.</param>
        /// <returns>The child element with the given id or null if not present.</returns>
        public Element GetChild(ElementId id) => Children.FirstOrDefault(c => c.Identity == id);

        internal Element GetChild(Internal.Element greenChild) => GetChild(greenChild.Identity);

        /// <summary>
        /// Retrieves the direct child element with the given guid and returns null if absent. Complexity is O(n), with
        /// n the number of children of this compound.
        /// </summary>
        /// <param name="guid">The guid of the child to retrieve.</param>
        /// <returns>The child element with the given id or null if not present.</returns>
        public Element GetChild(String guid)
        {
            foreach (var item in Children)
            {
                if (item.SerializedId == guid)
                    return item;
            }
            return null;
        }

        public Element GetElementByGuid(String guid) => GetDescendent(Internal.ModelExtensions.GetSpine(Green, guid));

        ImmutableArray<Element> GetChildren()
        {
            // The builder is sized to the exact green child count, which MoveToImmutable requires;
            // adding more or fewer items than that capacity would throw.
            var builder = ImmutableArray.CreateBuilder<Element>(Green.Children.Length);
            var previous = Previous as Compound;
            var cs = Green.Children;
            for (var i = 0; i < cs.Length; i++)
            {
                // A previous wrapper is reused only when the child at the same index still has the
                // same identity, so an insertion or removal before it gets fresh wrappers for
                // every shifted child.
                var greenChild = cs[i];
                // The previous compound's cache is read raw, not through Children, so an old
                // version whose children were never built is not forced to build them now; it just
                // yields no reuse.
                var prevChildren = previous?._children ?? ImmutableArray<Element>.Empty;
                var prev = prevChildren.IsDefaultOrEmpty ? null : prevChildren.ElementAtOrDefault(i);
                if (prev != null && prev.Identity == greenChild.Identity)
                    builder.Add(greenChild.CreateRed(this, prev, inBatchUpdate));
                else
                    builder.Add(greenChild.CreateRed(this, null, inBatchUpdate));
            }
            return builder.MoveToImmutable();
        }

        /// <summary>
        /// Gets the direct children of this compound. If this compound has subpatch behavior, then it will return all the visible children of the 
        /// subpatch. If this compound does not have subpatch behavior, it will just return its children.
        /// </summary>
        public ImmutableArray<Element> ActualChildren
        {
            get
            {
                if (_actualChildren.IsDefault)
                {
                    return _actualChildren.Init(GetActualChildren());
                }
                return _actualChildren;
            }
        }

        /// <summary>
        /// Each child is yielded before the contents of a canvas child, so a canvas's visible
        /// children follow it directly, and nested canvases are flattened recursively.
        /// </summary>
        IEnumerable<Element> GetActualChildren()
        {
            foreach (var c in Children)
            {
                yield return c;
                if (c is Canvas subpatch)
                    foreach (var actualChild in subpatch.ActualChildren)
                        yield return actualChild;
            }
        }

        /// <summary>
        /// A non-zero merge id marks this compound as shallow; an id of 0 means it has no merge id.
        /// </summary>
        internal override Boolean IsShallowCompound => MergeId != 0;

        /// <summary>
        /// Finds the element with the given identifier in this compound by taking the subpatch behaviors of nodes with
        /// the given actual child id (=merge id) into account.
        /// </summary>
        /// <param name="greenActualChildId">The identifier of the direct or indirect element to retrieve taking merge ids into account.</param>
        /// <returns>The element with the given merge id or null if absent.</returns>
        internal Element GetActualChild(uint greenActualChildId)
        {
            var childOrNull = GetChild(greenActualChildId);
            if (childOrNull != null)
                return childOrNull;

            // Only canvases are searched below the direct children, so an id inside a non-canvas
            // compound is not found here even if it exists further down.
            foreach (var item in Children.OfType<Canvas>())
            {
                var child2 = item.GetActualChild(greenActualChildId);
                if (child2 != null)
                    return child2;
            }

            return null;
        }

        internal Element GetDescendent(ImmutableStack<VL.Model.Internal.Element> spine)
        {
            if (spine.IsEmpty)
                return null;

            var cur = this;

            // The first spine entry must be this compound itself; the remaining entries are its
            // descendants from the top down, each looked up among the previous step's children.
            var p = spine.Peek();
            if (cur.Identity != p.Identity)
                return null;

            // If the spine holds only this compound, c stays null and null is returned, unlike the
            // path overload, which returns this compound.
            Element c = null;

            spine = spine.Pop();
            while (!spine.IsEmpty)
            {
                p = spine.Peek();
                c = cur?.GetChild(p);
                if (c == null)
                    return null;
                // Stepping into a leaf makes cur null, so a spine that continues past a
                // non-compound ends in null through the null-conditional call.
                cur = c as Compound;
                spine = spine.Pop();
            }
            return c;
        }

        public Element GetDescendent(ImmutableStack<uint> path)
        {
            if (path.IsEmpty)
                return null;

            var cur = this;
            if (path.Peek() != cur.Green.Identity)
                return null;

            path = path.Pop();
            // Starting c at this compound makes a path that names only this compound return the
            // compound itself.
            Element c = cur;
            while (!path.IsEmpty)
            {
                c = cur?.GetChild(path.Peek());
                if (c == null)
                    return null;
                cur = c as Compound;
                path = path.Pop();
            }
            return c;
        }

        public Element GetDescendent(ElementIdentifier identifier)
        {
            return GetDescendent(identifier.Path);
        }

        public override Element GetDescendent(ElementId identity)
        {
            // Identity 0 is treated as no element and answered with null without building a spine.
            return identity == 0 ? null : GetDescendent(Green.GetSpine(identity));
        }

        /// <summary>
        /// Walks down the tree and returns all descendents of this element.
        /// </summary>
        /// <returns>All descendents of this element.</returns>
        public IEnumerable<Element> GetDescendents()
        {
            // The stack is pooled and returned when enumeration ends or is disposed; abandoning
            // the enumerator without disposing it keeps the stack from being returned.
            using var stack = Pooled.GetStack<Compound>();
            stack.Value.Push(this);
            while (stack.Value.Count > 0)
            {
                // Compounds are pushed while their parent's children are yielded and popped later,
                // so children of the last-pushed compound are yielded first; the order is neither
                // strictly breadth- nor depth-first.
                foreach (var c in stack.Value.Pop().Children)
                {
                    yield return c;
                    if (c is Compound child)
                        stack.Value.Push(child);
                }
            }
        }

        /// <summary>
        /// Collects the descendents of this element, adding the direct children of a compound before digging deeper.
        /// Nodes with a master patch that has a canvas are not dug into.
        /// </summary>
        public ImmutableArray<Element> GetVisibleDescendents()
        {
            static void CollectDescendents(Compound container, ImmutableArray<Element>.Builder builder, bool inCanvas)
            {
                // Nodes whose master patch has a canvas are not descended into, so their inner
                // elements are left out of the visible set.
                if (container is Node node && node.HasMasterPatchWithCanvas())
                    return;

                // We'll first add all direct childs before eventually digging deeper.
                builder.AddRange(container.Children);

                foreach (var child in container.Children)
                {
                    if (child is Compound cc)
                    {
                        var isCanvas = cc is Canvas;

                        // Dont follow canvas shortcuts if we're already in one
                        if (isCanvas && inCanvas)
                            continue;

                        CollectDescendents(cc, builder, isCanvas);
                    }
                }
            }

            var arrayBuilder = Pooled.GetArrayBuilder<Element>();
            // Starting from a canvas counts as already being inside one, so its nested canvases
            // are not followed.
            CollectDescendents(this, arrayBuilder.Value, this is Canvas);
            return arrayBuilder.ToImmutableAndFree();
        }

        [SuppressMessage("Style", "IDE0060:Nicht verwendete Parameter entfernen", Justification = "<Ausstehend>")]
        public IEnumerable<Element> GetDescendentsBottomUp(Func<Compound, Boolean> digFurther = null, Func<Element, Boolean> filterDirectChilds = null)
        {
            foreach (var child in Children)
            {
                if (filterDirectChilds?.Invoke(child) ?? true)
                {
                    if (child is Compound compound)
                    {
                        if (digFurther?.Invoke(compound) ?? true)
                        {
                            // The child filter is applied only to the direct children of the
                            // top-level call; deeper levels are passed no filter and yield every
                            // child.
                            foreach (var gchild in compound.GetDescendentsBottomUp(digFurther))
                                yield return gchild;
                        }
                    }
                    // Each child is yielded after its own descendants, so the leaves come first
                    // and a compound follows its contents.
                    yield return child;
                }
            }
        }

        public IEnumerable<Element> GetDescendents(Func<Compound, Boolean> digFurther, Func<Element, Boolean> filterDirectChilds = null)
        {
            foreach (var child in Children)
            {
                if (filterDirectChilds?.Invoke(child) ?? true)
                {
                    yield return child;
                    if (child is Compound compound)
                    {
                        if (digFurther?.Invoke(compound) ?? true)
                        {
                            // Deeper levels are passed no filter, so filterDirectChilds affects
                            // only the first level, while digFurther applies at every level.
                            foreach (var gchild in compound.GetDescendents(digFurther, null))
                                yield return gchild;
                        }
                    }
                }
            }
        }

        public IEnumerable<Element> GetSelfAndDescendents() => Ix::System.Linq.EnumerableEx.StartWith(GetDescendents(), this);

        public Boolean HasChild(ElementId id)
        {
            // This checks the green children directly, so it does not force the child wrappers to
            // be built.
            return Green.Children.Any(c => c.Identity == id);
        }

        internal Compound ReplaceDescendent(ref ImmutableStack<VL.Model.Internal.Element> spine, VL.Model.Internal.Element value)
        {
            var g = Green.ReplaceDescendent(ref spine, value);
            return this.WithGreen(g);
        }

        internal virtual Compound _RemoveChild(Element child)
        {
            return this.WithGreen(Green.RemoveChild(child.Green));
        }

        public ImmutableArray<Node> AllTopLevelDefinitions
        {
            get
            {
                //Init lazilly
                if (_allTopLevelDefinitions.IsDefault)
                    return _allTopLevelDefinitions.Init(GetAllTopLevelDefinitions());

                return _allTopLevelDefinitions;
            }
        }

        /// <summary>
        /// Gets all definitions that are contained directly as child of this compound or within one of its childs.
        /// As soon as it encounters a definition it will not follow the compounds embedded within.
        /// Many definitions can be overloaded!
        /// </summary>
        protected virtual IEnumerable<Node> GetAllTopLevelDefinitions()
        {
            foreach (var child in Children)
            {
                // A definition is yielded and not searched further, so definitions nested inside
                // another definition are not listed here.
                if (child is Node n && n.IsAnyDefinition)
                {
                    //Private process definitions can't be accessed from outside
                    if (n.IsProcessDefinition && !((ProcessDefinition)n).IsPublic)
                        continue;

                    yield return n;
                    continue;
                }

                if (child is Compound c)
                {
                    // The nested compound's cached list is reused, so each subtree's top-level
                    // definitions are computed only once.
                    foreach (var definition in c.AllTopLevelDefinitions)
                    {
                        yield return definition;
                    }
                }
            }
        }

        /// <summary>
        /// Yields all model errors for this element and its containing children.
        /// </summary>
        protected override IEnumerable<ModelError> GetAllModelErrors()
        {
            // Errors are gathered recursively through each child's AllModelErrors, so the own
            // errors of this compound come before those of its descendants.
            return GetOwnModelErrors().Concat(Children.SelectMany(c => c.AllModelErrors));
        }

        protected virtual IEnumerable<ModelError> GetOwnModelErrors()
        {
            return Enumerable.Empty<ModelError>();
        }

        [SuppressMessage("Style", "IDE0060:Nicht verwendete Parameter entfernen", Justification = "<Ausstehend>")]
        internal virtual Compound SyncModel(Boolean initializing)
        {
            return this;
        }

        /// <summary>
        /// The category this element lives under - it's derived from its parent.
        /// </summary>
        public virtual Category Category => Parent?.CategoryForNestedDefinitions ?? Category.Root;

        /// <summary>
        /// Which category should be used for definitions directly contained in this compound.
        /// </summary>
        public virtual Category CategoryForNestedDefinitions => Category;

        #region ICompound
        /// <summary>
        /// CastUp reuses the same array without copying, so the interface view has the same
        /// contents and order as Children.
        /// </summary>
        ImmutableArray<IElement> ICompound.Children => ImmutableArray<IElement>.CastUp(Children);

        IElement ICompound.GetDescendent(uint id) => GetDescendent(id);
        #endregion
    }
}
