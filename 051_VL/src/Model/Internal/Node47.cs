/*
 * Node47 is an immutable model element that adds a bounds rectangle, an expose-pins flag and a
 * choice-based node reference to the data inherited from NodeOrPatch. Instances come from the
 * ObjectReader constructor, from the Create and CreateWithIdentity factories, or by deriving them
 * from an existing node through With, the With* setters and the WithCore overrides. The factories
 * and those derivation paths all end in WithFactory. WithFactory compares each supplied Optional
 * with the current value and builds a new node only when at least one differs; otherwise it
 * returns the same instance. The factories start from a shared static DefaultInstance built from a
 * Template, and the inherited Add/Remove/With helpers are redeclared with new so they return
 * Node47.
 */
using ImmutableObjectGraph;
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using VL.Core;
using VL.Lang;
using VL.Lib;
using VL.Lib.Animation;
using VL.Lib.Basics.Imaging;
using VL.Lib.Basics.Resources;
using VL.Model.Serialization;


namespace VL.Model.Internal
{
    using ImmutableObjectGraph;
    /// <summary>
    /// Every change produces a new Node47 and leaves the receiver untouched, so a node can be
    /// shared freely between model versions.
    /// </summary>
    internal class Node47 : NodeOrPatch
    {
        /// <summary>
        /// Read-only after construction, like the other two fields; copies made through WithFactory
        /// carry it over unless a new value is supplied.
        /// </summary>
        private readonly Rectangle2 bounds;
        private readonly bool exposePins;
        /// <summary>
        /// Compared by reference, never by value, in WithNodeReference and WithFactory.
        /// </summary>
        private readonly ChoiceBasedNodeReference nodeReference;
        
        /// <summary>
        /// Deserialization path: the base reads the inherited data, and this constructor reads only
        /// the three Node47 properties. It does not call Validate.
        /// </summary>
        public Node47(VL.Model.Serialization.ObjectReader reader) : 
                base(reader)
        {
            // A missing property falls back to the given default. Bounds becomes Rectangle2.Empty,
            // NodeReference becomes null and ExposePins becomes false.
            this.bounds = reader.ReadProperty<Rectangle2>("Bounds", Rectangle2.Empty);
            this.nodeReference = reader.ReadProperty<ChoiceBasedNodeReference>("NodeReference", null);
            this.exposePins = reader.ReadProperty<bool>("ExposePins", false);
        }
        
        /// <summary>
        /// Replaces every NodeFragment child with the given fragments and keeps the other children
        /// in their order. For example, children [A, F1, B, F2] with fragments [G] give [A, B, G],
        /// because the new fragments are appended at the end. An empty sequence removes all
        /// fragments.
        /// </summary>
        public Node47 WithFragments(IEnumerable<NodeFragment> fragments)
        {
            // The builder is a mutable copy, so the RemoveAll and AddRange below never touch this
            // node's Children array.
            var list = Children.ToBuilder();
            list.RemoveAll(e => e is NodeFragment);
            list.AddRange(fragments);
            return WithChildren(list);
        }
        
        
        /// <summary>
        /// This element type has no red counterpart, so any call to CreateRed on a Node47 throws.
        /// </summary>
        internal override VL.Model.Element CreateRed(VL.Model.Compound parent, VL.Model.Element? previous = null, bool inBatchUpdate = false)
        {
            throw new NotSupportedException();
        }
        
        
        /// <summary>
        /// This constructor for use with deserializers only. Use the static Create factory method instead.
        /// </summary>
        [Obsolete("This constructor for use with deserializers only. Use the static Create factory method instead.")]
        public Node47(string SerializedId, uint MergeId, uint TouchCount, ImmutableArray<AttributeData> Attributes, ImmutableArray<Element> Children, string Summary, string Remarks, ImmutableArray<string> Tags, ChoiceBasedNodeReference NodeReference, Rectangle2 Bounds, bool ExposePins)
            : this(Element.NewIdentity(), SerializedId, MergeId, TouchCount, Attributes, Children, Summary, Remarks, Tags, NodeReference, Bounds, ExposePins, false, Optional.For<System.Collections.Immutable.ImmutableDictionary<uint, System.Collections.Generic.KeyValuePair<Element, uint>>>(null))
        {
        }
        
