/*
 * Defines an immutable canvas node for the patch model: a compound element that holds child
 * elements plus a name, position, default category, a borders flag and a canvas type. Every
 * instance comes from the deserializing constructors or from the Create factories, and every
 * change goes through With-style methods. The Create factories start from a shared default
 * template, and all changes funnel into one private WithFactory. WithFactory returns the same
 * instance when nothing differs and otherwise builds a new Canvas that keeps the identity unless
 * told otherwise. WriteTo and the ObjectReader constructor use the same property keys, so a
 * written canvas reads back the same fields.
 */
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Diagnostics;
using System.Linq;

using ImmutableObjectGraph;
using VL.Lang.Symbols;
using VL.Model.Serialization;

#pragma warning disable CS0436
namespace VL.Model.Internal
{
    /// <summary>
    /// Represents a canvas with optional child elements inside a patch
    /// <seealso cref="ElementKind.Canvas"/>
    /// </summary>
    internal class Canvas : Compound, ICanvas, ICompound, IElement, IHasBounds
    {
        /// <summary>
        /// Explicit IHasBounds member whose size is computed by the shared IHasBoundsDefaults
        /// helper rather than stored on the canvas.
        /// </summary>
        global::VL.Model.Size2 global::VL.Model.IHasBounds.Size => global::VL.Model.IHasBoundsDefaults.Size(this);

        #region fields
        /// <summary>
        /// All five canvas fields are readonly; a changed value always means a new Canvas instance
        /// built by WithFactory.
        /// </summary>
        private readonly string name;
        private readonly Point2 position;
        private readonly Category category;
        private readonly bool bordersChecked;
        private readonly CanvasType canvasType;
        #endregion

        /// <summary>
        /// Template from which the Create factories fill in any value the caller leaves undefined;
        /// it is built with identity 0 and without validation.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private static readonly Canvas DefaultInstance = GetDefaultTemplate();


        #region non-constructor
        /// <summary>
        /// Creates a new non-default immutable Canvas instance.
        /// </summary>
        /// <returns>An immutable instance of Canvas.</returns>
        public static Canvas Create(
            ImmutableArray<Element> children
        )
        {
            // Passes only the children as a defined optional (the fifth argument), so every other
            // value comes from the default template.
            return Create(default, default, default, default, new Optional<ImmutableArray<Element>>(children), default, default, default, default, default);
        }
        #endregion

        /// <summary>
        /// Constructor for use with deserializers only. Use the static Create factory method instead.
        /// </summary>
        public Canvas(ObjectReader reader)
            : base(reader)
        {
            // The name is read as a NameAndVersion, defaulting to its default value, and then
            // converted to a string by an explicit cast.
            this.name = (String)reader.ReadProperty("Name", default(NameAndVersion));
            this.position = reader.ReadProperty("Position", Point2.Zero);
            // A null or empty stored category leaves the category field null.
            var category = reader.ReadProperty<String>("DefaultCategory");
            if (!string.IsNullOrEmpty(category))
            {
                // Do not resolve here to not load assemblies too eagerly (and we can't let it silently fail as this might lead to clearing the setting if the user changes it).
                // Instead the resolving happens at the few places where the information is being used.
                this.category = VL.Lang.Symbols.Category.GetCategoryForFullName(category, null, false);
            }
            // When the property is absent, the reader falls back to BordersChecked true and
            // CanvasType.Category, the same defaults WriteTo passes.
            this.bordersChecked = reader.ReadProperty("BordersChecked", true);
            this.canvasType = reader.ReadProperty("CanvasType", CanvasType.Category);
        }

        /// <summary>
        /// Forwards to the main constructor with a freshly allocated identity, no lookup table and
        /// validation enabled.
        /// </summary>
        [Obsolete("This constructor for use with deserializers only. Use the static Create factory method instead.")]
        public Canvas(string SerializedId, uint MergeId, uint TouchCount, ImmutableArray<AttributeData> Attributes, ImmutableArray<Element> Children, string Name, Point2 Position, Category Category, bool BordersChecked, CanvasType CanvasType)
            : this(Element.NewIdentity(), SerializedId, MergeId, TouchCount, Attributes, Children, Name, Position, Category, BordersChecked, CanvasType, false, (ImmutableDictionary<uint, KeyValuePair<Element, uint>>)null)
        {
        }

