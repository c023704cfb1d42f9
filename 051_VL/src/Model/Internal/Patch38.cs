/*
 * Holds an immutable model element for a patch: a name with version, a category, an info value, a
 * set of participating element ids, three flags and a list of type references, on top of the
 * members its NodeOrPatch base keeps. Instances come from deserialization through an ObjectReader,
 * from the Create factories, or from the With, Add and Remove methods. Those methods never mutate;
 * each returns either the same instance or a new one. Every change funnels into WithFactory, which
 * compares the requested values with the current ones, copies the unchanged members and drops the
 * old lookup table when the children differ. A shared DefaultInstance, built once with empty
 * collections and identity 0, supplies the fallback for each member the factories are not given.
 */
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using ImmutableObjectGraph;
using VL.Model.Serialization;
using VL.Lang.Symbols;

namespace VL.Model.Internal
{
    /// <summary>
    /// Represents a patch element in the VL language.
    /// </summary>
    internal class Patch38 : NodeOrPatch
    {
        
        /// <summary>
        /// The fields are assigned only in the constructors, so an instance never changes after it
        /// is built; every change method produces another instance instead.
        /// </summary>
        readonly NameAndVersion name;
        readonly Category category;
        readonly TaggedInfo55 info;
        /// <summary>
        /// A set of uint ids, so it has no order and holds each id at most once.
        /// </summary>
        readonly ImmutableHashSet<uint> participatingElements;
        readonly bool isGeneric;
        readonly bool isFragment;
        readonly bool hasStateOutput;
        /// <summary>
        /// An ordered array that, unlike the id set, may hold the same type reference more than
        /// once.
        /// </summary>
        readonly ImmutableArray<TypeReference> interfaces;
        
        /// <summary>
        /// Patch38 supports no CreateRed result: any caller that reaches this override gets
        /// NotSupportedException rather than an element.
        /// </summary>
        internal override VL.Model.Element CreateRed(VL.Model.Compound parent, VL.Model.Element previous = null, bool inBatchUpdate = false)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Deserializing constructor: the base reads its own members from the same reader first,
        /// then this body reads the patch properties by name. Unlike the protected constructor,
        /// this path does not call Validate itself.
        /// </summary>
        public Patch38(ObjectReader reader) 
            : base(reader)
        {
            name = reader.ReadProperty<NameAndVersion>("Name");
            // The category arrives as a full-name string and is resolved to a Category object only
            // when it is non-empty.
            var category = reader.ReadProperty<string>("Category");
            // When the string is null or empty, the category field keeps its default value instead
            // of being looked up.
            if (!string.IsNullOrEmpty(category))
                this.category = global::VL.Lang.Symbols.Category.GetCategoryForFullName(category);
            // If the Info property is absent, TaggedInfo55.Empty is used, matching the value the
            // default template starts with.
            info = reader.ReadProperty<TaggedInfo55>("Info", TaggedInfo55.Empty);
            // Converting to a hash set collapses repeated ids: a stored range of 4, 4, 9 becomes
            // the set {4, 9}.
            participatingElements = reader.ReadIdPropertyRange("ParticipatingElements").ToImmutableHashSet();
            isGeneric = reader.ReadProperty<bool>("IsGeneric");
            isFragment = reader.ReadProperty<bool>("IsFragment");
            hasStateOutput = reader.ReadProperty<bool>("HasStateOutput");
            interfaces = reader.ReadPropertyRange<TypeReference>("Interfaces");
        }
        
        /// <summary>
        /// Public constructor for deserializers: it gives the element a fresh identity from
        /// Element.NewIdentity, runs validation, and passes null for the lookup table.
        /// </summary>
        [Obsolete("This constructor for use with deserializers only. Use the static Create factory method instead.")]
        public Patch38(
            string SerializedId,
            uint MergeId,
            uint TouchCount,
            System.Collections.Immutable.ImmutableArray<AttributeData> Attributes,
            System.Collections.Immutable.ImmutableArray<Element> Children,
            string Summary,
            string Remarks,
            System.Collections.Immutable.ImmutableArray<string> Tags,
            NameAndVersion Name,
            Category Category,
            TaggedInfo55 Info,
            System.Collections.Immutable.ImmutableHashSet<uint> ParticipatingElements,
            bool IsGeneric,
            bool IsFragment,
            bool HasStateOutput,
            System.Collections.Immutable.ImmutableArray<TypeReference> Interfaces)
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
                Name,
                Category,
                Info,
                ParticipatingElements,
                IsGeneric,
                IsFragment,
                HasStateOutput,
                Interfaces,
                false,
                null)
        {
        }

