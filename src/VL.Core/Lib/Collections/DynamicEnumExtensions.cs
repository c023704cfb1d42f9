using System;

namespace VL.Lib.Collections
{
    /// <summary>
    /// Helpers of the dynamic enum editor: the empty fallback value, and the definition and values of a dynamic enum type
    /// (a DynamicEnumBase&lt;TEnum, TDefinition&gt; with a string constructor) when no value is at hand.
    /// </summary>
    public static class DynamicEnumExtensions
    {
        /// <summary>
        /// Whether the value is the empty entry a dynamic enum falls back to when it has no entry.
        /// </summary>
        public static bool IsEmptyFallback(this IDynamicEnum value) => string.IsNullOrEmpty(value.Value);

        /// <summary>
        /// The definition (its single instance) of the dynamic enum type; null for other types.
        /// </summary>
        public static IDynamicEnumDefinition GetDynamicEnumDefinition(this Type type)
        {
            for (var t = type; t != null; t = t.BaseType)
            {
                if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(DynamicEnumBase<,>))
                {
                    var definitionType = t.GenericTypeArguments[1];
                    var definitionBase = typeof(DynamicEnumDefinitionBase<>).MakeGenericType(definitionType);
                    return definitionBase.GetProperty("Instance").GetValue(null) as IDynamicEnumDefinition;
                }
            }
            return null;
        }

        /// <summary>
        /// A value of the dynamic enum type for the given entry (made by the type's string constructor).
        /// </summary>
        public static IDynamicEnum CreateEnumValue(this Type type, string value)
        {
            return (IDynamicEnum)Activator.CreateInstance(type, value);
        }
    }
}
