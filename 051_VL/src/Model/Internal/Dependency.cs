using System;
using System.Collections.Immutable;
using VL.Model.Serialization;
namespace VL.Model.Internal
{
    /// <summary>
    /// Represents a dependency within VL.Lang
    /// </summary>
    internal abstract class Dependency : Element, IDependency
    {
        readonly string location;
        readonly Rectangle2 bounds;
        readonly string originalLocation;
        readonly bool isForward;
        readonly bool isFriend;
        
        /// <summary>
        /// Performs the same function as With, but expects that the caller has performed full argument checking, if needed.
        /// </summary>
        protected abstract Dependency WithCore(ImmutableObjectGraph.Optional<string> serializedId = default(ImmutableObjectGraph.Optional<string>), ImmutableObjectGraph.Optional<uint> mergeId = default(ImmutableObjectGraph.Optional<uint>), ImmutableObjectGraph.Optional<uint> touchCount = default(ImmutableObjectGraph.Optional<uint>), ImmutableObjectGraph.Optional<ImmutableArray<AttributeData>> attributes = default(ImmutableObjectGraph.Optional<ImmutableArray<AttributeData>>), ImmutableObjectGraph.Optional<string> location = default(ImmutableObjectGraph.Optional<string>), ImmutableObjectGraph.Optional<Rectangle2> bounds = default(ImmutableObjectGraph.Optional<Rectangle2>), ImmutableObjectGraph.Optional<string> originalLocation = default(ImmutableObjectGraph.Optional<string>), ImmutableObjectGraph.Optional<bool> isForward = default(ImmutableObjectGraph.Optional<bool>), ImmutableObjectGraph.Optional<bool> isFriend = default(ImmutableObjectGraph.Optional<bool>));
        
        /// <summary>
        /// Reads an element from a saved document. Location is stored resolved against the document
        /// while originalLocation keeps the text from the file, so WriteTo can reproduce the
        /// relative form.
        /// </summary>
        public Dependency(VL.Model.Serialization.ObjectReader reader)
            : base(reader)
        {
            // We keep the original location of the dependency so that we can write it back out. The main use case for this is
            // portability between operating systems by using the same path characters as the source. This is primarily for
            // documentation and examples that are shared on the internet.
            // E.g. "./Resources/"
            location = reader.ReadProperty("Location", string.Empty);
            
            // Subclasses that override LocationCanBeAFilePath with false skip all path handling.
            // Their location then round-trips verbatim and originalLocation stays null.
            if (LocationCanBeAFilePath)
            {
                // Fixup path when run on a different OS
                if (System.IO.Path.DirectorySeparatorChar != '/')
                    location = location.Replace('/', System.IO.Path.DirectorySeparatorChar);

                // originalLocation is captured after the separator fixup but before the path is
                // made absolute. It therefore keeps the relative form in local separators and is
                // what WriteTo falls back to when the absolute path can't be rewritten.
                this.originalLocation = location;

                // Make file dependency relative to the containing document
                var basePath = reader.DocumentBasePath;
                // Only locations starting with "." are resolved, so "./Resources/" and
                // "../Lib/X.vl" become absolute while a bare name such as "VL.CoreLib" or an
                // already rooted path is kept unchanged. Without a DocumentBasePath nothing is
                // resolved and Location keeps the relative text.
                if (location.StartsWith(".") && basePath != null)
                {
                    // A location that fails to resolve doesn't abort loading the document. The
                    // error is traced and Location keeps the relative string read from the file.
                    try
                    {
                        var relativePath = new VL.Lib.IO.Path(location);
                        location = (string)relativePath.MakeAbsolute(basePath);
                    }
                    catch (Exception e)
                    {
                        System.Diagnostics.Trace.TraceError(e.ToString());
                    }
                }
            }

            // A missing IsForward or IsFriend property reads as false. WriteTo passes false as the
            // default for both, so the two stay consistent on reload.
            isForward = reader.ReadProperty("IsForward", false);
            isFriend = reader.ReadProperty("IsFriend", false);
        }