        /// <summary>
        /// Main constructor that every other construction path reaches. The base constructor runs
        /// first with the shared members, the skip flag and the lookup table; this body then sets
        /// the patch fields.
        /// </summary>
        protected Patch38(
            uint identity,
            string serializedId,
            uint mergeId,
            uint touchCount,
            System.Collections.Immutable.ImmutableArray<AttributeData> attributes,
            System.Collections.Immutable.ImmutableArray<Element> children,
            string summary,
            string remarks,
            System.Collections.Immutable.ImmutableArray<string> tags,
            NameAndVersion name,
            Category category,
            TaggedInfo55 info,
            System.Collections.Immutable.ImmutableHashSet<uint> participatingElements,
            bool isGeneric,
            bool isFragment,
            bool hasStateOutput,
            System.Collections.Immutable.ImmutableArray<TypeReference> interfaces,
            bool skipValidation,
            Optional<System.Collections.Immutable.ImmutableDictionary<uint, System.Collections.Generic.KeyValuePair<Element, uint>>> lookupTable)
            : base(
                identity,
                serializedId,
                mergeId,
                touchCount,
                attributes,
                children,
                summary,
                remarks,
                tags,
                skipValidation,
                lookupTable)

        {
            // All patch fields are assigned before Validate runs, so validation sees a fully
            // populated instance.
            this.name = name;
            this.category = category;
            this.info = info;
            this.participatingElements = participatingElements;
            this.isGeneric = isGeneric;
            this.isFragment = isFragment;
            this.hasStateOutput = hasStateOutput;
            this.interfaces = interfaces;
            
            // Only GetDefaultTemplate passes true here, so the shared template is the one instance
            // built without EnsureSerializedId being run.
            if (!skipValidation)
            {
                Validate();
            }
        }

        /// <summary>
        /// Read-only accessors over the fields. The collection values they return are immutable, so
        /// handing them out cannot alter this instance.
        /// </summary>
        public Category Category => category;

        public bool HasStateOutput => hasStateOutput;

        public TaggedInfo55 Info => info;

        public ImmutableArray<TypeReference> Interfaces => interfaces;

        public bool IsFragment => isFragment;

        public bool IsGeneric => isGeneric;

        public NameAndVersion Name => name;

        /// <summary>
        /// Because this is a set, callers cannot rely on any order when they enumerate it.
        /// </summary>
        public ImmutableHashSet<uint> ParticipatingElements => participatingElements;

        /// <summary>
        /// Builds a new patch from scratch. Each argument left undefined falls back to
        /// DefaultInstance's value, and a fresh identity is always requested. The result then comes
        /// from WithFactory on the template.
        /// </summary>
        public static Patch38 Create(
            Optional<string> serializedId = default,
            Optional<uint> mergeId = default,
            Optional<uint> touchCount = default,
            Optional<System.Collections.Immutable.ImmutableArray<AttributeData>> attributes = default,
            Optional<System.Collections.Immutable.ImmutableArray<Element>> children = default,
            Optional<string> summary = default,
            Optional<string> remarks = default,
            Optional<System.Collections.Immutable.ImmutableArray<string>> tags = default,
            Optional<NameAndVersion> name = default,
            Optional<Category> category = default,
            Optional<TaggedInfo55> info = default,
            Optional<System.Collections.Immutable.ImmutableHashSet<uint>> participatingElements = default,
            Optional<bool> isGeneric = default,
            Optional<bool> isFragment = default,
            Optional<bool> hasStateOutput = default,
            Optional<System.Collections.Immutable.ImmutableArray<TypeReference>> interfaces = default)
        {
            // Identity is wrapped as defined so that WithFactory compares it with the template's
            // identity of 0 rather than silently keeping it.
            var identity = Optional.For(NewIdentity());
            // Every value is rewrapped with Optional.For, so all of them count as defined. If
            // every one, identity included, equals the template's, WithFactory returns
            // DefaultInstance itself.
            return DefaultInstance.WithFactory(
                Optional.For(serializedId.GetValueOrDefault(DefaultInstance.SerializedId)),
                Optional.For(mergeId.GetValueOrDefault(DefaultInstance.MergeId)),
                Optional.For(touchCount.GetValueOrDefault(DefaultInstance.TouchCount)),
                Optional.For(attributes.GetValueOrDefault(DefaultInstance.Attributes)),
                Optional.For(children.GetValueOrDefault(DefaultInstance.Children)),
                Optional.For(summary.GetValueOrDefault(DefaultInstance.Summary)),
                Optional.For(remarks.GetValueOrDefault(DefaultInstance.Remarks)),
                Optional.For(tags.GetValueOrDefault(DefaultInstance.Tags)),
                Optional.For(name.GetValueOrDefault(DefaultInstance.Name)),
                Optional.For(category.GetValueOrDefault(DefaultInstance.Category)),
                Optional.For(info.GetValueOrDefault(DefaultInstance.Info)),
                Optional.For(participatingElements.GetValueOrDefault(DefaultInstance.ParticipatingElements)),
                Optional.For(isGeneric.GetValueOrDefault(DefaultInstance.IsGeneric)),
                Optional.For(isFragment.GetValueOrDefault(DefaultInstance.IsFragment)),
                Optional.For(hasStateOutput.GetValueOrDefault(DefaultInstance.HasStateOutput)),
                Optional.For(interfaces.GetValueOrDefault(DefaultInstance.Interfaces)),
                identity: identity);
        }

