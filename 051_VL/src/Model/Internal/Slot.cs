/*
 * Holds one slot of the model as an immutable element: a name, a type annotation, a compile-time
 * value, and documentation info made of summary, remarks and tags. Instances are never changed in
 * place; the With, Add, Remove and WithX methods all lead to WithFactory, which compares each
 * supplied Optional against the current value and either returns the same instance or builds a new
 * Slot. Create and CreateWithIdentity start from a shared DefaultInstance, built from a zeroed
 * Template with empty attribute and tag arrays. The ObjectReader constructor and WriteTo form the
 * serialization pair and use the same property keys. DiffProperties reports which properties
 * differ between two versions, and CreateRed wraps the element in a public VL.Model.Slot.
 */
using System;
using System.Buffers;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Runtime;
using System.Runtime.CompilerServices;
using ImmutableObjectGraph;
using static System.FormattableString;

namespace VL.Model.Internal
{
    using System;
    using System.Collections.Generic;
    using System.Collections.Immutable;
    using VL.Model.Serialization;

    /// <summary>
    /// Immutable internal node for a slot; the public VL.Model.Slot produced by CreateRed wraps an
    /// instance of it.
    /// </summary>
    class Slot : Element, IEditableTaggedInfo<Slot>, VL.Model.ISlot
    {
        /// <summary>
        /// Backing fields are readonly and are set only by the two constructors, so a Slot never
        /// changes after it is built.
        /// </summary>
        private readonly string name;
        private readonly ITypeSymbolReference typeAnnotation;
        private readonly CompileTimeValue value;
        private readonly string summary;
        private readonly string remarks;
        private readonly ImmutableArray<string> tags;

        /// <summary>
        /// Reads the slot-specific properties after the base reader constructor has read the
        /// element data; the keys used here must match the ones WriteTo emits.
        /// </summary>
        public Slot(ObjectReader reader)
            : base(reader)
        {
            this.name = reader.ReadProperty<string>("Name");
            // The annotation is read as the concrete TypeReference type, while the field and
            // property accept any ITypeSymbolReference.
            this.typeAnnotation = reader.ReadProperty<TypeReference>("TypeAnnotation");
            this.value = reader.ReadSerializedContent("Value");
            // Summary, remarks and tags are filled through out parameters by the shared helper
            // that WriteTo's helper call mirrors.
            InfoHelpers.ReadTaggedInfo(reader, out this.summary, out this.remarks, out this.tags);
        }

        /// <summary>
        /// Writes the base element first, then the same keys in the same order the reading
        /// constructor uses, so a written slot can be read back.
        /// </summary>
        public override void WriteTo(ObjectWriter writer)
        {
            base.WriteTo(writer);
            writer.WriteProperty("Name", name);
            writer.WriteProperty("TypeAnnotation", this.TypeAnnotation);
            writer.WriteSerializedContent("Value", this.Value);
            InfoHelpers.WriteTaggedInfo(this, writer);
        }

        /// <summary>
        /// Builds the public counterpart; the previous element is cast with as, so a previous
        /// element that is not a VL.Model.Slot is passed on as null.
        /// </summary>
        internal override VL.Model.Element CreateRed(VL.Model.Compound parent, VL.Model.Element previous, bool inBatchUpdate)
        {
            return new VL.Model.Slot(parent, previous as VL.Model.Slot, this, inBatchUpdate);
        }

        public override ElementKind Kind => ElementKind.SlotFlag;

        /// <summary>
        /// Explicit interface member returning the same reference as the public TypeAnnotation
        /// property.
        /// </summary>
        ITypeSymbolReference ISlot.TypeAnnotation => this.TypeAnnotation;

        /// <summary>
        /// Creates an instance of Slot.
        /// This constructor for use with deserializers only. Use the static Create factory method instead.
        /// </summary>
        [global::System.Obsolete("This constructor for use with deserializers only. Use the static Create factory method instead.")]
        public Slot(string SerializedId, uint MergeId, uint TouchCount, ImmutableArray<VL.Model.Internal.AttributeData> Attributes, string Name, ITypeSymbolReference TypeAnnotation, CompileTimeValue Value, string Summary, string Remarks, ImmutableArray<string> Tags)
            : this(Element.NewIdentity(), SerializedId, MergeId, TouchCount, Attributes, Name, TypeAnnotation, Value, Summary, Remarks, Tags, false)
        {
        }

