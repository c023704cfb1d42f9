/*
 * Immutable Pad node whose state lives only in readonly fields; every change yields either a new
 * Pad or the same instance when nothing differs. The typed With*, Add*, Remove* and Set* helpers
 * funnel into With, then WithCore, then WithFactory, which compares each supplied Optional with
 * the current value and builds a copy that keeps Identity only when something is new. Create and
 * CreateWithIdentity start from a static DefaultInstance built from a zeroed Template whose
 * collections are set to empty. DiffProperties maps differing fields onto ElementChangedProperties
 * flags.
 */
#pragma warning disable CS0108, IDE1006

namespace VL.Model.Internal {
	using System;
	using System.Collections.Generic;
	using System.Collections.Immutable;
	using System.Diagnostics;
	using System.Runtime.CompilerServices;
	using ImmutableObjectGraph;
	
	internal partial class Pad : DataHub, IPad {
		private readonly SlotId slotId;
		private readonly Rectangle2 bounds;
		private readonly Boolean showValueBox;
		/// <summary>
		/// Kept non-null by the default template, so Add, SetItem and Remove in the setting helpers
		/// always have a dictionary to act on.
		/// </summary>
		private readonly System.Collections.Immutable.ImmutableDictionary<String, object> valueBoxSettings;
		private readonly VL.Model.CompileTimeValue value;
		private readonly Boolean isIOBox;
		/// <summary>
		/// Null means no explicit bounds; on deserialization it is set equal to bounds only when
		/// the stored Bounds were present and non-empty.
		/// </summary>
		private readonly Rectangle2? explicitBounds;
		
		/// <summary>
		/// Draws a fresh identity and passes skipValidation false, so Validate runs on every
		/// instance made this way.
		/// </summary>
		[Obsolete("This constructor for use with deserializers only. Use the static Create factory method instead.")]
		public Pad(String SerializedId, UInt32 MergeId, UInt32 TouchCount, System.Collections.Immutable.ImmutableArray<VL.Model.Internal.AttributeData> Attributes, VL.Model.ITypeSymbolReference TypeAnnotation, String Comment, VL.Model.SlotId SlotId, Rectangle2 Bounds, Boolean ShowValueBox, System.Collections.Immutable.ImmutableDictionary<String, object> ValueBoxSettings, VL.Model.CompileTimeValue Value, Boolean IsIOBox, Rectangle2? ExplicitBounds) : this(Element.NewIdentity(), SerializedId, MergeId, TouchCount, Attributes, TypeAnnotation, Comment, SlotId, Bounds, ShowValueBox, ValueBoxSettings, Value, IsIOBox, ExplicitBounds, false) {
		}
		
		/// <summary>
		/// Fields are assigned before Validate so the check sees the complete state.
		/// GetDefaultTemplate passes skipValidation true; the other calls here pass false.
		/// </summary>
		protected Pad(UInt32 identity, String serializedId, UInt32 mergeId, UInt32 touchCount, System.Collections.Immutable.ImmutableArray<VL.Model.Internal.AttributeData> attributes, VL.Model.ITypeSymbolReference typeAnnotation, String comment, VL.Model.SlotId slotId, Rectangle2 bounds, Boolean showValueBox, System.Collections.Immutable.ImmutableDictionary<String, object> valueBoxSettings, VL.Model.CompileTimeValue value, Boolean isIOBox, Rectangle2? explicitBounds, Boolean skipValidation) : base(identity, serializedId, mergeId, touchCount, attributes, typeAnnotation, comment, skipValidation) {
			this.slotId = slotId;
			this.bounds = bounds;
			this.showValueBox = showValueBox;
			this.valueBoxSettings = valueBoxSettings;
			this.value = value;
			this.isIOBox = isIOBox;
			this.explicitBounds = explicitBounds;
			if (!skipValidation) Validate();
		}
		
		public Rectangle2 Bounds { get {return this.bounds;} }
	
		public Rectangle2? ExplicitBounds { get {return this.explicitBounds;} }
	
		public Boolean IsIOBox { get {return this.isIOBox;} }
	
		public Boolean ShowValueBox { get {return this.showValueBox;} }
	
		public VL.Model.SlotId SlotId { get {return this.slotId;} }
	
