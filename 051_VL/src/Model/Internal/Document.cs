/*
 * Holds one VL document as an immutable tree element: a Compound whose children are normally a
 * patch and dependency elements, plus a file path, a language version and package info fields.
 * Most edits go through WithFactory. It returns the same instance when no supplied value differs,
 * and otherwise builds a new Document that runs Validate. The many Add/Remove/With wrappers only
 * narrow base results back to Document. Loading parses XML into an XmlElementReader, upgrades old
 * formats through converters, gives the document a fresh serialized id when another file has
 * already claimed its id, and removes dependencies with repeated locations. A static id-to-path
 * map, shared by every load and by RegisterCurrentIds, keeps those ids apart, and lazily cached
 * lookups expose definition nodes and the implicit Application entry point.
 */
using System.Runtime;
using System.Text;
using System.Runtime.CompilerServices;

using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.IO;
using System.Xml.Linq;
using System.Linq;
using VL.Lang.Symbols;
using VL.Lang;
using NuGet.Versioning;
using VL.Lang.PublicAPI;
using VL.Core;
using NuGet.ProjectModel;
using NuGet.Common;
using VL.Model.Serialization;

namespace VL.Model.Internal
{
    /// <summary>
    /// Implements IDocument, whose Patch and NonEmptyImplicitEntryPoint members are mapped
    /// explicitly further down onto the typed properties of this class.
    /// </summary>
    class Document : Compound, IDocument
    {
        /// <summary>
        /// Legacy attribute name. WriteTo still writes it, always with ObsoleteVersion, and
        /// GetVersion and DeserializeFrom fall back to it when LanguageVersion is absent.
        /// </summary>
        const string ObsoleteVersionField = "Version"; //obsolete
        /// <summary>
        /// Written as the value of the obsolete field whatever version the document really has; the
        /// real version goes to LanguageVersion.
        /// </summary>
        const string ObsoleteVersion = "0.128"; //any version before 0.128 exists only as VLFile
        /// <summary>
        /// Attribute that carries the language version on save and is checked first on load.
        /// </summary>
        const string LanguageVersionField = "LanguageVersion";
        /// <summary>
        /// Name of the root attribute looked up in DeserializeFrom.
        /// </summary>
        const string IdField = "Id";
        /// <summary>
        /// Maps a serialized id to the file path that last claimed it. It is shared by every load,
        /// so each access sits inside lock(idToFilePathMap). DeserializeFrom uses it to spot one id
        /// in two files, and RegisterCurrentIds fills it from documents already in memory.
        /// </summary>
        static Dictionary<string, string> idToFilePathMap = new Dictionary<string, string>();

        /// <summary>
        /// Prototype for Create and CreateWithIdentity. It has identity 0, empty attributes and
        /// children, and every other field null, zero or false. It is built with validation
        /// skipped, so Validate is never run on it.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        static readonly Document DefaultInstance = GetDefaultTemplate();

        /// <summary>
        /// Builds a document from the default prototype. Every omitted optional falls back to the
        /// DefaultInstance value, filePath and version are taken as given even when null, and a
        /// fresh identity from NewIdentity replaces the prototype's identity 0.
        /// </summary>
        public static Document Create(string filePath, NuGetVersion version, ImmutableObjectGraph.Optional<string> serializedId = default(ImmutableObjectGraph.Optional<string>), ImmutableObjectGraph.Optional<uint> mergeId = default(ImmutableObjectGraph.Optional<uint>), ImmutableObjectGraph.Optional<uint> touchCount = default(ImmutableObjectGraph.Optional<uint>), ImmutableObjectGraph.Optional<System.Collections.Immutable.ImmutableArray<AttributeData>> attributes = default(ImmutableObjectGraph.Optional<System.Collections.Immutable.ImmutableArray<AttributeData>>), ImmutableObjectGraph.Optional<System.Collections.Immutable.ImmutableArray<Element>> children = default(ImmutableObjectGraph.Optional<System.Collections.Immutable.ImmutableArray<Element>>), ImmutableObjectGraph.Optional<bool> modifiedByConverter = default(ImmutableObjectGraph.Optional<bool>), ImmutableObjectGraph.Optional<bool> isPreCompiled = default(ImmutableObjectGraph.Optional<bool>), ImmutableObjectGraph.Optional<bool> isPartOfIgnoredPackage = default(ImmutableObjectGraph.Optional<bool>), ImmutableObjectGraph.Optional<string> summary = default(ImmutableObjectGraph.Optional<string>), ImmutableObjectGraph.Optional<string> authors = default(ImmutableObjectGraph.Optional<string>), ImmutableObjectGraph.Optional<string> credits = default(ImmutableObjectGraph.Optional<string>), ImmutableObjectGraph.Optional<System.Uri> licenseUrl = default(ImmutableObjectGraph.Optional<System.Uri>), ImmutableObjectGraph.Optional<System.Uri> projectUrl = default(ImmutableObjectGraph.Optional<System.Uri>))
        {
            var identity = ImmutableObjectGraph.Optional.For(NewIdentity());
            // Each argument is wrapped as a defined Optional, so WithFactory compares all of them
            // with the prototype and builds a validated Document as soon as any differs.
            return DefaultInstance.WithFactory(ImmutableObjectGraph.Optional.For(serializedId.GetValueOrDefault(DefaultInstance.SerializedId)), ImmutableObjectGraph.Optional.For(mergeId.GetValueOrDefault(DefaultInstance.MergeId)), ImmutableObjectGraph.Optional.For(touchCount.GetValueOrDefault(DefaultInstance.TouchCount)), ImmutableObjectGraph.Optional.For(attributes.GetValueOrDefault(DefaultInstance.Attributes)), ImmutableObjectGraph.Optional.For(children.GetValueOrDefault(DefaultInstance.Children)), ImmutableObjectGraph.Optional.For(filePath), ImmutableObjectGraph.Optional.For(version), ImmutableObjectGraph.Optional.For(modifiedByConverter.GetValueOrDefault(DefaultInstance.ModifiedByConverter)), ImmutableObjectGraph.Optional.For(isPreCompiled.GetValueOrDefault(DefaultInstance.IsPreCompiled)), ImmutableObjectGraph.Optional.For(isPartOfIgnoredPackage.GetValueOrDefault(DefaultInstance.IsPartOfIgnoredPackage)), ImmutableObjectGraph.Optional.For(summary.GetValueOrDefault(DefaultInstance.Summary)), ImmutableObjectGraph.Optional.For(authors.GetValueOrDefault(DefaultInstance.Authors)), ImmutableObjectGraph.Optional.For(credits.GetValueOrDefault(DefaultInstance.Credits)), ImmutableObjectGraph.Optional.For(licenseUrl.GetValueOrDefault(DefaultInstance.LicenseUrl)), ImmutableObjectGraph.Optional.For(projectUrl.GetValueOrDefault(DefaultInstance.ProjectUrl)), identity);
        }

        /// <summary>
        /// Constructor used to initialize from a serializer.
        /// Make sure any other constructor calls are updated when modifying this signature.
        /// </summary>
        [Obsolete("This constructor for use with deserializers only. Use the static Create factory method instead.")]
        public Document(string SerializedId, uint MergeId, uint TouchCount, System.Collections.Immutable.ImmutableArray<AttributeData> Attributes, System.Collections.Immutable.ImmutableArray<Element> Children, string FilePath, NuGetVersion Version, bool ModifiedByConverter, bool IsPreCompiled, bool IsPartOfIgnoredPackage, string Summary, string Authors, string Credits, System.Uri LicenseUrl, System.Uri ProjectUrl) : this(Element.NewIdentity(), SerializedId, MergeId, TouchCount, Attributes, Children, FilePath, Version, ModifiedByConverter, IsPreCompiled, IsPartOfIgnoredPackage, Summary, Authors, Credits, LicenseUrl, ProjectUrl, skipValidation: false, lookupTable: (ImmutableObjectGraph.Optional<System.Collections.Immutable.ImmutableDictionary<uint, KeyValuePair<Element, uint>>>)(System.Collections.Immutable.ImmutableDictionary<uint, KeyValuePair<Element, uint>>)null)
        {
        }