        /// <summary>
        /// Every code path that creates a Slot ends here; fields are assigned before Validate so
        /// that validation sees the complete state.
        /// </summary>
        protected Slot(uint identity, string serializedId, uint mergeId, uint touchCount, ImmutableArray<VL.Model.Internal.AttributeData> attributes, string name, ITypeSymbolReference typeAnnotation, CompileTimeValue value, string summary, string remarks, ImmutableArray<string> tags, bool skipValidation)
            : base(identity, serializedId, mergeId, touchCount, attributes, skipValidation)
        {
            this.name = name;
            this.typeAnnotation = typeAnnotation;
            this.value = value;
            this.summary = summary;
            this.remarks = remarks;
            this.tags = tags;
            // Only the default template passes true, because it is built with zeroed fields that
            // have not been through validation.
            if (!skipValidation)
            {
                this.Validate();
            }
        }

        /// <summary>
        /// Gets the value for Name.
        /// </summary>
        public string Name
        {
            get { return this.name; }
        }

        /// <summary>
        /// Gets the value for Remarks.
        /// </summary>
        public string Remarks
        {
            get { return this.remarks; }
        }

        /// <summary>
        /// Gets the value for Summary.
        /// </summary>
        public string Summary
        {
            get { return this.summary; }
        }

        /// <summary>
        /// Gets the value for Tags.
        /// </summary>
        public ImmutableArray<string> Tags
        {
            get { return this.tags; }
        }

        /// <summary>
        /// Gets the value for TypeAnnotation.
        /// </summary>
        public ITypeSymbolReference TypeAnnotation
        {
            get { return this.typeAnnotation; }
        }

        /// <summary>
        /// Gets the value for Value.
        /// </summary>
        public CompileTimeValue Value
        {
            get { return this.value; }
        }

        /// <summary>
        /// Creates a new instance of this class with the specified property values.
        /// </summary>
        public static Slot Create(string name, Optional<string> serializedId = default(Optional<string>), Optional<uint> mergeId = default(Optional<uint>), Optional<uint> touchCount = default(Optional<uint>), Optional<ImmutableArray<VL.Model.Internal.AttributeData>> attributes = default(Optional<ImmutableArray<VL.Model.Internal.AttributeData>>), Optional<ITypeSymbolReference> typeAnnotation = default(Optional<ITypeSymbolReference>), Optional<CompileTimeValue> value = default(Optional<CompileTimeValue>), Optional<string> summary = default(Optional<string>), Optional<string> remarks = default(Optional<string>), Optional<ImmutableArray<string>> tags = default(Optional<ImmutableArray<string>>))
        {
            // Create always draws a fresh identity, so two created slots with equal properties
            // remain distinct elements; name is the one argument that is always applied.
            var identity = Optional.For(Element.NewIdentity());
            // Each option left undefined falls back to DefaultInstance's value, so for example an
            // omitted tags argument yields an empty array rather than an uninitialized
            // ImmutableArray.
            return DefaultInstance.WithFactory(serializedId: Optional.For(serializedId.GetValueOrDefault(DefaultInstance.SerializedId)), mergeId: Optional.For(mergeId.GetValueOrDefault(DefaultInstance.MergeId)), touchCount: Optional.For(touchCount.GetValueOrDefault(DefaultInstance.TouchCount)), attributes: Optional.For(attributes.GetValueOrDefault(DefaultInstance.Attributes)), name: Optional.For(name), typeAnnotation: Optional.For(typeAnnotation.GetValueOrDefault(DefaultInstance.TypeAnnotation)), value: Optional.For(value.GetValueOrDefault(DefaultInstance.Value)), summary: Optional.For(summary.GetValueOrDefault(DefaultInstance.Summary)), remarks: Optional.For(remarks.GetValueOrDefault(DefaultInstance.Remarks)), tags: Optional.For(tags.GetValueOrDefault(DefaultInstance.Tags)), identity: identity);
        }

        public Slot AddAttribute(VL.Model.Internal.AttributeData value)
        {
            // The base method returns an Element; the cast relies on the Element-level WithCore
            // override below, which always produces a Slot.
            return (Slot)base.AddAttribute(value);
        }

        public Slot AddAttributes(params VL.Model.Internal.AttributeData[] values)
        {
            return (Slot)base.AddAttributes(values);
        }

