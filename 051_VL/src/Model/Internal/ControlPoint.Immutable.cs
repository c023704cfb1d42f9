using ImmutableObjectGraph;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.CompilerServices;
using VL.Lang.PublicAPI;
using VL.Core;
using VL.Model.Serialization;
using VL.Lang.Symbols;

namespace VL.Model.Internal
{
    using ImmutableObjectGraph;
    internal partial class ControlPoint : DataHub, IControlPoint, IDataHub, IElement, IHasBounds
    {
        global::VL.Model.Size2 global::VL.Model.IHasBounds.Size => global::VL.Model.IHasBoundsDefaults.Size(this);

        global::VL.Model.Point2 global::VL.Model.IHasBounds.Position => global::VL.Model.IHasBoundsDefaults.Position(this);

        public Rectangle2 Bounds
        {
            get { return this.bounds; }
        }

        public Rectangle2? ExplicitBounds
        {
            get { return this.explicitBounds; }
        }

        public string Name
        {
            get { return this.name; }
        }

        public Alignment Alignment
        {
            get { return this.alignment; }
        }

/// <summary>
/// This constructor for use with deserializers only. Use the static Create factory method instead.
/// </summary>
        [Obsolete("This constructor for use with deserializers only. Use the static Create factory method instead.")]
        public ControlPoint(string SerializedId, uint MergeId, uint TouchCount, ImmutableArray<AttributeData> Attributes, ITypeSymbolReference TypeAnnotation, string Comment, Rectangle2 Bounds, string Name, Alignment Alignment, Rectangle2? ExplicitBounds)
            : this(Element.NewIdentity() ,serializedId: SerializedId, mergeId: MergeId, touchCount: TouchCount, attributes: Attributes, typeAnnotation: TypeAnnotation, comment: Comment, bounds: Bounds, name: Name, alignment: Alignment, explicitBounds: ExplicitBounds, skipValidation: false)
        {
        }

        /// <summary>
        /// Every other constructor and factory path goes through here. Validation runs unless
        /// skipValidation is set, and only the default template sets it.
        /// </summary>
        protected ControlPoint(uint identity ,string serializedId, uint mergeId, uint touchCount, ImmutableArray<AttributeData> attributes, ITypeSymbolReference typeAnnotation, string comment, Rectangle2 bounds, string name, VL.Model.Alignment alignment, Rectangle2? explicitBounds, bool skipValidation)
            : base(identity, serializedId, mergeId, touchCount, attributes, typeAnnotation, comment, skipValidation)
        {
            this.bounds = bounds;
            this.name = name;
            this.alignment = alignment;
            this.explicitBounds = explicitBounds;
            if (!skipValidation)
            {
                // Runs after all fields are assigned, because Validate may read SerializedId and
                // other state set above.
                this.Validate();
            }
        }

#region WithValues

#region 0-ary With method
        /// <summary>
        /// Returns a new <see cref="ControlPoint"/> with <see cref="Element.SerializedId"/>, <see cref="Element.MergeId"/>, <see cref="Element.TouchCount"/>, <see cref="Element.Attributes"/>, <see cref="DataHub.TypeAnnotation"/>, <see cref="DataHub.Comment"/>, <see cref="Bounds"/>, <see cref="Name"/>, <see cref="Alignment"/>, <see cref="ExplicitBounds"/> values replaced as specified in this method's optional parameters.
        /// If all replacement values match their respective properties, this method will return the `this` instance.
        /// </summary>

        public ControlPoint With(
            Optional<string> serializedId = default(Optional<string>),
            Optional<uint> mergeId = default(Optional<uint>),
            Optional<uint> touchCount = default(Optional<uint>),
            Optional<ImmutableArray<AttributeData>> attributes = default(Optional<ImmutableArray<AttributeData>>),
            Optional<ITypeSymbolReference> typeAnnotation = default(Optional<ITypeSymbolReference>),
            Optional<string> comment = default(Optional<string>),
            Optional<Rectangle2> bounds = default(Optional<Rectangle2>),
            Optional<string> name = default(Optional<string>),
            Optional<VL.Model.Alignment> alignment = default(Optional<VL.Model.Alignment>),
            Optional<Rectangle2?> explicitBounds = default(Optional<Rectangle2?>))
        {
            return WithCore(serializedId, mergeId, touchCount, attributes, typeAnnotation, comment, bounds, name, alignment, explicitBounds);
        }

#endregion 0-ary With method

#region 1-ary With method

