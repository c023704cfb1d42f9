/*
 * Defines the immutable internal model element for a platform dependency: a Dependency that also
 * records the assembly file it was resolved to, and counts as restored once that path is non-null.
 * Instances come from the deserializer constructor, from the Create and CreateWithIdentity
 * factories that start from a shared default template, or from the With-style edits. The factories
 * and the With overloads here end in the private WithFactory. WithFactory returns the current
 * object when no given value differs; otherwise it builds a validated copy and keeps the identity
 * unless a new one is passed. DiffProperties extends the base comparison to report a changed
 * resolved path, and CreateRed wraps the instance in its public VL.Model counterpart.
 */
using System;
using System.Collections.Immutable;
using System.Runtime.CompilerServices;
using VL.Model.Serialization;
using ImmutableObjectGraph;

namespace VL.Model.Internal
{
    /// <summary>
    /// Implements IRestoreAware through IsRestored. The only field added beyond Dependency is the
    /// resolved assembly path.
    /// </summary>
    internal class PlatformDependency : Dependency, IAssemblyDependency, IFileDependency, IDependency, IElement, IRestoreAware
    {
        public PlatformDependency(ObjectReader reader) : base(reader)
        {
        }

        /// <summary>
        /// The as-cast passes previous only if it is already a VL.Model.PlatformDependency; a
        /// previous element of any other type reaches the wrapper as null.
        /// </summary>
        internal override VL.Model.Element CreateRed(VL.Model.Compound parent, VL.Model.Element previous, bool inBatchUpdate)
        {
            return new VL.Model.PlatformDependency(parent, this, previous as VL.Model.PlatformDependency, inBatchUpdate);
        }

        /// <summary>
        /// Set only through the constructors. A resolved variant is therefore obtained as a new
        /// instance via WithResolvedAssemblyFile or With, never by changing this object.
        /// </summary>
        private readonly string resolvedAssemblyFile;
        /// <summary>
        /// True for any non-null path, including an empty string; only null means not restored.
        /// </summary>
        public bool IsRestored => resolvedAssemblyFile != null;


        /// <summary>
        /// This constructor is for use with deserializers only. Use the static Create factory method instead.
        /// </summary>
        [global::System.ObsoleteAttribute("This constructor for use with deserializers only. Use the static Create factory method instead.")]
        public PlatformDependency(string SerializedId, uint MergeId, uint TouchCount, System.Collections.Immutable.ImmutableArray<AttributeData> Attributes, string Location, Rectangle2 Bounds, string OriginalLocation, bool IsForward, bool IsFriend, string ResolvedAssemblyFile)
            : this(Element.NewIdentity(), SerializedId, MergeId, TouchCount, Attributes, Location, Bounds, OriginalLocation, IsForward, IsFriend, ResolvedAssemblyFile, false)
        {
        }
        /// <summary>
        /// The path is stored before Validate runs, so validation sees the complete state of the
        /// new instance.
        /// </summary>
        protected PlatformDependency(uint identity, string serializedId, uint mergeId, uint touchCount, System.Collections.Immutable.ImmutableArray<AttributeData> attributes, string location, Rectangle2 bounds, string originalLocation, bool isForward, bool isFriend, string resolvedAssemblyFile, bool skipValidation) 
            : base(identity, serializedId, mergeId, touchCount, attributes, location, bounds, originalLocation, isForward, isFriend, skipValidation)
        {
            this.resolvedAssemblyFile = resolvedAssemblyFile;
            if (!skipValidation)
                this.Validate();
        }
        public string ResolvedAssemblyFile => resolvedAssemblyFile;

