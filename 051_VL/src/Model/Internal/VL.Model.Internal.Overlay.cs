using VL.Model;
using VL.Model.Serialization;
using ImmutableObjectGraph;
using SkiaSharp;
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Runtime.CompilerServices;
using static System.Linq.Enumerable;
using static VL.Skia.Extensions;
using static VL.Model.ModelExtensions;

namespace VL.Model.Internal
{
    internal class Overlay : Element
    {
        readonly string name;
        readonly bool inViewSpace;
        readonly Rectangle2 bounds;
        readonly Point2 cursorPosition;
        readonly CursorStyle cursorStyle;
        readonly SKColor? fillColor;
        readonly int? colorIndex;
        /// <summary>
        /// Reads the properties by the same names WriteTo uses. Absent entries take the defaults
        /// given here: null name, false, default bounds and position, CursorStyle.None, and null
        /// color and index.
        /// </summary>
        public Overlay(ObjectReader reader)
            : base(reader)
        {
            name = reader.ReadProperty("Name", (string) null, null);
            inViewSpace = reader.ReadProperty("InViewSpace", default(bool), null);
            bounds = reader.ReadProperty("Bounds", default(Rectangle2), null);
            cursorPosition = reader.ReadProperty("CursorPosition", default(Point2), null);
            cursorStyle = reader.ReadProperty("CursorStyle", CursorStyle.None, null);
            // FillColor is stored as text, not as a typed value, and is turned back into a color
            // by GetColor. A missing or malformed entry leaves the field null.
            fillColor = GetColor(reader.ReadProperty<string>("FillColor", null, null));
            colorIndex = reader.ReadProperty("ColorIndex", default(int?), null);
        }
    
        /// <summary>
        /// The base element is written first, then the Overlay's own properties. Each WriteProperty
        /// call gets the default value, which must match the reader's default for a round trip to
        /// keep the value.
        /// </summary>
        public override void WriteTo(ObjectWriter writer)
        {
            base.WriteTo(writer);
            writer.WriteProperty("Name", Name, default(string), null, false);
            writer.WriteProperty("InViewSpace", InViewSpace, default(bool), null, false);
            // Bounds and CursorPosition are written flat rather than as nested objects. The reader
            // side reads them back by the same property names.
            writer.WritePropertyFlat("Bounds", Bounds, default(Rectangle2));
            writer.WritePropertyFlat("CursorPosition", CursorPosition, default(Point2));
            writer.WriteProperty("CursorStyle", this.CursorStyle, CursorStyle.None, null, false);
            // FillColor and ColorIndex are written only when set, so a null value leaves no entry
            // in the document. On reading, that yields null again through GetColor and the int?
            // default.
            if (FillColor.HasValue)
                writer.WriteProperty("FillColor", System.Drawing.ColorTranslator.ToHtml(fillColor.Value.ToDrawingColor()) + BitConverter.ToString(new[] { fillColor.Value.Alpha }), default(string), null, false);
            if (ColorIndex.HasValue)
                writer.WriteProperty("ColorIndex", ColorIndex, default(int?), null, false);
        }
    
        /// <summary>
        /// Parses the document form written by WriteTo: the first seven characters are passed to
        /// ColorTranslator.FromHtml as the RGB part, and an optional two-digit hex suffix gives the
        /// alpha. Null, empty or whitespace input returns defaultColor.
        /// </summary>
        SKColor? GetColor(string c, SKColor? defaultColor = null)
        {
            if (c.IsNullOrWhitespace())
                return defaultColor;
            // Any failure, such as a string shorter than seven characters or an unparseable HTML
            // color, falls back to defaultColor instead of failing the whole read.
            try
            {
                var html = c.Substring(0, 7);
                // Without a suffix the color is opaque. For example, "#FF8000" gives alpha 255 and
                // "#FF800080" gives alpha 0x80 = 128.
                byte alpha = 255;
                // Only a total length of exactly nine characters is read as carrying an alpha. Any
                // other length keeps 255, even if extra characters follow.
                if (c.Length == 9)
                    byte.TryParse(c.Substring(7, 2), NumberStyles.HexNumber, CultureInfo.CurrentCulture, out alpha);
                var drawingColor = System.Drawing.Color.FromArgb((int) alpha, ColorTranslator.FromHtml(html));
                return drawingColor.ToSKColor();
            }
            catch (Exception)
            {
                return defaultColor;
            }
        }
    
