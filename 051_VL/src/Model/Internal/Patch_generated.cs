/*
 * Patch is immutable: a shared DefaultInstance seeds the Create factories, and every property
 * change runs through WithCore into WithFactory. WithFactory returns the same instance when no
 * given value differs and otherwise builds a new one, keeping the identity unless another is
 * supplied. The typed With, Add and Remove helpers either call the base class and cast the result
 * back, or build a new collection and pass it to With. DiffProperties reports which Patch
 * properties differ between two instances, and Validate runs on every instance except the default
 * one.
 */
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using ImmutableObjectGraph;
using VL.Lang.Symbols;
using VL.Model.Serialization;

namespace VL.Model.Internal
{
    #pragma warning disable 1591
    
    partial class Patch : IEditableTaggedInfo<Patch>
    {
        /// <summary>
        /// Built once during type initialization with identity 0 and validation skipped, so no
        /// serialized id is ensured for it; Create and CreateWithIdentity take their fallback
        /// values from it.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private static readonly Patch DefaultInstance = GetDefaultTemplate();

        /// <summary>
        /// Each call draws a new identity from Element.NewIdentity and runs validation; the lookup
        /// table starts out null.
        /// </summary>
        [Obsolete("This constructor for use with deserializers only. Use the static Create factory method instead.")]
        public Patch(
            string SerializedId,
            uint MergeId,
            uint TouchCount,
            ImmutableArray<AttributeData> Attributes,
            ImmutableArray<Element> Children,
            string Summary,
            string Remarks,
            ImmutableArray<string> Tags,
            ImmutableHashSet<uint> ParticipatingElements,
            bool IsGeneric,
            ImmutableArray<string> ExplicitTypeParameters,
            bool SortPinsByX,
            bool IsDebug,
            NameAndVersion Name)
            : this(
                Element.NewIdentity(),
                SerializedId,
                MergeId,
                TouchCount,
                Attributes,
                Children,
                Summary,
                Remarks,
                Tags,
                ParticipatingElements,
                IsGeneric,
                ExplicitTypeParameters,
                SortPinsByX,
                IsDebug,
                Name,
                skipValidation: false,
                lookupTable: (ImmutableDictionary<uint, KeyValuePair<Element, uint>>)null)
        {
        }

        /// <summary>
        /// All fields are assigned before Validate runs, so EnsureSerializedId sees a complete
        /// object; of the callers shown, only GetDefaultTemplate passes skipValidation true.
        /// </summary>
        protected Patch(
            uint identity,
            string serializedId,
            uint mergeId,
            uint touchCount,
            ImmutableArray<AttributeData> attributes,
            ImmutableArray<Element> children,
            string summary,
            string remarks,
            ImmutableArray<string> tags,
            ImmutableHashSet<uint> participatingElements,
            bool isGeneric,
            ImmutableArray<string> explicitTypeParameters,
            bool sortPinsByX,
            bool isDebug,
            NameAndVersion name,
            bool skipValidation,
            Optional<ImmutableDictionary<uint, KeyValuePair<Element, uint>>> lookupTable)
            : base(identity, serializedId, mergeId, touchCount, attributes, children, summary, remarks, tags, skipValidation, lookupTable)
        {
            this.participatingElements = participatingElements;
            this.isGeneric = isGeneric;
            this.explicitTypeParameters = explicitTypeParameters;
            this.sortPinsByX = sortPinsByX;
            this.isDebug = isDebug;
            this.name = name;
            if (!skipValidation)
            {
                Validate();
            }
        }

        public ImmutableArray<string> ExplicitTypeParameters => explicitTypeParameters;

        public bool IsDebug => isDebug;

        public bool IsGeneric => isGeneric;

        public NameAndVersion Name => name;

        /// <summary>
        /// Returned as stored; because the set is immutable, holders of it cannot change this patch
        /// through it.
        /// </summary>
        public ImmutableHashSet<uint> ParticipatingElements => participatingElements;

        public bool SortPinsByX => sortPinsByX;

