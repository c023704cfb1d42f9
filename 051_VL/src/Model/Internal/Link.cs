using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Diagnostics;
using System.Linq;
using System.Runtime.CompilerServices;
using ImmutableObjectGraph;
using VL.Model.Serialization;
using Red = VL.Model;

namespace VL.Model.Internal
{
    internal class Link : Element, ILink, IElement
    {
        private readonly ImmutableArray<uint> ids;
        private readonly bool isHidden;
        private readonly bool isFeedback;

        public Link(ObjectReader reader) : base(reader)
        {
            // Ids are read into their own immutable array, whose order sets the endpoints: the
            // first entry is the source and the last is the sink. With a single entry, both
            // endpoints are that one id.
            ids = reader.ReadIdPropertyRange("Ids").ToImmutableArray();
            isHidden = reader.ReadProperty<bool>("IsHidden");
            isFeedback = reader.ReadProperty<bool>("IsFeedback");
        }

        public override void WriteTo(ObjectWriter writer)
        {
            base.WriteTo(writer);
            // Writes the same property names that the reader constructor reads, so renaming one
            // side breaks loading of files written by the other.
            writer.WriteIdPropertyRange("Ids", Ids);
            writer.WriteProperty("IsHidden", IsHidden);
            writer.WriteProperty("IsFeedback", IsFeedback);
        }

        internal override Red.Element CreateRed(Red.Compound parent, Red.Element previous, bool inBatchUpdate)
        {
            // A previous element that is not a Red.Link is handed over as null, and the
            // null-forgiving operator only silences the compiler warning.
            return new Red.Link(parent, (previous as Red.Link)!, this, inBatchUpdate);
        }

        /// <summary>
        /// When true then SourceId is just a reference to the node but SinkId is the actual node itself.
        /// </summary>
        public bool IsReference => IsHidden;

        /// <summary>
        /// The id of the link source. This is either a sibling of this link or in case <see cref="IsReference"/> is true points to a node.
        /// </summary>
        public DataHubId SourceId => (DataHubId)Ids.FirstOrDefault();

        /// <summary>
        /// The id of the link sink. This is a sibling to this link.
        /// </summary>
        public DataHubId SinkId => (DataHubId)Ids.LastOrDefault();

        /// <summary>
        /// The link with another source (the first id).
        /// </summary>
        public Link WithSourceId(ElementId id) => WithIds(Ids.SetItem(0, id));

        /// <summary>
        /// The link with another sink (the last id).
        /// </summary>
        public Link WithSinkId(ElementId id) => WithIds(Ids.SetItem(Ids.Length - 1, id));

        /// <summary>
        /// Creates a new instance of the <see cref="Link"/> ImmutableObjectGraph type.
        /// </summary>
        /// <param name="ids"></param>
        /// <param name="serializedId"></param>
        /// <param name="mergeId"></param>
        /// <param name="touchCount"></param>
        /// <param name="attributes"></param>
        /// <param name="isHidden"></param>
        /// <param name="isFeedback"></param>
        /// <returns>A new instance of the <see cref="Link"/> class.</returns>
        public static Link Create(
            ImmutableArray<uint> ids,
            Optional<string> serializedId = default, Optional<uint> mergeId = default, Optional<uint> touchCount = default, Optional<ImmutableArray<AttributeData>> attributes = default, Optional<bool> isHidden = default, Optional<bool> isFeedback = default)
        {
            // Starts from the shared default instance and always passes a fresh identity. Because
            // that identity differs from the default's identity of 0, WithFactory always builds a
            // new, validated Link and never hands back DefaultInstance itself.
            return DefaultInstance
                .WithFactory(
					serializedId: serializedId.GetValueOrDefault(DefaultInstance.SerializedId),
					mergeId: mergeId.GetValueOrDefault(DefaultInstance.MergeId),
					touchCount: touchCount.GetValueOrDefault(DefaultInstance.TouchCount),
					attributes: attributes.GetValueOrDefault(DefaultInstance.Attributes),
					ids: Optional.For(ids),
					isHidden: isHidden.GetValueOrDefault(DefaultInstance.IsHidden),
					isFeedback: isFeedback.GetValueOrDefault(DefaultInstance.IsFeedback),
					identity: Optional.For(NewIdentity()));
        }