        /// <summary>
        /// This and the other base-forwarding Add, Remove and With wrappers only narrow the base
        /// result to Patch38. The cast holds as long as the base produces its result through the
        /// WithCore overrides below, which all build Patch38 instances.
        /// </summary>
        public Patch38 AddAttribute(AttributeData value)
        {
            return (Patch38)base.AddAttribute(value);
        }

        public Patch38 AddAttributes(params AttributeData[] values)
        {
            return (Patch38)base.AddAttributes(values);
        }

        public Patch38 AddAttributes(System.Collections.Generic.IEnumerable<AttributeData> values)
        {
            return (Patch38)base.AddAttributes(values);
        }

        public Patch38 AddChild(Element value)
        {
            return (Patch38)base.AddChild(value);
        }

        public Patch38 AddChildren(params Element[] values)
        {
            return (Patch38)base.AddChildren(values);
        }

        public Patch38 AddChildren(System.Collections.Generic.IEnumerable<Element> values)
        {
            return (Patch38)base.AddChildren(values);
        }

        /// <summary>
        /// ImmutableArray.Add always yields a new array, so a new instance is built even when the
        /// same interface is already listed, and a duplicate entry results.
        /// </summary>
        public Patch38 AddInterface(TypeReference value)
        {
            var interfaces = Optional.For(this.interfaces.Add(value));
            return With(interfaces: interfaces);
        }

        /// <summary>
        /// AddRange keeps the given order and appends the values after the existing interfaces.
        /// </summary>
        public Patch38 AddInterfaces(params TypeReference[] values)
        {
            var interfaces = Optional.For(this.interfaces.AddRange(values));
            return With(interfaces: interfaces);
        }

        public Patch38 AddInterfaces(System.Collections.Generic.IEnumerable<TypeReference> values)
        {
            var interfaces = Optional.For(this.interfaces.AddRange(values));
            return With(interfaces: interfaces);
        }

        /// <summary>
        /// ImmutableHashSet.Add returns the same set when the id is already present. With then sees
        /// no change and returns this: adding 7 to {3, 7} gives back the same Patch38.
        /// </summary>
        public Patch38 AddParticipatingElement(uint value)
        {
            var participatingElements = Optional.For(this.participatingElements.Add(value));
            return With(participatingElements: participatingElements);
        }

        /// <summary>
        /// Ids already in the set are ignored, so only the new ones change the result.
        /// </summary>
        public Patch38 AddParticipatingElements(params uint[] values)
        {
            var participatingElements = Optional.For(this.participatingElements.AddRange(values));
            return With(participatingElements: participatingElements);
        }

        public Patch38 AddParticipatingElements(System.Collections.Generic.IEnumerable<uint> values)
        {
            var participatingElements = Optional.For(this.participatingElements.AddRange(values));
            return With(participatingElements: participatingElements);
        }

        /// <summary>
        /// Tags live on the base; this only narrows the base result to Patch38.
        /// </summary>
        public Patch38 AddTag(string value)
        {
            return (Patch38)base.AddTag(value);
        }

        public Patch38 AddTags(params string[] values)
        {
            return (Patch38)base.AddTags(values);
        }

        public Patch38 AddTags(System.Collections.Generic.IEnumerable<string> values)
        {
            return (Patch38)base.AddTags(values);
        }

        /// <summary>
        /// Attributes are kept by the base; the Patch38 cast relies on the base routing through the
        /// overrides below.
        /// </summary>
        public Patch38 RemoveAttribute(AttributeData value)
        {
            return (Patch38)base.RemoveAttribute(value);
        }

        public Patch38 RemoveAttributes()
        {
            return (Patch38)base.RemoveAttributes();
        }

        public Patch38 RemoveAttributes(params AttributeData[] values)
        {
            return (Patch38)base.RemoveAttributes(values);
        }

        public Patch38 RemoveAttributes(System.Collections.Generic.IEnumerable<AttributeData> values)
        {
            return (Patch38)base.RemoveAttributes(values);
        }

        public Patch38 RemoveChild(Element value)
        {
            return (Patch38)base.RemoveChild(value);
        }

        public Patch38 RemoveChildren()
        {
            return (Patch38)base.RemoveChildren();
        }

        public Patch38 RemoveChildren(params Element[] values)
        {
            return (Patch38)base.RemoveChildren(values);
        }

        public Patch38 RemoveChildren(System.Collections.Generic.IEnumerable<Element> values)
        {
            return (Patch38)base.RemoveChildren(values);
        }

        /// <summary>
        /// ImmutableArray.Remove drops only the first matching entry, so when an interface is
        /// listed twice one copy survives.
        /// </summary>
        public Patch38 RemoveInterface(TypeReference value)
        {
            var interfaces = Optional.For(this.interfaces.Remove(value));
            return With(interfaces: interfaces);
        }

        /// <summary>
        /// Clears every interface by replacing the array with an empty one.
        /// </summary>
        public Patch38 RemoveInterfaces()
        {
            var interfaces = Optional.For(this.interfaces.Clear());
            return With(interfaces: interfaces);
        }

