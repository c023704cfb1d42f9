/*
 * Builds and updates immutable project-dependency nodes, where every change returns a new instance
 * or the unchanged one. A default instance with identity 0 and an empty attribute list is made
 * from a zeroed Template. It seeds Create, which overlays caller values and a fresh identity
 * through WithFactory. With and both WithCore overrides reach WithFactory, which constructs a node
 * only when a supplied value differs from the current one, and the typed Add, Remove and With
 * wrappers call the base class and cast. CreateRed wraps a node in its public VL.Model
 * counterpart.
 */
using System;
using System.Collections.Generic;
using ImmutableObjectGraph;
#nullable enable
namespace VL.Model.Internal {
	/// <summary>
	/// Internal node for a dependency on a project; it has the same default instance, factory and
	/// copy-on-change logic as the document variant, but no Validate method of its own.
	/// </summary>
	internal class ProjectDependency : VL.Model.Internal.Dependency, VL.Model.IProjectDependency {
		
		/// <summary>
		/// A default ImmutableArray is uninitialized and throws on most members, so Attributes is
		/// set to Empty; every other template field keeps its zero value (null strings, 0, false).
		/// </summary>
		private static void CreateDefaultTemplate(ref Template template) {
			template.Attributes = System.Collections.Immutable.ImmutableArray<VL.Model.Internal.AttributeData>.Empty;
		}
		
		/// <summary>
		/// Builds the node from serialized data; all fields are read by the base constructor.
		/// </summary>
		public ProjectDependency(VL.Model.Serialization.ObjectReader reader) : base(reader) { }
		
