/*
 * Red layer of an immutable element tree: each Element wraps a green Internal.Element and adds a
 * parent link, a shared root, and lazily cached answers about its ancestors (document, enclosing
 * patches, definitions, symbol, model errors). Most queries walk the parent chain upwards; the
 * ImmutableArray caches are computed on first read, while the reference caches fill only once a
 * non-null result is found. GetNewElement and the spine and path helpers map an element from one
 * tree version to its counterpart in another by matching identities. ChangesSince diffs two green
 * trees and maps each change back to red elements of the old and new roots.
 */
using System;
using System.CodeDom;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Diagnostics;
using System.Linq;
using System.Reflection.Metadata.Ecma335;
using System.Runtime.CompilerServices;
using System.Text;
using VL.Core;
using VL.Core.Utils;
using VL.Lang;
using VL.Lang.Symbols;
using VL.Lang.PublicAPI;
using VL.Model.Internal;

namespace VL.Model
{
    /// <summary>
    /// A red element.
    /// </summary>
    [DebuggerDisplay("{DebugInfo}")]
    public abstract class Element : ICloneable, IElement, IHasParent<Compound>
    {
        /// <summary>
        /// Fixed at construction; every upward walk in this class follows this link until it
        /// reaches null.
        /// </summary>
        private readonly Compound parent;

        /// <summary>
        /// The immutable element this red node stands for; identity, serialized id, attributes and
        /// diffs all come from it.
        /// </summary>
        private readonly Internal.Element green;

        /// <summary>
        /// Set by the constructor and never reassigned.
        /// </summary>
        internal readonly bool inBatchUpdate;

        /// <summary>
        /// Assigned either by GetSymbol on this element or by a sibling's GetSymbol, which fills
        /// the cache of every child of the shared parent in one pass.
        /// </summary>
        protected ISymbol cachedSymbol;

        /// <summary>
        /// Taken from the parent at construction, so one tree shares a single root reference.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private Compound _root;

        /// <summary>
        /// Filled by the Document getter only when a Document is found; otherwise the walk repeats
        /// on every read.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private Document _document;

        /// <summary>
        /// Backs ContainingSuperPatches; a default array means not yet computed.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private ImmutableArray<Patch> _superMoments;

        /// <summary>
        /// Backs ContainingPatches; a default array means not yet computed.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private ImmutableArray<Patch> _moments;

        /// <summary>
        /// Backs AllModelErrors; a default array means not yet computed.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private ImmutableArray<ModelError> _errors;

        /// <summary>
        /// Backs Ancestors, ordered from the direct parent up to the root.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private ImmutableArray<Compound> _ancestors;

        /// <summary>
        /// The three parent caches below are set on first successful lookup; a null result is not
        /// cached.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private Patch _parentPatch;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private Node _parentDefinition;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private Node _parentNode;

        internal Element(Compound parent, Element previous, Internal.Element green, bool inBatchUpdate)
        {
            // A parentless element becomes its own root if it is a Compound; a parentless
            // non-Compound gets a null root.
            _root = parent?._root ?? this as Compound;
            this.parent = parent;
            this.green = green;
            this.inBatchUpdate = inBatchUpdate;
        }

        internal Internal.Element Green => green;

        public Compound Parent => parent;

        /// <summary>
        /// No previous element in this base implementation.
        /// </summary>
        protected virtual Element Previous => null;

        public virtual ElementKind Kind => ElementKind.None;

        /// <summary>
        /// If this is a Compound it returns this. Otherwise it's just the Parent.
        /// </summary>
        public Compound SaveParent => parent ?? (this as Compound);

        /// <summary>
        /// Casts the green element's numeric identity; the IElement members and the implicit
        /// ElementId conversion all rely on this value.
        /// </summary>
        public ElementId Identity => (ElementId)Green.Identity;

        /// <summary>
        /// Combines the document's serialized id, this element's serialized id and its numeric
        /// identity; needs Document to be non-null.
        /// </summary>
        public UniqueId UniqueId => new UniqueId(Document.SerializedId, SerializedId, (uint)Identity);

        public string SerializedId => Green.SerializedId;

        public Compound Root => _root;

