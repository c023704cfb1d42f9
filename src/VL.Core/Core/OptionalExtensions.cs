using System;

namespace VL.Core
{
    /// <summary>
    /// Making optionals from values that may be missing.
    /// </summary>
    public static class OptionalExtensions
    {
        public static Optional<T> ToOptional<T>(this T? value) where T : struct => value.HasValue ? new Optional<T>(value.Value) : default;

        /// <summary>
        /// An Optional of the given type: empty if the input is null, else holding what the selector
        /// makes of it.
        /// </summary>
        public static IOptional Select<T>(this T input, Func<T, object> selector, Type type) where T : class
        {
            var optionalType = typeof(Optional<>).MakeGenericType(type);
            if (input is null)
                return (IOptional)Activator.CreateInstance(optionalType);
            return (IOptional)Activator.CreateInstance(optionalType, selector(input));
        }
    }
}
