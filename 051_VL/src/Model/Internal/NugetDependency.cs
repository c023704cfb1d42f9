/*
 * Holds one NuGet package dependency as an immutable model element, together with its restore
 * results. The package id is the Location, and the element also keeps the requested version, the
 * resolved package info, a resolve error and the restore messages. Every change method ends in
 * WithFactory, which compares each supplied value with the current one. WithFactory returns this
 * instance when nothing differs; otherwise it builds a new instance that keeps the same identity.
 * New elements come from Create or CreateWithIdentity, which fill unspecified values from a static
 * default instance built from an all-default Template. Serialization writes the resolved package
 * version when a non-source package is known and the requested version otherwise. DiffProperties
 * reports which NuGet-specific properties differ between two elements.
 */
using ImmutableObjectGraph;
using NuGet.ProjectModel;
using NuGet.Versioning;
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Diagnostics;
using VL.Lang.Packages;
using VL.Model.Serialization;

namespace VL.Model.Internal
{
    /// <summary>
    /// Besides the base dependency data, it carries the NuGet version and restore state; all fields
    /// are readonly, so every change yields another instance.
    /// </summary>
    internal class NugetDependency : Dependency, IPackageDependency, IRestoreAware
    {
        /// <summary>
        /// Supplies the fallback values for CreateWithIdentity. It has identity 0 and is built with
        /// validation skipped, so EnsureSerializedId is never run for it.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        static readonly NugetDependency DefaultInstance = GetDefaultTemplate();

        /// <summary>
        /// The requested version; it is null when the reader found no version string or could not
        /// parse it.
        /// </summary>
        readonly NuGetVersion version;
        readonly PackageInfo package;
        /// <summary>
        /// A non-null value counts as a finished restore for IsRestored, even when Package is null.
        /// </summary>
        readonly string packageResolveError;
        readonly IEnumerable<IAssetsLogMessage> packageRestoreMessages;

        /// <summary>
        /// The base reads the shared properties. Only Version is read here, so package, resolve
        /// error and restore messages stay null and a freshly loaded element reports IsRestored as
        /// false.
        /// </summary>
        public NugetDependency(ObjectReader reader)
            : base(reader)
        {
            // TryParse leaves version null on a missing or malformed string instead of throwing,
            // so loading continues without a version.
            NuGetVersion.TryParse(reader.ReadProperty<string>(nameof(Version)), out version);
        }

        /// <summary>
        /// Allocates a fresh identity and always validates, since it passes false for
        /// skipValidation.
        /// </summary>
        [Obsolete("This constructor for use with deserializers only. Use the static Create factory method instead.")]
        public NugetDependency(string SerializedId, uint MergeId, uint TouchCount, ImmutableArray<AttributeData> Attributes, string Location, Rectangle2 Bounds, string OriginalLocation, bool IsForward, bool IsFriend, NuGetVersion Version, PackageInfo Package, string PackageResolveError, IEnumerable<IAssetsLogMessage> PackageRestoreMessages)
            : this(Element.NewIdentity(), SerializedId, MergeId, TouchCount, Attributes, Location, Bounds, OriginalLocation, IsForward, IsFriend, Version, Package, PackageResolveError, PackageRestoreMessages, false)
        {
        }

        /// <summary>
        /// Shared by all construction paths; only GetDefaultTemplate passes true for
        /// skipValidation.
        /// </summary>
        protected NugetDependency(uint identity, string serializedId, uint mergeId, uint touchCount, ImmutableArray<AttributeData> attributes, string location, Rectangle2 bounds, string originalLocation, bool isForward, bool isFriend, NuGetVersion version, PackageInfo package, string packageResolveError, IEnumerable<IAssetsLogMessage> packageRestoreMessages, bool skipValidation)
            : base(identity, serializedId, mergeId, touchCount, attributes, location, bounds, originalLocation, isForward, isFriend, skipValidation)
        {
            this.version = version;
            this.package = package;
            this.packageResolveError = packageResolveError;
            this.packageRestoreMessages = packageRestoreMessages;
            // The fields are assigned before this check so that Validate sees the complete state.
            if (!skipValidation)
                Validate();
        }