        /// <summary>
        /// Wraps this immutable data in the model-side Overlay under the given parent, passing the
        /// previous model object when it is also an Overlay, and null otherwise.
        /// </summary>
        internal override VL.Model.Element CreateRed(VL.Model.Compound parent, VL.Model.Element previous, bool inBatchUpdate)
        {
            return new Model.Overlay(parent, previous as Model.Overlay, this, inBatchUpdate);
        }

        /// <summary>
        /// This constructor for use with deserializers only. Use the static <see cref="Create"/> factory method instead.
        /// </summary>
        [Obsolete("This constructor for use with deserializers only. Use the static Create factory method instead.")]
        public Overlay(string SerializedId, uint MergeId, uint TouchCount, ImmutableArray<AttributeData> Attributes, string Name, bool InViewSpace, Rectangle2 Bounds, Point2 CursorPosition, CursorStyle CursorStyle, SKColor? FillColor, int? ColorIndex) : this(identity: NewIdentity(), serializedId: SerializedId, mergeId: MergeId, touchCount: TouchCount, attributes: Attributes, name: Name, inViewSpace: InViewSpace, bounds: Bounds, cursorPosition: CursorPosition, cursorStyle: CursorStyle, fillColor: FillColor, colorIndex: ColorIndex, skipValidation: false) { }

        /// <summary>
        /// Every non-default construction path passes skipValidation false, so Validate and with it
        /// EnsureSerializedId run before the instance is used.
        /// </summary>
        protected Overlay(uint identity, string serializedId, uint mergeId, uint touchCount, ImmutableArray<AttributeData> attributes, string name, bool inViewSpace, Rectangle2 bounds, Point2 cursorPosition, CursorStyle cursorStyle, SKColor? fillColor, int? colorIndex, bool skipValidation) : base(identity, serializedId, mergeId, touchCount, attributes, skipValidation)
        {
            this.name = name;
            this.inViewSpace = inViewSpace;
            this.bounds = bounds;
            this.cursorPosition = cursorPosition;
            this.cursorStyle = cursorStyle;
            this.fillColor = fillColor;
            this.colorIndex = colorIndex;
            if (!skipValidation)
            {
                Validate();
            }
        }

        public Rectangle2 Bounds
        {
            get { return bounds; }
        }

        public int? ColorIndex
        {
            get { return colorIndex; }
        }

        public Point2 CursorPosition
        {
            get { return cursorPosition; }
        }

        public CursorStyle CursorStyle
        {
            get { return cursorStyle; }
        }

        public SKColor? FillColor
        {
            get { return fillColor; }
        }

        public bool InViewSpace
        {
            get { return inViewSpace; }
        }

        public string Name
        {
            get { return name; }
        }

        /// <summary>
        /// Holds the default property values used to build the default instance.
        /// </summary>
        private struct Template
        {
            internal string SerializedId;
            internal uint MergeId;
            internal uint TouchCount;
            internal ImmutableArray<AttributeData> Attributes;
            internal string Name;
            internal bool InViewSpace;
            internal Rectangle2 Bounds;
            internal Point2 CursorPosition;
            internal CursorStyle CursorStyle;
            internal SKColor? FillColor;
            internal int? ColorIndex;
        }
        /// <summary>
        /// Supplies a default template that may be used to create new instances.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private static readonly Overlay DefaultInstance = GetDefaultTemplate();
        /// <summary>
        /// Supplies the default values for this node.
        /// </summary>
        private static void CreateDefaultTemplate(ref Overlay.Template template)
        {
            // Attributes must be an initialized empty array. The default ImmutableArray value
            // would be uninitialized, and the factory's equality checks and attribute helpers
            // would run against it.
            template.Attributes = ImmutableArray<AttributeData>.Empty;
        }
    