		public VL.Model.CompileTimeValue Value { get {return this.value;} }
	
		public System.Collections.Immutable.ImmutableDictionary<String, object> ValueBoxSettings { get {return this.valueBoxSettings;} }
	
		#region Factories
		/// <summary>
		/// Bounds is the one required argument; every other property falls back to
		/// DefaultInstance's value. Because explicitBounds is always passed as defined,
		/// WithFactory's condition always holds and a new Pad is always built, carrying the freshly
		/// drawn identity instead of DefaultInstance's 0.
		/// </summary>
		public static Pad Create(Rectangle2 bounds, Optional<String> serializedId = default(Optional<String>), Optional<UInt32> mergeId = default(Optional<UInt32>), Optional<UInt32> touchCount = default(Optional<UInt32>), Optional<System.Collections.Immutable.ImmutableArray<VL.Model.Internal.AttributeData>> attributes = default(Optional<System.Collections.Immutable.ImmutableArray<VL.Model.Internal.AttributeData>>), Optional<VL.Model.ITypeSymbolReference> typeAnnotation = default(Optional<VL.Model.ITypeSymbolReference>), Optional<String> comment = default(Optional<String>), Optional<VL.Model.SlotId> slotId = default(Optional<VL.Model.SlotId>), Optional<Boolean> showValueBox = default(Optional<Boolean>), Optional<System.Collections.Immutable.ImmutableDictionary<String, object>> valueBoxSettings = default(Optional<System.Collections.Immutable.ImmutableDictionary<String, object>>), Optional<VL.Model.CompileTimeValue> value = default(Optional<VL.Model.CompileTimeValue>), Optional<Boolean> isIOBox = default(Optional<Boolean>), Optional<Rectangle2?> explicitBounds = default(Optional<Rectangle2?>)) {
			// Drawn per call, so two Create calls with equal arguments still give elements with
			// different Identity.
			var identity = Optional.For(Element.NewIdentity());
			
			return 
				DefaultInstance.WithFactory(
				serializedId: Optional.For(serializedId.GetValueOrDefault(DefaultInstance.SerializedId)),
				mergeId: Optional.For(mergeId.GetValueOrDefault(DefaultInstance.MergeId)),
				touchCount: Optional.For(touchCount.GetValueOrDefault(DefaultInstance.TouchCount)),
				attributes: Optional.For(attributes.GetValueOrDefault(DefaultInstance.Attributes)),
				typeAnnotation: Optional.For(typeAnnotation.GetValueOrDefault(DefaultInstance.TypeAnnotation)),
				comment: Optional.For(comment.GetValueOrDefault(DefaultInstance.Comment)),
				slotId: Optional.For(slotId.GetValueOrDefault(DefaultInstance.SlotId)),
				bounds: Optional.For(bounds),
				showValueBox: Optional.For(showValueBox.GetValueOrDefault(DefaultInstance.ShowValueBox)),
				valueBoxSettings: Optional.For(valueBoxSettings.GetValueOrDefault(DefaultInstance.ValueBoxSettings)),
				value: Optional.For(value.GetValueOrDefault(DefaultInstance.Value)),
				isIOBox: Optional.For(isIOBox.GetValueOrDefault(DefaultInstance.IsIOBox)),
				explicitBounds: Optional.For(explicitBounds.GetValueOrDefault(DefaultInstance.ExplicitBounds)),
				identity: identity);
		}
		#endregion
	
		
		/// <summary>
		/// These new overloads only narrow the return type; the cast assumes the base call yields a
		/// Pad, as the WithCore overrides below produce.
		/// </summary>
		public new Pad AddAttribute(VL.Model.Internal.AttributeData value)
		{
			return (Pad)base.AddAttribute(value);
		}
		
		public new Pad AddAttributes(IEnumerable<VL.Model.Internal.AttributeData> values)
		{
			return (Pad)base.AddAttributes(values);
		}
		
		public new Pad AddAttributes(params VL.Model.Internal.AttributeData[] values)
		{
			return (Pad)base.AddAttributes(values);
		}
		