        /// <summary>
        /// Each argument left unset falls back to DefaultInstance's value, so Create() with no
        /// arguments yields empty collections, SortPinsByX true, false flags, null strings and a
        /// default name. The identity comes from Element.NewIdentity and is handed with the other
        /// values to WithFactory on DefaultInstance.
        /// </summary>
        public static Patch Create(
            Optional<string> serializedId = default,
            Optional<uint> mergeId = default,
            Optional<uint> touchCount = default,
            Optional<ImmutableArray<AttributeData>> attributes = default,
            Optional<ImmutableArray<Element>> children = default,
            Optional<string> summary = default,
            Optional<string> remarks = default,
            Optional<ImmutableArray<string>> tags = default,
            Optional<ImmutableHashSet<uint>> participatingElements = default,
            Optional<bool> isGeneric = default,
            Optional<ImmutableArray<string>> explicitTypeParameters = default,
            Optional<bool> sortPinsByX = default,
            Optional<bool> isDebug = default,
            Optional<NameAndVersion> name = default)
        {
            var newIdentity = Optional.For(Element.NewIdentity());
            
            return DefaultInstance.WithFactory(
                serializedId: Optional.For(serializedId.GetValueOrDefault(DefaultInstance.SerializedId)),
                mergeId: Optional.For(mergeId.GetValueOrDefault(DefaultInstance.MergeId)),
                touchCount: Optional.For(touchCount.GetValueOrDefault(DefaultInstance.TouchCount)),
                attributes: Optional.For(attributes.GetValueOrDefault(DefaultInstance.Attributes)),
                children: Optional.For(children.GetValueOrDefault(DefaultInstance.Children)),
                summary: Optional.For(summary.GetValueOrDefault(DefaultInstance.Summary)),
                remarks: Optional.For(remarks.GetValueOrDefault(DefaultInstance.Remarks)),
                tags: Optional.For(tags.GetValueOrDefault(DefaultInstance.Tags)),
                participatingElements: Optional.For(participatingElements.GetValueOrDefault(DefaultInstance.ParticipatingElements)),
                isGeneric: Optional.For(isGeneric.GetValueOrDefault(DefaultInstance.IsGeneric)),
                explicitTypeParameters: Optional.For(explicitTypeParameters.GetValueOrDefault(DefaultInstance.ExplicitTypeParameters)),
                sortPinsByX: Optional.For(sortPinsByX.GetValueOrDefault(DefaultInstance.SortPinsByX)),
                isDebug: Optional.For(isDebug.GetValueOrDefault(DefaultInstance.IsDebug)),
                name: Optional.For(name.GetValueOrDefault(DefaultInstance.Name)),
                identity: newIdentity);
        }

        /// <summary>
        /// Same as Create, except that a caller-supplied identity is kept and a new one is drawn
        /// only when identity is left undefined.
        /// </summary>
        internal static Patch CreateWithIdentity(
            Optional<string> serializedId = default,
            Optional<uint> mergeId = default,
            Optional<uint> touchCount = default,
            Optional<ImmutableArray<AttributeData>> attributes = default,
            Optional<ImmutableArray<Element>> children = default,
            Optional<string> summary = default,
            Optional<string> remarks = default,
            Optional<ImmutableArray<string>> tags = default,
            Optional<ImmutableHashSet<uint>> participatingElements = default,
            Optional<bool> isGeneric = default,
            Optional<ImmutableArray<string>> explicitTypeParameters = default,
            Optional<bool> sortPinsByX = default,
            Optional<bool> isDebug = default,
            Optional<NameAndVersion> name = default,
            Optional<uint> identity = default)
        {
            if (!identity.IsDefined)
            {
                identity = Element.NewIdentity();
            }

            return DefaultInstance.WithFactory(
                serializedId: Optional.For(serializedId.GetValueOrDefault(DefaultInstance.SerializedId)),
                mergeId: Optional.For(mergeId.GetValueOrDefault(DefaultInstance.MergeId)),
                touchCount: Optional.For(touchCount.GetValueOrDefault(DefaultInstance.TouchCount)),
                attributes: Optional.For(attributes.GetValueOrDefault(DefaultInstance.Attributes)),
                children: Optional.For(children.GetValueOrDefault(DefaultInstance.Children)),
                summary: Optional.For(summary.GetValueOrDefault(DefaultInstance.Summary)),
                remarks: Optional.For(remarks.GetValueOrDefault(DefaultInstance.Remarks)),
                tags: Optional.For(tags.GetValueOrDefault(DefaultInstance.Tags)),
                participatingElements: Optional.For(participatingElements.GetValueOrDefault(DefaultInstance.ParticipatingElements)),
                isGeneric: Optional.For(isGeneric.GetValueOrDefault(DefaultInstance.IsGeneric)),
                explicitTypeParameters: Optional.For(explicitTypeParameters.GetValueOrDefault(DefaultInstance.ExplicitTypeParameters)),
                sortPinsByX: Optional.For(sortPinsByX.GetValueOrDefault(DefaultInstance.SortPinsByX)),
                isDebug: Optional.For(isDebug.GetValueOrDefault(DefaultInstance.IsDebug)),
                name: Optional.For(name.GetValueOrDefault(DefaultInstance.Name)),
                identity: identity);
        }