        /// <summary>
        /// Returns a new <see cref="ControlPoint"/> with <see cref="Alignment"/> replaced with the specified value.
        /// If the replacement value matches the property, this method will return the `this` instance.
        /// </summary>

        public ControlPoint WithAlignment(VL.Model.Alignment value)
        {
            // This shortcut keeps the same instance, so reference-equality checks such as the one
            // in DiffProperties see no change.
            if (value == this.alignment)
            {
                return this;
            }

            var _value = Optional.For(value);
            return this.With(alignment: _value);
        }

#endregion 1-ary With method

#region 1-ary With method

        /// <summary>
        /// Returns a new <see cref="ControlPoint"/> with <see cref="Bounds"/> replaced with the specified value.
        /// If the replacement value matches the property, this method will return the `this` instance.
        /// </summary>

        public ControlPoint WithBounds(Rectangle2 value)
        {
            // Returning the same instance for an equal value keeps change detection cheap; a new
            // copy would count as an edit.
            if (value == this.bounds)
            {
                return this;
            }

            var _value = Optional.For(value);
            return this.With(bounds: _value);
        }

#endregion 1-ary With method

#region 1-ary With method
        /// <summary>
        /// Returns a new <see cref="ControlPoint"/> with <see cref="DataHub.Comment"/> replaced with the specified value.  If all replacement values match their respective properties, this method will return the `this` instance.
        /// </summary>

        public new ControlPoint WithComment(string value)
        {
            // The base class builds the copy through the WithCore override below, so the result is
            // a ControlPoint and the cast holds.
            return (ControlPoint)base.WithComment(value);
        }
#endregion 1-ary With method

#region 1-ary With method

        /// <summary>
        /// Returns a new <see cref="ControlPoint"/> with <see cref="ExplicitBounds"/> replaced with the specified value.
        /// If the replacement value matches the property, this method will return the `this` instance.
        /// </summary>

        public ControlPoint WithExplicitBounds(Rectangle2? value)
        {
            // Nullable.Equals treats two nulls as equal and compares the rectangles when both have
            // a value.
            if (Nullable.Equals(value, this.explicitBounds))
            {
                return this;
            }

            var _value = Optional.For(value);
            return this.With(explicitBounds: _value);
        }

#endregion 1-ary With method
#region 1-ary With method
        /// <summary>
        /// Returns a new <see cref="ControlPoint"/> with <see cref="Element.MergeId"/> replaced with the specified value.  If all replacement values match their respective properties, this method will return the `this` instance.
        /// </summary>

        public new ControlPoint WithMergeId(uint value)
        {
            return (ControlPoint)base.WithMergeId(value);
        }
#endregion 1-ary With method

#region 1-ary With method

        /// <summary>
        /// Returns a new <see cref="ControlPoint"/> with <see cref="Name"/> replaced with the specified value.
        /// If the replacement value matches the property, this method will return the `this` instance.
        /// </summary>

        public ControlPoint WithName(string value)
        {
            // String == compares by value, so an equal but separate string keeps this instance.
            if (value == this.name)
            {
                return this;
            }

            var _value = Optional.For(value);
            return this.With(name: _value);
        }

#endregion 1-ary With method
#region 1-ary With method
        /// <summary>
        /// Returns a new <see cref="ControlPoint"/> with <see cref="Element.SerializedId"/> replaced with the specified value.  If all replacement values match their respective properties, this method will return the `this` instance.
        /// </summary>

        public new ControlPoint WithSerializedId(string value)
        {
            return (ControlPoint)base.WithSerializedId(value);
        }
#endregion 1-ary With method
#region 1-ary With method
        /// <summary>
        /// Returns a new <see cref="ControlPoint"/> with <see cref="Element.TouchCount"/> replaced with the specified value.  If all replacement values match their respective properties, this method will return the `this` instance.
        /// </summary>

        public new ControlPoint WithTouchCount(uint value)
        {
            return (ControlPoint)base.WithTouchCount(value);
        }
#endregion 1-ary With method
#region 1-ary With method
        /// <summary>
        /// Returns a new <see cref="ControlPoint"/> with <see cref="DataHub.TypeAnnotation"/> replaced with the specified value.  If all replacement values match their respective properties, this method will return the `this` instance.
        /// </summary>