        /// <summary>
        /// Main constructor that the other paths in this class funnel into. In this class only
        /// GetDefaultTemplate passes skipValidation true. isSaved is not a parameter, so documents
        /// built here start with isSaved false unless the copy constructor sets it afterwards.
        /// </summary>
        protected Document(uint identity, string serializedId, uint mergeId, uint touchCount, System.Collections.Immutable.ImmutableArray<AttributeData> attributes, System.Collections.Immutable.ImmutableArray<Element> children, string filePath, NuGetVersion version, bool modifiedByConverter, bool isPreCompiled, bool isPartOfIgnoredPackage, string summary, string authors, string credits, System.Uri licenseUrl, System.Uri projectUrl, bool skipValidation, ImmutableObjectGraph.Optional<System.Collections.Immutable.ImmutableDictionary<uint, KeyValuePair<Element, uint>>> lookupTable) : base(identity, serializedId, mergeId, touchCount, attributes, children, skipValidation, lookupTable)
        {
            this.filePath = filePath;
            this.version = version;
            this.modifiedByConverter = modifiedByConverter;
            this.isPreCompiled = isPreCompiled;
            this.isPartOfIgnoredPackage = isPartOfIgnoredPackage;
            this.summary = summary;
            this.authors = authors;
            this.credits = credits;
            this.licenseUrl = licenseUrl;
            this.projectUrl = projectUrl;
            // Validation runs only after every field is assigned, so it sees the final values of
            // this instance.
            if (!skipValidation)
            {
                Validate();
            }
        }

        /// <summary>
        /// Value bag mirroring the constructor parameters. default(Template) leaves strings,
        /// versions and URIs null, ids zero and flags false.
        /// </summary>
        private struct Template
        {
            internal string SerializedId;
            internal uint MergeId;
            internal uint TouchCount;
            internal System.Collections.Immutable.ImmutableArray<AttributeData> Attributes;
            internal System.Collections.Immutable.ImmutableArray<Element> Children;
            internal string FilePath;
            internal NuGetVersion Version;
            internal bool ModifiedByConverter;
            internal bool IsPreCompiled;
            internal bool IsPartOfIgnoredPackage;
            internal string Summary;
            internal string Authors;
            internal string Credits;
            internal System.Uri LicenseUrl;
            internal System.Uri ProjectUrl;
        }

        /// <summary>
        /// Only the two arrays need setting. A default ImmutableArray is uninitialized and throws
        /// when enumerated, whereas Empty is a usable zero-length array.
        /// </summary>
        private static void CreateDefaultTemplate(ref Template template)
        {
            template.Attributes = System.Collections.Immutable.ImmutableArray<AttributeData>.Empty;
            template.Children = System.Collections.Immutable.ImmutableArray<Element>.Empty;
        }

        /// <summary>
        /// Called once, by the DefaultInstance initializer. Identity 0 and skipValidation true keep
        /// Validate from running on the prototype.
        /// </summary>
        private static Document GetDefaultTemplate()
        {
            Template template = default(Template);
            CreateDefaultTemplate(ref template);
            return new Document(0, template.SerializedId, template.MergeId, template.TouchCount, template.Attributes, template.Children, template.FilePath, template.Version, template.ModifiedByConverter, template.IsPreCompiled, template.IsPartOfIgnoredPackage, template.Summary, template.Authors, template.Credits, template.LicenseUrl, template.ProjectUrl, skipValidation: true, lookupTable: (ImmutableObjectGraph.Optional<System.Collections.Immutable.ImmutableDictionary<uint, KeyValuePair<Element, uint>>>)(System.Collections.Immutable.ImmutableDictionary<uint, KeyValuePair<Element, uint>>)null);
        }

        /// <summary>
        /// Runs for every validated construction. It calls DisableLookupTable first and
        /// EnsureSerializedId second, both in the base.
        /// </summary>
        private void Validate()
        {
            DisableLookupTable();

            {
                // Ensure a serialized id is generated
                EnsureSerializedId();
            }
        }

        /// <summary>
        /// Shortcut for a document that has only children. Create takes filePath and version as
        /// plain parameters, so this yields a document with both null, and every other value comes
        /// from the prototype.
        /// </summary>
        public static Document Create(System.Collections.Immutable.ImmutableArray<Element> children)
        {
            var childrenOptional = new ImmutableObjectGraph.Optional<System.Collections.Immutable.ImmutableArray<Element>>(children);
            return Create(null, null, default(ImmutableObjectGraph.Optional<string>), default(ImmutableObjectGraph.Optional<uint>), default(ImmutableObjectGraph.Optional<uint>), default(ImmutableObjectGraph.Optional<System.Collections.Immutable.ImmutableArray<AttributeData>>), childrenOptional, default(ImmutableObjectGraph.Optional<bool>), default(ImmutableObjectGraph.Optional<bool>), default(ImmutableObjectGraph.Optional<bool>), default(ImmutableObjectGraph.Optional<string>), default(ImmutableObjectGraph.Optional<string>), default(ImmutableObjectGraph.Optional<string>), default(ImmutableObjectGraph.Optional<System.Uri>), default(ImmutableObjectGraph.Optional<System.Uri>));
        }

        /// <summary>
        /// Adds the Document-specific flags to the base diff. The extra branch is skipped when
        /// other is not a Document or is this very instance, so comparing with itself reports only
        /// what the base reports. Example: two documents that differ only in Summary and Credits
        /// give the base result OR'ed with Summary and Credits.
        /// </summary>
        protected override ElementChangedProperties DiffProperties(Element other)
        {
            var result = base.DiffProperties(other);
            // Strings are compared by value through !=; every other field uses its own type's !=
            // operator.
            if (other is Document otherInstance && other != this)
            {
                if (this.FilePath != otherInstance.FilePath) result |= ElementChangedProperties.FilePath;
                if (this.Version != otherInstance.Version) result |= ElementChangedProperties.Version;
                if (this.ModifiedByConverter != otherInstance.ModifiedByConverter) result |= ElementChangedProperties.ModifiedByConverter;
                if (this.IsPreCompiled != otherInstance.IsPreCompiled) result |= ElementChangedProperties.IsPreCompiled;
                if (this.IsPartOfIgnoredPackage != otherInstance.IsPartOfIgnoredPackage) result |= ElementChangedProperties.IsPartOfIgnoredPackage;
                if (this.Summary != otherInstance.Summary) result |= ElementChangedProperties.Summary;
                if (this.Authors != otherInstance.Authors) result |= ElementChangedProperties.Authors;
                if (this.Credits != otherInstance.Credits) result |= ElementChangedProperties.Credits;
                if (this.LicenseUrl != otherInstance.LicenseUrl) result |= ElementChangedProperties.LicenseUrl;
                if (this.ProjectUrl != otherInstance.ProjectUrl) result |= ElementChangedProperties.ProjectUrl;
            }

            return result;
        }

