/*
 * Wraps an unspecialized field definition in a specialized symbol bound to a concrete type
 * instance, and throws if the field is already specialized.
 */
using System;

namespace VL.Lang.Symbols;

public static class FieldDefinitionExtensions
{
    public static SpecializedFieldDefinitionSymbol Specialize(this IFieldDefinitionSymbol unspecialized,
        ConcreteTypeInstanceSymbol parent)
    {
        if (unspecialized.IsSpecialized)
            throw new InvalidOperationException("Field is already specialized!");

        return new SpecializedFieldDefinitionSymbol(parent, unspecialized);
    }
}