        /// <summary>
        /// Null if this element is not part of a document.
        /// </summary>
        public Document Document
        {
            get
            {
                // A null cache means either not yet computed or no Document found before.
                if (_document == null)
                {
                    var root = this;
                    // Stops at the first Document on the way up, or at the top of the tree.
                    while (root.parent != null && !(root is Document))
                    {
                        root = root.parent;
                    }
                    // Null when the top of the chain is not a Document.
                    _document = root as Document;
                }

                return _document;
            }
        }

        public Solution Solution => Root as Solution;

        /// <summary>
        /// The development host (session) the element is edited in.
        /// </summary>
        public DevEnvHost Session => DevEnvHost.Instance;

        public bool IsRooted => Solution != null;

        public ImmutableArray<Compound> Ancestors
        {
            get
            {
                // Computed once from GetAncestors on first access.
                if (_ancestors.IsDefault)
                    return _ancestors.Init(GetAncestors());
                return _ancestors;
            }
        }

        public IEnumerable<Compound> GetAncestorsUpToDefinition()
        {
            foreach (var ancestor in GetAncestors())
            {
                yield return ancestor;
                // The definition ancestor is yielded before stopping, so it is the last element of
                // the sequence.
                if (NodeKindHelper.IsAnyDefinition(ancestor.Kind))
                    break;
            }
        }

        /// <summary>
        /// Sub patches are skipped; for example an element inside a Sub patch inside a Master patch
        /// has PatchDepth 1.
        /// </summary>
        public int PatchDepth => Ancestors.OfType<Patch>().Where(p => p.PatchTopo != PatchTopology.Sub).Count();
        public int PatchDepthWithSelf => GetSelfAndAncestors().OfType<Patch>().Where(p => p.PatchTopo != PatchTopology.Sub).Count();

        /// <summary>
        /// Counts ancestors of any definition kind; the WithSelf variant also counts this element.
        /// </summary>
        public int DefinitionDepth => Ancestors.Where(a => NodeKindHelper.IsAnyDefinition(a.Kind)).Count();
        public int DefinitionDepthWithSelf => GetSelfAndAncestors().Where(a => NodeKindHelper.IsAnyDefinition(a.Kind)).Count();

        public ImmutableArray<VL.Model.Internal.AttributeData> Attributes => Green.Attributes;
        /// <summary>
        /// Constructs a copy of that element living inside our tree hierarchy
        /// </summary>
        /// <param name="that"></param>
        /// <returns>a copy of that element living inside our tree hierarchy</returns>
        public virtual TElement GetNewElement<TElement>(TElement that) where TElement : Element
        {
            // Same identity means this element already is the counterpart of that.
            var thatId = that.Identity;
            if (this.Identity == thatId)
                return this as TElement;

            // Let's walk to the root element and see if we find `that` there
            var spine = this.GetSpine();
            // Both spines are stacks with the root on top, as the Peek calls below rely on.
            var thatSpine = that.GetSpine();
            var root = spine.Peek();

            // Same root, so `that` already lives in our tree
            if (root == thatSpine.Peek())
                return that;

            // Starts as our root so that lastCommon is never null after the loops.
            var lastCommon = root;

            // Remove the last element from each spine until we find a deviation
            // This gives us the last common ancestor
            while (spine.Count > 0 && thatSpine.Count > 0)
            {
                // Pops both spines in lockstep until either is empty, remembering the last popped
                // pair whose identities matched.
                var pop = spine.Pop();
                var thatPop = thatSpine.Pop();
                if (pop.Identity == thatPop.Identity)
                    lastCommon = pop;
            }

            // Common ancestor might be a parent of this
            var ancestor = lastCommon as Compound;

            // continue digging, but now only through the ancestors of `that`
            while (thatSpine.Count > 0)
            {
                var thatPop = thatSpine.Pop();
                // Follows the remaining steps of that's spine as child lookups by identity, moving
                // down only while a child exists.
                var child = (lastCommon as Compound)?.GetChild((ElementId)thatPop);
                if (child != null)
                    lastCommon = child;
            }

            // We found ourself, that's the element to return
            if (lastCommon.Identity == thatId)
                return lastCommon as TElement;
            
            // in the case when `this` is a parent of that
            var ancestorCompound = lastCommon as Compound;
            // The root is excluded here because the final fallback searches from the root anyway.
            if (ancestorCompound != null && ancestorCompound != root)
            {
                var child = ancestorCompound.GetChild(thatId) ?? ancestorCompound.GetDescendent(thatId);
                if (child != null)
                    return child as TElement;
            }

            // In the case `this` is a child of that
            if (ancestor != null && ancestor != root)
            {
                // Repeats the search from the common ancestor found by the lockstep pass.
                var child = ancestor.GetChild((thatId)) ?? ancestor.GetDescendent(thatId);
                if (child != null)
                    return child as TElement;
            }

            // Last common was neither `this` nor `that`, so dig down further until we find `that`.
            return root.GetDescendent(thatId) as TElement;
        }