        /// <summary>
        /// Unset arguments keep this patch's current values, and WithCore keeps the identity; going
        /// through the virtual WithCore lets an override in a derived type take part.
        /// </summary>
        public Patch With(
            Optional<string> serializedId = default,
            Optional<uint> mergeId = default,
            Optional<uint> touchCount = default,
            Optional<ImmutableArray<AttributeData>> attributes = default,
            Optional<ImmutableArray<Element>> children = default,
            Optional<string> summary = default,
            Optional<string> remarks = default,
            Optional<ImmutableArray<string>> tags = default,
            Optional<ImmutableHashSet<uint>> participatingElements = default,
            Optional<bool> isGeneric = default,
            Optional<ImmutableArray<string>> explicitTypeParameters = default,
            Optional<bool> sortPinsByX = default,
            Optional<bool> isDebug = default,
            Optional<NameAndVersion> name = default)
        {
            return WithCore(
                serializedId,
                mergeId,
                touchCount,
                attributes,
                children,
                summary,
                remarks,
                tags,
                participatingElements,
                isGeneric,
                explicitTypeParameters,
                sortPinsByX,
                isDebug,
                name);
        }

        /// <summary>
        /// The cast back to Patch holds as long as the base method builds its result through the
        /// WithCore overrides below, each of which returns a Patch from WithFactory.
        /// </summary>
        public Patch WithSerializedId(string value)
        {
            return (Patch)base.WithSerializedId(value);
        }

        public Patch WithMergeId(uint value)
        {
            return (Patch)base.WithMergeId(value);
        }

        public Patch WithTouchCount(uint value)
        {
            return (Patch)base.WithTouchCount(value);
        }

        public Patch WithSummary(string value)
        {
            return (Patch)base.WithSummary(value);
        }

        public Patch WithRemarks(string value)
        {
            return (Patch)base.WithRemarks(value);
        }

        /// <summary>
        /// Replacing the children with a different array makes WithFactory drop the cached lookup
        /// table for the new instance.
        /// </summary>
        public Patch WithChildren(ImmutableArray<Element> value)
        {
            return (Patch)base.WithChildren(value);
        }

        public Patch WithChildren(params Element[] values)
        {
            return (Patch)base.WithChildren(values);
        }

        public Patch WithChildren(IEnumerable<Element> values)
        {
            return (Patch)base.WithChildren(values);
        }

        public Patch AddChildren(params Element[] values)
        {
            return (Patch)base.AddChildren(values);
        }

        public Patch AddChildren(IEnumerable<Element> values)
        {
            return (Patch)base.AddChildren(values);
        }

        /// <summary>
        /// The patch is immutable, so the result must be kept; Create and CreatePins reassign their
        /// patch after every AddChild.
        /// </summary>
        public Patch AddChild(Element value)
        {
            return (Patch)base.AddChild(value);
        }

