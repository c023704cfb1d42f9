/*
 * Defines an immutable model element that adds a type annotation and a comment to the data
 * inherited from Element. The two values are read from and written to the serialized form, applied
 * from a recorded Diff in either direction, and reported by DiffProperties so that ApplyInternal
 * can replay them. The ToControlPoint, ToPad and ToPin methods turn any instance into a concrete
 * ControlPoint, Pad or Pin that keeps this element's Identity and shared data. The With* methods
 * produce changed copies through the abstract WithCore and hand back the current instance when
 * nothing would change.
 */
using System;
using System.Collections.Immutable;
using System.Collections.Generic;
using ImmutableObjectGraph;
using VL.AppServices.CompilerServices.CustomRegion;
using VL.Model.Serialization;

namespace VL.Model.Internal 
{
	/// <summary>
	/// Subclasses must implement WithCore so that With and the single-property helpers can build
	/// copies of the right concrete type.
	/// </summary>
	internal abstract class DataHub : Element
	{
		/// <summary>
		/// Held by reference; it is compared with == (reference equality, since it is an interface)
		/// in WithTypeAnnotation and DiffProperties.
		/// </summary>
		readonly ITypeSymbolReference typeAnnotation;
		readonly string comment;

		/// <summary>
		/// Reads the two properties added by this class after the base constructor has read the
		/// Element data; a missing TypeAnnotation or Comment becomes null.
		/// </summary>
		public DataHub(ObjectReader reader) : base(reader)
		{
			typeAnnotation = reader.ReadProperty("TypeAnnotation", default(ITypeSymbolReference), "TypeReference");
			comment = reader.ReadProperty("Comment", default(string), null);
		}

		public override void WriteTo(ObjectWriter writer)
		{
			base.WriteTo(writer);
			// Passes TypeReference as the serialized type, matching the "TypeReference" name the
			// reading constructor expects for this property.
			writer.WriteProperty("TypeAnnotation", TypeAnnotation, default(ITypeSymbolReference), typeof(TypeReference), false);
			writer.WriteProperty("Comment", Comment, default(string), null, false);
		}

		/// <summary>
		/// Lets the base apply the inherited properties first, then copies only the properties
		/// flagged in diff.Properties from the target side, which is diff.Before when backward and
		/// diff.After otherwise. For example, a diff flagged only with Comment and applied backward
		/// gives the result diff.Before.Comment and leaves its type annotation untouched.
		/// </summary>
		internal override Element ApplyInternal(Diff diff, bool backward)
		{
			// The cast relies on the base returning an element of this type, which is why the
			// DataHub-specific With* helpers can be called on it below.
			DataHub result = (DataHub)base.ApplyInternal(diff, backward);

			DataHub after = (DataHub)(backward ? diff.Before : diff.After);
			ElementChangedProperties changedProperties = diff.Properties;

			if (changedProperties.HasFlag(ElementChangedProperties.TypeAnnotation))
				result = result.WithTypeAnnotation(after.TypeAnnotation);

			if (changedProperties.HasFlag(ElementChangedProperties.Comment))
				result = result.WithComment(after.Comment);

			return result;
		}

		/// <summary>
		/// Each subclass builds a copy of its own concrete type from these optional values; With
		/// forwards all of its arguments here unchanged.
		/// </summary>
		abstract protected DataHub WithCore(Optional<string> serializedId = default, Optional<uint> mergeId = default, Optional<uint> touchCount = default, Optional<ImmutableArray<AttributeData>> attributes = default, Optional<ITypeSymbolReference> typeAnnotation = default, Optional<string> comment = default);

		/// <summary>
		/// Used when every value is already known, for example when building copies; skipValidation
		/// is passed through to the base unchanged.
		/// </summary>
		protected DataHub(uint identity, string serializedId, uint mergeId, uint touchCount, ImmutableArray<AttributeData> attributes, ITypeSymbolReference typeAnnotation, string comment, bool skipValidation) 
			: base(identity, serializedId, mergeId, touchCount, attributes, skipValidation)
		{
			this.typeAnnotation = typeAnnotation;
			this.comment = comment;
		}

		public string Comment
		{
			get
			{
				return comment;
			}
		}

		public ITypeSymbolReference TypeAnnotation
		{
			get
			{
				return typeAnnotation;
			}
		}