        public IEnumerable<Element> GetSelfAndAncestors()
        {
            yield return this;
            foreach (var compound in GetAncestors())
            {
                yield return compound;
            }
        }

        public TContainer GetNewAncestor<TContainer>(TContainer oldParent) where TContainer : Compound
        {
            for (var newParentElement = Parent; newParentElement != null; newParentElement = newParentElement.Parent)
            {
                if (newParentElement.Identity == oldParent.Identity)
                    return (TContainer)newParentElement;
            }
            return null;
        }

        public TContainer GetNewAncestorOrSelf<TContainer>(TContainer oldParentOrSelf) where TContainer : Compound
        {
            // Returns this when the identities match, otherwise the matching ancestor or null.
            return (TContainer)(oldParentOrSelf.Identity == this.Identity ? this : this.GetNewAncestor(oldParentOrSelf));
        }

        internal Element GetSibling(Internal.Element greenSibling)
        {
            return this.GetSibling(greenSibling.Identity);
        }
        internal Element GetSibling(uint identity)
        {
            // Looks the identity up among the parent's children, so it needs a parent.
            return Parent.GetChild((ElementId)identity);
        }

        public ImmutableArray<Patch> ContainingSuperPatches
        {
            get
            {
                // Super patches follow nesting up to the nearest definition.
                if (_superMoments.IsDefault)
                    return _superMoments.Init(ComputeContainingSubAndIndyPatches(
                        true, this.Identity));
                return _superMoments;
            }
        }
        public ImmutableArray<Patch> ContainingPatches
        {
            get
            {
                if (_moments.IsDefault)
                    return _moments.Init(ComputeContainingSubAndIndyPatches(
                        false, this.Identity));
                return _moments;
            }
        }
        /// <summary>
        /// The outermost patch, since ComputeContainingSubAndIndyPatches appends outer patches
        /// after inner ones.
        /// </summary>
        public Patch ContainingTopPatch => ContainingSuperPatches.LastOrDefault();

        public uint MergeId => Green.MergeId;

        internal virtual bool IsShallowCompound => false;

        /// <summary>
        /// Null if this is not a child of a Canvas.
        /// </summary>
        public Canvas ParentCanvas => this.GetParentOfType<Canvas>();

