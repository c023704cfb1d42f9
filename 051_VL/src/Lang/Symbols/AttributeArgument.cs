using System.Collections.Immutable;

namespace VL.Lang.Symbols;

#nullable enable

/// <summary>
/// Contains the Type, Kind and Value of an AttributeData argument.
/// The Type and Kind determine the C# Code constructed for the attribute.
/// It additionally contains the Name of the argument.
/// </summary>
public sealed record AttributeArgument(IConcreteTypeSymbol Type, AttributeArgumentKind Kind)
{
    /// <summary>
    /// The type of the the attribute argument
    /// </summary>
    public IConcreteTypeSymbol Type { get; init; } = Type;

    /// <summary>
    /// Specifies whether the argument is a constant or array
    /// </summary>
    public AttributeArgumentKind Kind { get; init; } = Kind;

    /// <summary>
    /// The Value of the attribute argument. When it's a type, the value is the type symbol.
    /// </summary>
    public object? Value { get; init; }

    /// <summary>
    /// For an array argument, Values contains each element's AttributeArgument where the type is the ElementType of the Type.
    /// </summary>
    public ImmutableArray<AttributeArgument> Values { get; init; } = ImmutableArray<AttributeArgument>.Empty;
    

    /// <summary>
    /// If the attribute value of <see cref="Value"/> is an enum, value is decoded into
    /// a <see cref="System.Enum"/>. This method will cast it to the requested type.
    /// <para>Tries to decode the <see cref="Value"/> as <typeparamref name="T"/>.</para>
    /// </summary>
    /// <remarks>
    /// Call this method only when <see cref="Type"/> kind is <see cref="TypeKind.Enum"/>.
    /// </remarks>
    public bool TryDecodeValue<T>(out T value)
    {
        // Any enum request reports success. The cast relies on Value already holding a T, as the
        // remarks require.
        if (typeof(T).IsEnum)
        {
            value = (T)Value!;
            return true;
        }

        // For other types this is a plain type test. A null Value or one of another type yields
        // default and false.
        if (Value is T t)
        {
            value = t;
            return true;
        }

        value = default!;
        return false;
    }
}