        /// <summary>
        /// Writes the location relative to writer.DocumentBasePath when possible, so a document
        /// moved along with its dependencies still resolves them.
        /// </summary>
        public override void WriteTo(VL.Model.Serialization.ObjectWriter writer)
        {
            base.WriteTo(writer);

            // loc starts as Location, which after loading is usually absolute. Only the file-path
            // branch below rewrites it.
            var loc = this.Location;

            // Make file dependency relative to the containing document
            if (LocationCanBeAFilePath)
            {
                var basePath = writer.DocumentBasePath;
                // Any location is treated as a path here, including one that names no file.
                // IsRooted and Exists decide whether it is rewritten.
                var filePath = (VL.Lib.IO.Path)loc;
                if (basePath != null)
                {
                    // A new relative path is computed only for rooted paths that exist on disk. A
                    // missing or non-rooted target writes back the location as it was read, so
                    // saving on another machine doesn't replace it with a path computed there.
                    if (filePath.IsRooted && filePath.Exists)
                        loc = PathToLocation(basePath, filePath);
                    else if (this.originalLocation != null)
                        loc = this.originalLocation;
                }

                // Check for correct path characters
                if (System.IO.Path.DirectorySeparatorChar != '/')
                    loc = loc.Replace(System.IO.Path.DirectorySeparatorChar, '/');
            }

            // Location is written whatever its value. IsForward and IsFriend get false as the
            // default value argument.
            writer.WriteProperty("Location", loc);
            writer.WriteProperty("IsForward", IsForward, false);
            writer.WriteProperty("IsFriend", IsFriend, false);
        }

        /// <summary>
        /// Expresses filePath relative to basePath in a form the constructor will treat as
        /// relative. If MakeRelative returns a rooted path, for example on another drive, that path
        /// is written unchanged.
        /// </summary>
        string PathToLocation(VL.Lib.IO.Path basePath, VL.Lib.IO.Path filePath)
        {
            var relativePath = filePath.MakeRelative(basePath);
            var relativeStr = relativePath.ToString();

            // A relative path that doesn't already start with "." gets a "./" prefix. With it, the
            // constructor recognizes the location as relative on the next load. For example,
            // "Sub/A.vl" is written as "./Sub/A.vl", while "../A.vl" stays as it is.
            if (!relativePath.IsRooted && !relativeStr.StartsWith("."))
                return $".{System.IO.Path.DirectorySeparatorChar}{relativeStr}";

            return relativeStr;
        }

        public override string ToString()
        {
            // Location may be absolute after loading, so this text can differ from what the file
            // contains.
            return Location;
        }

        /// <summary>
        /// Gets a value indicating whether <see cref="Location"/> can represent a file path.<br/>
        /// <c><see langword="true"/></c> if <see cref="Location"/> can be a file path; otherwise <c><see langword="false"/></c>.
        /// </summary>
        protected virtual bool LocationCanBeAFilePath => true;

        /// <summary>
        /// No validation happens here. The caller is responsible for skipValidation and for the
        /// consistency of location and originalLocation.
        /// </summary>
        protected Dependency(uint identity, string serializedId, uint mergeId, uint touchCount, ImmutableArray<AttributeData> attributes, string location, Rectangle2 bounds, string originalLocation, bool isForward, bool isFriend, bool skipValidation)
            : base(identity, serializedId, mergeId, touchCount, attributes, skipValidation)
        {
            this.location = location;
            this.bounds = bounds;
            this.originalLocation = originalLocation;
            this.isForward = isForward;
            this.isFriend = isFriend;
        }
        
        /// <summary>
        /// Gets the bounding box of the dependency.
        /// </summary>
        public Rectangle2 Bounds
        {
            get { return bounds; }
        }
        
        /// <summary>
        /// Gets a value indicating whether the dependency is forwarded.
        /// </summary>
        public bool IsForward
        {
            get { return isForward; }
        }
        
        /// <summary>
        /// Gets a value indicating whether the dependency is a friend dependency.
        /// </summary>
        public bool IsFriend
        {
            get { return isFriend; }
        }
        
        /// <summary>
        /// Gets the location of the dependency.
        /// </summary>
        public string Location
        {
            get { return location; }
        }
        
        /// <summary>
        /// Gets the original location of the dependency, as specified in the file that defined this dependency.
        /// </summary>
        public string OriginalLocation
        {
            get { return originalLocation; }
        }
        
        /// <summary>
        /// Creates a new object that is a copy of the current instance, but with the specified new value in the AddAttribute property.
        /// </summary>
        public new Dependency AddAttribute(AttributeData value)
        {
            return (Dependency)base.AddAttribute(value);
        }
        
