namespace VL.Model.Internal
{
	using System;
	using System.Collections.Generic;
	using System.Collections.Immutable;
	using System.Diagnostics;
	using System.Linq;
	using ImmutableObjectGraph;

	internal partial class NodeFragment : Element
	{
		/// <summary>This type exists only to support the <see cref="NodeFragment.Create"/> factory method.</summary>
		private struct Template
		{
			internal ImmutableArray<AttributeData> Attributes;
			internal uint MergeId;
			internal NameAndVersion NameOfOperation;
			internal string SerializedId;
			internal uint TouchCount;
		}

		/// <summary>
		/// The default instance of the <see cref="NodeFragment"/> class.
		/// </summary>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private static readonly NodeFragment DefaultInstance = GetDefaultTemplate();

		private readonly NameAndVersion nameOfOperation;

		/// <summary>
		/// Initializes a new instance of the <see cref="NodeFragment"/> class for use by deserializers.
		/// </summary>
		[System.Obsolete("This constructor for use with deserializers only. Use the static Create factory method instead.")]
		public NodeFragment(string SerializedId, uint MergeId, uint TouchCount, ImmutableArray<AttributeData> Attributes, NameAndVersion NameOfOperation)
			: this(NewIdentity(), SerializedId, MergeId, TouchCount, Attributes, NameOfOperation, skipValidation: false)
		{
		}

		/// <summary>
		/// Prevents a default instance of the <see cref="NodeFragment"/> class from being created.
		/// </summary>
		protected NodeFragment(uint identity, string serializedId, uint mergeId, uint touchCount, ImmutableArray<AttributeData> attributes, NameAndVersion nameOfOperation, bool skipValidation)
			: base(identity, serializedId, mergeId, touchCount, attributes, skipValidation)
		{
						this.nameOfOperation = nameOfOperation;
			// The default instance passes skipValidation true, since it is built before any
			// serialized id can be assigned.
			if (!skipValidation)
			{
				this.Validate();
			}
		}

				public NameAndVersion NameOfOperation => this.nameOfOperation;

		/// <summary>
		/// Creates a <see cref="NodeFragment"/> object prepopulated with default values.
		/// </summary>
		public static NodeFragment Create(NameAndVersion nameOfOperation, Optional<string> serializedId = default, Optional<uint> mergeId = default, Optional<uint> touchCount = default, Optional<ImmutableArray<AttributeData>> attributes = default)
		{
					// A fresh identity is always passed, so even a Create call with all-default
					// values differs from DefaultInstance in identity and never returns the shared
					// default.
					var identity = Optional.For(NewIdentity());
			return DefaultInstance.WithFactory(serializedId: Optional.For(serializedId.GetValueOrDefault(DefaultInstance.SerializedId)), mergeId: Optional.For(mergeId.GetValueOrDefault(DefaultInstance.MergeId)), touchCount: Optional.For(touchCount.GetValueOrDefault(DefaultInstance.TouchCount)), attributes: Optional.For(attributes.GetValueOrDefault(DefaultInstance.Attributes)), nameOfOperation: Optional.For(nameOfOperation), identity: identity);
		}

		/// <summary>
		/// Adds the specified Attribute to the Attributes collection.
		/// </summary>
		public new NodeFragment AddAttribute(AttributeData value) => (NodeFragment)base.AddAttribute(value);

		/// <summary>
		/// Adds the specified Attributes to the Attributes collection.
		/// </summary>
		public new NodeFragment AddAttributes(IEnumerable<AttributeData> values) => (NodeFragment)base.AddAttributes(values);

		/// <summary>
		/// Adds the specified Attributes to the Attributes collection.
		/// </summary>
		public new NodeFragment AddAttributes(params AttributeData[] values) => (NodeFragment)base.AddAttributes(values);

		/// <summary>
		/// Removes the specified Attribute from the Attributes collection.
		/// </summary>
		public new NodeFragment RemoveAttribute(AttributeData value) => (NodeFragment)base.RemoveAttribute(value);

		/// <summary>
		/// Removes all values from the Attributes collection.
		/// </summary>
		public new NodeFragment RemoveAttributes() => (NodeFragment)base.RemoveAttributes();

		/// <summary>
		/// Removes the specified Attributes from the Attributes collection.
		/// </summary>
		public new NodeFragment RemoveAttributes(IEnumerable<AttributeData> values) => (NodeFragment)base.RemoveAttributes(values);