        public Slot AddAttributes(IEnumerable<VL.Model.Internal.AttributeData> values)
        {
            return (Slot)base.AddAttributes(values);
        }

        public Slot AddTag(string value)
        {
            // ImmutableArray.Add appends without checking duplicates, so adding "a" to ["a"] gives
            // ["a", "a"]; the implicit conversion makes the Optional defined.
            Optional<ImmutableArray<string>> nextTags = this.tags.Add(value);
            return With(
                tags: nextTags);
        }

        public Slot AddTags(IEnumerable<string> values)
        {
            // The range is appended in enumeration order; an empty range returns the same array,
            // so With then returns this unchanged.
            Optional<ImmutableArray<string>> nextTags = this.tags.AddRange(values);
            return With(
                tags: nextTags);
        }

        public Slot AddTags(params string[] values)
        {
            Optional<ImmutableArray<string>> nextTags = this.tags.AddRange(values);
            return With(
                tags: nextTags);
        }

        public Slot RemoveAttribute(VL.Model.Internal.AttributeData value)
        {
            return (Slot)base.RemoveAttribute(value);
        }

        public Slot RemoveAttributes(params VL.Model.Internal.AttributeData[] values)
        {
            return (Slot)base.RemoveAttributes(values);
        }

        public Slot RemoveAttributes()
        {
            return (Slot)base.RemoveAttributes();
        }

        public Slot RemoveAttributes(IEnumerable<VL.Model.Internal.AttributeData> values)
        {
            return (Slot)base.RemoveAttributes(values);
        }

        public Slot RemoveTag(string value)
        {
            // Only the first matching tag is removed; when the tag is absent the same array comes
            // back, WithFactory sees no change, and the call returns this.
            Optional<ImmutableArray<string>> nextTags = this.tags.Remove(value);
            return With(
                tags: nextTags);
        }

        public Slot RemoveTags()
        {
            // Clearing an already empty tag array yields the shared Empty array, which compares
            // equal to the current one, so no new instance is built.
            Optional<ImmutableArray<string>> nextTags = this.tags.Clear();
            return With(
                tags: nextTags);
        }

        public Slot RemoveTags(params string[] values)
        {
            // Each value removes one matching occurrence; values that are not present are ignored.
            Optional<ImmutableArray<string>> nextTags = this.tags.RemoveRange(values);
            return With(
                tags: nextTags);
        }

        public Slot RemoveTags(IEnumerable<string> values)
        {
            Optional<ImmutableArray<string>> nextTags = this.tags.RemoveRange(values);
            return With(
                tags: nextTags);
        }

        /// <summary>
        /// Creates a new instance of this class with the specified property values.
        /// </summary>
        public Slot With(Optional<string> serializedId = default(Optional<string>), Optional<uint> mergeId = default(Optional<uint>), Optional<uint> touchCount = default(Optional<uint>), Optional<ImmutableArray<VL.Model.Internal.AttributeData>> attributes = default(Optional<ImmutableArray<VL.Model.Internal.AttributeData>>), Optional<string> name = default(Optional<string>), Optional<ITypeSymbolReference> typeAnnotation = default(Optional<ITypeSymbolReference>), Optional<CompileTimeValue> value = default(Optional<CompileTimeValue>), Optional<string> summary = default(Optional<string>), Optional<string> remarks = default(Optional<string>), Optional<ImmutableArray<string>> tags = default(Optional<ImmutableArray<string>>))
        {
            // Routes through the virtual WithCore so that a derived type can extend the change,
            // with the current identity carried over.
            return this.WithCore(serializedId: serializedId, mergeId: mergeId, touchCount: touchCount, attributes: attributes, name: name, typeAnnotation: typeAnnotation, value: value, summary: summary, remarks: remarks, tags: tags);
        }

        public Slot WithAttributes(IEnumerable<VL.Model.Internal.AttributeData> values)
        {
            return (Slot)base.WithAttributes(values);
        }

        public Slot WithAttributes(params VL.Model.Internal.AttributeData[] values)
        {
            return (Slot)base.WithAttributes(values);
        }

        public Slot WithAttributes(ImmutableArray<VL.Model.Internal.AttributeData> value)
        {
            return (Slot)base.WithAttributes(value);
        }

        public Slot WithMergeId(uint value)
        {
            return (Slot)base.WithMergeId(value);
        }