        /// <summary>
        /// Creates a new Immutable instance of the <see cref="PlatformDependency"/> class.
        /// </summary>
        public static PlatformDependency Create(
            string location,
            Optional<string> serializedId = default(Optional<string>),
            Optional<uint> mergeId = default(Optional<uint>),
            Optional<uint> touchCount = default(Optional<uint>),
            Optional<ImmutableArray<AttributeData>> attributes = default(Optional<ImmutableArray<AttributeData>>),
            Optional<Rectangle2> bounds = default(Optional<Rectangle2>),
            Optional<string> originalLocation = default(Optional<string>),
            Optional<bool> isForward = default(Optional<bool>),
            Optional<bool> isFriend = default(Optional<bool>),
            Optional<string> resolvedAssemblyFile = default(Optional<string>)
)
        {
            // The template carries identity 0. A fresh identity that differs from it makes
            // WithFactory build a new instance rather than return the shared DefaultInstance.
            var identity = Element.NewIdentity();
            // Omitted values, including resolvedAssemblyFile, fall back to the template. For
            // example, Create("x") gives an unrestored instance (IsRestored false) with empty
            // Attributes and zero MergeId and TouchCount.
            var instance = DefaultInstance.WithFactory(
                serializedId.GetValueOrDefault(DefaultInstance.SerializedId),
                mergeId.GetValueOrDefault(DefaultInstance.MergeId),
                touchCount.GetValueOrDefault(DefaultInstance.TouchCount),
                attributes.GetValueOrDefault(DefaultInstance.Attributes),
                location, // No default for location. Please provide a value.
                bounds.GetValueOrDefault(DefaultInstance.Bounds),
                originalLocation.GetValueOrDefault(DefaultInstance.OriginalLocation),
                isForward.GetValueOrDefault(DefaultInstance.IsForward),
                isFriend.GetValueOrDefault(DefaultInstance.IsFriend), resolvedAssemblyFile.GetValueOrDefault(DefaultInstance.ResolvedAssemblyFile), identity
);
            return instance;
        }


        /// <summary>
        /// The typed Add and Remove overloads below delegate to Dependency and cast back. Each cast
        /// holds only if the base returns an instance of this class, as the WithCore overrides
        /// further down produce.
        /// </summary>
        public new PlatformDependency AddAttribute(AttributeData value)
        {
            return (PlatformDependency)base.AddAttribute(value);
        }

        public new PlatformDependency AddAttributes(params AttributeData[] values)
        {
            return (PlatformDependency)base.AddAttributes(values);
        }

        public new PlatformDependency AddAttributes(System.Collections.Generic.IEnumerable<AttributeData> values)
        {
            return (PlatformDependency)base.AddAttributes(values);
        }

        public new PlatformDependency RemoveAttribute(AttributeData value)
        {
            return (PlatformDependency)base.RemoveAttribute(value);
        }

        public new PlatformDependency RemoveAttributes()
        {
            return (PlatformDependency)base.RemoveAttributes();
        }

        public new PlatformDependency RemoveAttributes(params AttributeData[] values)
        {
            return (PlatformDependency)base.RemoveAttributes(values);
        }

        public new PlatformDependency RemoveAttributes(System.Collections.Generic.IEnumerable<AttributeData> values)
        {
            return (PlatformDependency)base.RemoveAttributes(values);
        }

        /// <summary>
        /// Creates a new Immutable instance of the <see cref="PlatformDependency"/> class.
        /// </summary>
        public PlatformDependency With(
            Optional<string> serializedId = default(Optional<string>),
            Optional<uint> mergeId = default(Optional<uint>),
            Optional<uint> touchCount = default(Optional<uint>),
            Optional<ImmutableArray<AttributeData>> attributes = default(Optional<ImmutableArray<AttributeData>>),
            Optional<string> location = default(Optional<string>),
            Optional<Rectangle2> bounds = default(Optional<Rectangle2>),
            Optional<string> originalLocation = default(Optional<string>),
            Optional<bool> isForward = default(Optional<bool>),
            Optional<bool> isFriend = default(Optional<bool>),
            Optional<string> resolvedAssemblyFile = default(Optional<string>)
)
        {
            // Calls the virtual ten-argument WithCore, so a subclass override also handles these
            // edits. The version here passes this.Identity, which keeps identity unchanged.
            return this.WithCore(serializedId, mergeId, touchCount, attributes, location, bounds, originalLocation, isForward, isFriend, resolvedAssemblyFile);
        }

        public PlatformDependency WithAttributes(System.Collections.Immutable.ImmutableArray<AttributeData> value)
        {
            return (PlatformDependency)base.WithAttributes(value);
        }