        /// <summary>
        /// Keeps base-typed With calls inside this class. Only the Element fields are forwarded;
        /// children, all Document fields and identity are left undefined, so WithFactory keeps them
        /// as they are.
        /// </summary>
        protected override Element WithCore(ImmutableObjectGraph.Optional<string> serializedId = default(ImmutableObjectGraph.Optional<string>), ImmutableObjectGraph.Optional<uint> mergeId = default(ImmutableObjectGraph.Optional<uint>), ImmutableObjectGraph.Optional<uint> touchCount = default(ImmutableObjectGraph.Optional<uint>), ImmutableObjectGraph.Optional<System.Collections.Immutable.ImmutableArray<AttributeData>> attributes = default(ImmutableObjectGraph.Optional<System.Collections.Immutable.ImmutableArray<AttributeData>>))
        {
            return WithFactory(serializedId, mergeId, touchCount, attributes, default(ImmutableObjectGraph.Optional<System.Collections.Immutable.ImmutableArray<Element>>), default(ImmutableObjectGraph.Optional<string>), default(ImmutableObjectGraph.Optional<NuGetVersion>), default(ImmutableObjectGraph.Optional<bool>), default(ImmutableObjectGraph.Optional<bool>), default(ImmutableObjectGraph.Optional<bool>), default(ImmutableObjectGraph.Optional<string>), default(ImmutableObjectGraph.Optional<string>), default(ImmutableObjectGraph.Optional<string>), default(ImmutableObjectGraph.Optional<System.Uri>), default(ImmutableObjectGraph.Optional<System.Uri>), default(ImmutableObjectGraph.Optional<uint>));
        }

        /// <summary>
        /// Compound-level variant that also forwards children, so a children change reaches the
        /// lookup-table decision in WithFactory.
        /// </summary>
        protected override Compound WithCore(ImmutableObjectGraph.Optional<string> serializedId = default(ImmutableObjectGraph.Optional<string>), ImmutableObjectGraph.Optional<uint> mergeId = default(ImmutableObjectGraph.Optional<uint>), ImmutableObjectGraph.Optional<uint> touchCount = default(ImmutableObjectGraph.Optional<uint>), ImmutableObjectGraph.Optional<System.Collections.Immutable.ImmutableArray<AttributeData>> attributes = default(ImmutableObjectGraph.Optional<System.Collections.Immutable.ImmutableArray<AttributeData>>), ImmutableObjectGraph.Optional<System.Collections.Immutable.ImmutableArray<Element>> children = default(ImmutableObjectGraph.Optional<System.Collections.Immutable.ImmutableArray<Element>>))
        {
            return WithFactory(serializedId, mergeId, touchCount, attributes, children, default(ImmutableObjectGraph.Optional<string>), default(ImmutableObjectGraph.Optional<NuGetVersion>), default(ImmutableObjectGraph.Optional<bool>), default(ImmutableObjectGraph.Optional<bool>), default(ImmutableObjectGraph.Optional<bool>), default(ImmutableObjectGraph.Optional<string>), default(ImmutableObjectGraph.Optional<string>), default(ImmutableObjectGraph.Optional<string>), default(ImmutableObjectGraph.Optional<System.Uri>), default(ImmutableObjectGraph.Optional<System.Uri>), default(ImmutableObjectGraph.Optional<uint>));
        }

        /// <summary>
        /// Virtual entry used by the public With. Unlike the two overrides it passes this.Identity
        /// explicitly, which WithFactory treats as no change because it equals the current
        /// identity.
        /// </summary>
        protected virtual Document WithCore(ImmutableObjectGraph.Optional<string> serializedId = default(ImmutableObjectGraph.Optional<string>), ImmutableObjectGraph.Optional<uint> mergeId = default(ImmutableObjectGraph.Optional<uint>), ImmutableObjectGraph.Optional<uint> touchCount = default(ImmutableObjectGraph.Optional<uint>), ImmutableObjectGraph.Optional<System.Collections.Immutable.ImmutableArray<AttributeData>> attributes = default(ImmutableObjectGraph.Optional<System.Collections.Immutable.ImmutableArray<AttributeData>>), ImmutableObjectGraph.Optional<System.Collections.Immutable.ImmutableArray<Element>> children = default(ImmutableObjectGraph.Optional<System.Collections.Immutable.ImmutableArray<Element>>), ImmutableObjectGraph.Optional<string> filePath = default(ImmutableObjectGraph.Optional<string>), ImmutableObjectGraph.Optional<NuGetVersion> version = default(ImmutableObjectGraph.Optional<NuGetVersion>), ImmutableObjectGraph.Optional<bool> modifiedByConverter = default(ImmutableObjectGraph.Optional<bool>), ImmutableObjectGraph.Optional<bool> isPreCompiled = default(ImmutableObjectGraph.Optional<bool>), ImmutableObjectGraph.Optional<bool> isPartOfIgnoredPackage = default(ImmutableObjectGraph.Optional<bool>), ImmutableObjectGraph.Optional<string> summary = default(ImmutableObjectGraph.Optional<string>), ImmutableObjectGraph.Optional<string> authors = default(ImmutableObjectGraph.Optional<string>), ImmutableObjectGraph.Optional<string> credits = default(ImmutableObjectGraph.Optional<string>), ImmutableObjectGraph.Optional<System.Uri> licenseUrl = default(ImmutableObjectGraph.Optional<System.Uri>), ImmutableObjectGraph.Optional<System.Uri> projectUrl = default(ImmutableObjectGraph.Optional<System.Uri>))
        {
            return WithFactory(serializedId, mergeId, touchCount, attributes, children, filePath, version, modifiedByConverter, isPreCompiled, isPartOfIgnoredPackage, summary, authors, credits, licenseUrl, projectUrl, ImmutableObjectGraph.Optional.For(this.Identity));
        }