        /// <summary>
        /// All non-reader construction ends here. The identity and lookupTable go to the base
        /// together with the shared data. When skipValidation is true, Validate is skipped;
        /// GetDefaultTemplate uses this for the identity-0 DefaultInstance.
        /// </summary>
        protected Node47(uint identity, string serializedId, uint mergeId, uint touchCount, ImmutableArray<AttributeData> attributes, ImmutableArray<Element> children, string summary, string remarks, ImmutableArray<string> tags, ChoiceBasedNodeReference nodeReference, Rectangle2 bounds, bool exposePins, bool skipValidation, Optional<System.Collections.Immutable.ImmutableDictionary<uint, System.Collections.Generic.KeyValuePair<Element, uint>>> lookupTable)
            : base(identity, serializedId, mergeId, touchCount, attributes, children, summary, remarks, tags, skipValidation, lookupTable)
        {
            this.nodeReference = nodeReference;
            this.bounds = bounds;
            this.exposePins = exposePins;
            // Validate only calls EnsureSerializedId. Skipping it leaves DefaultInstance with
            // whatever SerializedId its Template held.
            if (!skipValidation)
            {
                Validate();
            }
        }
        public Rectangle2 Bounds
        {
            get { return this.bounds; }
        }
        public bool ExposePins
        {
            get { return this.exposePins; }
        }
        public ChoiceBasedNodeReference NodeReference
        {
            get { return this.nodeReference; }
        }
        
        /// <summary>
        /// Builds a node with a fresh identity. Each omitted Optional takes DefaultInstance's
        /// value: empty attribute, child and tag arrays, null strings, zero counters, false, and
        /// the Template's default Rectangle2. The nodeReference argument is required and is always
        /// wrapped as defined, even when it is null. Every value is passed as defined to
        /// DefaultInstance.WithFactory, which copies only if something differs from the default.
        /// </summary>
        public static Node47 Create(ChoiceBasedNodeReference nodeReference, Optional<string> serializedId = default(Optional<string>), Optional<uint> mergeId = default(Optional<uint>), Optional<uint> touchCount = default(Optional<uint>), Optional<ImmutableArray<AttributeData>> attributes = default(Optional<ImmutableArray<AttributeData>>), Optional<ImmutableArray<Element>> children = default(Optional<ImmutableArray<Element>>), Optional<string> summary = default(Optional<string>), Optional<string> remarks = default(Optional<string>), Optional<ImmutableArray<string>> tags = default(Optional<ImmutableArray<string>>), Optional<Rectangle2> bounds = default(Optional<Rectangle2>), Optional<bool> exposePins = default(Optional<bool>))
        {
            // A new identity is drawn on every Create call, so two calls with identical arguments
            // still yield distinct identities.
            var identity = Optional.For(Element.NewIdentity());
            return DefaultInstance.WithFactory(
                Optional.For(serializedId.GetValueOrDefault(DefaultInstance.SerializedId)), 
                Optional.For(mergeId.GetValueOrDefault(DefaultInstance.MergeId)), 
                Optional.For(touchCount.GetValueOrDefault(DefaultInstance.TouchCount)), 
                Optional.For(attributes.GetValueOrDefault(DefaultInstance.Attributes)), 
                Optional.For(children.GetValueOrDefault(DefaultInstance.Children)), 
                Optional.For(summary.GetValueOrDefault(DefaultInstance.Summary)), 
                Optional.For(remarks.GetValueOrDefault(DefaultInstance.Remarks)), 
                Optional.For(tags.GetValueOrDefault(DefaultInstance.Tags)), 
                Optional.For(nodeReference), 
                Optional.For(bounds.GetValueOrDefault(DefaultInstance.Bounds)), 
                Optional.For(exposePins.GetValueOrDefault(DefaultInstance.ExposePins)), 
                identity
            );
        }
        
        /// <summary>
        /// This and the redeclared members below just cast the base result back to Node47. The
        /// WithCore overrides in this class return either this or a Node47 built by WithFactory.
        /// </summary>
        public new Node47 AddAttribute(AttributeData value)
        {
            return (Node47)base.AddAttribute(value);
        }
        
        public new Node47 AddAttributes(IEnumerable<AttributeData> values)
        {
            return (Node47)base.AddAttributes(values);
        }
        
        public new Node47 AddAttributes(params AttributeData[] values)
        {
            return (Node47)base.AddAttributes(values);
        }
        