		/// <summary>
		/// ImmutableDictionary.Add throws when the key already exists with a different value; when
		/// key and value both match it returns the same dictionary, and With then returns this
		/// unchanged.
		/// </summary>
		public Pad AddValueBoxSetting(String key, object value)
		{
			var newValueBoxSettings = this.valueBoxSettings.Add(key, value);
			return this.With(valueBoxSettings: newValueBoxSettings);
		}
		
		public new Pad RemoveAttribute(VL.Model.Internal.AttributeData value)
		{
			return (Pad)base.RemoveAttribute(value);
		}
		
		public new Pad RemoveAttributes(params VL.Model.Internal.AttributeData[] values)
		{
			return (Pad)base.RemoveAttributes(values);
		}
		
		public new Pad RemoveAttributes(IEnumerable<VL.Model.Internal.AttributeData> values)
		{
			return (Pad)base.RemoveAttributes(values);
		}
		
		public new Pad RemoveAttributes()
		{
			return (Pad)base.RemoveAttributes();
		}
		
		/// <summary>
		/// Removing an absent key returns the same dictionary instance; WithFactory then sees no
		/// reference change and returns this, so no new Pad is created.
		/// </summary>
		public Pad RemoveValueBoxSetting(String key)
		{
			var newValueBoxSettings = this.valueBoxSettings.Remove(key);
			return this.With(valueBoxSettings: newValueBoxSettings);
		}
		
		/// <summary>
		/// Unlike AddValueBoxSetting, SetItem overwrites an existing key instead of throwing.
		/// </summary>
		public Pad SetValueBoxSetting(String key, object value)
		{
			var newValueBoxSettings = this.valueBoxSettings.SetItem(key, value);
			return this.With(valueBoxSettings: newValueBoxSettings);
		}
		
		/// <summary>
		/// Arguments left undefined keep their current values. The call goes through the virtual
		/// WithCore so a derived override can take part.
		/// </summary>
		public Pad With(Optional<String> serializedId = default(Optional<String>), Optional<UInt32> mergeId = default(Optional<UInt32>), Optional<UInt32> touchCount = default(Optional<UInt32>), Optional<System.Collections.Immutable.ImmutableArray<VL.Model.Internal.AttributeData>> attributes = default(Optional<System.Collections.Immutable.ImmutableArray<VL.Model.Internal.AttributeData>>), Optional<VL.Model.ITypeSymbolReference> typeAnnotation = default(Optional<VL.Model.ITypeSymbolReference>), Optional<String> comment = default(Optional<String>), Optional<VL.Model.SlotId> slotId = default(Optional<VL.Model.SlotId>), Optional<Rectangle2> bounds = default(Optional<Rectangle2>), Optional<Boolean> showValueBox = default(Optional<Boolean>), Optional<System.Collections.Immutable.ImmutableDictionary<String, object>> valueBoxSettings = default(Optional<System.Collections.Immutable.ImmutableDictionary<String, object>>), Optional<VL.Model.CompileTimeValue> value = default(Optional<VL.Model.CompileTimeValue>), Optional<Boolean> isIOBox = default(Optional<Boolean>), Optional<Rectangle2?> explicitBounds = default(Optional<Rectangle2?>)) {
			return this.WithCore(serializedId: serializedId, mergeId: mergeId, touchCount: touchCount, attributes: attributes, typeAnnotation: typeAnnotation, comment: comment, slotId: slotId, bounds: bounds, showValueBox: showValueBox, valueBoxSettings: valueBoxSettings, value: value, isIOBox: isIOBox, explicitBounds: explicitBounds);
		}
		
		public new Pad WithAttributes(System.Collections.Immutable.ImmutableArray<VL.Model.Internal.AttributeData> value)
		{
			return (Pad)base.WithAttributes(value: value);
		}
		public new Pad WithAttributes(params VL.Model.Internal.AttributeData[] values)
		{
			return (Pad)base.WithAttributes(values: values);
		}
		public new Pad WithAttributes(IEnumerable<VL.Model.Internal.AttributeData> values)
		{
			return (Pad)base.WithAttributes(values: values);
		}
		