        public Patch RemoveChildren()
        {
            return (Patch)base.RemoveChildren();
        }

        public Patch RemoveChildren(params Element[] values)
        {
            return (Patch)base.RemoveChildren(values);
        }

        public Patch RemoveChildren(IEnumerable<Element> values)
        {
            return (Patch)base.RemoveChildren(values);
        }

        public Patch RemoveChild(Element value)
        {
            return (Patch)base.RemoveChild(value);
        }

        public Patch WithAttributes(ImmutableArray<AttributeData> value)
        {
            return (Patch)base.WithAttributes(value);
        }

        public Patch WithAttributes(params AttributeData[] values)
        {
            return (Patch)base.WithAttributes(values);
        }

        public Patch WithAttributes(IEnumerable<AttributeData> values)
        {
            return (Patch)base.WithAttributes(values);
        }

        public Patch AddAttributes(params AttributeData[] values)
        {
            return (Patch)base.AddAttributes(values);
        }

        public Patch AddAttributes(IEnumerable<AttributeData> values)
        {
            return (Patch)base.AddAttributes(values);
        }

        public Patch AddAttribute(AttributeData value)
        {
            return (Patch)base.AddAttribute(value);
        }

        public Patch RemoveAttributes()
        {
            return (Patch)base.RemoveAttributes();
        }

        public Patch RemoveAttributes(params AttributeData[] values)
        {
            return (Patch)base.RemoveAttributes(values);
        }

        public Patch RemoveAttributes(IEnumerable<AttributeData> values)
        {
            return (Patch)base.RemoveAttributes(values);
        }

        public Patch RemoveAttribute(AttributeData value)
        {
            return (Patch)base.RemoveAttribute(value);
        }

        public Patch WithTags(ImmutableArray<string> value)
        {
            return (Patch)base.WithTags(value);
        }

        public Patch WithTags(params string[] values)
        {
            return (Patch)base.WithTags(values);
        }

        public Patch WithTags(IEnumerable<string> values)
        {
            return (Patch)base.WithTags(values);
        }

        public Patch AddTags(params string[] values)
        {
            return (Patch)base.AddTags(values);
        }

        public Patch AddTags(IEnumerable<string> values)
        {
            return (Patch)base.AddTags(values);
        }

        public Patch AddTag(string value)
        {
            return (Patch)base.AddTag(value);
        }

        public Patch RemoveTags()
        {
            return (Patch)base.RemoveTags();
        }

        public Patch RemoveTags(params string[] values)
        {
            return (Patch)base.RemoveTags(values);
        }

        public Patch RemoveTags(IEnumerable<string> values)
        {
            return (Patch)base.RemoveTags(values);
        }

        public Patch RemoveTag(string value)
        {
            return (Patch)base.RemoveTag(value);
        }

        /// <summary>
        /// ImmutableHashSet is a class, so == compares references. A different set holding the same
        /// ids still yields a new patch, while passing the current set returns this unchanged.
        /// </summary>
        public Patch WithParticipatingElements(ImmutableHashSet<uint> value)
        {
            if (value == participatingElements)
            {
                return this;
            }

            return With(participatingElements: Optional.For(value));
        }

        /// <summary>
        /// The new set reaches With through Optional's implicit conversion, and With keeps every
        /// other property.
        /// </summary>
        public Patch WithParticipatingElements(params uint[] values)
        {
            return With(participatingElements: participatingElements.ResetContents(values));
        }

        public Patch WithParticipatingElements(IEnumerable<uint> values)
        {
            return With(participatingElements: participatingElements.ResetContents(values));
        }

        /// <summary>
        /// Set semantics apply: ids already present, or repeated in values, are stored once.
        /// </summary>
        public Patch AddParticipatingElements(params uint[] values)
        {
            return With(participatingElements: participatingElements.AddRange(values));
        }

        public Patch AddParticipatingElements(IEnumerable<uint> values)
        {
            return With(participatingElements: participatingElements.AddRange(values));
        }

