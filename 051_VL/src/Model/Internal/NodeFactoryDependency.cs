/*
 * Defines the immutable internal model element for a node-factory dependency. It is a Dependency
 * whose location is never handled as a file path. Instances come from the deserializer
 * constructor, from the Create and CreateWithIdentity factories, or from the With-style edits. The
 * factories and the With overloads defined here all end in the private WithFactory, which starts
 * either from a shared default template or from the current instance. WithFactory returns the same
 * object when no supplied value differs; otherwise it builds a validated copy, and identity
 * changes only when a caller passes a new one. CreateRed wraps an instance, together with its
 * parent compound, in the public VL.Model.NodeFactoryDependency.
 */
using System;
using System.Collections.Immutable;
using System.Runtime.CompilerServices;
using VL.Model.Serialization;
using ImmutableObjectGraph;

namespace VL.Model.Internal
{
    /// <summary>
    /// Adds no stored state beyond Dependency. Most members only re-type Dependency results as
    /// NodeFactoryDependency, so callers can chain edits without casting.
    /// </summary>
    internal class NodeFactoryDependency : Dependency, INodeFactoryDependency, IDependency, IElement
    {
        public NodeFactoryDependency(ObjectReader reader) : base(reader)
        {
        }

        /// <summary>
        /// Builds the public wrapper for this immutable instance. The as-cast passes previous only
        /// when it is already a VL.Model.NodeFactoryDependency; if the previous element was of
        /// another type, the wrapper receives null.
        /// </summary>
        internal override VL.Model.Element CreateRed(VL.Model.Compound parent, VL.Model.Element previous, bool inBatchUpdate)
        {
            return new VL.Model.NodeFactoryDependency(parent, this, previous as VL.Model.NodeFactoryDependency, inBatchUpdate);
        }

        /// <summary>
        /// Fixed to false for this class, so whatever the Dependency base does for a location that
        /// may be a file path is switched off here.
        /// </summary>
        protected override bool LocationCanBeAFilePath => false;

        /// <summary>
        /// This constructor is for use with deserializers only. Use the static Create factory method instead.
        /// </summary>
        [global::System.ObsoleteAttribute("This constructor for use with deserializers only. Use the static Create factory method instead.")]
        public NodeFactoryDependency(string SerializedId, uint MergeId, uint TouchCount, System.Collections.Immutable.ImmutableArray<AttributeData> Attributes, string Location, Rectangle2 Bounds, string OriginalLocation, bool IsForward, bool IsFriend)
            : this(Element.NewIdentity(), SerializedId, MergeId, TouchCount, Attributes, Location, Bounds, OriginalLocation, IsForward, IsFriend, false)
        {
        }
        /// <summary>
        /// Every construction path ends here, with identity passed explicitly so that edits can
        /// keep it. Within this class, skipValidation is true only for the default template.
        /// </summary>
        protected NodeFactoryDependency(uint identity, string serializedId, uint mergeId, uint touchCount, System.Collections.Immutable.ImmutableArray<AttributeData> attributes, string location, Rectangle2 bounds, string originalLocation, bool isForward, bool isFriend, bool skipValidation) 
            : base(identity, serializedId, mergeId, touchCount, attributes, location, bounds, originalLocation, isForward, isFriend, skipValidation)
        {
            // Validation runs after the base constructor has received every value, so
            // EnsureSerializedId works on the final state of the new instance.
            if (!skipValidation)
                this.Validate();
        }