        public new Node47 AddChild(Element value)
        {
            return (Node47)base.AddChild(value);
        }
        
        public new Node47 AddChildren(IEnumerable<Element> values)
        {
            return (Node47)base.AddChildren(values);
        }
        
        public new Node47 AddChildren(params Element[] values)
        {
            return (Node47)base.AddChildren(values);
        }
        
        public new Node47 AddTag(string value)
        {
            return (Node47)base.AddTag(value);
        }
        
        public new Node47 AddTags(params string[] values)
        {
            return (Node47)base.AddTags(values);
        }
        
        public new Node47 AddTags(IEnumerable<string> values)
        {
            return (Node47)base.AddTags(values);
        }
        
        public new Node47 RemoveAttribute(AttributeData value)
        {
            return (Node47)base.RemoveAttribute(value);
        }
        
        public new Node47 RemoveAttributes()
        {
            return (Node47)base.RemoveAttributes();
        }
        
        public new Node47 RemoveAttributes(params AttributeData[] values)
        {
            return (Node47)base.RemoveAttributes(values);
        }
        
        public new Node47 RemoveAttributes(IEnumerable<AttributeData> values)
        {
            return (Node47)base.RemoveAttributes(values);
        }
        
        public new Node47 RemoveChild(Element value)
        {
            return (Node47)base.RemoveChild(value);
        }
        
        public new Node47 RemoveChildren()
        {
            return (Node47)base.RemoveChildren();
        }
        
        public new Node47 RemoveChildren(IEnumerable<Element> values)
        {
            return (Node47)base.RemoveChildren(values);
        }
        
        public new Node47 RemoveChildren(params Element[] values)
        {
            return (Node47)base.RemoveChildren(values);
        }
        
        public new Node47 RemoveTag(string value)
        {
            return (Node47)base.RemoveTag(value);
        }
        
        public new Node47 RemoveTags(params string[] values)
        {
            return (Node47)base.RemoveTags(values);
        }
        
        public new Node47 RemoveTags()
        {
            return (Node47)base.RemoveTags();
        }
        
        public new Node47 RemoveTags(IEnumerable<string> values)
        {
            return (Node47)base.RemoveTags(values);
        }
        
        /// <summary>
        /// Undefined parameters keep their current values. The call goes to the 11-parameter
        /// WithCore, which also passes this node's identity, so the result keeps the same identity.
        /// </summary>
        public new Node47 With(Optional<string> serializedId = default(Optional<string>), Optional<uint> mergeId = default(Optional<uint>), Optional<uint> touchCount = default(Optional<uint>), Optional<ImmutableArray<AttributeData>> attributes = default(Optional<ImmutableArray<AttributeData>>), Optional<ImmutableArray<Element>> children = default(Optional<ImmutableArray<Element>>), Optional<string> summary = default(Optional<string>), Optional<string> remarks = default(Optional<string>), Optional<ImmutableArray<string>> tags = default(Optional<ImmutableArray<string>>), Optional<ChoiceBasedNodeReference> nodeReference = default(Optional<ChoiceBasedNodeReference>), Optional<Rectangle2> bounds = default(Optional<Rectangle2>), Optional<bool> exposePins = default(Optional<bool>))
        {
            return this.WithCore(serializedId, mergeId, touchCount, attributes, children, summary, remarks, tags, nodeReference, bounds, exposePins);
        }
        
        public new Node47 WithAttributes(IEnumerable<AttributeData> values)
        {
            return (Node47)base.WithAttributes(values);
        }
        
        public new Node47 WithAttributes(ImmutableArray<AttributeData> value)
        {
            return (Node47)base.WithAttributes(value);
        }
        
        public new Node47 WithAttributes(params AttributeData[] values)
        {
            return (Node47)base.WithAttributes(values);
        }
        
        /// <summary>
        /// Returning this when the bounds are equal under Rectangle2's == avoids an allocation and
        /// lets callers detect a no-op by reference.
        /// </summary>
        public Node47 WithBounds(Rectangle2 value)
        {
            if (value == this.bounds) return this;
            var optional = Optional.For(value);
            return With(bounds: optional);
        }
        
        public new Node47 WithChildren(params Element[] values)
        {
            return (Node47)base.WithChildren(values);
        }
        
        public new Node47 WithChildren(IEnumerable<Element> values)
        {
            return (Node47)base.WithChildren(values);
        }
        