		/// <summary>
		/// The equality check returns this without allocating an Optional; WithFactory would reach
		/// the same result for an unchanged value.
		/// </summary>
		public Pad WithBounds(Rectangle2 value)
		{
			if (value == this.bounds) return this;
			var newValue = Optional.For(value);
			return With(bounds: newValue);
		}
		public new Pad WithComment(String value)
		{
			return (Pad)base.WithComment(value: value);
		}
		/// <summary>
		/// This early return matters: WithFactory creates a new Pad whenever explicitBounds is
		/// defined, even if the value is unchanged, so without the check an equal value would still
		/// allocate a copy.
		/// </summary>
		public Pad WithExplicitBounds(Rectangle2? value)
		{
			if (value == this.explicitBounds) return this;
			var newValue = Optional.For(value);
			return With(explicitBounds: newValue);
		}
		public Pad WithIsIOBox(Boolean value)
		{
			if (value == this.isIOBox) return this;
			var newValue = Optional.For(value);
			return With(isIOBox: newValue);
		}
		public new Pad WithMergeId(UInt32 value)
		{
			return (Pad)base.WithMergeId(value: value);
		}
		public new Pad WithSerializedId(String value)
		{
			return (Pad)base.WithSerializedId(value: value);
		}
		public Pad WithShowValueBox(Boolean value)
		{
			if (value == this.showValueBox) return this;
			var newValue = Optional.For(value);
			return With(showValueBox: newValue);
		}
		public Pad WithSlotId(VL.Model.SlotId value)
		{
			if (value == this.slotId) return this;
			var newValue = Optional.For(value);
			return With(slotId: newValue);
		}
		public new Pad WithTouchCount(UInt32 value)
		{
			return (Pad)base.WithTouchCount(value: value);
		}
		public new Pad WithTypeAnnotation(VL.Model.ITypeSymbolReference value)
		{
			return (Pad)base.WithTypeAnnotation(value: value);
		}
		/// <summary>
		/// Uses CompileTimeValue's == operator, the same comparison WithFactory and DiffProperties
		/// apply to Value.
		/// </summary>
		public Pad WithValue(VL.Model.CompileTimeValue value)
		{
			if (value == this.value) return this;
			var newValue = Optional.For(value);
			return With(value: newValue);
		}
		public Pad WithValueBoxSettings(System.Collections.Immutable.ImmutableDictionary<String, object> value)
		{
			// Compared by reference, not content: a different dictionary with identical entries
			// still yields a new Pad and is reported as an Exposition change by DiffProperties.
			if ((object)value == this.valueBoxSettings) return this;
			var newValue = Optional.For(value);
			return With(valueBoxSettings: newValue);
		}
	
		/// <summary>
		/// Same as Create, except the caller may supply the identity, so the result can share it
		/// with another element.
		/// </summary>
		internal static Pad CreateWithIdentity(Rectangle2 bounds, Optional<String> serializedId = default(Optional<String>), Optional<UInt32> mergeId = default(Optional<UInt32>), Optional<UInt32> touchCount = default(Optional<UInt32>), Optional<System.Collections.Immutable.ImmutableArray<VL.Model.Internal.AttributeData>> attributes = default(Optional<System.Collections.Immutable.ImmutableArray<VL.Model.Internal.AttributeData>>), Optional<VL.Model.ITypeSymbolReference> typeAnnotation = default(Optional<VL.Model.ITypeSymbolReference>), Optional<String> comment = default(Optional<String>), Optional<VL.Model.SlotId> slotId = default(Optional<VL.Model.SlotId>), Optional<Boolean> showValueBox = default(Optional<Boolean>), Optional<System.Collections.Immutable.ImmutableDictionary<String, object>> valueBoxSettings = default(Optional<System.Collections.Immutable.ImmutableDictionary<String, object>>), Optional<VL.Model.CompileTimeValue> value = default(Optional<VL.Model.CompileTimeValue>), Optional<Boolean> isIOBox = default(Optional<Boolean>), Optional<Rectangle2?> explicitBounds = default(Optional<Rectangle2?>), Optional<uint> identity = default(Optional<uint>)) {
			// An omitted identity is replaced by a new one; the uint converts implicitly to a
			// defined Optional.
			if (!identity.IsDefined) identity = Element.NewIdentity();
			
			return 
				DefaultInstance.WithFactory(
				serializedId: Optional.For(serializedId.GetValueOrDefault(DefaultInstance.SerializedId)),
				mergeId: Optional.For(mergeId.GetValueOrDefault(DefaultInstance.MergeId)),
				touchCount: Optional.For(touchCount.GetValueOrDefault(DefaultInstance.TouchCount)),
				attributes: Optional.For(attributes.GetValueOrDefault(DefaultInstance.Attributes)),
				typeAnnotation: Optional.For(typeAnnotation.GetValueOrDefault(DefaultInstance.TypeAnnotation)),
				comment: Optional.For(comment.GetValueOrDefault(DefaultInstance.Comment)),
				slotId: Optional.For(slotId.GetValueOrDefault(DefaultInstance.SlotId)),
				bounds: Optional.For(bounds),
				showValueBox: Optional.For(showValueBox.GetValueOrDefault(DefaultInstance.ShowValueBox)),
				valueBoxSettings: Optional.For(valueBoxSettings.GetValueOrDefault(DefaultInstance.ValueBoxSettings)),
				value: Optional.For(value.GetValueOrDefault(DefaultInstance.Value)),
				isIOBox: Optional.For(isIOBox.GetValueOrDefault(DefaultInstance.IsIOBox)),
				explicitBounds: Optional.For(explicitBounds.GetValueOrDefault(DefaultInstance.ExplicitBounds)),
				identity: identity);
		}
		