        public PlatformDependency WithAttributes(System.Collections.Generic.IEnumerable<AttributeData> values)
        {
            return (PlatformDependency)base.WithAttributes(values);
        }

        public PlatformDependency WithAttributes(params AttributeData[] values)
        {
            return (PlatformDependency)base.WithAttributes(values);
        }

        public PlatformDependency WithBounds(Rectangle2 value)
        {
            return (PlatformDependency)base.WithBounds(value);
        }

        public new PlatformDependency WithIsForward(bool value)
        {
            return (PlatformDependency)base.WithIsForward(value);
        }

        public new PlatformDependency WithIsFriend(bool value)
        {
            return (PlatformDependency)base.WithIsFriend(value);
        }

        public new PlatformDependency WithLocation(string value)
        {
            return (PlatformDependency)base.WithLocation(value);
        }

        public PlatformDependency WithMergeId(uint value)
        {
            return (PlatformDependency)base.WithMergeId(value);
        }

        public new PlatformDependency WithOriginalLocation(string value)
        {
            return (PlatformDependency)base.WithOriginalLocation(value);
        }
        /// <summary>
        /// String == compares ordinally and handles null, so an unchanged path, including null to
        /// null, returns the same object without building anything.
        /// </summary>
        public PlatformDependency WithResolvedAssemblyFile(string value)
        {
            if (value == this.resolvedAssemblyFile)
                return this;
            Optional<string> resolvedAssemblyFile = value;
            // Routes through With so that only the path changes. Identity and every other property
            // are copied, and the copy is validated.
            return With(resolvedAssemblyFile: resolvedAssemblyFile);
        }

        public new PlatformDependency WithSerializedId([System.Diagnostics.CodeAnalysis.AllowNull] string value)
        {
            return (PlatformDependency)base.WithSerializedId(value);
        }
        public new PlatformDependency WithTouchCount(uint value)
        {
            return (PlatformDependency)base.WithTouchCount(value);
        }
        /// <summary>
        /// Creates a new Immutable instance of the <see cref="PlatformDependency"/> class.
        /// </summary>
        internal static PlatformDependency CreateWithIdentity(
            string location,
            Optional<string> serializedId = default(Optional<string>),
            Optional<uint> mergeId = default(Optional<uint>),
            Optional<uint> touchCount = default(Optional<uint>),
            Optional<ImmutableArray<AttributeData>> attributes = default(Optional<ImmutableArray<AttributeData>>),
            Optional<Rectangle2> bounds = default(Optional<Rectangle2>),
            Optional<string> originalLocation = default(Optional<string>),
            Optional<bool> isForward = default(Optional<bool>),
            Optional<bool> isFriend = default(Optional<bool>),
            Optional<string> resolvedAssemblyFile = default(Optional<string>),
            Optional<uint> identity = default(Optional<uint>)
)
        {
            // Unlike Create, this reuses an identity the caller supplies and draws a fresh one
            // only when none is given.
            if (!identity.IsDefined)
                identity = Element.NewIdentity();
            // Every omitted value, including the resolved path, comes from the template. Passing
            // identity 0 and a null location with nothing else matches the template exactly and
            // returns DefaultInstance itself.
            var instance = DefaultInstance.WithFactory(
                serializedId.GetValueOrDefault(DefaultInstance.SerializedId),
                mergeId.GetValueOrDefault(DefaultInstance.MergeId),
                touchCount.GetValueOrDefault(DefaultInstance.TouchCount),
                attributes.GetValueOrDefault(DefaultInstance.Attributes),
                location, // No default for location. Please provide a value.
                bounds.GetValueOrDefault(DefaultInstance.Bounds),
                originalLocation.GetValueOrDefault(DefaultInstance.OriginalLocation),
                isForward.GetValueOrDefault(DefaultInstance.IsForward),
                isFriend.GetValueOrDefault(DefaultInstance.IsFriend), resolvedAssemblyFile.GetValueOrDefault(DefaultInstance.ResolvedAssemblyFile), identity
);
            return instance;
        }
        /// <summary>
        /// Starts from the base flags and can add only ResolvedAssemblyFile. Comparing with itself
        /// skips the check, and comparing with another Dependency type reports base flags alone.
        /// </summary>
        protected override ElementChangedProperties DiffProperties(Element other)
        {
            var result = base.DiffProperties(other);
            if (other is PlatformDependency castedOther && !object.ReferenceEquals(other, this))
            {
                // Ordinal comparison, so paths that differ only in letter case, such as Lib.dll
                // and lib.dll, are reported as changed.
                if (this.ResolvedAssemblyFile != castedOther.ResolvedAssemblyFile)
                    result |= ElementChangedProperties.ResolvedAssemblyFile;
            }
            return result;
        }
        /// <summary>
        /// Element-level edits pass the Dependency properties, the resolved path and identity
        /// unset, so all of them are kept from this instance.
        /// </summary>
        protected override Element WithCore(Optional<string> serializedId = default(Optional<string>), Optional<uint> mergeId = default(Optional<uint>), Optional<uint> touchCount = default(Optional<uint>), Optional<ImmutableArray<AttributeData>> attributes = default(Optional<ImmutableArray<AttributeData>>))
        {
            return WithFactory(serializedId, mergeId, touchCount, attributes, default(Optional<string>), default(Optional<Rectangle2>), default(Optional<string>), default(Optional<bool>), default(Optional<bool>), default(Optional<string>), default(Optional<uint>)
);
        }

