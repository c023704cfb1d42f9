/*
 * Represents one attribute argument as an immutable value: a name, an enabled flag, a compile-time
 * value, its type reference, and a process-local identity number. Instances come from the Create
 * factories, which start from a shared default instance and pass through WithFactory, or from the
 * ObjectReader constructor during deserialization. The With family never mutates; a call returns
 * the same instance when nothing differs, or a new one that keeps the old identity. The value and
 * its type are serialized together as a nested ValueWithAnnotation, and the identity is not
 * written, so a deserialized argument gets a fresh one.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Diagnostics.Contracts;
using ImmutableObjectGraph;
using VL.Model;
using VL.Lang;
using VL.Model.Serialization;
using VL.Core;

namespace VL.Model.Internal
{
    using ImmutableObjectGraph;
	public class AttributeArgument : IObjectWriteable, IAttributeArgument
	{
		private readonly string name;
		private readonly bool isEnabled;
		private readonly CompileTimeValue value;
		private readonly TypeReference type;

		/// <summary>
		/// The identity is not part of the stored data, so a read argument gets a new number from
		/// the shared counter rather than the one it had when it was written.
		/// </summary>
		public AttributeArgument(ObjectReader reader)
		{
			this.identity = NewIdentity();
			this.name = reader.ReadProperty<string>("Name");
			this.isEnabled = reader.ReadProperty<bool>("IsEnabled");
            // The value and its type are stored as one nested object, so they are read together
            // and split into the two fields.
            var valueWithType = reader.ReadProperty<ValueWithAnnotation>("Value");
            this.value = valueWithType.SerializedValue;
			this.type = valueWithType.TypeAnnotation;
		}

		public virtual void WriteTo(ObjectWriter writer)
		{
			writer.WriteProperty("Name", name);
			writer.WriteProperty("IsEnabled", isEnabled);
			writer.WriteProperty("Value", new ValueWithAnnotation(type, value));
		}

		/// <summary>
		/// The value goes through WriteSerializedContent and ReadSerializedContent, while the type
		/// annotation is written and read as an ordinary property.
		/// </summary>
		class ValueWithAnnotation : IObjectWriteable
		{
			public ValueWithAnnotation(TypeReference type, CompileTimeValue serializedValue) : base()
			{
				this.TypeAnnotation = type;
				this.SerializedValue = serializedValue;
			}

            public ValueWithAnnotation(ObjectReader reader)
            {
                this.TypeAnnotation = reader.ReadProperty<TypeReference>("TypeAnnotation");
                this.SerializedValue = reader.ReadSerializedContent("SerializedValue");
            }

            public void WriteTo(ObjectWriter writer)
			{
				writer.WriteProperty("TypeAnnotation", TypeAnnotation);
				writer.WriteSerializedContent("SerializedValue", SerializedValue);
			}

			public CompileTimeValue SerializedValue { get; }
			public TypeReference TypeAnnotation { get; }
		}
	    
		/// <summary>
		/// The value goes through CompileTimeValue.From, and the CLR type is mapped to a VL type
		/// and resolved against the document's resolver. The as cast gives null when the resolved
		/// reference is not a TypeReference; the ! only silences the nullable warning.
		/// </summary>
		public static AttributeArgument Create(object value, Type type, VL.Lang.Symbols.DocSymbols forDoc, Optional<string> name = default(Optional<string>), Optional<bool> isEnabled = default(Optional<bool>))
        {
            return Create(CompileTimeValue.From(value, true), (ReferenceToSymbol.ToTypeReference(type.ToVlType(), forDoc.Resolver) as TypeReference)!, name, isEnabled);
        }
        
        /// <summary>
        /// Uses typeof(T), the static type at the call site, not the value's runtime type; for
        /// example Create&lt;object&gt;("x", doc) records object, not string.
        /// </summary>
        public static AttributeArgument Create<T>(T value, VL.Lang.Symbols.DocSymbols forDoc, Optional<string> name = default(Optional<string>), Optional<bool> isEnabled = default(Optional<bool>))
        {
            return Create(value, typeof(T), forDoc, name, isEnabled);
        }

        CompileTimeValue IAttributeArgument.Value => Value;

        #region Constructors
		
		[Obsolete("This constructor for use with deserializers only. Use the static Create factory method instead.")]
		public AttributeArgument(string Name, bool IsEnabled, CompileTimeValue Value, TypeReference Type)
			: this(NewIdentity(), Name, IsEnabled, Value, Type, false)
		{
		}

		protected AttributeArgument(uint identity, string name, bool isEnabled, CompileTimeValue value, TypeReference type, bool skipValidation)
		{
			this.identity = identity;
			this.name = name;
			this.isEnabled = isEnabled;
			this.value = value;
			this.type = type;
		}

		#endregion

		#region Properties
		public bool IsEnabled => isEnabled;
		public string Name => name;
		public TypeReference Type => type;
		public CompileTimeValue Value => value;
		#endregion

		#region Factory methods
		/// <summary>
		/// One counter shared by all AttributeArgument instances. The first identity handed out is
		/// 1, which differs from the default instance's 0.
		/// </summary>
		private static int lastIdentityProduced;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private readonly uint identity;
		protected internal uint Identity => this.identity;

		/// <summary>
		/// After int.MaxValue the int counter wraps to negative values, and the unchecked cast maps
		/// them onto the upper half of the uint range, so int.MinValue becomes 2147483648.
		/// </summary>
		protected static uint NewIdentity() => unchecked((uint)System.Threading.Interlocked.Increment(ref lastIdentityProduced));

		/// <summary>
		/// Built from a zeroed Template: Name and Type are null, IsEnabled is false, Value is its
		/// type's default, and the identity is 0.
		/// </summary>
		private static AttributeArgument GetDefaultTemplate()
		{
			Template t = default(Template);
			return new AttributeArgument(0, t.Name, t.IsEnabled, t.Value, t.Type, true);
		}

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private static readonly AttributeArgument DefaultInstance = GetDefaultTemplate();

		private struct Template
		{
			internal bool IsEnabled;
			internal string Name;
			internal TypeReference Type;
			internal CompileTimeValue Value;
		}

		/// <summary>
		/// Passes a fresh identity to WithFactory on DefaultInstance. Because it differs from 0, a
		/// new object is built. Example: with the counter at 4, Create(v, t) yields identity 5,
		/// with Name null and IsEnabled false unless they are given.
		/// </summary>
		public static AttributeArgument Create(
			CompileTimeValue value,
			TypeReference type,
			Optional<string> name = default(Optional<string>),
			Optional<bool> isEnabled = default(Optional<bool>)
        ) {
			Optional<uint> identity_optional = NewIdentity();

			return DefaultInstance.WithFactory(
				name.GetValueOrDefault(DefaultInstance.Name), isEnabled.GetValueOrDefault(DefaultInstance.IsEnabled),
				value, type,
				identity: identity_optional
			);
		}

        #endregion

		#region WithCode
		[Pure]
		public AttributeArgument With(
			Optional<string> name = default(Optional<string>),
			Optional<bool> isEnabled = default(Optional<bool>),
			Optional<CompileTimeValue> value = default(Optional<CompileTimeValue>),
			Optional<TypeReference> type = default(Optional<TypeReference>)
        ) {

			return WithCore(name, isEnabled, value, type);
		}

		[Pure]
	    public AttributeArgument WithIsEnabled(bool value)
	    {
	        // Equal input returns this itself, so a no-op edit yields a reference-equal result.
	        if (value == this.isEnabled)
	        {
	            return this;
	        }

	        var newOptional = Optional.For(value);

	        return this.With(isEnabled: newOptional);
	    }

        [Pure]
	    public AttributeArgument WithName(string value)
	    {
	        if (value == this.name)
	        {
	            return this;
	        }

	        return this.With(name: Optional.For(value));
	    }
			    
		[Pure]
	    public AttributeArgument WithType(TypeReference value)
	    {
	        if (value == this.type)
	        {
	            return this;
	        }

	        var newOptional = Optional.For(value);

	        return this.With(type: newOptional);
	    }

		[Pure]
	    public AttributeArgument WithValue(CompileTimeValue value)
	    {
	        if (value == this.value)
	        {
	            return this;
	        }

	        var newOptional = Optional.For(value);

	        return this.With(value: newOptional);
	    }

		/// <summary>
		/// Every edit comes through here with the current identity, so the edited copy keeps it;
		/// only Create supplies a new one.
		/// </summary>
		protected virtual AttributeArgument WithCore(Optional<string> name = default(Optional<string>), Optional<bool> isEnabled = default(Optional<bool>), Optional<CompileTimeValue> value = default(Optional<CompileTimeValue>), Optional<TypeReference> type = default(Optional<TypeReference>))
		{
			return this.WithFactory(name, isEnabled, value, type, Optional.For(this.Identity));
		}

		private AttributeArgument WithFactory(Optional<string> name = default(Optional<string>), Optional<bool> isEnabled = default(Optional<bool>), Optional<CompileTimeValue> value = default(Optional<CompileTimeValue>), Optional<TypeReference> type = default(Optional<TypeReference>), Optional<uint> identity = default(Optional<uint>))
		{
			// The non-short-circuit | evaluates every comparison but gives the same answer as ||.
			// A copy is made only if some defined field differs by its type's != operator;
			// undefined optionals fall back to the current values.
			if ((identity.IsDefined && identity.Value != this.Identity)
				| (name.IsDefined && name.Value != this.Name)
				| (isEnabled.IsDefined && isEnabled.Value != this.IsEnabled)
				| (value.IsDefined && value.Value != this.Value)
				| (type.IsDefined && type.Value != this.Type))
			{
				return new AttributeArgument(identity.GetValueOrDefault(this.Identity), name.GetValueOrDefault(this.Name), isEnabled.GetValueOrDefault(this.IsEnabled), value.GetValueOrDefault(this.Value), type.GetValueOrDefault(this.Type), false);
			}
			else
			{
				return this;
			}
		}
		#endregion
	}
}