		#region Clone support
	
		/// <summary>
		/// Starts from the base flags and ORs in one flag per differing Pad field. SlotId,
		/// ShowValueBox, ValueBoxSettings, Value and IsIOBox all map to Exposition, while Bounds
		/// and ExplicitBounds have their own flags. For example, pads that differ only in
		/// ShowValueBox and Bounds give the base result plus Exposition and Bounds.
		/// </summary>
		protected override ElementChangedProperties DiffProperties(Element other) {
			var result = base.DiffProperties(other);
			var otherTyped = other as Pad;
			// Skipped when other is not a Pad, leaving only base differences, and when other is
			// this same instance, since no field can differ.
			if (otherTyped != null && (object)other != (object)this) {
				if (this.SlotId != otherTyped.SlotId) result |= ElementChangedProperties.Exposition;
				if (this.Bounds != otherTyped.Bounds) result |= ElementChangedProperties.Bounds;
				if (this.ShowValueBox != otherTyped.ShowValueBox) result |= ElementChangedProperties.Exposition;
				if ((object)this.ValueBoxSettings != (object)otherTyped.ValueBoxSettings) result |= ElementChangedProperties.Exposition;
				if (this.Value != otherTyped.Value) result |= ElementChangedProperties.Exposition;
				if (this.IsIOBox != otherTyped.IsIOBox) result |= ElementChangedProperties.Exposition;
				if (this.ExplicitBounds != otherTyped.ExplicitBounds) result |= ElementChangedProperties.ExplicitBounds;
			}
			return result;
		}
		
		/// <summary>
		/// The Element- and DataHub-level overrides forward to WithFactory without an identity,
		/// which then defaults to this.Identity, so edits made through base types still return a
		/// Pad with the same identity.
		/// </summary>
		protected override Element WithCore(Optional<String> serializedId = default(Optional<String>), Optional<UInt32> mergeId = default(Optional<UInt32>), Optional<UInt32> touchCount = default(Optional<UInt32>), Optional<System.Collections.Immutable.ImmutableArray<VL.Model.Internal.AttributeData>> attributes = default(Optional<System.Collections.Immutable.ImmutableArray<VL.Model.Internal.AttributeData>>)) {
			return this.WithFactory(serializedId: serializedId, mergeId: mergeId, touchCount: touchCount, attributes: attributes);
		}
		
		protected override DataHub WithCore(Optional<String> serializedId = default(Optional<String>), Optional<UInt32> mergeId = default(Optional<UInt32>), Optional<UInt32> touchCount = default(Optional<UInt32>), Optional<System.Collections.Immutable.ImmutableArray<VL.Model.Internal.AttributeData>> attributes = default(Optional<System.Collections.Immutable.ImmutableArray<VL.Model.Internal.AttributeData>>), Optional<VL.Model.ITypeSymbolReference> typeAnnotation = default(Optional<VL.Model.ITypeSymbolReference>), Optional<String> comment = default(Optional<String>)) {
			return this.WithFactory(serializedId: serializedId, mergeId: mergeId, touchCount: touchCount, attributes: attributes, typeAnnotation: typeAnnotation, comment: comment);
		}
		