        /// <summary>
        /// Creates a new object that is a copy of the current instance, but with the new values added to the AddAttributes collection.
        /// </summary>
        public new Dependency AddAttributes(System.Collections.Generic.IEnumerable<AttributeData> values)
        {
            return (Dependency)base.AddAttributes(values);
        }
        
        /// <summary>
        /// Creates a new object that is a copy of the current instance, but with the new values added to the AddAttributes collection.
        /// </summary>
        public new Dependency AddAttributes(params AttributeData[] values)
        {
            return (Dependency)base.AddAttributes(values);
        }
        
        /// <summary>
        /// Creates a new object that is a copy of the current instance, but with the specified value removed from the RemoveAttribute collection.
        /// </summary>
        public new Dependency RemoveAttribute(AttributeData value)
        {
            return (Dependency)base.RemoveAttribute(value);
        }
        
        /// <summary>
        /// Creates a new object that is a copy of the current instance, but with the specified values removed from the RemoveAttributes collection.
        /// </summary>
        public new Dependency RemoveAttributes(params AttributeData[] values)
        {
            return (Dependency)base.RemoveAttributes(values);
        }
        
        /// <summary>
        /// Creates a new object that is a copy of the current instance, but with the specified values removed from the RemoveAttributes collection.
        /// </summary>
        public new Dependency RemoveAttributes(System.Collections.Generic.IEnumerable<AttributeData> values)
        {
            return (Dependency)base.RemoveAttributes(values);
        }
        
        /// <summary>
        /// Creates a new object that is a copy of the current instance, but with all values removed from the RemoveAttributes collection.
        /// </summary>
        public new Dependency RemoveAttributes()
        {
            return (Dependency)base.RemoveAttributes();
        }
        
        public override DocumentDependency ToDocumentDependency(string location, ImmutableObjectGraph.Optional<Rectangle2> bounds = default(ImmutableObjectGraph.Optional<Rectangle2>), ImmutableObjectGraph.Optional<string> originalLocation = default(ImmutableObjectGraph.Optional<string>), ImmutableObjectGraph.Optional<bool> isForward = default(ImmutableObjectGraph.Optional<bool>), ImmutableObjectGraph.Optional<bool> isFriend = default(ImmutableObjectGraph.Optional<bool>))
        {
            // Every optional argument that isn't given falls back to this instance's current
            // value, so only the location has to be provided to convert.
            return base.ToDocumentDependency(location, bounds.GetValueOrDefault(Bounds), originalLocation.GetValueOrDefault(OriginalLocation), isForward.GetValueOrDefault(IsForward), isFriend.GetValueOrDefault(IsFriend));
        }
        
        public new virtual DocumentDependency ToDocumentDependency()
        {
            // The exact type check makes a subclass of DocumentDependency still be converted into
            // a plain DocumentDependency rather than returned as it is. The same pattern is used
            // in the other To…Dependency conversions.
            if (this is DocumentDependency result && GetType().Equals(typeof(DocumentDependency)))
                return result;
            
            // The conversion passes identity: Identity, so the new instance keeps the identity of
            // the element it replaces.
            return DocumentDependency.CreateWithIdentity(Location, SerializedId, MergeId, TouchCount, Attributes, Bounds, OriginalLocation, IsForward, IsFriend, identity: Identity);
        }
        
        public new virtual NodeFactoryDependency ToNodeFactoryDependency()
        {
            if (this is NodeFactoryDependency result && GetType().Equals(typeof(NodeFactoryDependency)))
                return result;
            
            return NodeFactoryDependency.CreateWithIdentity(Location, SerializedId, MergeId, TouchCount, Attributes, Bounds, OriginalLocation, IsForward, IsFriend, identity: Identity);
        }
        
        public override NodeFactoryDependency ToNodeFactoryDependency(string location, ImmutableObjectGraph.Optional<Rectangle2> bounds = default(ImmutableObjectGraph.Optional<Rectangle2>), ImmutableObjectGraph.Optional<string> originalLocation = default(ImmutableObjectGraph.Optional<string>), ImmutableObjectGraph.Optional<bool> isForward = default(ImmutableObjectGraph.Optional<bool>), ImmutableObjectGraph.Optional<bool> isFriend = default(ImmutableObjectGraph.Optional<bool>))
        {
            return base.ToNodeFactoryDependency(location, bounds.GetValueOrDefault(Bounds), originalLocation.GetValueOrDefault(OriginalLocation), isForward.GetValueOrDefault(IsForward), isFriend.GetValueOrDefault(IsFriend));
        }
        