		/// <summary>
		/// Adds the specified value to the <see cref="Attributes"/> immutable array and returns a new instance of <see cref="Link"/> if the array has changed.
		///</summary>
		/// <param name="value">The value to be added to the fields.</param>
		/// <returns>A new instance of <see cref="Link"/> with with the addition <paramref name="value"/>.</returns>

		public new Link AddAttribute(AttributeData value)
		{
			// The cast holds because the base routes through the WithCore override, which returns
			// a Link.
			return (Link)base.AddAttribute(value);
		}

		/// <summary>
		/// Adds values to the <see cref="Attributes"/> immutable array and returns a new instance of <see cref="Link"/> if the array has changed.
		/// </summary>
		/// <param name="values">The values to add to those already in the immutable array.</param>
		/// <returns>A new instance of <see cref="Link"/> .</returns>

		public new Link AddAttributes(IEnumerable<AttributeData> values)
		{
			return (Link)base.AddAttributes(values);
		}

		/// <summary>
		/// Adds values to the <see cref="Attributes"/> immutable array and returns a new instance of <see cref="Link"/> if the array has changed.
		/// </summary>
		/// <param name="values">The values to add to those already in the immutable array.</param>
		/// <returns>A new instance of <see cref="Link"/> .</returns>

		public new Link AddAttributes(params AttributeData[] values)
		{
			return (Link)base.AddAttributes(values);
		}
		/// <summary>
		/// Adds the specified value to the <see cref="Ids"/> immutable array and returns a new instance of <see cref="Link"/> if the array has changed.
		///</summary>
		/// <param name="value">The value to be added to the fields.</param>
		/// <returns>A new instance of <see cref="Link"/> with with the addition <paramref name="value"/>.</returns>

		public Link AddId(uint value)
		{
			// Duplicates are kept, and the value goes on the end, which becomes the new SinkId.
			// Appending to an empty Ids makes the value both SourceId and SinkId.
			var newIds = ids.Add(value);
			return With(ids: newIds);
		}
		/// <summary>
		/// Adds values to the <see cref="Ids"/> immutable array and returns a new instance of <see cref="Link"/> if the array has changed.
		/// </summary>
		/// <param name="values">The values to add to those already in the immutable array.</param>
		/// <returns>A new instance of <see cref="Link"/> .</returns>

		public Link AddIds(params uint[] values)
		{
			var newIds = ids.AddRange(values);
			return With(ids: newIds);
		}

		/// <summary>
		/// Adds values to the <see cref="Ids"/> immutable array and returns a new instance of <see cref="Link"/> if the array has changed.
		/// </summary>
		/// <param name="values">The values to add to those already in the immutable array.</param>
		/// <returns>A new instance of <see cref="Link"/> .</returns>

		public Link AddIds(IEnumerable<uint> values)
		{
			var newIds = ids.AddRange(values);
			return With(ids: newIds);
		}
		/// <summary>
		/// Removes the specified value from the <see cref="Attributes"/> immutable array and returns a new instance of <see cref="Link"/> if the array has changed.
		///</summary>
		/// <param name="value">The value to be removed from the fields.</param>
		/// <returns>A new instance of <see cref="Link"/> without the removed <paramref name="value"/>.</returns>

		public new Link RemoveAttribute(AttributeData value)
		{
			return (Link)base.RemoveAttribute(value);
		}

		/// <summary>
		/// Removes all values from the <see cref="Attributes"/> immutable array and returns a new instance of <see cref="Link"/> if the array has changed.
		/// </summary>

		public new Link RemoveAttributes()
		{
			return (Link)base.RemoveAttributes();
		}