        /// <summary>
        /// Creates a new Immutable instance of the <see cref="NodeFactoryDependency"/> class.
        /// </summary>
        public static NodeFactoryDependency Create(
            string location,
            Optional<string> serializedId = default(Optional<string>),
            Optional<uint> mergeId = default(Optional<uint>),
            Optional<uint> touchCount = default(Optional<uint>),
            Optional<ImmutableArray<AttributeData>> attributes = default(Optional<ImmutableArray<AttributeData>>),
            Optional<Rectangle2> bounds = default(Optional<Rectangle2>),
            Optional<string> originalLocation = default(Optional<string>),
            Optional<bool> isForward = default(Optional<bool>),
            Optional<bool> isFriend = default(Optional<bool>)
)
        {
            // The template carries identity 0. As long as NewIdentity returns something else,
            // WithFactory sees a changed identity and builds a new instance instead of handing
            // back the shared DefaultInstance.
            var identity = Element.NewIdentity();
            // Each omitted Optional falls back to the template's value. For example, Create("x")
            // gives location "x", empty Attributes, zero MergeId and TouchCount, default Bounds,
            // and false IsForward and IsFriend.
            var instance = DefaultInstance.WithFactory(
                serializedId.GetValueOrDefault(DefaultInstance.SerializedId),
                mergeId.GetValueOrDefault(DefaultInstance.MergeId),
                touchCount.GetValueOrDefault(DefaultInstance.TouchCount),
                attributes.GetValueOrDefault(DefaultInstance.Attributes),
                location, // No default for location. Please provide a value.
                bounds.GetValueOrDefault(DefaultInstance.Bounds),
                originalLocation.GetValueOrDefault(DefaultInstance.OriginalLocation),
                isForward.GetValueOrDefault(DefaultInstance.IsForward),
                isFriend.GetValueOrDefault(DefaultInstance.IsFriend), identity
);
            return instance;
        }


        /// <summary>
        /// The typed Add, Remove and With overloads below delegate to Dependency and cast back.
        /// Each cast holds only if the base returns an instance of this class, such as one built by
        /// the WithCore overrides further down.
        /// </summary>
        public new NodeFactoryDependency AddAttribute(AttributeData value)
        {
            return (NodeFactoryDependency)base.AddAttribute(value);
        }

        public new NodeFactoryDependency AddAttributes(params AttributeData[] values)
        {
            return (NodeFactoryDependency)base.AddAttributes(values);
        }

        public new NodeFactoryDependency AddAttributes(System.Collections.Generic.IEnumerable<AttributeData> values)
        {
            return (NodeFactoryDependency)base.AddAttributes(values);
        }

        public new NodeFactoryDependency RemoveAttribute(AttributeData value)
        {
            return (NodeFactoryDependency)base.RemoveAttribute(value);
        }

        public new NodeFactoryDependency RemoveAttributes()
        {
            return (NodeFactoryDependency)base.RemoveAttributes();
        }

        public new NodeFactoryDependency RemoveAttributes(params AttributeData[] values)
        {
            return (NodeFactoryDependency)base.RemoveAttributes(values);
        }

        public new NodeFactoryDependency RemoveAttributes(System.Collections.Generic.IEnumerable<AttributeData> values)
        {
            return (NodeFactoryDependency)base.RemoveAttributes(values);
        }

        /// <summary>
        /// Creates a new Immutable instance of the <see cref="NodeFactoryDependency"/> class.
        /// </summary>
        public NodeFactoryDependency With(
            Optional<string> serializedId = default(Optional<string>),
            Optional<uint> mergeId = default(Optional<uint>),
            Optional<uint> touchCount = default(Optional<uint>),
            Optional<ImmutableArray<AttributeData>> attributes = default(Optional<ImmutableArray<AttributeData>>),
            Optional<string> location = default(Optional<string>),
            Optional<Rectangle2> bounds = default(Optional<Rectangle2>),
            Optional<string> originalLocation = default(Optional<string>),
            Optional<bool> isForward = default(Optional<bool>),
            Optional<bool> isFriend = default(Optional<bool>)
)
        {
            // Goes through the nine-argument WithCore, which leaves identity unset, so the result
            // keeps this element's identity. If every given value equals the current one, the same
            // object comes back.
            return (NodeFactoryDependency)this.WithCore(serializedId, mergeId, touchCount, attributes, location, bounds, originalLocation, isForward, isFriend);
        }

        public new NodeFactoryDependency WithAttributes(System.Collections.Immutable.ImmutableArray<AttributeData> value)
        {
            return (NodeFactoryDependency)base.WithAttributes(value);
        }

        public new NodeFactoryDependency WithAttributes(params AttributeData[] values)
        {
            return (NodeFactoryDependency)base.WithAttributes(values);
        }

        public new NodeFactoryDependency WithAttributes(System.Collections.Generic.IEnumerable<AttributeData> values)
        {
            return (NodeFactoryDependency)base.WithAttributes(values);
        }

        public new NodeFactoryDependency WithBounds(Rectangle2 value)
        {
            return (NodeFactoryDependency)base.WithBounds(value);
        }

        public new NodeFactoryDependency WithIsForward(bool value)
        {
            return (NodeFactoryDependency)base.WithIsForward(value);
        }