		/// <summary>
		/// Hook used by With; it passes this.Identity explicitly, which never counts as a change
		/// because it equals the current identity.
		/// </summary>
		protected virtual Pad WithCore(Optional<String> serializedId = default(Optional<String>), Optional<UInt32> mergeId = default(Optional<UInt32>), Optional<UInt32> touchCount = default(Optional<UInt32>), Optional<System.Collections.Immutable.ImmutableArray<VL.Model.Internal.AttributeData>> attributes = default(Optional<System.Collections.Immutable.ImmutableArray<VL.Model.Internal.AttributeData>>), Optional<VL.Model.ITypeSymbolReference> typeAnnotation = default(Optional<VL.Model.ITypeSymbolReference>), Optional<String> comment = default(Optional<String>), Optional<VL.Model.SlotId> slotId = default(Optional<VL.Model.SlotId>), Optional<Rectangle2> bounds = default(Optional<Rectangle2>), Optional<Boolean> showValueBox = default(Optional<Boolean>), Optional<System.Collections.Immutable.ImmutableDictionary<String, object>> valueBoxSettings = default(Optional<System.Collections.Immutable.ImmutableDictionary<String, object>>), Optional<VL.Model.CompileTimeValue> value = default(Optional<VL.Model.CompileTimeValue>), Optional<Boolean> isIOBox = default(Optional<Boolean>), Optional<Rectangle2?> explicitBounds = default(Optional<Rectangle2?>)) {
			return this.WithFactory(serializedId: serializedId, mergeId: mergeId, touchCount: touchCount, attributes: attributes, typeAnnotation: typeAnnotation, comment: comment, slotId: slotId, bounds: bounds, showValueBox: showValueBox, valueBoxSettings: valueBoxSettings, value: value, isIOBox: isIOBox, explicitBounds: explicitBounds, identity: Optional.For(this.Identity));
		}
		#endregion
	
		/// <summary>
		/// A default ImmutableArray is uninitialized and a default dictionary is null, so both are
		/// replaced with empty instances before DefaultInstance is built; every other template
		/// field stays at its type default.
		/// </summary>
		private static void CreateDefaultTemplate(ref Template template) {
			template.Attributes = System.Collections.Immutable.ImmutableArray<VL.Model.Internal.AttributeData>.Empty;
			template.ValueBoxSettings = System.Collections.Immutable.ImmutableDictionary<String, object>.Empty;
		}
	
		/// <summary>
		/// Shared seed for Create and CreateWithIdentity; neither returns it, because both always
		/// construct a new Pad.
		/// </summary>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private static readonly Pad DefaultInstance = GetDefaultTemplate();
		
		/// <summary>
		/// Builds the template instance with identity 0 and skipValidation true, so Validate is not
		/// run on it while its SerializedId is still null.
		/// </summary>
		private static Pad GetDefaultTemplate() {
			var template = default(Pad.Template);
			CreateDefaultTemplate(ref template);
			return new Pad(0U, template.SerializedId, template.MergeId, template.TouchCount, template.Attributes, template.TypeAnnotation, template.Comment, template.SlotId, template.Bounds, template.ShowValueBox, template.ValueBoxSettings, template.Value, template.IsIOBox, template.ExplicitBounds, true);
		}
		
		/// <summary>Validates that this object is internally consistent with no unexpected default values.</summary>
		private void Validate() {
			// Runs from the protected constructor whenever skipValidation is false.
			EnsureSerializedId();
		}
		