        /// <summary>
        /// Core copy-on-write step. An Optional counts as a change only when it is defined and its
        /// value differs from the current one, so a call with no arguments or only equal values
        /// returns this. Otherwise each field takes the supplied value or keeps the current one,
        /// and a new validated Document is built. Example: setting summary "x" on a document whose
        /// summary is "y" yields a new instance that differs only in summary, with the same
        /// identity and the lookup table reused.
        /// </summary>
        private Document WithFactory(ImmutableObjectGraph.Optional<string> serializedId = default(ImmutableObjectGraph.Optional<string>), ImmutableObjectGraph.Optional<uint> mergeId = default(ImmutableObjectGraph.Optional<uint>), ImmutableObjectGraph.Optional<uint> touchCount = default(ImmutableObjectGraph.Optional<uint>), ImmutableObjectGraph.Optional<System.Collections.Immutable.ImmutableArray<AttributeData>> attributes = default(ImmutableObjectGraph.Optional<System.Collections.Immutable.ImmutableArray<AttributeData>>), ImmutableObjectGraph.Optional<System.Collections.Immutable.ImmutableArray<Element>> children = default(ImmutableObjectGraph.Optional<System.Collections.Immutable.ImmutableArray<Element>>), ImmutableObjectGraph.Optional<string> filePath = default(ImmutableObjectGraph.Optional<string>), ImmutableObjectGraph.Optional<NuGetVersion> version = default(ImmutableObjectGraph.Optional<NuGetVersion>), ImmutableObjectGraph.Optional<bool> modifiedByConverter = default(ImmutableObjectGraph.Optional<bool>), ImmutableObjectGraph.Optional<bool> isPreCompiled = default(ImmutableObjectGraph.Optional<bool>), ImmutableObjectGraph.Optional<bool> isPartOfIgnoredPackage = default(ImmutableObjectGraph.Optional<bool>), ImmutableObjectGraph.Optional<string> summary = default(ImmutableObjectGraph.Optional<string>), ImmutableObjectGraph.Optional<string> authors = default(ImmutableObjectGraph.Optional<string>), ImmutableObjectGraph.Optional<string> credits = default(ImmutableObjectGraph.Optional<string>), ImmutableObjectGraph.Optional<System.Uri> licenseUrl = default(ImmutableObjectGraph.Optional<System.Uri>), ImmutableObjectGraph.Optional<System.Uri> projectUrl = default(ImmutableObjectGraph.Optional<System.Uri>), ImmutableObjectGraph.Optional<uint> identity = default(ImmutableObjectGraph.Optional<uint>))
        {
            // For ImmutableArray, != compares the underlying array reference, so an array with
            // equal content but a different backing array still counts as a change.
            if (identity.IsDefined && identity.Value != this.Identity || serializedId.IsDefined && serializedId.Value != this.SerializedId || mergeId.IsDefined && mergeId.Value != this.MergeId || touchCount.IsDefined && touchCount.Value != this.TouchCount || attributes.IsDefined && attributes.Value != this.Attributes || children.IsDefined && children.Value != this.Children || filePath.IsDefined && filePath.Value != this.FilePath || version.IsDefined && version.Value != this.Version || modifiedByConverter.IsDefined && modifiedByConverter.Value != this.ModifiedByConverter || isPreCompiled.IsDefined && isPreCompiled.Value != this.IsPreCompiled || isPartOfIgnoredPackage.IsDefined && isPartOfIgnoredPackage.Value != this.IsPartOfIgnoredPackage || summary.IsDefined && summary.Value != this.Summary || authors.IsDefined && authors.Value != this.Authors || credits.IsDefined && credits.Value != this.Credits || licenseUrl.IsDefined && licenseUrl.Value != this.LicenseUrl || projectUrl.IsDefined && projectUrl.Value != this.ProjectUrl)
            {
                // Identity falls back to the current one; only CreateWithIdentity, Create and
                // WithIdentity supply a different value.
                uint resultIdentity = identity.GetValueOrDefault(this.Identity);
                string resultSerializedId = serializedId.GetValueOrDefault(this.SerializedId);
                uint resultMergeId = mergeId.GetValueOrDefault(this.MergeId);
                uint resultTouchCount = touchCount.GetValueOrDefault(this.TouchCount);
                System.Collections.Immutable.ImmutableArray<AttributeData> resultAttributes = attributes.GetValueOrDefault(this.Attributes);
                System.Collections.Immutable.ImmutableArray<Element> resultChildren = children.GetValueOrDefault(this.Children);
                string resultFilePath = filePath.GetValueOrDefault(this.FilePath);
                NuGetVersion resultVersion = version.GetValueOrDefault(this.Version);
                bool resultModifiedByConverter = modifiedByConverter.GetValueOrDefault(this.ModifiedByConverter);
                bool resultIsPreCompiled = isPreCompiled.GetValueOrDefault(this.IsPreCompiled);
                bool resultIsPartOfIgnoredPackage = isPartOfIgnoredPackage.GetValueOrDefault(this.IsPartOfIgnoredPackage);
                string resultSummary = summary.GetValueOrDefault(this.Summary);
                string resultAuthors = authors.GetValueOrDefault(this.Authors);
                string resultCredits = credits.GetValueOrDefault(this.Credits);
                System.Uri resultLicenseUrl = licenseUrl.GetValueOrDefault(this.LicenseUrl);
                System.Uri resultProjectUrl = projectUrl.GetValueOrDefault(this.ProjectUrl);
                // New instances are always validated here, whichever path requested them.
                bool resultSkipValidation = false;
                ImmutableObjectGraph.Optional<System.Collections.Immutable.ImmutableDictionary<uint, KeyValuePair<Element, uint>>> resultLookupTable;
                // True when children were not supplied, or were supplied but are the very same
                // array as now.
                if (!children.IsDefined || !(children.Value != this.Children))
                {
                    resultLookupTable = ImmutableObjectGraph.Optional.For(lookupTable); // Re-use lookup for unchanged children
                }
                else
                {
                    ImmutableObjectGraph.Optional<System.Collections.Immutable.ImmutableDictionary<uint, KeyValuePair<Element, uint>>> resultLookupTable2 = default(ImmutableObjectGraph.Optional<System.Collections.Immutable.ImmutableDictionary<uint, KeyValuePair<Element, uint>>>);
                    resultLookupTable = resultLookupTable2; // Defer lookup generation until the lookup is first queried
                }
                // isSaved is not passed, so any instance produced here starts unsaved, and an edit
                // through With therefore clears the saved state.
                return new Document(resultIdentity, resultSerializedId, resultMergeId, resultTouchCount, resultAttributes, resultChildren, resultFilePath, resultVersion, resultModifiedByConverter, resultIsPreCompiled, resultIsPartOfIgnoredPackage, resultSummary, resultAuthors, resultCredits, resultLicenseUrl, resultProjectUrl, resultSkipValidation, resultLookupTable);
            }
            // No effective change. Returning the same instance lets callers detect a no-op by
            // reference comparison.
            return this;
        }

        /// <summary>
        /// Like the first Create, but the caller may supply the identity. A new one is drawn only
        /// when identity is left undefined.
        /// </summary>
        internal static Document CreateWithIdentity(string filePath, NuGetVersion version, ImmutableObjectGraph.Optional<string> serializedId = default(ImmutableObjectGraph.Optional<string>), ImmutableObjectGraph.Optional<uint> mergeId = default(ImmutableObjectGraph.Optional<uint>), ImmutableObjectGraph.Optional<uint> touchCount = default(ImmutableObjectGraph.Optional<uint>), ImmutableObjectGraph.Optional<System.Collections.Immutable.ImmutableArray<AttributeData>> attributes = default(ImmutableObjectGraph.Optional<System.Collections.Immutable.ImmutableArray<AttributeData>>), ImmutableObjectGraph.Optional<System.Collections.Immutable.ImmutableArray<Element>> children = default(ImmutableObjectGraph.Optional<System.Collections.Immutable.ImmutableArray<Element>>), ImmutableObjectGraph.Optional<bool> modifiedByConverter = default(ImmutableObjectGraph.Optional<bool>), ImmutableObjectGraph.Optional<bool> isPreCompiled = default(ImmutableObjectGraph.Optional<bool>), ImmutableObjectGraph.Optional<bool> isPartOfIgnoredPackage = default(ImmutableObjectGraph.Optional<bool>), ImmutableObjectGraph.Optional<string> summary = default(ImmutableObjectGraph.Optional<string>), ImmutableObjectGraph.Optional<string> authors = default(ImmutableObjectGraph.Optional<string>), ImmutableObjectGraph.Optional<string> credits = default(ImmutableObjectGraph.Optional<string>), ImmutableObjectGraph.Optional<System.Uri> licenseUrl = default(ImmutableObjectGraph.Optional<System.Uri>), ImmutableObjectGraph.Optional<System.Uri> projectUrl = default(ImmutableObjectGraph.Optional<System.Uri>), ImmutableObjectGraph.Optional<uint> identity = default(ImmutableObjectGraph.Optional<uint>))
        {

            // The implicit conversion from uint gives a defined Optional, so WithFactory always
            // receives an identity to apply.
            if (!identity.IsDefined) identity = Element.NewIdentity();

            return DefaultInstance.WithFactory(serializedId: ImmutableObjectGraph.Optional.For(serializedId.GetValueOrDefault(DefaultInstance.SerializedId)), mergeId: ImmutableObjectGraph.Optional.For(mergeId.GetValueOrDefault(DefaultInstance.MergeId)), touchCount: ImmutableObjectGraph.Optional.For(touchCount.GetValueOrDefault(DefaultInstance.TouchCount)), attributes: ImmutableObjectGraph.Optional.For(attributes.GetValueOrDefault(DefaultInstance.Attributes)), children: ImmutableObjectGraph.Optional.For(children.GetValueOrDefault(DefaultInstance.Children)), filePath: ImmutableObjectGraph.Optional.For(filePath), version: ImmutableObjectGraph.Optional.For(version), modifiedByConverter: ImmutableObjectGraph.Optional.For(modifiedByConverter.GetValueOrDefault(DefaultInstance.ModifiedByConverter)), isPreCompiled: ImmutableObjectGraph.Optional.For(isPreCompiled.GetValueOrDefault(DefaultInstance.IsPreCompiled)), isPartOfIgnoredPackage: ImmutableObjectGraph.Optional.For(isPartOfIgnoredPackage.GetValueOrDefault(DefaultInstance.IsPartOfIgnoredPackage)), summary: ImmutableObjectGraph.Optional.For(summary.GetValueOrDefault(DefaultInstance.Summary)), authors: ImmutableObjectGraph.Optional.For(authors.GetValueOrDefault(DefaultInstance.Authors)), credits: ImmutableObjectGraph.Optional.For(credits.GetValueOrDefault(DefaultInstance.Credits)), licenseUrl: ImmutableObjectGraph.Optional.For(licenseUrl.GetValueOrDefault(DefaultInstance.LicenseUrl)), projectUrl: ImmutableObjectGraph.Optional.For(projectUrl.GetValueOrDefault(DefaultInstance.ProjectUrl)), identity: identity);
        }