        public override void WriteTo(ObjectWriter writer)
        {
            base.WriteTo(writer);
            // In case the package info isn't available store at least the initial version info (which was used JIT to generate code)
            if (Package == null || Package.IsSourcePackage)
            {
                // With no package info, or a source package, the requested version is written; a
                // null Version writes a null property.
                writer.WriteProperty(nameof(Version), Version?.ToString());
            }
            else
            {
                // Otherwise the restored package's own version is written. For example, requested
                // 1.0.0 with Package.Identity.Version 1.2.0 writes "1.2.0", which the reader
                // constructor then parses as the Version.
                writer.WriteProperty(nameof(Version), Package.Identity.Version.ToString());
            }
        }

        /// <summary>
        /// Wraps this immutable node in the public model type under the given parent. previous is
        /// reused only when it is the same dependency type; any other element becomes null through
        /// the as cast.
        /// </summary>
        internal override VL.Model.Element CreateRed(VL.Model.Compound parent, VL.Model.Element previous, bool inBatchUpdate)
        {
            return new VL.Model.NugetDependency(parent, this, previous as VL.Model.NugetDependency, inBatchUpdate);
        }

        /// <summary>
        /// The package id lives in the base Location; LocationCanBeAFilePath below keeps it from
        /// being treated as a path.
        /// </summary>
        public string PackageId => Location;

        /// <summary>
        /// Returns an empty string, never null, when either the package or its document file is
        /// missing.
        /// </summary>
        public string DocumentFilePath => Package?.DocumentFile?.FullName ?? string.Empty;

        protected override bool LocationCanBeAFilePath => false;

        /// <summary>
        /// True once restore has reported either a package or an error; both null means no restore
        /// result has been applied yet.
        /// </summary>
        public bool IsRestored => Package != null || PackageResolveError != null;

        public PackageInfo Package => package;

        public string PackageResolveError => packageResolveError;

        public IEnumerable<IAssetsLogMessage> PackageRestoreMessages => packageRestoreMessages;

        public NuGetVersion Version => version;

        /// <summary>
        /// Always assigns a fresh identity and delegates to CreateWithIdentity.
        /// </summary>
        public static NugetDependency Create(string location, Optional<string> serializedId = default, Optional<uint> mergeId = default, Optional<uint> touchCount = default, Optional<ImmutableArray<AttributeData>> attributes = default, Optional<Rectangle2> bounds = default, Optional<string> originalLocation = default, Optional<bool> isForward = default, Optional<bool> isFriend = default, Optional<NuGetVersion> version = default, Optional<PackageInfo> package = default, Optional<string> packageResolveError = default, Optional<IEnumerable<IAssetsLogMessage>> packageRestoreMessages = default)
        {
            return CreateWithIdentity(location, serializedId, mergeId, touchCount, attributes, bounds, originalLocation, isForward, isFriend, version, package, packageResolveError, packageRestoreMessages, Optional.For(Element.NewIdentity()));
        }

        /// <summary>
        /// location is the only required value. Every other argument falls back to the
        /// DefaultInstance value and is then wrapped as defined, so WithFactory compares each one
        /// against the template.
        /// </summary>
        internal static NugetDependency CreateWithIdentity(string location, Optional<string> serializedId = default, Optional<uint> mergeId = default, Optional<uint> touchCount = default, Optional<ImmutableArray<AttributeData>> attributes = default, Optional<Rectangle2> bounds = default, Optional<string> originalLocation = default, Optional<bool> isForward = default, Optional<bool> isFriend = default, Optional<NuGetVersion> version = default, Optional<PackageInfo> package = default, Optional<string> packageResolveError = default, Optional<IEnumerable<IAssetsLogMessage>> packageRestoreMessages = default, Optional<uint> identity = default)
        {
            // A caller that passes no identity still gets a fresh one instead of the template's 0.
            if (!identity.IsDefined)
                identity = Element.NewIdentity();

            // Building from the template routes creation through the same change check and
            // validating constructor as every later With call.
            return DefaultInstance.WithFactory(
                Optional.For(serializedId.GetValueOrDefault(DefaultInstance.SerializedId)),
                Optional.For(mergeId.GetValueOrDefault(DefaultInstance.MergeId)),
                Optional.For(touchCount.GetValueOrDefault(DefaultInstance.TouchCount)),
                Optional.For(attributes.GetValueOrDefault(DefaultInstance.Attributes)),
                Optional.For(location),
                Optional.For(bounds.GetValueOrDefault(DefaultInstance.Bounds)),
                Optional.For(originalLocation.GetValueOrDefault(DefaultInstance.OriginalLocation)),
                Optional.For(isForward.GetValueOrDefault(DefaultInstance.IsForward)),
                Optional.For(isFriend.GetValueOrDefault(DefaultInstance.IsFriend)),
                Optional.For(version.GetValueOrDefault(DefaultInstance.Version)),
                Optional.For(package.GetValueOrDefault(DefaultInstance.Package)),
                Optional.For(packageResolveError.GetValueOrDefault(DefaultInstance.PackageResolveError)),
                Optional.For(packageRestoreMessages.GetValueOrDefault(DefaultInstance.PackageRestoreMessages)),
                identity);
        }

