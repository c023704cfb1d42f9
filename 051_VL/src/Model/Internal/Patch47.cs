/*
 * Patch47 is an immutable model element: a NodeOrPatch that adds a name and version, a category,
 * tagged info, a set of participating element ids, generic, hidden and pin-sorting flags, and a
 * list of interface type references. Instances come from an ObjectReader during deserialization,
 * or from Create and CreateWithIdentity, which both start from a shared default instance. Every
 * mutator returns either a new Patch47 or the same one. The Add, Remove and With helpers lead
 * through With and the WithCore overloads into WithFactory, which compares each supplied value
 * with the current one and builds a new object only when something differs. Identity is kept
 * across edits, and the child lookup table is reused unless the children change.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.ComponentModel;

using ImmutableObjectGraph;

using VL.Lang.Symbols;
using Symbols = VL.Lang.Symbols;
using VL.Model.Serialization;



namespace VL.Model.Internal
{
    /// <summary>
    /// Every field is readonly, and edits produce new instances instead of changing this one, so
    /// one instance can be shared by several versions of a model.
    /// </summary>
    internal class Patch47 : NodeOrPatch
    {
        private readonly NameAndVersion name;
        /// <summary>
        /// Stays null when the serialized category string is missing or empty, because the reader
        /// constructor resolves only non-empty names.
        /// </summary>
        private readonly VL.Lang.Symbols.Category category;
        private readonly TaggedInfo55 info;
        /// <summary>
        /// Ids of other elements, held as a set, so an id that is already present is never stored
        /// twice.
        /// </summary>
        private readonly ImmutableHashSet<uint> participatingElements;
        private readonly bool isGeneric;
        /// <summary>
        /// Written to files inverted, under the key named by
        /// ManuallySortedPins_InvertedBoolToReduceSpamInFile. True is the default both in the
        /// reader constructor and in the default template.
        /// </summary>
        private readonly bool sortPinsByX;
        private readonly bool isExplicitlyHidden;
        private readonly ImmutableArray<TypeReference> interfaces;
        /// <summary>
        /// Property key for the sort flag in serialized data. The file holds the negation of
        /// sortPinsByX, so a patch with sortPinsByX true matches a stored false, which is also the
        /// reader's fallback when the key is absent.
        /// </summary>
        private const string ManuallySortedPins_InvertedBoolToReduceSpamInFile = "ManuallySortedPins";

        /// <summary>
        /// Deserializing constructor. base(reader) runs before these reads, and each property is
        /// then read by name with a fallback for an absent key, so sparse data still yields a fully
        /// set instance.
        /// </summary>
        public Patch47(ObjectReader reader) : base(reader)
        {
            this.name = reader.ReadProperty<NameAndVersion>(nameof(Name), default(NameAndVersion));
            // Category arrives as a full-name string and is turned into a Category object only
            // when it is non-empty; a null or empty string leaves category null.
            var cat = reader.ReadProperty<string>(nameof(Category), default(string));
            if (!string.IsNullOrEmpty(cat))
                this.category = Symbols.Category.GetCategoryForFullName(cat, null, false);
            // Missing info falls back to TaggedInfo55.Empty rather than null, which matches the
            // template default.
            this.info = reader.ReadProperty<TaggedInfo55>(nameof(Info), TaggedInfo55.Empty);
            // Ids are read as a range and collected into a hash set, so an id repeated in the data
            // appears once.
            this.participatingElements = reader.ReadIdPropertyRange(nameof(ParticipatingElements)).ToImmutableHashSet();
            this.isGeneric = reader.ReadProperty<bool>(nameof(IsGeneric), default(bool));
            // The stored flag is negated to give sortPinsByX. Key absent reads as false, giving
            // sortPinsByX true; a stored true gives sortPinsByX false.
            this.sortPinsByX = !reader.ReadProperty<bool>(ManuallySortedPins_InvertedBoolToReduceSpamInFile, default(bool));
            this.isExplicitlyHidden = reader.ReadProperty<bool>(nameof(IsExplicitlyHidden), default(bool));
            this.interfaces = reader.ReadPropertyRange<TypeReference>(nameof(Interfaces));
        }

        /// <summary>
        /// Calling CreateRed on this type always throws NotSupportedException, so callers must not
        /// ask a Patch47 for a red element.
        /// </summary>
        internal override VL.Model.Element CreateRed(VL.Model.Compound parent, VL.Model.Element previous = null, bool inBatchUpdate = false)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Deserializer entry point. It draws a fresh identity, runs validation (skipValidation
        /// false) and passes no lookup table.
        /// </summary>
        [Obsolete("This constructor for use with deserializers only. Use the static Create factory method instead.")]
        public Patch47(string SerializedId, uint MergeId, uint TouchCount, ImmutableArray<AttributeData> Attributes, ImmutableArray<Element> Children, string Summary, string Remarks, ImmutableArray<string> Tags, NameAndVersion Name, Symbols.Category Category, TaggedInfo55 Info, ImmutableHashSet<uint> ParticipatingElements, bool IsGeneric, bool SortPinsByX, bool IsExplicitlyHidden, ImmutableArray<TypeReference> Interfaces)
           : this(Element.NewIdentity(), SerializedId, MergeId, TouchCount, Attributes, Children, Summary, Remarks, Tags, Name, Category, Info, ParticipatingElements, IsGeneric, SortPinsByX, IsExplicitlyHidden, Interfaces, false, default(Optional<ImmutableDictionary<uint, KeyValuePair<Element, uint>>>))
        {
        }

        /// <summary>
        /// Constructor shared by every creation path. The base receives the element-level values
        /// and the lookup table, and this body stores the patch-specific values.
        /// </summary>
        protected Patch47(uint identity, string serializedId, uint mergeId, uint touchCount, ImmutableArray<AttributeData> attributes, ImmutableArray<Element> children, string summary, string remarks, ImmutableArray<string> tags, NameAndVersion name, Symbols.Category category, TaggedInfo55 info, ImmutableHashSet<uint> participatingElements, bool isGeneric, bool sortPinsByX, bool isExplicitlyHidden, ImmutableArray<TypeReference> interfaces, bool skipValidation, Optional<ImmutableDictionary<uint, KeyValuePair<Element, uint>>> lookupTable)
           : base(identity, serializedId, mergeId, touchCount, attributes, children, summary, remarks, tags, skipValidation, lookupTable)
        {
            this.name = name;
            this.category = category;
            this.info = info;
            this.participatingElements = participatingElements;
            this.isGeneric = isGeneric;
            this.sortPinsByX = sortPinsByX;
            this.isExplicitlyHidden = isExplicitlyHidden;
            this.interfaces = interfaces;
            // Validation runs after every field is set. In this file, only the default template
            // skips it, since its serialized id is still null.
            if (!skipValidation)
                Validate();
        }
        #region Properties

        public Symbols.Category Category
        {
            get { return category; }
        }

        public TaggedInfo55 Info
        {
            get { return info; }
        }

        public ImmutableArray<TypeReference> Interfaces
        {
            get { return interfaces; }
        }

        public bool IsExplicitlyHidden
        {
            get { return isExplicitlyHidden; }
        }

        public bool IsGeneric
        {
            get { return isGeneric; }
        }

        public NameAndVersion Name
        {
            get { return name; }
        }

        /// <summary>
        /// Returns the set instance itself. Changes go through the mutators, which replace the set
        /// rather than altering it.
        /// </summary>
        public ImmutableHashSet<uint> ParticipatingElements
        {
            get { return participatingElements; }
        }

        /// <summary>
        /// Derived in the reader constructor from the inverted stored flag; defaults to true.
        /// </summary>
        public bool SortPinsByX
        {
            get { return sortPinsByX; }
        }
        #endregion

        #region Factories
        /// <summary>
        /// Returns an instance with the specified properties values from Create or the defaults if not specified.
        /// </summary>
        public static Patch47 Create(Optional<string> serializedId = default(Optional<string>), Optional<uint> mergeId = default(Optional<uint>), Optional<uint> touchCount = default(Optional<uint>), Optional<ImmutableArray<AttributeData>> attributes = default(Optional<ImmutableArray<AttributeData>>), Optional<ImmutableArray<Element>> children = default(Optional<ImmutableArray<Element>>), Optional<string> summary = default(Optional<string>), Optional<string> remarks = default(Optional<string>), Optional<ImmutableArray<string>> tags = default(Optional<ImmutableArray<string>>), Optional<NameAndVersion> name = default(Optional<NameAndVersion>), Optional<Symbols.Category> category = default(Optional<Symbols.Category>), Optional<TaggedInfo55> info = default(Optional<TaggedInfo55>), Optional<ImmutableHashSet<uint>> participatingElements = default(Optional<ImmutableHashSet<uint>>), Optional<bool> isGeneric = default(Optional<bool>), Optional<bool> sortPinsByX = default(Optional<bool>), Optional<bool> isExplicitlyHidden = default(Optional<bool>), Optional<ImmutableArray<TypeReference>> interfaces = default(Optional<ImmutableArray<TypeReference>>))
        {
            // Each call draws a new identity, so two Create calls with equal arguments still give
            // two distinct elements.
            Optional<uint> identity = Element.NewIdentity();
            // Arguments that are not given take DefaultInstance's values. WithFactory compares
            // against DefaultInstance, whose identity is 0, so any nonzero new identity makes it
            // build a new object instead of returning the shared default.
            return DefaultInstance.WithFactory(
                        serializedId.GetValueOrDefault(DefaultInstance.SerializedId),
                        mergeId.GetValueOrDefault(DefaultInstance.MergeId),
                        touchCount.GetValueOrDefault(DefaultInstance.TouchCount),
                        attributes.GetValueOrDefault(DefaultInstance.Attributes),
                        children.GetValueOrDefault(DefaultInstance.Children),
                        summary.GetValueOrDefault(DefaultInstance.Summary),
                        remarks.GetValueOrDefault(DefaultInstance.Remarks),
                        tags.GetValueOrDefault(DefaultInstance.Tags),
                        name.GetValueOrDefault(DefaultInstance.Name),
                        category.GetValueOrDefault(DefaultInstance.Category),
                        info.GetValueOrDefault(DefaultInstance.Info),
                        participatingElements.GetValueOrDefault(DefaultInstance.ParticipatingElements),
                        isGeneric.GetValueOrDefault(DefaultInstance.IsGeneric),
                        sortPinsByX.GetValueOrDefault(DefaultInstance.SortPinsByX),
                        isExplicitlyHidden.GetValueOrDefault(DefaultInstance.IsExplicitlyHidden),
                        interfaces.GetValueOrDefault(DefaultInstance.Interfaces), identity);
        }
        #endregion

        #region Mutators
        /// <summary>
        /// The cast relies on the base method building its result through the WithCore overrides in
        /// this class. Each of those returns a Patch47 via WithFactory.
        /// </summary>
        public new Patch47 AddAttribute(AttributeData value)
        {
            return (Patch47)base.AddAttribute(value);
        }

        public new Patch47 AddAttributes(IEnumerable<AttributeData> values)
        {
            return (Patch47)base.AddAttributes(values);
        }

        public new Patch47 AddAttributes(params AttributeData[] values)
        {
            return (Patch47)base.AddAttributes(values);
        }

        /// <summary>
        /// Children are handled by the base. If the child array changes, WithFactory drops the
        /// lookup table for the new instance.
        /// </summary>
        public new Patch47 AddChild(Element value)
        {
            return (Patch47)base.AddChild(value);
        }

        public new Patch47 AddChildren(params Element[] values)
        {
            return (Patch47)base.AddChildren(values);
        }

        public new Patch47 AddChildren(IEnumerable<Element> values)
        {
            return (Patch47)base.AddChildren(values);
        }

        /// <summary>
        /// ImmutableArray.Add appends even when an equal reference is already present, so
        /// interfaces can hold duplicates, unlike participating elements.
        /// </summary>
        public Patch47 AddInterface(TypeReference value)
        {
            return With(interfaces: interfaces.Add(value));
        }

        /// <summary>
        /// Each call yields a new array, so the patch is rebuilt even when values is empty.
        /// </summary>
        public Patch47 AddInterfaces(params TypeReference[] values)
        {
            return With(interfaces: interfaces.AddRange(values));
        }

        public Patch47 AddInterfaces(IEnumerable<TypeReference> values)
        {
            return With(interfaces: interfaces.AddRange(values));
        }

        /// <summary>
        /// ImmutableHashSet.Add returns the same set when the id is already present. WithFactory
        /// then sees no change and returns this.
        /// </summary>
        public Patch47 AddParticipatingElement(uint value)
        {
            return With(participatingElements: participatingElements.Add(value));
        }

        /// <summary>
        /// The cast makes the array bind to the IEnumerable&lt;uint&gt; overload of AddRange.
        /// </summary>
        public Patch47 AddParticipatingElements(params uint[] values)
        {
            return With(participatingElements: participatingElements.AddRange((IEnumerable<uint>)values));
        }

        public Patch47 AddParticipatingElements(IEnumerable<uint> values)
        {
            return With(participatingElements: participatingElements.AddRange(values));
        }

        /// <summary>
        /// Tags live in the base. The new modifier hides the base method so callers get a Patch47
        /// back without casting.
        /// </summary>
        public new Patch47 AddTag(string value)
        {
            return (Patch47)base.AddTag(value);
        }

        public new Patch47 AddTags(params string[] values)
        {
            return (Patch47)base.AddTags(values);
        }

        public new Patch47 AddTags(IEnumerable<string> values)
        {
            return (Patch47)base.AddTags(values);
        }

        /// <summary>
        /// Attribute changes run through the element-level WithCore override below.
        /// </summary>
        public new Patch47 RemoveAttribute(AttributeData value)
        {
            return (Patch47)base.RemoveAttribute(value);
        }

        public new Patch47 RemoveAttributes()
        {
            return (Patch47)base.RemoveAttributes();
        }

        public new Patch47 RemoveAttributes(IEnumerable<AttributeData> values)
        {
            return (Patch47)base.RemoveAttributes(values);
        }

        public new Patch47 RemoveAttributes(params AttributeData[] values)
        {
            return (Patch47)base.RemoveAttributes(values);
        }

        public new Patch47 RemoveChild(Element value)
        {
            return (Patch47)base.RemoveChild(value);
        }

        public new Patch47 RemoveChildren(IEnumerable<Element> values)
        {
            return (Patch47)base.RemoveChildren(values);
        }

        public new Patch47 RemoveChildren(params Element[] values)
        {
            return (Patch47)base.RemoveChildren(values);
        }

        /// <summary>
        /// Removing all children also counts as a change of children, so the rebuilt instance
        /// starts without a lookup table.
        /// </summary>
        public new Patch47 RemoveChildren()
        {
            return (Patch47)base.RemoveChildren();
        }

        /// <summary>
        /// ImmutableArray.Remove drops only the first matching entry. When nothing matches it
        /// returns the same array, and the patch comes back unchanged.
        /// </summary>
        public Patch47 RemoveInterface(TypeReference value)
        {
            return With(interfaces: interfaces.Remove(value));
        }

        public Patch47 RemoveInterfaces(IEnumerable<TypeReference> values)
        {
            return With(interfaces: interfaces.RemoveRange(values));
        }

        /// <summary>
        /// Passing null as the comparer makes RemoveRange use the default equality comparer.
        /// </summary>
        public Patch47 RemoveInterfaces(params TypeReference[] values)
        {
            return With(interfaces: interfaces.RemoveRange(values, null));
        }

        public Patch47 RemoveInterfaces()
        {
            return With(interfaces: interfaces.Clear());
        }

        public Patch47 RemoveParticipatingElement(uint value)
        {
            // Removing an id that is not in the set returns the same set, so this returns the same
            // patch.
            return With(participatingElements: participatingElements.Remove(value));
        }

        public Patch47 RemoveParticipatingElements(IEnumerable<uint> values)
        {
            return With(participatingElements: participatingElements.RemoveRange(values));
        }

        public Patch47 RemoveParticipatingElements()
        {
            return With(participatingElements: participatingElements.Clear());
        }

        public Patch47 RemoveParticipatingElements(params uint[] values)
        {
            // The cast makes the array bind to the IEnumerable<uint> overload of RemoveRange.
            return With(participatingElements: participatingElements.RemoveRange((IEnumerable<uint>)values));
        }

        public new Patch47 RemoveTag(string value)
        {
            return (Patch47)base.RemoveTag(value);
        }

        public new Patch47 RemoveTags()
        {
            return (Patch47)base.RemoveTags();
        }

        public new Patch47 RemoveTags(params string[] values)
        {
            return (Patch47)base.RemoveTags(values);
        }

        public new Patch47 RemoveTags(IEnumerable<string> values)
        {
            return (Patch47)base.RemoveTags(values);
        }

        /// <summary>
        /// Only arguments that are actually passed count as changes. An omitted one stays
        /// undefined, and its current value is kept. The call goes through the virtual WithCore, so
        /// a derived type can take over construction.
        /// </summary>
        public Patch47 With(
            Optional<string> serializedId = default(Optional<string>),
            Optional<uint> mergeId = default(Optional<uint>),
            Optional<uint> touchCount = default(Optional<uint>),
            Optional<ImmutableArray<AttributeData>> attributes = default(Optional<ImmutableArray<AttributeData>>),
            Optional<ImmutableArray<Element>> children = default(Optional<ImmutableArray<Element>>),
            Optional<string> summary = default(Optional<string>),
            Optional<string> remarks = default(Optional<string>),
            Optional<ImmutableArray<string>> tags = default(Optional<ImmutableArray<string>>),
            Optional<NameAndVersion> name = default(Optional<NameAndVersion>),
            Optional<Symbols.Category> category = default(Optional<Symbols.Category>),
            Optional<TaggedInfo55> info = default(Optional<TaggedInfo55>),
            Optional<ImmutableHashSet<uint>> participatingElements = default(Optional<ImmutableHashSet<uint>>),
            Optional<bool> isGeneric = default(Optional<bool>),
            Optional<bool> sortPinsByX = default(Optional<bool>),
            Optional<bool> isExplicitlyHidden = default(Optional<bool>),
            Optional<ImmutableArray<TypeReference>> interfaces = default(Optional<ImmutableArray<TypeReference>>))
        {
            return WithCore(serializedId: serializedId, mergeId: mergeId, touchCount: touchCount, attributes: attributes, children: children, summary: summary, remarks: remarks, tags: tags, name: name, category: category, info: info, participatingElements: participatingElements, isGeneric: isGeneric, sortPinsByX: sortPinsByX, isExplicitlyHidden: isExplicitlyHidden, interfaces: interfaces);
        }

        public new Patch47 WithAttributes(IEnumerable<AttributeData> values)
        {
            return (Patch47)base.WithAttributes(values);
        }

        public new Patch47 WithAttributes(params AttributeData[] values)
        {
            return (Patch47)base.WithAttributes(values);
        }

        public new Patch47 WithAttributes(ImmutableArray<AttributeData> value)
        {
            return (Patch47)base.WithAttributes(value);
        }

        /// <summary>
        /// Returns early when the value equals the current category. With would also return this in
        /// that case, so the check only saves the pass over all properties.
        /// </summary>
        public Patch47 WithCategory(Symbols.Category value)
        {
            if (value == category)
                return this;

            return With(category: value);
        }

        public new Patch47 WithChildren(IEnumerable<Element> values)
        {
            return (Patch47)base.WithChildren(values);
        }

        public new Patch47 WithChildren(params Element[] values)
        {
            return (Patch47)base.WithChildren(values);
        }

        public new Patch47 WithChildren(ImmutableArray<Element> value)
        {
            return (Patch47)base.WithChildren(value);
        }

        public Patch47 WithInfo(TaggedInfo55 value)
        {
            if (value == info)
                return this;

            return With(info: value);
        }

        /// <summary>
        /// ResetContents gives the new array from the current one. The cast makes the params array
        /// bind to its IEnumerable overload.
        /// </summary>
        public Patch47 WithInterfaces(params TypeReference[] values)
        {
            return With(interfaces: interfaces.ResetContents((IEnumerable<TypeReference>)values));
        }

        public Patch47 WithInterfaces(ImmutableArray<TypeReference> value)
        {
            // ImmutableArray == compares the underlying array reference. An array built separately
            // with the same items therefore still counts as a change and yields a new instance.
            if (value == interfaces)
                return this;

            return With(interfaces: value);
        }

        public Patch47 WithInterfaces(IEnumerable<TypeReference> values)
        {
            return With(interfaces: interfaces.ResetContents(values));
        }

        public Patch47 WithIsExplicitlyHidden(bool value)
        {
            if (value == isExplicitlyHidden)
                return this;

            return With(isExplicitlyHidden: value);
        }

        public Patch47 WithIsGeneric(bool value)
        {
            if (value == isGeneric)
                return this;

            return With(isGeneric: value);
        }

        /// <summary>
        /// Merge id is an element-level value; the change reaches WithFactory through the
        /// element-level WithCore override.
        /// </summary>
        public new Patch47 WithMergeId(uint value)
        {
            return (Patch47)base.WithMergeId(value);
        }

        public Patch47 WithName(NameAndVersion value)
        {
            if (value == name)
                return this;

            return With(name: value);
        }

        public Patch47 WithParticipatingElements(ImmutableHashSet<uint> value)
        {
            // ImmutableHashSet has no value equality, so this is a reference check. A new set
            // holding the same ids still produces a new Patch47.
            if (value == participatingElements)
                return this;

            return With(participatingElements: value);
        }

        public Patch47 WithParticipatingElements(IEnumerable<uint> values)
        {
            return With(participatingElements: participatingElements.ResetContents(values));
        }

        public Patch47 WithParticipatingElements(params uint[] values)
        {
            // The cast makes the array bind to the IEnumerable<uint> overload of ResetContents.
            return With(participatingElements: participatingElements.ResetContents((IEnumerable<uint>)values));
        }

        public new Patch47 WithRemarks(string value)
        {
            return (Patch47)base.WithRemarks(value);
        }

        public new Patch47 WithSerializedId(string value)
        {
            return (Patch47)base.WithSerializedId(value);
        }

        /// <summary>
        /// Changing the flag changes what the reader would rebuild from the inverted stored key.
        /// False here corresponds to a stored true.
        /// </summary>
        public Patch47 WithSortPinsByX(bool value)
        {
            if (value == sortPinsByX)
                return this;

            return With(sortPinsByX: value);
        }

        public new Patch47 WithSummary(string value)
        {
            return (Patch47)base.WithSummary(value);
        }

        public new Patch47 WithTags(ImmutableArray<string> value)
        {
            return (Patch47)base.WithTags(value);
        }

        public new Patch47 WithTags(IEnumerable<string> values)
        {
            return (Patch47)base.WithTags(values);
        }

        public new Patch47 WithTags(params string[] values)
        {
            return (Patch47)base.WithTags(values);
        }

        /// <summary>
        /// Touch count is passed through like the other element-level values and is compared in
        /// WithFactory like them.
        /// </summary>
        public new Patch47 WithTouchCount(uint value)
        {
            return (Patch47)base.WithTouchCount(value);
        }
        #endregion

        #region Helpers
        /// <summary>
        /// Works like Create, but the caller may supply the identity. A fresh one is drawn only
        /// when identity is undefined.
        /// </summary>
        internal static Patch47 CreateWithIdentity(
            Optional<string> serializedId = default(Optional<string>),
            Optional<uint> mergeId = default(Optional<uint>),
            Optional<uint> touchCount = default(Optional<uint>),
            Optional<ImmutableArray<AttributeData>> attributes = default(Optional<ImmutableArray<AttributeData>>),
            Optional<ImmutableArray<Element>> children = default(Optional<ImmutableArray<Element>>),
            Optional<string> summary = default(Optional<string>),
            Optional<string> remarks = default(Optional<string>),
            Optional<ImmutableArray<string>> tags = default(Optional<ImmutableArray<string>>),
            Optional<NameAndVersion> name = default(Optional<NameAndVersion>),
            Optional<Symbols.Category> category = default(Optional<Symbols.Category>),
            Optional<TaggedInfo55> info = default(Optional<TaggedInfo55>),
            Optional<ImmutableHashSet<uint>> participatingElements = default(Optional<ImmutableHashSet<uint>>),
            Optional<bool> isGeneric = default(Optional<bool>),
            Optional<bool> sortPinsByX = default(Optional<bool>),
            Optional<bool> isExplicitlyHidden = default(Optional<bool>),
            Optional<ImmutableArray<TypeReference>> interfaces = default(Optional<ImmutableArray<TypeReference>>),
            Optional<uint> identity = default(Optional<uint>))
        {
            if (!identity.IsDefined)
                identity = Element.NewIdentity();

            // If the identity passed is 0 and every other value matches the defaults, WithFactory
            // finds no difference and returns the shared DefaultInstance itself.
            return DefaultInstance.WithFactory(
                        serializedId.GetValueOrDefault(DefaultInstance.SerializedId),
                        mergeId.GetValueOrDefault(DefaultInstance.MergeId),
                        touchCount.GetValueOrDefault(DefaultInstance.TouchCount),
                        attributes.GetValueOrDefault(DefaultInstance.Attributes),
                        children.GetValueOrDefault(DefaultInstance.Children),
                        summary.GetValueOrDefault(DefaultInstance.Summary),
                        remarks.GetValueOrDefault(DefaultInstance.Remarks),
                        tags.GetValueOrDefault(DefaultInstance.Tags),
                        name.GetValueOrDefault(DefaultInstance.Name),
                        category.GetValueOrDefault(DefaultInstance.Category),
                        info.GetValueOrDefault(DefaultInstance.Info),
                        participatingElements.GetValueOrDefault(DefaultInstance.ParticipatingElements),
                        isGeneric.GetValueOrDefault(DefaultInstance.IsGeneric),
                        sortPinsByX.GetValueOrDefault(DefaultInstance.SortPinsByX),
                        isExplicitlyHidden.GetValueOrDefault(DefaultInstance.IsExplicitlyHidden),
                        interfaces.GetValueOrDefault(DefaultInstance.Interfaces), identity);
        }

        /// <summary>
        /// Element-level override. It forwards to WithFactory without an identity, so the current
        /// identity is kept and the result is still a Patch47.
        /// </summary>
        protected override Element WithCore(
            Optional<string> serializedId = default(Optional<string>),
            Optional<uint> mergeId = default(Optional<uint>),
            Optional<uint> touchCount = default(Optional<uint>),
            Optional<ImmutableArray<AttributeData>> attributes = default(Optional<ImmutableArray<AttributeData>>))
        {
            return WithFactory(serializedId: serializedId, mergeId: mergeId, touchCount: touchCount, attributes: attributes);
        }

        /// <summary>
        /// Compound-level override. Passing children here lets WithFactory decide whether the
        /// lookup table survives.
        /// </summary>
        protected override Compound WithCore(
            Optional<string> serializedId = default(Optional<string>),
            Optional<uint> mergeId = default(Optional<uint>),
            Optional<uint> touchCount = default(Optional<uint>),
            Optional<ImmutableArray<AttributeData>> attributes = default(Optional<ImmutableArray<AttributeData>>),
            Optional<ImmutableArray<Element>> children = default(Optional<ImmutableArray<Element>>))
        {
            return WithFactory(serializedId: serializedId, mergeId: mergeId, touchCount: touchCount, attributes: attributes, children: children);
        }

        /// <summary>
        /// NodeOrPatch-level override. It carries the summary, remarks and tags on to WithFactory,
        /// which keeps every patch-specific value.
        /// </summary>
        protected override NodeOrPatch WithCore(
            Optional<string> serializedId = default(Optional<string>),
            Optional<uint> mergeId = default(Optional<uint>),
            Optional<uint> touchCount = default(Optional<uint>),
            Optional<ImmutableArray<AttributeData>> attributes = default(Optional<ImmutableArray<AttributeData>>),
            Optional<ImmutableArray<Element>> children = default(Optional<ImmutableArray<Element>>),
            Optional<string> summary = default(Optional<string>),
            Optional<string> remarks = default(Optional<string>),
            Optional<ImmutableArray<string>> tags = default(Optional<ImmutableArray<string>>))
        {
            return WithFactory(serializedId: serializedId, mergeId: mergeId, touchCount: touchCount, attributes: attributes, children: children, summary: summary, remarks: remarks, tags: tags);
        }

        /// <summary>
        /// Patch-level entry used by With. It passes the current Identity explicitly, which
        /// WithFactory treats the same as leaving it out.
        /// </summary>
        protected virtual Patch47 WithCore(
            Optional<string> serializedId = default(Optional<string>),
            Optional<uint> mergeId = default(Optional<uint>),
            Optional<uint> touchCount = default(Optional<uint>),
            Optional<ImmutableArray<AttributeData>> attributes = default(Optional<ImmutableArray<AttributeData>>),
            Optional<ImmutableArray<Element>> children = default(Optional<ImmutableArray<Element>>),
            Optional<string> summary = default(Optional<string>),
            Optional<string> remarks = default(Optional<string>),
            Optional<ImmutableArray<string>> tags = default(Optional<ImmutableArray<string>>),
            Optional<NameAndVersion> name = default(Optional<NameAndVersion>),
            Optional<Symbols.Category> category = default(Optional<Symbols.Category>),
            Optional<TaggedInfo55> info = default(Optional<TaggedInfo55>),
            Optional<ImmutableHashSet<uint>> participatingElements = default(Optional<ImmutableHashSet<uint>>),
            Optional<bool> isGeneric = default(Optional<bool>),
            Optional<bool> sortPinsByX = default(Optional<bool>),
            Optional<bool> isExplicitlyHidden = default(Optional<bool>),
            Optional<ImmutableArray<TypeReference>> interfaces = default(Optional<ImmutableArray<TypeReference>>))
        {
            return WithFactory(serializedId: serializedId, mergeId: mergeId, touchCount: touchCount, attributes: attributes, children: children, summary: summary, remarks: remarks, tags: tags, name: name, category: category, info: info, participatingElements: participatingElements, isGeneric: isGeneric, sortPinsByX: sortPinsByX, isExplicitlyHidden: isExplicitlyHidden, interfaces: interfaces, identity: Identity);
        }

        /// <summary>
        /// Sets the collection fields to their Empty instances, because a default ImmutableArray is
        /// uninitialized and most of its members throw. SortPinsByX is set to true to match the
        /// reader's fallback. Strings, ids, Name, Category and the other flags keep their zero
        /// values.
        /// </summary>
        private static void CreateDefaultTemplate(ref Patch47.Template template)
        {
            template.Attributes = ImmutableArray<AttributeData>.Empty;
            template.Children = ImmutableArray<Element>.Empty;
            template.Info = TaggedInfo55.Empty;
            template.ParticipatingElements = ImmutableHashSet<uint>.Empty;
            template.Interfaces = ImmutableArray<TypeReference>.Empty;
            template.Tags = ImmutableArray<string>.Empty;
            template.SortPinsByX = true;
        }

        /// <summary>
        /// Builds the shared default with identity 0 and skipValidation true, so EnsureSerializedId
        /// does not run for it while its serialized id is null.
        /// </summary>
        private static Patch47 GetDefaultTemplate()
        {
            var template = new Template();
            CreateDefaultTemplate(ref template);
            return new Patch47(
                           0U,
                            template.SerializedId,
                            template.MergeId,
                            template.TouchCount,
                            template.Attributes,
                            template.Children,
                            template.Summary,
                            template.Remarks,
                            template.Tags,
                            template.Name,
                            template.Category,
                            template.Info,
                            template.ParticipatingElements,
                            template.IsGeneric,
                            template.SortPinsByX,
                            template.IsExplicitlyHidden,
                            template.Interfaces,
                            skipValidation: true,
                            lookupTable: default(Optional<ImmutableDictionary<uint, KeyValuePair<Element, uint>>>));
        }

        /// <summary>
        /// Validation consists of EnsureSerializedId. The constructor runs it for every instance
        /// built with skipValidation false.
        /// </summary>
        private void Validate()
        {
            this.EnsureSerializedId();
        }

        /// <summary>
        /// Central copy-on-write step for every mutator and factory. Each parameter is an Optional,
        /// and an undefined one means "keep the current value". When no defined value differs, the
        /// same instance comes back, so an edit that changes nothing allocates nothing and keeps
        /// reference equality.
        /// </summary>
        private Patch47 WithFactory(
            Optional<string> serializedId = default(Optional<string>),
            Optional<uint> mergeId = default(Optional<uint>),
            Optional<uint> touchCount = default(Optional<uint>),
            Optional<ImmutableArray<AttributeData>> attributes = default(Optional<ImmutableArray<AttributeData>>),
            Optional<ImmutableArray<Element>> children = default(Optional<ImmutableArray<Element>>),
            Optional<string> summary = default(Optional<string>),
            Optional<string> remarks = default(Optional<string>),
            Optional<ImmutableArray<string>> tags = default(Optional<ImmutableArray<string>>),
            Optional<NameAndVersion> name = default(Optional<NameAndVersion>),
            Optional<Symbols.Category> category = default(Optional<Symbols.Category>),
            Optional<TaggedInfo55> info = default(Optional<TaggedInfo55>),
            Optional<ImmutableHashSet<uint>> participatingElements = default(Optional<ImmutableHashSet<uint>>),
            Optional<bool> isGeneric = default(Optional<bool>),
            Optional<bool> sortPinsByX = default(Optional<bool>),
            Optional<bool> isExplicitlyHidden = default(Optional<bool>),
            Optional<ImmutableArray<TypeReference>> interfaces = default(Optional<ImmutableArray<TypeReference>>),
            Optional<uint> identity = default(Optional<uint>))
        {
            // The comparisons use each type's == operator. For the immutable collections that is a
            // reference check, so a new collection object counts as a difference even if its
            // contents are equal.
            if ((identity.IsDefined && identity.Value != Identity) ||
               (serializedId.IsDefined && serializedId.Value != SerializedId) ||
               (mergeId.IsDefined && mergeId.Value != MergeId) ||
               (touchCount.IsDefined && touchCount.Value != TouchCount) ||
               (attributes.IsDefined && attributes.Value != Attributes) ||
               (children.IsDefined && children.Value != Children) ||
               (summary.IsDefined && summary.Value != Summary) ||
               (remarks.IsDefined && remarks.Value != Remarks) ||
               (tags.IsDefined && tags.Value != Tags) ||
               (name.IsDefined && name.Value != Name) ||
               (category.IsDefined && category.Value != Category) ||
               (info.IsDefined && info.Value != Info) ||
               (participatingElements.IsDefined && participatingElements.Value != ParticipatingElements) ||
               (isGeneric.IsDefined && isGeneric.Value != IsGeneric) ||
               (sortPinsByX.IsDefined && sortPinsByX.Value != SortPinsByX) ||
               (isExplicitlyHidden.IsDefined && isExplicitlyHidden.Value != IsExplicitlyHidden) ||
                interfaces.IsDefined && interfaces.Value != Interfaces)
            {
                // The check above only decides whether to rebuild. Here every value is merged,
                // taking the supplied value when defined and the current one otherwise.
                var newIdentity = identity.GetValueOrDefault(Identity);
                var newSerializedId = serializedId.GetValueOrDefault(SerializedId);
                var newMergeId = mergeId.GetValueOrDefault(MergeId);
                var newTouchCount = touchCount.GetValueOrDefault(TouchCount);
                var newAttributes = attributes.GetValueOrDefault(Attributes);
                var newChildren = children.GetValueOrDefault(Children);
                var newSummary = summary.GetValueOrDefault(Summary);
                var newRemarks = remarks.GetValueOrDefault(Remarks);
                var newTags = tags.GetValueOrDefault(Tags);
                var newName = name.GetValueOrDefault(Name);
                var newCategory = category.GetValueOrDefault(Category);
                var newInfo = info.GetValueOrDefault(Info);
                var newParticipatingElements = participatingElements.GetValueOrDefault(ParticipatingElements);
                var newIsGeneric = isGeneric.GetValueOrDefault(IsGeneric);
                var newSortPinsByX = sortPinsByX.GetValueOrDefault(SortPinsByX);
                var newIsExplicitlyHidden = isExplicitlyHidden.GetValueOrDefault(IsExplicitlyHidden);
                var newInterfaces = interfaces.GetValueOrDefault(Interfaces);
                // Every rebuilt instance is validated, unlike the default template.
                bool newSkipValidation = false;
                Optional<ImmutableDictionary<uint, KeyValuePair<Element, uint>>> newLookupTable;
                // The lookup table belongs to the current children, so it is dropped when they
                // change and carried over otherwise. For example, With(isGeneric: true) on a patch
                // whose IsGeneric is false keeps both the identity and the table, while
                // With(children: newArray) with a different array starts with no table.
                if (children.IsDefined && children.Value != Children)
                    newLookupTable = default(Optional<ImmutableDictionary<uint, KeyValuePair<Element, uint>>>);
                else
                    newLookupTable = Optional.For(lookupTable);

                return new Patch47(newIdentity, newSerializedId, newMergeId, newTouchCount, newAttributes, newChildren, newSummary, newRemarks, newTags, newName, newCategory, newInfo, newParticipatingElements, newIsGeneric, newSortPinsByX, newIsExplicitlyHidden, newInterfaces, newSkipValidation, newLookupTable);
            }

            // Nothing differs, so this is returned, letting callers detect a real change by
            // comparing references.
            return this;
        }

        /// <summary>
        /// Shared instance that Create and CreateWithIdentity start from; the attribute hides it
        /// from the debugger's view.
        /// </summary>
        [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
        private static readonly Patch47 DefaultInstance = GetDefaultTemplate();
        #endregion

        #region Subtypes
        /// <summary>
        /// Value bag for defaults, filled by CreateDefaultTemplate and read by GetDefaultTemplate.
        /// The new modifier hides a Template member inherited from a base type.
        /// </summary>
        private new struct Template
        {

            internal ImmutableArray<AttributeData> Attributes;

            internal VL.Lang.Symbols.Category Category;

            internal ImmutableArray<Element> Children;

            internal TaggedInfo55 Info;

            internal ImmutableArray<TypeReference> Interfaces;

            internal bool IsExplicitlyHidden;

            internal bool IsGeneric;

            internal uint MergeId;

            internal NameAndVersion Name;

            internal ImmutableHashSet<uint> ParticipatingElements;

            internal string Remarks;

            internal string SerializedId;

            internal bool SortPinsByX;

            internal string Summary;

            internal ImmutableArray<string> Tags;

            internal uint TouchCount;
        }
        #endregion
    }
}