        /// <summary>
        /// Each listed value is removed from the current array before the result is handed to With.
        /// </summary>
        public Patch38 RemoveInterfaces(params TypeReference[] values)
        {
            var interfaces = Optional.For(this.interfaces.RemoveRange(values));
            return With(interfaces: interfaces);
        }

        public Patch38 RemoveInterfaces(System.Collections.Generic.IEnumerable<TypeReference> values)
        {
            var interfaces = Optional.For(this.interfaces.RemoveRange(values));
            return With(interfaces: interfaces);
        }

        /// <summary>
        /// Removing an id the set does not contain leaves the set unchanged, and With then returns
        /// this instance.
        /// </summary>
        public Patch38 RemoveParticipatingElement(uint value)
        {
            var participatingElements = Optional.For(this.participatingElements.Remove(value));
            return With(participatingElements: participatingElements);
        }

        /// <summary>
        /// Empties the id set and passes the result to With.
        /// </summary>
        public Patch38 RemoveParticipatingElements()
        {
            var participatingElements = Optional.For(this.participatingElements.Clear());
            return With(participatingElements: participatingElements);
        }

        public Patch38 RemoveParticipatingElements(params uint[] values)
        {
            var participatingElements = Optional.For(this.participatingElements.RemoveRange(values));
            return With(participatingElements: participatingElements);
        }

        public Patch38 RemoveParticipatingElements(System.Collections.Generic.IEnumerable<uint> values)
        {
            var participatingElements = Optional.For(this.participatingElements.RemoveRange(values));
            return With(participatingElements: participatingElements);
        }

        public Patch38 RemoveTag(string value)
        {
            return (Patch38)base.RemoveTag(value);
        }

        public Patch38 RemoveTags()
        {
            return (Patch38)base.RemoveTags();
        }

        public Patch38 RemoveTags(params string[] values)
        {
            return (Patch38)base.RemoveTags(values);
        }

        public Patch38 RemoveTags(System.Collections.Generic.IEnumerable<string> values)
        {
            return (Patch38)base.RemoveTags(values);
        }

        /// <summary>
        /// Public entry for changing several members at once. Undefined arguments keep their
        /// current values. The call goes through the virtual WithCore, so a subclass override still
        /// takes part.
        /// </summary>
        public Patch38 With(
            Optional<string> serializedId = default,
            Optional<uint> mergeId = default,
            Optional<uint> touchCount = default,
            Optional<System.Collections.Immutable.ImmutableArray<AttributeData>> attributes = default,
            Optional<System.Collections.Immutable.ImmutableArray<Element>> children = default,
            Optional<string> summary = default,
            Optional<string> remarks = default,
            Optional<System.Collections.Immutable.ImmutableArray<string>> tags = default,
            Optional<NameAndVersion> name = default,
            Optional<Category> category = default,
            Optional<TaggedInfo55> info = default,
            Optional<System.Collections.Immutable.ImmutableHashSet<uint>> participatingElements = default,
            Optional<bool> isGeneric = default,
            Optional<bool> isFragment = default,
            Optional<bool> hasStateOutput = default,
            Optional<System.Collections.Immutable.ImmutableArray<TypeReference>> interfaces = default)
        {
            // Delegating rather than calling WithFactory directly means any subclass override of
            // the Patch38-level WithCore also serves this method.
            return WithCore(
                serializedId: serializedId,
                mergeId: mergeId,
                touchCount: touchCount,
                attributes: attributes,
                children: children,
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
                interfaces: interfaces);
        }

        /// <summary>
        /// Replaces the attribute list as a whole through the base, rather than adding to it.
        /// </summary>
        public Patch38 WithAttributes(params AttributeData[] values)
        {
            return (Patch38)base.WithAttributes(values);
        }

        public Patch38 WithAttributes(System.Collections.Generic.IEnumerable<AttributeData> values)
        {
            return (Patch38)base.WithAttributes(values);
        }

        public Patch38 WithAttributes(System.Collections.Immutable.ImmutableArray<AttributeData> value)
        {
            return (Patch38)base.WithAttributes(value);
        }

        /// <summary>
        /// Returns this when the category equals the current one by Category's == operator;
        /// otherwise only the category is passed to With.
        /// </summary>
        public Patch38 WithCategory(Category value)
        {
            if (value == category)
            {
                return this;
            }
            else
            {
                var category = Optional.For(value);
                return With(category: category);
            }
        }

        public Patch38 WithChildren(params Element[] values)
        {
            return (Patch38)base.WithChildren(values);
        }

        public Patch38 WithChildren(System.Collections.Generic.IEnumerable<Element> values)
        {
            return (Patch38)base.WithChildren(values);
        }

        public Patch38 WithChildren(System.Collections.Immutable.ImmutableArray<Element> value)
        {
            return (Patch38)base.WithChildren(value);
        }