        /// <summary>
        /// Creates a new Overlay object with the given property values.
        /// </summary>
        /// <param name="bounds"></param>
        /// <param name="serializedId">Default: Element.DefaultInstance.SerializedId</param>
        /// <param name="mergeId">Default: Element.DefaultInstance.MergeId</param>
        /// <param name="touchCount">Default: Element.DefaultInstance.TouchCount</param>
        /// <param name="attributes">Default: Element.DefaultInstance.Attributes</param>
        /// <param name="name">Default: Overlay.DefaultInstance.Name</param>
        /// <param name="inViewSpace">Default: Overlay.DefaultInstance.InViewSpace</param>
        /// <param name="cursorPosition">Default: Overlay.DefaultInstance.CursorPosition</param>
        /// <param name="cursorStyle">Default: Overlay.DefaultInstance.CursorStyle</param>
        /// <param name="fillColor">Default: Overlay.DefaultInstance.FillColor</param>
        /// <param name="colorIndex">Default: Overlay.DefaultInstance.ColorIndex</param>
        public static Overlay Create(Rectangle2 bounds, Optional<string> serializedId = default(Optional<string>), Optional<uint> mergeId = default(Optional<uint>), Optional<uint> touchCount = default(Optional<uint>), Optional<ImmutableArray<AttributeData>> attributes = default(Optional<ImmutableArray<AttributeData>>), Optional<string> name = default(Optional<string>), Optional<bool> inViewSpace = default(Optional<bool>), Optional<Point2> cursorPosition = default(Optional<Point2>), Optional<CursorStyle> cursorStyle = default(Optional<CursorStyle>), Optional<SKColor?> fillColor = default(Optional<SKColor?>), Optional<int?> colorIndex = default(Optional<int?>))
        {
            // Each Create call gets a fresh identity. Because the identity is always passed to
            // WithFactory, a new instance is built rather than the shared default being returned.
            var identity = NewIdentity();
            return DefaultInstance.WithFactory
            (
                serializedId: serializedId.GetValueOrDefault(DefaultInstance.SerializedId),
                mergeId: mergeId.GetValueOrDefault(DefaultInstance.MergeId),
                touchCount: touchCount.GetValueOrDefault(DefaultInstance.TouchCount),
                attributes: attributes.GetValueOrDefault(DefaultInstance.Attributes),
                name: name.GetValueOrDefault(DefaultInstance.Name),
                inViewSpace: inViewSpace.GetValueOrDefault(DefaultInstance.InViewSpace),
                bounds: bounds,
                cursorPosition: cursorPosition.GetValueOrDefault(DefaultInstance.CursorPosition),
                cursorStyle: cursorStyle.GetValueOrDefault(DefaultInstance.CursorStyle),
                fillColor: fillColor.GetValueOrDefault(DefaultInstance.FillColor),
                colorIndex: colorIndex.GetValueOrDefault(DefaultInstance.ColorIndex),
                identity: identity
            );
        }
    

        /// <summary>
        /// The attribute helpers and base With methods return Element. The casts hold because
        /// WithCore is overridden here to build an Overlay.
        /// </summary>
        public Overlay AddAttribute(AttributeData value)
        {
            return (Overlay)base.AddAttribute(value);
        }
    

        public Overlay AddAttributes(params AttributeData[] values)
        {
            return (Overlay)base.AddAttributes(values);
        }

        public Overlay AddAttributes(IEnumerable<AttributeData> values)
        {
            return (Overlay)base.AddAttributes(values);
        }
    

        public Overlay RemoveAttribute(AttributeData value)
        {
            return (Overlay)base.RemoveAttribute(value);
        }
    

        public Overlay RemoveAttributes(params AttributeData[] values)
        {
            return (Overlay)base.RemoveAttributes(values);
        }

        public Overlay RemoveAttributes(IEnumerable<AttributeData> values)
        {
            return (Overlay)base.RemoveAttributes(values);
        }
        
        public Overlay RemoveAttributes()
        {
            return (Overlay)base.RemoveAttributes();
        }