        public new ControlPoint WithTypeAnnotation(ITypeSymbolReference value)
        {
            return (ControlPoint)base.WithTypeAnnotation(value);
        }
#endregion 1-ary With method

#region 1-ary With method
        /// <summary>
        /// Returns a new <see cref="ControlPoint"/> with <see cref="Element.Attributes"/> replaced with the specified array.  If all replacement array items match those in the original array, this method will return the `this` instance.
        /// This method has O(n) time complexity, where n is the length of either array.
        /// </summary>

        public new ControlPoint WithAttributes(params AttributeData[] values)
        {
            // These overloads only narrow the return type. The base class does the work and
            // returns a ControlPoint through WithCore.
            return (ControlPoint)base.WithAttributes(values);
        }

        /// <summary>
        /// Returns a new <see cref="ControlPoint"/> with <see cref="Element.Attributes"/> replaced with the specified array.  If all replacement array items match those in the original array, this method will return the `this` instance.
        /// This method has O(n) time complexity, where n is the length of either array.
        /// </summary>

        public new ControlPoint WithAttributes(ImmutableArray<AttributeData> value)
        {
            return (ControlPoint)base.WithAttributes(value);
        }

        /// <summary>
        /// Returns a new <see cref="ControlPoint"/> with <see cref="Element.Attributes"/> replaced with the specified array.  If all replacement array items match those in the original array, this method will return the `this` instance.
        /// This method has O(n) time complexity, where n is the length of either array.
        /// </summary>

        public new ControlPoint WithAttributes(IEnumerable<AttributeData> values)
        {
            return (ControlPoint)base.WithAttributes(values);
        }
#endregion 1-ary With method

#region Attribute collection mutators
        /// <summary>
        /// Returns a new <see cref="ControlPoint"/> with the specified element added to <see cref="Element.Attributes"/>.
        /// </summary>

        public new ControlPoint AddAttribute(AttributeData value)
        {
            // The returned element keeps this element's identity, because the change goes through
            // WithCore, which passes this.Identity on.
            return (ControlPoint)base.AddAttribute(value);
        }

        /// <summary>
        /// Returns a new <see cref="ControlPoint"/> with the specified elements added to <see cref="Element.Attributes"/>.
        /// </summary>

        public new ControlPoint AddAttributes(IEnumerable<AttributeData> values)
        {
            return (ControlPoint)base.AddAttributes(values);
        }

        /// <summary>
        /// Returns a new <see cref="ControlPoint"/> with the specified elements added to <see cref="Element.Attributes"/>.
        /// </summary>

        public new ControlPoint AddAttributes(params AttributeData[] values)
        {
            return (ControlPoint)base.AddAttributes(values);
        }

        /// <summary>
        /// Returns a new <see cref="ControlPoint"/> with the specified element removed from <see cref="Element.Attributes"/>.
        /// </summary>

        public new ControlPoint RemoveAttribute(AttributeData value)
        {
            return (ControlPoint)base.RemoveAttribute(value);
        }

        /// <summary>
        /// Returns a new <see cref="ControlPoint"/> with all elements removed from <see cref="Element.Attributes"/>.
        /// </summary>

        public new ControlPoint RemoveAttributes()
        {
            return (ControlPoint)base.RemoveAttributes();
        }

        /// <summary>
        /// Returns a new <see cref="ControlPoint"/> with the specified elements removed from <see cref="Element.Attributes"/>.
        /// </summary>

        public new ControlPoint RemoveAttributes(IEnumerable<AttributeData> values)
        {
            return (ControlPoint)base.RemoveAttributes(values);
        }

        /// <summary>
        /// Returns a new <see cref="ControlPoint"/> with the specified elements removed from <see cref="Element.Attributes"/>.
        /// </summary>

        public new ControlPoint RemoveAttributes(params AttributeData[] values)
        {
            return (ControlPoint)base.RemoveAttributes(values);
        }
#endregion Attribute collection mutators

#endregion

#region Factories and Validators

#region Factory Instance Initializer
        /// <summary>
        /// This shared template is the starting point for Create and CreateWithIdentity. The
        /// factories always give it a new or given identity, so its own identity 0 never reaches a
        /// created element.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private static readonly ControlPoint DefaultInstance = GetDefaultTemplate();