		/// <summary>
		/// These overloads hide the base versions only to cast the result back to DataHub, so calls
		/// can be chained without casting at the call site.
		/// </summary>
		public new DataHub AddAttribute(AttributeData value) => (DataHub)base.AddAttribute(value);
		public new DataHub AddAttributes(params AttributeData[] values) => (DataHub)base.AddAttributes(values);
		public new DataHub AddAttributes(IEnumerable<AttributeData> values) => (DataHub)base.AddAttributes(values);
		public new DataHub RemoveAttribute(AttributeData value) => (DataHub)base.RemoveAttribute(value);
		public new DataHub RemoveAttributes(params AttributeData[] values) => (DataHub)base.RemoveAttributes(values);
		public new DataHub RemoveAttributes(IEnumerable<AttributeData> values) => (DataHub)base.RemoveAttributes(values);
		public new DataHub RemoveAttributes() => (DataHub)base.RemoveAttributes();
		/// <summary>
		/// Returns this instance only when its runtime type is exactly ControlPoint (not a
		/// subclass), bounds match, and every defined optional equals the current value; undefined
		/// optionals count as matching. Otherwise it creates a ControlPoint with the same Identity
		/// that carries over the serialized id, merge id, touch count, attributes, annotation and
		/// comment. For example, calling this on a Pad always yields a new ControlPoint.
		/// </summary>
		public virtual ControlPoint ToControlPoint(Rectangle2 bounds, Optional<string> name = default, Optional<Alignment> alignment = default, Optional<Rectangle2?> explicitBounds = default)
		{
			if (this is ControlPoint m && GetType().Equals(typeof(ControlPoint)) 
				&& bounds == m.Bounds 
				&& (!name.IsDefined || name.Value == m.Name) 
				&& (!alignment.IsDefined || alignment.Value == m.Alignment) 
				&& (!explicitBounds.IsDefined || explicitBounds.Value == m.ExplicitBounds))
				return m;

			return ControlPoint.CreateWithIdentity(
				bounds: bounds,
				serializedId: Optional.For(SerializedId),
				mergeId: Optional.For(MergeId),
				touchCount: Optional.For(TouchCount),
				attributes: Optional.For(Attributes),
				typeAnnotation: Optional.For(TypeAnnotation),
				comment: Optional.For(Comment),
				identity: Identity,
				name: name,
				alignment: alignment,
				explicitBounds: explicitBounds
			);
		}
		/// <summary>
		/// Fills an undefined typeAnnotation or comment with this instance's current value and then
		/// delegates to the base Element overload, so the base always receives explicit values for
		/// these two.
		/// </summary>
		public override ControlPoint ToControlPoint(Rectangle2 bounds, Optional<ITypeSymbolReference> typeAnnotation = default, Optional<string> comment = default, Optional<string> name = default, Optional<Alignment> alignment = default, Optional<Rectangle2?> explicitBounds = default)
		{
			return base.ToControlPoint(
				bounds: bounds,
				typeAnnotation: Optional.For(typeAnnotation.GetValueOrDefault(TypeAnnotation)),
				comment: Optional.For(comment.GetValueOrDefault(Comment)),
				name: name,
				alignment: alignment,
				explicitBounds: explicitBounds
			);
		}
		/// <summary>
		/// Same matching rule as ToControlPoint: bounds must be equal, slotId and the other
		/// optionals must match only when defined, and the runtime type must be exactly Pad. Any
		/// mismatch creates a new Pad with the same Identity and the inherited data copied over.
		/// </summary>
		public virtual Pad ToPad(Rectangle2 bounds, Optional<SlotId> slotId = default, Optional<bool> showValueBox = default, Optional<ImmutableDictionary<string, object>> valueBoxSettings = default, Optional<CompileTimeValue> value = default, Optional<bool> isIOBox = default, Optional<Rectangle2?> explicitBounds = default)
		{
			if (this is Pad m && GetType().Equals(typeof(Pad)) 
				&& (!slotId.IsDefined || slotId.Value == m.SlotId) 
				&& bounds == m.Bounds 
				&& (!showValueBox.IsDefined || showValueBox.Value == m.ShowValueBox) 
				&& (!valueBoxSettings.IsDefined || valueBoxSettings.Value == m.ValueBoxSettings) 
				&& (!value.IsDefined || value.Value == m.Value) 
				&& (!isIOBox.IsDefined || isIOBox.Value == m.IsIOBox) 
				&& (!explicitBounds.IsDefined || explicitBounds.Value == m.ExplicitBounds))
				return m;

			return Pad.CreateWithIdentity(
				bounds: bounds,
				serializedId: Optional.For(SerializedId),
				mergeId: Optional.For(MergeId),
				touchCount: Optional.For(TouchCount),
				attributes: Optional.For(Attributes),
				typeAnnotation: Optional.For(TypeAnnotation),
				comment: Optional.For(Comment),
				identity: Identity,
				slotId: slotId,
				showValueBox: showValueBox,
				valueBoxSettings: valueBoxSettings,
				value: value,
				isIOBox: isIOBox,
				explicitBounds: explicitBounds
			);
		}
		/// <summary>
		/// Replaces an undefined annotation or comment with the current value before delegating, as
		/// in the ToControlPoint override.
		/// </summary>
		public override Pad ToPad(Rectangle2 bounds, Optional<ITypeSymbolReference> typeAnnotation = default, Optional<string> comment = default, Optional<SlotId> slotId = default, Optional<bool> showValueBox = default, Optional<ImmutableDictionary<string, object>> valueBoxSettings = default, Optional<CompileTimeValue> value = default, Optional<bool> isIOBox = default, Optional<Rectangle2?> explicitBounds = default)
		{
			return base.ToPad(
				bounds: bounds,
				typeAnnotation: Optional.For(typeAnnotation.GetValueOrDefault(TypeAnnotation)),
				comment: Optional.For(comment.GetValueOrDefault(Comment)),
				slotId: slotId,
				showValueBox: showValueBox,
				valueBoxSettings: valueBoxSettings,
				value: value,
				isIOBox: isIOBox,
				explicitBounds: explicitBounds
			);
		}
		/// <summary>
		/// Unlike the other conversions, name and pinKind are required and must both match for this
		/// instance to be reused, while bounds is optional here. For example, an existing Pin named
		/// "A" asked for name "B" is rebuilt with the same Identity and otherwise copied data.
		/// </summary>
		public virtual Pin ToPin(string name, ElementKind pinKind, Optional<Rectangle2> bounds = default, Optional<CompileTimeValue> defaultValue = default, Optional<PinVisibility> visibility = default, Optional<Rectangle2?> explicitBounds = default, Optional<PinExpositionMode?> exposition = default, Optional<bool> isPinGroup = default, Optional<string> pinGroupName = default, Optional<int> pinGroupDefaultCount = default, Optional<PinGroupEditModes?> pinGroupEditMode = default, Optional<NodeOrRegionChoice?> nodeOrRegionChoice = default, Optional<SupportedBorderControlPoints?> supportedBorderControlPoints = default, Optional<TypeReference> borderControlPointConstraint = default, Optional<bool> isHidden = default, Optional<string> summary = default, Optional<string> remarks = default)
		{
			if (this is Pin m && GetType().Equals(typeof(Pin)) 
				&& name == m.Name 
				&& pinKind == m.PinKind 
				&& (!bounds.IsDefined || bounds.Value == m.Bounds) 
				&& (!defaultValue.IsDefined || defaultValue.Value == m.DefaultValue) 
				&& (!visibility.IsDefined || visibility.Value == m.Visibility) 
				&& (!explicitBounds.IsDefined || explicitBounds.Value == m.ExplicitBounds) 
				&& (!exposition.IsDefined || exposition.Value == m.Exposition) 
				&& (!isPinGroup.IsDefined || isPinGroup.Value == m.IsPinGroup) 
				&& (!pinGroupName.IsDefined || pinGroupName.Value == m.PinGroupName) 
				&& (!pinGroupDefaultCount.IsDefined || pinGroupDefaultCount.Value == m.PinGroupDefaultCount) 
				&& (!pinGroupEditMode.IsDefined || pinGroupEditMode.Value == m.PinGroupEditMode) 
				&& (!nodeOrRegionChoice.IsDefined || nodeOrRegionChoice.Value == m.NodeOrRegionChoice) 
				&& (!supportedBorderControlPoints.IsDefined || supportedBorderControlPoints.Value == m.SupportedBorderControlPoints) 
				&& (!borderControlPointConstraint.IsDefined || borderControlPointConstraint.Value == m.BorderControlPointConstraint) 
				&& (!isHidden.IsDefined || isHidden.Value == m.IsHidden) 
				&& (!summary.IsDefined || summary.Value == m.Summary) 
				&& (!remarks.IsDefined || remarks.Value == m.Remarks))
				return m;

			return Pin.CreateWithIdentity(
				name: name,
				pinKind: pinKind,
				serializedId: Optional.For(SerializedId),
				mergeId: Optional.For(MergeId),
				touchCount: Optional.For(TouchCount),
				attributes: Optional.For(Attributes),
				typeAnnotation: Optional.For(TypeAnnotation),
				comment: Optional.For(Comment),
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
				identity: Identity
			);
		}
		/// <summary>
		/// Resolves an undefined annotation or comment to this instance's values and forwards the
		/// Pin-specific arguments unchanged to the base overload.
		/// </summary>
		public override Pin ToPin(string name, ElementKind pinKind, Optional<ITypeSymbolReference> typeAnnotation = default, Optional<string> comment = default, Optional<Rectangle2> bounds = default, Optional<CompileTimeValue> defaultValue = default, Optional<PinVisibility> visibility = default, Optional<Rectangle2?> explicitBounds = default, Optional<PinExpositionMode?> exposition = default, Optional<bool> isPinGroup = default, Optional<string> pinGroupName = default, Optional<int> pinGroupDefaultCount = default, Optional<PinGroupEditModes?> pinGroupEditMode = default, Optional<NodeOrRegionChoice?> nodeOrRegionChoice = default, Optional<SupportedBorderControlPoints?> supportedBorderControlPoints = default, Optional<TypeReference> borderControlPointConstraint = default, Optional<bool> isHidden = default, Optional<string> summary = default, Optional<string> remarks = default)
		{
			return base.ToPin(
				name: name,
				pinKind: pinKind,
				typeAnnotation: Optional.For(typeAnnotation.GetValueOrDefault(TypeAnnotation)),
				comment: Optional.For(comment.GetValueOrDefault(Comment)),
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
				remarks: remarks
			);
		}
		/// <summary>
		/// Hides the base With so the copy comes from the subclass's WithCore and is typed as
		/// DataHub.
		/// </summary>
		public new DataHub With(Optional<string> serializedId = default, Optional<uint> mergeId = default, Optional<uint> touchCount = default, Optional<ImmutableArray<AttributeData>> attributes = default, Optional<ITypeSymbolReference> typeAnnotation = default, Optional<string> comment = default) => WithCore(serializedId, mergeId, touchCount, attributes, typeAnnotation, comment);
		public DataHub WithAttributes(IEnumerable<AttributeData> values) => (DataHub)base.WithAttributes(values);
		public DataHub WithAttributes(ImmutableArray<AttributeData> value) => (DataHub)base.WithAttributes(value);
		public DataHub WithAttributes(params AttributeData[] values) => (DataHub)base.WithAttributes(values);
		/// <summary>
		/// String == compares text, so passing a different string object with the same text returns
		/// this instance and no copy is made.
		/// </summary>
		public DataHub WithComment(string value) 
		{
			if (value == comment)
				return this;
			
			return With(comment: Optional.For(value));
		}
		public DataHub WithMergeId(uint value) => (DataHub)base.WithMergeId(value);
		public DataHub WithSerializedId(string value) => (DataHub)base.WithSerializedId(value);
		public DataHub WithTouchCount(uint value) => (DataHub)base.WithTouchCount(value);
		/// <summary>
		/// Because == on the interface compares references, a distinct but equivalent annotation
		/// object still produces a new copy.
		/// </summary>
		public DataHub WithTypeAnnotation(ITypeSymbolReference value) 
		{
			if (value == typeAnnotation)
				return this;
			
			return With(typeAnnotation: Optional.For(value));
		}

		/// <summary>
		/// Adds the TypeAnnotation and Comment flags on top of the base result. When other is the
		/// same reference the comparison is skipped, and when other is not a DataHub only the base
		/// flags are returned. The annotation is compared by reference and the comment by text.
		/// </summary>
		protected override ElementChangedProperties DiffProperties(Element other)
		{
			ElementChangedProperties result = base.DiffProperties(other);

			if (other is DataHub m && (object)m != this)
			{
				if (TypeAnnotation != m.TypeAnnotation) result |= ElementChangedProperties.TypeAnnotation;
				if (Comment != m.Comment) result |= ElementChangedProperties.Comment;
			}

			return result;
		}
	}		
}