        /// <summary>
        /// Hides the base method only to return NugetDependency; the base result is cast, so it
        /// must already be a NugetDependency. The hiding members below follow the same pattern.
        /// </summary>
        public new NugetDependency AddAttribute(AttributeData value) => (NugetDependency)base.AddAttribute(value);

        public new NugetDependency AddAttributes(IEnumerable<AttributeData> values) => (NugetDependency)base.AddAttributes(values);

        public new NugetDependency AddAttributes(params AttributeData[] values) => (NugetDependency)base.AddAttributes(values);

        public new NugetDependency RemoveAttribute(AttributeData value) => (NugetDependency)base.RemoveAttribute(value);

        public new NugetDependency RemoveAttributes(params AttributeData[] values) => (NugetDependency)base.RemoveAttributes(values);

        public new NugetDependency RemoveAttributes(IEnumerable<AttributeData> values) => (NugetDependency)base.RemoveAttributes(values);

        public new NugetDependency RemoveAttributes() => (NugetDependency)base.RemoveAttributes();

        /// <summary>
        /// Arguments left undefined keep their current values. The call goes through the virtual
        /// WithCore, so a subclass override also intercepts this public entry point.
        /// </summary>
        public NugetDependency With(Optional<string> serializedId = default, Optional<uint> mergeId = default, Optional<uint> touchCount = default, Optional<ImmutableArray<AttributeData>> attributes = default, Optional<string> location = default, Optional<Rectangle2> bounds = default, Optional<string> originalLocation = default, Optional<bool> isForward = default, Optional<bool> isFriend = default, Optional<NuGetVersion> version = default, Optional<PackageInfo> package = default, Optional<string> packageResolveError = default, Optional<IEnumerable<IAssetsLogMessage>> packageRestoreMessages = default)
        {
            return WithCore(serializedId, mergeId, touchCount, attributes, location, bounds, originalLocation, isForward, isFriend, version, package, packageResolveError, packageRestoreMessages);
        }

        public new NugetDependency WithAttributes(IEnumerable<AttributeData> values) => (NugetDependency)base.WithAttributes(values);

        public new NugetDependency WithAttributes(params AttributeData[] values) => (NugetDependency)base.WithAttributes(values);

        public new NugetDependency WithAttributes(ImmutableArray<AttributeData> value) => (NugetDependency)base.WithAttributes(value);

        public new NugetDependency WithBounds(Rectangle2 value) => (NugetDependency)base.WithBounds(value);

        public new NugetDependency WithIsForward(bool value) => (NugetDependency)base.WithIsForward(value);

        public new NugetDependency WithIsFriend(bool value) => (NugetDependency)base.WithIsFriend(value);

        public new NugetDependency WithLocation(string value) => (NugetDependency)base.WithLocation(value);

        public new NugetDependency WithMergeId(uint value) => (NugetDependency)base.WithMergeId(value);

        public new NugetDependency WithOriginalLocation(string value) => (NugetDependency)base.WithOriginalLocation(value);

        /// <summary>
        /// The reference check matches WithFactory and DiffProperties, which also compare Package
        /// by reference.
        /// </summary>
        public NugetDependency WithPackage(PackageInfo value)
        {
            if (ReferenceEquals(value, package))
                return this;
            return With(package: Optional.For(value));
        }

        /// <summary>
        /// Strings compare by value here, so an equal but distinct error string returns this
        /// instance.
        /// </summary>
        public NugetDependency WithPackageResolveError(string value)
        {
            if (value == packageResolveError)
                return this;
            return With(packageResolveError: Optional.For(value));
        }