		/// <summary>
		/// Removes all specified values from the <see cref="Attributes"/> immutable array and returns a new instance of <see cref="Link"/> if the array has changed.
		///</summary>
		/// <returns>A new instance of <see cref="Link"/> with with the values in <paramref name="values"/> removed.</returns>

		public new Link RemoveAttributes(IEnumerable<AttributeData> values)
		{
			return (Link)base.RemoveAttributes(values);
		}

		/// <summary>
		/// Removes all specified values from the <see cref="Attributes"/> immutable array and returns a new instance of <see cref="Link"/> if the array has changed.
		///</summary>
		/// <returns>A new instance of <see cref="Link"/> with with the values in <paramref name="values"/> removed.</returns>

		public new Link RemoveAttributes(params AttributeData[] values)
		{
			return (Link)base.RemoveAttributes(values);
		}
		/// <summary>
		/// Removes the specified value from the <see cref="Ids"/> immutable array and returns a new instance of <see cref="Link"/> if the array has changed.
		///</summary>
		/// <param name="value">The value to be removed from the fields.</param>
		/// <returns>A new instance of <see cref="Link"/> without the removed <paramref name="value"/>.</returns>

		public Link RemoveId(uint value)
		{
			// Removes only the first matching occurrence, so a duplicated id stays in the array
			// once. If the value is absent, the same array comes back and With returns this.
			var newIds = ids.Remove(value);
			return With(ids: newIds);
		}

		/// <summary>
		/// Removes all specified values from the <see cref="Ids"/> immutable array and returns a new instance of <see cref="Link"/> if the array has changed.
		///</summary>
		/// <param name="values">The values to remove if they exist in the immutable array.</param>
		/// <returns>A new instance of <see cref="Link"/> with with the values in <paramref name="values"/> removed.</returns>

		public Link RemoveIds(params uint[] values)
		{
			var newIds = ids.RemoveRange(values);
			return With(ids: newIds);
		}

		/// <summary>
		/// Removes all specified values from the <see cref="Ids"/> immutable array and returns a new instance of <see cref="Link"/> if the array has changed.
		///</summary>
		/// <param name="values">The values to remove if they exist in the immutable array.</param>
		/// <returns>A new instance of <see cref="Link"/> with with the values in <paramref name="values"/> removed.</returns>

		public Link RemoveIds(IEnumerable<uint> values)
		{
			var newIds = ids.RemoveRange(values);
			return With(ids: newIds);
		}

		/// <summary>
		/// Removes all values from the <see cref="Ids"/> immutable array and returns a new instance of <see cref="Link"/> if the array has changed.
		/// </summary>

		public Link RemoveIds()
		{
			// After clearing, SourceId and SinkId both come from FirstOrDefault and LastOrDefault
			// on an empty array, which gives 0.
			var newIds = ids.Clear();
			return With(ids: newIds);
		}
		/// <summary>
		/// Creates a new instance of the <see cref="Link"/> ImmutableObjectGraph type.
		/// </summary>
		/// <param name="serializedId"></param>
		/// <param name="mergeId"></param>
		/// <param name="touchCount"></param>
		/// <param name="attributes"></param>
		/// <param name="ids"></param>
		/// <param name="isHidden"></param>
		/// <param name="isFeedback"></param>
		/// <returns>A new instance of the <see cref="Link"/> class.</returns>
        public Link With(
			Optional<string> serializedId = default, Optional<uint> mergeId = default, Optional<uint> touchCount = default, Optional<ImmutableArray<AttributeData>> attributes = default, Optional<ImmutableArray<uint>> ids = default, Optional<bool> isHidden = default, Optional<bool> isFeedback = default)
		{
            // Routes through the virtual WithCore so that derived types can return their own type
            // while the identity is kept.
            return WithCore(serializedId, mergeId, touchCount, attributes, ids, isHidden, isFeedback);
        }

