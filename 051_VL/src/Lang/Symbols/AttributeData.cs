using System.Collections.Immutable;
using System.Linq;

namespace VL.Lang.Symbols;

#nullable enable

/// <summary>
/// An attribute represents a type's attribute. The type of the attribute is the specified <see cref="AttributeClass"/>.
/// Any arguments to the constructor are specified by the <see cref="ConstructorArguments"/> property.
/// Any named arguments resulted from setting properties marked [InteropAttributeProperty] are specified by the <see cref="NamedArguments"/> property.
/// </summary>
public sealed record AttributeData(IConcreteTypeSymbol AttributeClass)
{
    /// <summary>
    /// Indicates which attribute class was used when the attribute was marked on the declaration.
    /// </summary>
    public IConcreteTypeSymbol AttributeClass { get; init; } = AttributeClass;

    /// <summary>
    /// Specifies the parameters used to create the attribute.
    /// </summary>
    public ImmutableArray<AttributeArgument> ConstructorArguments { get; init; } = ImmutableArray<AttributeArgument>.Empty;

    /// <summary>
    /// Return named arguments which were set on the attribute via [InteropAttributeProperty] properties
    /// or empty collection if there are none.
    /// </summary>
    public ImmutableDictionary<string, AttributeArgument> NamedArguments { get; init; } = ImmutableDictionary<string, AttributeArgument>.Empty;


    /// <summary>
    /// Returns the value of the constructor argument at the specified index or the default value for T
    /// if <paramref name="index"/> is invalid 
    /// </summary>
    public T GetConstructorArgumentOrDefault<T>(int index)
    {
        // ElementAtOrDefault returns null for an index outside the array, negative included, so no
        // exception is thrown.
        var value = ConstructorArguments.ElementAtOrDefault(index);
        // A present argument whose value cannot be read as T also yields default. A default result
        // therefore does not tell a missing argument from a mismatched one.
        return value != null && value.TryDecodeValue<T>(out var t) ? t : default!;
    }

    /// <summary>
    /// Tries to get a named argument that was specified by an [InteropAttributeProperty] marked property.
    /// Otherwise, the default is returned.
    /// </summary>
    public bool TryGetNamedArgument<T>(string key, out T value)
    {
        // A missing key and a value that cannot be read as T both return false with default.
        if (NamedArguments.TryGetValue(key, out var argument) && argument.TryDecodeValue<T>(out var t))
        {
            value = t;
            return true;
        }
        else
        {
            value = default!;
            return false;
        }
    }
}