        /// <summary>
        /// The wrappers below narrow base results to Document. The casts rely on the base producing
        /// new instances through the WithCore overrides above, each of which returns a Document.
        /// </summary>
        public Document AddAttribute(AttributeData value)
        {
            return (Document)base.AddAttribute(value);
        }

        public Document AddAttributes(IEnumerable<AttributeData> values)
        {
            return (Document)base.AddAttributes(values);
        }

        public Document AddAttributes(params AttributeData[] values)
        {
            return (Document)base.AddAttributes(values);
        }

        public Document AddChild(Element value)
        {
            return (Document)base.AddChild(value);
        }

        public Document AddChildren(IEnumerable<Element> values)
        {
            return (Document)base.AddChildren(values);
        }

        public Document AddChildren(params Element[] values)
        {
            return (Document)base.AddChildren(values);
        }

        public Document RemoveAttribute(AttributeData value)
        {
            return (Document)base.RemoveAttribute(value);
        }

        public Document RemoveAttributes(IEnumerable<AttributeData> values)
        {
            return (Document)base.RemoveAttributes(values);
        }

        /// <summary>
        /// new hides the base parameterless overload, so callers holding a Document get a Document
        /// back.
        /// </summary>
        public new Document RemoveAttributes()
        {
            return (Document)base.RemoveAttributes();
        }

        public Document RemoveAttributes(params AttributeData[] values)
        {
            return (Document)base.RemoveAttributes(values);
        }

        public Document RemoveChild(Element value)
        {
            return (Document)base.RemoveChild(value);
        }

        public Document RemoveChildren(params Element[] values)
        {
            return (Document)base.RemoveChildren(values);
        }

        public Document RemoveChildren(IEnumerable<Element> values)
        {
            return (Document)base.RemoveChildren(values);
        }

        /// <summary>
        /// Same hiding as RemoveAttributes(): the base overload has no parameters to tell the two
        /// apart.
        /// </summary>
        public new Document RemoveChildren()
        {
            return (Document)base.RemoveChildren();
        }

        public Document With(ImmutableObjectGraph.Optional<string> serializedId = default(ImmutableObjectGraph.Optional<string>), ImmutableObjectGraph.Optional<uint> mergeId = default(ImmutableObjectGraph.Optional<uint>), ImmutableObjectGraph.Optional<uint> touchCount = default(ImmutableObjectGraph.Optional<uint>), ImmutableObjectGraph.Optional<System.Collections.Immutable.ImmutableArray<AttributeData>> attributes = default(ImmutableObjectGraph.Optional<System.Collections.Immutable.ImmutableArray<AttributeData>>), ImmutableObjectGraph.Optional<System.Collections.Immutable.ImmutableArray<Element>> children = default(ImmutableObjectGraph.Optional<System.Collections.Immutable.ImmutableArray<Element>>), ImmutableObjectGraph.Optional<string> filePath = default(ImmutableObjectGraph.Optional<string>), ImmutableObjectGraph.Optional<NuGetVersion> version = default(ImmutableObjectGraph.Optional<NuGetVersion>), ImmutableObjectGraph.Optional<bool> modifiedByConverter = default(ImmutableObjectGraph.Optional<bool>), ImmutableObjectGraph.Optional<bool> isPreCompiled = default(ImmutableObjectGraph.Optional<bool>), ImmutableObjectGraph.Optional<bool> isPartOfIgnoredPackage = default(ImmutableObjectGraph.Optional<bool>), ImmutableObjectGraph.Optional<string> summary = default(ImmutableObjectGraph.Optional<string>), ImmutableObjectGraph.Optional<string> authors = default(ImmutableObjectGraph.Optional<string>), ImmutableObjectGraph.Optional<string> credits = default(ImmutableObjectGraph.Optional<string>), ImmutableObjectGraph.Optional<System.Uri> licenseUrl = default(ImmutableObjectGraph.Optional<System.Uri>), ImmutableObjectGraph.Optional<System.Uri> projectUrl = default(ImmutableObjectGraph.Optional<System.Uri>))
        {
            // Public entry that keeps each value in its own named slot. Identity is not exposed
            // here, so With never changes it.
            return WithCore(serializedId : serializedId, mergeId : mergeId, touchCount : touchCount, attributes : attributes, children : children, filePath : filePath, version : version, modifiedByConverter : modifiedByConverter, isPreCompiled : isPreCompiled, isPartOfIgnoredPackage : isPartOfIgnoredPackage, summary : summary, authors : authors, credits : credits, licenseUrl : licenseUrl, projectUrl : projectUrl);
        }

        public Document WithAttributes(IEnumerable<AttributeData> values)
        {
            return (Document)base.WithAttributes(values);
        }

        public Document WithAttributes(params AttributeData[] values)
        {
            return (Document)base.WithAttributes(values);
        }

        public Document WithAttributes(System.Collections.Immutable.ImmutableArray<AttributeData> value)
        {
            return (Document)base.WithAttributes(value);
        }

        /// <summary>
        /// The property setters short-circuit on equality before building an Optional, then go
        /// through With, which keeps identity and revalidates. For strings == compares values, so
        /// passing an equal copy returns this.
        /// </summary>
        public Document WithAuthors(string value)
        {
            if (value == authors) return this;
            var authorsOptional = ImmutableObjectGraph.Optional.For(value);
            return With(authors : authorsOptional);
        }

        public Document WithChildren(System.Collections.Immutable.ImmutableArray<Element> value)
        {
            return (Document)base.WithChildren(value);
        }

        public Document WithChildren(params Element[] values)
        {
            return (Document)base.WithChildren(values);
        }

        public Document WithChildren(IEnumerable<Element> values)
        {
            return (Document)base.WithChildren(values);
        }