        /// <summary>
        /// Creates a new instance of this type with the specified properties set.
        /// </summary>
        /// <param name="serializedId">The value to assign to the SerializedId property.</param>
        /// <param name="mergeId">The value to assign to the MergeId property.</param>
        /// <param name="touchCount">The value to assign to the TouchCount property.</param>
        /// <param name="attributes">The value to assign to the Attributes property.</param>
        /// <param name="name">The value to assign to the Name property.</param>
        /// <param name="inViewSpace">The value to assign to the InViewSpace property.</param>
        /// <param name="bounds">The value to assign to the Bounds property.</param>
        /// <param name="cursorPosition">The value to assign to the CursorPosition property.</param>
        /// <param name="cursorStyle">The value to assign to the CursorStyle property.</param>
        /// <param name="fillColor">The value to assign to the FillColor property.</param>
        /// <param name="colorIndex">The value to assign to the ColorIndex property.</param>
        /// <returns>A new instance of this type, if any values changed. Otherwise, this instance, if the assigned values are the same as the current values.</returns>
        public Overlay With(Optional<string> serializedId = default(Optional<string>), Optional<uint> mergeId = default(Optional<uint>), Optional<uint> touchCount = default(Optional<uint>), Optional<ImmutableArray<AttributeData>> attributes = default(Optional<ImmutableArray<AttributeData>>), Optional<string> name = default(Optional<string>), Optional<bool> inViewSpace = default(Optional<bool>), Optional<Rectangle2> bounds = default(Optional<Rectangle2>), Optional<Point2> cursorPosition = default(Optional<Point2>), Optional<CursorStyle> cursorStyle = default(Optional<CursorStyle>), Optional<SKColor?> fillColor = default(Optional<SKColor?>), Optional<int?> colorIndex = default(Optional<int?>))
        {
            return WithCore(serializedId: serializedId, mergeId: mergeId, touchCount: touchCount, attributes: attributes, name: name, inViewSpace: inViewSpace, bounds: bounds, cursorPosition: cursorPosition, cursorStyle: cursorStyle, fillColor: fillColor, colorIndex: colorIndex);
        }

    

        public Overlay WithAttributes(params AttributeData[] values)
        {
            return (Overlay)base.WithAttributes(values);
        }
    
        public Overlay WithAttributes(ImmutableArray<AttributeData> value)
        {
            return (Overlay)base.WithAttributes(value);
        }

        public Overlay WithAttributes(IEnumerable<AttributeData> values)
        {
            return (Overlay)base.WithAttributes(values);
        }
    

        /// <summary>
        /// Creates a new instance of this type with a Bounds property equal to the given value.
        /// </summary>
        /// <returns>A new instance of this type, if this doesn't already have the given value. Otherwise, this instance, if the property already has the given value.</returns>
        public Overlay WithBounds(Rectangle2 value)
        {
            // Returning this on equal values keeps reference identity stable. Callers and
            // DiffProperties can then treat an unchanged element as the same object.
            if (value == this.bounds)
                return this;
            var newValue = Optional.For(value);
            return With(bounds: newValue);
        }
    

        /// <summary>
        /// Creates a new instance of this type with a ColorIndex property equal to the given value.
        /// </summary>
        /// <returns>A new instance of this type, if this doesn't already have the given value. Otherwise, this instance, if the property already has the given value.</returns>
        public Overlay WithColorIndex(int? value)
        {
            // As with FillColor, an equal ColorIndex returns this here, because WithFactory would
            // otherwise always rebuild for a defined ColorIndex.
            if (value == this.colorIndex)
                return this;
            var newValue = Optional.For(value);
            return With(colorIndex: newValue);
        }
    

        /// <summary>
        /// Creates a new instance of this type with a CursorPosition property equal to the given value.
        /// </summary>
        /// <returns>A new instance of this type, if this doesn't already have the given value. Otherwise, this instance, if the property already has the given value.</returns>
        public Overlay WithCursorPosition(Point2 value)
        {
            if (value == this.cursorPosition)
                return this;
            var newValue = Optional.For(value);
            return With(cursorPosition: newValue);
        }
    