        /// <summary>
        /// Null if Parent is not a Node.
        /// </summary>
        public Node ParentNode => _parentNode ?? (_parentNode = this.GetParentOfType<Node>());
        /// <summary>
        /// Null if Parent is not a Patch.
        /// </summary>
        public Patch ParentPatch => _parentPatch ?? (_parentPatch = this.GetParentOfType<Patch>());
        /// <summary>
        /// Null if this doesn't have a parent that is (part of) a definition.
        /// </summary>
        public Node ParentDefinition => _parentDefinition ?? (_parentDefinition = this.GetParentOfType<Node>(n => n.IsAnyDefinition));
        /// <summary>
        /// Checks this element first, then each ancestor, for a node of any definition kind.
        /// </summary>
        public Node SelfOrParentDefinition => this.GetSelfAndAncestors().OfType<Node>().FirstOrDefault(n => n.IsAnyDefinition);
        /// <summary>
        /// Null if Parent is not a Patch
        /// </summary>
        public Patch SelfOrParentPatch => this.GetSelfAndAncestors().OfType<Patch>().FirstOrDefault();
        /// <summary>
        /// Null if Parent is not a Patch
        /// </summary>
        public Patch SelfOrMasterPatch => this.GetSelfAndAncestors().OfType<Patch>().FirstOrDefault(p => p.PatchTopo == PatchTopology.Master);
        /// <summary>
        /// The patch direct to this node.
        /// </summary>
        /// <remarks>
        /// This enables updating via Sub-Definition update Hotswap.
        /// </remarks>
        public virtual Patch SelfOrDefinitionPatch => this.GetSelfAndAncestors().OfType<Patch>().FirstOrDefault(p => p.PatchTopo != PatchTopology.Sub && p.ParentNode.IsAnyDefinition);
        /// <summary>
        /// Falls back to the nearest patch when no non-Sub patch directly under a definition node
        /// is found.
        /// </summary>
        public virtual Patch SelfOrDefinitionOrDocumentPatch => this.SelfOrDefinitionPatch ?? this.SelfOrParentPatch;
        /// <summary>
        /// The Sub-Definition patch with its parent being a definition.
        /// </summary>
        public Patch SelfOrSubOrDefinitionPatch => this.GetSelfAndAncestors().OfType<Patch>().FirstOrDefault(p => p.ParentNode.IsAnyDefinition);
        /// <summary>
        /// Master or Indy
        /// </summary>
        public Patch SelfOrImmediateMasterPatch
        {
            get
            {
                var patch = this.SelfOrParentPatch;
                // A Sub patch is replaced by its MasterPatch and a Master patch is returned as is;
                // any other topology, or no patch at all, gives null.
                switch (patch?.PatchTopo)
                {
                    case PatchTopology.Sub:
                        return patch.MasterPatch;
                    case PatchTopology.Master:
                        return patch;
                    default:
                        return null;
                }
            }
        }

        public ISymbol GetSymbol()
        {
            // Computes symbols for all children of the parent at once, so later calls on siblings
            // hit their cache.
            ISymbol Compute()
            {
                // Without a parent whose symbol is a PatchedCompoundSymbol there is nothing to
                // look up; null is not cached and is recomputed next call.
                if (!(Parent?.GetSymbol() is PatchedCompoundSymbol patchDef))
                    return null;
                using (var patchedSymbols = patchDef.GetLocalSymbolMap())
                {
                    var compilation = Solution.Compilation;
                    // Children missing from the local symbol map keep whatever cached symbol they
                    // had.
                    foreach (var node in Parent.Children)
                    {
                        if (patchedSymbols.Value.TryGetValue((uint)node.Identity, out var patchedSymbol))
                            node.cachedSymbol = patchedSymbol.Dereference(compilation);
                    }
                    return cachedSymbol;
                }
            }

            // Returns the cached symbol if set, otherwise runs Compute and stores what it returns.
            return cachedSymbol ?? (cachedSymbol = Compute());
        }

        public ImmutableArray<DiffGram> ChangesSince(Element element)
        {
            // The green diff is computed against the other element's green tree.
            var changes = Green.ChangesSince(element.Green);
            var builder = ImmutableArray.CreateBuilder<DiffGram>(changes.Count);
            foreach (var change in changes)
            {
                // Before-elements are resolved in the old tree and after-elements in this tree, so
                // each DiffGram pairs red elements of both versions.
                var oldNode = element.Root.GetDescendent((ElementId)change.Before.Identity);
                var newNode = this.Root.GetDescendent((ElementId)change.After.Identity);
                builder.Add(new DiffGram(oldNode, newNode, change.Kind, change.Changes));
            }
            return builder.MoveToImmutable();
        }

        /// <summary>
        /// Compares green elements with ==; a null oldValue is compared against null.
        /// </summary>
        public virtual bool ChangedSince(Element oldValue) => !(Green == oldValue?.Green);

        private IEnumerable<Compound> GetAncestors()
        {
            var parent = this.parent;
            while (parent != null)
            {
                yield return parent;
                parent = parent.parent;
            }
        }

        /// <summary>
        /// Null if there is no parent of given type.
        /// </summary>
        private T GetParentOfType<T>() where T : class
        {
            // Starts at the parent, so this element itself is never returned.
            for (var parent = this.parent; parent != null; parent = parent.parent)
                if (parent is T typedParent)
                    return typedParent;
            return null;
        }