        public new NodeFactoryDependency WithIsFriend(bool value)
        {
            return (NodeFactoryDependency)base.WithIsFriend(value);
        }

        public new NodeFactoryDependency WithLocation(string value)
        {
            return (NodeFactoryDependency)base.WithLocation(value);
        }

        public new NodeFactoryDependency WithMergeId(uint value)
        {
            return (NodeFactoryDependency)base.WithMergeId(value);
        }

        public new NodeFactoryDependency WithOriginalLocation(string value)
        {
            return (NodeFactoryDependency)base.WithOriginalLocation(value);
        }

        /// <summary>
        /// AllowNull lets callers pass null here; anything further done with a null SerializedId is
        /// left to the base and to Validate.
        /// </summary>
        public new NodeFactoryDependency WithSerializedId([System.Diagnostics.CodeAnalysis.AllowNull] string value)
        {
            return (NodeFactoryDependency)base.WithSerializedId(value);
        }
        public new NodeFactoryDependency WithTouchCount(uint value)
        {
            return (NodeFactoryDependency)base.WithTouchCount(value);
        }
        /// <summary>
        /// Creates a new Immutable instance of the <see cref="NodeFactoryDependency"/> class.
        /// </summary>
        internal static NodeFactoryDependency CreateWithIdentity(
            string location,
            Optional<string> serializedId = default(Optional<string>),
            Optional<uint> mergeId = default(Optional<uint>),
            Optional<uint> touchCount = default(Optional<uint>),
            Optional<ImmutableArray<AttributeData>> attributes = default(Optional<ImmutableArray<AttributeData>>),
            Optional<Rectangle2> bounds = default(Optional<Rectangle2>),
            Optional<string> originalLocation = default(Optional<string>),
            Optional<bool> isForward = default(Optional<bool>),
            Optional<bool> isFriend = default(Optional<bool>),
            Optional<uint> identity = default(Optional<uint>)
)
        {
            // Unlike Create, this reuses an identity the caller supplies and draws a fresh one
            // only when none is given.
            if (!identity.IsDefined)
                identity = Element.NewIdentity();
            // Omitted values come from the template. Passing identity 0 and a null location with
            // nothing else matches the template in every field, so WithFactory returns
            // DefaultInstance itself.
            var instance = DefaultInstance.WithFactory(
                serializedId.GetValueOrDefault(DefaultInstance.SerializedId),
                mergeId.GetValueOrDefault(DefaultInstance.MergeId),
                touchCount.GetValueOrDefault(DefaultInstance.TouchCount),
                attributes.GetValueOrDefault(DefaultInstance.Attributes),
                location, // No default for location. Please provide a value.
                bounds.GetValueOrDefault(DefaultInstance.Bounds),
                originalLocation.GetValueOrDefault(DefaultInstance.OriginalLocation),
                isForward.GetValueOrDefault(DefaultInstance.IsForward),
                isFriend.GetValueOrDefault(DefaultInstance.IsFriend), identity
);
            return instance;
        }
        /// <summary>
        /// Element-level edits can reach only the four base properties. The Dependency properties
        /// and identity are passed unset, so they are copied from this instance.
        /// </summary>
        protected override Element WithCore(Optional<string> serializedId = default(Optional<string>), Optional<uint> mergeId = default(Optional<uint>), Optional<uint> touchCount = default(Optional<uint>), Optional<ImmutableArray<AttributeData>> attributes = default(Optional<ImmutableArray<AttributeData>>))
        {
            return WithFactory(serializedId, mergeId, touchCount, attributes, default(Optional<string>), default(Optional<Rectangle2>), default(Optional<string>), default(Optional<bool>), default(Optional<bool>), default(Optional<uint>)
);
        }

        /// <summary>
        /// Dependency-level edits, including With above, land here. Identity stays unset, so the
        /// result keeps it.
        /// </summary>
        protected override Dependency WithCore(Optional<string> serializedId = default(Optional<string>), Optional<uint> mergeId = default(Optional<uint>), Optional<uint> touchCount = default(Optional<uint>), Optional<System.Collections.Immutable.ImmutableArray<AttributeData>> attributes = default(Optional<System.Collections.Immutable.ImmutableArray<AttributeData>>), Optional<string> location = default(Optional<string>), Optional<Rectangle2> bounds = default(Optional<Rectangle2>), Optional<string> originalLocation = default(Optional<string>), Optional<bool> isForward = default(Optional<bool>), Optional<bool> isFriend = default(Optional<bool>))
        {
            return WithFactory(serializedId, mergeId, touchCount, attributes, location, bounds, originalLocation, isForward, isFriend, default(Optional<uint>)
);
        }