        /// <summary>
        /// Message collections compare by reference, so an equal-content but distinct sequence
        /// still produces a new instance.
        /// </summary>
        public NugetDependency WithPackageRestoreMessages(IEnumerable<IAssetsLogMessage> value)
        {
            if (ReferenceEquals(value, packageRestoreMessages))
                return this;
            return With(packageRestoreMessages: Optional.For(value));
        }

        public new NugetDependency WithSerializedId(string value) => (NugetDependency)base.WithSerializedId(value);

        public new NugetDependency WithTouchCount(uint value) => (NugetDependency)base.WithTouchCount(value);

        /// <summary>
        /// Uses the == of NuGetVersion; when it reports equality, this instance is returned and no
        /// new node is made.
        /// </summary>
        public NugetDependency WithVersion(NuGetVersion value)
        {
            if (value == version)
                return this;
            return With(version: Optional.For(value));
        }

        /// <summary>
        /// Adds NuGet-specific flags to the base result. This only happens when other is a
        /// NugetDependency and a different object; comparing an element with itself adds nothing.
        /// </summary>
        protected override ElementChangedProperties DiffProperties(Element other)
        {
            var changes = base.DiffProperties(other);
            var otherDependency = other as NugetDependency;
            if (otherDependency != null && !ReferenceEquals(other, this))
            {
                if (Version != otherDependency.Version)
                    changes |= ElementChangedProperties.Version;
                // Package and restore messages compare by reference, so a distinct but equal
                // package object still reports a Package change.
                if (!ReferenceEquals(Package, otherDependency.Package))
                    changes |= ElementChangedProperties.Package;
                if (PackageResolveError != otherDependency.PackageResolveError)
                    changes |= ElementChangedProperties.PackageResolveError;
                if (!ReferenceEquals(PackageRestoreMessages, otherDependency.PackageRestoreMessages))
                    changes |= ElementChangedProperties.PackageRestoreMessages;
            }
            return changes;
        }

        /// <summary>
        /// Changes made through the base Element API land in WithFactory too. The NuGet fields and
        /// identity are left undefined there, so the current values are kept.
        /// </summary>
        protected override Element WithCore(Optional<string> serializedId = default, Optional<uint> mergeId = default, Optional<uint> touchCount = default, Optional<ImmutableArray<AttributeData>> attributes = default)
        {
            return WithFactory(serializedId, mergeId, touchCount, attributes);
        }

        /// <summary>
        /// The same routing for changes made through the Dependency API, which keeps the result a
        /// NugetDependency.
        /// </summary>
        protected override Dependency WithCore(Optional<string> serializedId = default, Optional<uint> mergeId = default, Optional<uint> touchCount = default, Optional<ImmutableArray<AttributeData>> attributes = default, Optional<string> location = default, Optional<Rectangle2> bounds = default, Optional<string> originalLocation = default, Optional<bool> isForward = default, Optional<bool> isFriend = default)
        {
            return WithFactory(serializedId, mergeId, touchCount, attributes, location, bounds, originalLocation, isForward, isFriend);
        }

        protected virtual NugetDependency WithCore(Optional<string> serializedId = default, Optional<uint> mergeId = default, Optional<uint> touchCount = default, Optional<ImmutableArray<AttributeData>> attributes = default, Optional<string> location = default, Optional<Rectangle2> bounds = default, Optional<string> originalLocation = default, Optional<bool> isForward = default, Optional<bool> isFriend = default, Optional<NuGetVersion> version = default, Optional<PackageInfo> package = default, Optional<string> packageResolveError = default, Optional<IEnumerable<IAssetsLogMessage>> packageRestoreMessages = default)
        {
            // Passes the current Identity explicitly, so a changed copy stays the same logical
            // element.
            return WithFactory(serializedId, mergeId, touchCount, attributes, location, bounds, originalLocation, isForward, isFriend, version, package, packageResolveError, packageRestoreMessages, Optional.For(Identity));
        }

        /// <summary>
        /// Only Attributes is set, because a default ImmutableArray is uninitialized and most
        /// operations on it throw. The other template fields stay null, 0 or false.
        /// </summary>
        static void CreateDefaultTemplate(ref Template template)
        {
            template.Attributes = ImmutableArray<AttributeData>.Empty;
        }

