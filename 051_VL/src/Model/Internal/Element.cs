/*
 * Defines the immutable base for first-level model elements. Each instance carries a process-wide
 * identity drawn from an atomic counter, along with a serialized id, a merge id, a touch count and
 * an attribute list. Elements are written to and read from XML under the invariant culture, and
 * Clone makes a copy by sending one through that XML in memory. The To* methods switch an element
 * to a concrete kind: they return it unchanged when it is already exactly that kind with the
 * requested values, and otherwise build a new element that keeps the shared base properties and
 * the identity. With* helpers funnel through the abstract WithCore, and ChangesSince compares two
 * trees by identity to produce DiffGram records.
 */
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using System.Xml;
using System.Xml.Linq;
using System.Xml.Serialization;
using ImmutableObjectGraph;
using Stride.Core.Mathematics;
using NuGet.Versioning;
using NuGet.ProjectModel;
using NuGet.Frameworks;
using VL.Model.Serialization;
using VL.Lang;
using VL.Lang.Packages;
using VL.Lang.Symbols;
using VL.Core;
using Irony.Parsing;
using VL.AppServices.CompilerServices.CustomRegion;
using SkiaSharp;
using System.Globalization;

namespace VL.Model.Internal
{
    using ImmutableObjectGraph;
    #pragma warning disable CS0612
    #region Element
    /// <summary>
    /// Represents a first level element within a document.
    /// </summary>
    abstract class Element : IObjectWriteable, ICloneable, IElement, IRecursiveType, IRecursiveDiffingType<ElementChangedProperties, Element.DiffGram>
    {
        /// <summary>
        /// Builds the VL.Model.Element counterpart of this immutable element under the given parent
        /// compound. previous and inBatchUpdate go to the subclass as given, and the overload below
        /// calls this with a null parent.
        /// </summary>
        internal abstract VL.Model.Element CreateRed(VL.Model.Compound parent, VL.Model.Element previous = null, bool inBatchUpdate = false);

        /// <summary>
        /// One counter is shared by every Element subclass and written only through
        /// Interlocked.Increment in NewIdentity. The first identity handed out is 1, and concurrent
        /// callers get distinct values until the counter wraps.
        /// </summary>
        private static int lastIdentityProduced;

        /// <summary>
        /// Unlike the other fields this one is not readonly, because EnsureSerializedId fills it in
        /// place on an existing instance. The reading constructor receives it as an out value from
        /// the id generator, and Clone replaces it with IdHelpers.InvalidSerializedId.
        /// </summary>
        protected string serializedId;

        /// <summary>
        /// The reading constructor falls back to 0 when "MergeId" is absent, and WriteTo passes 0
        /// as its default. ApplyInternal and DiffProperties each treat it as its own change flag.
        /// </summary>
        private readonly uint mergeId;
        /// <summary>
        /// The XML constructor does not read it and WriteTo does not write it, so a loaded or
        /// cloned element starts with 0. The To* conversions carry it over, and DiffProperties
        /// reports it under TouchCount.
        /// </summary>
        private readonly uint touchCount;
        /// <summary>
        /// This can be a default (uninitialized) ImmutableArray when nothing set it. WriteTo checks
        /// IsDefault and skips the Attributes range in that case, but an empty, initialized array
        /// is still written.
        /// </summary>
        private readonly ImmutableArray<AttributeData> attributes;

        /// <summary>
        /// Process-local key reported as TracingId, HotSwapId and IRecursiveType.Identity, and used
        /// by ChangesSince to match elements. The full constructor stores it as given, and the XML
        /// constructor draws a fresh one when the stored id is not valid. To* conversions pass it
        /// on, so a converted element keeps it.
        /// </summary>
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private readonly uint identity;

        /// <summary>
        /// Each concrete subclass implements this to build a copy carrying the given values. Every
        /// With*, Add* and Remove* helper reaches it through With, passing as a defined Optional
        /// only the value it changes.
        /// </summary>
        protected abstract Element WithCore(Optional<String> serializedId = default, Optional<UInt32> mergeId = default, Optional<UInt32> touchCount = default, Optional<ImmutableArray<AttributeData>> attributes = default);

        /// <summary>
        /// Convenience overload for an element without a parent: it forwards previous and leaves
        /// inBatchUpdate false.
        /// </summary>
        internal VL.Model.Element CreateRed(VL.Model.Element previous = null)
        {
            return CreateRed(null, previous);
        }

        /// <summary>
        /// Draws from the same counter as NewIdentity, so ElementIds produced here share one
        /// sequence with element identities. The uint is turned into an ElementId through an
        /// explicit conversion.
        /// </summary>
        internal static ElementId ProduceNewIdentity()
        {
            return (ElementId)NewIdentity();
        }

        /// <summary>
        /// Assigns a generated serialized id only when none is set, so repeated calls keep the
        /// first one. It changes this instance rather than returning a copy, so every holder of the
        /// instance sees the new id.
        /// </summary>
        protected void EnsureSerializedId()
        {
            if (serializedId == null)
            {
                serializedId = SerializedIdGenerator.GenerateId();
            }
        }

        /// <summary>
        /// Moves this element's base properties to one side of a diff: backward takes values from
        /// diff.Before, forward from diff.After. Only the SerializedId and MergeId flags are looked
        /// at here, and subclasses can override to handle their own flags. WithSerializedId and
        /// WithMergeId return the same instance when the value already matches, so a diff that sets
        /// neither flag gives back this element itself.
        /// </summary>
        internal virtual Element ApplyInternal(Diff diff, bool backward)
        {
            var result = this;
            // newObj is read only for the flagged properties, so its other values do not reach the
            // result.
            var newObj = backward ? diff.Before : diff.After;
            var changes = diff.Properties;
            if (changes.HasFlag(ElementChangedProperties.SerializedId))
            result = result.WithSerializedId(newObj.SerializedId);
            if (changes.HasFlag(ElementChangedProperties.MergeId))
            result = result.WithMergeId(newObj.MergeId);
            return result;
        }