        /// <summary>
        /// Creates a new instance of this class with the Name property set to the specified value.
        /// </summary>
        public Slot WithName(string value)
        {
            // String equality is by value, so setting the same text returns this without
            // allocating; WithFactory would also detect it, but this check stops earlier.
            if (value == this.name)
            {
                return this;
            }

            Optional<string> newValue = Optional.For(value);
            return With(name: newValue);
        }

        /// <summary>
        /// Creates a new instance of this class with the Remarks property set to the specified value.
        /// </summary>
        public Slot WithRemarks(string value)
        {
            if (value == this.remarks)
            {
                return this;
            }

            Optional<string> newValue = Optional.For(value);
            return With(remarks: newValue);
        }

        public Slot WithSerializedId(string value)
        {
            return (Slot)base.WithSerializedId(value);
        }

        /// <summary>
        /// Creates a new instance of this class with the Summary property set to the specified value.
        /// </summary>
        public Slot WithSummary(string value)
        {
            if (value == this.summary)
            {
                return this;
            }

            Optional<string> newValue = Optional.For(value);
            return With(summary: newValue);
        }

        /// <summary>
        /// Creates a new instance of this class with the Tags property set to the specified value.
        /// </summary>
        public Slot WithTags(ImmutableArray<string> value)
        {
            // ImmutableArray equality compares the backing array reference, so an array with the
            // same contents but a different backing store still produces a new Slot.
            if (value == this.tags)
            {
                return this;
            }

            Optional<ImmutableArray<string>> newValue = Optional.For(value);
            return With(tags: newValue);
        }

        public Slot WithTags(IEnumerable<string> values)
        {
            // The resulting array goes through With, so when it is the same array as the current
            // tags the method returns this.
            Optional<ImmutableArray<string>> nextTags = this.tags.ResetContents(values);
            return With(
                tags: nextTags);
        }

        public Slot WithTags(params string[] values)
        {
            Optional<ImmutableArray<string>> nextTags = this.tags.ResetContents(values);
            return With(
                tags: nextTags);
        }

        public Slot WithTouchCount(uint value)
        {
            return (Slot)base.WithTouchCount(value);
        }

        /// <summary>
        /// Creates a new instance of this class with the TypeAnnotation property set to the specified value.
        /// </summary>
        public Slot WithTypeAnnotation(ITypeSymbolReference value)
        {
            // Type annotations are compared by reference here, in WithFactory and in
            // DiffProperties, so an equal but distinct reference object still counts as a change.
            if (object.ReferenceEquals(value, this.typeAnnotation))
            {
                return this;
            }

            Optional<ITypeSymbolReference> newValue = Optional.For(value);
            return With(typeAnnotation: newValue);
        }

        /// <summary>
        /// Creates a new instance of this class with the Value property set to the specified value.
        /// </summary>
        public Slot WithValue(CompileTimeValue value)
        {
            // Uses CompileTimeValue's == operator, the same comparison WithFactory and
            // DiffProperties use, so all three agree on what counts as unchanged.
            if (value == this.value)
            {
                return this;
            }

            Optional<CompileTimeValue> newValue = Optional.For(value);
            return With(value: newValue);
        }

        /// <summary>
        /// Creates an instance of Slot.
        /// This method for use with serializers only. Use the static Create factory method instead.
        /// </summary>
        internal static Slot CreateWithIdentity(string name, Optional<string> serializedId = default(Optional<string>), Optional<uint> mergeId = default(Optional<uint>), Optional<uint> touchCount = default(Optional<uint>), Optional<ImmutableArray<VL.Model.Internal.AttributeData>> attributes = default(Optional<ImmutableArray<VL.Model.Internal.AttributeData>>), Optional<ITypeSymbolReference> typeAnnotation = default(Optional<ITypeSymbolReference>), Optional<CompileTimeValue> value = default(Optional<CompileTimeValue>), Optional<string> summary = default(Optional<string>), Optional<string> remarks = default(Optional<string>), Optional<ImmutableArray<string>> tags = default(Optional<ImmutableArray<string>>), Optional<uint> identity = default(Optional<uint>))
        {
            // Lets a caller restore a known identity; only when none is supplied is a new one
            // drawn, just as Create does.
            if (!identity.IsDefined)
            {
                identity = Element.NewIdentity();
            }

            return DefaultInstance.WithFactory(serializedId: Optional.For(serializedId.GetValueOrDefault(DefaultInstance.SerializedId)), mergeId: Optional.For(mergeId.GetValueOrDefault(DefaultInstance.MergeId)), touchCount: Optional.For(touchCount.GetValueOrDefault(DefaultInstance.TouchCount)), attributes: Optional.For(attributes.GetValueOrDefault(DefaultInstance.Attributes)), name: Optional.For(name), typeAnnotation: Optional.For(typeAnnotation.GetValueOrDefault(DefaultInstance.TypeAnnotation)), value: Optional.For(value.GetValueOrDefault(DefaultInstance.Value)), summary: Optional.For(summary.GetValueOrDefault(DefaultInstance.Summary)), remarks: Optional.For(remarks.GetValueOrDefault(DefaultInstance.Remarks)), tags: Optional.For(tags.GetValueOrDefault(DefaultInstance.Tags)), identity: identity);
        }