		/// <summary>
		/// Returns a new instance of <see cref="Link"/> with the <see cref="Attributes"/> specified value..
		///</summary>
		/// <param name="values">The values to add.</param>
		/// <returns>A new instance of <see cref="Link"/> with the <see cref="Attributes"/> specified value..</returns>

		public new Link WithAttributes(IEnumerable<AttributeData> values)
		{
			return (Link)base.WithAttributes(values);
		}

		/// <summary>
		/// Returns a new instance of <see cref="Link"/> with the <see cref="Attributes"/> specified value..
		///</summary>
		/// <param name="value">The value to set.</param>
		/// <returns>A new instance of <see cref="Link"/> with the <see cref="Attributes"/> specified value..</returns>

		public new Link WithAttributes(ImmutableArray<AttributeData> value)
		{
			return (Link)base.WithAttributes(value);
		}

		/// <summary>
		/// Returns a new instance of <see cref="Link"/> with the <see cref="Attributes"/> specified value..
		///</summary>
		/// <param name="values">The values to set.</param>
		/// <returns>A new instance of <see cref="Link"/> with the <see cref="Attributes"/> specified value..</returns>

		public new Link WithAttributes(params AttributeData[] values)
		{
			return (Link)base.WithAttributes(values);
		}
		/// <summary>
		/// Returns a new instance of <see cref="Link"/> with the <see cref="Ids"/> specified value..
		///</summary>
		/// <param name="value">The value to set.</param>
		/// <returns>A new instance of <see cref="Link"/> with the <see cref="Ids"/> specified value..</returns>

		public Link WithIds(ImmutableArray<uint> value)
		{
			// Returns this when the same array is passed, so no new instance is made. A different
			// array with equal contents still produces a new Link.
			if (value == ids) return (Link)this;
			var newValue = Optional.For(value);
			return With(ids: newValue);
		}
		/// <summary>
		/// Returns a new instance of <see cref="Link"/> with the <see cref="Ids"/> immutable array replaced with the specified array of values.
		///</summary>
		/// <param name="values">The values to set.</param>
		/// <returns>A new instance of <see cref="Link"/> with the <see cref="Ids"/> specified value..</returns>

		public Link WithIds(params uint[] values)
		{
			// ResetContents works from the current array. The result then goes through With, which
			// returns this when the resulting array is the same one.
			var newValues = this.ids.ResetContents(values);
			return With(ids: newValues);
		}

		/// <summary>
		/// Returns a new instance of <see cref="Link"/> with the <see cref="Ids"/> immutable array replaced with the specified array of values.
		///</summary>
		/// <param name="values">The values to set.</param>
		/// <returns>A new instance of <see cref="Link"/> with the <see cref="Ids"/> specified value..</returns>

		public Link WithIds(IEnumerable<uint> values)
		{
			var newValues = this.ids.ResetContents(values);
			return With(ids: newValues);
		}

		/// <summary>
		/// Returns a new instance of <see cref="Link"/> with the <see cref="IsFeedback"/> specified value..
		///</summary>
		/// <param name="value">The value to set.</param>
		/// <returns>A new instance of <see cref="Link"/> with the <see cref="IsFeedback"/> specified value..</returns>

		public Link WithIsFeedback(bool value)
		{
			if (value == isFeedback) return (Link)this;
			var newValue = Optional.For(value);
			return With(isFeedback: newValue);
		}
		/// <summary>
		/// Returns a new instance of <see cref="Link"/> with the <see cref="IsHidden"/> specified value..
		///</summary>
		/// <param name="value">The value to set.</param>
		/// <returns>A new instance of <see cref="Link"/> with the <see cref="IsHidden"/> specified value..</returns>

		public Link WithIsHidden(bool value)
		{
			if (value == isHidden) return (Link)this;
			var newValue = Optional.For(value);
			return With(isHidden: newValue);
		}