        /// <summary>
        /// Creates a new instance of this type with a CursorStyle property equal to the given value.
        /// </summary>
        /// <returns>A new instance of this type, if this doesn't already have the given value. Otherwise, this instance, if the property already has the given value.</returns>
        public Overlay WithCursorStyle(CursorStyle value)
        {
            // The guard matters for the same reason: WithFactory rebuilds whenever CursorStyle is
            // defined.
            if (value == this.cursorStyle)
                return this;
            var newValue = Optional.For(value);
            return With(cursorStyle: newValue);
        }
    

        /// <summary>
        /// Creates a new instance of this type with a FillColor property equal to the given value.
        /// </summary>
        /// <returns>A new instance of this type, if this doesn't already have the given value. Otherwise, this instance, if the property already has the given value.</returns>
        public Overlay WithFillColor(SKColor? value)
        {
            // SKColor? comparison treats two nulls as equal and a null against a color as
            // different. Only an actual change reaches With, which avoids the unconditional
            // rebuild WithFactory does for defined FillColor values.
            if (value == this.fillColor)
                return this;
            var newValue = Optional.For(value);
            return With(fillColor: newValue);
        }
    

        /// <summary>
        /// Creates a new instance of this type with a InViewSpace property equal to the given value.
        /// </summary>
        /// <returns>A new instance of this type, if this doesn't already have the given value. Otherwise, this instance, if the property already has the given value.</returns>
        public Overlay WithInViewSpace(bool value)
        {
            if (value == this.inViewSpace)
                return this;
            var newValue = Optional.For(value);
            return With(inViewSpace: newValue);
        }
    

        public Overlay WithMergeId(uint value)
        {
            return (Overlay)base.WithMergeId(value);
        }
    

        /// <summary>
        /// Creates a new instance of this type with a Name property equal to the given value.
        /// </summary>
        /// <returns>A new instance of this type, if this doesn't already have the given value. Otherwise, this instance, if the property already has the given value.</returns>
        public Overlay WithName(string value)
        {
            // String comparison is by value, so an equal name held in a different string object
            // still returns this.
            if (value == this.name)
                return this;
            var newValue = Optional.For(value);
            return With(name: newValue);
        }

        public Overlay WithSerializedId(string value)
        {
            return (Overlay)base.WithSerializedId(value);
        }
    

        public Overlay WithTouchCount(uint value)
        {
            return (Overlay)base.WithTouchCount(value);
        }