        private struct Template
        {
            /// <summary>
            /// Every field starts at its default (nulls, zeros, Alignment default). Only Attributes
            /// gets a value, set in CreateDefaultTemplate.
            /// </summary>
            internal string SerializedId;
            internal uint MergeId;
            internal uint TouchCount;
            internal ImmutableArray<AttributeData> Attributes;
            internal ITypeSymbolReference TypeAnnotation;
            internal string Comment;
            internal Rectangle2 Bounds;
            internal string Name;
            internal VL.Model.Alignment Alignment;
            internal Rectangle2? ExplicitBounds;
        }

        static partial void CreateDefaultTemplate(ref Template template);
        static partial void CreateDefaultTemplate(ref Template template)
        {
            // A default ImmutableArray is not the same as an empty one, and most of its members
            // throw. This makes the template start with a usable empty array.
            template.Attributes = ImmutableArray<AttributeData>.Empty;
        }

        private static ControlPoint GetDefaultTemplate()
        {
            Template template = default(Template);
            CreateDefaultTemplate(ref template);
            // Validation is skipped because the template has no SerializedId yet. Running
            // EnsureSerializedId here would give the shared default instance an id that every copy
            // would then inherit.
            var result = new ControlPoint(0 ,serializedId: template.SerializedId, mergeId: template.MergeId, touchCount: template.TouchCount, attributes: template.Attributes, typeAnnotation: template.TypeAnnotation, comment: template.Comment, bounds: template.Bounds, name: template.Name, alignment: template.Alignment, explicitBounds: template.ExplicitBounds, skipValidation: true);
            return result;
        }

#endregion

#region Factory method
        /// <summary>
        /// Creates a new instance of <see cref="ControlPoint"/> with the specified property values, or the default values if not specified.
        /// If the new values are identical to the default values of an existing instance, that instance will be returned.
        /// </summary>
        [SuppressMessage("Microsoft.Design", "CA1026:DefaultParametersShouldNotBeUsed")]
        public static ControlPoint Create(Rectangle2 bounds, Optional<string> serializedId = default(Optional<string>), Optional<uint> mergeId = default(Optional<uint>), Optional<uint> touchCount = default(Optional<uint>), Optional<ImmutableArray<AttributeData>> attributes = default(Optional<ImmutableArray<AttributeData>>), Optional<ITypeSymbolReference> typeAnnotation = default(Optional<ITypeSymbolReference>), Optional<string> comment = default(Optional<string>), Optional<string> name = default(Optional<string>), Optional<VL.Model.Alignment> alignment = default(Optional<VL.Model.Alignment>), Optional<Rectangle2?> explicitBounds = default(Optional<Rectangle2?>))
        {
            // Every call gets a fresh identity, so two ControlPoints made with equal values are
            // still separate elements.
            var identity = Optional.For(NewIdentity());
            // Bounds is the only required value. All other values fall back to the template's
            // values when left undefined.
            return DefaultInstance.WithFactory(serializedId: Optional.For(serializedId.GetValueOrDefault(DefaultInstance.SerializedId)), mergeId: Optional.For(mergeId.GetValueOrDefault(DefaultInstance.MergeId)), touchCount: Optional.For(touchCount.GetValueOrDefault(DefaultInstance.TouchCount)), attributes: Optional.For(attributes.GetValueOrDefault(DefaultInstance.Attributes)), typeAnnotation: Optional.For(typeAnnotation.GetValueOrDefault(DefaultInstance.TypeAnnotation)), comment: Optional.For(comment.GetValueOrDefault(DefaultInstance.Comment)), bounds: Optional.For(bounds), name: Optional.For(name.GetValueOrDefault(DefaultInstance.Name)), alignment: Optional.For(alignment.GetValueOrDefault(DefaultInstance.Alignment)), explicitBounds: Optional.For(explicitBounds.GetValueOrDefault(DefaultInstance.ExplicitBounds)), identity: identity);
        }
#endregion Factory method

#region Mutators