		/// <summary>
		/// Returns a new instance of <see cref="Link"/> with the <see cref="MergeId"/> specified value..
		///</summary>
		/// <param name="value">The value to set.</param>
		/// <returns>A new instance of <see cref="Link"/> with the <see cref="MergeId"/> specified value..</returns>

		public new Link WithMergeId(uint value)
		{
			return (Link)base.WithMergeId(value);
		}

		/// <summary>
		/// Returns a new instance of <see cref="Link"/> with the <see cref="SerializedId"/> specified value..
		///</summary>
		/// <param name="value">The value to set.</param>
		/// <returns>A new instance of <see cref="Link"/> with the <see cref="SerializedId"/> specified value..</returns>

		public new Link WithSerializedId(string value)
		{
			return (Link)base.WithSerializedId(value);
		}

		/// <summary>
		/// Returns a new instance of <see cref="Link"/> with the <see cref="TouchCount"/> specified value..
		///</summary>
		/// <param name="value">The value to set.</param>
		/// <returns>A new instance of <see cref="Link"/> with the <see cref="TouchCount"/> specified value..</returns>

		public new Link WithTouchCount(uint value)
		{
			return (Link)base.WithTouchCount(value);
		}
		/// <summary>
		/// Creates a new instance of the <see cref="Link"/> ImmutableObjectGraph type.
		/// </summary>
		/// <param name="ids"></param>
		/// <param name="serializedId"></param>
		/// <param name="mergeId"></param>
		/// <param name="touchCount"></param>
		/// <param name="attributes"></param>
		/// <param name="isHidden"></param>
		/// <param name="isFeedback"></param>
        /// <param name="identity"></param>
		/// <returns>A new instance of the <see cref="Link"/> class.</returns>
        internal static Link CreateWithIdentity(
			ImmutableArray<uint> ids,
			Optional<string> serializedId = default, Optional<uint> mergeId = default, Optional<uint> touchCount = default, Optional<ImmutableArray<AttributeData>> attributes = default, Optional<bool> isHidden = default, Optional<bool> isFeedback = default, Optional<uint> identity = default)
		{
			// A caller can pin a known identity here, while an undefined one falls back to a fresh
			// id the same way Create does. Passing 0 would equal DefaultInstance's identity, and
			// WithFactory could then return the default instance when no other field differs.
			if (!identity.IsDefined) identity = NewIdentity();
			return DefaultInstance
				.WithFactory(
					serializedId: serializedId.GetValueOrDefault(DefaultInstance.SerializedId),
					mergeId: mergeId.GetValueOrDefault(DefaultInstance.MergeId),
					touchCount: touchCount.GetValueOrDefault(DefaultInstance.TouchCount),
					attributes: attributes.GetValueOrDefault(DefaultInstance.Attributes),
					ids: Optional.For(ids),
					isHidden: isHidden.GetValueOrDefault(DefaultInstance.IsHidden),
					isFeedback: isFeedback.GetValueOrDefault(DefaultInstance.IsFeedback),
					identity: identity);
        }

		/// <summary>
		/// Determines which properties differ between the current instance and another element.
		/// </summary>
		/// <param name="other">An element to compare with this instance.</param>
		/// <returns>The set of properties whose values differ.</returns>
        protected override ElementChangedProperties DiffProperties(Element other)
		{
			var prev = base.DiffProperties(other);
            // The ReferenceEquals check skips the field comparisons when the element is compared
            // with itself. A non-Link other only gets the base differences.
            if (other is Link otherAsLink && !ReferenceEquals(other, this))
            {
					// Ids are compared by array reference, so a rebuilt array with the same
					// contents is still reported as a change to Ids.
					if (Ids != otherAsLink.Ids) prev |= ElementChangedProperties.Ids;
					if (IsHidden != otherAsLink.IsHidden) prev |= ElementChangedProperties.IsHidden;
					if (IsFeedback != otherAsLink.IsFeedback) prev |= ElementChangedProperties.IsFeedback;
            }
			return prev;
		}