        /// <summary>
        /// ImmutableHashSet.Add returns the same set when the id is already present. WithFactory
        /// then sees no change, so adding id 5 to a patch that already holds 5 returns that patch
        /// itself.
        /// </summary>
        public Patch AddParticipatingElement(uint value)
        {
            return With(participatingElements: participatingElements.Add(value));
        }

        /// <summary>
        /// Clearing gives an empty set, and With builds a new patch whenever that set is a
        /// different instance from the current one.
        /// </summary>
        public Patch RemoveParticipatingElements()
        {
            return With(participatingElements: participatingElements.Clear());
        }

        public Patch RemoveParticipatingElements(params uint[] values)
        {
            return With(participatingElements: participatingElements.RemoveRange(values));
        }

        public Patch RemoveParticipatingElements(IEnumerable<uint> values)
        {
            return With(participatingElements: participatingElements.RemoveRange(values));
        }

        /// <summary>
        /// Removing an id that is not in the set leaves the set instance unchanged, so the same
        /// patch comes back.
        /// </summary>
        public Patch RemoveParticipatingElement(uint value)
        {
            return With(participatingElements: participatingElements.Remove(value));
        }

        /// <summary>
        /// Returns this when the flag already matches, so repeated calls with the same value
        /// allocate nothing.
        /// </summary>
        public Patch WithIsGeneric(bool value)
        {
            if (value == isGeneric)
            {
                return this;
            }

            return With(isGeneric: Optional.For(value));
        }

        /// <summary>
        /// ImmutableArray == compares the underlying array references, so an array with equal
        /// strings but a different backing array still counts as a change.
        /// </summary>
        public Patch WithExplicitTypeParameters(ImmutableArray<string> value)
        {
            if (value == explicitTypeParameters)
            {
                return this;
            }

            return With(explicitTypeParameters: Optional.For(value));
        }

        public Patch WithExplicitTypeParameters(params string[] values)
        {
            return With(explicitTypeParameters: explicitTypeParameters.ResetContents(values));
        }

        public Patch WithExplicitTypeParameters(IEnumerable<string> values)
        {
            return With(explicitTypeParameters: explicitTypeParameters.ResetContents(values));
        }

        /// <summary>
        /// Unlike participating elements, type parameter names are an ordered array: AddRange
        /// appends at the end and keeps duplicates, so adding T to [T] gives [T, T].
        /// </summary>
        public Patch AddExplicitTypeParameters(params string[] values)
        {
            return With(explicitTypeParameters: explicitTypeParameters.AddRange(values));
        }

        public Patch AddExplicitTypeParameters(IEnumerable<string> values)
        {
            return With(explicitTypeParameters: explicitTypeParameters.AddRange(values));
        }

        public Patch AddExplicitTypeParameter(string value)
        {
            return With(explicitTypeParameters: explicitTypeParameters.Add(value));
        }

        public Patch RemoveExplicitTypeParameters()
        {
            return With(explicitTypeParameters: explicitTypeParameters.Clear());
        }

        public Patch RemoveExplicitTypeParameters(params string[] values)
        {
            return With(explicitTypeParameters: explicitTypeParameters.RemoveRange(values));
        }

        public Patch RemoveExplicitTypeParameters(IEnumerable<string> values)
        {
            return With(explicitTypeParameters: explicitTypeParameters.RemoveRange(values));
        }

        /// <summary>
        /// Removes only the first occurrence, so removing T from [T, U, T] gives [U, T]. A missing
        /// name leaves the array unchanged, and the same patch comes back.
        /// </summary>
        public Patch RemoveExplicitTypeParameter(string value)
        {
            return With(explicitTypeParameters: explicitTypeParameters.Remove(value));
        }

        /// <summary>
        /// SortPinsByX defaults to true, so on a fresh patch passing true returns the same
        /// instance.
        /// </summary>
        public Patch WithSortPinsByX(bool value)
        {
            if (value == sortPinsByX)
            {
                return this;
            }

            return With(sortPinsByX: Optional.For(value));
        }

