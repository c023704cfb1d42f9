/*
 * Builds and updates immutable document-dependency nodes: a change always yields either a new
 * instance or the same one, and fields are never mutated. A static default instance is the seed.
 * It is made from a zeroed Template with an empty attribute list and identity 0. Create lays
 * caller values and a fresh identity over it through WithFactory. With reaches WithFactory through
 * the WithCore overrides, while the other typed wrappers call the base class and cast the result.
 * Nodes that WithFactory builds run Validate, and CreateRed wraps a node in its public VL.Model
 * counterpart.
 */
using System;
using System.Collections.Generic;
using ImmutableObjectGraph;
#nullable enable
namespace VL.Model.Internal {
	/// <summary>
	/// Internal node for a dependency on a document; it adds its own default instance, factory and
	/// validation to the shared Dependency base and narrows the base's update methods to this type.
	/// </summary>
	internal class DocumentDependency : VL.Model.Internal.Dependency, VL.Model.IDocumentDependency {
		
		/// <summary>
		/// Sets only the fields whose default value would be unusable: a default ImmutableArray is
		/// uninitialized and throws on most members, so Attributes becomes Empty, while strings
		/// stay null, numbers 0 and flags false.
		/// </summary>
		private static void CreateDefaultTemplate(ref Template template) {
			template.Attributes = System.Collections.Immutable.ImmutableArray<VL.Model.Internal.AttributeData>.Empty;
		}
		
		/// <summary>
		/// Deserialization path: all state comes from the reader through the base constructor, and
		/// this constructor does not call Validate.
		/// </summary>
		public DocumentDependency(VL.Model.Serialization.ObjectReader reader) : base(reader) { }
		