        /// <summary>
        /// Every other construction path ends here; skipValidation is true only when the default
        /// template is built, so all other instances run Validate after the fields are assigned.
        /// </summary>
        protected Canvas(uint identity, string serializedId, uint mergeId, uint touchCount, ImmutableArray<AttributeData> attributes, ImmutableArray<Element> children, string name, Point2 position, Category category, bool bordersChecked, CanvasType canvasType, bool skipValidation, Optional<ImmutableDictionary<uint, KeyValuePair<Element, uint>>> lookupTable)
            : base(identity, serializedId, mergeId, touchCount, attributes, children, skipValidation, lookupTable)
        {
            this.name = name;
            this.position = position;
            this.category = category;
            this.bordersChecked = bordersChecked;
            this.canvasType = canvasType;
            if (!skipValidation)
                this.Validate();
        }

        /// <inheritdoc/>
        public override void WriteTo(ObjectWriter writer)
        {
            // The base element properties are written first, then the canvas properties under the
            // same keys the reader constructor reads back.
            base.WriteTo(writer);
            writer.WriteProperty("Name", this.Name);
            writer.WritePropertyFlat("Position", this.Position, default(Point2));
            // Only the category's full name is stored; on load it is turned back into a Category
            // through GetCategoryForFullName, and a null category writes a null name.
            writer.WriteProperty("DefaultCategory", this.Category?.FullName);
            writer.WriteProperty("BordersChecked", this.bordersChecked, true);
            writer.WriteProperty("CanvasType", this.CanvasType, CanvasType.Category);
        }

        /// <summary>
        /// Wraps this internal node in the public Model.Canvas; a previous element that is not a
        /// Model.Canvas is passed on as null because of the 'as' cast.
        /// </summary>
        internal override Model.Element CreateRed(Model.Compound parent, Model.Element? previous, bool inBatchUpdate)
        {
            return new Model.Canvas(parent, previous as Model.Canvas, this, inBatchUpdate);
        }

        /// <inheritdoc/>
        public override ElementKind Kind => ElementKind.Canvas;

        /// <inheritdoc/>
        public IEnumerable<ICanvas> Canvases => this.Children.OfType<ICanvas>();

        /// <inheritdoc/>
        public IEnumerable<INodeDefinition> Definitions => this.Children.OfType<INodeDefinition>();

        /// <summary>
        /// Returns the stored category as read, without resolving it, in line with the deferred
        /// resolution described in the reader constructor.
        /// </summary>
        Category ICanvas.ManualCategory => Category;


        ///<inheritdoc/>
        Rectangle2 IHasBounds.Bounds => new Rectangle2(this.Position, Size2.Empty);

        public bool BordersChecked => this.bordersChecked;

        public CanvasType CanvasType => this.canvasType;

        public Category Category => this.category;

        public string Name => this.name;

        public Point2 Position => this.position;

        /// <summary>
        /// Each undefined argument is replaced by the default template's value, and the template's
        /// WithFactory then builds a canvas with a newly allocated identity. For example,
        /// Create(name: "A") gives a canvas named "A" with the template's empty children and
        /// attributes.
        /// </summary>
        public static Canvas Create(
            Optional<string> serializedId = default,
            Optional<uint> mergeId = default,
            Optional<uint> touchCount = default,
            Optional<ImmutableArray<AttributeData>> attributes = default,
            Optional<ImmutableArray<Element>> children = default,
            Optional<string> name = default,
            Optional<Point2> position = default,
            Optional<Category> category = default,
            Optional<bool> bordersChecked = default,
            Optional<CanvasType> canvasType = default)
        {
            var identity = Optional.For(Element.NewIdentity());
            return DefaultInstance.WithFactory(
                serializedId: Optional.For(serializedId.GetValueOrDefault(DefaultInstance.SerializedId)),
                mergeId: Optional.For(mergeId.GetValueOrDefault(DefaultInstance.MergeId)),
                touchCount: Optional.For(touchCount.GetValueOrDefault(DefaultInstance.TouchCount)),
                attributes: Optional.For(attributes.GetValueOrDefault(DefaultInstance.Attributes)),
                children: Optional.For(children.GetValueOrDefault(DefaultInstance.Children)),
                name: Optional.For(name.GetValueOrDefault(DefaultInstance.Name)),
                position: Optional.For(position.GetValueOrDefault(DefaultInstance.Position)),
                category: Optional.For(category.GetValueOrDefault(DefaultInstance.Category)),
                bordersChecked: Optional.For(bordersChecked.GetValueOrDefault(DefaultInstance.BordersChecked)),
                canvasType: Optional.For(canvasType.GetValueOrDefault(DefaultInstance.CanvasType)),
                identity: identity);
        }