        public new Node47 WithChildren(ImmutableArray<Element> value)
        {
            return (Node47)base.WithChildren(value);
        }
        
        /// <summary>
        /// Same shortcut as WithBounds. Setting the flag to its current value returns this
        /// unchanged.
        /// </summary>
        public Node47 WithExposePins(bool value)
        {
            if (value == this.exposePins) return this;
            var optional = Optional.For(value);
            return With(exposePins: optional);
        }
        
        public new Node47 WithMergeId(uint value)
        {
            return (Node47)base.WithMergeId(value);
        }
        
        public Node47 WithNodeReference(ChoiceBasedNodeReference value)
        {
            // The casts to object force a reference comparison even if ChoiceBasedNodeReference
            // overloads ==. An equal but distinct reference object therefore still produces a new
            // node.
            if ((object)value == (object)this.nodeReference) return this;
            var optional = Optional.For(value);
            return With(nodeReference: optional);
        }
        
        public new Node47 WithRemarks(string value)
        {
            return (Node47)base.WithRemarks(value);
        }
        
        public new Node47 WithSerializedId(string value)
        {
            return (Node47)base.WithSerializedId(value);
        }
        
        public new Node47 WithSummary(string value)
        {
            return (Node47)base.WithSummary(value);
        }
        
        public new Node47 WithTags(ImmutableArray<string> value)
        {
            return (Node47)base.WithTags(value);
        }
        
        public new Node47 WithTags(IEnumerable<string> values)
        {
            return (Node47)base.WithTags(values);
        }
        
        public new Node47 WithTags(params string[] values)
        {
            return (Node47)base.WithTags(values);
        }
        
        public new Node47 WithTouchCount(uint value)
        {
            return (Node47)base.WithTouchCount(value);
        }
        