        public new virtual NugetDependency ToNugetDependency(ImmutableObjectGraph.Optional<NuGet.Versioning.NuGetVersion> version = default(ImmutableObjectGraph.Optional<NuGet.Versioning.NuGetVersion>), ImmutableObjectGraph.Optional<VL.Lang.Packages.PackageInfo> package = default(ImmutableObjectGraph.Optional<VL.Lang.Packages.PackageInfo>), ImmutableObjectGraph.Optional<string> packageResolveError = default(ImmutableObjectGraph.Optional<string>), ImmutableObjectGraph.Optional<System.Collections.Generic.IEnumerable<NuGet.ProjectModel.IAssetsLogMessage>> packageRestoreMessages = default(ImmutableObjectGraph.Optional<System.Collections.Generic.IEnumerable<NuGet.ProjectModel.IAssetsLogMessage>>))
        {
            if (this is NugetDependency result && GetType().Equals(typeof(NugetDependency)))
            {
                // The existing instance is reused only if every argument that is defined equals
                // its current value. Any difference creates a new instance with the same identity.
                // Reference types are compared with ==, so for instance a different but equal
                // message sequence still counts as a change.
                if (!version.IsDefined || version.Value == result.Version)
                {
                    if (!package.IsDefined || package.Value == result.Package)
                    {
                        if (!packageResolveError.IsDefined || packageResolveError.Value == result.PackageResolveError)
                        {
                            if (!packageRestoreMessages.IsDefined || packageRestoreMessages.Value == result.PackageRestoreMessages)
                            {
                                return result;
                            }
                        }
                    }
                }
            }
            
            // Undefined optionals are passed through as they are, so the created NugetDependency
            // gets the defaults of CreateWithIdentity for those fields. They are not copied from
            // any previous instance.
            return NugetDependency.CreateWithIdentity(Location, SerializedId, MergeId, TouchCount, Attributes, Bounds, OriginalLocation, IsForward, IsFriend, version, package, packageResolveError, packageRestoreMessages, identity: Identity);
        }
        
        public override NugetDependency ToNugetDependency(string location, ImmutableObjectGraph.Optional<Rectangle2> bounds = default(ImmutableObjectGraph.Optional<Rectangle2>), ImmutableObjectGraph.Optional<string> originalLocation = default(ImmutableObjectGraph.Optional<string>), ImmutableObjectGraph.Optional<bool> isForward = default(ImmutableObjectGraph.Optional<bool>), ImmutableObjectGraph.Optional<bool> isFriend = default(ImmutableObjectGraph.Optional<bool>), ImmutableObjectGraph.Optional<NuGet.Versioning.NuGetVersion> version = default(ImmutableObjectGraph.Optional<NuGet.Versioning.NuGetVersion>), ImmutableObjectGraph.Optional<VL.Lang.Packages.PackageInfo> package = default(ImmutableObjectGraph.Optional<VL.Lang.Packages.PackageInfo>), ImmutableObjectGraph.Optional<string> packageResolveError = default(ImmutableObjectGraph.Optional<string>), ImmutableObjectGraph.Optional<System.Collections.Generic.IEnumerable<NuGet.ProjectModel.IAssetsLogMessage>> packageRestoreMessages = default(ImmutableObjectGraph.Optional<System.Collections.Generic.IEnumerable<NuGet.ProjectModel.IAssetsLogMessage>>))
        {
            // The NuGet-specific optionals are forwarded as they are, because this base type has
            // no version, package or restore state to default them from.
            return base.ToNugetDependency(location, bounds.GetValueOrDefault(Bounds), originalLocation.GetValueOrDefault(OriginalLocation), isForward.GetValueOrDefault(IsForward), isFriend.GetValueOrDefault(IsFriend), version, package, packageResolveError, packageRestoreMessages);
        }
        
        public override PlatformDependency ToPlatformDependency(string location, ImmutableObjectGraph.Optional<Rectangle2> bounds = default(ImmutableObjectGraph.Optional<Rectangle2>), ImmutableObjectGraph.Optional<string> originalLocation = default(ImmutableObjectGraph.Optional<string>), ImmutableObjectGraph.Optional<bool> isForward = default(ImmutableObjectGraph.Optional<bool>), ImmutableObjectGraph.Optional<bool> isFriend = default(ImmutableObjectGraph.Optional<bool>), ImmutableObjectGraph.Optional<string> resolvedAssemblyFile = default(ImmutableObjectGraph.Optional<string>))
        {
            return base.ToPlatformDependency(location, bounds.GetValueOrDefault(Bounds), originalLocation.GetValueOrDefault(OriginalLocation), isForward.GetValueOrDefault(IsForward), isFriend.GetValueOrDefault(IsFriend), resolvedAssemblyFile);
        }
        