        public Patch WithIsDebug(bool value)
        {
            if (value == isDebug)
            {
                return this;
            }

            return With(isDebug: Optional.For(value));
        }

        /// <summary>
        /// Compared with NameAndVersion's == operator; an equal name returns this.
        /// </summary>
        public Patch WithName(NameAndVersion value)
        {
            if (value == name)
            {
                return this;
            }

            return With(name: Optional.For(value));
        }

        /// <summary>
        /// Starts from the base flags and adds one flag for each Patch property that differs. When
        /// other is not a Patch, or is this very instance, only the base result is returned.
        /// Collections are compared by reference, so a rebuilt set holding the same ids is still
        /// reported as a ParticipatingElements change.
        /// </summary>
        protected override ElementChangedProperties DiffProperties(Element other)
        {
            var changed = base.DiffProperties(other);

            if (other is Patch casted && !ReferenceEquals(other, this))
            {
                if (ParticipatingElements != casted.ParticipatingElements)
                    changed |= ElementChangedProperties.ParticipatingElements;
                if (IsGeneric != casted.IsGeneric)
                    changed |= ElementChangedProperties.IsGeneric;
                if (ExplicitTypeParameters != casted.ExplicitTypeParameters)
                    changed |= ElementChangedProperties.ExplicitTypeParameters;
                if (SortPinsByX != casted.SortPinsByX)
                    changed |= ElementChangedProperties.SortPinsByX;
                if (IsDebug != casted.IsDebug)
                    changed |= ElementChangedProperties.IsDebug;
                if (Name != casted.Name)
                    changed |= ElementChangedProperties.Name;
            }
            
            return changed;
        }

        /// <summary>
        /// Base-level overrides forward only the parameters that level knows, so every
        /// Patch-specific property and the identity keep their current values inside WithFactory.
        /// The result is a Patch, which the typed wrappers above cast back.
        /// </summary>
        protected override Element WithCore(
            Optional<string> serializedId = default,
            Optional<uint> mergeId = default,
            Optional<uint> touchCount = default,
            Optional<ImmutableArray<AttributeData>> attributes = default)
        {
            return WithFactory(
                serializedId: serializedId,
                mergeId: mergeId,
                touchCount: touchCount,
                attributes: attributes);
        }

        /// <summary>
        /// Same forwarding with children added; a different children array also discards the lookup
        /// table.
        /// </summary>
        protected override Compound WithCore(
            Optional<string> serializedId = default,
            Optional<uint> mergeId = default,
            Optional<uint> touchCount = default,
            Optional<ImmutableArray<AttributeData>> attributes = default,
            Optional<ImmutableArray<Element>> children = default)
        {
            return WithFactory(
                serializedId: serializedId,
                mergeId: mergeId,
                touchCount: touchCount,
                attributes: attributes,
                children: children);
        }

        /// <summary>
        /// Adds summary, remarks and tags to the forwarded set; the Patch-specific properties stay
        /// as they are.
        /// </summary>
        protected override NodeOrPatch WithCore(
            Optional<string> serializedId = default,
            Optional<uint> mergeId = default,
            Optional<uint> touchCount = default,
            Optional<ImmutableArray<AttributeData>> attributes = default,
            Optional<ImmutableArray<Element>> children = default,
            Optional<string> summary = default,
            Optional<string> remarks = default,
            Optional<ImmutableArray<string>> tags = default)
        {
            return WithFactory(
                serializedId: serializedId,
                mergeId: mergeId,
                touchCount: touchCount,
                attributes: attributes,
                children: children,
                summary: summary,
                remarks: remarks,
                tags: tags);
        }