        #region Serialization
        /// <summary>
        /// Writes the element to a file, creating any missing folders first; FileMode.Create
        /// truncates a file that already exists. Serialization writes through a StreamWriter that
        /// leaves the stream open, so a Document's saved callback still receives the open
        /// FileStream right after the content is written.
        /// </summary>
        public void SaveTo(string filePath)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(filePath));
            using (var fs = File.Open(filePath, FileMode.Create))
            {
                SerializeTo(fs, filePath);
                // The callback runs inside the using block; moving it after the block would hand
                // it a disposed stream.
                if (this is Document document)
                    Document.OnDocumentSaved(document, fs);
            }
        }

        /// <summary>
        /// Wraps the stream in a UTF-8 writer with a 4096-character buffer and leaveOpen set.
        /// Disposing the writer flushes the text but leaves the stream open for the caller, and
        /// Clone depends on this to rewind and read the same MemoryStream.
        /// </summary>
        public void SerializeTo(Stream stream, string documentPath)
        {
            using (var writer = new StreamWriter(stream, Encoding.UTF8, 4096, true))
            {
                // isLocal is true only for a FileStream; a MemoryStream, as used by Clone, is
                // written with isLocal false.
                SerializeTo(writer, documentPath, isLocal: stream is FileStream);
            }
        }

        /// <summary>
        /// Core writer. It switches the culture to the invariant one for the whole write, so
        /// culture-sensitive formatting comes out the same on every machine (1.5, not 1,5). The
        /// previous culture is restored in finally, even when writing throws. documentPath, isLocal
        /// and the optional idMap go to XmlElementWriter, which produces the written ids.
        /// </summary>
        public void SerializeTo(TextWriter textWriter, string documentPath, bool isLocal = true, Dictionary<uint, string> idMap = null)
        {
            var currentCulture = CultureInfo.CurrentCulture;
            // CurrentCulture is per thread, so only the calling thread's formatting changes during
            // the write.
            CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
            try
            {
                // Indent produces line-broken output, and Entitize writes newline characters as
                // character references so line breaks inside attribute values survive a reload.
                // The element writer is disposed before the XmlWriter, which then flushes into
                // textWriter; with the default settings CloseOutput is false, so textWriter stays
                // open.
                using (var writer = System.Xml.XmlWriter.Create(textWriter, new XmlWriterSettings { Indent = true, NewLineHandling = NewLineHandling.Entitize }))
                using (var elementWriter = new XmlElementWriter(writer, this, isLocal, documentPath, idMap))
                {
                    WriteTo(elementWriter);
                }
            }
            finally
            {
                CultureInfo.CurrentCulture = currentCulture;
            }
        }

        /// <summary>
        /// Untyped ICloneable entry point; it returns the same copy as the typed Clone below.
        /// </summary>
        object ICloneable.Clone() => Clone();

        /// <summary>
        /// Deep copy through an in-memory XML round trip. The element is serialized with no
        /// document path, read back from its own runtime type, and given
        /// IdHelpers.InvalidSerializedId. The reader uses a fresh id generator with no map, so the
        /// copy gets new identities rather than this element's. TouchCount starts at 0 because it
        /// is not part of the XML.
        /// </summary>
        public Element Clone()
        {
            using var stream = new System.IO.MemoryStream();
            SerializeTo(stream, null);

            // The writer leaves the stream positioned at its end; without rewinding, the reader
            // would see no content.
            stream.Position = 0;
            // Byte-order-mark detection is on, which matches the UTF-8 writer above. leaveOpen is
            // set here, and the stream itself is disposed by its own using declaration when Clone
            // returns.
            using var reader = new StreamReader(stream, Encoding.UTF8, true, 4096, true);
            // GetType() passes the concrete runtime type as the requested type, so the root
            // element's name is resolved against this element's own class.
            return DeserializeFrom(reader, GetType()).WithSerializedId(IdHelpers.InvalidSerializedId);
        }

        /// <summary>
        /// Reads without a document path or id map, so loaded elements get fresh identities.
        /// Returns null when the text is not well-formed XML.
        /// </summary>
        public static Element DeserializeFrom(TextReader textReader, Type type) => DeserializeFrom(textReader, type, null, null);

        /// <summary>
        /// Reads an element of the given kind written for the document at the path; with an id map (serialized id ->
        /// identity) the elements keep the identities the map gives them.
        /// </summary>
        public static T DeserializeFrom<T>(TextReader textReader, string documentPath, Dictionary<string, uint> idMap) where T : Element
            => DeserializeFrom(textReader, typeof(T), documentPath, idMap) as T;

        /// <summary>
        /// Shared reader for the public overloads. It parses the whole text into an XElement, then
        /// resolves the concrete type from the requested type and the root element's local name
        /// through the reader's type map. Finally it runs the reader function registered for that
        /// type. Like writing, it runs under the invariant culture and restores the caller's
        /// culture in finally.
        /// </summary>
        static Element DeserializeFrom(TextReader textReader, Type type, string documentPath, Dictionary<string, uint> idMap)
        {
            var currentCulture = CultureInfo.CurrentCulture;
            CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
            try
            {
                // The whole text is parsed before any type is resolved. Malformed text throws
                // XmlException here, and the catch below turns it into null; other exceptions pass
                // through to the caller.
                var xml = XElement.Load(textReader);
                // Every part of this version is int.MaxValue, so the reader is given the highest
                // representable version rather than one taken from the XML.
                var version = new NuGetVersion(int.MaxValue, int.MaxValue, int.MaxValue, int.MaxValue);
                // A fresh id generator per call gives the loaded elements new identities instead
                // of reusing those recorded in the XML (unless the caller's id map gives them).
                var reader = new XmlElementReader(new NewElementIdGenerator(idMap), xml, null, version, documentPath);
                var t = XmlElementReader.GetRuntimeType(type, xml.Name.LocalName, reader.TypeMap);
                // The as cast yields null if the reader function produces something that is not an
                // Element, and the generic overload applies a second as cast to T.
                return reader.GetReader(t)(reader) as Element;
            }
            catch (XmlException)
            {
                // The file is probably not a serialized element
                return null;
            }
            finally
            {
                CultureInfo.CurrentCulture = currentCulture;
            }
        }

        /// <summary>
        /// Reading constructor used by the XML reader functions. The id generator reads the "Id"
        /// property and also returns the serialized id through the out parameter straight into the
        /// field. When the identity it gives is not valid, a fresh one from the shared counter is
        /// used instead.
        /// </summary>
        public Element(ObjectReader reader)
        {
            identity = reader.IdGenerator.GetId(reader, "Id", true, out serializedId);
            if (!IdHelpers.IsValid(identity))
                identity = NewIdentity();

            // MergeId falls back to 0 when absent. touchCount is not read at all and keeps its
            // default of 0.
            mergeId = reader.ReadProperty("MergeId", 0u);
            // The attribute list is stored as ReadPropertyRange returns it; WriteTo skips it again
            // only if it is a default array.
            attributes = reader.ReadPropertyRange<AttributeData>("Attributes");
        }

        /// <summary>
        /// Writes this element using the given <see cref="ObjectWriter"/>.
        /// </summary>
        /// <param name="writer">The writer to use.</param>
        public virtual void WriteTo(ObjectWriter writer)
        {
            // The written id comes from the writer's id generator for this identity, not from the
            // serializedId field. When SerializeTo was given an idMap, the XmlElementWriter behind
            // this generator was built with it.
            var id = writer.IdGenerator.GetId(Identity, true);
            writer.WriteProperty("Id", id);

            // 0 is passed as the default value, matching the 0 fallback in the reading
            // constructor.
            writer.WriteProperty("MergeId", MergeId, 0u);
            // A default array is skipped. An empty array, such as the one RemoveAttributes
            // produces, is initialized and is still written as an empty range.
            if (!Attributes.IsDefault)
                writer.WritePropertyRange("Attributes", Attributes);
        }
        #endregion

        #region IElement
        /// <summary>
        /// This immutable element keeps no parent link, so Parent is null at this level.
        /// </summary>
        public ICompound Parent => null;
        /// <summary>
        /// TracingId and HotSwapId both report the identity, so tracing and hot swapping key on the
        /// same value that ChangesSince matches by.
        /// </summary>
        public uint TracingId => Identity;
        public uint HotSwapId => Identity;
        /// <summary>
        /// Elements that do not override Kind report ElementKind.None.
        /// </summary>
        public virtual ElementKind Kind => ElementKind.None;
        uint IElement.Identity => Identity;
        /// <summary>
        /// CastUp reinterprets the same underlying array as IAttributeData without copying its
        /// items.
        /// </summary>
        ImmutableArray<IAttributeData> IElement.Attributes => ImmutableArray<IAttributeData>.CastUp(Attributes);
        #endregion

        #region Immutability
        #region Full Constructor
        /// <summary>
        /// Full constructor used by the factories. It stores every value exactly as passed,
        /// including identity, which lets the To* conversions keep an element's identity. No
        /// identity is drawn here and the body performs no checks.
        /// </summary>
        protected Element(uint identity, string serializedId, uint mergeId, uint touchCount, ImmutableArray<AttributeData> attributes, bool skipValidation)
        {
            this.identity = identity;
            this.serializedId = serializedId;
            this.mergeId = mergeId;
            this.touchCount = touchCount;
            this.attributes = attributes;
        }
        #endregion
        #region Properties
        public ImmutableArray<AttributeData> Attributes => attributes;
        public uint MergeId => mergeId;
        public string SerializedId => serializedId;
        public uint TouchCount => touchCount;
        /// <summary>
        /// Protected internal so that code in this assembly, such as DiffGram.Identity, can read
        /// it; IElement.Identity reaches it through the explicit implementation above.
        /// </summary>
        protected internal uint Identity => identity;
        #endregion
        #region Methods
        /// <summary>
        /// Returns a copy with the value appended at the end of the attribute array; the original
        /// element is unchanged.
        /// </summary>
        public Element AddAttribute(AttributeData value)
        {
            Optional<ImmutableArray<AttributeData>> attributes_ = attributes.Add(value);
            return this.With(attributes: attributes_);
        }
        /// <summary>
        /// Appends all given values in order and routes the new array through With. Unlike
        /// WithAttributes(ImmutableArray) there is no early return when nothing changes.
        /// </summary>
        public Element AddAttributes(params AttributeData[] values)
        {
            Optional<ImmutableArray<AttributeData>> attributes_ = attributes.AddRange(values);
            return this.With(attributes: attributes_);
        }
        public Element AddAttributes(IEnumerable<AttributeData> values)
        {
            Optional<ImmutableArray<AttributeData>> attributes_ = attributes.AddRange(values);
            return this.With(attributes: attributes_);
        }
        /// <summary>
        /// ImmutableArray.Remove drops the first item equal to value under default equality. When
        /// nothing matches the array is unchanged, but With is still called.
        /// </summary>
        public Element RemoveAttribute(AttributeData value)
        {
            Optional<ImmutableArray<AttributeData>> attributes_ = attributes.Remove(value);
            return this.With(attributes: attributes_);
        }
        /// <summary>
        /// Clear yields an empty, initialized array rather than a default one, so the element
        /// afterwards serializes an empty Attributes range instead of omitting it.
        /// </summary>
        public Element RemoveAttributes()
        {
            Optional<ImmutableArray<AttributeData>> attributes_ = attributes.Clear();
            return this.With(attributes: attributes_);
        }
        /// <summary>
        /// Removes the listed values from the attribute array via ImmutableArray.RemoveRange and
        /// passes the result to With; the params overload below does the same for an array.
        /// </summary>
        public Element RemoveAttributes(IEnumerable<AttributeData> values)
        {
            Optional<ImmutableArray<AttributeData>> attributes_ = attributes.RemoveRange(values);
            return this.With(attributes: attributes_);
        }
        public Element RemoveAttributes(params AttributeData[] values)
        {
            Optional<ImmutableArray<AttributeData>> attributes_ = attributes.RemoveRange(values);
            return this.With(attributes: attributes_);
        }
        #region Canvas methods
        /// <summary>
        /// Returns this element itself when it is exactly a Canvas and every defined argument
        /// already matches; a subclass does not qualify because GetType must equal typeof(Canvas).
        /// Otherwise it builds a new Canvas with this element's identity, serialized id, merge id,
        /// touch count and attributes, plus the arguments as given. An undefined Optional acts only
        /// as a wildcard in the match: on the new-instance path it is passed on undefined, not
        /// filled from this element. Example: a Canvas named "A" returns itself for ToCanvas(name:
        /// "A") but a new Canvas with the same Identity for ToCanvas(name: "B").
        /// </summary>
        public virtual Canvas ToCanvas(Optional<ImmutableArray<Element>> children = default,
                                       Optional<String> name = default,
                                       Optional<Point2> position = default,
                                       Optional<Category> category = default,
                                       Optional<Boolean> bordersChecked = default,
                                       Optional<CanvasType> canvasType = default)
        {
            // The nested ifs form one conjunction, so any mismatch falls through to the factory
            // call. ImmutableArray == compares the wrapped array reference, so children with equal
            // contents in a different array still count as a change; category is compared by
            // reference.
            if (this is Canvas r && GetType().Equals(typeof(Canvas)))
                if (!children.IsDefined || children.Value == r.Children)
                if (!name.IsDefined || name.Value == r.Name)
                if (!position.IsDefined || position.Value == r.Position)
                if (!category.IsDefined || (object)category.Value == (object)r.Category)
                if (!bordersChecked.IsDefined || bordersChecked.Value == r.BordersChecked)
                if (!canvasType.IsDefined || canvasType.Value == r.CanvasType)
                    return r;
            // CreateWithIdentity receives Identity explicitly, so identity-based code such as
            // ChangesSince sees the converted element as the same element.
            return Canvas.CreateWithIdentity(serializedId: SerializedId,
                                             mergeId: MergeId,
                                             touchCount: TouchCount,
                                             attributes: Attributes,
                                             children: children,
                                             name: name,
                                             position: position,
                                             category: category,
                                             bordersChecked: bordersChecked,
                                             canvasType: canvasType,
                                             identity: Identity);
        }
        #endregion
        #region ControlPoint methods
        /// <summary>
        /// Follows the ToCanvas pattern with bounds required, so bounds is compared on every call.
        /// typeAnnotation is compared by reference, so an equal but separate ITypeSymbolReference
        /// instance produces a new ControlPoint.
        /// </summary>
        public virtual ControlPoint ToControlPoint(Rectangle2 bounds,
                                                   Optional<ITypeSymbolReference> typeAnnotation = default,
                                                   Optional<String> comment = default,
                                                   Optional<String> name = default,
                                                   Optional<Alignment> alignment = default,
                                                   Optional<Rectangle2?> explicitBounds = default)
        {
            if (this is ControlPoint r && GetType().Equals(typeof(ControlPoint)))
                if (!typeAnnotation.IsDefined || (object)typeAnnotation.Value == (object)r.TypeAnnotation)
                if (!comment.IsDefined || comment.Value == r.Comment)
                if (bounds == r.Bounds)
                if (!name.IsDefined || name.Value == r.Name)
                if (!alignment.IsDefined || alignment.Value == r.Alignment)
                if (!explicitBounds.IsDefined || explicitBounds.Value == r.ExplicitBounds)
                    return r;
            return ControlPoint.CreateWithIdentity(bounds: bounds,
                                                   serializedId: SerializedId,
                                                   mergeId: MergeId,
                                                   touchCount: TouchCount,
                                                   attributes: Attributes,
                                                   typeAnnotation: typeAnnotation,
                                                   comment: comment,
                                                   name: name,
                                                   alignment: alignment,
                                                   explicitBounds: explicitBounds,
                                                   identity: Identity);
        }
        #endregion
        #region Document methods
        /// <summary>
        /// filePath and version are required and compared on every call. The version check casts
        /// both sides to SemanticVersion and uses that type's equality operator. All other metadata
        /// parameters are optional wildcards in the match, and a new Document carries the shared
        /// base values and identity.
        /// </summary>
        public virtual Document ToDocument(string filePath,
                                           NuGetVersion version,
                                           Optional<ImmutableArray<Element>> children = default,
                                           Optional<Boolean> modifiedByConverter = default,
                                           Optional<Boolean> isPreCompiled = default,
                                           Optional<Boolean> isPartOfIgnoredPackage = default,
                                           Optional<String> summary = default,
                                           Optional<String> authors = default,
                                           Optional<String> credits = default,
                                           Optional<Uri> licenseUrl = default,
                                           Optional<Uri> projectUrl = default)
        {
            // filePath uses string equality, which is ordinal and case-sensitive, so a path that
            // differs only in letter case builds a new Document.
            if (this is Document r && GetType().Equals(typeof(Document)))
                if (!children.IsDefined || children.Value == r.Children)
                if (filePath == r.FilePath && (SemanticVersion)version == (SemanticVersion)r.Version)
                if (!modifiedByConverter.IsDefined || modifiedByConverter.Value == r.ModifiedByConverter)
                if (!isPreCompiled.IsDefined || isPreCompiled.Value == r.IsPreCompiled)
                if (!isPartOfIgnoredPackage.IsDefined || isPartOfIgnoredPackage.Value == r.IsPartOfIgnoredPackage)
                if (!summary.IsDefined || summary.Value == r.Summary)
                if (!authors.IsDefined || authors.Value == r.Authors)
                if (!credits.IsDefined || credits.Value == r.Credits)
                if (!licenseUrl.IsDefined || licenseUrl.Value == r.LicenseUrl)
                if (!projectUrl.IsDefined || projectUrl.Value == r.ProjectUrl)
                    return r;
            return Document.CreateWithIdentity(filePath: filePath,
                                               version: version,
                                               serializedId: SerializedId,
                                               mergeId: MergeId,
                                               touchCount: TouchCount,
                                               attributes: Attributes,
                                               children: children,
                                               modifiedByConverter: modifiedByConverter,
                                               isPreCompiled: isPreCompiled,
                                               isPartOfIgnoredPackage: isPartOfIgnoredPackage,
                                               summary: summary,
                                               authors: authors,
                                               credits: credits,
                                               licenseUrl: licenseUrl,
                                               projectUrl: projectUrl,
                                               identity: Identity);
        }
        #endregion
        #region DocumentDependency methods
        /// <summary>
        /// location is required and is checked together with the exact-type test, so a different
        /// location always leads to a new DocumentDependency. bounds, originalLocation and the two
        /// flags are optional and only narrow the match.
        /// </summary>
        public virtual DocumentDependency ToDocumentDependency(string location,
                                                               Optional<Rectangle2> bounds = default,
                                                               Optional<String> originalLocation = default,
                                                               Optional<Boolean> isForward = default,
                                                               Optional<Boolean> isFriend = default)
        {
            if (this is DocumentDependency r && GetType().Equals(typeof(DocumentDependency)) && location == r.Location)
                if (!bounds.IsDefined || bounds.Value == r.Bounds)
                if (!originalLocation.IsDefined || originalLocation.Value == r.OriginalLocation)
                if (!isForward.IsDefined || isForward.Value == r.IsForward)
                if (!isFriend.IsDefined || isFriend.Value == r.IsFriend)
                    return r;
            return DocumentDependency.CreateWithIdentity(location: location,
                                                         serializedId: SerializedId,
                                                         mergeId: MergeId,
                                                         touchCount: TouchCount,
                                                         attributes: Attributes,
                                                         bounds: bounds,
                                                         originalLocation: originalLocation,
                                                         isForward: isForward,
                                                         isFriend: isFriend,
                                                         identity: Identity);
        }
        #endregion
        #region Fragment methods
        /// <summary>
        /// Only three optional values take part. With no arguments, an exact Fragment returns
        /// itself, and any other element becomes a Fragment with its base values and identity, with
        /// all three properties left undefined for the factory.
        /// </summary>
        public virtual Fragment ToFragment(Optional<ElementId> patch = default,
                                           Optional<Boolean> enabled = default,
                                           Optional<Boolean> isDefault = default)
        {
            if (this is Fragment r && GetType().Equals(typeof(Fragment)))
                if (!patch.IsDefined || patch.Value == r.Patch)
                if (!enabled.IsDefined || enabled.Value == r.Enabled)
                if (!isDefault.IsDefined || isDefault.Value == r.IsDefault)
                    return r;
            return Fragment.CreateWithIdentity(serializedId: SerializedId,
                                               mergeId: MergeId,
                                               touchCount: TouchCount,
                                               attributes: Attributes,
                                               patch: patch,
                                               enabled: enabled,
                                               isDefault: isDefault,
                                               identity: Identity);
        }
        #endregion
        #region Link methods
        /// <summary>
        /// ids is required and compared with ImmutableArray's == operator, which checks whether
        /// both sides wrap the same array. A newly built array holding the same ids, say [3, 7]
        /// against a stored [3, 7], therefore builds a new Link.
        /// </summary>
        public virtual Link ToLink(ImmutableArray<UInt32> ids,
                                   Optional<Boolean> isHidden = default,
                                   Optional<Boolean> isFeedback = default)
        {
            if (this is Link r && GetType().Equals(typeof(Link)) && ids == r.Ids)
                if (!isHidden.IsDefined || isHidden.Value == r.IsHidden)
                if (!isFeedback.IsDefined || isFeedback.Value == r.IsFeedback)
                    return r;
            return Link.CreateWithIdentity(ids: ids,
                                           serializedId: SerializedId,
                                           mergeId: MergeId,
                                           touchCount: TouchCount,
                                           attributes: Attributes,
                                           isHidden: isHidden,
                                           isFeedback: isFeedback,
                                           identity: Identity);
        }
        #endregion
        #region Node methods
        /// <summary>
        /// Node has one of the largest optional sets here. nodeReference and category are compared
        /// by reference, the arrays by array reference, and nullable values such as name,
        /// explicitBounds or helpFocus with ==, where null matches only null. ToProcessDefinition
        /// and ToSolution repeat this list and add their own members.
        /// </summary>
        public virtual Node ToNode(Optional<ImmutableArray<Element>> children = default,
                                   Optional<String> summary = default,
                                   Optional<String> remarks = default,
                                   Optional<ImmutableArray<String>> tags = default,
                                   Optional<ChoiceBasedNodeReference> nodeReference = default,
                                   Optional<Rectangle2> bounds = default,
                                   Optional<Rectangle2?> explicitBounds = default,
                                   Optional<Boolean> autoConnect = default,
                                   Optional<TypeReference> typeAnnotation = default,
                                   Optional<NameAndVersion?> name = default,
                                   Optional<Category> category = default,
                                   Optional<SymbolSmell> aspects = default,
                                   Optional<KnownTypeStructure> structureOfTypeDefinition = default,
                                   Optional<Boolean?> showCategoryOfNodeDefinition = default,
                                   Optional<ImmutableArray<TypeReference>> interfaces = default,
                                   Optional<Boolean?> forwardAllNodesOfTypeDefinition = default,
                                   Optional<HelpPriority?> helpFocus = default)
        {
            // tags is an ImmutableArray<string>, so a tag list rebuilt with the same strings does
            // not match and leads to a new Node with the same identity.
            if (this is Node r && GetType().Equals(typeof(Node)))
                if (!children.IsDefined || children.Value == r.Children)
                if (!summary.IsDefined || summary.Value == r.Summary)
                if (!remarks.IsDefined || remarks.Value == r.Remarks)
                if (!tags.IsDefined || tags.Value == r.Tags)
                if (!nodeReference.IsDefined || (object)nodeReference.Value == (object)r.NodeReference)
                if (!bounds.IsDefined || bounds.Value == r.Bounds)
                if (!explicitBounds.IsDefined || explicitBounds.Value == r.ExplicitBounds)
                if (!autoConnect.IsDefined || autoConnect.Value == r.AutoConnect)
                if (!typeAnnotation.IsDefined || typeAnnotation.Value == r.TypeAnnotation)
                if (!name.IsDefined || name.Value == r.Name)
                if (!category.IsDefined || (object)category.Value == (object)r.Category)
                if (!aspects.IsDefined || aspects.Value == r.Aspects)
                if (!structureOfTypeDefinition.IsDefined || structureOfTypeDefinition.Value == r.StructureOfTypeDefinition)
                if (!showCategoryOfNodeDefinition.IsDefined || showCategoryOfNodeDefinition.Value == r.ShowCategoryOfNodeDefinition)
                if (!interfaces.IsDefined || interfaces.Value == r.Interfaces)
                if (!forwardAllNodesOfTypeDefinition.IsDefined || forwardAllNodesOfTypeDefinition.Value == r.ForwardAllNodesOfTypeDefinition)
                if (!helpFocus.IsDefined || helpFocus.Value == r.HelpFocus)
                    return r;
            return Node.CreateWithIdentity(serializedId: SerializedId,
                                           mergeId: MergeId,
                                           touchCount: TouchCount,
                                           attributes: Attributes,
                                           children: children,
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
                                           identity: Identity);
        }
        #endregion
        #region Node47 methods
        /// <summary>
        /// nodeReference is required but still compared by reference, so the same reference object
        /// must be passed to get this Node47 back unchanged.
        /// </summary>
        public virtual Node47 ToNode47(ChoiceBasedNodeReference nodeReference,
                                       Optional<ImmutableArray<Element>> children = default,
                                       Optional<String> summary = default,
                                       Optional<String> remarks = default,
                                       Optional<ImmutableArray<String>> tags = default,
                                       Optional<Rectangle2> bounds = default,
                                       Optional<Boolean> exposePins = default)
        {
            if (this is Node47 r && GetType().Equals(typeof(Node47)))
                if (!children.IsDefined || children.Value == r.Children)
                if (!summary.IsDefined || summary.Value == r.Summary)
                if (!remarks.IsDefined || remarks.Value == r.Remarks)
                if (!tags.IsDefined || tags.Value == r.Tags)
                if ((object)nodeReference == (object)r.NodeReference)
                if (!bounds.IsDefined || bounds.Value == r.Bounds)
                if (!exposePins.IsDefined || exposePins.Value == r.ExposePins)
                    return r;
            return Node47.CreateWithIdentity(nodeReference: nodeReference,
                                             serializedId: SerializedId,
                                             mergeId: MergeId,
                                             touchCount: TouchCount,
                                             attributes: Attributes,
                                             children: children,
                                             summary: summary,
                                             remarks: remarks,
                                             tags: tags,
                                             bounds: bounds,
                                             exposePins: exposePins,
                                             identity: Identity);
        }
        #endregion
        #region NodeFactoryDependency methods
        public virtual NodeFactoryDependency ToNodeFactoryDependency(string location,
                                                                     Optional<Rectangle2> bounds = default,
                                                                     Optional<String> originalLocation = default,
                                                                     Optional<Boolean> isForward = default,
                                                                     Optional<Boolean> isFriend = default)
        {
            if (this is NodeFactoryDependency r && GetType().Equals(typeof(NodeFactoryDependency)) && location == r.Location)
                if (!bounds.IsDefined || bounds.Value == r.Bounds)
                if (!originalLocation.IsDefined || originalLocation.Value == r.OriginalLocation)
                if (!isForward.IsDefined || isForward.Value == r.IsForward)
                if (!isFriend.IsDefined || isFriend.Value == r.IsFriend)
                    return r;
            return NodeFactoryDependency.CreateWithIdentity(location: location,
                                                            serializedId: SerializedId,
                                                            mergeId: MergeId,
                                                            touchCount: TouchCount,
                                                            attributes: Attributes,
                                                            bounds: bounds,
                                                            originalLocation: originalLocation,
                                                            isForward: isForward,
                                                            isFriend: isFriend,
                                                            identity: Identity);
        }
        #endregion
        #region NodeFragment methods
        /// <summary>
        /// One required value and no optionals. An exact NodeFragment with an equal NameOfOperation
        /// is returned as is; anything else is rebuilt with the shared base values and identity.
        /// </summary>
        public virtual NodeFragment ToNodeFragment(NameAndVersion nameOfOperation)
        {
            if (this is NodeFragment r && GetType().Equals(typeof(NodeFragment)))
                if (nameOfOperation == r.NameOfOperation)
                    return r;
            return NodeFragment.CreateWithIdentity(nameOfOperation: nameOfOperation,
                                                   serializedId: SerializedId,
                                                   mergeId: MergeId,
                                                   touchCount: TouchCount,
                                                   attributes: Attributes,
                                                   identity: Identity);
        }
        #endregion
        #region NugetDependency methods
        /// <summary>
        /// Extends the dependency pattern with package data. version is compared as
        /// SemanticVersion, while package and packageRestoreMessages are compared by reference. A
        /// freshly enumerated sequence of restore messages with the same content therefore does not
        /// match the stored one.
        /// </summary>
        public virtual NugetDependency ToNugetDependency(string location,
                                                         Optional<Rectangle2> bounds = default,
                                                         Optional<String> originalLocation = default,
                                                         Optional<Boolean> isForward = default,
                                                         Optional<Boolean> isFriend = default,
                                                         Optional<NuGetVersion> version = default,
                                                         Optional<PackageInfo> package = default,
                                                         Optional<String> packageResolveError = default,
                                                         Optional<IEnumerable<IAssetsLogMessage>> packageRestoreMessages = default)
        {
            if (this is NugetDependency r && GetType().Equals(typeof(NugetDependency)) && location == r.Location)
                if (!bounds.IsDefined || bounds.Value == r.Bounds)
                if (!originalLocation.IsDefined || originalLocation.Value == r.OriginalLocation)
                if (!isForward.IsDefined || isForward.Value == r.IsForward)
                if (!isFriend.IsDefined || isFriend.Value == r.IsFriend)
                if (!version.IsDefined || (SemanticVersion)version.Value == (SemanticVersion)r.Version)
                if (!package.IsDefined || (object)package.Value == (object)r.Package)
                if (!packageResolveError.IsDefined || packageResolveError.Value == r.PackageResolveError)
                if (!packageRestoreMessages.IsDefined || (object)packageRestoreMessages.Value == (object)r.PackageRestoreMessages)
                    return r;
            return NugetDependency.CreateWithIdentity(location: location,
                                                      serializedId: SerializedId,
                                                      mergeId: MergeId,
                                                      touchCount: TouchCount,
                                                      attributes: Attributes,
                                                      bounds: bounds,
                                                      originalLocation: originalLocation,
                                                      isForward: isForward,
                                                      isFriend: isFriend,
                                                      version: version,
                                                      package: package,
                                                      packageResolveError: packageResolveError,
                                                      packageRestoreMessages: packageRestoreMessages,
                                                      identity: Identity);
        }
        #endregion
        #region Overlay methods
        /// <summary>
        /// bounds is required and compared on every call. fillColor (SKColor?) and colorIndex
        /// (int?) use lifted equality, so passing null matches only an overlay whose stored value
        /// is null.
        /// </summary>
        public virtual Overlay ToOverlay(Rectangle2 bounds,
                                         Optional<String> name = default,
                                         Optional<Boolean> inViewSpace = default,
                                         Optional<Point2> cursorPosition = default,
                                         Optional<CursorStyle> cursorStyle = default,
                                         Optional<SKColor?> fillColor = default,
                                         Optional<Int32?> colorIndex = default)
        {
            if (this is Overlay r && GetType().Equals(typeof(Overlay)))
                if (!name.IsDefined || name.Value == r.Name)
                if (!inViewSpace.IsDefined || inViewSpace.Value == r.InViewSpace)
                if (bounds == r.Bounds)
                if (!cursorPosition.IsDefined || cursorPosition.Value == r.CursorPosition)
                if (!cursorStyle.IsDefined || cursorStyle.Value == r.CursorStyle)
                if (!fillColor.IsDefined || fillColor.Value == r.FillColor)
                if (!colorIndex.IsDefined || colorIndex.Value == r.ColorIndex)
                    return r;
            return Overlay.CreateWithIdentity(bounds: bounds,
                                              serializedId: SerializedId,
                                              mergeId: MergeId,
                                              touchCount: TouchCount,
                                              attributes: Attributes,
                                              name: name,
                                              inViewSpace: inViewSpace,
                                              cursorPosition: cursorPosition,
                                              cursorStyle: cursorStyle,
                                              fillColor: fillColor,
                                              colorIndex: colorIndex,
                                              identity: Identity);
        }
        #endregion
        #region Pad methods
        /// <summary>
        /// bounds is required. valueBoxSettings is compared by reference, so an ImmutableDictionary
        /// with the same entries in a different instance builds a new Pad; value uses
        /// CompileTimeValue's == operator.
        /// </summary>
        public virtual Pad ToPad(Rectangle2 bounds,
                                 Optional<ITypeSymbolReference> typeAnnotation = default,
                                 Optional<String> comment = default,
                                 Optional<SlotId> slotId = default,
                                 Optional<Boolean> showValueBox = default,
                                 Optional<ImmutableDictionary<string, object>> valueBoxSettings = default,
                                 Optional<CompileTimeValue> value = default,
                                 Optional<Boolean> isIOBox = default,
                                 Optional<Rectangle2?> explicitBounds = default)
        {
            if (this is Pad r && GetType().Equals(typeof(Pad)))
                if (!typeAnnotation.IsDefined || (object)typeAnnotation.Value == (object)r.TypeAnnotation)
                if (!comment.IsDefined || comment.Value == r.Comment)
                if (!slotId.IsDefined || slotId.Value == r.SlotId)
                if (bounds == r.Bounds)
                if (!showValueBox.IsDefined || showValueBox.Value == r.ShowValueBox)
                if (!valueBoxSettings.IsDefined || (object)valueBoxSettings.Value == (object)r.ValueBoxSettings)
                if (!value.IsDefined || value.Value == r.Value)
                if (!isIOBox.IsDefined || isIOBox.Value == r.IsIOBox)
                if (!explicitBounds.IsDefined || explicitBounds.Value == r.ExplicitBounds)
                    return r;
            return Pad.CreateWithIdentity(bounds: bounds,
                                          serializedId: SerializedId,
                                          mergeId: MergeId,
                                          touchCount: TouchCount,
                                          attributes: Attributes,
                                          typeAnnotation: typeAnnotation,
                                          comment: comment,
                                          slotId: slotId,
                                          showValueBox: showValueBox,
                                          valueBoxSettings: valueBoxSettings,
                                          value: value,
                                          isIOBox: isIOBox,
                                          explicitBounds: explicitBounds,
                                          identity: Identity);
        }
        #endregion
        #region Patch methods
        /// <summary>
        /// participatingElements is compared by reference, explicitTypeParameters and tags by array
        /// reference, and name with NameAndVersion's ==. Every parameter is optional, so ToPatch()
        /// on an exact Patch returns it unchanged.
        /// </summary>
        public virtual Patch ToPatch(Optional<ImmutableArray<Element>> children = default,
                                     Optional<String> summary = default,
                                     Optional<String> remarks = default,
                                     Optional<ImmutableArray<String>> tags = default,
                                     Optional<ImmutableHashSet<UInt32>> participatingElements = default,
                                     Optional<Boolean> isGeneric = default,
                                     Optional<ImmutableArray<String>> explicitTypeParameters = default,
                                     Optional<Boolean> sortPinsByX = default,
                                     Optional<Boolean> isDebug = default,
                                     Optional<NameAndVersion> name = default)
        {
            if (this is Patch r && GetType().Equals(typeof(Patch)))
                if (!children.IsDefined || children.Value == r.Children)
                if (!summary.IsDefined || summary.Value == r.Summary)
                if (!remarks.IsDefined || remarks.Value == r.Remarks)
                if (!tags.IsDefined || tags.Value == r.Tags)
                if (!participatingElements.IsDefined || (object)participatingElements.Value == (object)r.ParticipatingElements)
                if (!isGeneric.IsDefined || isGeneric.Value == r.IsGeneric)
                if (!explicitTypeParameters.IsDefined || explicitTypeParameters.Value == r.ExplicitTypeParameters)
                if (!sortPinsByX.IsDefined || sortPinsByX.Value == r.SortPinsByX)
                if (!isDebug.IsDefined || isDebug.Value == r.IsDebug)
                if (!name.IsDefined || name.Value == r.Name)
                    return r;
            return Patch.CreateWithIdentity(serializedId: SerializedId,
                                            mergeId: MergeId,
                                            touchCount: TouchCount,
                                            attributes: Attributes,
                                            children: children,
                                            summary: summary,
                                            remarks: remarks,
                                            tags: tags,
                                            participatingElements: participatingElements,
                                            isGeneric: isGeneric,
                                            explicitTypeParameters: explicitTypeParameters,
                                            sortPinsByX: sortPinsByX,
                                            isDebug: isDebug,
                                            name: name,
                                            identity: Identity);
        }
        #endregion
        #region Patch38 methods
        /// <summary>
        /// Shares most parameters with ToPatch47: this one has isFragment and hasStateOutput where
        /// that one has sortPinsByX and isExplicitlyHidden. info, category and
        /// participatingElements are compared by reference.
        /// </summary>
        public virtual Patch38 ToPatch38(Optional<ImmutableArray<Element>> children = default,
                                         Optional<String> summary = default,
                                         Optional<String> remarks = default,
                                         Optional<ImmutableArray<String>> tags = default,
                                         Optional<NameAndVersion> name = default,
                                         Optional<Category> category = default,
                                         Optional<TaggedInfo55> info = default,
                                         Optional<ImmutableHashSet<UInt32>> participatingElements = default,
                                         Optional<Boolean> isGeneric = default,
                                         Optional<Boolean> isFragment = default,
                                         Optional<Boolean> hasStateOutput = default,
                                         Optional<ImmutableArray<TypeReference>> interfaces = default)
        {
            if (this is Patch38 r && GetType().Equals(typeof(Patch38)))
                if (!children.IsDefined || children.Value == r.Children)
                if (!summary.IsDefined || summary.Value == r.Summary)
                if (!remarks.IsDefined || remarks.Value == r.Remarks)
                if (!tags.IsDefined || tags.Value == r.Tags)
                if (!name.IsDefined || name.Value == r.Name)
                if (!category.IsDefined || (object)category.Value == (object)r.Category)
                if (!info.IsDefined || (object)info.Value == (object)r.Info)
                if (!participatingElements.IsDefined || (object)participatingElements.Value == (object)r.ParticipatingElements)
                if (!isGeneric.IsDefined || isGeneric.Value == r.IsGeneric)
                if (!isFragment.IsDefined || isFragment.Value == r.IsFragment)
                if (!hasStateOutput.IsDefined || hasStateOutput.Value == r.HasStateOutput)
                if (!interfaces.IsDefined || interfaces.Value == r.Interfaces)
                    return r;
            return Patch38.CreateWithIdentity(serializedId: SerializedId,
                                              mergeId: MergeId,
                                              touchCount: TouchCount,
                                              attributes: Attributes,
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
                                              identity: Identity);
        }
        #endregion
        #region Patch47 methods
        /// <summary>
        /// Matches like ToPatch38. Because the type check is exact, calling it on a Patch38 always
        /// builds a new Patch47 that keeps the Patch38's identity and base values.
        /// </summary>
        public virtual Patch47 ToPatch47(Optional<ImmutableArray<Element>> children = default,
                                         Optional<String> summary = default,
                                         Optional<String> remarks = default,
                                         Optional<ImmutableArray<String>> tags = default,
                                         Optional<NameAndVersion> name = default,
                                         Optional<Category> category = default,
                                         Optional<TaggedInfo55> info = default,
                                         Optional<ImmutableHashSet<UInt32>> participatingElements = default,
                                         Optional<Boolean> isGeneric = default,
                                         Optional<Boolean> sortPinsByX = default,
                                         Optional<Boolean> isExplicitlyHidden = default,
                                         Optional<ImmutableArray<TypeReference>> interfaces = default)
        {
            if (this is Patch47 r && GetType().Equals(typeof(Patch47)))
                if (!children.IsDefined || children.Value == r.Children)
                if (!summary.IsDefined || summary.Value == r.Summary)
                if (!remarks.IsDefined || remarks.Value == r.Remarks)
                if (!tags.IsDefined || tags.Value == r.Tags)
                if (!name.IsDefined || name.Value == r.Name)
                if (!category.IsDefined || (object)category.Value == (object)r.Category)
                if (!info.IsDefined || (object)info.Value == (object)r.Info)
                if (!participatingElements.IsDefined || (object)participatingElements.Value == (object)r.ParticipatingElements)
                if (!isGeneric.IsDefined || isGeneric.Value == r.IsGeneric)
                if (!sortPinsByX.IsDefined || sortPinsByX.Value == r.SortPinsByX)
                if (!isExplicitlyHidden.IsDefined || isExplicitlyHidden.Value == r.IsExplicitlyHidden)
                if (!interfaces.IsDefined || interfaces.Value == r.Interfaces)
                    return r;
            return Patch47.CreateWithIdentity(serializedId: SerializedId,
                                              mergeId: MergeId,
                                              touchCount: TouchCount,
                                              attributes: Attributes,
                                              children: children,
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
                                              identity: Identity);
        }
        #endregion
        #region Pin methods
        /// <summary>
        /// name and pinKind are required and compared on every call, so renaming through ToPin
        /// yields a new Pin that keeps the identity. The many optional values only narrow the
        /// match, with typeAnnotation compared by reference.
        /// </summary>
        public virtual Pin ToPin(string name,
                                 ElementKind pinKind,
                                 Optional<ITypeSymbolReference> typeAnnotation = default,
                                 Optional<String> comment = default,
                                 Optional<Rectangle2> bounds = default,
                                 Optional<CompileTimeValue> defaultValue = default,
                                 Optional<PinVisibility> visibility = default,
                                 Optional<Rectangle2?> explicitBounds = default,
                                 Optional<PinExpositionMode?> exposition = default,
                                 Optional<Boolean> isPinGroup = default,
                                 Optional<String> pinGroupName = default,
                                 Optional<Int32> pinGroupDefaultCount = default,
                                 Optional<PinGroupEditModes?> pinGroupEditMode = default,
                                 Optional<NodeOrRegionChoice?> nodeOrRegionChoice = default,
                                 Optional<SupportedBorderControlPoints?> supportedBorderControlPoints = default,
                                 Optional<TypeReference> borderControlPointConstraint = default,
                                 Optional<Boolean> isHidden = default,
                                 Optional<String> summary = default,
                                 Optional<String> remarks = default)
        {
            if (this is Pin r && GetType().Equals(typeof(Pin)))
                if (!typeAnnotation.IsDefined || (object)typeAnnotation.Value == (object)r.TypeAnnotation)
                if (!comment.IsDefined || comment.Value == r.Comment)
                if (name == r.Name)
                if (pinKind == r.PinKind)
                if (!bounds.IsDefined || bounds.Value == r.Bounds)
                if (!defaultValue.IsDefined || defaultValue.Value == r.DefaultValue)
                if (!visibility.IsDefined || visibility.Value == r.Visibility)
                if (!explicitBounds.IsDefined || explicitBounds.Value == r.ExplicitBounds)
                if (!exposition.IsDefined || exposition.Value == r.Exposition)
                if (!isPinGroup.IsDefined || isPinGroup.Value == r.IsPinGroup)
                if (!pinGroupName.IsDefined || pinGroupName.Value == r.PinGroupName)
                if (!pinGroupDefaultCount.IsDefined || pinGroupDefaultCount.Value == r.PinGroupDefaultCount)
                if (!pinGroupEditMode.IsDefined || pinGroupEditMode.Value == r.PinGroupEditMode)
                if (!nodeOrRegionChoice.IsDefined || nodeOrRegionChoice.Value == r.NodeOrRegionChoice)
                if (!supportedBorderControlPoints.IsDefined || supportedBorderControlPoints.Value == r.SupportedBorderControlPoints)
                if (!borderControlPointConstraint.IsDefined || borderControlPointConstraint.Value == r.BorderControlPointConstraint)
                if (!isHidden.IsDefined || isHidden.Value == r.IsHidden)
                if (!summary.IsDefined || summary.Value == r.Summary)
                if (!remarks.IsDefined || remarks.Value == r.Remarks)
                    return r;
            return Pin.CreateWithIdentity(name: name,
                                          pinKind: pinKind,
                                          serializedId: SerializedId,
                                          mergeId: MergeId,
                                          touchCount: TouchCount,
                                          attributes: Attributes,
                                          typeAnnotation: typeAnnotation,
                                          comment: comment,
                                          bounds: bounds,
                                          defaultValue: defaultValue,
                                          visibility: visibility,
                                          explicitBounds: explicitBounds,
                                          exposition: exposition,
                                          isPinGroup: isPinGroup,
                                          pinGroupName: pinGroupName,
                                          pinGroupDefaultCount: pinGroupDefaultCount,
                                          pinGroupEditMode: pinGroupEditMode,
                                          nodeOrRegionChoice: nodeOrRegionChoice,
                                          supportedBorderControlPoints: supportedBorderControlPoints,
                                          borderControlPointConstraint: borderControlPointConstraint,
                                          isHidden: isHidden,
                                          summary: summary,
                                          remarks: remarks,
                                          identity: Identity);
        }
        #endregion
        #region PlatformDependency methods
        /// <summary>
        /// Adds resolvedAssemblyFile to the dependency pattern; when defined it is matched with
        /// ordinal string equality.
        /// </summary>
        public virtual PlatformDependency ToPlatformDependency(string location,
                                                               Optional<Rectangle2> bounds = default,
                                                               Optional<String> originalLocation = default,
                                                               Optional<Boolean> isForward = default,
                                                               Optional<Boolean> isFriend = default,
                                                               Optional<String> resolvedAssemblyFile = default)
        {
            if (this is PlatformDependency r && GetType().Equals(typeof(PlatformDependency)) && location == r.Location)
                if (!bounds.IsDefined || bounds.Value == r.Bounds)
                if (!originalLocation.IsDefined || originalLocation.Value == r.OriginalLocation)
                if (!isForward.IsDefined || isForward.Value == r.IsForward)
                if (!isFriend.IsDefined || isFriend.Value == r.IsFriend)
                if (!resolvedAssemblyFile.IsDefined || resolvedAssemblyFile.Value == r.ResolvedAssemblyFile)
                    return r;
            return PlatformDependency.CreateWithIdentity(location: location,
                                                         serializedId: SerializedId,
                                                         mergeId: MergeId,
                                                         touchCount: TouchCount,
                                                         attributes: Attributes,
                                                         bounds: bounds,
                                                         originalLocation: originalLocation,
                                                         isForward: isForward,
                                                         isFriend: isFriend,
                                                         resolvedAssemblyFile: resolvedAssemblyFile,
                                                         identity: Identity);
        }
        #endregion
        #region ProcessDefinition methods
        /// <summary>
        /// Takes every Node parameter in the same order plus hasStateOut and isHidden. Because the
        /// type test is exact, a Node passed through here becomes a new ProcessDefinition with the
        /// same identity. None of the Node's own values are copied unless they are passed as
        /// arguments.
        /// </summary>
        public virtual ProcessDefinition ToProcessDefinition(Optional<ImmutableArray<Element>> children = default,
                                                             Optional<String> summary = default,
                                                             Optional<String> remarks = default,
                                                             Optional<ImmutableArray<String>> tags = default,
                                                             Optional<ChoiceBasedNodeReference> nodeReference = default,
                                                             Optional<Rectangle2> bounds = default,
                                                             Optional<Rectangle2?> explicitBounds = default,
                                                             Optional<Boolean> autoConnect = default,
                                                             Optional<TypeReference> typeAnnotation = default,
                                                             Optional<NameAndVersion?> name = default,
                                                             Optional<Category> category = default,
                                                             Optional<SymbolSmell> aspects = default,
                                                             Optional<KnownTypeStructure> structureOfTypeDefinition = default,
                                                             Optional<Boolean?> showCategoryOfNodeDefinition = default,
                                                             Optional<ImmutableArray<TypeReference>> interfaces = default,
                                                             Optional<Boolean?> forwardAllNodesOfTypeDefinition = default,
                                                             Optional<HelpPriority?> helpFocus = default,
                                                             Optional<Boolean> hasStateOut = default,
                                                             Optional<Boolean> isHidden = default)
        {
            if (this is ProcessDefinition r && GetType().Equals(typeof(ProcessDefinition)))
                if (!children.IsDefined || children.Value == r.Children)
                if (!summary.IsDefined || summary.Value == r.Summary)
                if (!remarks.IsDefined || remarks.Value == r.Remarks)
                if (!tags.IsDefined || tags.Value == r.Tags)
                if (!nodeReference.IsDefined || (object)nodeReference.Value == (object)r.NodeReference)
                if (!bounds.IsDefined || bounds.Value == r.Bounds)
                if (!explicitBounds.IsDefined || explicitBounds.Value == r.ExplicitBounds)
                if (!autoConnect.IsDefined || autoConnect.Value == r.AutoConnect)
                if (!typeAnnotation.IsDefined || typeAnnotation.Value == r.TypeAnnotation)
                if (!name.IsDefined || name.Value == r.Name)
                if (!category.IsDefined || (object)category.Value == (object)r.Category)
                if (!aspects.IsDefined || aspects.Value == r.Aspects)
                if (!structureOfTypeDefinition.IsDefined || structureOfTypeDefinition.Value == r.StructureOfTypeDefinition)
                if (!showCategoryOfNodeDefinition.IsDefined || showCategoryOfNodeDefinition.Value == r.ShowCategoryOfNodeDefinition)
                if (!interfaces.IsDefined || interfaces.Value == r.Interfaces)
                if (!forwardAllNodesOfTypeDefinition.IsDefined || forwardAllNodesOfTypeDefinition.Value == r.ForwardAllNodesOfTypeDefinition)
                if (!helpFocus.IsDefined || helpFocus.Value == r.HelpFocus)
                if (!hasStateOut.IsDefined || hasStateOut.Value == r.HasStateOut)
                if (!isHidden.IsDefined || isHidden.Value == r.IsHidden)
                    return r;
            return ProcessDefinition.CreateWithIdentity(serializedId: SerializedId,
                                                        mergeId: MergeId,
                                                        touchCount: TouchCount,
                                                        attributes: Attributes,
                                                        children: children,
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
                                                        identity: Identity);
        }
        #endregion
        #region ProjectDependency methods
        /// <summary>
        /// Same shape as the other dependency conversions: location is required and checked with
        /// the exact type, the rest are optional wildcards.
        /// </summary>
        public virtual ProjectDependency ToProjectDependency(string location,
                                                             Optional<Rectangle2> bounds = default,
                                                             Optional<String> originalLocation = default,
                                                             Optional<Boolean> isForward = default,
                                                             Optional<Boolean> isFriend = default)
        {
            if (this is ProjectDependency r && GetType().Equals(typeof(ProjectDependency)) && location == r.Location)
                if (!bounds.IsDefined || bounds.Value == r.Bounds)
                if (!originalLocation.IsDefined || originalLocation.Value == r.OriginalLocation)
                if (!isForward.IsDefined || isForward.Value == r.IsForward)
                if (!isFriend.IsDefined || isFriend.Value == r.IsFriend)
                    return r;
            return ProjectDependency.CreateWithIdentity(location: location,
                                                        serializedId: SerializedId,
                                                        mergeId: MergeId,
                                                        touchCount: TouchCount,
                                                        attributes: Attributes,
                                                        bounds: bounds,
                                                        originalLocation: originalLocation,
                                                        isForward: isForward,
                                                        isFriend: isFriend,
                                                        identity: Identity);
        }
        #endregion
        #region Slot methods
        /// <summary>
        /// name is required and part of the initial check. typeAnnotation is compared by reference,
        /// and value with CompileTimeValue's == operator.
        /// </summary>
        public virtual Slot ToSlot(string name,
                                   Optional<ITypeSymbolReference> typeAnnotation = default,
                                   Optional<CompileTimeValue> value = default,
                                   Optional<String> summary = default,
                                   Optional<String> remarks = default,
                                   Optional<ImmutableArray<String>> tags = default)
        {
            if (this is Slot r && GetType().Equals(typeof(Slot)) && name == r.Name)
                if (!typeAnnotation.IsDefined || (object)typeAnnotation.Value == (object)r.TypeAnnotation)
                if (!value.IsDefined || value.Value == r.Value)
                if (!summary.IsDefined || summary.Value == r.Summary)
                if (!remarks.IsDefined || remarks.Value == r.Remarks)
                if (!tags.IsDefined || tags.Value == r.Tags)
                    return r;
            return Slot.CreateWithIdentity(name: name,
                                           serializedId: SerializedId,
                                           mergeId: MergeId,
                                           touchCount: TouchCount,
                                           attributes: Attributes,
                                           typeAnnotation: typeAnnotation,
                                           value: value,
                                           summary: summary,
                                           remarks: remarks,
                                           tags: tags,
                                           identity: Identity);
        }
        #endregion
        #region Solution methods
        /// <summary>
        /// Node's parameters plus lockFileResolver, packageIds and packageCompiler, all three
        /// compared by reference. A package id set rebuilt with the same ids therefore produces a
        /// new Solution carrying the old identity.
        /// </summary>
        public virtual Solution ToSolution(Optional<ImmutableArray<Element>> children = default,
                                           Optional<String> summary = default,
                                           Optional<String> remarks = default,
                                           Optional<ImmutableArray<String>> tags = default,
                                           Optional<ChoiceBasedNodeReference> nodeReference = default,
                                           Optional<Rectangle2> bounds = default,
                                           Optional<Rectangle2?> explicitBounds = default,
                                           Optional<Boolean> autoConnect = default,
                                           Optional<TypeReference> typeAnnotation = default,
                                           Optional<NameAndVersion?> name = default,
                                           Optional<Category> category = default,
                                           Optional<SymbolSmell> aspects = default,
                                           Optional<KnownTypeStructure> structureOfTypeDefinition = default,
                                           Optional<Boolean?> showCategoryOfNodeDefinition = default,
                                           Optional<ImmutableArray<TypeReference>> interfaces = default,
                                           Optional<Boolean?> forwardAllNodesOfTypeDefinition = default,
                                           Optional<HelpPriority?> helpFocus = default,
                                           Optional<LockFileResolver> lockFileResolver = default,
                                           Optional<ImmutableHashSet<string>> packageIds = default,
                                           Optional<PackageCompiler> packageCompiler = default)
        {
            if (this is Solution r && GetType().Equals(typeof(Solution)))
                if (!children.IsDefined || children.Value == r.Children)
                if (!summary.IsDefined || summary.Value == r.Summary)
                if (!remarks.IsDefined || remarks.Value == r.Remarks)
                if (!tags.IsDefined || tags.Value == r.Tags)
                if (!nodeReference.IsDefined || (object)nodeReference.Value == (object)r.NodeReference)
                if (!bounds.IsDefined || bounds.Value == r.Bounds)
                if (!explicitBounds.IsDefined || explicitBounds.Value == r.ExplicitBounds)
                if (!autoConnect.IsDefined || autoConnect.Value == r.AutoConnect)
                if (!typeAnnotation.IsDefined || typeAnnotation.Value == r.TypeAnnotation)
                if (!name.IsDefined || name.Value == r.Name)
                if (!category.IsDefined || (object)category.Value == (object)r.Category)
                if (!aspects.IsDefined || aspects.Value == r.Aspects)
                if (!structureOfTypeDefinition.IsDefined || structureOfTypeDefinition.Value == r.StructureOfTypeDefinition)
                if (!showCategoryOfNodeDefinition.IsDefined || showCategoryOfNodeDefinition.Value == r.ShowCategoryOfNodeDefinition)
                if (!interfaces.IsDefined || interfaces.Value == r.Interfaces)
                if (!forwardAllNodesOfTypeDefinition.IsDefined || forwardAllNodesOfTypeDefinition.Value == r.ForwardAllNodesOfTypeDefinition)
                if (!helpFocus.IsDefined || helpFocus.Value == r.HelpFocus)
                if (!lockFileResolver.IsDefined || (object)lockFileResolver.Value == (object)r.LockFileResolver)
                if (!packageIds.IsDefined || (object)packageIds.Value == (object)r.PackageIds)
                if (!packageCompiler.IsDefined || (object)packageCompiler.Value == (object)r.PackageCompiler)
                    return r;
            return Solution.CreateWithIdentity(serializedId: SerializedId,
                                               mergeId: MergeId,
                                               touchCount: TouchCount,
                                               attributes: Attributes,
                                               children: children,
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
                                               identity: Identity);
        }
        #endregion
        #region Modifications
        /// <summary>
        /// Single entry point for base-property edits: it passes the Optionals straight to the
        /// subclass's WithCore, which decides the concrete type of the result.
        /// </summary>
        public Element With(Optional<String> serializedId = default,
                            Optional<UInt32> mergeId = default,
                            Optional<UInt32> touchCount = default,
                            Optional<ImmutableArray<AttributeData>> attributes = default)
        {
            return WithCore(serializedId: serializedId,
                            mergeId: mergeId,
                            touchCount: touchCount,
                            attributes: attributes);
        }
        /// <summary>
        /// Returns this when the very same array is passed. ImmutableArray == compares array
        /// references, so an equal copy still goes through With.
        /// </summary>
        public Element WithAttributes(ImmutableArray<AttributeData> value)
        {
            if (value == attributes)
                return this;
            Optional<ImmutableArray<AttributeData>> attributes_ = value;
            return this.With(attributes: attributes_);
        }
        /// <summary>
        /// The new array comes from ResetContents applied to the current array. There is no early
        /// return, so even identical values go through With; the IEnumerable overload below behaves
        /// the same.
        /// </summary>
        public Element WithAttributes(params AttributeData[] values)
        {
            Optional<ImmutableArray<AttributeData>> attributes_ = attributes.ResetContents(values);
            return this.With(attributes: attributes_);
        }
        public Element WithAttributes(IEnumerable<AttributeData> values)
        {
            Optional<ImmutableArray<AttributeData>> attributes_ = attributes.ResetContents(values);
            return this.With(attributes: attributes_);
        }
        /// <summary>
        /// Returning this for an unchanged value lets callers such as ApplyInternal chain edits
        /// without creating copies.
        /// </summary>
        public Element WithMergeId(UInt32 value)
        {
            if (value == mergeId)
                return this;
            Optional<UInt32> mergeId_ = value;
            return this.With(mergeId: mergeId_);
        }
        /// <summary>
        /// String == compares by value, so an equal string from another source also returns this,
        /// and null equals null.
        /// </summary>
        public Element WithSerializedId(String value)
        {
            if (value == serializedId)
                return this;
            Optional<String> serializedId_ = value;
            return this.With(serializedId: serializedId_);
        }
        /// <summary>
        /// Same short-circuit as WithMergeId; this and With are the only ways this class offers to
        /// change TouchCount.
        /// </summary>
        public Element WithTouchCount(UInt32 value)
        {
            if (value == touchCount)
                return this;
            Optional<UInt32> touchCount_ = value;
            return this.With(touchCount: touchCount_);
        }
        #endregion
        /// <summary>
        /// Atomically increments the shared counter and casts the int result to uint. In an
        /// unchecked context the value after 2147483647 is int.MinValue, which the cast turns into
        /// 2147483648.
        /// </summary>
        protected static UInt32 NewIdentity()
        {
            return (UInt32)Interlocked.Increment(ref lastIdentityProduced);
        }
        /// <summary>
        /// Returns a flag set naming which base properties differ between this element and other;
        /// subclasses can override to add their own flags. The same reference gives None without
        /// any comparison, and a null argument throws ArgumentNullException. Example: same type,
        /// serialized ids "a" and "b", merge ids 0 and 3 gives SerializedId | MergeId.
        /// </summary>
        protected virtual ElementChangedProperties DiffProperties(Element other)
        {
            if (other == null)
                throw new ArgumentNullException("other");
            ElementChangedProperties result = ElementChangedProperties.None;
            if (!ReferenceEquals(this, other))
            {
                // IsEquivalentTo is true for identical Type objects, so any difference in concrete
                // class sets Type.
                if (!this.GetType().IsEquivalentTo(other.GetType()))
                    result |= ElementChangedProperties.Type;
                if (this.SerializedId != other.SerializedId)
                    result |= ElementChangedProperties.SerializedId;
                if (!this.MergeId.Equals(other.MergeId))
                    result |= ElementChangedProperties.MergeId;
                if (!this.TouchCount.Equals(other.TouchCount))
                    result |= ElementChangedProperties.TouchCount;
                // ImmutableArray.Equals compares the wrapped array references. Two elements whose
                // attribute lists hold equal items in different arrays therefore still report
                // Attributes.
                if (!this.Attributes.Equals(other.Attributes))
                    result |= ElementChangedProperties.Attributes;
            }
            return result;
        }
        #endregion
        #endregion

        #region Comparers
        /// <summary>
        /// Ready-made equality comparers from ImmutableObjectGraph for this element family. ByValue
        /// and ByValueWithDescendents call the same factory and differ only in the flag they pass,
        /// false or true.
        /// </summary>
        public static class Comparers
        {
            public static IEqualityComparer<Element> ByValue => ImmutableObjectGraph.Comparers.ByValue<ElementChangedProperties, DiffGram>(false);
            public static IEqualityComparer<Element> ByValueWithDescendents => ImmutableObjectGraph.Comparers.ByValue<ElementChangedProperties, DiffGram>(true);
            /// <summary>
            /// Forwards ImmutableObjectGraph's identity-based comparer.
            /// </summary>
            public static IEqualityComparer<Element> Identity => ImmutableObjectGraph.Comparers.Identity;
        }
        #endregion

        #region IRecursive
        /// <summary>
        /// The changes from priorVersion to this tree, matched by identity: Add for elements only here,
        /// Remove for elements only there, Change for elements whose own properties or parent differ.
        /// </summary>
        public IReadOnlyList<DiffGram> ChangesSince(Element priorVersion)
        {
            // Maps each identity in the tree to its element and the identity of the compound whose
            // Children list holds it; the root is stored with parent 0. Only Compound children are
            // walked, and the indexer overwrites without error, so if an identity appeared twice
            // the last occurrence would win.
            static Dictionary<uint, (Element Element, uint Parent)> Index(Element root)
            {
                var map = new Dictionary<uint, (Element, uint)> { [root.Identity] = (root, 0) };
                foreach (var e in root.GetSelfAndDescendents().OfType<Compound>())
                    foreach (var c in e.Children)
                        map[c.Identity] = (c, e.Identity);
                return map;
            }

            // Both indexes are built up front. priorVersion must not be null, because Index reads
            // its Identity at once.
            var before = Index(priorVersion);
            var after = Index(this);
            var result = new List<DiffGram>();
            // First pass: identities present only in the prior tree become Remove entries holding
            // the old element.
            foreach (var x in before)
                if (!after.ContainsKey(x.Key))
                    result.Add(DiffGram.Remove(x.Value.Element));
            // Second pass over the current tree: unknown identities become Add entries, and known
            // ones are checked for a new instance or a new parent. An element that is the same
            // reference under the same parent produces nothing.
            foreach (var x in after)
            {
                if (!before.TryGetValue(x.Key, out var old))
                    result.Add(DiffGram.Add(x.Value.Element));
                else if (!ReferenceEquals(old.Element, x.Value.Element) || old.Parent != x.Value.Parent)
                {
                    // The property diff is skipped when only the parent changed. Example: element
                    // 7, same instance, moved from compound 3 to compound 5 yields a Change with
                    // just Parent. A new instance under the same parent whose properties do not
                    // differ yields None and is dropped below.
                    var changes = ReferenceEquals(old.Element, x.Value.Element) ? ElementChangedProperties.None : x.Value.Element.DiffProperties(old.Element);
                    if (old.Parent != x.Value.Parent)
                        changes |= ElementChangedProperties.Parent;
                    if (changes != ElementChangedProperties.None)
                        result.Add(DiffGram.Change(old.Element, x.Value.Element, changes));
                }
            }
            // PositionUnderParent is never set by this method, so reordering children under the
            // same parent is not reported.
            return result;
        }

        /// <summary>
        /// These explicit implementations let ImmutableObjectGraph's generic diffing work with
        /// Element: they name the Parent and PositionUnderParent flags and build DiffGram records
        /// through the static factories.
        /// </summary>
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        uint IRecursiveType.Identity => Identity;
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        ElementChangedProperties IRecursiveDiffingType<ElementChangedProperties, DiffGram>.ParentProperty => ElementChangedProperties.Parent;
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        ElementChangedProperties IRecursiveDiffingType<ElementChangedProperties, DiffGram>.PositionUnderParentProperty => ElementChangedProperties.PositionUnderParent;
        /// <summary>
        /// The casts throw InvalidCastException if an object outside the Element hierarchy is
        /// passed.
        /// </summary>
        DiffGram IRecursiveDiffingType<ElementChangedProperties, DiffGram>.Add(IRecursiveType after) => DiffGram.Add((Element)after);
        DiffGram IRecursiveDiffingType<ElementChangedProperties, DiffGram>.Change(IRecursiveType before, IRecursiveType after, ElementChangedProperties diff) => DiffGram.Change((Element)before, (Element)after, diff);
        ElementChangedProperties IRecursiveDiffingType<ElementChangedProperties, DiffGram>.DiffProperties(IRecursiveType other) => DiffProperties((Element)other);
        /// <summary>
        /// Flag sets compare by plain value and combine by bitwise OR.
        /// </summary>
        bool IRecursiveDiffingType<ElementChangedProperties, DiffGram>.Equals(ElementChangedProperties first, ElementChangedProperties second) => first == second;
        DiffGram IRecursiveDiffingType<ElementChangedProperties, DiffGram>.Remove(IRecursiveType before) => DiffGram.Remove((Element)before);
        ElementChangedProperties IRecursiveDiffingType<ElementChangedProperties, DiffGram>.Union(ElementChangedProperties first, ElementChangedProperties second) => first | second;
        #endregion

        #region Records
        /// <summary>
        /// One entry of a change list. Add carries only After, Remove only Before, and Change
        /// carries both plus the flag set. The setters are private, so an entry is fixed once one
        /// of the three factories builds it.
        /// </summary>
        public struct DiffGram
        {
            private DiffGram(Element before, Element after, ChangeKind kind, ElementChangedProperties changes) : this()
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
            /// Takes Before and falls back to After, so it works for all three kinds; in
            /// ChangesSince both sides of a Change share one identity, because entries are matched
            /// by identity.
            /// </summary>
            public uint Identity => (Before ?? After).Identity;
            /// <summary>
            /// Each Is*Changed property tests one bit of Changes. Add and Remove entries carry
            /// None, so all four are false for them.
            /// </summary>
            public bool IsAttributesChanged => (Changes & ElementChangedProperties.Attributes) != 0;
            public bool IsMergeIdChanged => (Changes & ElementChangedProperties.MergeId) != 0;
            public bool IsSerializedIdChanged => (Changes & ElementChangedProperties.SerializedId) != 0;
            public bool IsTouchCountChanged => (Changes & ElementChangedProperties.TouchCount) != 0;
            public ChangeKind Kind { get; private set; }
            public static DiffGram Add(Element value) => new DiffGram(null, value, ChangeKind.Add, ElementChangedProperties.None);
            public static DiffGram Change(Element before, Element after, ElementChangedProperties changes) => new DiffGram(before, after, ChangeKind.Change, changes);
            public static DiffGram Remove(Element value) => new DiffGram(value, null, ChangeKind.Remove, ElementChangedProperties.None);
        }
        #endregion
    }
    #endregion
    #pragma warning restore CS0612
}