        /// <summary>
        /// Works like Create, but a caller-supplied identity is kept, so a canvas can be rebuilt
        /// under an existing identity; without one a new identity is allocated.
        /// </summary>
        internal static Canvas CreateWithIdentity(
            Optional<string> serializedId = default,
            Optional<uint> mergeId = default,
            Optional<uint> touchCount = default,
            Optional<ImmutableArray<AttributeData>> attributes = default,
            Optional<ImmutableArray<Element>> children = default,
            Optional<string> name = default,
            Optional<Point2> position = default,
            Optional<Category> category = default,
            Optional<bool> bordersChecked = default,
            Optional<CanvasType> canvasType = default,
            Optional<uint> identity = default)
        {
            // Assigning the uint converts it into a defined optional.
            if (!identity.IsDefined)
                identity = Element.NewIdentity();

            return DefaultInstance.WithFactory(
                serializedId: Optional.For(serializedId.GetValueOrDefault(DefaultInstance.SerializedId)),
                mergeId: Optional.For(mergeId.GetValueOrDefault(DefaultInstance.MergeId)),
                touchCount: Optional.For(touchCount.GetValueOrDefault(DefaultInstance.TouchCount)),
                attributes: Optional.For(attributes.GetValueOrDefault(DefaultInstance.Attributes)),
                children: Optional.For(children.GetValueOrDefault(DefaultInstance.Children)),
                name: Optional.For(name.GetValueOrDefault(DefaultInstance.Name)),
                position: Optional.For(position.GetValueOrDefault(DefaultInstance.Position)),
                category: Optional.For(category.GetValueOrDefault(DefaultInstance.Category)),
                bordersChecked: Optional.For(bordersChecked.GetValueOrDefault(DefaultInstance.BordersChecked)),
                canvasType: Optional.For(canvasType.GetValueOrDefault(DefaultInstance.CanvasType)),
                identity: identity);
        }

        /// <summary>
        /// These 'new' overloads re-type the base results as Canvas; each cast throws
        /// InvalidCastException if the base method ever returns a different element type.
        /// </summary>
        public new Canvas AddAttribute(AttributeData value) => (Canvas)base.AddAttribute(value);

        public new Canvas AddAttributes(params AttributeData[] values) => (Canvas)base.AddAttributes(values);

        public new Canvas AddAttributes(IEnumerable<AttributeData> values) => (Canvas)base.AddAttributes(values);

        public new Canvas AddChild(Element value) => (Canvas)base.AddChild(value);

        public new Canvas AddChildren(IEnumerable<Element> values) => (Canvas)base.AddChildren(values);

        public new Canvas AddChildren(params Element[] values) => (Canvas)base.AddChildren(values);

        public new Canvas RemoveAttribute(AttributeData value) => (Canvas)base.RemoveAttribute(value);

        public new Canvas RemoveAttributes(IEnumerable<AttributeData> values) => (Canvas)base.RemoveAttributes(values);

        public new Canvas RemoveAttributes() => (Canvas)base.RemoveAttributes();

        public new Canvas RemoveAttributes(params AttributeData[] values) => (Canvas)base.RemoveAttributes(values);

        public new Canvas RemoveChild(Element value) => (Canvas)base.RemoveChild(value);

        public new Canvas RemoveChildren(params Element[] values) => (Canvas)base.RemoveChildren(values);

        public new Canvas RemoveChildren(IEnumerable<Element> values) => (Canvas)base.RemoveChildren(values);

        public new Canvas RemoveChildren() => (Canvas)base.RemoveChildren();

        /// <summary>
        /// Routes through the virtual WithCore so that subclasses can intercept; undefined
        /// arguments keep the current values.
        /// </summary>
        public Canvas With(
            Optional<string> serializedId = default,
            Optional<uint> mergeId = default,
            Optional<uint> touchCount = default,
            Optional<ImmutableArray<AttributeData>> attributes = default,
            Optional<ImmutableArray<Element>> children = default,
            Optional<string> name = default,
            Optional<Point2> position = default,
            Optional<Category> category = default,
            Optional<bool> bordersChecked = default,
            Optional<CanvasType> canvasType = default)
        {
            return this.WithCore(serializedId, mergeId, touchCount, attributes, children, name, position, category, bordersChecked, canvasType);
        }

        public new Canvas WithAttributes(IEnumerable<AttributeData> values) => (Canvas)base.WithAttributes(values);

        public new Canvas WithAttributes(params AttributeData[] values) => (Canvas)base.WithAttributes(values);

        public new Canvas WithAttributes(ImmutableArray<AttributeData> value) => (Canvas)base.WithAttributes(value);

        /// <summary>
        /// Returning this when the value is unchanged keeps reference equality and avoids a new
        /// instance. The other single-property With methods below follow the same pattern.
        /// </summary>
        public Canvas WithBordersChecked(bool value)
        {
            if (value == this.bordersChecked)
                return this;
            return this.With(bordersChecked: Optional.For(value));
        }