        /// <summary>
        /// Like Create, but the caller may supply the identity. When identity is not defined, a new
        /// one is drawn, so the behavior then matches Create.
        /// </summary>
        internal new static Node47 CreateWithIdentity(ChoiceBasedNodeReference nodeReference, Optional<string> serializedId = default(Optional<string>), Optional<uint> mergeId = default(Optional<uint>), Optional<uint> touchCount = default(Optional<uint>), Optional<ImmutableArray<AttributeData>> attributes = default(Optional<ImmutableArray<AttributeData>>), Optional<ImmutableArray<Element>> children = default(Optional<ImmutableArray<Element>>), Optional<string> summary = default(Optional<string>), Optional<string> remarks = default(Optional<string>), Optional<ImmutableArray<string>> tags = default(Optional<ImmutableArray<string>>), Optional<Rectangle2> bounds = default(Optional<Rectangle2>), Optional<bool> exposePins = default(Optional<bool>), Optional<uint> identity = default(Optional<uint>))
        {
            // The uint from NewIdentity is converted into a defined Optional<uint>, so WithFactory
            // always receives an explicit identity.
            if (!identity.IsDefined) identity = Element.NewIdentity();
            return DefaultInstance.WithFactory(
                Optional.For(serializedId.GetValueOrDefault(DefaultInstance.SerializedId)), 
                Optional.For(mergeId.GetValueOrDefault(DefaultInstance.MergeId)), 
                Optional.For(touchCount.GetValueOrDefault(DefaultInstance.TouchCount)), 
                Optional.For(attributes.GetValueOrDefault(DefaultInstance.Attributes)), 
                Optional.For(children.GetValueOrDefault(DefaultInstance.Children)), 
                Optional.For(summary.GetValueOrDefault(DefaultInstance.Summary)), 
                Optional.For(remarks.GetValueOrDefault(DefaultInstance.Remarks)), 
                Optional.For(tags.GetValueOrDefault(DefaultInstance.Tags)), 
                Optional.For(nodeReference), 
                Optional.For(bounds.GetValueOrDefault(DefaultInstance.Bounds)), 
                Optional.For(exposePins.GetValueOrDefault(DefaultInstance.ExposePins)), 
                identity
            );
        }
        /// <summary>
        /// Overrides the Element-level WithCore signature. Because no identity is passed,
        /// WithFactory keeps this.Identity, and the Node47-specific fields stay as they are.
        /// </summary>
        protected override Element WithCore(Optional<string> serializedId = default(Optional<string>), Optional<uint> mergeId = default(Optional<uint>), Optional<uint> touchCount = default(Optional<uint>), Optional<ImmutableArray<AttributeData>> attributes = default(Optional<ImmutableArray<AttributeData>>))
        {
            return WithFactory(serializedId, mergeId, touchCount, attributes);
        }
        /// <summary>
        /// Same for the Compound-level signature, which adds children. A different children array
        /// here also drops the reuse of the lookup table in WithFactory.
        /// </summary>
        protected override Compound WithCore(Optional<string> serializedId = default(Optional<string>), Optional<uint> mergeId = default(Optional<uint>), Optional<uint> touchCount = default(Optional<uint>), Optional<ImmutableArray<AttributeData>> attributes = default(Optional<ImmutableArray<AttributeData>>), Optional<ImmutableArray<Element>> children = default(Optional<ImmutableArray<Element>>))
        {
            return WithFactory(serializedId, mergeId, touchCount, attributes, children);
        }
        /// <summary>
        /// Same for the NodeOrPatch-level signature. Summary, remarks and tags are forwarded;
        /// nodeReference, bounds and exposePins keep their current values.
        /// </summary>
        protected override NodeOrPatch WithCore(Optional<string> serializedId = default(Optional<string>), Optional<uint> mergeId = default(Optional<uint>), Optional<uint> touchCount = default(Optional<uint>), Optional<ImmutableArray<AttributeData>> attributes = default(Optional<ImmutableArray<AttributeData>>), Optional<ImmutableArray<Element>> children = default(Optional<ImmutableArray<Element>>), Optional<string> summary = default(Optional<string>), Optional<string> remarks = default(Optional<string>), Optional<ImmutableArray<string>> tags = default(Optional<ImmutableArray<string>>))
        {
            return WithFactory(serializedId, mergeId, touchCount, attributes, children, summary, remarks, tags);
        }
        /// <summary>
        /// Passes this.Identity explicitly. Because it equals the current identity, the identity on
        /// its own never triggers a copy in WithFactory.
        /// </summary>
        protected virtual Node47 WithCore(Optional<string> serializedId = default(Optional<string>), Optional<uint> mergeId = default(Optional<uint>), Optional<uint> touchCount = default(Optional<uint>), Optional<ImmutableArray<AttributeData>> attributes = default(Optional<ImmutableArray<AttributeData>>), Optional<ImmutableArray<Element>> children = default(Optional<ImmutableArray<Element>>), Optional<string> summary = default(Optional<string>), Optional<string> remarks = default(Optional<string>), Optional<ImmutableArray<string>> tags = default(Optional<ImmutableArray<string>>), Optional<ChoiceBasedNodeReference> nodeReference = default(Optional<ChoiceBasedNodeReference>), Optional<Rectangle2> bounds = default(Optional<Rectangle2>), Optional<bool> exposePins = default(Optional<bool>))
        {
            return WithFactory(serializedId, mergeId, touchCount, attributes, children, summary, remarks, tags, nodeReference, bounds, exposePins, Optional.For(this.Identity));
        }
        
        /// <summary>
        /// The arrays are set to Empty because a default ImmutableArray wraps no array and throws
        /// on enumeration or Length. The Template's other fields stay at their defaults: null
        /// strings and reference, 0 counters, false and default Rectangle2.
        /// </summary>
        private static void CreateDefaultTemplate(ref Template template)
        {
            template.Attributes = ImmutableArray<AttributeData>.Empty;
            template.Children = ImmutableArray<Element>.Empty;
            template.Tags = ImmutableArray<string>.Empty;
        }
        
        /// <summary>
        /// Built once during static initialization and hidden from the debugger view. It is the
        /// base every Create and CreateWithIdentity call copies from.
        /// </summary>
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private static readonly Node47 DefaultInstance = GetDefaultTemplate();
        
        /// <summary>
        /// The instance uses identity 0, skips validation and gets an Optional.For wrapping a null
        /// lookup table.
        /// </summary>
        private static Node47 GetDefaultTemplate()
        {
            var template = new Template();
            CreateDefaultTemplate(ref template);
            return new Node47(0, template.SerializedId, template.MergeId, template.TouchCount, template.Attributes, template.Children, template.Summary, template.Remarks, template.Tags, template.NodeReference, template.Bounds, template.ExposePins, true, Optional.For<System.Collections.Immutable.ImmutableDictionary<uint, System.Collections.Generic.KeyValuePair<Element, uint>>>(null));
        }
        