        public new virtual PlatformDependency ToPlatformDependency(ImmutableObjectGraph.Optional<string> resolvedAssemblyFile = default(ImmutableObjectGraph.Optional<string>))
        {
            if (this is PlatformDependency result && GetType().Equals(typeof(PlatformDependency)))
            {
                // A PlatformDependency is returned unchanged unless a different
                // resolvedAssemblyFile is given.
                if (!resolvedAssemblyFile.IsDefined || resolvedAssemblyFile.Value == result.ResolvedAssemblyFile)
                {
                    return result;
                }
            }
            
            return PlatformDependency.CreateWithIdentity(Location, SerializedId, MergeId, TouchCount, Attributes, Bounds, OriginalLocation, IsForward, IsFriend, resolvedAssemblyFile, identity: Identity);
        }
        
        public override ProjectDependency ToProjectDependency(string location, ImmutableObjectGraph.Optional<Rectangle2> bounds = default(ImmutableObjectGraph.Optional<Rectangle2>), ImmutableObjectGraph.Optional<string> originalLocation = default(ImmutableObjectGraph.Optional<string>), ImmutableObjectGraph.Optional<bool> isForward = default(ImmutableObjectGraph.Optional<bool>), ImmutableObjectGraph.Optional<bool> isFriend = default(ImmutableObjectGraph.Optional<bool>))
        {
            return base.ToProjectDependency(location, bounds.GetValueOrDefault(Bounds), originalLocation.GetValueOrDefault(OriginalLocation), isForward.GetValueOrDefault(IsForward), isFriend.GetValueOrDefault(IsFriend));
        }
        
        public new virtual ProjectDependency ToProjectDependency()
        {
            if (this is ProjectDependency result && GetType().Equals(typeof(ProjectDependency)))
                return result;
            
            return ProjectDependency.CreateWithIdentity(Location, SerializedId, MergeId, TouchCount, Attributes, Bounds, OriginalLocation, IsForward, IsFriend, identity: Identity);
        }
        
        /// <summary>
        /// Creates a new object that is a copy of the current instance, but with the specified new values.
        /// </summary>
        public Dependency With(ImmutableObjectGraph.Optional<string> serializedId = default(ImmutableObjectGraph.Optional<string>), ImmutableObjectGraph.Optional<uint> mergeId = default(ImmutableObjectGraph.Optional<uint>), ImmutableObjectGraph.Optional<uint> touchCount = default(ImmutableObjectGraph.Optional<uint>), ImmutableObjectGraph.Optional<ImmutableArray<AttributeData>> attributes = default(ImmutableObjectGraph.Optional<ImmutableArray<AttributeData>>), ImmutableObjectGraph.Optional<string> location = default(ImmutableObjectGraph.Optional<string>), ImmutableObjectGraph.Optional<Rectangle2> bounds = default(ImmutableObjectGraph.Optional<Rectangle2>), ImmutableObjectGraph.Optional<string> originalLocation = default(ImmutableObjectGraph.Optional<string>), ImmutableObjectGraph.Optional<bool> isForward = default(ImmutableObjectGraph.Optional<bool>), ImmutableObjectGraph.Optional<bool> isFriend = default(ImmutableObjectGraph.Optional<bool>))
        {
            // With forwards to WithCore without its own argument checks. Subclasses implement
            // WithCore and so determine the concrete type that is returned.
            return WithCore(serializedId: serializedId, mergeId: mergeId, touchCount: touchCount, attributes: attributes, location: location, bounds: bounds, originalLocation: originalLocation, isForward: isForward, isFriend: isFriend);
        }
        
        /// <summary>
        /// Creates a new object that is a copy of the current instance, but with the specified new values in the WithAttributes collection.
        /// </summary>
        public new Dependency WithAttributes(params AttributeData[] values)
        {
            return (Dependency)base.WithAttributes(values);
        }
        