        /// <summary>
        /// Null if there is no parent of given type satisfying predicate. 
        /// </summary>
        private T GetParentOfType<T>(Func<T, bool> predicate) where T : class
        {
            for (var parent = this.parent; parent != null; parent = parent.parent)
                if (parent is T typedParent && predicate(typedParent))
                    return typedParent;
            return null;
        }

        private ImmutableStack<Internal.Element> GetSpineToAncestor(Internal.Element ancestor)
        {
            // This element sits at the bottom of the stack and each parent is pushed over it,
            // leaving the ancestor on top.
            var spine = ImmutableStack.Create(this.Green);
            var parent = Parent;
            // The loop ends either on reaching the ancestor or running off the root.
            for (; parent != null && parent.Green != ancestor; parent = parent.Parent)
                spine = spine.Push(parent.Green);
            // Null when the ancestor is not on the parent chain.
            return parent?.Green == ancestor ? spine.Push(ancestor) : null;
        }

        internal ImmutableStack<uint> GetPathToAncestor(uint ancestorId)
        {
            // For example this id 7, parent 5 and ancestor 3 give a stack of 3, 5, 7 from the top.
            var path = ImmutableStack.Create(Green.Identity);
            var parent = Parent;
            for (; parent != null && parent.Identity != (ElementId)ancestorId; parent = parent.Parent)
                path = path.Push(parent.Green.Identity);

            // Null when no ancestor carries that identity.
            return parent?.Identity == (ElementId)ancestorId
                ? path.Push(ancestorId)
                : null;
        }

        internal ImmutableStack<Internal.Element> GetSpineToRoot()
        {
            // The root's green element ends up on top.
            var spine = ImmutableStack.Create(Green);
            for (var parent = Parent; parent != null; parent = parent.Parent)
                spine = spine.Push(parent.Green);
            return spine;
        }

        internal ImmutableStack<uint> GetPathToRoot()
        {
            var path = ImmutableStack.Create(Green.Identity);
            for (var parent = Parent; parent != null; parent = parent.Parent)
                path = path.Push(parent.Green.Identity);
            return path;
        }

        internal ElementIdentifier GetElementIdentifier() => new ElementIdentifier(GetPathToRoot());

        internal ElementIdentifier GetElementIdentifier(Compound ancestor) => new ElementIdentifier(GetPathToAncestor((uint)ancestor.Identity));

        internal ImmutableStack<Internal.Element> GetSpineToAncestor(Compound ancestor)
        {
            // Let's see if `ancestor` is closer to us then the root
            var closerSpine = GetSpineToAncestor(ancestor.Green);
            // Prefers a spine along our own parent chain.
            if (closerSpine != null)
                return closerSpine;
            // Otherwise the green ancestor's GetSpine is asked for the spine down to our green
            // element.
            return ancestor.Green.GetSpine(Green);
        }

        public virtual IEnumerable<UniqueId> GetErrorReportingIds()
        {
            // The same value as UniqueId; subclasses may report under more ids.
            yield return new UniqueId(Document.SerializedId, SerializedId, (uint)Identity);
        }

        public virtual IEnumerable<ElementId> GetSeedIds()
        {
            yield return Identity;
        }

        /// <summary>
        /// Leaf elements have no descendants; compounds override this.
        /// </summary>
        public virtual Element GetDescendent(ElementId id) => null;

        private IEnumerable<Patch> ComputeContainingSubAndIndyPatches(bool super, ElementId identity)
        {
            var parent = this.Parent;
            // A parentless element lies in no patch.
            if (parent == null)
                return Enumerable.Empty<Patch>();

            var parentPatch = parent as Patch;
            if (parentPatch != null)
            {
                // Under a Master patch, only Sub patches listing this identity among their
                // participating elements count; any other patch counts itself.
                var selfPatches = parentPatch.PatchTopo == PatchTopology.Master ?
                    parentPatch.SubPatches.Where(sp => sp.ParticipatingElements.ContainsKey(identity)) :
                    parentPatch.YieldReturn();
                if (super)
                {
                    // A patch directly under a definition is where super patches end.
                    if (parentPatch.ParentNode.IsAnyDefinition)
                        return selfPatches;
                    // Otherwise climbs to the patch's parent node and appends its super patches,
                    // recursing outwards.
                    return selfPatches.Concat(parentPatch.ParentNode.ContainingSuperPatches);
                }
                else
                    return selfPatches;
            }
            var parentCanvas = parent as Canvas;
            // A canvas is passed through: the canvas computes the patches using this element's
            // identity.
            if (parentCanvas != null)
                return parentCanvas.ComputeContainingSubAndIndyPatches(super, Identity);
            // Any other parent passes on its own cached result.
            return super ? parent.ContainingSuperPatches : parent.ContainingPatches;
        }