		/// <summary>
		/// Creates a new instance of the <see cref="Link"/> ImmutableObjectGraph type.
		/// </summary>
		/// <param name="serializedId"></param>
		/// <param name="mergeId"></param>
		/// <param name="touchCount"></param>
		/// <param name="attributes"></param>
		/// <returns>A new instance of the <see cref="Link"/> class.</returns>
		protected override Element WithCore(
			Optional<string> serializedId = default, Optional<uint> mergeId = default, Optional<uint> touchCount = default, Optional<ImmutableArray<AttributeData>> attributes = default)
		{
            // Overrides the base WithCore so that edits through the Element-typed API also go
            // through WithFactory and come back as a Link, keeping ids, isHidden and isFeedback.
            return WithFactory(
				serializedId: serializedId,
				mergeId: mergeId,
				touchCount: touchCount,
				attributes: attributes);
		}
		/// <summary>
		/// Creates a new instance of the <see cref="Link"/> ImmutableObjectGraph type.
		/// </summary>
		/// <param name="serializedId"></param>
		/// <param name="mergeId"></param>
		/// <param name="touchCount"></param>
		/// <param name="attributes"></param>
		/// <param name="ids"></param>
		/// <param name="isHidden"></param>
		/// <param name="isFeedback"></param>
		/// <returns>A new instance of the <see cref="Link"/> class.</returns>
        protected virtual Link WithCore(
			Optional<string> serializedId = default, Optional<uint> mergeId = default, Optional<uint> touchCount = default, Optional<ImmutableArray<AttributeData>> attributes = default, Optional<ImmutableArray<uint>> ids = default, Optional<bool> isHidden = default, Optional<bool> isFeedback = default)
		{
            // Passes the current Identity, so a copy made with With keeps the same identity as its
            // source. Create and CreateWithIdentity are the paths that assign a new or
            // caller-chosen identity.
            return WithFactory(
				serializedId: serializedId,
				mergeId: mergeId,
				touchCount: touchCount,
				attributes: attributes,
				ids: ids,
				isHidden: isHidden,
				isFeedback: isFeedback,
				identity: Optional.For(Identity));
		}
		/// <summary>
		/// The default instance of the <see cref="Link"/> ImmutableObjectGraph type.
		/// </summary>
		/// <remarks>
		/// Use this instance as a starting point for construction or to determine what the default values are for instances created by
		/// <see cref="With"/> and <see cref="Create"/>.
		/// </remarks>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private static readonly Link DefaultInstance = GetDefaultTemplate();


		private static void CreateDefaultTemplate(ref Template template)
		{
			#pragma warning disable 618
			// Both arrays are set to Empty because a default ImmutableArray is uninitialized, and
			// calls such as Add, FirstOrDefault or LastOrDefault on it would throw. The remaining
			// template fields keep their zero, false or null defaults.
			template.Attributes = ImmutableArray<AttributeData>.Empty;
			template.Ids = ImmutableArray<uint>.Empty;
            #pragma warning restore 618
        }

		/// <summary>
		/// Holds the starting values for DefaultInstance. Fields left unassigned keep their default
		/// values.
		/// </summary>
		private struct Template
		{
			internal ImmutableArray<AttributeData> Attributes;
			internal ImmutableArray<uint> Ids;
			internal bool IsFeedback;
			internal bool IsHidden;
			internal uint MergeId;
			internal string SerializedId;
			internal uint TouchCount;
		}