        public Document WithCredits(string value)
        {
            if (value == credits) return this;
            var creditsOptional = ImmutableObjectGraph.Optional.For(value);
            return With(credits : creditsOptional);
        }

        /// <summary>
        /// A changed path alone is enough to build a new instance; the id map in DeserializeFrom is
        /// not updated by this.
        /// </summary>
        public Document WithFilePath(string value)
        {
            if (value == filePath) return this;
            var filePathOptional = ImmutableObjectGraph.Optional.For(value);
            return With(filePath : filePathOptional);
        }

        public Document WithIsPartOfIgnoredPackage(bool value)
        {
            if (value == isPartOfIgnoredPackage) return this;
            var isPartOfIgnoredPackageOptional = ImmutableObjectGraph.Optional.For(value);
            return With(isPartOfIgnoredPackage : isPartOfIgnoredPackageOptional);
        }

        public Document WithIsPreCompiled(bool value)
        {
            if (value == isPreCompiled) return this;
            var isPreCompiledOptional = ImmutableObjectGraph.Optional.For(value);
            return With(isPreCompiled : isPreCompiledOptional);
        }

        /// <summary>
        /// Uri defines == by value, so an equal URI built separately also returns this.
        /// </summary>
        public Document WithLicenseUrl(System.Uri value)
        {
            if (value == licenseUrl) return this;
            var licenseUrlOptional = ImmutableObjectGraph.Optional.For(value);
            return With(licenseUrl : licenseUrlOptional);
        }

        /// <summary>
        /// Element-level fields go through the base setter instead of With and depend on the same
        /// WithCore overrides for a Document result.
        /// </summary>
        public Document WithMergeId(uint value)
        {
            return (Document)base.WithMergeId(value);
        }

        public Document WithModifiedByConverter(bool value)
        {
            if (value == modifiedByConverter) return this;
            var modifiedByConverterOptional = ImmutableObjectGraph.Optional.For(value);
            return With(modifiedByConverter : modifiedByConverterOptional);
        }

        public Document WithProjectUrl(System.Uri value)
        {
            if (value == projectUrl) return this;
            var projectUrlOptional = ImmutableObjectGraph.Optional.For(value);
            return With(projectUrl : projectUrlOptional);
        }

        public Document WithSerializedId(string value)
        {
            return (Document)base.WithSerializedId(value);
        }

        public Document WithSummary(string value)
        {
            if (value == summary) return this;
            var summaryOptional = ImmutableObjectGraph.Optional.For(value);
            return With(summary : summaryOptional);
        }

        /// <summary>
        /// Same pattern as WithMergeId: the base setter, then a narrowing cast.
        /// </summary>
        public Document WithTouchCount(uint value)
        {
            return (Document)base.WithTouchCount(value);
        }

        public Document WithVersion(NuGetVersion value)
        {
            if (value == version) return this;
            var versionOptional = ImmutableObjectGraph.Optional.For(value);
            return With(version : versionOptional);
        }

        /// <summary>
        /// Lets code that switches on Kind treat this element as a document.
        /// </summary>
        public override ElementKind Kind => ElementKind.Document;

        /// <summary>
        /// Searches only the first level of children. SingleOrDefault gives null when there is no
        /// Patch and throws InvalidOperationException when there are two or more.
        /// </summary>
        public Patch Patch => Children.OfType<Patch>().SingleOrDefault();

        /// <summary>
        /// Explicit implementation so IDocument consumers reach the same Patch lookup.
        /// </summary>
        IPatch IDocument.Patch => Patch;

        /// <summary>
        /// Lazily filters the children each time it is enumerated, so it always reflects this
        /// instance's own children array.
        /// </summary>
        public IEnumerable<Dependency> Dependencies => Children.OfType<Dependency>();

        readonly string filePath;
        /// <summary>
        /// The file path provided by the client. It may be a relative path.
        /// </summary>
        public string FilePath => filePath;

        readonly NuGetVersion version;
        /// <summary>
        /// The VL language version used when saving the document.
        /// </summary>
        public NuGetVersion Version => version;

        /// <summary>
        /// Set to true only by the deserializing constructors and by the copy constructor behind
        /// WithIsSaved. Every instance made by WithFactory starts false.
        /// </summary>
        readonly bool isSaved;
        public bool IsSaved => isSaved;

        readonly bool modifiedByConverter;
        public bool ModifiedByConverter => modifiedByConverter;

        readonly bool isPreCompiled;
        public bool IsPreCompiled => isPreCompiled;

        readonly bool isPartOfIgnoredPackage;
        public bool IsPartOfIgnoredPackage => isPartOfIgnoredPackage;

        /// <summary>
        /// These five info fields are read by InfoHelpers.ReadDocumentInfo in the deserializing
        /// constructors and written by InfoHelpers.WriteDocumentInfo in WriteTo.
        /// </summary>
        readonly string summary;
        public string Summary => summary;

        readonly string authors;
        public string Authors => authors;

        readonly string credits;
        public string Credits => credits;

        readonly Uri licenseUrl;
        public Uri LicenseUrl => licenseUrl;

        readonly Uri projectUrl;
        public Uri ProjectUrl => projectUrl;

        /// <summary>
        /// Excluded from equality comparison because it is only a cache of what the children
        /// already determine. The constructors never set it, so each new instance builds its own
        /// map on first read.
        /// </summary>
        [IgnoreInEqualityComparison]
        Dictionary<NodeId, Node> definitionMap;
        /// <summary>
        /// A dictionary from Node definition identity to definition.
        /// </summary>
        public Dictionary<NodeId, Node> DefinitionMap => InterlockedHelper.CacheNoLock(ref definitionMap, GetDefinitionMap);

        /// <summary>
        /// Walks the whole tree from this document and returns a new dictionary, which the
        /// DefinitionMap property keeps in definitionMap.
        /// </summary>
        Dictionary<NodeId, Node> GetDefinitionMap()
        {
            var result = new Dictionary<NodeId, Node>();
            CollectDefinitionMap(result, this);
            return result;
        }

        /// <summary>
        /// Depth-first walk. Only nodes whose NodeReference kind is a definition are added, keyed
        /// by their identity cast to NodeId, and Dictionary.Add throws if two definitions share an
        /// identity. The continue also skips recursion, so the children of a non-definition node
        /// are never visited, while definition nodes and other compounds are descended into.
        /// </summary>
        void CollectDefinitionMap(Dictionary<NodeId, Node> result, Compound current)
        {
            foreach (var child in current.Children)
            {
                if (child is Node node)
                {
                    if (!NodeKindHelper.IsAnyDefinition(node.NodeReference.Kind))
                        continue;
                    result.Add((NodeId)node.Identity, node);
                }
                if (child is Compound compound)
                    CollectDefinitionMap(result, compound);
            }
        }

        /// <summary>
        /// Used by a Deserializer.
        /// </summary>
        public Document(ObjectReader reader) : base(reader)
        {
            // The base constructor has already read the element data; the info fields, the
            // FilePath stored in the file (null when absent) and the version then come from the
            // same reader. This path does not call Validate, and documents read from storage count
            // as saved.
            InfoHelpers.ReadDocumentInfo(reader, out summary, out authors, out credits, out licenseUrl, out projectUrl);
            filePath = reader.ReadProperty<string>("FilePath", null);
            version = GetVersion(reader);
            isSaved = true;
        }

        /// <summary>
        /// Used by the deserializer.
        /// </summary>
        public Document(ObjectReader reader, string filePath) : base(reader)
        {
            // Same as the previous constructor, except that the path is the one the caller loaded
            // from, not the one recorded in the file. DeserializeFrom uses this overload.
            InfoHelpers.ReadDocumentInfo(reader, out summary, out authors, out credits, out licenseUrl, out projectUrl);
            this.filePath = filePath;
            version = GetVersion(reader);
            isSaved = true;
        }