		#pragma warning disable VL0001
		/// <summary>
		/// Seed for Create, created once with identity 0 and skipValidation true.
		/// </summary>
		[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
		private static readonly ProjectDependency DefaultInstance = GetDefaultTemplate();
		#pragma warning restore VL0001
		
		/// <summary>
		/// Starts from default(Template), applies CreateDefaultTemplate, then passes each field to
		/// the protected constructor with identity 0.
		/// </summary>
		private static ProjectDependency GetDefaultTemplate()
		{
			Template template = default(Template);
			CreateDefaultTemplate(ref template);
			return new ProjectDependency(identity: 0, template.SerializedId, template.MergeId, template.TouchCount, template.Attributes, template.Location, template.Bounds, template.OriginalLocation, template.IsForward, template.IsFriend, skipValidation: true);
		}
		
		/// <summary>
		/// Holds one slot per settable field so the defaults can be adjusted field by field before
		/// the single constructor call in GetDefaultTemplate.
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
		/// Creates the public VL.Model.ProjectDependency for this node; previous is handed over
		/// only when 'as' finds it is that public type, otherwise null.
		/// </summary>
		internal override VL.Model.Element CreateRed(VL.Model.Compound parent, VL.Model.Element previous, System.Boolean inBatchUpdate) {
			return new VL.Model.ProjectDependency(parent, this, previous as VL.Model.ProjectDependency, inBatchUpdate);
		}
		#pragma warning restore VL0001
		
		/// <summary>
		/// Gives each deserialized node a new identity from Element.NewIdentity and passes
		/// skipValidation false.
		/// </summary>
		[Obsolete("This constructor for use with deserializers only. Use the static Create factory method instead.")]
		public ProjectDependency(string SerializedId, uint MergeId, uint TouchCount, System.Collections.Immutable.ImmutableArray<VL.Model.Internal.AttributeData> Attributes, string Location, VL.Model.Rectangle2 Bounds, string OriginalLocation, bool IsForward, bool IsFriend)
: this(identity: Element.NewIdentity(), SerializedId, MergeId, TouchCount, Attributes, Location, Bounds, OriginalLocation, IsForward, IsFriend, false) {
		}
		
		/// <summary>
		/// Forwards every value, skipValidation included, to the base constructor; this class adds
		/// no checks of its own.
		/// </summary>
		protected ProjectDependency(uint identity, string serializedId, uint mergeId, uint touchCount, System.Collections.Immutable.ImmutableArray<VL.Model.Internal.AttributeData> attributes, string location, VL.Model.Rectangle2 bounds, string originalLocation, bool isForward, bool isFriend, bool skipValidation)
		: base(identity, serializedId, mergeId, touchCount, attributes, location, bounds, originalLocation, isForward, isFriend, skipValidation) {
			
		}
		#nullable enable
		/// <summary>
		/// Only location must be given; each missing optional takes the seed's value, and
		/// Optional.For marks every argument as defined before WithFactory compares them. Example:
		/// Create("p") sets Location "p" against the seed's null, so a new node is returned instead
		/// of the seed.
		/// </summary>
		public static ProjectDependency Create(string location, Optional<string> serializedId = default, Optional<uint> mergeId = default, Optional<uint> touchCount = default, Optional<System.Collections.Immutable.ImmutableArray<VL.Model.Internal.AttributeData>> attributes = default, Optional<VL.Model.Rectangle2> bounds = default,
Optional<string> originalLocation = default, Optional<bool> isForward = default, Optional<bool> isFriend = default) {
			// Each call takes its identity from Element.NewIdentity instead of copying the seed's
			// identity 0.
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
		
		#region " With... methods "
		/// <summary>
		/// These wrappers only narrow the static type; each cast holds only while the base method
		/// yields an instance of this class, as the WithCore overrides here do.
		/// </summary>
		public new ProjectDependency AddAttribute(VL.Model.Internal.AttributeData value) => (ProjectDependency)base.AddAttribute(value);
		public new ProjectDependency AddAttributes(System.Collections.Generic.IEnumerable<VL.Model.Internal.AttributeData> values) => (ProjectDependency)base.AddAttributes(values);
		public new ProjectDependency AddAttributes(params VL.Model.Internal.AttributeData[] values) => (ProjectDependency)base.AddAttributes(values);
		public new ProjectDependency RemoveAttribute(VL.Model.Internal.AttributeData value) => (ProjectDependency)base.RemoveAttribute(value);
		public new ProjectDependency RemoveAttributes() => (ProjectDependency)base.RemoveAttributes();
		public new ProjectDependency RemoveAttributes(System.Collections.Generic.IEnumerable<VL.Model.Internal.AttributeData> values) => (ProjectDependency)base.RemoveAttributes(values);
		public new ProjectDependency RemoveAttributes(params VL.Model.Internal.AttributeData[] values) => (ProjectDependency)base.RemoveAttributes(values);
		/// <summary>
		/// Calls the nine-argument WithCore override, which leaves identity undefined, so the
		/// current identity is kept and every undefined argument keeps its current value.
		/// </summary>
		public new ProjectDependency With(Optional<string> serializedId = default, Optional<uint> mergeId = default, Optional<uint> touchCount = default, Optional<System.Collections.Immutable.ImmutableArray<VL.Model.Internal.AttributeData>> attributes = default, Optional<string> location = default, Optional<VL.Model.Rectangle2> bounds = default, Optional<string> originalLocation = default, Optional<bool> isForward = default, Optional<bool> isFriend = default) => (ProjectDependency)WithCore(serializedId, mergeId, touchCount, attributes, location, bounds, originalLocation, isForward, isFriend);
		public new ProjectDependency WithAttributes(System.Collections.Immutable.ImmutableArray<VL.Model.Internal.AttributeData> value) => (ProjectDependency)base.WithAttributes(value);
		public new ProjectDependency WithAttributes(params VL.Model.Internal.AttributeData[] values) => (ProjectDependency)base.WithAttributes(values);
		public new ProjectDependency WithAttributes(System.Collections.Generic.IEnumerable<VL.Model.Internal.AttributeData> values) => (ProjectDependency)base.WithAttributes(values);
		public new ProjectDependency WithBounds(VL.Model.Rectangle2 value) => (ProjectDependency)base.WithBounds(value);
		public new ProjectDependency WithIsForward(System.Boolean value) => (ProjectDependency)base.WithIsForward(value);
		public new ProjectDependency WithIsFriend(System.Boolean value) => (ProjectDependency)base.WithIsFriend(value);
		public new ProjectDependency WithLocation(string value) => (ProjectDependency)base.WithLocation(value);
		public new ProjectDependency WithMergeId(uint value) => (ProjectDependency)base.WithMergeId(value);
		public new ProjectDependency WithOriginalLocation(string value) => (ProjectDependency)base.WithOriginalLocation(value);
		public new ProjectDependency WithSerializedId(string value) => (ProjectDependency)base.WithSerializedId(value);
		public new ProjectDependency WithTouchCount(uint value) => (ProjectDependency)base.WithTouchCount(value);
		#endregion
		#region Factory / validation methods
		internal static ProjectDependency CreateWithIdentity(string location, Optional<string> serializedId = default, Optional<uint> mergeId = default, Optional<uint> touchCount = default, Optional<System.Collections.Immutable.ImmutableArray<VL.Model.Internal.AttributeData>> attributes = default, Optional<VL.Model.Rectangle2> bounds = default,
Optional<string> originalLocation = default, Optional<bool> isForward = default, Optional<bool> isFriend = default, Optional<uint> identity = default) {
			if (!identity.IsDefined) {
				identity = new Optional<uint>(Element.NewIdentity());
			}
			return DefaultInstance;
		}
		#endregion
		
		/// <summary>
		/// Returns this when each defined argument equals the current field, else a new node whose
		/// undefined fields come from this one. Attributes use ImmutableArray's reference-based ==,
		/// so an equal-content array built separately still forces a copy. Example: With(isFriend:
		/// true) on a node that already has IsFriend true returns the same instance.
		/// </summary>
		private ProjectDependency WithFactory(Optional<string> serializedId = default, Optional<uint> mergeId = default, Optional<uint> touchCount = default, Optional<System.Collections.Immutable.ImmutableArray<VL.Model.Internal.AttributeData>> attributes = default, Optional<string> location = default,
Optional<VL.Model.Rectangle2> bounds = default, Optional<string> originalLocation = default, Optional<bool> isForward = default, Optional<bool> isFriend = default, Optional<uint> identity = default)
		{
			
			if ((identity.IsDefined && identity.Value != this.Identity) || (serializedId.IsDefined && serializedId.Value != this.SerializedId) || (mergeId.IsDefined && mergeId.Value != this.MergeId) || (touchCount.IsDefined && touchCount.Value != this.TouchCount) || (attributes.IsDefined && attributes.Value != this.Attributes) || (location.IsDefined && location.Value != this.Location) || (bounds.IsDefined && bounds.Value != this.Bounds) || (originalLocation.IsDefined && originalLocation.Value != this.OriginalLocation) || (isForward.IsDefined && isForward.Value != this.IsForward) || (isFriend.IsDefined && isFriend.Value != this.IsFriend) )
			
			{
				return new ProjectDependency(identity.GetValueOrDefault(this.Identity), serializedId.GetValueOrDefault(this.SerializedId), mergeId.GetValueOrDefault(this.MergeId), touchCount.GetValueOrDefault(this.TouchCount), attributes.GetValueOrDefault(this.Attributes), location.GetValueOrDefault(this.Location), bounds.GetValueOrDefault(this.Bounds), originalLocation.GetValueOrDefault(this.OriginalLocation), isForward.GetValueOrDefault(this.IsForward), isFriend.GetValueOrDefault(this.IsFriend), false);
			}
			else
			{
				return this;
			}
		}
		#nullable restore
		
		#nullable enable
		/// <summary>
		/// Element-level hook that can change only the four Element fields; the dependency-specific
		/// fields and identity stay as they are.
		/// </summary>
		protected override Element WithCore(Optional<string> serializedId = default, Optional<uint> mergeId = default, Optional<uint> touchCount = default, Optional<System.Collections.Immutable.ImmutableArray<VL.Model.Internal.AttributeData>> attributes = default)
		=> WithFactory(serializedId: serializedId, mergeId: mergeId, touchCount: touchCount, attributes: attributes);
		/// <summary>
		/// Used by With; no identity is passed, so WithFactory keeps the current one.
		/// </summary>
		protected override Dependency WithCore(Optional<string> serializedId = default, Optional<uint> mergeId = default, Optional<uint> touchCount = default, Optional<System.Collections.Immutable.ImmutableArray<VL.Model.Internal.AttributeData>> attributes = default, Optional<string> location = default, Optional<VL.Model.Rectangle2> bounds = default, Optional<string> originalLocation = default, Optional<bool> isForward = default, Optional<bool> isFriend = default)
		=> WithFactory(serializedId: serializedId, mergeId: mergeId, touchCount: touchCount, attributes: attributes, location: location, bounds: bounds, originalLocation: originalLocation, isForward: isForward, isFriend: isFriend);
		#nullable restore
	}
	#nullable restore
}