        /// <summary>
        /// Passes the current Identity explicitly, so every change made through With or the typed
        /// helpers keeps the patch's identity; only the factories supply another.
        /// </summary>
        protected virtual Patch WithCore(
            Optional<string> serializedId = default,
            Optional<uint> mergeId = default,
            Optional<uint> touchCount = default,
            Optional<ImmutableArray<AttributeData>> attributes = default,
            Optional<ImmutableArray<Element>> children = default,
            Optional<string> summary = default,
            Optional<string> remarks = default,
            Optional<ImmutableArray<string>> tags = default,
            Optional<ImmutableHashSet<uint>> participatingElements = default,
            Optional<bool> isGeneric = default,
            Optional<ImmutableArray<string>> explicitTypeParameters = default,
            Optional<bool> sortPinsByX = default,
            Optional<bool> isDebug = default,
            Optional<NameAndVersion> name = default)
        {
            return WithFactory(
                serializedId,
                mergeId,
                touchCount,
                attributes,
                children,
                summary,
                remarks,
                tags,
                participatingElements,
                isGeneric,
                explicitTypeParameters,
                sortPinsByX,
                isDebug,
                name,
                identity: Optional.For(Identity));
        }

        /// <summary>
        /// Returns this when every defined argument equals the current value; otherwise it builds a
        /// new Patch in which each undefined argument keeps the current value. Equality follows
        /// each type's != operator: by value for uint, bool and string, and by reference for the
        /// immutable collections. Example: WithIsDebug(true) on a patch with IsDebug false passes
        /// only isDebug, so all other values, the identity and the lookup table carry across.
        /// </summary>
        private Patch WithFactory(
            Optional<string> serializedId = default,
            Optional<uint> mergeId = default,
            Optional<uint> touchCount = default,
            Optional<ImmutableArray<AttributeData>> attributes = default,
            Optional<ImmutableArray<Element>> children = default,
            Optional<string> summary = default,
            Optional<string> remarks = default,
            Optional<ImmutableArray<string>> tags = default,
            Optional<ImmutableHashSet<uint>> participatingElements = default,
            Optional<bool> isGeneric = default,
            Optional<ImmutableArray<string>> explicitTypeParameters = default,
            Optional<bool> sortPinsByX = default,
            Optional<bool> isDebug = default,
            Optional<NameAndVersion> name = default,
            Optional<uint> identity = default)
        {
            // Any single defined argument that differs is enough to build a new instance;
            // arguments left undefined never trigger one.
            if ((identity.IsDefined && identity.Value != Identity)
                || (serializedId.IsDefined && serializedId.Value != SerializedId)
                || (mergeId.IsDefined && mergeId.Value != MergeId)
                || (touchCount.IsDefined && touchCount.Value != TouchCount)
                || (attributes.IsDefined && attributes.Value != Attributes)
                || (children.IsDefined && children.Value != Children)
                || (summary.IsDefined && summary.Value != Summary)
                || (remarks.IsDefined && remarks.Value != Remarks)
                || (tags.IsDefined && tags.Value != Tags)
                || (participatingElements.IsDefined && participatingElements.Value != ParticipatingElements)
                || (isGeneric.IsDefined && isGeneric.Value != IsGeneric)
                || (explicitTypeParameters.IsDefined && explicitTypeParameters.Value != ExplicitTypeParameters)
                || (sortPinsByX.IsDefined && sortPinsByX.Value != SortPinsByX)
                || (isDebug.IsDefined && isDebug.Value != IsDebug)
                || (name.IsDefined && name.Value != Name))
            {
                var newIdentity = identity.GetValueOrDefault(Identity);
                var newSerializedId = serializedId.GetValueOrDefault(SerializedId);
                var newMergeId = mergeId.GetValueOrDefault(MergeId);
                var newTouchCount = touchCount.GetValueOrDefault(TouchCount);
                var newAttributes = attributes.GetValueOrDefault(Attributes);
                var newChildren = children.GetValueOrDefault(Children);
                var newSummary = summary.GetValueOrDefault(Summary);
                var newRemarks = remarks.GetValueOrDefault(Remarks);
                var newTags = tags.GetValueOrDefault(Tags);
                var newParticipatingElements = participatingElements.GetValueOrDefault(ParticipatingElements);
                var newIsGeneric = isGeneric.GetValueOrDefault(IsGeneric);
                var newExplicitTypeParameters = explicitTypeParameters.GetValueOrDefault(ExplicitTypeParameters);
                var newSortPinsByX = sortPinsByX.GetValueOrDefault(SortPinsByX);
                var newIsDebug = isDebug.GetValueOrDefault(IsDebug);
                var newName = name.GetValueOrDefault(Name);
                // Validation runs on every instance built here, so EnsureSerializedId is applied
                // to each new version.
                var skipValidation = false;
                // The lookup table is carried over unless the children were replaced by a
                // different array; in that case an undefined Optional goes to the base constructor
                // instead.
                var newLookupTable = children.IsDefined && children.Value != Children ? default : Optional.For(this.lookupTable);
                
                return new Patch(
                    newIdentity,
                    newSerializedId,
                    newMergeId,
                    newTouchCount,
                    newAttributes,
                    newChildren,
                    newSummary,
                    newRemarks,
                    newTags,
                    newParticipatingElements,
                    newIsGeneric,
                    newExplicitTypeParameters,
                    newSortPinsByX,
                    newIsDebug,
                    newName,
                    skipValidation,
                    newLookupTable);
            }
            
            // Returning the same reference for a no-op edit lets callers, and the ReferenceEquals
            // check in DiffProperties, detect it cheaply.
            return this;
        }