        /// <summary>
        /// For a bool flag, asking for the current value returns this at once, before any Optional
        /// is built.
        /// </summary>
        public Patch38 WithHasStateOutput(bool value)
        {
            if (value == hasStateOutput)
            {
                return this;
            }
            else
            {
                var hasStateOutput = Optional.For(value);
                return With(hasStateOutput: hasStateOutput);
            }
        }

        /// <summary>
        /// Compared with TaggedInfo55's == operator; an equal value keeps this instance.
        /// </summary>
        public Patch38 WithInfo(TaggedInfo55 value)
        {
            if (value == info)
            {
                return this;
            }
            else
            {
                var info = Optional.For(value);
                return With(info: info);
            }
        }

        /// <summary>
        /// Replaces the whole interface list through ResetContents. Unlike the ImmutableArray
        /// overload there is no early check here; WithFactory still returns this when the resulting
        /// array is the same one as before.
        /// </summary>
        public Patch38 WithInterfaces(params TypeReference[] values)
        {
            var interfaces = Optional.For(this.interfaces.ResetContents(values));
            return With(interfaces: interfaces);
        }

        /// <summary>
        /// ImmutableArray == compares the underlying arrays by reference. An array with the same
        /// items but built separately therefore counts as a change and yields a new instance.
        /// </summary>
        public Patch38 WithInterfaces(System.Collections.Immutable.ImmutableArray<TypeReference> value)
        {
            if (value == interfaces)
            {
                return this;
            }
            else
            {
                var interfaces = Optional.For(value);
                return With(interfaces: interfaces);
            }
        }

        /// <summary>
        /// Same replacement as the params overload, but for any enumerable source.
        /// </summary>
        public Patch38 WithInterfaces(System.Collections.Generic.IEnumerable<TypeReference> values)
        {
            var interfaces = Optional.For(this.interfaces.ResetContents(values));
            return With(interfaces: interfaces);
        }

        public Patch38 WithIsFragment(bool value)
        {
            if (value == isFragment)
            {
                return this;
            }
            else
            {
                var isFragment = Optional.For(value);
                return With(isFragment: isFragment);
            }
        }

        public Patch38 WithIsGeneric(bool value)
        {
            if (value == isGeneric)
            {
                return this;
            }
            else
            {
                var isGeneric = Optional.For(value);
                return With(isGeneric: isGeneric);
            }
        }

        /// <summary>
        /// The merge id is a base member, so this wrapper only narrows the type.
        /// </summary>
        public Patch38 WithMergeId(uint value)
        {
            return (Patch38)base.WithMergeId(value);
        }

        /// <summary>
        /// Compared with NameAndVersion's == operator; only a differing name reaches With.
        /// </summary>
        public Patch38 WithName(NameAndVersion value)
        {
            if (value == name)
            {
                return this;
            }
            else
            {
                var name = Optional.For(value);
                return With(name: name);
            }
        }

        /// <summary>
        /// ImmutableHashSet does not overload ==, so this is a reference check. A different set
        /// holding the same ids still counts as a change.
        /// </summary>
        public Patch38 WithParticipatingElements(System.Collections.Immutable.ImmutableHashSet<uint> value)
        {
            if (value == participatingElements)
            {
                return this;
            }
            else
            {
                var participatingElements = Optional.For(value);
                return With(participatingElements: participatingElements);
            }
        }

        /// <summary>
        /// Replaces the set's contents through ResetContents and passes the result to With without
        /// an early equality check.
        /// </summary>
        public Patch38 WithParticipatingElements(params uint[] values)
        {
            var participatingElements = Optional.For(this.participatingElements.ResetContents(values));
            return With(participatingElements: participatingElements);
        }

        public Patch38 WithParticipatingElements(System.Collections.Generic.IEnumerable<uint> values)
        {
            var participatingElements = Optional.For(this.participatingElements.ResetContents(values));
            return With(participatingElements: participatingElements);
        }

        /// <summary>
        /// Summary, remarks and serialized id are base members; these wrappers narrow the base
        /// result.
        /// </summary>
        public Patch38 WithRemarks(string value)
        {
            return (Patch38)base.WithRemarks(value);
        }

        public Patch38 WithSerializedId(string value)
        {
            return (Patch38)base.WithSerializedId(value);
        }

        public Patch38 WithSummary(string value)
        {
            return (Patch38)base.WithSummary(value);
        }

        public Patch38 WithTags(System.Collections.Immutable.ImmutableArray<string> value)
        {
            return (Patch38)base.WithTags(value);
        }

        public Patch38 WithTags(System.Collections.Generic.IEnumerable<string> values)
        {
            return (Patch38)base.WithTags(values);
        }

        public Patch38 WithTags(params string[] values)
        {
            return (Patch38)base.WithTags(values);
        }

        /// <summary>
        /// Touch count is kept by the base; the cast follows the same rule as the other wrappers.
        /// </summary>
        public Patch38 WithTouchCount(uint value)
        {
            return (Patch38)base.WithTouchCount(value);
        }
        