		/// <summary>Returns a new !this element with altered properties. May return same instance if values are unchanged. This method is private; use the "With" property or method instead.</summary>
		private Pad WithFactory(Optional<String> serializedId = default(Optional<String>), Optional<UInt32> mergeId = default(Optional<UInt32>), Optional<UInt32> touchCount = default(Optional<UInt32>), Optional<System.Collections.Immutable.ImmutableArray<VL.Model.Internal.AttributeData>> attributes = default(Optional<System.Collections.Immutable.ImmutableArray<VL.Model.Internal.AttributeData>>), Optional<VL.Model.ITypeSymbolReference> typeAnnotation = default(Optional<VL.Model.ITypeSymbolReference>), Optional<String> comment = default(Optional<String>), Optional<VL.Model.SlotId> slotId = default(Optional<VL.Model.SlotId>), Optional<Rectangle2> bounds = default(Optional<Rectangle2>), Optional<Boolean> showValueBox = default(Optional<Boolean>), Optional<System.Collections.Immutable.ImmutableDictionary<String, object>> valueBoxSettings = default(Optional<System.Collections.Immutable.ImmutableDictionary<String, object>>), Optional<VL.Model.CompileTimeValue> value = default(Optional<VL.Model.CompileTimeValue>), Optional<Boolean> isIOBox = default(Optional<Boolean>), Optional<Rectangle2?> explicitBounds = default(Optional<Rectangle2?>), Optional<uint> identity = default(Optional<uint>)) {
			// Each supplied Optional counts as a change only when its value differs from the
			// current one, except explicitBounds, which counts whenever it is defined. For
			// example, bounds equal to the current Bounds with nothing else supplied returns this;
			// a different Bounds yields a new Pad with that Bounds, every other field and Identity
			// copied, and validation run. ValueBoxSettings is compared by reference.
			if (identity.IsDefined && identity.Value != this.Identity
				|| serializedId.IsDefined && serializedId.Value != this.SerializedId
				|| mergeId.IsDefined && mergeId.Value != this.MergeId
				|| touchCount.IsDefined && touchCount.Value != this.TouchCount
				|| attributes.IsDefined && attributes.Value != this.Attributes
				|| typeAnnotation.IsDefined && typeAnnotation.Value != this.TypeAnnotation
				|| comment.IsDefined && comment.Value != this.Comment
				|| slotId.IsDefined && slotId.Value != this.SlotId
				|| bounds.IsDefined && bounds.Value != this.Bounds
				|| showValueBox.IsDefined && showValueBox.Value != this.ShowValueBox
				|| valueBoxSettings.IsDefined && valueBoxSettings.Value != this.ValueBoxSettings
				|| value.IsDefined && value.Value != this.Value
				|| isIOBox.IsDefined && isIOBox.Value != this.IsIOBox
				|| explicitBounds.IsDefined)
					return new Pad(identity.GetValueOrDefault(this.Identity), serializedId.GetValueOrDefault(this.SerializedId), mergeId.GetValueOrDefault(this.MergeId), touchCount.GetValueOrDefault(this.TouchCount), attributes.GetValueOrDefault(this.Attributes), typeAnnotation.GetValueOrDefault(this.TypeAnnotation), comment.GetValueOrDefault(this.Comment), slotId.GetValueOrDefault(this.SlotId), bounds.GetValueOrDefault(this.Bounds), showValueBox.GetValueOrDefault(this.ShowValueBox), valueBoxSettings.GetValueOrDefault(this.ValueBoxSettings), value.GetValueOrDefault(this.Value), isIOBox.GetValueOrDefault(this.IsIOBox), explicitBounds.GetValueOrDefault(this.ExplicitBounds), false);
			// Reached when nothing supplied differs, so a reference comparison with the original
			// shows the call was a no-op.
			return this;
		}
		
		/// <summary>
		/// Scratch struct with one field per constructor argument; GetDefaultTemplate reads it
		/// after CreateDefaultTemplate fills the two collections.
		/// </summary>
		private struct Template {
			internal System.Collections.Immutable.ImmutableArray<VL.Model.Internal.AttributeData> Attributes;
			internal Rectangle2 Bounds;
			internal String Comment;
			internal Rectangle2? ExplicitBounds;
			internal Boolean IsIOBox;
			internal UInt32 MergeId;
			internal String SerializedId;
			internal Boolean ShowValueBox;
			internal VL.Model.SlotId SlotId;
			internal UInt32 TouchCount;
			internal VL.Model.ITypeSymbolReference TypeAnnotation;
			internal VL.Model.CompileTimeValue Value;
			internal System.Collections.Immutable.ImmutableDictionary<String, object> ValueBoxSettings;
		}
	}
}
#region File Metadata
#pragma warning restore CS0108, IDE1006
#endregion