        public Canvas WithCanvasType(CanvasType value)
        {
            if (value == this.canvasType)
                return this;
            return this.With(canvasType: Optional.For(value));
        }

        public Canvas WithCategory(Category value)
        {
            // The category is compared with ==, so two distinct Category objects that compare
            // unequal count as a change even if they describe the same category.
            if (value == this.category)
                return this;
            return this.With(category: Optional.For(value));
        }

        public new Canvas WithChildren(IEnumerable<Element> values) => (Canvas)base.WithChildren(values);

        public new Canvas WithChildren(ImmutableArray<Element> value) => (Canvas)base.WithChildren(value);

        public new Canvas WithChildren(params Element[] values) => (Canvas)base.WithChildren(values);

        public new Canvas WithMergeId(uint value) => (Canvas)base.WithMergeId(value);

        public Canvas WithName(string value)
        {
            if (value == this.name)
                return this;
            return this.With(name: Optional.For(value));
        }

        public Canvas WithPosition(Point2 value)
        {
            if (value == this.position)
                return this;
            return this.With(position: Optional.For(value));
        }

        public new Canvas WithSerializedId(string value) => (Canvas)base.WithSerializedId(value);

        public new Canvas WithTouchCount(uint value) => (Canvas)base.WithTouchCount(value);

        /// <summary>
        /// Starts from the base element's change flags and adds canvas-specific flags only when
        /// other is a different Canvas instance. For example, against a canvas that differs only in
        /// Name, the result is the base flags plus ElementChangedProperties.Name.
        /// </summary>
        protected override ElementChangedProperties DiffProperties(Element other)
        {
            var changedProperties = base.DiffProperties(other);
            var otherCanvas = other as Canvas;
            if (otherCanvas != null && other != this)
            {
                if (this.Name != otherCanvas.Name)
                    changedProperties |= ElementChangedProperties.Name;
                if (this.Position != otherCanvas.Position)
                    changedProperties |= ElementChangedProperties.Position;
                if (this.Category != otherCanvas.Category)
                    changedProperties |= ElementChangedProperties.Category;
                if (this.BordersChecked != otherCanvas.BordersChecked)
                    changedProperties |= ElementChangedProperties.BordersChecked;
                if (this.CanvasType != otherCanvas.CanvasType)
                    changedProperties |= ElementChangedProperties.CanvasType;
            }
            return changedProperties;
        }

        /// <summary>
        /// Base-level updates (serialized id, merge id, touch count, attributes) are sent to
        /// WithFactory, so they keep this canvas's own fields and identity instead of losing them.
        /// </summary>
        protected override Element WithCore(
            Optional<string> serializedId = default,
            Optional<uint> mergeId = default,
            Optional<uint> touchCount = default,
            Optional<ImmutableArray<AttributeData>> attributes = default)
        {
            return this.WithFactory(serializedId: serializedId, mergeId: mergeId, touchCount: touchCount, attributes: attributes);
        }

        /// <summary>
        /// Same as the previous override, including children, so child edits made through Compound
        /// APIs still produce a Canvas.
        /// </summary>
        protected override Compound WithCore(
            Optional<string> serializedId = default,
            Optional<uint> mergeId = default,
            Optional<uint> touchCount = default,
            Optional<ImmutableArray<AttributeData>> attributes = default,
            Optional<ImmutableArray<Element>> children = default)
        {
            return this.WithFactory(serializedId: serializedId, mergeId: mergeId, touchCount: touchCount, attributes: attributes, children: children);
        }

        /// <summary>
        /// Unlike the base-level overrides, this one passes the current identity explicitly as a
        /// defined value.
        /// </summary>
        protected virtual Canvas WithCore(
            Optional<string> serializedId = default,
            Optional<uint> mergeId = default,
            Optional<uint> touchCount = default,
            Optional<ImmutableArray<AttributeData>> attributes = default,
            Optional<ImmutableArray<Element>> children = default,
            Optional<string> name = default,
            Optional<Point2> position = default,
            Optional<Category> category = default,
            Optional<bool> bordersChecked = default,
            Optional<CanvasType> canvasType = default)
        {
            return this.WithFactory(serializedId, mergeId, touchCount, attributes, children, name, position, category, bordersChecked, canvasType, Optional.For(this.Identity));
        }

        /// <summary>
        /// ImmutableArray's default value is uninitialized and throws when enumerated, so the
        /// template sets Attributes and Children to empty arrays; every other field keeps its
        /// struct default.
        /// </summary>
        private static void CreateDefaultTemplate(ref Template template)
        {
            template.Attributes = ImmutableArray<AttributeData>.Empty;
            template.Children = ImmutableArray.Create<Element>();
        }