        /// <summary>
        /// Starts from the flags the base element reports and adds one flag for each slot property
        /// that differs; comparing an element to itself, or to a non-Slot, adds nothing.
        /// </summary>
        protected override ElementChangedProperties DiffProperties(Element other)
        {

            var result = base.DiffProperties(other);
            if (other is Slot concrete && !object.ReferenceEquals(other, this))
            {
                if (this.Name != concrete.Name)
                    result |= ElementChangedProperties.Name;
                if (!object.ReferenceEquals(this.TypeAnnotation, concrete.TypeAnnotation))
                    result |= ElementChangedProperties.TypeAnnotation;
                // A change of Value is reported as the Exposition flag, not a flag named after
                // Value.
                if (this.Value != concrete.Value)
                    result |= ElementChangedProperties.Exposition;
                if (this.Summary != concrete.Summary)
                    result |= ElementChangedProperties.Summary;
                if (this.Remarks != concrete.Remarks)
                    result |= ElementChangedProperties.Remarks;
                // Tags are compared by array reference, so for example base flags plus Name and
                // Tags result when both the name and the tag array instance differ.
                if (this.Tags != concrete.Tags)
                    result |= ElementChangedProperties.Tags;
            }

            return result;
        }

        /// <summary>
        /// Element-level entry point used for base properties; it passes no identity, so
        /// WithFactory keeps this.Identity through GetValueOrDefault.
        /// </summary>
        protected override Element WithCore(Optional<string> serializedId = default(Optional<string>), Optional<uint> mergeId = default(Optional<uint>), Optional<uint> touchCount = default(Optional<uint>), Optional<ImmutableArray<VL.Model.Internal.AttributeData>> attributes = default(Optional<ImmutableArray<VL.Model.Internal.AttributeData>>))
        {
            return this.WithFactory(serializedId: serializedId, mergeId: mergeId, touchCount: touchCount, attributes: attributes);
        }

        protected virtual Slot WithCore(Optional<string> serializedId = default(Optional<string>), Optional<uint> mergeId = default(Optional<uint>), Optional<uint> touchCount = default(Optional<uint>), Optional<ImmutableArray<VL.Model.Internal.AttributeData>> attributes = default(Optional<ImmutableArray<VL.Model.Internal.AttributeData>>), Optional<string> name = default(Optional<string>), Optional<ITypeSymbolReference> typeAnnotation = default(Optional<ITypeSymbolReference>), Optional<CompileTimeValue> value = default(Optional<CompileTimeValue>), Optional<string> summary = default(Optional<string>), Optional<string> remarks = default(Optional<string>), Optional<ImmutableArray<string>> tags = default(Optional<ImmutableArray<string>>))
        {
            // The current Identity is passed explicitly; since it always equals this.Identity, the
            // identity clause in WithFactory never triggers from this path.
            return this.WithFactory(serializedId: serializedId, mergeId: mergeId, touchCount: touchCount, attributes: attributes, name: name, typeAnnotation: typeAnnotation, value: value, summary: summary, remarks: remarks, tags: tags, identity: Optional.For(Identity));
        }

        /// <summary>
        /// Only the two arrays need values, because a default ImmutableArray is uninitialized and
        /// would throw on Add or enumeration; strings, references and counters stay null or zero.
        /// </summary>
        private static void CreateDefaultTemplate(ref Template template)
        {
            template.Attributes = ImmutableArray<VL.Model.Internal.AttributeData>.Empty;
            template.Tags = ImmutableArray<string>.Empty;
        }