        /// <summary>
        /// Fallback chain: LanguageVersion, then the obsolete Version field, then the current
        /// version. Example: a file with Version but no LanguageVersion parses the Version string;
        /// a file with neither parses Core.VersionUtils.Current.
        /// </summary>
        static NuGetVersion GetVersion(ObjectReader reader)
        {
            var docVersionString = reader.ReadProperty<string>(ObsoleteVersionField, Core.VersionUtils.Current.ToString());
            var langVersionString = reader.ReadProperty<string>(LanguageVersionField, docVersionString);
            return Core.VersionUtils.ParseLanguageVersion(langVersionString);
        }

        /// <summary>
        /// Copy constructor for WithIsSaved. It copies every field and the lookup table and runs
        /// validation, and only then sets isSaved, the one field the main constructor cannot take.
        /// </summary>
        Document(Document previous, bool isSaved)
            : this(previous.Identity, previous.SerializedId, previous.MergeId, previous.TouchCount, previous.Attributes, previous.Children, previous.FilePath, previous.Version, previous.ModifiedByConverter, previous.isPreCompiled, previous.IsPartOfIgnoredPackage, previous.Summary, previous.Authors, previous.Credits, previous.LicenseUrl, previous.ProjectUrl, false, previous.lookupTable)
        {
            this.isSaved = isSaved;
        }

        /// <summary>
        /// Re-keys a document. It returns this when the identity is unchanged; otherwise
        /// WithFactory keeps every other field, and keeps the lookup table because children are not
        /// passed.
        /// </summary>
        internal Document WithIdentity(uint identity)
        {
            return identity == Identity ? this : WithFactory(identity: identity);
        }

        /// <summary>
        /// Writes the base content first, then the info fields. FilePath is skipped for local
        /// writers. The version written is always the current language version rather than
        /// this.Version, and the obsolete field always gets ObsoleteVersion, so a later load parses
        /// LanguageVersion and sees the current version.
        /// </summary>
        public override void WriteTo(ObjectWriter writer)
        {
            base.WriteTo(writer);
            InfoHelpers.WriteDocumentInfo(this, writer);
            if (!writer.IsLocal)
            {
                writer.WriteProperty("FilePath", FilePath);
            }
            writer.WriteProperty(LanguageVersionField, Core.VersionUtils.Current.ToString());
            writer.WriteProperty(ObsoleteVersionField, ObsoleteVersion);
        }

        /// <summary>
        /// Only isSaved changes here. The method goes around WithFactory, which would reset isSaved
        /// to false.
        /// </summary>
        public Document WithIsSaved(bool isSaved)
        {
            return isSaved == this.IsSaved ? this : new Document(this, isSaved);
        }

        /// <summary>
        /// Swaps the existing Patch child in place and keeps its position. Children.Replace throws
        /// ArgumentException when the old value is not found, so the document must already have a
        /// Patch; passing the current patch returns this.
        /// </summary>
        public Document WithPatch(Patch patch)
        {
            return patch == Patch ? this : With(children: Children.Replace(Patch, patch));
        }

        /// <summary>
        /// Delegates to UpdateChildren with ensureOrdering false; the merge rules live there.
        /// </summary>
        public Document WithDependencies(IEnumerable<Dependency> dependencies)
        {
            return this.UpdateChildren(dependencies, ensureOrdering: false);
        }

        /// <summary>
        /// Builds the public VL.Model.Document for this element. parent is cast to Solution, so the
        /// document must sit directly under a Solution. previous is passed on only when it is
        /// already a VL.Model.Document, and null otherwise.
        /// </summary>
        internal override VL.Model.Element CreateRed(VL.Model.Compound parent, VL.Model.Element previous, bool inBatchUpdate)
        {
            return new VL.Model.Document((VL.Model.Solution)parent, previous as VL.Model.Document, this, inBatchUpdate);
        }

        /// <summary>
        /// Returns the raw path, which is null for documents built through Create(children).
        /// </summary>
        public override string ToString()
        {
            return FilePath;
        }

        /// <summary>
        /// Creates a new saved document. It requires a non-null absolute path, then builds one
        /// Patch holding a FullCategory canvas (category Main unless one is given) and the
        /// Application node. Example: with default arguments the children are [VL.CoreLib
        /// dependency, Patch]; with withCoreLibDependency false they are just [Patch].
        /// </summary>
        public static Document Create(string filePath, 
            VL.Lang.Symbols.Category defaultCategory = null,
            bool withCoreLibDependency = true)
        {
            if (filePath is null)
                throw new ArgumentNullException(nameof(filePath));

            if (!Path.IsPathRooted(filePath))
                throw new ArgumentException("The file path must be absolute.", nameof(filePath));

            var children = ImmutableArray.Create<Element>(
                Patch.Create(
                    ImmutableArray.Create<Element>(
                        VL.Model.Internal.Canvas.Create(
                            canvasType: CanvasType.FullCategory,
                            category: defaultCategory ?? Lang.Symbols.Category.Main),
                            CreateApplicationNode())));

            // Inserting at index 0 puts the dependency ahead of the patch.
            if (withCoreLibDependency)
                children = children.Insert(0, NugetDependency.Create("VL.CoreLib", version: VersionUtils.Current));

            // The document gets a new base62 GUID as serialized id and is marked saved, so a
            // brand-new file starts out as unmodified.
            return Document
                .Create(filePath,
                        VersionUtils.Current,
                        serializedId: GUIDEncoders.GuidTobase62(Guid.NewGuid()),
                        children: children)
                .WithIsSaved(isSaved: true);
        }

        /// <summary>
        /// The name "Application" is what ImplicitEntryPoint and ImplicitEntryPointCanvas search
        /// for, so these must stay in step. The links out value is discarded.
        /// </summary>
        internal static Node CreateApplicationNode()
        {
            return Node.Create(new Point2(100, 100), VL.Model.ChoiceBasedNodeReference.ContainerRegionRef, resolver: null, definitionNameProvider: null, nodeDef: null, links: out var _, name: new NameAndVersion("Application"));
        }

        public static Document DeserializeFrom(string filePath, Dictionary<string, uint> idMap = null)
        {
            // Opens the file for reading while still letting other readers open it.
            using (var fileStream = new FileStream(filePath, FileMode.Open, FileAccess.Read, FileShare.Read))
            {
                // A zero-length file is not parsed. It yields a fresh document through the
                // absolute-path Create overload, which throws for a relative path.
                if (fileStream.Length == 0)
                {
                    return Create(filePath);
                }

                // Disposing the StreamReader in the stream overload also closes this file stream;
                // the outer using then disposes it a second time, which FileStream tolerates.
                return DeserializeFrom(fileStream, filePath, idMap);
            }
        }

        /// <summary>
        /// Raised for each document read from a stream (packages and patches loaded from disc), with the stream it was
        /// read from (still open).
        /// </summary>
        public static event EventHandler<(Document Document, Stream Stream)> DocumentDeserialized;

        /// <summary>
        /// Raised for each document written to a file, with the file stream (still open).
        /// </summary>
        public static event EventHandler<(Document Document, Stream Stream)> DocumentSaved;

        /// <summary>
        /// Raised with a null sender; nothing happens when there are no subscribers.
        /// </summary>
        internal static void OnDocumentSaved(Document document, Stream stream) => DocumentSaved?.Invoke(null, (document, stream));