        internal static ControlPoint CreateWithIdentity(Rectangle2 bounds, Optional<string> serializedId = default(Optional<string>), Optional<uint> mergeId = default(Optional<uint>), Optional<uint> touchCount = default(Optional<uint>), Optional<ImmutableArray<AttributeData>> attributes = default(Optional<ImmutableArray<AttributeData>>), Optional<ITypeSymbolReference> typeAnnotation = default(Optional<ITypeSymbolReference>), Optional<string> comment = default(Optional<string>), Optional<string> name = default(Optional<string>), Optional<VL.Model.Alignment> alignment = default(Optional<VL.Model.Alignment>), Optional<Rectangle2?> explicitBounds = default(Optional<Rectangle2?>), Optional<uint> identity = default(Optional<uint>))
        {
            // The caller may keep an identity, for example to rebuild an element that already
            // exists. Without one, it behaves like Create.
            if (!identity.IsDefined)
            {
                identity = NewIdentity();
            }

            // The identity always differs from the template's 0, so WithFactory always builds a
            // new, validated instance.
            return DefaultInstance.WithFactory(serializedId: Optional.For(serializedId.GetValueOrDefault(DefaultInstance.SerializedId)), mergeId: Optional.For(mergeId.GetValueOrDefault(DefaultInstance.MergeId)), touchCount: Optional.For(touchCount.GetValueOrDefault(DefaultInstance.TouchCount)), attributes: Optional.For(attributes.GetValueOrDefault(DefaultInstance.Attributes)), typeAnnotation: Optional.For(typeAnnotation.GetValueOrDefault(DefaultInstance.TypeAnnotation)), comment: Optional.For(comment.GetValueOrDefault(DefaultInstance.Comment)), bounds: Optional.For(bounds), name: Optional.For(name.GetValueOrDefault(DefaultInstance.Name)), alignment: Optional.For(alignment.GetValueOrDefault(DefaultInstance.Alignment)), explicitBounds: Optional.For(explicitBounds.GetValueOrDefault(DefaultInstance.ExplicitBounds)), identity: identity);
        }
#endregion

#endregion

        protected override ElementChangedProperties DiffProperties(Element other)
        {
            // The base class reports the shared properties. This override adds only the four that
            // ControlPoint declares.
            var changedProperties = base.DiffProperties(other);
            var derived = other as ControlPoint;
            if (derived != null)
            {
                // When both are the same instance, nothing can differ, so the field comparisons
                // are skipped.
                if ((object)this != (object)other)
                {
                    if (this.Bounds != derived.Bounds)
                    {
                        changedProperties |= ElementChangedProperties.Bounds;
                    }

                    if (this.Name != derived.Name)
                    {
                        changedProperties |= ElementChangedProperties.Name;
                    }

                    if (this.Alignment != derived.Alignment)
                    {
                        changedProperties |= ElementChangedProperties.Alignment;
                    }

                    // Lifted != on the nullable: null against a value counts as a change, and two
                    // nulls do not.
                    if (this.ExplicitBounds != derived.ExplicitBounds)
                    {
                        changedProperties |= ElementChangedProperties.ExplicitBounds;
                    }
                }
            }

            return changedProperties;
        }

        /// <summary>
        /// The Element-level and DataHub-level overloads route to WithFactory without passing an
        /// identity. Because WithFactory falls back to this.Identity, copies made through
        /// base-class helpers stay the same element.
        /// </summary>
        protected override Element WithCore(Optional<string> serializedId = default(Optional<string>), Optional<uint> mergeId = default(Optional<uint>), Optional<uint> touchCount = default(Optional<uint>), Optional<ImmutableArray<AttributeData>> attributes = default(Optional<ImmutableArray<AttributeData>>))
        {
            return this.WithFactory(serializedId: serializedId, mergeId: mergeId, touchCount: touchCount, attributes: attributes);
        }

        protected override DataHub WithCore(Optional<string> serializedId = default(Optional<string>), Optional<uint> mergeId = default(Optional<uint>), Optional<uint> touchCount = default(Optional<uint>), Optional<ImmutableArray<AttributeData>> attributes = default(Optional<ImmutableArray<AttributeData>>), Optional<ITypeSymbolReference> typeAnnotation = default(Optional<ITypeSymbolReference>), Optional<string> comment = default(Optional<string>))
        {
            return this.WithFactory(serializedId: serializedId, mergeId: mergeId, touchCount: touchCount, attributes: attributes, typeAnnotation: typeAnnotation, comment: comment);
        }