        /// <summary>
        /// The template canvas gets identity 0, default-valued fields except the two empty arrays,
        /// skips validation and has no lookup table.
        /// </summary>
        private static Canvas GetDefaultTemplate()
        {
            var template = new Template();
            CreateDefaultTemplate(ref template);
            return new Canvas(
                0u,
                template.SerializedId,
                template.MergeId,
                template.TouchCount,
                template.Attributes,
                template.Children,
                template.Name,
                template.Position,
                template.Category,
                template.BordersChecked,
                template.CanvasType,
                skipValidation: true,
                lookupTable: (ImmutableDictionary<uint, KeyValuePair<Element, uint>>)null);
        }

        /// <summary>
        /// Runs on every validated construction: it turns off the inherited lookup table and makes
        /// sure a serialized id is present.
        /// </summary>
        private void Validate()
        {
            this.DisableLookupTable();
            this.EnsureSerializedId();
        }

        /// <summary>
        /// Each optional counts as a change only when it is defined and differs from the current
        /// value; an undefined optional keeps the current value in the new instance. For example,
        /// WithName("A") on a canvas named "B" sets changed to true, leaves children undefined, and
        /// so carries the existing lookup table into the new Canvas.
        /// </summary>
        private Canvas WithFactory(
            Optional<string> serializedId = default,
            Optional<uint> mergeId = default,
            Optional<uint> touchCount = default,
            Optional<ImmutableArray<AttributeData>> attributes = default,
            Optional<ImmutableArray<Element>> children = default,
            Optional<string> name = default,
            Optional<Point2> position = default,
            Optional<Category> category = default,
            Optional<bool> bordersChecked = default,
            Optional<CanvasType> canvasType = default,
            Optional<uint> identity = default)
        {
            // Computed separately because it decides below whether the cached lookup table may be
            // reused.
            var childrenChanged = children.IsDefined && children.Value != this.Children;
            var changed =
                (identity.IsDefined && identity.Value != this.Identity) ||
                (serializedId.IsDefined && serializedId.Value != this.SerializedId) ||
                (mergeId.IsDefined && mergeId.Value != this.MergeId) ||
                (touchCount.IsDefined && touchCount.Value != this.TouchCount) ||
                (attributes.IsDefined && attributes.Value != this.Attributes) ||
                childrenChanged ||
                (name.IsDefined && name.Value != this.Name) ||
                (position.IsDefined && position.Value != this.Position) ||
                (category.IsDefined && category.Value != this.Category) ||
                (bordersChecked.IsDefined && bordersChecked.Value != this.BordersChecked) ||
                canvasType.IsDefined;

            // With no effective change, the same instance is returned, which keeps the no-op With
            // calls allocation-free.
            if (!changed)
                return this;

            // The existing lookup table is passed on only when the children array is unchanged;
            // otherwise an undefined optional is passed to the base constructor.
            var newLookupTable = childrenChanged
                ? default(Optional<ImmutableDictionary<uint, KeyValuePair<Element, uint>>>)
                : Optional.For(this.lookupTable);

            // The new instance is always validated (skipValidation false), and the identity comes
            // from the optional or stays the current one.
            return new Canvas(
                identity.GetValueOrDefault(this.Identity),
                serializedId.GetValueOrDefault(this.SerializedId),
                mergeId.GetValueOrDefault(this.MergeId),
                touchCount.GetValueOrDefault(this.TouchCount),
                attributes.GetValueOrDefault(this.Attributes),
                children.GetValueOrDefault(this.Children),
                name.GetValueOrDefault(this.Name),
                position.GetValueOrDefault(this.Position),
                category.GetValueOrDefault(this.Category),
                bordersChecked.GetValueOrDefault(this.BordersChecked),
                canvasType.GetValueOrDefault(this.CanvasType),
                false,
                newLookupTable);
        }

        /// <summary>
        /// A plain holder for the default template's values; fields that CreateDefaultTemplate does
        /// not set remain at their type defaults, such as null Name, false BordersChecked and 0
        /// MergeId.
        /// </summary>
        private struct Template
        {
            internal ImmutableArray<AttributeData> Attributes;
            internal bool BordersChecked;
            internal CanvasType CanvasType;
            internal Category Category;
            internal ImmutableArray<Element> Children;
            internal uint MergeId;
            internal string Name;
            internal Point2 Position;
            internal string SerializedId;
            internal uint TouchCount;
        }
    }
}
#pragma warning restore CS0436
