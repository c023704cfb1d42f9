/*
 * Represents one applied attribute as an immutable value: a type reference, an array of positional
 * arguments and an array of named arguments, plus a process-local identity. Create and the
 * ObjectReader constructor produce instances. Each Add, Remove and With method builds a new array
 * and funnels it through With, WithCore and WithFactory. These return the same instance when
 * nothing changed, and otherwise a copy that keeps the identity. Arrays are compared with
 * ImmutableArray's == operator, which checks whether both wrap the same underlying array, not
 * whether their elements are equal.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Diagnostics.Contracts;
using System.Collections.Immutable;
using ImmutableObjectGraph;
using VL.Lang;
using VL.Model.Serialization;
namespace VL.Model.Internal
{
	public class AttributeData : IObjectWriteable, IAttributeData 
	{
	    private readonly TypeReference typeReference;
	    private readonly ImmutableArray<AttributeArgument> arguments;
	    private readonly ImmutableArray<AttributeArgument> namedArguments;

	    #region Constructors
	    
	    /// <summary>
	    /// The identity is not serialized, so a read attribute always gets a fresh number from this
	    /// class's own counter.
	    /// </summary>
	    public AttributeData(ObjectReader reader)
	    {
	        this.identity = NewIdentity();
	        this.typeReference = reader.ReadProperty<TypeReference>("TypeReference");
	    	this.arguments = reader.ReadPropertyRange<AttributeArgument>("Arguments");
	    	this.namedArguments = reader.ReadPropertyRange<AttributeArgument>("NamedArguments");
	    }
	
		public void WriteTo(ObjectWriter writer)
		{
		    writer.WriteProperty("TypeReference", this.typeReference);
		    writer.WritePropertyRange("Arguments", this.arguments);
		    writer.WritePropertyRange("NamedArguments", this.namedArguments);
		}
		
	    /// <summary>
	    /// CastUp reinterprets the same backing array as the interface element type, so these views
	    /// don't copy the arguments.
	    /// </summary>
	    ImmutableArray<IAttributeArgument> IAttributeData.Arguments => ImmutableArray<IAttributeArgument>.CastUp(Arguments);
	    ImmutableArray<IAttributeArgument> IAttributeData.NamedArguments => ImmutableArray<IAttributeArgument>.CastUp(NamedArguments);
	
		[Obsolete("This constructor for use with deserializers only. Use the static Create factory method instead.")]
		public AttributeData(TypeReference TypeReference, ImmutableArray<AttributeArgument> Arguments, ImmutableArray<AttributeArgument> NamedArguments)
			: this(NewIdentity(), TypeReference, Arguments, NamedArguments, false)
		{
		}
	
		protected AttributeData(uint identity, TypeReference typeReference, ImmutableArray<AttributeArgument> arguments, ImmutableArray<AttributeArgument> namedArguments, bool skipValidation)
		{
			this.identity = identity;
			this.typeReference = typeReference;
			this.arguments = arguments;
			this.namedArguments = namedArguments;
		}

		/// <summary>
		/// The arrays must start as Empty rather than default. A default ImmutableArray throws on
		/// Add, AddRange and most other operations, so without this, Create(type).AddArgument(a)
		/// would fail.
		/// </summary>
		private static void CreateDefaultTemplate(ref Template template)
		{
			template.Arguments = ImmutableArray<AttributeArgument>.Empty;
			template.NamedArguments = ImmutableArray<AttributeArgument>.Empty;
		}
	
		private static AttributeData GetDefaultTemplate()
		{
			Template t = default(Template);
			CreateDefaultTemplate(ref t);
			// TypeReference stays null in the template; Create passes the caller's type reference
			// as a defined value, which replaces it.
			return new AttributeData(0, t.TypeReference, t.Arguments, t.NamedArguments, true);
	    }

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private static readonly AttributeData DefaultInstance = GetDefaultTemplate();

		private struct Template
		{
			internal ImmutableArray<AttributeArgument> Arguments;
			internal ImmutableArray<AttributeArgument> NamedArguments;
			internal TypeReference TypeReference;
		}

		#endregion

		#region Properties
	    public ImmutableArray<AttributeArgument> Arguments => arguments;
	    public ImmutableArray<AttributeArgument> NamedArguments => namedArguments;
	    public TypeReference TypeReference => typeReference;

		/// <summary>
		/// Example: with the counter at 2, Create(t) gets identity 3. Since 3 differs from the
		/// default's 0, WithFactory builds a new object holding t and the two Empty arrays from the
		/// template.
		/// </summary>
		public static AttributeData Create(
			TypeReference typeReference,
			Optional<ImmutableArray<AttributeArgument>> arguments = default(Optional<ImmutableArray<AttributeArgument>>),
			Optional<ImmutableArray<AttributeArgument>> namedArguments = default(Optional<ImmutableArray<AttributeArgument>>)
        ) {

			Optional<uint> identity_optional = NewIdentity();

			return DefaultInstance.WithFactory(
				typeReference, arguments.GetValueOrDefault(DefaultInstance.Arguments), namedArguments.GetValueOrDefault(DefaultInstance.NamedArguments),
				identity: identity_optional
			);
		}

		#endregion

		#region Mutator methods
	
	    [Pure]
	    public AttributeData AddArgument(AttributeArgument value)
	    {
	        // Each mutator builds the new array first and then goes through With. The identity is
	        // therefore kept, and an unchanged array leads back to this.
	        var newValue = arguments.Add(value);
	        return this.With(arguments: newValue);
	    }
	
	    [Pure]
	    public AttributeData AddArguments(params AttributeArgument[] values)
	    {
	        var newValue = arguments.AddRange(values);
	        return this.With(arguments: newValue);
	    }

	    [Pure]
	    public AttributeData AddArguments(IEnumerable<AttributeArgument> values)
	    {
	        var newValue = arguments.AddRange(values);
	        return this.With(arguments: newValue);
	    }

	    [Pure]
	    public AttributeData AddNamedArgument(AttributeArgument value)
	    {
	        var newValue = namedArguments.Add(value);
	        return this.With(namedArguments: newValue);
	    }
	
	    [Pure]
	    public AttributeData AddNamedArguments(params AttributeArgument[] values)
	    {
	        var newValue = namedArguments.AddRange(values);
	        return this.With(namedArguments: newValue);
	    }

	    [Pure]
	    public AttributeData AddNamedArguments(IEnumerable<AttributeArgument> values)
	    {
	        var newValue = namedArguments.AddRange(values);
	        return this.With(namedArguments: newValue);
	    }

	    [Pure]
	    public AttributeData RemoveArgument(AttributeArgument value)
	    {
	        // ImmutableArray.Remove returns the same array when the value isn't found by the
	        // default equality comparer. WithFactory then sees no change and returns this.
	        var newValue = arguments.Remove(value);
	        return this.With(arguments: newValue);
	    }
	
	    [Pure]
	    public AttributeData RemoveArguments(IEnumerable<AttributeArgument> values)
	    {
	        var newValue = arguments.RemoveRange(values);
	        return this.With(arguments: newValue);
	    }
	
	    [Pure]
	    public AttributeData RemoveArguments(params AttributeArgument[] values)
	    {
	        var newValue = arguments.RemoveRange(values);
	        return this.With(arguments: newValue);
	    }
	
	    [Pure]
	    public AttributeData RemoveArguments()
	    {
	        // Clear yields the shared Empty array; when arguments already wraps that array, the
	        // result is this.
	        var newValue = arguments.Clear();
	        return this.With(arguments: newValue);
	    }
	
	    [Pure]
	    public AttributeData RemoveNamedArgument(AttributeArgument value)
	    {
	        var newValue = namedArguments.Remove(value);
	        return this.With(namedArguments: newValue);
	    }
	
	    [Pure]
	    public AttributeData RemoveNamedArguments(IEnumerable<AttributeArgument> values)
	    {
	        var newValue = namedArguments.RemoveRange(values);
	        return this.With(namedArguments: newValue);
	    }
	
	    [Pure]
	    public AttributeData RemoveNamedArguments()
	    {
	        var newValue = namedArguments.Clear();
	        return this.With(namedArguments: newValue);
	    }
	
	    [Pure]
	    public AttributeData RemoveNamedArguments(params AttributeArgument[] values)
	    {
	        var newValue = namedArguments.RemoveRange(values);
	        return this.With(namedArguments: newValue);
	    }


		[Pure]
		public AttributeData With(
			Optional<TypeReference> typeReference = default(Optional<TypeReference>),
			Optional<ImmutableArray<AttributeArgument>> arguments = default(Optional<ImmutableArray<AttributeArgument>>),
			Optional<ImmutableArray<AttributeArgument>> namedArguments = default(Optional<ImmutableArray<AttributeArgument>>)
        ) {

			return WithCore(typeReference, arguments, namedArguments);
		}

		[Pure]
	    public AttributeData WithArguments(params AttributeArgument[] values)
	    {
	        // Unlike the ImmutableArray overload, no early reference check happens here;
	        // WithFactory compares whatever ResetContents returns against the current array.
	        var newValue = arguments.ResetContents(values);
	        return this.With(arguments: newValue);
	    }

		[Pure]
		public AttributeData WithArguments(ImmutableArray<AttributeArgument> value)
	    {
	        // This compares wrapped-array references, so a separately built array with equal
	        // elements still counts as a change and yields a new object.
	        if (value == arguments)
	        {
	            return this;
	        }
	
	        var newOptional = Optional.For(value);
	
	        return this.With(arguments: newOptional);
	    }

	    [Pure]
	    public AttributeData WithArguments(IEnumerable<AttributeArgument> values)
	    {
	        var newValue = arguments.ResetContents(values);
	        return this.With(arguments: newValue);
	    }
	    
		[Pure]
		public AttributeData WithNamedArguments(ImmutableArray<AttributeArgument> value)
	    {
	        if (value == namedArguments)
	        {
	            return this;
	        }
	
	        var newOptional = Optional.For(value);
	
	        return this.With(namedArguments: newOptional);
	    }

		[Pure]
	    public AttributeData WithNamedArguments(params AttributeArgument[] values)
	    {
	        var newValue = namedArguments.ResetContents(values);
	        return this.With(namedArguments: newValue);
	    }

	    [Pure]
	    public AttributeData WithNamedArguments(IEnumerable<AttributeArgument> values)
	    {
	        var newValue = namedArguments.ResetContents(values);
	        return this.With(namedArguments: newValue);
	    }
	        
	    [Pure]
	    public AttributeData WithTypeReference(TypeReference value)
	    {
	        if (value == typeReference)
	        {
	            return this;
	        }
	        return this.With(typeReference: Optional.For(value));
	    }
	    #endregion
	    
		#region Factory methods

		/// <summary>
		/// This counter is separate from AttributeArgument's, so an AttributeData and an
		/// AttributeArgument may carry the same number.
		/// </summary>
		private static int lastIdentityProduced;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private readonly uint identity;
		protected internal uint Identity => this.identity;

		/// <summary>
		/// Same wrap behaviour as in AttributeArgument: once the int counter passes int.MaxValue,
		/// the unchecked cast keeps identities rising through the upper uint range.
		/// </summary>
		protected static uint NewIdentity() => unchecked((uint)System.Threading.Interlocked.Increment(ref lastIdentityProduced));

		/// <summary>
		/// Passing the current identity is what keeps it across edits; only Create asks for a new
		/// one.
		/// </summary>
		protected virtual AttributeData WithCore(Optional<TypeReference> typeReference = default(Optional<TypeReference>), Optional<ImmutableArray<AttributeArgument>> arguments = default(Optional<ImmutableArray<AttributeArgument>>), Optional<ImmutableArray<AttributeArgument>> namedArguments = default(Optional<ImmutableArray<AttributeArgument>>))
		{
			return this.WithFactory(typeReference, arguments, namedArguments, Optional.For(this.Identity));
		}

		private AttributeData WithFactory(Optional<TypeReference> typeReference = default(Optional<TypeReference>), Optional<ImmutableArray<AttributeArgument>> arguments = default(Optional<ImmutableArray<AttributeArgument>>), Optional<ImmutableArray<AttributeArgument>> namedArguments = default(Optional<ImmutableArray<AttributeArgument>>), Optional<uint> identity = default(Optional<uint>))
		{
			// The non-short-circuit | gives the same result as ||. The type reference is compared
			// with its != operator and the arrays by wrapped-array reference; undefined optionals
			// fall back to the current values.
			if ((identity.IsDefined && identity.Value != this.Identity)
				| (typeReference.IsDefined && typeReference.Value != this.TypeReference)
				| (arguments.IsDefined && arguments.Value != this.Arguments)
				| (namedArguments.IsDefined && namedArguments.Value != this.NamedArguments))

			{
				return new AttributeData(identity.GetValueOrDefault(this.Identity), typeReference.GetValueOrDefault(this.TypeReference), arguments.GetValueOrDefault(this.Arguments), namedArguments.GetValueOrDefault(this.NamedArguments), false);
			}
			else
			{
				return this;
			}
		}

		#endregion
	}
}