        /// <summary>
        /// Dependency-level edits cannot name the resolved path, so it is carried over. A restored
        /// dependency stays restored after, for example, a location change made here.
        /// </summary>
        protected override Dependency WithCore(Optional<string> serializedId = default(Optional<string>), Optional<uint> mergeId = default(Optional<uint>), Optional<uint> touchCount = default(Optional<uint>), Optional<System.Collections.Immutable.ImmutableArray<AttributeData>> attributes = default(Optional<System.Collections.Immutable.ImmutableArray<AttributeData>>), Optional<string> location = default(Optional<string>), Optional<Rectangle2> bounds = default(Optional<Rectangle2>), Optional<string> originalLocation = default(Optional<string>), Optional<bool> isForward = default(Optional<bool>), Optional<bool> isFriend = default(Optional<bool>))
        {
            return WithFactory(serializedId, mergeId, touchCount, attributes, location, bounds, originalLocation, isForward, isFriend, default(Optional<string>), default(Optional<uint>)
);
        }

        /// <summary>
        /// Passing this.Identity explicitly never counts as a change in WithFactory, because it
        /// equals the current identity.
        /// </summary>
        protected virtual PlatformDependency WithCore(Optional<string> serializedId = default(Optional<string>), Optional<uint> mergeId = default(Optional<uint>), Optional<uint> touchCount = default(Optional<uint>), Optional<ImmutableArray<AttributeData>> attributes = default(Optional<ImmutableArray<AttributeData>>), Optional<string> location = default(Optional<string>), Optional<Rectangle2> bounds = default(Optional<Rectangle2>), Optional<string> originalLocation = default(Optional<string>), Optional<bool> isForward = default(Optional<bool>), Optional<bool> isFriend = default(Optional<bool>), Optional<string> resolvedAssemblyFile = default(Optional<string>)
)
        {
            return WithFactory(serializedId, mergeId, touchCount, attributes, location, bounds, originalLocation, isForward, isFriend, resolvedAssemblyFile, this.Identity);
        }