        /// <summary>
        /// Works like Create, but lets the caller fix the identity. When no identity is supplied, a
        /// fresh one is drawn exactly as Create does.
        /// </summary>
        internal static Patch38 CreateWithIdentity(
            Optional<string> serializedId = default,
            Optional<uint> mergeId = default,
            Optional<uint> touchCount = default,
            Optional<System.Collections.Immutable.ImmutableArray<AttributeData>> attributes = default,
            Optional<System.Collections.Immutable.ImmutableArray<Element>> children = default,
            Optional<string> summary = default,
            Optional<string> remarks = default,
            Optional<System.Collections.Immutable.ImmutableArray<string>> tags = default,
            Optional<NameAndVersion> name = default,
            Optional<Category> category = default,
            Optional<TaggedInfo55> info = default,
            Optional<System.Collections.Immutable.ImmutableHashSet<uint>> participatingElements = default,
            Optional<bool> isGeneric = default,
            Optional<bool> isFragment = default,
            Optional<bool> hasStateOutput = default,
            Optional<System.Collections.Immutable.ImmutableArray<TypeReference>> interfaces = default,
            Optional<uint> identity = default)
        {
            // An identity that is explicitly supplied, even 0, is kept. Only an undefined one is
            // replaced by NewIdentity.
            if (!identity.IsDefined)
                identity = NewIdentity();
            return DefaultInstance.WithFactory(
                Optional.For(serializedId.GetValueOrDefault(DefaultInstance.SerializedId)),
                Optional.For(mergeId.GetValueOrDefault(DefaultInstance.MergeId)),
                Optional.For(touchCount.GetValueOrDefault(DefaultInstance.TouchCount)),
                Optional.For(attributes.GetValueOrDefault(DefaultInstance.Attributes)),
                Optional.For(children.GetValueOrDefault(DefaultInstance.Children)),
                Optional.For(summary.GetValueOrDefault(DefaultInstance.Summary)),
                Optional.For(remarks.GetValueOrDefault(DefaultInstance.Remarks)),
                Optional.For(tags.GetValueOrDefault(DefaultInstance.Tags)),
                Optional.For(name.GetValueOrDefault(DefaultInstance.Name)),
                Optional.For(category.GetValueOrDefault(DefaultInstance.Category)),
                Optional.For(info.GetValueOrDefault(DefaultInstance.Info)),
                Optional.For(participatingElements.GetValueOrDefault(DefaultInstance.ParticipatingElements)),
                Optional.For(isGeneric.GetValueOrDefault(DefaultInstance.IsGeneric)),
                Optional.For(isFragment.GetValueOrDefault(DefaultInstance.IsFragment)),
                Optional.For(hasStateOutput.GetValueOrDefault(DefaultInstance.HasStateOutput)),
                Optional.For(interfaces.GetValueOrDefault(DefaultInstance.Interfaces)),
                identity: identity);
        }
        
        /// <summary>
        /// Override for the Element-level change path. The patch-specific members and identity are
        /// left undefined, so WithFactory copies them from this instance unchanged.
        /// </summary>
        protected override Element WithCore(
            Optional<string> serializedId = default,
            Optional<uint> mergeId = default,
            Optional<uint> touchCount = default,
            Optional<System.Collections.Immutable.ImmutableArray<AttributeData>> attributes = default)
        {
            return WithFactory(
                serializedId: serializedId,
                mergeId: mergeId,
                touchCount: touchCount,
                attributes: attributes);
        }
        
        /// <summary>
        /// Compound-level override: children may change here, and changing them also makes
        /// WithFactory drop the lookup table.
        /// </summary>
        protected override Compound WithCore(
            Optional<string> serializedId = default,
            Optional<uint> mergeId = default,
            Optional<uint> touchCount = default,
            Optional<System.Collections.Immutable.ImmutableArray<AttributeData>> attributes = default,
            Optional<System.Collections.Immutable.ImmutableArray<Element>> children = default)
        {
            return WithFactory(
                serializedId: serializedId,
                mergeId: mergeId,
                touchCount: touchCount,
                attributes: attributes,
                children: children);
        }
        
        /// <summary>
        /// NodeOrPatch-level override: it adds summary, remarks and tags, and leaves every patch
        /// field as it is.
        /// </summary>
        protected override NodeOrPatch WithCore(
            Optional<string> serializedId = default,
            Optional<uint> mergeId = default,
            Optional<uint> touchCount = default,
            Optional<System.Collections.Immutable.ImmutableArray<AttributeData>> attributes = default,
            Optional<System.Collections.Immutable.ImmutableArray<Element>> children = default,
            Optional<string> summary = default,
            Optional<string> remarks = default,
            Optional<System.Collections.Immutable.ImmutableArray<string>> tags = default)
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
        /// The most complete change path, virtual so derived types can intercept every With call
        /// made on a Patch38.
        /// </summary>
        protected virtual Patch38 WithCore(
            Optional<string> serializedId = default,
            Optional<uint> mergeId = default,
            Optional<uint> touchCount = default,
            Optional<System.Collections.Immutable.ImmutableArray<AttributeData>> attributes = default,
            Optional<System.Collections.Immutable.ImmutableArray<Element>> children = default,
            Optional<string> summary = default,
            Optional<string> remarks = default,
            Optional<System.Collections.Immutable.ImmutableArray<string>> tags = default,
            Optional<NameAndVersion> name = default,
            Optional<Category> category = default,
            Optional<TaggedInfo55> info = default,
            Optional<System.Collections.Immutable.ImmutableHashSet<uint>> participatingElements = default,
            Optional<bool> isGeneric = default,
            Optional<bool> isFragment = default,
            Optional<bool> hasStateOutput = default,
            Optional<System.Collections.Immutable.ImmutableArray<TypeReference>> interfaces = default)
        {
            // Passing Identity explicitly has the same effect as leaving it undefined, since
            // WithFactory falls back to this.Identity; either way a change never alters identity.
            return WithFactory(
                serializedId: serializedId,
                mergeId: mergeId,
                touchCount: touchCount,
                attributes: attributes,
                children: children,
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
                identity: Optional.For(Identity));
        }