        /// <summary>
        /// Creates a new Overlay object with the given property values and identity.
        /// </summary>
        /// <param name="bounds"></param>
        /// <param name="serializedId">Default: Element.DefaultInstance.SerializedId</param>
        /// <param name="mergeId">Default: Element.DefaultInstance.MergeId</param>
        /// <param name="touchCount">Default: Element.DefaultInstance.TouchCount</param>
        /// <param name="attributes">Default: Element.DefaultInstance.Attributes</param>
        /// <param name="name">Default: Overlay.DefaultInstance.Name</param>
        /// <param name="inViewSpace">Default: Overlay.DefaultInstance.InViewSpace</param>
        /// <param name="cursorPosition">Default: Overlay.DefaultInstance.CursorPosition</param>
        /// <param name="cursorStyle">Default: Overlay.DefaultInstance.CursorStyle</param>
        /// <param name="fillColor">Default: Overlay.DefaultInstance.FillColor</param>
        /// <param name="colorIndex">Default: Overlay.DefaultInstance.ColorIndex</param>
        /// <param name="identity">Default: Element.NewIdentity()</param>
        internal static Overlay CreateWithIdentity(Rectangle2 bounds, Optional<string> serializedId = default(Optional<string>), Optional<uint> mergeId = default(Optional<uint>), Optional<uint> touchCount = default(Optional<uint>), Optional<ImmutableArray<AttributeData>> attributes = default(Optional<ImmutableArray<AttributeData>>), Optional<string> name = default(Optional<string>), Optional<bool> inViewSpace = default(Optional<bool>), Optional<Point2> cursorPosition = default(Optional<Point2>), Optional<CursorStyle> cursorStyle = default(Optional<CursorStyle>), Optional<SKColor?> fillColor = default(Optional<SKColor?>), Optional<int?> colorIndex = default(Optional<int?>), Optional<uint> identity = default(Optional<uint>))
        {
            // Callers that pass an identity keep it, for example to recreate an element that must
            // match an existing one. Otherwise a fresh one is drawn, the same as in Create.
            if (!identity.IsDefined)
            {
                identity = NewIdentity();
            }

            return DefaultInstance.WithFactory
            (
                serializedId: serializedId.GetValueOrDefault(DefaultInstance.SerializedId),
                mergeId: mergeId.GetValueOrDefault(DefaultInstance.MergeId),
                touchCount: touchCount.GetValueOrDefault(DefaultInstance.TouchCount),
                attributes: attributes.GetValueOrDefault(DefaultInstance.Attributes),
                name: name.GetValueOrDefault(DefaultInstance.Name),
                inViewSpace: inViewSpace.GetValueOrDefault(DefaultInstance.InViewSpace),
                bounds: bounds,
                cursorPosition: cursorPosition.GetValueOrDefault(DefaultInstance.CursorPosition),
                cursorStyle: cursorStyle.GetValueOrDefault(DefaultInstance.CursorStyle),
                fillColor: fillColor.GetValueOrDefault(DefaultInstance.FillColor),
                colorIndex: colorIndex.GetValueOrDefault(DefaultInstance.ColorIndex),
                identity: identity
            );
        }
        protected override ElementChangedProperties DiffProperties(Element other)
        {
            var flags = base.DiffProperties(other);

            // The base flags are always kept. The per-property checks run only for another Overlay
            // that is a different reference, so comparing an instance with itself adds nothing.
            if (other is Overlay overlay && other != this)
            {
                if (Name != overlay.Name)
                    flags |= ElementChangedProperties.Name;
                // InViewSpace, CursorPosition, CursorStyle, FillColor and ColorIndex all report
                // the same Exposition flag. A consumer cannot tell which of them changed, only
                // Name and Bounds have flags of their own.
                if (InViewSpace != overlay.InViewSpace)
                    flags |= ElementChangedProperties.Exposition;
                if (Bounds != overlay.Bounds)
                    flags |= ElementChangedProperties.Bounds;
                if (CursorPosition != overlay.CursorPosition)
                    flags |= ElementChangedProperties.Exposition;
                if (CursorStyle != overlay.CursorStyle)
                    flags |= ElementChangedProperties.Exposition;
                if (FillColor != overlay.FillColor)
                    flags |= ElementChangedProperties.Exposition;
                if (ColorIndex != overlay.ColorIndex)
                    flags |= ElementChangedProperties.Exposition;
            }

            return flags;
        }

        /// <summary>
        /// The base-class variant only changes the Element properties. The Overlay properties are
        /// left undefined, so WithFactory carries them over from this instance.
        /// </summary>
        protected override Element WithCore(Optional<string> serializedId = default(Optional<string>), Optional<uint> mergeId = default(Optional<uint>), Optional<uint> touchCount = default(Optional<uint>), Optional<ImmutableArray<AttributeData>> attributes = default(Optional<ImmutableArray<AttributeData>>))
        {
            return WithFactory(serializedId: serializedId, mergeId: mergeId, touchCount: touchCount, attributes: attributes);
        }

        /// <summary>
        /// All property changes funnel here, and the current Identity is always passed on, so
        /// With-style edits keep the element's identity while producing a new instance.
        /// </summary>
        protected virtual Overlay WithCore(Optional<string> serializedId = default(Optional<string>), Optional<uint> mergeId = default(Optional<uint>), Optional<uint> touchCount = default(Optional<uint>), Optional<ImmutableArray<AttributeData>> attributes = default(Optional<ImmutableArray<AttributeData>>), Optional<string> name = default(Optional<string>), Optional<bool> inViewSpace = default(Optional<bool>), Optional<Rectangle2> bounds = default(Optional<Rectangle2>), Optional<Point2> cursorPosition = default(Optional<Point2>), Optional<CursorStyle> cursorStyle = default(Optional<CursorStyle>), Optional<SKColor?> fillColor = default(Optional<SKColor?>), Optional<int?> colorIndex = default(Optional<int?>))
        {
            return WithFactory(serializedId: serializedId, mergeId: mergeId, touchCount: touchCount, attributes: attributes, name: name, inViewSpace: inViewSpace, bounds: bounds, cursorPosition: cursorPosition, cursorStyle: cursorStyle, fillColor: fillColor, colorIndex: colorIndex, identity: Optional.For(Identity));
        }