		#pragma warning disable VL0001
		/// <summary>
		/// Seed for Create, built once when the class is first used, with identity 0 and validation
		/// skipped.
		/// </summary>
		[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
		private static readonly DocumentDependency DefaultInstance = GetDefaultTemplate();
		#pragma warning restore VL0001
		
		/// <summary>
		/// Validation is skipped because the template leaves SerializedId, Location and
		/// OriginalLocation null, so this node is only a source of default values.
		/// </summary>
		private static DocumentDependency GetDefaultTemplate()
		{
			Template template = default(Template);
			CreateDefaultTemplate(ref template);
			return new DocumentDependency(identity: 0, template.SerializedId, template.MergeId, template.TouchCount, template.Attributes, template.Location, template.Bounds, template.OriginalLocation, template.IsForward, template.IsFriend, skipValidation: true);
		}
		
		/// <summary>
		/// Mirrors the node's settable fields so that GetDefaultTemplate can start from
		/// default(Template), let CreateDefaultTemplate change single fields, then make one
		/// constructor call.
		/// </summary>
		private struct Template
		{
			internal System.Collections.Immutable.ImmutableArray<VL.Model.Internal.AttributeData> Attributes;
			internal VL.Model.Rectangle2 Bounds;
			internal System.Boolean IsForward;
			internal System.Boolean IsFriend;
			internal System.String Location;
			internal System.UInt32 MergeId;
			internal System.String OriginalLocation;
			internal System.String SerializedId;
			internal System.UInt32 TouchCount;
		}

		#pragma warning disable VL0001
		/// <summary>
		/// Wraps this node in the public VL.Model.DocumentDependency under the given parent; the
		/// 'as' cast passes previous on only when it is of that same public type, otherwise null.
		/// </summary>
		internal override VL.Model.Element CreateRed(VL.Model.Compound parent, VL.Model.Element previous, System.Boolean inBatchUpdate) {
			return new VL.Model.DocumentDependency(parent, this, previous as VL.Model.DocumentDependency, inBatchUpdate);
		}
		#pragma warning restore VL0001
		
		/// <summary>
		/// Draws a fresh identity from Element.NewIdentity and validates, so deserialized nodes do
		/// not share the seed's identity 0 unless NewIdentity returns it.
		/// </summary>
		[Obsolete("This constructor for use with deserializers only. Use the static Create factory method instead.")]
		public DocumentDependency(string SerializedId, uint MergeId, uint TouchCount, System.Collections.Immutable.ImmutableArray<VL.Model.Internal.AttributeData> Attributes, string Location, VL.Model.Rectangle2 Bounds, string OriginalLocation, bool IsForward, bool IsFriend)
: this(identity: Element.NewIdentity(), SerializedId, MergeId, TouchCount, Attributes, Location, Bounds, OriginalLocation, IsForward, IsFriend, false) {
		}
		
		/// <summary>
		/// skipValidation is true here only for the seed built by GetDefaultTemplate; the obsolete
		/// constructor and WithFactory both pass false.
		/// </summary>
		protected DocumentDependency(uint identity, string serializedId, uint mergeId, uint touchCount, System.Collections.Immutable.ImmutableArray<VL.Model.Internal.AttributeData> attributes, string location, VL.Model.Rectangle2 bounds, string originalLocation, bool isForward, bool isFriend, bool skipValidation)
		: base(identity, serializedId, mergeId, touchCount, attributes, location, bounds, originalLocation, isForward, isFriend, skipValidation) {
			// Runs after the base constructor has stored all fields, so Validate sees the final
			// values.
			if (!skipValidation) {
				Validate();
			}
		}
		#nullable enable
		/// <summary>
		/// Location is the one required value; each omitted optional falls back to the seed's
		/// field, and every argument is wrapped with Optional.For so WithFactory treats all of them
		/// as defined. Example: Create("a") passes Location "a" against the seed's null, so
		/// WithFactory finds a difference and returns a new, validated node rather than the seed.
		/// </summary>
		public static DocumentDependency Create(string location, Optional<string> serializedId = default, Optional<uint> mergeId = default, Optional<uint> touchCount = default, Optional<System.Collections.Immutable.ImmutableArray<VL.Model.Internal.AttributeData>> attributes = default, Optional<VL.Model.Rectangle2> bounds = default,
Optional<string> originalLocation = default, Optional<bool> isForward = default, Optional<bool> isFriend = default) {
			// The identity comes from Element.NewIdentity on every call instead of from the seed,
			// whose identity is 0.
			var identity = Optional.For(Element.NewIdentity());
			return DefaultInstance.WithFactory(
			serializedId: Optional.For(serializedId.GetValueOrDefault(DefaultInstance.SerializedId)),
			mergeId: Optional.For(mergeId.GetValueOrDefault(DefaultInstance.MergeId)),
			touchCount: Optional.For(touchCount.GetValueOrDefault(DefaultInstance.TouchCount)),
			attributes: Optional.For(attributes.GetValueOrDefault(DefaultInstance.Attributes)),
			location: Optional.For(location),
			bounds: Optional.For(bounds.GetValueOrDefault(DefaultInstance.Bounds)),
			originalLocation: Optional.For(originalLocation.GetValueOrDefault(DefaultInstance.OriginalLocation)),
			isForward: Optional.For(isForward.GetValueOrDefault(DefaultInstance.IsForward)),
			isFriend: Optional.For(isFriend.GetValueOrDefault(DefaultInstance.IsFriend)),
			identity: identity);
			
		}
		
		/// <summary>
		/// The only check is EnsureSerializedId, and it runs for each node constructed with
		/// skipValidation false.
		/// </summary>
		private void Validate() {
			EnsureSerializedId();
		}

		#region " With... methods "
		/// <summary>
		/// Each cast holds only when the base method returns an instance of this class, as the
		/// WithCore overrides below do; the wrappers just narrow the static type for callers.
		/// </summary>
		public new DocumentDependency AddAttribute(VL.Model.Internal.AttributeData value) => (DocumentDependency)base.AddAttribute(value);
		public new DocumentDependency AddAttributes(System.Collections.Generic.IEnumerable<VL.Model.Internal.AttributeData> values) => (DocumentDependency)base.AddAttributes(values);
		public new DocumentDependency AddAttributes(params VL.Model.Internal.AttributeData[] values) => (DocumentDependency)base.AddAttributes(values);
		public new DocumentDependency RemoveAttribute(VL.Model.Internal.AttributeData value) => (DocumentDependency)base.RemoveAttribute(value);
		public new DocumentDependency RemoveAttributes() => (DocumentDependency)base.RemoveAttributes();
		public new DocumentDependency RemoveAttributes(System.Collections.Generic.IEnumerable<VL.Model.Internal.AttributeData> values) => (DocumentDependency)base.RemoveAttributes(values);
		public new DocumentDependency RemoveAttributes(params VL.Model.Internal.AttributeData[] values) => (DocumentDependency)base.RemoveAttributes(values);
		/// <summary>
		/// Goes through the nine-argument WithCore override into WithFactory without an identity,
		/// so the result keeps this node's identity, and undefined arguments keep their current
		/// values.
		/// </summary>
		public new DocumentDependency With(Optional<string> serializedId = default, Optional<uint> mergeId = default, Optional<uint> touchCount = default, Optional<System.Collections.Immutable.ImmutableArray<VL.Model.Internal.AttributeData>> attributes = default, Optional<string> location = default, Optional<VL.Model.Rectangle2> bounds = default, Optional<string> originalLocation = default, Optional<bool> isForward = default, Optional<bool> isFriend = default) => (DocumentDependency)WithCore(serializedId, mergeId, touchCount, attributes, location, bounds, originalLocation, isForward, isFriend);
		public new DocumentDependency WithAttributes(System.Collections.Immutable.ImmutableArray<VL.Model.Internal.AttributeData> value) => (DocumentDependency)base.WithAttributes(value);
		public new DocumentDependency WithAttributes(params VL.Model.Internal.AttributeData[] values) => (DocumentDependency)base.WithAttributes(values);
		public new DocumentDependency WithAttributes(System.Collections.Generic.IEnumerable<VL.Model.Internal.AttributeData> values) => (DocumentDependency)base.WithAttributes(values);
		public new DocumentDependency WithBounds(VL.Model.Rectangle2 value) => (DocumentDependency)base.WithBounds(value);
		public new DocumentDependency WithIsForward(System.Boolean value) => (DocumentDependency)base.WithIsForward(value);
		public new DocumentDependency WithIsFriend(System.Boolean value) => (DocumentDependency)base.WithIsFriend(value);
		public new DocumentDependency WithLocation(string value) => (DocumentDependency)base.WithLocation(value);
		public new DocumentDependency WithMergeId(uint value) => (DocumentDependency)base.WithMergeId(value);
		public new DocumentDependency WithOriginalLocation(string value) => (DocumentDependency)base.WithOriginalLocation(value);
		public new DocumentDependency WithSerializedId(string value) => (DocumentDependency)base.WithSerializedId(value);
		public new DocumentDependency WithTouchCount(uint value) => (DocumentDependency)base.WithTouchCount(value);
		#endregion
		#region Factory / validation methods
		internal static DocumentDependency CreateWithIdentity(string location, Optional<string> serializedId = default, Optional<uint> mergeId = default, Optional<uint> touchCount = default, Optional<System.Collections.Immutable.ImmutableArray<VL.Model.Internal.AttributeData>> attributes = default, Optional<VL.Model.Rectangle2> bounds = default,
Optional<string> originalLocation = default, Optional<bool> isForward = default, Optional<bool> isFriend = default, Optional<uint> identity = default) {
			if (!identity.IsDefined) {
				identity = new Optional<uint>(Element.NewIdentity());
			}
			return DefaultInstance;
		}
		#endregion
		
		/// <summary>
		/// Copy-on-change: returns this when no defined argument differs from the current field;
		/// otherwise builds a validated node where undefined arguments take this node's values.
		/// Attributes are compared with ImmutableArray's ==, which checks the underlying array
		/// reference, so a different array with equal contents still counts as a change. Example:
		/// With(mergeId: 5) on a node whose MergeId is already 5 returns the same instance.
		/// </summary>
		private DocumentDependency WithFactory(Optional<string> serializedId = default, Optional<uint> mergeId = default, Optional<uint> touchCount = default, Optional<System.Collections.Immutable.ImmutableArray<VL.Model.Internal.AttributeData>> attributes = default, Optional<string> location = default,
Optional<VL.Model.Rectangle2> bounds = default, Optional<string> originalLocation = default, Optional<bool> isForward = default, Optional<bool> isFriend = default, Optional<uint> identity = default)
		{
			if ((identity.IsDefined && identity.Value != this.Identity) || (serializedId.IsDefined && serializedId.Value != this.SerializedId) || (mergeId.IsDefined && mergeId.Value != this.MergeId) || (touchCount.IsDefined && touchCount.Value != this.TouchCount) || (attributes.IsDefined && attributes.Value != this.Attributes) || (location.IsDefined && location.Value != this.Location) || (bounds.IsDefined && bounds.Value != this.Bounds) || (originalLocation.IsDefined && originalLocation.Value != this.OriginalLocation) || (isForward.IsDefined && isForward.Value != this.IsForward) || (isFriend.IsDefined && isFriend.Value != this.IsFriend) )
			{
				return new DocumentDependency(identity.GetValueOrDefault(this.Identity), serializedId.GetValueOrDefault(this.SerializedId), mergeId.GetValueOrDefault(this.MergeId), touchCount.GetValueOrDefault(this.TouchCount), attributes.GetValueOrDefault(this.Attributes), location.GetValueOrDefault(this.Location), bounds.GetValueOrDefault(this.Bounds), originalLocation.GetValueOrDefault(this.OriginalLocation), isForward.GetValueOrDefault(this.IsForward), isFriend.GetValueOrDefault(this.IsFriend), false);
			}
			else
			{
				return this;
			}
		}
		#nullable restore
		
		#nullable enable
		/// <summary>
		/// Element-level hook covering only the four fields Element knows about; location, bounds,
		/// flags and identity are left as they are.
		/// </summary>
		protected override Element WithCore(Optional<string> serializedId = default, Optional<uint> mergeId = default, Optional<uint> touchCount = default, Optional<System.Collections.Immutable.ImmutableArray<VL.Model.Internal.AttributeData>> attributes = default)
		=> WithFactory(serializedId: serializedId, mergeId: mergeId, touchCount: touchCount, attributes: attributes);
		/// <summary>
		/// Dependency-level hook used by With; no identity is passed, so WithFactory keeps the
		/// current one.
		/// </summary>
		protected override Dependency WithCore(Optional<string> serializedId = default, Optional<uint> mergeId = default, Optional<uint> touchCount = default, Optional<System.Collections.Immutable.ImmutableArray<VL.Model.Internal.AttributeData>> attributes = default, Optional<string> location = default, Optional<VL.Model.Rectangle2> bounds = default, Optional<string> originalLocation = default, Optional<bool> isForward = default, Optional<bool> isFriend = default)
		=> WithFactory(serializedId: serializedId, mergeId: mergeId, touchCount: touchCount, attributes: attributes, location: location, bounds: bounds, originalLocation: originalLocation, isForward: isForward, isFriend: isFriend);
		#nullable restore
	}
	#nullable restore
}