        /// <summary>
        /// A mutable bag holding one value for each member, used only to build DefaultInstance.
        /// Fields not set in CreateDefaultTemplate keep default(T): null strings, 0 counters, false
        /// flags.
        /// </summary>
        private struct Template
        {
            internal System.Collections.Immutable.ImmutableArray<AttributeData> Attributes;

            internal Category Category;

            internal System.Collections.Immutable.ImmutableArray<Element> Children;

            internal bool HasStateOutput;

            internal TaggedInfo55 Info;

            internal System.Collections.Immutable.ImmutableArray<TypeReference> Interfaces;

            internal bool IsFragment;

            internal bool IsGeneric;

            internal uint MergeId;

            internal NameAndVersion Name;

            internal System.Collections.Immutable.ImmutableHashSet<uint> ParticipatingElements;

            internal string Remarks;

            internal string SerializedId;

            internal string Summary;

            internal System.Collections.Immutable.ImmutableArray<string> Tags;

            internal uint TouchCount;
        }

        /// <summary>
        /// The template every factory falls back to. It is built once when the type is first used
        /// and is hidden from the debugger view.
        /// </summary>
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        static readonly Patch38 DefaultInstance = GetDefaultTemplate();
        
        /// <summary>
        /// The collections must be set to Empty explicitly, because a default ImmutableArray is
        /// uninitialized and throws on Add or enumeration. Without this, Create followed by
        /// AddInterface would fail.
        /// </summary>
        static void CreateDefaultTemplate(ref Template template)
        {
            template.Attributes = System.Collections.Immutable.ImmutableArray<AttributeData>.Empty;
            template.Children = System.Collections.Immutable.ImmutableArray<Element>.Empty;
            template.Tags = System.Collections.Immutable.ImmutableArray<string>.Empty;
            template.Info = TaggedInfo55.Empty;
            template.ParticipatingElements = System.Collections.Immutable.ImmutableHashSet<uint>.Empty;
            template.Interfaces = System.Collections.Immutable.ImmutableArray<TypeReference>.Empty;
        }
        
        /// <summary>
        /// Builds the template instance with identity 0 and no lookup table. It skips validation,
        /// so the template keeps its null serialized id.
        /// </summary>
        static Patch38 GetDefaultTemplate()
        {
            var template = default(Template);
            CreateDefaultTemplate(ref template);
            // Calls the protected constructor directly, because WithFactory needs an existing
            // instance to start from.
            return new Patch38(
                identity: 0,
                serializedId: template.SerializedId,
                mergeId: template.MergeId,
                touchCount: template.TouchCount,
                attributes: template.Attributes,
                children: template.Children,
                summary: template.Summary,
                remarks: template.Remarks,
                tags: template.Tags,
                name: template.Name,
                category: template.Category,
                info: template.Info,
                participatingElements: template.ParticipatingElements,
                isGeneric: template.IsGeneric,
                isFragment: template.IsFragment,
                hasStateOutput: template.HasStateOutput,
                interfaces: template.Interfaces,
                skipValidation: true,
                lookupTable: null);
        }
        
        /// <summary>
        /// Validation currently consists of EnsureSerializedId alone, and it runs for every
        /// instance built with skipValidation false.
        /// </summary>
        void Validate()
        {
            EnsureSerializedId();
        }