        /// <summary>
        /// Holds one default per property. Apart from Attributes, every field keeps its C# default:
        /// null strings, 0, false, or a default Rectangle2.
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
        }
        private static void CreateDefaultTemplate(ref Template template)
        {
            // A default ImmutableArray has no backing array and throws when enumerated, so the
            // template uses Empty. Every instance created without attributes inherits that empty
            // array.
            template.Attributes = System.Collections.Immutable.ImmutableArray<AttributeData>.Empty;
        }
        private static NodeFactoryDependency GetDefaultTemplate()
        {
            var template = default(Template);
            CreateDefaultTemplate(ref template);
            // Identity 0 and skipValidation: true keep the template out of validation, since its
            // SerializedId and Location are still null.
            return new NodeFactoryDependency(0, template.SerializedId, template.MergeId, template.TouchCount, template.Attributes, template.Location, template.Bounds, template.OriginalLocation, template.IsForward, template.IsFriend, skipValidation: true);
        }
        /// <summary>
        /// One template per class, built once when the type initializes; both factories start from
        /// it. The attribute hides it from debugger variable views.
        /// </summary>
        [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
        private static readonly NodeFactoryDependency DefaultInstance = NodeFactoryDependency.GetDefaultTemplate();
        /// <summary>
        /// Validates this object's property values.
        /// </summary>
        void Validate()
        {
            // Runs for every instance built with skipValidation false, which in this class is
            // every instance except the template.
            EnsureSerializedId();
        }


        /// <summary>Returns a new Immutable instance of the <see cref="NodeFactoryDependency"/> class that contains the specified values.</summary>
        private NodeFactoryDependency WithFactory(Optional<string> serializedId = default(Optional<string>), Optional<uint> mergeId = default(Optional<uint>), Optional<uint> touchCount = default(Optional<uint>), Optional<ImmutableArray<AttributeData>> attributes = default(Optional<ImmutableArray<AttributeData>>), Optional<string> location = default(Optional<string>), Optional<Rectangle2> bounds = default(Optional<Rectangle2>), Optional<string> originalLocation = default(Optional<string>), Optional<bool> isForward = default(Optional<bool>), Optional<bool> isFriend = default(Optional<bool>), Optional<uint> identity = default(Optional<uint>)
)
        {
            // A property counts as changed only when its Optional is defined and differs;
            // undefined arguments never count. ImmutableArray's != checks whether both sides wrap
            // the same underlying array, so an array rebuilt with equal contents still counts as a
            // change.
            if ((identity.IsDefined && identity.Value != this.Identity) || (serializedId.IsDefined && serializedId.Value != this.SerializedId) || (mergeId.IsDefined && mergeId.Value != this.MergeId) || (touchCount.IsDefined && touchCount.Value != this.TouchCount) || (attributes.IsDefined && attributes.Value != this.Attributes) || (location.IsDefined && location.Value != this.Location) || (bounds.IsDefined && bounds.Value != this.Bounds) || (originalLocation.IsDefined && originalLocation.Value != this.OriginalLocation) || (isForward.IsDefined && isForward.Value != this.IsForward) || (isFriend.IsDefined && isFriend.Value != this.IsFriend)
)
            {
                // Each undefined argument copies the current value, so only the given properties
                // change, and the copy is validated.
                return new NodeFactoryDependency(identity.GetValueOrDefault(this.Identity), serializedId.GetValueOrDefault(this.SerializedId), mergeId.GetValueOrDefault(this.MergeId), touchCount.GetValueOrDefault(this.TouchCount), attributes.GetValueOrDefault(this.Attributes), location.GetValueOrDefault(this.Location), bounds.GetValueOrDefault(this.Bounds), originalLocation.GetValueOrDefault(this.OriginalLocation), isForward.GetValueOrDefault(this.IsForward), isFriend.GetValueOrDefault(this.IsFriend), skipValidation: false);
            }

            // A no-op edit keeps reference equality; for example, With(isFriend: IsFriend) returns
            // this same object.
            return this;
        }
    }
}