        /// <summary>
        /// Parses the XML and upgrades it, then enforces id uniqueness and removes duplicate
        /// dependencies before raising DocumentDeserialized. The StreamReader owns the stream, so
        /// the stream is closed only after the event handlers have run.
        /// </summary>
        public static Document DeserializeFrom(Stream stream, string filePath, Dictionary<string, uint> idMap = null)
        {
            using (var reader = new StreamReader(stream))
            {
                // Temporarily disable inheritance of already set current culture
                var oldCulture = CultureInfo.CurrentCulture;
                // Invariant culture makes parsing inside the readers independent of the machine
                // locale. The finally block restores the caller's culture even when parsing
                // throws.
                CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
                try
                {
                    var xElement = XElement.Load(reader);
                    // The legacy root name is rejected with NotImplementedException before any
                    // version handling.
                    if (xElement.Name == "VLDOCUMENT")
                    {
                        throw new NotImplementedException("Old format not supported any longer! Open with fenrolio50beta35.2 and save the document to have it converted to the new format. Then come back here and open the document again. Sorry for the inconvenience.");
                    }
                    // LanguageVersion wins over the obsolete attribute. With neither present the
                    // document is treated as current, so no conversion step runs.
                    var docVersionAttribute = xElement.Attribute(LanguageVersionField) ?? xElement.Attribute(ObsoleteVersionField);
                    var docVersion = docVersionAttribute != null ? VersionUtils.ParseLanguageVersion(docVersionAttribute.Value) : VersionUtils.Current;
                    var idAttribute = xElement.Attribute(IdField);

                    // Update pre-0.94 documents
                    if (docVersion < new NuGetVersion(0, 94, 0))
                    {
                        // Rewrites the XML tree in place, so the reader built below sees the
                        // converted form.
                        FromDoc93.Convert(xElement);
                    }

                    var converters = Converters.Converter;
                    // A type map is used only for older documents, and only from a converter whose
                    // Version equals docVersion exactly; otherwise it is null.
                    var typeMap = docVersion < VersionUtils.Current
                        ? converters.FirstOrDefault(c => c.Version == docVersion)?.TypeMap
                        : null;

                    // Documents below 0.40 get the old id generator. Newer ones use the new
                    // generator with the caller's idMap, which may be null.
                    var idGen = docVersion < new NuGetVersion(0, 40, 0, 0)
                        ? new OldElementIdGenerator() as IObjectIdGenerator<uint>
                        : new NewElementIdGenerator(idMap);

                    // Reads with the caller's filePath rather than the stored one, then lets
                    // MakeUpToDate apply the converters for docVersion.
                    var document = Converters.MakeUpToDate(new Document(new XmlElementReader(idGen, xElement, typeMap, docVersion, filePath), filePath), docVersion);

                    // Prevent two documents having the same serialized identity (can happen due to copy Paste on the file system)
                    lock (idToFilePathMap)
                    {
                        // A fresh id is assigned when the document has none, or when its id is
                        // already mapped to a different path, compared case-insensitively.
                        // Example: copies a.vl and b.vl share id X; a.vl loads and maps X to a.vl;
                        // b.vl then finds X mapped to a.vl and gets a new id, while reloading a.vl
                        // keeps X.
                        if (document.SerializedId is null || 
                            idToFilePathMap.TryGetValue(document.SerializedId, out var oldFilePath) && !string.Equals(oldFilePath, document.FilePath, StringComparison.OrdinalIgnoreCase))
                        {
                            document = document.WithSerializedId(GUIDEncoders.GuidTobase62(Guid.NewGuid()));
                        }
                        // Registers or overwrites the mapping while still under the lock, so later
                        // loads compare against this path.
                        idToFilePathMap[document.SerializedId] = filePath;
                    }

                    // Remove duplicate dependencies
                    var deps = document.Dependencies.ToArray();
                    // Keeps the first dependency for each Location and removes the later ones. The
                    // HashSet uses the default ordinal, case-sensitive string comparer, so
                    // locations that differ only in case are both kept.
                    var locations = new HashSet<string>();
                    foreach (var d in deps)
                    {
                        if (!locations.Add(d.Location))
                            document = document.RemoveChild(d);
                    }

                    // Raised only after every adjustment, so handlers see the final document while
                    // the stream is still open.
                    DocumentDeserialized?.Invoke(null, (document, stream));
                    return document;
                }
                finally
                {
                    // Restore old state
                    CultureInfo.CurrentCulture = oldCulture;
                }
            }
        }

        /// <summary>
        /// Seeds or overwrites the id map from documents already in memory, under the same lock as
        /// DeserializeFrom. A document with a null serialized id makes Dictionary throw
        /// ArgumentNullException.
        /// </summary>
        internal static void RegisterCurrentIds(IEnumerable<Document> documents)
        {
            lock (idToFilePathMap)
            {
                foreach (var document in documents)
                    idToFilePathMap[document.serializedId] = document.filePath;
            }
        }

        #region Symbol Conversion
        /// <summary>
        /// Caches for the lookups below. Because they are Optional, a null result is remembered
        /// instead of being recomputed on each access.
        /// </summary>
        ImmutableObjectGraph.Optional<Node> FImplicitEntryPoint;
        ImmutableObjectGraph.Optional<Node> FNonEmptyImplicitEntryPoint;
        ImmutableObjectGraph.Optional<Canvas> FEntryPointCanvas;
        /// <summary>
        /// Unlike the Optional caches, this field is filled through ??=, so only a non-null result
        /// is kept.
        /// </summary>
        ICanvas FCanvas;

        /// <summary>
        /// Path: the Patch, its first Node named Application, that node's first Patch child, and
        /// the first ProcessDefinition there. Any missing step gives null.
        /// </summary>
        public Node ImplicitEntryPoint => InterlockedHelper.CacheNoLock(ref FImplicitEntryPoint, () => Patch?.Children.OfType<Node>()?.FirstOrDefault(n => n.Name == "Application")?.Children.OfType<Patch>()?.FirstOrDefault()?.Children.OfType<ProcessDefinition>()?.FirstOrDefault());
        /// <summary>
        /// Explicit IDocument mapping onto the typed property.
        /// </summary>
        INodeDefinition IDocument.NonEmptyImplicitEntryPoint => NonEmptyImplicitEntryPoint;
        /// <summary>
        /// Returns the implicit entry point only when its canvas has at least one child, and null
        /// otherwise, so an empty Application counts as having no entry point.
        /// </summary>
        public Node NonEmptyImplicitEntryPoint => InterlockedHelper.CacheNoLock(ref FNonEmptyImplicitEntryPoint, () => ImplicitEntryPointCanvas?.Children.Any() == true ? ImplicitEntryPoint : null);
        /// <summary>
        /// Follows the same path as ImplicitEntryPoint but ends at the first Canvas.
        /// </summary>
        public Canvas ImplicitEntryPointCanvas => InterlockedHelper.CacheNoLock(ref FEntryPointCanvas, () => Patch?.Children.OfType<Node>()?.FirstOrDefault(n => n.Name == "Application")?.Children.OfType<Patch>()?.FirstOrDefault()?.Children.OfType<Canvas>()?.FirstOrDefault());
        /// <summary>
        /// Looks through every IPatch child for the first ICanvas, and falls back to Dummy.Canvas
        /// when none is found.
        /// </summary>
        public ICanvas Canvas => FCanvas ??= Children.OfType<IPatch>().SelectMany(p => p.Children.OfType<ICanvas>()).FirstOrDefault() ?? (ICanvas)Dummy.Canvas;
        #endregion

    }
}