        /// <summary>
        /// The template slot uses identity 0 and skips validation; it serves only as the source of
        /// default values for Create and CreateWithIdentity.
        /// </summary>
        private static Slot GetDefaultTemplate()
        {
            Template template = default(Template);
            CreateDefaultTemplate(ref template);
            return new Slot(0, template.SerializedId, template.MergeId, template.TouchCount, template.Attributes, template.Name, template.TypeAnnotation, template.Value, template.Summary, template.Remarks, template.Tags, skipValidation: true);
        }

        /// <summary>
        /// The single validation step, run for every Slot built with skipValidation false,
        /// including each new instance from WithFactory.
        /// </summary>
        private void Validate()
        {
            this.EnsureSerializedId();
        }

        private Slot WithFactory(Optional<string> serializedId = default(Optional<string>), Optional<uint> mergeId = default(Optional<uint>), Optional<uint> touchCount = default(Optional<uint>), Optional<ImmutableArray<VL.Model.Internal.AttributeData>> attributes = default(Optional<ImmutableArray<VL.Model.Internal.AttributeData>>), Optional<string> name = default(Optional<string>), Optional<ITypeSymbolReference> typeAnnotation = default(Optional<ITypeSymbolReference>), Optional<CompileTimeValue> value = default(Optional<CompileTimeValue>), Optional<string> summary = default(Optional<string>), Optional<string> remarks = default(Optional<string>), Optional<ImmutableArray<string>> tags = default(Optional<ImmutableArray<string>>), Optional<uint> identity = default(Optional<uint>))
        {
            // An Optional takes part only when it is defined; when no defined value differs from
            // the current one, the same instance is returned, so callers can test reference
            // equality to tell a no-op from a real change.
            if ((identity.IsDefined && identity.Value != this.Identity) ||
                (serializedId.IsDefined && serializedId.Value != this.SerializedId) ||
                (mergeId.IsDefined && mergeId.Value != this.MergeId) ||
                (touchCount.IsDefined && touchCount.Value != this.TouchCount) ||
                (attributes.IsDefined && attributes.Value != this.Attributes) ||
                (name.IsDefined && name.Value != this.Name) ||
                (typeAnnotation.IsDefined && !object.ReferenceEquals(typeAnnotation.Value, this.TypeAnnotation)) ||
                (value.IsDefined && value.Value != this.Value) ||
                (summary.IsDefined && summary.Value != this.Summary) ||
                (remarks.IsDefined && remarks.Value != this.Remarks) ||
                (tags.IsDefined && tags.Value != this.Tags))
            {
                // Undefined options fall back to this instance's values, and skipValidation is
                // false, so Validate runs on each new version.
                return new Slot(
                    identity: identity.GetValueOrDefault(this.Identity),
                    serializedId: serializedId.GetValueOrDefault(this.SerializedId),
                    mergeId: mergeId.GetValueOrDefault(this.MergeId),
                    touchCount: touchCount.GetValueOrDefault(this.TouchCount),
                    attributes: attributes.GetValueOrDefault(this.Attributes),
                    name: name.GetValueOrDefault(this.Name),
                    typeAnnotation: typeAnnotation.GetValueOrDefault(this.TypeAnnotation),
                    value: value.GetValueOrDefault(this.Value),
                    summary: summary.GetValueOrDefault(this.Summary),
                    remarks: remarks.GetValueOrDefault(this.Remarks),
                    tags: tags.GetValueOrDefault(this.Tags),
                    skipValidation: false);
            }

            // Reached when nothing changed, for example With(name: "x") on a slot already named
            // "x".
            return this;
        }

#pragma warning disable CS0618 // Disable warning about obsolete
        /// <summary>
        /// Built once when the type is initialized and shared by all factory calls; the attribute
        /// hides it from the debugger's view.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private static readonly Slot DefaultInstance = GetDefaultTemplate();
#pragma warning restore CS0618 

        /// <summary>
        /// Mutable zeroed holder whose fields mirror the constructor parameters; it is filled only
        /// by CreateDefaultTemplate before the template slot is built.
        /// </summary>
        private struct Template
        {
            internal string Name;
            internal ITypeSymbolReference TypeAnnotation;
            internal CompileTimeValue Value;
            internal string Summary;
            internal string Remarks;
            internal ImmutableArray<string> Tags;
            internal ImmutableArray<VL.Model.Internal.AttributeData> Attributes;
            internal string SerializedId;
            internal uint MergeId;
            internal uint TouchCount;
        }
    }
}