        /// <summary>
        /// Central change routine. It returns this when nothing differs; otherwise it builds one
        /// new instance that merges the requested values over the current ones.
        /// </summary>
        Patch38 WithFactory(
            Optional<string> serializedId = default,
            Optional<uint> mergeId = default,
            Optional<uint> touchCount = default,
            Optional<System.Collections.Immutable.ImmutableArray<AttributeData>> attributes = default,
            Optional<System.Collections.Immutable.ImmutableArray<Element>> children = default,
            Optional<string> summary = default,
            Optional<string> remarks = default,
            Optional<System.Collections.Immutable.ImmutableArray<string>> tags = default,
            Optional<NameAndVersion> name = default,
            Optional<Category> category = default,
            Optional<TaggedInfo55> info = default,
            Optional<System.Collections.Immutable.ImmutableHashSet<uint>> participatingElements = default,
            Optional<bool> isGeneric = default,
            Optional<bool> isFragment = default,
            Optional<bool> hasStateOutput = default,
            Optional<System.Collections.Immutable.ImmutableArray<TypeReference>> interfaces = default,
            Optional<uint> identity = default)
        {
            // A member counts as changed only when its Optional is defined and differs by ==.
            // Undefined members, or defined ones equal to the current value, never force a new
            // instance.
            if ((identity.IsDefined && identity.Value != this.Identity)
                || (serializedId.IsDefined && serializedId.Value != this.SerializedId)
                || (mergeId.IsDefined && mergeId.Value != this.MergeId)
                || (touchCount.IsDefined && touchCount.Value != this.TouchCount)
                || (attributes.IsDefined && attributes.Value != this.Attributes)
                || (children.IsDefined && children.Value != this.Children)
                || (summary.IsDefined && summary.Value != this.Summary)
                || (remarks.IsDefined && remarks.Value != this.Remarks)
                || (tags.IsDefined && tags.Value != this.Tags)
                || (name.IsDefined && name.Value != this.Name)
                || (category.IsDefined && category.Value != this.Category)
                || (info.IsDefined && info.Value != this.Info)
                || (participatingElements.IsDefined && participatingElements.Value != this.ParticipatingElements)
                || (isGeneric.IsDefined && isGeneric.Value != this.IsGeneric)
                || (isFragment.IsDefined && isFragment.Value != this.IsFragment)
                || (hasStateOutput.IsDefined && hasStateOutput.Value != this.HasStateOutput)
                || (interfaces.IsDefined && interfaces.Value != this.Interfaces))
            {
                // Each undefined value falls back to the current one. For example, WithName leaves
                // the other sixteen members exactly as they were.
                var resultingIdentity = identity.GetValueOrDefault(this.Identity);
                var resultingSerializedId = serializedId.GetValueOrDefault(this.SerializedId);
                var resultingMergeId = mergeId.GetValueOrDefault(this.MergeId);
                var resultingTouchCount = touchCount.GetValueOrDefault(this.TouchCount);
                var resultingAttributes = attributes.GetValueOrDefault(this.Attributes);
                var resultingChildren = children.GetValueOrDefault(this.Children);
                var resultingSummary = summary.GetValueOrDefault(this.Summary);
                var resultingRemarks = remarks.GetValueOrDefault(this.Remarks);
                var resultingTags = tags.GetValueOrDefault(this.Tags);
                var resultingName = name.GetValueOrDefault(this.Name);
                var resultingCategory = category.GetValueOrDefault(this.Category);
                var resultingInfo = info.GetValueOrDefault(this.Info);
                var resultingParticipatingElements = participatingElements.GetValueOrDefault(this.ParticipatingElements);
                var resultingIsGeneric = isGeneric.GetValueOrDefault(this.IsGeneric);
                var resultingIsFragment = isFragment.GetValueOrDefault(this.IsFragment);
                var resultingHasStateOutput = hasStateOutput.GetValueOrDefault(this.HasStateOutput);
                var resultingInterfaces = interfaces.GetValueOrDefault(this.Interfaces);
                // Derived instances are always validated, unlike the template they may come from.
                var resultingSkipValidation = false;
                
                Optional<System.Collections.Immutable.ImmutableDictionary<uint, System.Collections.Generic.KeyValuePair<Element, uint>>> resultingLookupTable;
                // New children make the current lookup table stale, so an undefined table is
                // passed instead of it. A change to summary alone keeps the existing table.
                if (children.IsDefined && children.Value != this.Children)
                {
                    Optional<System.Collections.Immutable.ImmutableDictionary<uint, System.Collections.Generic.KeyValuePair<Element, uint>>> __optional1;
                    __optional1 = default(Optional<System.Collections.Immutable.ImmutableDictionary<uint, System.Collections.Generic.KeyValuePair<Element, uint>>>);
                    resultingLookupTable = __optional1;
                }
                else
                {
                    // No child change: the current table is wrapped and handed on to the new
                    // instance.
                    resultingLookupTable = Optional.For(lookupTable);
                }
                
                // Arguments follow the protected constructor's order exactly; because they are
                // positional, reordering any of them would swap members silently.
                return new Patch38(
                    resultingIdentity,
                    resultingSerializedId,
                    resultingMergeId,
                    resultingTouchCount,
                    resultingAttributes,
                    resultingChildren,
                    resultingSummary,
                    resultingRemarks,
                    resultingTags,
                    resultingName,
                    resultingCategory,
                    resultingInfo,
                    resultingParticipatingElements,
                    resultingIsGeneric,
                    resultingIsFragment,
                    resultingHasStateOutput,
                    resultingInterfaces,
                    resultingSkipValidation,
                    resultingLookupTable);
            }
            
            // Reached when every requested value equals the current one, so callers can compare
            // the result with the original by reference to detect a no-op.
            return this;
        }
    }
}