		private static Link GetDefaultTemplate()
		{
			Template template;
            template = default;
			CreateDefaultTemplate(ref template);
            // The default template is built with identity 0 and skipValidation true, so
            // EnsureSerializedId does not run for it. The result is only used as the base that
            // Create and CreateWithIdentity copy from.
            return new Link(0,template.SerializedId,template.MergeId,template.TouchCount,template.Attributes,template.Ids,template.IsHidden,template.IsFeedback,skipValidation:true);
		}
		/// <summary>
		/// This constructor is obsolete and intended for deserializers only.
		/// Use the static <see cref="Create"/> factory method instead.
		/// </summary>
		[Obsolete("This constructor for use with deserializers only. Use the static Create factory method instead.")]
        public Link(string SerializedId, uint MergeId, uint TouchCount, ImmutableArray<AttributeData> Attributes, ImmutableArray<uint> Ids, bool IsHidden, bool IsFeedback)
            : this(NewIdentity(), SerializedId, MergeId, TouchCount, Attributes, Ids, IsHidden, IsFeedback, false)
        {
        }

		/// <summary>
		/// Constructor that allows construction of a new <see cref="Link" /> object with all property values initialized the first time.
		/// </summary>
		protected Link(uint identity, string serializedId, uint mergeId, uint touchCount, ImmutableArray<AttributeData> attributes, ImmutableArray<uint> ids, bool isHidden, bool isFeedback, bool skipValidation) : base(identity, serializedId, mergeId, touchCount, attributes, skipValidation)
		{
			// Fields are assigned before Validate runs, so any validation that reads this Link
			// sees the new values.
			this.ids = ids;
			this.isHidden = isHidden;
			this.isFeedback = isFeedback;
			// Only GetDefaultTemplate passes true here, and every other construction path
			// validates.
			if (!skipValidation)
			{
				Validate();
			}
		}		

		public ImmutableArray<uint> Ids => ids;

		public bool IsFeedback => isFeedback;

		public bool IsHidden => isHidden;

        private Link WithFactory(Optional<string> serializedId = default(Optional<string>), Optional<uint> mergeId = default(Optional<uint>), Optional<uint> touchCount = default(Optional<uint>), Optional<ImmutableArray<AttributeData>> attributes = default(Optional<ImmutableArray<AttributeData>>), Optional<ImmutableArray<uint>> ids = default(Optional<ImmutableArray<uint>>), Optional<bool> isHidden = default(Optional<bool>), Optional<bool> isFeedback = default(Optional<bool>), Optional<uint> identity = default(Optional<uint>))
        {
            // Builds a new instance only when some defined argument differs from the current
            // value, and otherwise returns this same object. For ImmutableArray fields the != test
            // compares the underlying array reference, not the contents, so an equal but
            // separately built array still counts as a change.
            if ((identity.IsDefined && (identity.Value != this.Identity)) ||
                (serializedId.IsDefined && (serializedId.Value != this.SerializedId)) ||
                (mergeId.IsDefined && (mergeId.Value != this.MergeId)) ||
                (touchCount.IsDefined && (touchCount.Value != this.TouchCount)) ||
                (attributes.IsDefined && (attributes.Value != this.Attributes)) ||
                (ids.IsDefined && (ids.Value != this.Ids)) ||
                (isHidden.IsDefined && (isHidden.Value != this.IsHidden)) ||
                (isFeedback.IsDefined && (isFeedback.Value != this.IsFeedback)))
            {
                // Fields left undefined keep this instance's values, and this path always runs
                // validation, so every copy made through With or Create gets EnsureSerializedId
                // applied. The identity passes through unchanged unless one was given.
                return new Link(
                    identity.GetValueOrDefault(this.Identity),
                    serializedId.GetValueOrDefault(this.SerializedId),
                    mergeId.GetValueOrDefault(this.MergeId),
                    touchCount.GetValueOrDefault(this.TouchCount),
                    attributes.GetValueOrDefault(this.Attributes),
                    ids.GetValueOrDefault(this.Ids),
                    isHidden.GetValueOrDefault(this.IsHidden),
                    isFeedback.GetValueOrDefault(this.IsFeedback),
                    skipValidation: false);
            }
            
            return this;
        }

        /// <summary>
        /// Checks only the serialized id, so ids may be empty or contain duplicates and still pass
        /// validation.
        /// </summary>
        private void Validate()
        {
            EnsureSerializedId();
        }
	}
}