        /// <summary>
        /// The template instance gets identity 0 and skips validation, so no serialized id is
        /// generated for it.
        /// </summary>
        static NugetDependency GetDefaultTemplate()
        {
            var template = default(Template);
            CreateDefaultTemplate(ref template);
            return new NugetDependency(0u, template.SerializedId, template.MergeId, template.TouchCount, template.Attributes, template.Location, template.Bounds, template.OriginalLocation, template.IsForward, template.IsFriend, template.Version, template.Package, template.PackageResolveError, template.PackageRestoreMessages, true);
        }

        /// <summary>
        /// Validation currently consists only of making sure a serialized id exists.
        /// </summary>
        void Validate()
        {
            EnsureSerializedId();
        }

        /// <summary>
        /// Central copy-on-change step: a value counts as changed only when it is defined and
        /// differs from the current one. For example, with version 2.0.0, passing version 2.0.0
        /// returns this instance, while passing 3.0.0 builds a new one that copies every other
        /// field and keeps the identity.
        /// </summary>
        NugetDependency WithFactory(Optional<string> serializedId = default, Optional<uint> mergeId = default, Optional<uint> touchCount = default, Optional<ImmutableArray<AttributeData>> attributes = default, Optional<string> location = default, Optional<Rectangle2> bounds = default, Optional<string> originalLocation = default, Optional<bool> isForward = default, Optional<bool> isFriend = default, Optional<NuGetVersion> version = default, Optional<PackageInfo> package = default, Optional<string> packageResolveError = default, Optional<IEnumerable<IAssetsLogMessage>> packageRestoreMessages = default, Optional<uint> identity = default)
        {
            // Attributes use ImmutableArray's == operator, which compares the underlying arrays.
            // Package and restore messages use reference equality; the remaining values use ==.
            if ((identity.IsDefined && identity.Value != Identity) ||
                (serializedId.IsDefined && serializedId.Value != SerializedId) ||
                (mergeId.IsDefined && mergeId.Value != MergeId) ||
                (touchCount.IsDefined && touchCount.Value != TouchCount) ||
                (attributes.IsDefined && attributes.Value != Attributes) ||
                (location.IsDefined && location.Value != Location) ||
                (bounds.IsDefined && bounds.Value != Bounds) ||
                (originalLocation.IsDefined && originalLocation.Value != OriginalLocation) ||
                (isForward.IsDefined && isForward.Value != IsForward) ||
                (isFriend.IsDefined && isFriend.Value != IsFriend) ||
                (version.IsDefined && version.Value != Version) ||
                (package.IsDefined && !ReferenceEquals(package.Value, Package)) ||
                (packageResolveError.IsDefined && packageResolveError.Value != PackageResolveError) ||
                (packageRestoreMessages.IsDefined && !ReferenceEquals(packageRestoreMessages.Value, PackageRestoreMessages)))
            {
                // Undefined arguments take the current values, and validation runs for the new
                // instance.
                return new NugetDependency(
                    identity.GetValueOrDefault(Identity),
                    serializedId.GetValueOrDefault(SerializedId),
                    mergeId.GetValueOrDefault(MergeId),
                    touchCount.GetValueOrDefault(TouchCount),
                    attributes.GetValueOrDefault(Attributes),
                    location.GetValueOrDefault(Location),
                    bounds.GetValueOrDefault(Bounds),
                    originalLocation.GetValueOrDefault(OriginalLocation),
                    isForward.GetValueOrDefault(IsForward),
                    isFriend.GetValueOrDefault(IsFriend),
                    version.GetValueOrDefault(Version),
                    package.GetValueOrDefault(Package),
                    packageResolveError.GetValueOrDefault(PackageResolveError),
                    packageRestoreMessages.GetValueOrDefault(PackageRestoreMessages),
                    false);
            }
            // Nothing differs, so callers can detect "no change" by reference equality with the
            // original.
            return this;
        }

        /// <summary>
        /// An all-default value holder from which GetDefaultTemplate builds DefaultInstance; only
        /// CreateDefaultTemplate assigns anything in it.
        /// </summary>
        struct Template
        {
            internal ImmutableArray<AttributeData> Attributes;
            internal Rectangle2 Bounds;
            internal bool IsForward;
            internal bool IsFriend;
            internal string Location;
            internal uint MergeId;
            internal string OriginalLocation;
            internal PackageInfo Package;
            internal string PackageResolveError;
            internal IEnumerable<IAssetsLogMessage> PackageRestoreMessages;
            internal string SerializedId;
            internal uint TouchCount;
            internal NuGetVersion Version;
        }
    }
}