        /// <summary>
        /// Builds the shared default with identity 0 and skipValidation set, so EnsureSerializedId
        /// is not run for this template. Every public instance is derived from it through
        /// WithFactory, which passes skipValidation false.
        /// </summary>
        private static Overlay GetDefaultTemplate()
        {
            var template = default(Overlay.Template);
            CreateDefaultTemplate(ref template);
            // The static field is still being initialized here, so WithFactory, which reads
            // DefaultInstance through Create, cannot be used yet.
            return new Overlay // Cannot use factory as this instance is assigned as the value of the DefaultInstance readonly field
            (
                identity: 0u,
                serializedId: template.SerializedId,
                mergeId: template.MergeId,
                touchCount: template.TouchCount,
                attributes: template.Attributes,
                name: template.Name,
                inViewSpace: template.InViewSpace,
                bounds: template.Bounds,
                cursorPosition: template.CursorPosition,
                cursorStyle: template.CursorStyle,
                fillColor: template.FillColor,
                colorIndex: template.ColorIndex,
                skipValidation: true
            );
        }
        /// <summary>
        /// This is the only check run on construction. It ensures a SerializedId exists for
        /// instances built with skipValidation false.
        /// </summary>
        private void Validate()
        {
            EnsureSerializedId();
        }
        private Overlay WithFactory(Optional<string> serializedId = default(Optional<string>), Optional<uint> mergeId = default(Optional<uint>), Optional<uint> touchCount = default(Optional<uint>), Optional<ImmutableArray<AttributeData>> attributes = default(Optional<ImmutableArray<AttributeData>>), Optional<string> name = default(Optional<string>), Optional<bool> inViewSpace = default(Optional<bool>), Optional<Rectangle2> bounds = default(Optional<Rectangle2>), Optional<Point2> cursorPosition = default(Optional<Point2>), Optional<CursorStyle> cursorStyle = default(Optional<CursorStyle>), Optional<SKColor?> fillColor = default(Optional<SKColor?>), Optional<int?> colorIndex = default(Optional<int?>), Optional<uint> identity = default(Optional<uint>))
        {
            // Any defined CursorStyle, FillColor or ColorIndex builds a new instance even when the
            // value equals the current one; the other properties are compared first, and this
            // instance is returned only when nothing differs.
            if (identity.IsDefined && identity.Value != this.Identity || serializedId.IsDefined && serializedId.Value != this.SerializedId || mergeId.IsDefined && mergeId.Value != this.MergeId || touchCount.IsDefined && touchCount.Value != this.TouchCount || attributes.IsDefined && attributes.Value != this.Attributes || name.IsDefined && name.Value != this.Name || inViewSpace.IsDefined && inViewSpace.Value != this.InViewSpace || bounds.IsDefined && bounds.Value != this.Bounds || cursorPosition.IsDefined && cursorPosition.Value != this.CursorPosition || cursorStyle.IsDefined || fillColor.IsDefined || colorIndex.IsDefined)
            {
                return new Overlay
                (
                    identity: identity.GetValueOrDefault(Identity),
                    serializedId: serializedId.GetValueOrDefault(SerializedId),
                    mergeId: mergeId.GetValueOrDefault(MergeId),
                    touchCount: touchCount.GetValueOrDefault(TouchCount),
                    attributes: attributes.GetValueOrDefault(Attributes),
                    name: name.GetValueOrDefault(Name),
                    inViewSpace: inViewSpace.GetValueOrDefault(InViewSpace),
                    bounds: bounds.GetValueOrDefault(Bounds),
                    cursorPosition: cursorPosition.GetValueOrDefault(CursorPosition),
                    cursorStyle: cursorStyle.GetValueOrDefault(this.CursorStyle),
                    fillColor: fillColor.GetValueOrDefault(FillColor),
                    colorIndex: colorIndex.GetValueOrDefault(ColorIndex),
                    skipValidation: false
                );
            }
            return this;
        }
    }
}