		/// <summary>
		/// Removes the specified Attributes from the Attributes collection.
		/// </summary>
		public new NodeFragment RemoveAttributes(params AttributeData[] values) => (NodeFragment)base.RemoveAttributes(values);

		/// <summary>
		/// Creates a new instance of <see cref="NodeFragment" /> that is a copy of the current instance with the specified property values.
		/// </summary>
		public NodeFragment With(Optional<string> serializedId = default, Optional<uint> mergeId = default, Optional<uint> touchCount = default, Optional<ImmutableArray<AttributeData>> attributes = default, Optional<NameAndVersion> nameOfOperation = default)
		{
			return this.WithCore(serializedId: serializedId, mergeId: mergeId, touchCount: touchCount, attributes: attributes, nameOfOperation: nameOfOperation);
		}

		/// <summary>
		/// Creates a new instance of <see cref="NodeFragment" /> that is a copy of the current instance with the specified collection value.
		/// </summary>
		public new NodeFragment WithAttributes(params AttributeData[] values) => (NodeFragment)base.WithAttributes(values);

		/// <summary>
		/// Creates a new instance of <see cref="NodeFragment" /> that is a copy of the current instance with the specified collection value.
		/// </summary>
		public new NodeFragment WithAttributes(ImmutableArray<AttributeData> value) => (NodeFragment)base.WithAttributes(value);

		/// <summary>
		/// Creates a new instance of <see cref="NodeFragment" /> that is a copy of the current instance with the specified collection value.
		/// </summary>
		public new NodeFragment WithAttributes(IEnumerable<AttributeData> values) => (NodeFragment)base.WithAttributes(values);

		/// <summary>
		/// Creates a new instance of <see cref="NodeFragment" /> that is a copy of the current instance with the specified <see cref="Element.MergeId" /> value.
		/// </summary>
		public new NodeFragment WithMergeId(uint value) => (NodeFragment)base.WithMergeId(value);

		/// <summary>
		/// Creates a new instance of <see cref="NodeFragment" /> that is a copy of the current instance with the specified <see cref="NameOfOperation" /> value.
		/// </summary>
		public NodeFragment WithNameOfOperation(NameAndVersion value)
		{
			// Equal values return the same instance without a call to With.
			if (value == this.nameOfOperation)
			{
				return this;
			}

			var optionalValue = Optional.For(value);
			return this.With(nameOfOperation: optionalValue);
		}

		/// <summary>
		/// Creates a new instance of <see cref="NodeFragment" /> that is a copy of the current instance with the specified <see cref="Element.SerializedId" /> value.
		/// </summary>
		public new NodeFragment WithSerializedId(string value) => (NodeFragment)base.WithSerializedId(value);

		/// <summary>
		/// Creates a new instance of <see cref="NodeFragment" /> that is a copy of the current instance with the specified <see cref="Element.TouchCount" /> value.
		/// </summary>
		public new NodeFragment WithTouchCount(uint value) => (NodeFragment)base.WithTouchCount(value);

		internal static NodeFragment CreateWithIdentity(NameAndVersion nameOfOperation, Optional<string> serializedId = default, Optional<uint> mergeId = default, Optional<uint> touchCount = default, Optional<ImmutableArray<AttributeData>> attributes = default, Optional<uint> identity = default)
		{
			// An identity left undefined gets a fresh one, so a value is chosen only when
			// reloading or copying needs to keep an existing identity.
			if (!identity.IsDefined)
			{
				identity = NewIdentity();
			}

			return DefaultInstance.WithFactory(serializedId: Optional.For(serializedId.GetValueOrDefault(DefaultInstance.SerializedId)), mergeId: Optional.For(mergeId.GetValueOrDefault(DefaultInstance.MergeId)), touchCount: Optional.For(touchCount.GetValueOrDefault(DefaultInstance.TouchCount)), attributes: Optional.For(attributes.GetValueOrDefault(DefaultInstance.Attributes)), nameOfOperation: Optional.For(nameOfOperation), identity: identity);
		}

		/// <inheritdoc/>
		protected override ElementChangedProperties DiffProperties(Element other)
		{
			var __result = base.DiffProperties(other);
			NodeFragment typedOther;
			// The operation name is compared only when the other element is a different
			// NodeFragment; for null, another type or the same instance, only the base flags are
			// returned.
			if (!ReferenceEquals(other, null) && (typedOther = other as NodeFragment) != null && !ReferenceEquals(other, this))
			{
								if (this.NameOfOperation != typedOther.NameOfOperation)
					__result |= ElementChangedProperties.NameOfOperation;
			}
			return __result;
		}

