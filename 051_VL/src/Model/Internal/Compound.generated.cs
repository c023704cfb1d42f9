/*
 * An abstract immutable tree node that owns an ordered array of child Element values; each change
 * builds a new Compound through the abstract WithCore and leaves the receiver untouched. Deep
 * edits use spines, which are stacks with this root on top and the target at the bottom; the
 * ReplaceDescendent extension splices them to rebuild every ancestor. An identity-keyed lookup
 * table is null, a lazy sentinel or built: it is built on first read and patched by Fixup when
 * ReplaceChild derives a new parent. The class also serializes children after the base fields,
 * replays child diffs in both directions and converts itself into concrete kinds while keeping its
 * identity.
 */
#pragma warning disable 1591, 612, 618
namespace VL.Model.Internal
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using ImmutableObjectGraph;

    /// <summary>
    /// Besides enumerating its children, the class implements the ImmutableObjectGraph
    /// recursive-parent interfaces. The explicit members near the end and the Children views below
    /// map each of them onto the single children array, so Find, GetSpine, GetParent and the lookup
    /// table all work from the same ordered list.
    /// </summary>
    internal abstract class Compound: Element, ICompound, IElement, IEnumerable<Element>, System.Collections.IEnumerable,
        IRecursiveParentWithOrderedChildren, IRecursiveParent, IRecursiveType, IRecursiveParent<Element>,
        IRecursiveParentWithChildReplacement<Element>, IRecursiveParentWithLookupTable<Element>
    {
        /// <summary>
        /// Order matters here: diffs insert at recorded positions, ChildrenOrderChanged sorts
        /// against it, and IRecursiveParentWithOrderedChildren.IndexOf reports positions in it.
        /// Only the two constructors assign it, so each instance keeps one array for its whole
        /// life.
        /// </summary>
        private readonly System.Collections.Immutable.ImmutableArray<Element> children;
	
	    /// <summary>
	    /// Holds one of three states: null (no table, as after DisableLookupTable or
	    /// deserialization), the LazySentinel (build on first read through LookupTable), or a built
	    /// dictionary keyed by identity. It is not readonly because the lazy getter,
	    /// EnableLookupTable, DisableLookupTable and ReplaceChild all write it after construction.
	    /// </summary>
	    [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
	    protected System.Collections.Immutable.ImmutableDictionary<uint, KeyValuePair<Element, uint>> lookupTable;
	
	    /// <summary>
	    /// Taken from the Initialize result in the protected constructor and only read back through
	    /// IRecursiveParentWithLookupTable. An instance made by the reader constructor never
	    /// assigns it, so it stays zero there.
	    /// </summary>
	    [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
	    private readonly uint inefficiencyLoad;
	
	    /// <summary>
	    /// Each subclass builds its new instance here, and With, the Add, Remove and WithChildren
	    /// helpers all end in this call. An Optional left at default means the field is not being
	    /// changed, so With(children: x) passes only a new child array.
	    /// </summary>
	    protected abstract Compound WithCore(Optional<string> serializedId = default, Optional<uint> mergeId = default, Optional<uint> touchCount = default, Optional<System.Collections.Immutable.ImmutableArray<AttributeData>> attributes = default, Optional<System.Collections.Immutable.ImmutableArray<Element>> children = default);

        /// <summary>
        /// Deserializing constructor. base(reader) consumes the Element fields first, and only then
        /// is the child range read, matching the order in WriteTo; swapping either side would
        /// misalign the stream. lookupTable is never assigned here, so it stays null, the state
        /// DisableLookupTable sets, unless EnableLookupTable is called later.
        /// </summary>
        public Compound(VL.Model.Serialization.ObjectReader reader)
            : base(reader)
        {
            this.children = reader.ReadRange<Element>();
        }

        /// <summary>
        /// Writes the base fields first and the child range second; the reader constructor reads
        /// them back in exactly this order.
        /// </summary>
        public override void WriteTo(VL.Model.Serialization.ObjectWriter writer)
        {
            base.WriteTo(writer);
            writer.WriteRange(this.Children);
        }

        /// <summary>
        /// Rebuilds the path described by spine with updatedNode placed at its bottom entry. The
        /// resulting new spine is written back into the caller's variable, and its top, the new
        /// root, is returned as a Compound.
        /// </summary>
        public Compound ReplaceDescendent(ref System.Collections.Immutable.ImmutableStack<Element> spine, Element updatedNode)
        {
            // False is passed here as in the other plain replace paths. Only RemoveDescendent
            // passes true, because its new spine stops at the parent and has no entry for the
            // element being dropped.
            spine = this.ReplaceDescendent(spine, System.Collections.Immutable.ImmutableStack.Create(updatedNode), false);
            return (Compound)spine.Peek();
        }
	
	    /// <summary>
	    /// Puts the lazy sentinel in place. The next read of LookupTable then builds the table with
	    /// CreateLookupTable from this compound and caches it in the field.
	    /// </summary>
	    protected void EnableLookupTable()
	    {
	        this.lookupTable = RecursiveTypeExtensions.LookupTable<Element, Compound>.LazySentinel;
	    }
	
	    /// <summary>
	    /// Drops any table, whether built or pending. The LookupTable property then returns null,
	    /// and ReplaceChild skips its Fixup step when this instance is the old parent.
	    /// </summary>
	    protected void DisableLookupTable()
	    {
	        this.lookupTable = null;
	    }
	
	    /// <summary>
	    /// Applies the base part of the diff, then edits the child array according to diff.Kind.
	    /// Backward undoes what forward does: an Added diff applied forward inserts After, and
	    /// applied backward removes it again, so the child list returns to its earlier state when
	    /// the recorded positions still fit.
	    /// </summary>
	    internal override Element ApplyInternal(Diff diff, bool backward)
        {
            // The cast requires base.ApplyInternal to return a Compound. Everything below works on
            // that returned instance, not on this.
            var self = (Compound)base.ApplyInternal(diff, backward);
            switch (diff.Kind)
            {
                case DiffKind.Added:
                    // Forward Added puts the new child diff.After in at diff.PositionAfter.
                    // ImmutableArray.Insert throws ArgumentOutOfRangeException when that position
                    // is greater than the current count.
                    if (!backward)
                    {
                        self = self.WithChildren(self.Children.Insert(diff.PositionAfter, (Element)diff.After));
                    }
                    else
                    {
                        // Backward Added removes the child using Comparers.Identity as the
                        // equality comparer instead of the array's default one. When nothing
                        // matches, ImmutableArray.Remove returns the same array, and WithChildren
                        // sees that and returns self unchanged.
                        self = self.WithChildren(self.Children.Remove(diff.After, Comparers.Identity));
                    }
                    break;
                case DiffKind.Removed:
                    if (!backward)
                    {
                        // Forward Removed takes diff.Before out with the same comparer.
                        self = self.WithChildren(self.Children.Remove(diff.Before, Comparers.Identity));
                    }
                    else
                    {
                         // Backward Removed puts diff.Before back at diff.PositionBefore. It
                         // mirrors the Added case, using Before and PositionBefore in place of
                         // After and PositionAfter.
                         self = self.WithChildren(self.Children.Insert(diff.PositionBefore, (Element)diff.Before));
                    }
                    break;
                case DiffKind.ChildrenOrderChanged:
                    // Picks the identity-to-position map for the direction being applied:
                    // OrderAfter going forward, OrderBefore going back.
                    var ordering = !backward ? diff.OrderAfter : diff.OrderBefore;
                    // Each child sorts by its mapped position, or by its current index when its
                    // identity is missing from the map. Example: children A(1), B(2), C(3) with
                    // the map {3:0, 1:1, 2:2} give C, A, B. OrderBy is stable, so when a fallback
                    // index ties with a mapped position, the two children keep their original
                    // relative order.
                    var sorted = self.Children.OrderBy(c => ordering.TryGetValue(c.Identity, out var i) ? i : self.Children.IndexOf(c));
                    // Returns here with the sorted sequence. That sequence binds to the
                    // IEnumerable overload of WithChildren, which goes through ResetContents
                    // rather than the equality shortcut of the array overload.
                    return self.WithChildren(sorted);
            }
            // Reached by Added, Removed and every other kind. For kinds not handled above, this is
            // just the result of the base call.
            return self;

        }
		
		/// <summary>
		/// Exposes the children as IElement values. CastUp reinterprets the same array rather than
		/// building a new one.
		/// </summary>
		System.Collections.Immutable.ImmutableArray<IElement> ICompound.Children => System.Collections.Immutable.ImmutableArray<IElement>.CastUp(this.Children);
		
		/// <summary>
		/// Identity lookup over this subtree through Find, with the result typed as IElement for
		/// ICompound callers.
		/// </summary>
		public IElement GetDescendent(uint id) => this.Find(id);

		/// <summary>
		/// Whether the element lies below this compound (looked up by identity).
		/// </summary>
		public bool HasDescendent(Element descendent) => descendent.Identity != Identity && this.TryFind<Compound, Element>(descendent.Identity, out _);

        /// <summary>
        /// Main constructor used by subclasses. Children are stored before the lookup table is set
        /// up, because Initialize receives this. A defined lookupTable argument lets the caller
        /// pass in an existing table state.
        /// </summary>
        protected Compound(
            uint identity,
            string serializedId,
            uint mergeId,
            uint touchCount,
            System.Collections.Immutable.ImmutableArray<AttributeData> attributes,
            System.Collections.Immutable.ImmutableArray<Element> children,
            bool skipValidation,
            Optional<System.Collections.Immutable.ImmutableDictionary<uint, KeyValuePair<Element, uint>>> lookupTable
        )
            : base(
                    identity,
                    serializedId,
                    mergeId,
                    touchCount,
                    attributes,
                    skipValidation)
        {
            // Must come before Initialize below; moving it later would give Initialize a compound
            // whose Children is still a default ImmutableArray.
            this.children = children;
	
	        // Initialize turns the optional incoming table into the table and inefficiency load
	        // kept by this instance. Both come from one result, so they describe the same table.
	        var result = RecursiveTypeExtensions.LookupTable<Element, Compound>.Initialize(this, lookupTable);
            this.inefficiencyLoad = result.InefficiencyLoad;
            this.lookupTable = result.LookupTable;
}

        /// <summary>
        /// Public view of the ordered children. The explicit interface Children properties below
        /// all return this same array under different element types.
        /// </summary>
        public System.Collections.Immutable.ImmutableArray<Element> Children => this.children;
		
		/// <summary>
		/// The interface views differ only in the declared element type; all of them wrap the one
		/// children array.
		/// </summary>
		[System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
		IReadOnlyCollection<Element> IRecursiveParentWithLookupTable<Element>.Children => this.Children;


		[System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
		IReadOnlyList<IRecursiveType> IRecursiveParentWithOrderedChildren.Children => this.children;

		[System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
		IReadOnlyCollection<IRecursiveType> IRecursiveParent.Children => this.Children;


		[System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
		IReadOnlyCollection<Element> IRecursiveParent<Element>.Children => this.Children;


		/// <summary>
		/// Exposed only to the ImmutableObjectGraph extensions through this interface; nothing in
		/// this class reads it.
		/// </summary>
		[System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
		uint IRecursiveParentWithLookupTable<Element>.InefficiencyLoad => this.inefficiencyLoad;
	
	    /// <summary>
	    /// Reading through here resolves the sentinel. The first read builds the table with
	    /// CreateLookupTable and stores it in the field, later reads return that cached dictionary,
	    /// and a null field stays null. This write changes the field of an already constructed
	    /// instance.
	    /// </summary>
	    private System.Collections.Immutable.ImmutableDictionary<uint, KeyValuePair<Element, uint>> LookupTable => lookupTable == RecursiveTypeExtensions.LookupTable<Element, Compound>.LazySentinel ? (lookupTable = RecursiveTypeExtensions.LookupTable<Element, Compound>.CreateLookupTable(this)) : lookupTable;
		

	    /// <summary>
	    /// The extension methods read the table through this interface member, so any such read
	    /// triggers the lazy build.
	    /// </summary>
	    [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
	    System.Collections.Immutable.ImmutableDictionary<uint, KeyValuePair<Element, uint>> IRecursiveParentWithLookupTable<Element>.LookupTable => LookupTable;
	

        /// <summary>
        /// These attribute wrappers only re-type the base results to Compound. The casts assume the
        /// base methods return an instance of the same runtime class.
        /// </summary>
        public new Compound AddAttribute(AttributeData value)
        {
            return (Compound)base.AddAttribute(value);
        }

        public new Compound AddAttributes(IEnumerable<AttributeData> values)
        {
            return (Compound)base.AddAttributes(values);
        }

        public new Compound AddAttributes(params AttributeData[] values)
        {
            return (Compound)base.AddAttributes(values);
        }

        /// <summary>
        /// Appends at the end and returns a new compound, while the receiver keeps its old array.
        /// Nothing checks for duplicates, so adding the same element twice lists it twice.
        /// </summary>
        public Compound AddChild(Element value)
        {
            var withChildren = this.children.Add(value);
            return this.With(children: withChildren);
        }

        /// <summary>
        /// Appends all values in their enumeration order after the existing children.
        /// </summary>
        public Compound AddChildren(IEnumerable<Element> values)
        {
            var withChildren = this.children.AddRange(values);
            return this.With(children: withChildren);
        }

        /// <summary>
        /// Same as the IEnumerable overload, for an explicit argument list.
        /// </summary>
        public Compound AddChildren(params Element[] values)
        {
            var withChildren = this.children.AddRange(values);
            return this.With(children: withChildren);
        }

        /// <summary>
        /// Adds value as the last child of parent, which may sit anywhere below this root, and
        /// returns the new root. It finds the spine to parent, makes a new parent with value
        /// appended, and rebuilds the ancestors on that spine around it.
        /// </summary>
        public Compound AddDescendent(Element value, Compound parent)
        {
            // Spine from this root down to parent, with the root on top.
            var spine = this.GetSpine(parent);
            // Builds on the Children of the parent instance passed in, appending value after them.
            var newParent = parent.With(children: parent.Children.Add(value));
            // ImmutableStack.Create pushes its items in order, so newParent ends on top with value
            // below it. That is the same root-to-leaf orientation as the old spine.
            var newSpine = System.Collections.Immutable.ImmutableStack.Create<Element>(value, newParent);
            // Splices with false as the flag, then takes the new root from the top of the returned
            // spine.
            return (Compound)this.ReplaceDescendent(spine, newSpine, false).Peek();
        }

        /// <summary>
        /// Identity search over the subtree, delegated to the ImmutableObjectGraph extension with
        /// this as the root.
        /// </summary>
        public Element Find(uint identity)
        {
            return this.Find<Compound, Element>(identity);
        }

        /// <summary>
        /// Enumerates the immediate children in order; descendants further down are not visited.
        /// </summary>
        public IEnumerator<Element> GetEnumerator() => ((IEnumerable<Element>)this.children).GetEnumerator();

        /// <summary>
        /// Returns the compound that directly holds descendent, with this as the root of the
        /// search.
        /// </summary>
        public Compound GetParent(Element descendent)
        {
            return this.GetParent<Compound, Element>(descendent);
        }

        /// <summary>
        /// Returns the element with the given identity together with its parent, both as seen from
        /// this root.
        /// </summary>
        public ParentedRecursiveType<Compound, Element> GetParentedNode(uint identity)
        {
            return this.GetParentedNode<Compound, Element>(identity);
        }

        /// <summary>
        /// Both overloads return the path from this root (on top) to the target (at the bottom).
        /// The ReplaceDescendent overloads below treat an empty stack as not found.
        /// </summary>
        public System.Collections.Immutable.ImmutableStack<Element> GetSpine(uint identity)
        {
            return this.GetSpine<Compound, Element>(identity);
        }

        public System.Collections.Immutable.ImmutableStack<Element> GetSpine(Element descendent)
        {
            return this.GetSpine<Compound, Element>(descendent);
        }

        public new Compound RemoveAttribute(AttributeData value)
        {
            return (Compound)base.RemoveAttribute(value);
        }

        public new Compound RemoveAttributes(params AttributeData[] values)
        {
            return (Compound)base.RemoveAttributes(values);
        }

        public new Compound RemoveAttributes(IEnumerable<AttributeData> values)
        {
            return (Compound)base.RemoveAttributes(values);
        }

        public new Compound RemoveAttributes()
        {
            return (Compound)base.RemoveAttributes();
        }

        /// <summary>
        /// The caller may pass any instance that has the right identity.
        /// SyncImmediateChildToCurrentVersion swaps it for the child actually stored here, so the
        /// default-equality Remove finds it. A value that is not an immediate child makes that
        /// helper throw ArgumentException before anything is built.
        /// </summary>
        public Compound RemoveChild(Element value)
        {
            var withChildren = this.children.Remove(SyncImmediateChildToCurrentVersion(value));
            return this.With(children: withChildren);
        }

        /// <summary>
        /// Select is lazy, so each value is looked up while RemoveRange enumerates. A single value
        /// that is not an immediate child throws ArgumentException, and no new compound is
        /// produced.
        /// </summary>
        public Compound RemoveChildren(IEnumerable<Element> values)
        {
            var withChildren = this.children.RemoveRange(values.Select(SyncImmediateChildToCurrentVersion));
            return this.With(children: withChildren);
        }

        /// <summary>
        /// Clears the list and passes the empty array to With.
        /// </summary>
        public Compound RemoveChildren()
        {
            var withChildren = this.children.Clear();
            return this.With(children: withChildren);
        }

        /// <summary>
        /// Params form of the IEnumerable overload, with the same per-value lookup and the same
        /// exception.
        /// </summary>
        public Compound RemoveChildren(params Element[] values)
        {
            var withChildren = this.children.RemoveRange(values.Select(SyncImmediateChildToCurrentVersion));
            return this.With(children: withChildren);
        }

        /// <summary>
        /// Removes value from wherever it sits below this root and returns the new root. The spine
        /// needs at least two entries so that its second-to-last entry is the parent. With fewer,
        /// the index goes negative and the list indexer throws ArgumentOutOfRangeException.
        /// </summary>
        public Compound RemoveDescendent(Element value)
        {
            var spine = this.GetSpine(value);
            // ToList enumerates from top to bottom, so the list runs from the root first to the
            // target last.
            var s = spine.ToList();
            var parent = (Compound)s[s.Count - 2];
            // Example: with the spine [Root, P, X], s[1] is P and s[2] is X. The new spine holds
            // only P without X, and the removal uses the stored X taken from the spine, so default
            // equality finds it.
            var newSpine = System.Collections.Immutable.ImmutableStack.Create<Element>(parent.With(children: parent.Children.Remove(s[s.Count - 1])));
            // True is passed because this new spine ends at the parent rather than at a
            // replacement for the removed element.
            return (Compound)this.ReplaceDescendent(spine, newSpine, true).Peek();
        }

        /// <summary>
        /// Replaces the stored node that has updatedNode's identity with updatedNode; this is how a
        /// new version of an existing node goes into the tree. Throws ArgumentException when
        /// nothing with that identity lies under this root.
        /// </summary>
        public Compound ReplaceDescendent(Element updatedNode)
        {
            // Searched by identity, not by instance, so a copy that differs from the stored node
            // still finds its place.
            var spine = this.GetSpine(updatedNode.Identity);
            if (spine.IsEmpty)
                throw new ArgumentException("Old value not found.");
            // A one-entry spine: only the bottom node changes, and the ancestors are rebuilt by
            // the splice.
            var newSpine = System.Collections.Immutable.ImmutableStack.Create(updatedNode);
            return (Compound)this.ReplaceDescendent(spine, newSpine, false).Peek();
        }

        /// <summary>
        /// Locates current by element rather than by identity. replacement may be any element,
        /// including one with a different identity, and the same empty-spine check throws when
        /// current is not found.
        /// </summary>
        public Compound ReplaceDescendent(Element current, Element replacement)
        {
            var spine = this.GetSpine(current);
            if (spine.IsEmpty)
                throw new ArgumentException("Old value not found.");
            var newSpine = System.Collections.Immutable.ImmutableStack.Create(replacement);
            return (Compound)this.ReplaceDescendent(spine, newSpine, false).Peek();
        }

        /// <summary>
        /// Converts to a Canvas. If this already is exactly a Canvas (a subclass does not count)
        /// and every argument that was supplied equals the current value, this same instance comes
        /// back. Otherwise a new Canvas is created that keeps the identity, serialized id, merge
        /// id, touch count, attributes and children.
        /// </summary>
        public virtual Canvas ToCanvas(
            Optional<string> name = default,
            Optional<Point2> position = default,
            Optional<VL.Lang.Symbols.Category> category = default,
            Optional<bool> bordersChecked = default,
            Optional<VL.Model.CanvasType> canvasType = default
        )
        {
            var result = this as Canvas;
            if (result != null
                && result.GetType().Equals(typeof(Canvas)))
            {
                // Each nested test passes when the Optional was not supplied or equals the
                // existing value, so ToCanvas() with no arguments on a Canvas returns that Canvas.
                // Example: a Canvas named "A" returns itself for ToCanvas(name: "A"), while
                // ToCanvas(name: "B") falls through to a new Canvas.
                if (!name.IsDefined || name.Value == result.Name)
                {
                    if (!position.IsDefined || position.Value == result.Position)
                    {
                        if (!category.IsDefined || category.Value == result.Category)
                        {
                            if (!bordersChecked.IsDefined || bordersChecked.Value == result.BordersChecked)
                            {
                                if (!canvasType.IsDefined || canvasType.Value == result.CanvasType)
                                {
                                    return result;
                                }
                            }
                        }
                    }
                }
            }
            // Only the Element and Compound fields are copied from this. The Canvas values come
            // solely from the arguments and are passed on still Optional, so an unsupplied one is
            // not taken from an existing Canvas. Passing this.Identity keeps the node reachable
            // under the same identity.
            return Canvas.CreateWithIdentity(
                serializedId: this.SerializedId,
                mergeId: this.MergeId,
                touchCount: this.TouchCount,
                attributes: this.Attributes,
                children: this.Children,
                name: name,
                position: position,
                category: category,
                bordersChecked: bordersChecked,
                canvasType: canvasType,
                identity: this.Identity
            );
        }

        /// <summary>
        /// Override of the Element overload. When children is not supplied, this compound's
        /// children are filled in before deferring to the base implementation, so conversions
        /// through that signature keep the child list by default.
        /// </summary>
        public override Canvas ToCanvas(
            Optional<System.Collections.Immutable.ImmutableArray<Element>> children = default,
            Optional<string> name = default,
            Optional<Point2> position = default,
            Optional<VL.Lang.Symbols.Category> category = default,
            Optional<bool> bordersChecked = default,
            Optional<VL.Model.CanvasType> canvasType = default
        )
        {
            return base.ToCanvas(
                children: children.GetValueOrDefault(this.Children),
                name: name,
                position: position,
                category: category,
                bordersChecked: bordersChecked,
                canvasType: canvasType
            );
        }

        /// <summary>
        /// Same convert-or-reuse scheme as ToCanvas, except that filePath and version are required
        /// and must both match before any optional value is compared.
        /// </summary>
        public virtual Document ToDocument(
            string filePath,
            NuGet.Versioning.NuGetVersion version,
            Optional<bool> modifiedByConverter = default,
            Optional<bool> isPreCompiled = default,
            Optional<bool> isPartOfIgnoredPackage = default,
            Optional<string> summary = default,
            Optional<string> authors = default,
            Optional<string> credits = default,
            Optional<System.Uri> licenseUrl = default,
            Optional<System.Uri> projectUrl = default
        )
        {
            var result = this as Document;
            if (result != null
                && result.GetType().Equals(typeof(Document))
                && filePath == result.FilePath
                && (NuGet.Versioning.SemanticVersion)version == (NuGet.Versioning.SemanticVersion)result.Version)
            {
                if (!modifiedByConverter.IsDefined || modifiedByConverter.Value == result.ModifiedByConverter)
                {
                    if (!isPreCompiled.IsDefined || isPreCompiled.Value == result.IsPreCompiled)
                    {
                        if (!isPartOfIgnoredPackage.IsDefined || isPartOfIgnoredPackage.Value == result.IsPartOfIgnoredPackage)
                        {
                            if (!summary.IsDefined || summary.Value == result.Summary)
                            {
                                if (!authors.IsDefined || authors.Value == result.Authors)
                                {
                                    if (!credits.IsDefined || credits.Value == result.Credits)
                                    {
                                        if (!licenseUrl.IsDefined || licenseUrl.Value == result.LicenseUrl)
                                        {
                                            if (!projectUrl.IsDefined || projectUrl.Value == result.ProjectUrl)
                                            {
                                                return result;
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
            // filePath and version always come from the arguments; every other field follows the
            // same copying as ToCanvas.
            return Document.CreateWithIdentity(
                filePath: filePath,
                version: version,
                serializedId: this.SerializedId,
                mergeId: this.MergeId,
                touchCount: this.TouchCount,
                attributes: this.Attributes,
                children: this.Children,
                modifiedByConverter: modifiedByConverter,
                isPreCompiled: isPreCompiled,
                isPartOfIgnoredPackage: isPartOfIgnoredPackage,
                summary: summary,
                authors: authors,
                credits: credits,
                licenseUrl: licenseUrl,
                projectUrl: projectUrl,
                identity: this.Identity
            );
        }

        /// <summary>
        /// Supplies this.Children when children is undefined, then hands all arguments to the
        /// Element overload unchanged.
        /// </summary>
        public override Document ToDocument(
            string filePath,
            NuGet.Versioning.NuGetVersion version,
            Optional<System.Collections.Immutable.ImmutableArray<Element>> children = default,
            Optional<bool> modifiedByConverter = default,
            Optional<bool> isPreCompiled = default,
            Optional<bool> isPartOfIgnoredPackage = default,
            Optional<string> summary = default,
            Optional<string> authors = default,
            Optional<string> credits = default,
            Optional<System.Uri> licenseUrl = default,
            Optional<System.Uri> projectUrl = default
        )
        {
            var childrenValue = children.GetValueOrDefault(this.Children);
            return base.ToDocument(
                filePath: filePath,
                version: version,
                children: childrenValue,
                modifiedByConverter: modifiedByConverter,
                isPreCompiled: isPreCompiled,
                isPartOfIgnoredPackage: isPartOfIgnoredPackage,
                summary: summary,
                authors: authors,
                credits: credits,
                licenseUrl: licenseUrl,
                projectUrl: projectUrl
            );
        }

        /// <summary>
        /// Same children defaulting as the other overrides, before the base ToNode is called.
        /// </summary>
        public override Node ToNode(
            Optional<System.Collections.Immutable.ImmutableArray<Element>> children = default,
            Optional<string> summary = default,
            Optional<string> remarks = default,
            Optional<System.Collections.Immutable.ImmutableArray<string>> tags = default,
            Optional<ChoiceBasedNodeReference> nodeReference = default,
            Optional<Rectangle2> bounds = default,
            Optional<System.Nullable<Rectangle2>> explicitBounds = default,
            Optional<bool> autoConnect = default,
            Optional<VL.Model.TypeReference> typeAnnotation = default,
            Optional<System.Nullable<VL.Model.NameAndVersion>> name = default,
            Optional<VL.Lang.Symbols.Category> category = default,
            Optional<VL.Core.SymbolSmell> aspects = default,
            Optional<KnownTypeStructure> structureOfTypeDefinition = default,
            Optional<System.Nullable<bool>> showCategoryOfNodeDefinition = default,
            Optional<System.Collections.Immutable.ImmutableArray<VL.Model.TypeReference>> interfaces = default,
            Optional<System.Nullable<bool>> forwardAllNodesOfTypeDefinition = default,
            Optional<System.Nullable<VL.Model.HelpPriority>> helpFocus = default
        )
        {
            var childrenValue = children.GetValueOrDefault(this.Children);
            return base.ToNode(
                children: childrenValue,
                summary: summary,
                remarks: remarks,
                tags: tags,
                nodeReference: nodeReference,
                bounds: bounds,
                explicitBounds: explicitBounds,
                autoConnect: autoConnect,
                typeAnnotation: typeAnnotation,
                name: name,
                category: category,
                aspects: aspects,
                structureOfTypeDefinition: structureOfTypeDefinition,
                showCategoryOfNodeDefinition: showCategoryOfNodeDefinition,
                interfaces: interfaces,
                forwardAllNodesOfTypeDefinition: forwardAllNodesOfTypeDefinition,
                helpFocus: helpFocus
            );
        }

        /// <summary>
        /// Returns this when it is exactly a Node and every supplied value matches. Otherwise a
        /// Node is created with this identity, the shared Element and Compound fields, and the Node
        /// values taken from the arguments.
        /// </summary>
        public virtual Node ToNode(
            Optional<string> summary = default,
            Optional<string> remarks = default,
            Optional<System.Collections.Immutable.ImmutableArray<string>> tags = default,
            Optional<ChoiceBasedNodeReference> nodeReference = default,
            Optional<Rectangle2> bounds = default,
            Optional<System.Nullable<Rectangle2>> explicitBounds = default,
            Optional<bool> autoConnect = default,
            Optional<VL.Model.TypeReference> typeAnnotation = default,
            Optional<System.Nullable<VL.Model.NameAndVersion>> name = default,
            Optional<VL.Lang.Symbols.Category> category = default,
            Optional<VL.Core.SymbolSmell> aspects = default,
            Optional<KnownTypeStructure> structureOfTypeDefinition = default,
            Optional<System.Nullable<bool>> showCategoryOfNodeDefinition = default,
            Optional<System.Collections.Immutable.ImmutableArray<VL.Model.TypeReference>> interfaces = default,
            Optional<System.Nullable<bool>> forwardAllNodesOfTypeDefinition = default,
            Optional<System.Nullable<VL.Model.HelpPriority>> helpFocus = default
        )
        {
            var result = this as Node;
            if (result != null
                && result.GetType().Equals(typeof(Node)))
            {
                if (!summary.IsDefined || summary.Value == result.Summary)
                {
                    if (!remarks.IsDefined || remarks.Value == result.Remarks)
                    {
                        // ImmutableArray == is true only when both sides wrap the same underlying
                        // array. A tags array holding equal strings but backed by a different
                        // array therefore counts as a change and leads to a new Node; the same
                        // holds for interfaces below.
                        if (!tags.IsDefined || tags.Value == result.Tags)
                        {
                            if (!nodeReference.IsDefined || nodeReference.Value == result.NodeReference)
                            {
                                if (!bounds.IsDefined || bounds.Value == result.Bounds)
                                {
                                    // Lifted nullable equality: both null counts as equal, while
                                    // one null and one set counts as different.
                                    if (!explicitBounds.IsDefined || explicitBounds.Value == result.ExplicitBounds)
                                    {
                                        if (!autoConnect.IsDefined || autoConnect.Value == result.AutoConnect)
                                        {
                                            if (!typeAnnotation.IsDefined || typeAnnotation.Value == result.TypeAnnotation)
                                            {
                                                if (!name.IsDefined || name.Value == result.Name)
                                                {
                                                    if (!category.IsDefined || category.Value == result.Category)
                                                    {
                                                        if (!aspects.IsDefined || aspects.Value == result.Aspects)
                                                        {
                                                            if (!structureOfTypeDefinition.IsDefined || structureOfTypeDefinition.Value == result.StructureOfTypeDefinition)
                                                            {
                                                                if (!showCategoryOfNodeDefinition.IsDefined || showCategoryOfNodeDefinition.Value == result.ShowCategoryOfNodeDefinition)
                                                                {
                                                                    if (!interfaces.IsDefined || interfaces.Value == result.Interfaces)
                                                                    {
                                                                        if (!forwardAllNodesOfTypeDefinition.IsDefined || forwardAllNodesOfTypeDefinition.Value == result.ForwardAllNodesOfTypeDefinition)
                                                                        {
                                                                            if (!helpFocus.IsDefined || helpFocus.Value == result.HelpFocus)
                                                                            {
                                                                                return result;
                                                                            }
                                                                        }
                                                                    }
                                                                }
                                                            }
                                                        }
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
            // The Node values are passed through exactly as given; only the inherited fields and
            // the identity are read from this.
            return Node.CreateWithIdentity(
                serializedId: this.SerializedId,
                mergeId: this.MergeId,
                touchCount: this.TouchCount,
                attributes: this.Attributes,
                children: this.Children,
                summary: summary,
                remarks: remarks,
                tags: tags,
                nodeReference: nodeReference,
                bounds: bounds,
                explicitBounds: explicitBounds,
                autoConnect: autoConnect,
                typeAnnotation: typeAnnotation,
                name: name,
                category: category,
                aspects: aspects,
                structureOfTypeDefinition: structureOfTypeDefinition,
                showCategoryOfNodeDefinition: showCategoryOfNodeDefinition,
                interfaces: interfaces,
                forwardAllNodesOfTypeDefinition: forwardAllNodesOfTypeDefinition,
                helpFocus: helpFocus,
                identity: this.Identity
            );
        }

        /// <summary>
        /// nodeReference is required here, so it is compared directly without an IsDefined test.
        /// The other arguments follow the usual optional pattern.
        /// </summary>
        public virtual Node47 ToNode47(
            ChoiceBasedNodeReference nodeReference,
            Optional<string> summary = default,
            Optional<string> remarks = default,
            Optional<System.Collections.Immutable.ImmutableArray<string>> tags = default,
            Optional<Rectangle2> bounds = default,
            Optional<bool> exposePins = default
        )
        {
            var result = this as Node47;
            if (result != null
                && result.GetType().Equals(typeof(Node47)))
            {
                if (!summary.IsDefined || summary.Value == result.Summary)
                {
                    if (!remarks.IsDefined || remarks.Value == result.Remarks)
                    {
                        if (!tags.IsDefined || tags.Value == result.Tags)
                        {
                            // A required reference that differs from the stored one always leads
                            // to a new Node47.
                            if (nodeReference == result.NodeReference)
                            {
                                if (!bounds.IsDefined || bounds.Value == result.Bounds)
                                {
                                    if (!exposePins.IsDefined || exposePins.Value == result.ExposePins)
                                    {
                                        return result;
                                    }
                                }
                            }
                        }
                    }
                }
            }
            // Fallback that copies the shared fields and identity, with nodeReference always from
            // the argument.
            return Node47.CreateWithIdentity(
                nodeReference: nodeReference,
                serializedId: this.SerializedId,
                mergeId: this.MergeId,
                touchCount: this.TouchCount,
                attributes: this.Attributes,
                children: this.Children,
                summary: summary,
                remarks: remarks,
                tags: tags,
                bounds: bounds,
                exposePins: exposePins,
                identity: this.Identity
            );
        }

        /// <summary>
        /// The summaryValue, remarksValue and tagsValue locals only forward the arguments; children
        /// alone receives a default, this.Children.
        /// </summary>
        public override Node47 ToNode47(
            ChoiceBasedNodeReference nodeReference,
            Optional<System.Collections.Immutable.ImmutableArray<Element>> children = default,
            Optional<string> summary = default,
            Optional<string> remarks = default,
            Optional<System.Collections.Immutable.ImmutableArray<string>> tags = default,
            Optional<Rectangle2> bounds = default,
            Optional<bool> exposePins = default
        )
        {
            var childrenValue = children.GetValueOrDefault(this.Children);
            var summaryValue = summary;
            var remarksValue = remarks;
            var tagsValue = tags;
            return base.ToNode47(
                nodeReference: nodeReference,
                children: childrenValue,
                summary: summaryValue,
                remarks: remarksValue,
                tags: tagsValue,
                bounds: bounds,
                exposePins: exposePins
            );
        }

        /// <summary>
        /// Patch conversion with the same reuse test and the same identity-preserving fallback.
        /// </summary>
        public virtual Patch ToPatch(
            Optional<string> summary = default,
            Optional<string> remarks = default,
            Optional<System.Collections.Immutable.ImmutableArray<string>> tags = default,
            Optional<System.Collections.Immutable.ImmutableHashSet<uint>> participatingElements = default,
            Optional<bool> isGeneric = default,
            Optional<System.Collections.Immutable.ImmutableArray<string>> explicitTypeParameters = default,
            Optional<bool> sortPinsByX = default,
            Optional<bool> isDebug = default,
            Optional<VL.Model.NameAndVersion> name = default
        )
        {
            var result = this as Patch;
            if (result != null
                && result.GetType().Equals(typeof(Patch)))
            {
                if (!summary.IsDefined || summary.Value == result.Summary)
                {
                    if (!remarks.IsDefined || remarks.Value == result.Remarks)
                    {
                        if (!tags.IsDefined || tags.Value == result.Tags)
                        {
                            // ImmutableHashSet has no == overload, so participatingElements
                            // matches only when it is the very same set object. A separately built
                            // set with the same numbers forces a new Patch.
                            if (!participatingElements.IsDefined || participatingElements.Value == result.ParticipatingElements)
                            {
                                if (!isGeneric.IsDefined || isGeneric.Value == result.IsGeneric)
                                {
                                    if (!explicitTypeParameters.IsDefined || explicitTypeParameters.Value == result.ExplicitTypeParameters)
                                    {
                                        if (!sortPinsByX.IsDefined || sortPinsByX.Value == result.SortPinsByX)
                                        {
                                            if (!isDebug.IsDefined || isDebug.Value == result.IsDebug)
                                            {
                                                if (!name.IsDefined || name.Value == result.Name)
                                                {
                                                    return result;
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
            // Builds the Patch from the shared fields of this plus the Patch arguments as given.
            return Patch.CreateWithIdentity(
                serializedId: this.SerializedId,
                mergeId: this.MergeId,
                touchCount: this.TouchCount,
                attributes: this.Attributes,
                children: this.Children,
                summary: summary,
                remarks: remarks,
                tags: tags,
                participatingElements: participatingElements,
                isGeneric: isGeneric,
                explicitTypeParameters: explicitTypeParameters,
                sortPinsByX: sortPinsByX,
                isDebug: isDebug,
                name: name,
                identity: this.Identity
            );
        }

        /// <summary>
        /// Supplies this.Children for an undefined children argument before calling the base
        /// ToPatch.
        /// </summary>
        public override Patch ToPatch(
            Optional<System.Collections.Immutable.ImmutableArray<Element>> children = default,
            Optional<string> summary = default,
            Optional<string> remarks = default,
            Optional<System.Collections.Immutable.ImmutableArray<string>> tags = default,
            Optional<System.Collections.Immutable.ImmutableHashSet<uint>> participatingElements = default,
            Optional<bool> isGeneric = default,
            Optional<System.Collections.Immutable.ImmutableArray<string>> explicitTypeParameters = default,
            Optional<bool> sortPinsByX = default,
            Optional<bool> isDebug = default,
            Optional<VL.Model.NameAndVersion> name = default
        )
        {
            var childrenValue = children.GetValueOrDefault(this.Children);
            return base.ToPatch(
                children: childrenValue,
                summary: summary,
                remarks: remarks,
                tags: tags,
                participatingElements: participatingElements,
                isGeneric: isGeneric,
                explicitTypeParameters: explicitTypeParameters,
                sortPinsByX: sortPinsByX,
                isDebug: isDebug,
                name: name
            );
        }

        /// <summary>
        /// Patch38 conversion following the same pattern; name, category, info, the participating
        /// set, the flags and interfaces are the compared fields.
        /// </summary>
        public virtual Patch38 ToPatch38(
            Optional<string> summary = default,
            Optional<string> remarks = default,
            Optional<System.Collections.Immutable.ImmutableArray<string>> tags = default,
            Optional<VL.Model.NameAndVersion> name = default,
            Optional<VL.Lang.Symbols.Category> category = default,
            Optional<TaggedInfo55> info = default,
            Optional<System.Collections.Immutable.ImmutableHashSet<uint>> participatingElements = default,
            Optional<bool> isGeneric = default,
            Optional<bool> isFragment = default,
            Optional<bool> hasStateOutput = default,
            Optional<System.Collections.Immutable.ImmutableArray<VL.Model.TypeReference>> interfaces = default
        )
        {
            var result = this as Patch38;
            if (result != null
                && result.GetType().Equals(typeof(Patch38)))
            {
                if (!summary.IsDefined || summary.Value == result.Summary)
                {
                    if (!remarks.IsDefined || remarks.Value == result.Remarks)
                    {
                        if (!tags.IsDefined || tags.Value == result.Tags)
                        {
                            if (!name.IsDefined || name.Value == result.Name)
                            {
                                if (!category.IsDefined || category.Value == result.Category)
                                {
                                    if (!info.IsDefined || info.Value == result.Info)
                                    {
                                        if (!participatingElements.IsDefined || participatingElements.Value == result.ParticipatingElements)
                                        {
                                            if (!isGeneric.IsDefined || isGeneric.Value == result.IsGeneric)
                                            {
                                                if (!isFragment.IsDefined || isFragment.Value == result.IsFragment)
                                                {
                                                    if (!hasStateOutput.IsDefined || hasStateOutput.Value == result.HasStateOutput)
                                                    {
                                                        if (!interfaces.IsDefined || interfaces.Value == result.Interfaces)
                                                        {
                                                            return result;
                                                        }
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
            // Fallback: a new Patch38 that carries this identity and the shared fields.
            return Patch38.CreateWithIdentity(
                serializedId: this.SerializedId,
                mergeId: this.MergeId,
                touchCount: this.TouchCount,
                attributes: this.Attributes,
                children: this.Children,
                summary: summary,
                remarks: remarks,
                tags: tags,
                name: name,
                category: category,
                info: info,
                participatingElements: participatingElements,
                isGeneric: isGeneric,
                isFragment: isFragment,
                hasStateOutput: hasStateOutput,
                interfaces: interfaces,
                identity: this.Identity
            );
        }

        /// <summary>
        /// Defaults children to this.Children, then forwards.
        /// </summary>
        public override Patch38 ToPatch38(
            Optional<System.Collections.Immutable.ImmutableArray<Element>> children = default,
            Optional<string> summary = default,
            Optional<string> remarks = default,
            Optional<System.Collections.Immutable.ImmutableArray<string>> tags = default,
            Optional<VL.Model.NameAndVersion> name = default,
            Optional<VL.Lang.Symbols.Category> category = default,
            Optional<TaggedInfo55> info = default,
            Optional<System.Collections.Immutable.ImmutableHashSet<uint>> participatingElements = default,
            Optional<bool> isGeneric = default,
            Optional<bool> isFragment = default,
            Optional<bool> hasStateOutput = default,
            Optional<System.Collections.Immutable.ImmutableArray<VL.Model.TypeReference>> interfaces = default
        )
        {
            var childrenValue = children.GetValueOrDefault(this.Children);
            return base.ToPatch38(
                children: childrenValue,
                summary: summary,
                remarks: remarks,
                tags: tags,
                name: name,
                category: category,
                info: info,
                participatingElements: participatingElements,
                isGeneric: isGeneric,
                isFragment: isFragment,
                hasStateOutput: hasStateOutput,
                interfaces: interfaces
            );
        }

        /// <summary>
        /// Patch47 conversion. It compares the same kinds of fields as Patch38, with sortPinsByX
        /// and isExplicitlyHidden in place of isFragment and hasStateOutput.
        /// </summary>
        public virtual Patch47 ToPatch47(
            Optional<string> summary = default,
            Optional<string> remarks = default,
            Optional<System.Collections.Immutable.ImmutableArray<string>> tags = default,
            Optional<VL.Model.NameAndVersion> name = default,
            Optional<VL.Lang.Symbols.Category> category = default,
            Optional<TaggedInfo55> info = default,
            Optional<System.Collections.Immutable.ImmutableHashSet<uint>> participatingElements = default,
            Optional<bool> isGeneric = default,
            Optional<bool> sortPinsByX = default,
            Optional<bool> isExplicitlyHidden = default,
            Optional<System.Collections.Immutable.ImmutableArray<VL.Model.TypeReference>> interfaces = default
        )
        {
            var result = this as Patch47;
            if (result != null
                && result.GetType().Equals(typeof(Patch47)))
            {
                if (!summary.IsDefined || summary.Value == result.Summary)
                {
                    if (!remarks.IsDefined || remarks.Value == result.Remarks)
                    {
                        if (!tags.IsDefined || tags.Value == result.Tags)
                        {
                            if (!name.IsDefined || name.Value == result.Name)
                            {
                                if (!category.IsDefined || category.Value == result.Category)
                                {
                                    if (!info.IsDefined || info.Value == result.Info)
                                    {
                                        if (!participatingElements.IsDefined || participatingElements.Value == result.ParticipatingElements)
                                        {
                                            if (!isGeneric.IsDefined || isGeneric.Value == result.IsGeneric)
                                            {
                                                if (!sortPinsByX.IsDefined || sortPinsByX.Value == result.SortPinsByX)
                                                {
                                                    if (!isExplicitlyHidden.IsDefined || isExplicitlyHidden.Value == result.IsExplicitlyHidden)
                                                    {
                                                        if (!interfaces.IsDefined || interfaces.Value == result.Interfaces)
                                                        {
                                                            return result;
                                                        }
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
            // Fallback: a new Patch47 with this identity and the shared fields.
            return Patch47.CreateWithIdentity(
                serializedId: this.SerializedId,
                mergeId: this.MergeId,
                touchCount: this.TouchCount,
                attributes: this.Attributes,
                children: this.Children,
                summary: summary,
                remarks: remarks,
                tags: tags,
                name: name,
                category: category,
                info: info,
                participatingElements: participatingElements,
                isGeneric: isGeneric,
                sortPinsByX: sortPinsByX,
                isExplicitlyHidden: isExplicitlyHidden,
                interfaces: interfaces,
                identity: this.Identity
            );
        }

        /// <summary>
        /// Defaults children to this.Children, then forwards.
        /// </summary>
        public override Patch47 ToPatch47(
            Optional<System.Collections.Immutable.ImmutableArray<Element>> children = default,
            Optional<string> summary = default,
            Optional<string> remarks = default,
            Optional<System.Collections.Immutable.ImmutableArray<string>> tags = default,
            Optional<VL.Model.NameAndVersion> name = default,
            Optional<VL.Lang.Symbols.Category> category = default,
            Optional<TaggedInfo55> info = default,
            Optional<System.Collections.Immutable.ImmutableHashSet<uint>> participatingElements = default,
            Optional<bool> isGeneric = default,
            Optional<bool> sortPinsByX = default,
            Optional<bool> isExplicitlyHidden = default,
            Optional<System.Collections.Immutable.ImmutableArray<VL.Model.TypeReference>> interfaces = default
        )
        {
            var childrenValue = children.GetValueOrDefault(this.Children);
            return base.ToPatch47(
                children: childrenValue,
                summary: summary,
                remarks: remarks,
                tags: tags,
                name: name,
                category: category,
                info: info,
                participatingElements: participatingElements,
                isGeneric: isGeneric,
                sortPinsByX: sortPinsByX,
                isExplicitlyHidden: isExplicitlyHidden,
                interfaces: interfaces
            );
        }

        /// <summary>
        /// ProcessDefinition conversion, comparing Node's field set plus hasStateOut and isHidden.
        /// </summary>
        public virtual ProcessDefinition ToProcessDefinition(
            Optional<string> summary = default,
            Optional<string> remarks = default,
            Optional<System.Collections.Immutable.ImmutableArray<string>> tags = default,
            Optional<ChoiceBasedNodeReference> nodeReference = default,
            Optional<Rectangle2> bounds = default,
            Optional<System.Nullable<Rectangle2>> explicitBounds = default,
            Optional<bool> autoConnect = default,
            Optional<VL.Model.TypeReference> typeAnnotation = default,
            Optional<System.Nullable<VL.Model.NameAndVersion>> name = default,
            Optional<VL.Lang.Symbols.Category> category = default,
            Optional<VL.Core.SymbolSmell> aspects = default,
            Optional<KnownTypeStructure> structureOfTypeDefinition = default,
            Optional<System.Nullable<bool>> showCategoryOfNodeDefinition = default,
            Optional<System.Collections.Immutable.ImmutableArray<VL.Model.TypeReference>> interfaces = default,
            Optional<System.Nullable<bool>> forwardAllNodesOfTypeDefinition = default,
            Optional<System.Nullable<VL.Model.HelpPriority>> helpFocus = default,
            Optional<bool> hasStateOut = default,
            Optional<bool> isHidden = default
        )
        {
            var result = this as ProcessDefinition;
            if (result != null
                && result.GetType().Equals(typeof(ProcessDefinition)))
            {
                if (!summary.IsDefined || summary.Value == result.Summary)
                {
                    if (!remarks.IsDefined || remarks.Value == result.Remarks)
                    {
                        if (!tags.IsDefined || tags.Value == result.Tags)
                        {
                            if (!nodeReference.IsDefined || nodeReference.Value == result.NodeReference)
                            {
                                if (!bounds.IsDefined || bounds.Value == result.Bounds)
                                {
                                    if (!explicitBounds.IsDefined || explicitBounds.Value == result.ExplicitBounds)
                                    {
                                        if (!autoConnect.IsDefined || autoConnect.Value == result.AutoConnect)
                                        {
                                            if (!typeAnnotation.IsDefined || typeAnnotation.Value == result.TypeAnnotation)
                                            {
                                                if (!name.IsDefined || name.Value == result.Name)
                                                {
                                                    if (!category.IsDefined || category.Value == result.Category)
                                                    {
                                                        if (!aspects.IsDefined || aspects.Value == result.Aspects)
                                                        {
                                                            if (!structureOfTypeDefinition.IsDefined || structureOfTypeDefinition.Value == result.StructureOfTypeDefinition)
                                                            {
                                                                if (!showCategoryOfNodeDefinition.IsDefined || showCategoryOfNodeDefinition.Value == result.ShowCategoryOfNodeDefinition)
                                                                {
                                                                    if (!interfaces.IsDefined || interfaces.Value == result.Interfaces)
                                                                    {
                                                                        if (!forwardAllNodesOfTypeDefinition.IsDefined || forwardAllNodesOfTypeDefinition.Value == result.ForwardAllNodesOfTypeDefinition)
                                                                        {
                                                                            if (!helpFocus.IsDefined || helpFocus.Value == result.HelpFocus)
                                                                            {
                                                                                if (!hasStateOut.IsDefined || hasStateOut.Value == result.HasStateOut)
                                                                                {
                                                                                    if (!isHidden.IsDefined || isHidden.Value == result.IsHidden)
                                                                                    {
                                                                                        return result;
                                                                                    }
                                                                                }
                                                                            }
                                                                        }
                                                                    }
                                                                }
                                                            }
                                                        }
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
            // Fallback: a new ProcessDefinition with this identity; its own values come only from
            // the arguments.
            return ProcessDefinition.CreateWithIdentity(
                serializedId: this.SerializedId,
                mergeId: this.MergeId,
                touchCount: this.TouchCount,
                attributes: this.Attributes,
                children: this.Children,
                summary: summary,
                remarks: remarks,
                tags: tags,
                nodeReference: nodeReference,
                bounds: bounds,
                explicitBounds: explicitBounds,
                autoConnect: autoConnect,
                typeAnnotation: typeAnnotation,
                name: name,
                category: category,
                aspects: aspects,
                structureOfTypeDefinition: structureOfTypeDefinition,
                showCategoryOfNodeDefinition: showCategoryOfNodeDefinition,
                interfaces: interfaces,
                forwardAllNodesOfTypeDefinition: forwardAllNodesOfTypeDefinition,
                helpFocus: helpFocus,
                hasStateOut: hasStateOut,
                isHidden: isHidden,
                identity: this.Identity
            );
        }

        /// <summary>
        /// Defaults children to this.Children, then forwards every other Optional unchanged.
        /// </summary>
        public override ProcessDefinition ToProcessDefinition(
            Optional<System.Collections.Immutable.ImmutableArray<Element>> children = default,
            Optional<string> summary = default,
            Optional<string> remarks = default,
            Optional<System.Collections.Immutable.ImmutableArray<string>> tags = default,
            Optional<ChoiceBasedNodeReference> nodeReference = default,
            Optional<Rectangle2> bounds = default,
            Optional<System.Nullable<Rectangle2>> explicitBounds = default,
            Optional<bool> autoConnect = default,
            Optional<VL.Model.TypeReference> typeAnnotation = default,
            Optional<System.Nullable<VL.Model.NameAndVersion>> name = default,
            Optional<VL.Lang.Symbols.Category> category = default,
            Optional<VL.Core.SymbolSmell> aspects = default,
            Optional<KnownTypeStructure> structureOfTypeDefinition = default,
            Optional<System.Nullable<bool>> showCategoryOfNodeDefinition = default,
            Optional<System.Collections.Immutable.ImmutableArray<VL.Model.TypeReference>> interfaces = default,
            Optional<System.Nullable<bool>> forwardAllNodesOfTypeDefinition = default,
            Optional<System.Nullable<VL.Model.HelpPriority>> helpFocus = default,
            Optional<bool> hasStateOut = default,
            Optional<bool> isHidden = default
        )
        {
            var childrenValue = children.GetValueOrDefault(this.Children);
            return base.ToProcessDefinition(
                children: childrenValue,
                summary: summary,
                remarks: remarks,
                tags: tags,
                nodeReference: nodeReference,
                bounds: bounds,
                explicitBounds: explicitBounds,
                autoConnect: autoConnect,
                typeAnnotation: typeAnnotation,
                name: name,
                category: category,
                aspects: aspects,
                structureOfTypeDefinition: structureOfTypeDefinition,
                showCategoryOfNodeDefinition: showCategoryOfNodeDefinition,
                interfaces: interfaces,
                forwardAllNodesOfTypeDefinition: forwardAllNodesOfTypeDefinition,
                helpFocus: helpFocus,
                hasStateOut: hasStateOut,
                isHidden: isHidden
            );
        }

        /// <summary>
        /// Defaults children to this.Children; lockFileResolver, packageIds and packageCompiler
        /// pass straight on to the base call.
        /// </summary>
        public override Solution ToSolution(
            Optional<System.Collections.Immutable.ImmutableArray<Element>> children = default,
            Optional<string> summary = default,
            Optional<string> remarks = default,
            Optional<System.Collections.Immutable.ImmutableArray<string>> tags = default,
            Optional<ChoiceBasedNodeReference> nodeReference = default,
            Optional<Rectangle2> bounds = default,
            Optional<System.Nullable<Rectangle2>> explicitBounds = default,
            Optional<bool> autoConnect = default,
            Optional<VL.Model.TypeReference> typeAnnotation = default,
            Optional<System.Nullable<VL.Model.NameAndVersion>> name = default,
            Optional<VL.Lang.Symbols.Category> category = default,
            Optional<VL.Core.SymbolSmell> aspects = default,
            Optional<KnownTypeStructure> structureOfTypeDefinition = default,
            Optional<System.Nullable<bool>> showCategoryOfNodeDefinition = default,
            Optional<System.Collections.Immutable.ImmutableArray<VL.Model.TypeReference>> interfaces = default,
            Optional<System.Nullable<bool>> forwardAllNodesOfTypeDefinition = default,
            Optional<System.Nullable<VL.Model.HelpPriority>> helpFocus = default,
            Optional<VL.Lang.LockFileResolver> lockFileResolver = default,
            Optional<System.Collections.Immutable.ImmutableHashSet<string>> packageIds = default,
            Optional<VL.Lang.Packages.PackageCompiler> packageCompiler = default
        )
        {
            var childrenValue = children.GetValueOrDefault(this.Children);
            return base.ToSolution(
                children: childrenValue,
                summary: summary,
                remarks: remarks,
                tags: tags,
                nodeReference: nodeReference,
                bounds: bounds,
                explicitBounds: explicitBounds,
                autoConnect: autoConnect,
                typeAnnotation: typeAnnotation,
                name: name,
                category: category,
                aspects: aspects,
                structureOfTypeDefinition: structureOfTypeDefinition,
                showCategoryOfNodeDefinition: showCategoryOfNodeDefinition,
                interfaces: interfaces,
                forwardAllNodesOfTypeDefinition: forwardAllNodesOfTypeDefinition,
                helpFocus: helpFocus,
                lockFileResolver: lockFileResolver,
                packageIds: packageIds,
                packageCompiler: packageCompiler
            );
        }

        /// <summary>
        /// Solution conversion, comparing Node's fields plus lockFileResolver, packageIds and
        /// packageCompiler.
        /// </summary>
        public virtual Solution ToSolution(
            Optional<string> summary = default,
            Optional<string> remarks = default,
            Optional<System.Collections.Immutable.ImmutableArray<string>> tags = default,
            Optional<ChoiceBasedNodeReference> nodeReference = default,
            Optional<Rectangle2> bounds = default,
            Optional<System.Nullable<Rectangle2>> explicitBounds = default,
            Optional<bool> autoConnect = default,
            Optional<VL.Model.TypeReference> typeAnnotation = default,
            Optional<System.Nullable<VL.Model.NameAndVersion>> name = default,
            Optional<VL.Lang.Symbols.Category> category = default,
            Optional<VL.Core.SymbolSmell> aspects = default,
            Optional<KnownTypeStructure> structureOfTypeDefinition = default,
            Optional<System.Nullable<bool>> showCategoryOfNodeDefinition = default,
            Optional<System.Collections.Immutable.ImmutableArray<VL.Model.TypeReference>> interfaces = default,
            Optional<System.Nullable<bool>> forwardAllNodesOfTypeDefinition = default,
            Optional<System.Nullable<VL.Model.HelpPriority>> helpFocus = default,
            Optional<VL.Lang.LockFileResolver> lockFileResolver = default,
            Optional<System.Collections.Immutable.ImmutableHashSet<string>> packageIds = default,
            Optional<VL.Lang.Packages.PackageCompiler> packageCompiler = default
        )
        {
            var result = this as Solution;
            if (result != null
                && result.GetType().Equals(typeof(Solution)))
            {
                if (!summary.IsDefined || summary.Value == result.Summary)
                {
                    if (!remarks.IsDefined || remarks.Value == result.Remarks)
                    {
                        if (!tags.IsDefined || tags.Value == result.Tags)
                        {
                            if (!nodeReference.IsDefined || nodeReference.Value == result.NodeReference)
                            {
                                if (!bounds.IsDefined || bounds.Value == result.Bounds)
                                {
                                    if (!explicitBounds.IsDefined || explicitBounds.Value == result.ExplicitBounds)
                                    {
                                        if (!autoConnect.IsDefined || autoConnect.Value == result.AutoConnect)
                                        {
                                            if (!typeAnnotation.IsDefined || typeAnnotation.Value == result.TypeAnnotation)
                                            {
                                                if (!name.IsDefined || name.Value == result.Name)
                                                {
                                                    if (!category.IsDefined || category.Value == result.Category)
                                                    {
                                                        if (!aspects.IsDefined || aspects.Value == result.Aspects)
                                                        {
                                                            if (!structureOfTypeDefinition.IsDefined || structureOfTypeDefinition.Value == result.StructureOfTypeDefinition)
                                                            {
                                                                if (!showCategoryOfNodeDefinition.IsDefined || showCategoryOfNodeDefinition.Value == result.ShowCategoryOfNodeDefinition)
                                                                {
                                                                    if (!interfaces.IsDefined || interfaces.Value == result.Interfaces)
                                                                    {
                                                                        if (!forwardAllNodesOfTypeDefinition.IsDefined || forwardAllNodesOfTypeDefinition.Value == result.ForwardAllNodesOfTypeDefinition)
                                                                        {
                                                                            if (!helpFocus.IsDefined || helpFocus.Value == result.HelpFocus)
                                                                            {
                                                                                // lockFileResolver and packageCompiler are compared
                                                                                // with their types' == operator; for a class without
                                                                                // an overload, that means the same object.
                                                                                if (!lockFileResolver.IsDefined || lockFileResolver.Value == result.LockFileResolver)
                                                                                {
                                                                                    // packageIds is an ImmutableHashSet, so again only
                                                                                    // the same set instance counts as unchanged.
                                                                                    if (!packageIds.IsDefined || packageIds.Value == result.PackageIds)
                                                                                    {
                                                                                        if (!packageCompiler.IsDefined || packageCompiler.Value == result.PackageCompiler)
                                                                                        {
                                                                                            return result;
                                                                                        }
                                                                                    }
                                                                                }
                                                                            }
                                                                        }
                                                                    }
                                                                }
                                                            }
                                                        }
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
            // Fallback: a new Solution that keeps this identity and shared fields.
            return Solution.CreateWithIdentity(
                serializedId: this.SerializedId,
                mergeId: this.MergeId,
                touchCount: this.TouchCount,
                attributes: this.Attributes,
                children: this.Children,
                summary: summary,
                remarks: remarks,
                tags: tags,
                nodeReference: nodeReference,
                bounds: bounds,
                explicitBounds: explicitBounds,
                autoConnect: autoConnect,
                typeAnnotation: typeAnnotation,
                name: name,
                category: category,
                aspects: aspects,
                structureOfTypeDefinition: structureOfTypeDefinition,
                showCategoryOfNodeDefinition: showCategoryOfNodeDefinition,
                interfaces: interfaces,
                forwardAllNodesOfTypeDefinition: forwardAllNodesOfTypeDefinition,
                helpFocus: helpFocus,
                lockFileResolver: lockFileResolver,
                packageIds: packageIds,
                packageCompiler: packageCompiler,
                identity: this.Identity
            );
        }

        /// <summary>
        /// Public entry for field changes. It forwards every Optional untouched to WithCore, so the
        /// abstract method decides how an unset Optional keeps its value.
        /// </summary>
        public Compound With(
            Optional<string> serializedId = default,
            Optional<uint> mergeId = default,
            Optional<uint> touchCount = default,
            Optional<System.Collections.Immutable.ImmutableArray<AttributeData>> attributes = default,
            Optional<System.Collections.Immutable.ImmutableArray<Element>> children = default
        )
        {
            return this.WithCore(
                serializedId: serializedId,
                mergeId: mergeId,
                touchCount: touchCount,
                attributes: attributes,
                children: children
            );
        }

        /// <summary>
        /// Re-typed wrappers around the base attribute setters.
        /// </summary>
        public new Compound WithAttributes(params AttributeData[] values)
        {
            return (Compound)base.WithAttributes(values);
        }

        public new Compound WithAttributes(IEnumerable<AttributeData> values)
        {
            return (Compound)base.WithAttributes(values);
        }

        public new Compound WithAttributes(System.Collections.Immutable.ImmutableArray<AttributeData> value)
        {
            return (Compound)base.WithAttributes(value);
        }

        /// <summary>
        /// ImmutableArray == compares backing arrays, so passing Children back returns this without
        /// calling With. An array with equal contents but a separate backing array still produces a
        /// new compound.
        /// </summary>
        public Compound WithChildren(System.Collections.Immutable.ImmutableArray<Element> value)
        {
            if (value == this.children) return this;
            var childrenValue = value;
            return this.With(children: childrenValue);
        }

        /// <summary>
        /// Builds the new array with ResetContents from the current children and the given values,
        /// then goes through With without the array overload's shortcut.
        /// </summary>
        public Compound WithChildren(params Element[] values)
        {
            var withChildren = this.children.ResetContents(values);
            return this.With(children: withChildren);
        }

        /// <summary>
        /// IEnumerable form of the same ResetContents path; ApplyInternal's reorder case lands
        /// here.
        /// </summary>
        public Compound WithChildren(IEnumerable<Element> values)
        {
            var withChildren = this.children.ResetContents(values);
            return this.With(children: withChildren);
        }

        /// <summary>
        /// Re-typed wrappers for the base scalar setters.
        /// </summary>
        public new Compound WithMergeId(uint value)
        {
            return (Compound)base.WithMergeId(value);
        }

        public new Compound WithSerializedId(string value)
        {
            return (Compound)base.WithSerializedId(value);
        }

        public new Compound WithTouchCount(uint value)
        {
            return (Compound)base.WithTouchCount(value);
        }
        
		/// <summary>
		/// Maps an element to the child stored in this compound with the same identity, looking
		/// only one level down; anything else throws a bare ArgumentException. The remove helpers
		/// need it because ImmutableArray.Remove matches with the element type's default equality.
		/// </summary>
		protected Element SyncImmediateChildToCurrentVersion(Element child)
			=> this.TryFindImmediateChild<Compound, Element>(child.Identity, out var result) ? result : throw new ArgumentException();

		/// <summary>
		/// Non-generic enumerator over the same child array, obtained by boxing it as IEnumerable.
		/// </summary>
		System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return ((System.Collections.IEnumerable)this.children).GetEnumerator();
        }
        
		/// <summary>
		/// Bridges the typed GetParentedNode to the non-generic IRecursiveParent contract by
		/// casting the found element and its parent to the interface types.
		/// </summary>
		ParentedRecursiveType<ImmutableObjectGraph.IRecursiveParent<IRecursiveType>, IRecursiveType> IRecursiveParent.GetParentedNode(uint identity)
		{
			var result = this.GetParentedNode(identity);
			return new ParentedRecursiveType<IRecursiveParent<IRecursiveType>, IRecursiveType>((IRecursiveType)result.Value, (IRecursiveParent<IRecursiveType>)result.Parent);
		}
		
		/// <summary>
		/// Casts to Element, so a value that is not an Element throws InvalidCastException. Returns
		/// -1 when that instance is not among the children.
		/// </summary>
		int IRecursiveParentWithOrderedChildren.IndexOf(IRecursiveType value) => this.Children.IndexOf((Element)value);
		
		/// <summary>
		/// Swaps one child for its replacement: the top of oldSpine is the child stored here, and
		/// the top of newSpine is what replaces it. The resulting parent also inherits a patched
		/// lookup table when that is possible.
		/// </summary>
		IRecursiveParent<Element> IRecursiveParentWithChildReplacement<Element>.ReplaceChild(System.Collections.Immutable.ImmutableStack<Element> oldSpine, System.Collections.Immutable.ImmutableStack<Element> newSpine)
		{
			// ImmutableArray.Replace finds the old child by default equality and throws
			// ArgumentException when it is absent, so the top of oldSpine must be the instance
			// currently stored.
			var newChildren = this.Children.Replace(oldSpine.Peek(), newSpine.Peek());
			// The explicit conversion marks children as supplied, so With passes the new array to
			// WithCore.
			var children = (Optional<System.Collections.Immutable.ImmutableArray<Element>>)newChildren;
			var withChildren = this.With(children: children);
			var sentinel = RecursiveTypeExtensions.LookupTable<Element, Compound>.LazySentinel;
			// Patches instead of waiting for a rebuild only when the new compound holds the
			// sentinel and this one already has a built table. If this one is null or still the
			// sentinel, there is nothing to carry over, and the new compound keeps its own state.
			if (withChildren.lookupTable == sentinel && this.lookupTable != null && this.lookupTable != sentinel)
			{
				// Fixup derives the new table from this table and the two spines, each wrapped in
				// an ImmutableDeque. The result is written onto withChildren before that instance
				// is returned.
				withChildren.lookupTable = RecursiveTypeExtensions.LookupTable<Element, Compound>.Fixup(this, ImmutableDeque.Create(newSpine), ImmutableDeque.Create(oldSpine));
			}
			return withChildren;
		}
    }
}
#pragma warning restore 1591, 612, 618