        /// <summary>
        /// Creates a new object that is a copy of the current instance, but with the specified new value in the WithAttributes property.
        /// </summary>
        public new Dependency WithAttributes(ImmutableArray<AttributeData> value)
        {
            return (Dependency)base.WithAttributes(value);
        }
        
        /// <summary>
        /// Creates a new object that is a copy of the current instance, but with the specified new values in the WithAttributes collection.
        /// </summary>
        public new Dependency WithAttributes(System.Collections.Generic.IEnumerable<AttributeData> values)
        {
            return (Dependency)base.WithAttributes(values);
        }
        
        /// <summary>
        /// Creates a new object that is a copy of the current instance, but with the specified new value in the WithBounds property.
        /// </summary>
        public Dependency WithBounds(Rectangle2 value)
        {
            // Returning this when the value is unchanged keeps the same reference. DiffProperties
            // and other reference checks then see no change. The other With… setters below follow
            // the same rule.
            if (value == this.bounds)
                return this;
            ImmutableObjectGraph.Optional<Rectangle2> newValue = ImmutableObjectGraph.Optional.For(value);
            return With(bounds: newValue);
        }
        
        /// <summary>
        /// Creates a new object that is a copy of the current instance, but with the specified new value in the WithIsForward property.
        /// </summary>
        public Dependency WithIsForward(bool value)
        {
            if (value == this.isForward)
                return this;
            ImmutableObjectGraph.Optional<bool> newValue = ImmutableObjectGraph.Optional.For(value);
            return With(isForward: newValue);
        }
        
        /// <summary>
        /// Creates a new object that is a copy of the current instance, but with the specified new value in the WithIsFriend property.
        /// </summary>
        public Dependency WithIsFriend(bool value)
        {
            if (value == this.isFriend)
                return this;
            ImmutableObjectGraph.Optional<bool> newValue = ImmutableObjectGraph.Optional.For(value);
            return With(isFriend: newValue);
        }
        
        /// <summary>
        /// Creates a new object that is a copy of the current instance, but with the specified new value in the WithLocation property.
        /// </summary>
        public Dependency WithLocation(string value)
        {
            // Location is compared with string ==, which is ordinal, so a change in case only is
            // still treated as a new location.
            if (value == this.location)
                return this;
            ImmutableObjectGraph.Optional<string> newValue = ImmutableObjectGraph.Optional.For(value);
            return With(location: newValue);
        }
        
        /// <summary>
        /// Creates a new object that is a copy of the current instance, but with the specified new value in the WithMergeId property.
        /// </summary>
        public new Dependency WithMergeId(uint value)
        {
            return (Dependency)base.WithMergeId(value);
        }
        
        /// <summary>
        /// Creates a new object that is a copy of the current instance, but with the specified new value in the WithOriginalLocation property.
        /// </summary>
        public Dependency WithOriginalLocation(string value)
        {
            if (value == this.originalLocation)
                return this;
            ImmutableObjectGraph.Optional<string> newValue = ImmutableObjectGraph.Optional.For(value);
            return With(originalLocation: newValue);
        }
        
        /// <summary>
        /// Creates a new object that is a copy of the current instance, but with the specified new value in the WithSerializedId property.
        /// </summary>
        public new Dependency WithSerializedId(string value)
        {
            return (Dependency)base.WithSerializedId(value);
        }
        
        /// <summary>
        /// Creates a new object that is a copy of the current instance, but with the specified new value in the WithTouchCount property.
        /// </summary>
        public new Dependency WithTouchCount(uint value)
        {
            return (Dependency)base.WithTouchCount(value);
        }
        
        protected override ElementChangedProperties DiffProperties(Element other)
        {
            var diff = base.DiffProperties(other);

            // The reference check skips the per-field comparison when an element is diffed against
            // itself. A non-Dependency other adds no dependency flags and leaves only the base
            // diff.
            if (other is Dependency dependency && !ReferenceEquals(other, this))
            {
                if (Location != dependency.Location)
                    diff |= ElementChangedProperties.Location;
                if (Bounds != dependency.Bounds)
                    diff |= ElementChangedProperties.Bounds;
                if (OriginalLocation != dependency.OriginalLocation)
                    diff |= ElementChangedProperties.OriginalLocation;
                if (IsForward != dependency.IsForward)
                    diff |= ElementChangedProperties.IsForward;
                if (IsFriend != dependency.IsFriend)
                    diff |= ElementChangedProperties.IsFriend;
            }

            return diff;
        }
    }
}