		/// <inheritdoc/>
		protected override Element WithCore(Optional<string> serializedId = default, Optional<uint> mergeId = default, Optional<uint> touchCount = default, Optional<ImmutableArray<AttributeData>> attributes = default)
		{
			// This base override leaves nameOfOperation undefined, so edits coming through Element
			// keep the current operation name.
			return this.WithFactory(serializedId: serializedId, mergeId: mergeId, touchCount: touchCount, attributes: attributes);
		}

		/// <summary>
		/// Creates a new instance of <see cref="NodeFragment" /> that is a copy of the current instance with the specified property values.
		/// </summary>
		protected virtual NodeFragment WithCore(Optional<string> serializedId = default, Optional<uint> mergeId = default, Optional<uint> touchCount = default, Optional<ImmutableArray<AttributeData>> attributes = default, Optional<NameAndVersion> nameOfOperation = default)
		{
			// The current identity is passed along, so edits made through With keep the element's
			// identity and only Create and CreateWithIdentity start a new one.
			return this.WithFactory(serializedId: serializedId, mergeId: mergeId, touchCount: touchCount, attributes: attributes, nameOfOperation: nameOfOperation, identity: Optional.For(this.Identity));
		}

		/// <summary>
		/// Creates a prepopulated builder for this instance suitable for mutation.
		/// </summary>
		/// <param name="builder">Receives the builder.</param>
		private static void CreateDefaultTemplate(ref Template builder)
		{
			// Attributes start as the empty array instead of a default ImmutableArray, so reading
			// Attributes on a new fragment does not see an uninitialized array.
			builder.Attributes = ImmutableArray<AttributeData>.Empty;
		}

		/// <summary>
		/// Gets the default instance of this Element.
		/// </summary>
		private static NodeFragment GetDefaultTemplate()
		{
			var builder = default(Template);
			CreateDefaultTemplate(ref builder);
			// The default instance is built with identity 0 and skipped validation, so its
			// serialized id is not ensured; it serves only as a base that the factories copy with
			// a fresh identity and validation.
			return new NodeFragment(identity: 0, serializedId: builder.SerializedId, mergeId: builder.MergeId, touchCount: builder.TouchCount, attributes: builder.Attributes, nameOfOperation: builder.NameOfOperation, skipValidation: true);
		}

		/// <summary>
		/// Performs any final class-specific validation of this instance, ensuring that any provided parameters that are required
		/// (e.g. non-null) are non-default, and where possible that invalid parameter combinations are detected.
		/// </summary>
		/// <exception cref="ArgumentException">Thrown if any argument is invalid.</exception>
		private void Validate()
		{
						this.EnsureSerializedId();
		}

		/// <summary>
		/// Creates or returns an existing instance with the specified changes.
		/// </summary>
		/// <returns>A new or reused instance of <see cref="NodeFragment" />.</returns>
		private NodeFragment WithFactory(Optional<string> serializedId = default, Optional<uint> mergeId = default, Optional<uint> touchCount = default, Optional<ImmutableArray<AttributeData>> attributes = default, Optional<NameAndVersion> nameOfOperation = default, Optional<uint> identity = default)
		{
			// A new instance is built only when some defined argument differs from the current
			// value; an empty call or a call with only equal values returns this, so callers may
			// compare by reference to detect a real change.
			if (identity.IsDefined && identity.Value != this.Identity ||
				serializedId.IsDefined && serializedId.Value != this.SerializedId ||
				mergeId.IsDefined && mergeId.Value != this.MergeId ||
				touchCount.IsDefined && touchCount.Value != this.TouchCount ||
				attributes.IsDefined && attributes.Value != this.Attributes ||
				nameOfOperation.IsDefined && nameOfOperation.Value != this.NameOfOperation)
			{
				// The new instance is built with skipValidation false, so every derived copy runs
				// Validate and gets a serialized id ensured.
				return new NodeFragment(
					identity: identity.GetValueOrDefault(this.Identity),
					serializedId: serializedId.GetValueOrDefault(this.SerializedId),
					mergeId: mergeId.GetValueOrDefault(this.MergeId),
					touchCount: touchCount.GetValueOrDefault(this.TouchCount),
					attributes: attributes.GetValueOrDefault(this.Attributes),
					nameOfOperation: nameOfOperation.GetValueOrDefault(this.NameOfOperation),
					skipValidation: false);
			}

						return this;
		}
	}
}