        /// <summary>
        /// Holds one default per property. Apart from Attributes, every field keeps its C# default,
        /// so ResolvedAssemblyFile starts as null.
        /// </summary>
        struct Template
        {
            internal string SerializedId;
            internal uint MergeId;
            internal uint TouchCount;
            internal System.Collections.Immutable.ImmutableArray<AttributeData> Attributes;
            internal string Location;
            internal Rectangle2 Bounds;
            internal string OriginalLocation;
            internal bool IsForward;
            internal bool IsFriend;
            internal string ResolvedAssemblyFile;
        }
        private static void CreateDefaultTemplate(ref Template template)
        {
            // A default ImmutableArray has no backing array and throws when enumerated, so the
            // template uses Empty, which instances created without attributes inherit.
            template.Attributes = System.Collections.Immutable.ImmutableArray<AttributeData>.Empty;
        }
        private static PlatformDependency GetDefaultTemplate()
        {
            var template = default(Template);
            CreateDefaultTemplate(ref template);
            // Identity 0 and skipValidation: true keep the template out of validation. Its null
            // ResolvedAssemblyFile makes the template itself unrestored.
            return new PlatformDependency(0, template.SerializedId, template.MergeId, template.TouchCount, template.Attributes, template.Location, template.Bounds, template.OriginalLocation, template.IsForward, template.IsFriend, template.ResolvedAssemblyFile, skipValidation: true);
        }
        /// <summary>
        /// One template per class, built once at type initialization; both factories start from it.
        /// The attribute hides it from debugger variable views.
        /// </summary>
        [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
        private static readonly PlatformDependency DefaultInstance = PlatformDependency.GetDefaultTemplate();
        /// <summary>
        /// Validates this object's property values.
        /// </summary>
        void Validate()
        {
            // Runs for every instance built with skipValidation false, which in this class is
            // every instance except the template.
            EnsureSerializedId();
        }


        /// <summary>Returns a new Immutable instance of the <see cref="PlatformDependency"/> class that contains the specified values.</summary>
        private PlatformDependency WithFactory(Optional<string> serializedId = default(Optional<string>), Optional<uint> mergeId = default(Optional<uint>), Optional<uint> touchCount = default(Optional<uint>), Optional<ImmutableArray<AttributeData>> attributes = default(Optional<ImmutableArray<AttributeData>>), Optional<string> location = default(Optional<string>), Optional<Rectangle2> bounds = default(Optional<Rectangle2>), Optional<string> originalLocation = default(Optional<string>), Optional<bool> isForward = default(Optional<bool>), Optional<bool> isFriend = default(Optional<bool>), Optional<string> resolvedAssemblyFile = default(Optional<string>), Optional<uint> identity = default(Optional<uint>)
)
        {
            // Only defined Optionals that differ from the current values count. The resolved path
            // uses ordinal string inequality. Attributes use ImmutableArray's !=, which checks for
            // the same underlying array, so equal contents in a new array still count as a change.
            if ((identity.IsDefined && identity.Value != this.Identity) || (serializedId.IsDefined && serializedId.Value != this.SerializedId) || (mergeId.IsDefined && mergeId.Value != this.MergeId) || (touchCount.IsDefined && touchCount.Value != this.TouchCount) || (attributes.IsDefined && attributes.Value != this.Attributes) || (location.IsDefined && location.Value != this.Location) || (bounds.IsDefined && bounds.Value != this.Bounds) || (originalLocation.IsDefined && originalLocation.Value != this.OriginalLocation) || (isForward.IsDefined && isForward.Value != this.IsForward) || (isFriend.IsDefined && isFriend.Value != this.IsFriend) || (resolvedAssemblyFile.IsDefined && resolvedAssemblyFile.Value != this.ResolvedAssemblyFile)
)
            {
                // Undefined arguments copy the current values, so only the given properties
                // change, and the copy is validated.
                return new PlatformDependency(identity.GetValueOrDefault(this.Identity), serializedId.GetValueOrDefault(this.SerializedId), mergeId.GetValueOrDefault(this.MergeId), touchCount.GetValueOrDefault(this.TouchCount), attributes.GetValueOrDefault(this.Attributes), location.GetValueOrDefault(this.Location), bounds.GetValueOrDefault(this.Bounds), originalLocation.GetValueOrDefault(this.OriginalLocation), isForward.GetValueOrDefault(this.IsForward), isFriend.GetValueOrDefault(this.IsFriend), resolvedAssemblyFile.GetValueOrDefault(this.ResolvedAssemblyFile), skipValidation: false);
            }

            // A no-op edit returns this same object; for example, With(resolvedAssemblyFile:
            // ResolvedAssemblyFile) changes nothing and keeps the reference.
            return this;
        }
    }
}