        /// <summary>
        /// A holder for the default value of each constructor argument, filled in by
        /// CreateDefaultTemplate before GetDefaultTemplate reads it.
        /// </summary>
        struct Template
        {
            internal ImmutableArray<AttributeData> Attributes;
            internal Rectangle2 Bounds;
            internal ImmutableArray<Element> Children;
            internal bool ExposePins;
            internal uint MergeId;
            internal ChoiceBasedNodeReference NodeReference;
            internal string Remarks;
            internal string SerializedId;
            internal string Summary;
            internal ImmutableArray<string> Tags;
            internal uint TouchCount;
        }
        
        /// <summary>
        /// Runs from the protected constructor whenever skipValidation is false, which includes
        /// every copy made by WithFactory.
        /// </summary>
        private void Validate()
        {
            this.EnsureSerializedId();
        }
        
        /// <summary>
        /// This is the core copy-on-write step. For example, take a node with ExposePins false.
        /// Calling it with exposePins true meets the condition, so a new Node47 is built with the
        /// same identity, every other value copied, ExposePins true and validation on. Calling it
        /// with exposePins false meets no clause, so the node is returned as is.
        /// </summary>
        private Node47 WithFactory(Optional<string> serializedId = default(Optional<string>), Optional<uint> mergeId = default(Optional<uint>), Optional<uint> touchCount = default(Optional<uint>), Optional<ImmutableArray<AttributeData>> attributes = default(Optional<ImmutableArray<AttributeData>>), Optional<ImmutableArray<Element>> children = default(Optional<ImmutableArray<Element>>), Optional<string> summary = default(Optional<string>), Optional<string> remarks = default(Optional<string>), Optional<ImmutableArray<string>> tags = default(Optional<ImmutableArray<string>>), Optional<ChoiceBasedNodeReference> nodeReference = default(Optional<ChoiceBasedNodeReference>), Optional<Rectangle2> bounds = default(Optional<Rectangle2>), Optional<bool> exposePins = default(Optional<bool>), Optional<uint> identity = default(Optional<uint>))
        {
            // ImmutableArray's != compares the wrapped array reference, not its contents, so a
            // content-equal array built separately counts as a change. Strings are compared by
            // value, and the node reference by reference.
            if (identity.IsDefined && identity.Value != this.Identity ||
                serializedId.IsDefined && serializedId.Value != this.SerializedId ||
                mergeId.IsDefined && mergeId.Value != this.MergeId ||
                touchCount.IsDefined && touchCount.Value != this.TouchCount ||
                attributes.IsDefined && attributes.Value != this.Attributes ||
                children.IsDefined && children.Value != this.Children ||
                summary.IsDefined && summary.Value != this.Summary ||
                remarks.IsDefined && remarks.Value != this.Remarks ||
                tags.IsDefined && tags.Value != this.Tags ||
                nodeReference.IsDefined && (object)nodeReference.Value != (object)this.NodeReference ||
                bounds.IsDefined && bounds.Value != this.Bounds ||
                exposePins.IsDefined && exposePins.Value != this.ExposePins)
            {
                // skipValidation is false, so EnsureSerializedId runs on every copy.
                return new Node47(
                    identity.GetValueOrDefault(this.Identity), 
                    serializedId.GetValueOrDefault(this.SerializedId), 
                    mergeId.GetValueOrDefault(this.MergeId), 
                    touchCount.GetValueOrDefault(this.TouchCount), 
                    attributes.GetValueOrDefault(this.Attributes), 
                    children.GetValueOrDefault(this.Children), 
                    summary.GetValueOrDefault(this.Summary), 
                    remarks.GetValueOrDefault(this.Remarks), 
                    tags.GetValueOrDefault(this.Tags), 
                    nodeReference.GetValueOrDefault(this.NodeReference), 
                    bounds.GetValueOrDefault(this.Bounds), 
                    exposePins.GetValueOrDefault(this.ExposePins), false,
                    children.IsDefined && children.Value != this.Children ? default(Optional<System.Collections.Immutable.ImmutableDictionary<uint, System.Collections.Generic.KeyValuePair<Element, uint>>>) : Optional.For(this.lookupTable));
            }
        
            // Returning the receiver when nothing changed keeps no-op updates allocation-free, and
            // callers can detect them by comparing references.
            return this;
        }
    }
}