        /// <summary>
        /// Mutable holder for default values; fields that CreateDefaultTemplate does not set keep
        /// default(T): null strings, zero ids, false flags and a default NameAndVersion.
        /// </summary>
        private struct Template
        {
            internal ImmutableArray<AttributeData> Attributes;
            internal ImmutableArray<Element> Children;
            internal ImmutableArray<string> ExplicitTypeParameters;
            internal bool IsDebug;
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
        
        /// <summary>
        /// Sets the collections to empty instances rather than leaving default ImmutableArray
        /// values, which have no backing array and throw on most operations. SortPinsByX is the
        /// only scalar given a non-default value.
        /// </summary>
        [SuppressMessage("Microsoft.StyleCop.CSharp.SpecialRules", "SA1204:StaticElementsMustAppearBeforeInstanceElements", Justification = "Order dependent")]
        private static void CreateDefaultTemplate(ref Template template)
        {
            template.Attributes = ImmutableArray<AttributeData>.Empty;
            template.Children = ImmutableArray<Element>.Empty;
            template.Tags = ImmutableArray<string>.Empty;
            template.ParticipatingElements = ImmutableHashSet<uint>.Empty;
            template.SortPinsByX = true;
            template.Tags = ImmutableArray<string>.Empty;
            template.ExplicitTypeParameters = ImmutableArray<string>.Empty;
        }

        /// <summary>
        /// Builds the seed instance with identity 0, validation skipped and no lookup table; the
        /// static DefaultInstance holds it.
        /// </summary>
        private static Patch GetDefaultTemplate()
        {
            Template defaults = default(Template);
            CreateDefaultTemplate(ref defaults);
            return new Patch(
                identity: 0,
                serializedId: defaults.SerializedId,
                mergeId: defaults.MergeId,
                touchCount: defaults.TouchCount,
                attributes: defaults.Attributes,
                children: defaults.Children,
                summary: defaults.Summary,
                remarks: defaults.Remarks,
                tags: defaults.Tags,
                participatingElements: defaults.ParticipatingElements,
                isGeneric: defaults.IsGeneric,
                explicitTypeParameters: defaults.ExplicitTypeParameters,
                sortPinsByX: defaults.SortPinsByX,
                isDebug: defaults.IsDebug,
                name: defaults.Name,
                skipValidation: true,
                lookupTable: (ImmutableDictionary<uint, KeyValuePair<Element, uint>>)null);
        }

        /// <summary>
        /// Only guarantees a serialized id through the base EnsureSerializedId; none of the
        /// Patch-specific properties are checked.
        /// </summary>
        private void Validate()
        {
            EnsureSerializedId();
        }
    }
    
    #pragma warning restore 1591
}