        public override string ToString()
        {
            return $"{base.ToString()} ({Green.Identity})";
        }

        /// <summary>
        /// Valid means no model errors at all, which computes AllModelErrors on first use.
        /// </summary>
        public bool IsValid => AllModelErrors.IsEmpty;

        public ImmutableArray<ModelError> AllModelErrors
        {
            get
            {
                // Computed once from GetAllModelErrors, which subclasses override.
                if (_errors.IsDefault)
                    return _errors.Init(GetAllModelErrors());
                return _errors;
            }
        }

        protected virtual IEnumerable<ModelError> GetAllModelErrors()
        {
            return Enumerable.Empty<ModelError>();
        }

        /// <summary>
        /// Shows at most the first three errors for debugger display.
        /// </summary>
        string Errors => IsValid ? string.Empty : ". Errors: " + string.Join(", ", AllModelErrors.Take(3));

        internal virtual string DebugName => GetType().Name;

        public string DebugInfo => $"{DebugName} ({Identity}) of {Parent?.DebugName}";

        public virtual string VirtualName => GetType().ToString();

        public void FindInThisSolution<T>(ref T tobefound) where T: Element // Element constraint to avoid some boxings for cast
        {
            // Replaces the reference with its counterpart in this element's solution tree; needs a
            // Solution.
            tobefound = Solution.GetNewElement(tobefound);
        }

        #region IElement

        /// <summary>
        /// Tracing, identity and hot-swap ids all equal the element identity.
        /// </summary>
        uint IElement.TracingId => (uint)Identity;
        uint IElement.Identity => (uint)Identity;
        uint IElement.HotSwapId => (uint)Identity;
        /// <summary>
        /// Always zero here.
        /// </summary>
        uint IElement.TouchCount => 0;
        ImmutableArray<IAttributeData> IElement.Attributes => ((IElement)Green).Attributes;

        #endregion

        #region Copy

        /// <summary>
        /// Clones the green element and wraps it as a red element with no parent, so the copy is
        /// its own root.
        /// </summary>
        object ICloneable.Clone() => ((VL.Model.Internal.Element)((ICloneable)Green).Clone()).CreateRed(null);

        public Element Clone() => Green.Clone().CreateRed(null);

        #endregion

        public static implicit operator ElementId(Element element)
        {
            // A null element converts to the default ElementId instead of throwing.
            if (element == null)
                return default(ElementId);
            return element.Identity;
        }

        /// <summary>
        /// Use this for constructing new nodes (use identity of that node in subsequent spawnings).
        /// </summary>
        /// <returns>a new unique identity</returns>
        public static ElementId ProduceNewIdentity() => VL.Model.Internal.Element.ProduceNewIdentity();

        public struct DiffGram
        {
            internal DiffGram(Element before, Element after, ImmutableObjectGraph.ChangeKind kind, ElementChangedProperties changes)
            {
                Before = before;
                After = after;
                Kind = kind;
                Changes = changes;
            }

            public Element After { get; private set; }

            public Element Before { get; private set; }

            public ElementChangedProperties Changes { get; private set; }

            /// <summary>
            /// Uses Before when present, else After.
            /// </summary>
            public uint Identity { get { return (uint)(Before ?? After).Identity; } }

            public ImmutableObjectGraph.ChangeKind Kind { get; private set; }

            public override string ToString()
            {
                var sb = new StringBuilder();
                sb.Append(Kind.ToString() + ":");
                sb.Append(" Before: " + Before?.ToString());
                sb.Append(" After: " + After?.ToString());
                return sb.ToString();
            }
        }
    }
}