        /// <summary>
        /// Unlike the factories, this path always pins the current identity, so With and the WithX
        /// methods never start a new element.
        /// </summary>
        protected virtual ControlPoint WithCore(Optional<string> serializedId = default(Optional<string>), Optional<uint> mergeId = default(Optional<uint>), Optional<uint> touchCount = default(Optional<uint>), Optional<ImmutableArray<AttributeData>> attributes = default(Optional<ImmutableArray<AttributeData>>), Optional<ITypeSymbolReference> typeAnnotation = default(Optional<ITypeSymbolReference>), Optional<string> comment = default(Optional<string>), Optional<Rectangle2> bounds = default(Optional<Rectangle2>), Optional<string> name = default(Optional<string>), Optional<VL.Model.Alignment> alignment = default(Optional<VL.Model.Alignment>), Optional<Rectangle2?> explicitBounds = default(Optional<Rectangle2?>))
        {
            return this.WithFactory(serializedId: serializedId, mergeId: mergeId, touchCount: touchCount, attributes: attributes, typeAnnotation: typeAnnotation, comment: comment, bounds: bounds, name: name, alignment: alignment, explicitBounds: explicitBounds, identity: Optional.For(this.Identity));
        }

        private void Validate()
        {
            // A ControlPoint built with validation always leaves here with a SerializedId,
            // whatever EnsureSerializedId decides it needs.
            EnsureSerializedId();
        }

        private ControlPoint WithFactory(Optional<string> serializedId = default(Optional<string>), Optional<uint> mergeId = default(Optional<uint>), Optional<uint> touchCount = default(Optional<uint>), Optional<ImmutableArray<AttributeData>> attributes = default(Optional<ImmutableArray<AttributeData>>), Optional<ITypeSymbolReference> typeAnnotation = default(Optional<ITypeSymbolReference>), Optional<string> comment = default(Optional<string>), Optional<Rectangle2> bounds = default(Optional<Rectangle2>), Optional<string> name = default(Optional<string>), Optional<VL.Model.Alignment> alignment = default(Optional<VL.Model.Alignment>), Optional<Rectangle2?> explicitBounds = default(Optional<Rectangle2?>), Optional<uint> identity = default(Optional<uint>))
        {
            // A new instance is built only when some given value differs from the current one.
            // Example: With(name: Name) and With(alignment: Alignment) both return this.
            if ((identity.IsDefined && identity.Value != this.Identity) || (serializedId.IsDefined && serializedId.Value != this.SerializedId) || (mergeId.IsDefined && mergeId.Value != this.MergeId) || (touchCount.IsDefined && touchCount.Value != this.TouchCount) || (attributes.IsDefined && attributes.Value != this.Attributes) || (typeAnnotation.IsDefined && typeAnnotation.Value != this.TypeAnnotation) || (comment.IsDefined && comment.Value != this.Comment) || (bounds.IsDefined && bounds.Value != this.Bounds) || (name.IsDefined && name.Value != this.Name) || (alignment.IsDefined && alignment.Value != this.Alignment) || (explicitBounds.IsDefined && explicitBounds.Value != this.ExplicitBounds))
            {
                // Undefined values are copied from this instance, and validation runs, so every
                // copy made here passes EnsureSerializedId.
                return new ControlPoint(identity: identity.GetValueOrDefault(this.Identity), serializedId: serializedId.GetValueOrDefault(this.SerializedId), mergeId: mergeId.GetValueOrDefault(this.MergeId), touchCount: touchCount.GetValueOrDefault(this.TouchCount), attributes: attributes.GetValueOrDefault(this.Attributes), typeAnnotation: typeAnnotation.GetValueOrDefault(this.TypeAnnotation), comment: comment.GetValueOrDefault(this.Comment), bounds: bounds.GetValueOrDefault(this.Bounds), name: name.GetValueOrDefault(this.Name), alignment: alignment.GetValueOrDefault(this.Alignment), explicitBounds: explicitBounds.GetValueOrDefault(this.ExplicitBounds), skipValidation: false);
            }

            // Returning the same instance signals "no change" to callers that compare by
            // reference.
            return this;
        }
    }
}
