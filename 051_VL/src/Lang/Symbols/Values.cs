/*
 * Conversion, debug-rendering and serialization helpers. Convert returns the value unchanged when
 * it already fits the destination type. Otherwise it tries the source type's TypeConverter, then
 * the destination's, and falls back to the AppHost default value for value types or null for
 * reference types. Render builds a bounded text dump: it recurses into a collection's first
 * element or into an object's fields by reflection. Serialize and Deserialize forward to the
 * AppHost's serialization service.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;
using VL.Core;

namespace VL.Lang.Symbols
{
    public static class Values
    {
        /// <summary>
        /// The cast is safe for value types because Convert returns a default value for them rather
        /// than null.
        /// </summary>
        public static T Convert<T>(this object value) => (T)Convert(value, typeof(T));

        public static object Convert(this object value, Type destinationType)
        {
            if (destinationType == null)
                throw new ArgumentNullException("destinationType");

            // Return the source value if it is of the given type
            if (value != null)
            {
                // An exact or assignable type returns the same instance, with no conversion or
                // copy.
                if (value.GetType() == destinationType || destinationType.IsAssignableFrom(value.GetType()))
                    return value;

                // Any exception from either converter leads to the AppHost default for the
                // destination type, for reference types as well.
                try
                {
                    var sourceType = value.GetType();

                    // Try converting source to destination with the source's converter
                    var converter = System.ComponentModel.TypeDescriptor.GetConverter(sourceType);
                    // The source converter is asked first, e.g. 5 to string: Int32Converter can
                    // convert to string, so the result is "5".
                    if (converter.CanConvertTo(destinationType))
                    {
                        return converter.ConvertTo(value, destinationType);
                    }

                    // Try converting with the destination's converter
                    var converter2 = System.ComponentModel.TypeDescriptor.GetConverter(destinationType);
                    // Reached when the source converter declines, e.g. "12" to int:
                    // StringConverter cannot convert to int, but Int32Converter can convert from
                    // string, giving 12.
                    if (converter2.CanConvertFrom(sourceType))
                    {
                        return converter2.ConvertFrom(value);
                    }
                }
                catch (Exception)
                {
                    return AppHost.CurrentOrGlobal.GetDefaultValue(destinationType);
                }
            }

            // Reached for a null value or when neither converter applies, e.g. null to int yields
            // the AppHost default for int and null to string yields null.
            if (destinationType.IsValueType)
                return AppHost.CurrentOrGlobal.GetDefaultValue(destinationType);

            return null;
        }

        /// <summary>
        /// Render a textual version of an arbitrary value and return it.
        /// <param name="recursionLimit">1 = Top node only, 2 = Top node + properties, 3 = Top node + properties + properties of inner nodes, etc</param>
        /// </summary>
        public static string Render(this object value, int maxValueLength = 128, int recursionLimit = 2)
        {
            // Exceptions from rendering are appended as text to whatever was already written, so
            // this method returns a string instead of throwing.
            var sb = new StringBuilder();
            try
            {
                Render(sb, value, maxValueLength, recursionLimit, 0);
            }
            catch (Exception e)
            {
                sb.Append(e);
            }
            return sb.ToString();
        }

        private static void Render(StringBuilder sb, object value, int maxValueLength, int recursionLimit, int depth)
        {
            // Checks run in this order: null, string, enum, primitive, IFormattable, an overridden
            // ToString, collection, depth limit, and finally a field dump.
            if (value == null)
            {
                sb.Append("null");
                return;
            }

            var v = value as string;
            if (v != null)
            {
                if (v.Length > 0)
                {
                    // Strings are quoted and cut to maxValueLength characters, e.g. a
                    // 200-character string with the default 128 shows its first 128.
                    sb.Append(string.Format("\"{0}\"", v.Substring(0, Math.Min(v.Length, maxValueLength))));
                }
                else
                {
                    sb.Append("\"\"");
                }
                return;
            }

            var type = value.GetType();
            if (type.IsEnum)
            {
                sb.Append(value.ToString());
                return;
            }
            else if (type.IsPrimitive)
            {
                switch (Type.GetTypeCode(type))
                {
                    case TypeCode.Single:
                    case TypeCode.Double:
                    case TypeCode.Decimal:
                        // Floating-point values get four decimals in the invariant culture, e.g.
                        // 1.5 renders as "1.5000".
                        sb.AppendFormat(CultureInfo.InvariantCulture, "{0:F4}", value);
                        break;
                    default:
                        sb.AppendFormat(CultureInfo.InvariantCulture, "{0}", value);
                        break;
                }
                return;
            }
            else
            {
                if (value is IFormattable)
                {
                    try
                    {
                        // A result equal to the literal "F4" is taken to mean the format was not
                        // understood, and the code falls through to the checks below. Formatting
                        // exceptions are swallowed in the same way.
                        var str = ((IFormattable)value).ToString("F4", CultureInfo.InvariantCulture);
                        if (str != "F4")
                        {
                            sb.Append(str);
                            return;
                        }
                    }
                    catch (Exception)
                    {
                    }
                }

                var t = value.GetType();
                var strType = t.ToString();
                var strValue = value.ToString();

                // don't traverse properties of types that override ToString() - those are special types
                if (strType != strValue)
                {
                    sb.Append(value.ToString());
                    return;
                }

                // E.g. List<int> {4, 5, 6} renders "[3] System.Int32", then a newline and "4".
                // Generic collections that do not implement the non-generic ICollection skip this
                // branch and get the field dump.
                var elemType = GetEnumerableElementType(t);
                if (elemType != null && value is System.Collections.ICollection)
                {
                    var un = value as System.Collections.ICollection;
                    sb.Append($"[{un.Count}]");
                    sb.Append(" " + elemType.ToString());
                    if (un.Count > 0 && recursionLimit > 0)
                    {
                        sb.Append("\n");
                        try
                        {
                            // Only the first element is shown, with one less recursion level; a
                            // failure to fetch it is written as a marker instead of being thrown.
                            Render(sb, un.Cast<object>().TryFirst(), maxValueLength, recursionLimit - 1, depth + 1);
                        }
                        catch (Exception)
                        {
                            sb.Append("CAN'T FETCH FIRST ENTRY");
                        }
                    }
                    return;
                }

                // Once the budget is used up, only an identity (for IVLObject), the hash code and
                // "..." are written.
                if (recursionLimit <= 0)
                {
                    if (value is IVLObject n)
                    {
                        sb.Append($"Identity: {n.Identity} ");
                    }
                    if (value != null)
                    {
                        sb.Append($"HashCode: {value.GetHashCode()} ");
                    }
                    sb.Append("...");
                    return;
                }

                // Dumps public and non-public instance fields sorted by name, each indented depth
                // + 1 spaces and ended with a line break; each value is rendered with one less
                // recursion level.
                foreach (var fieldInfo in type.GetFields(BindingFlags.Public | BindingFlags.Instance | BindingFlags.NonPublic).OrderBy(f => f.Name))
                {
                    for (int i = 0; i < depth + 1; i++)
                        sb.Append(" ");

                    sb.Append(fieldInfo.GetNiceName());
                    sb.Append(" = ");
                    Render(sb, fieldInfo.GetValue(value), maxValueLength, recursionLimit - 1, depth + 1);

                    sb.AppendLine();
                }
            }
        }

        public static string GetNiceName(this FieldInfo fieldInfo)
        {
            var name = fieldInfo.Name;
            // Handles fields whose name starts with '<' and carries CompilerGeneratedAttribute,
            // e.g. "<Value>k__BackingField": '<' is at 0 and '>' at 6, so Substring(1, 5) gives
            // "Value". The length argument is correct only because '<' is the first character.
            if (name.StartsWith("<", StringComparison.OrdinalIgnoreCase) && fieldInfo.GetCustomAttributes<System.Runtime.CompilerServices.CompilerGeneratedAttribute>().Any())
                return name.Substring(name.IndexOf('<') + 1, name.IndexOf('>') - 1);
            return name;
        }

        public static bool IsAutoProperty(this PropertyInfo propInfo)
        {
            // Looks for a non-public instance field on the declaring type whose name contains
            // "<Name>", which is how auto-property backing fields are named.
            var propName = "<" + propInfo.Name + ">";
            var fields = propInfo.DeclaringType.GetFields(BindingFlags.Instance | BindingFlags.NonPublic);
            return fields.Any(f => f.Name.Contains(propName));
        }

        private static Type GetEnumerableElementType(Type type)
        {
            // Returns the element type of the first IEnumerable<T> in the order GetInterfaces
            // lists them, or null when the type implements none.
            foreach (Type intType in type.GetInterfaces())
            {
                if (intType.IsGenericType && intType.GetGenericTypeDefinition() == typeof(IEnumerable<>))
                {
                    return intType.GetGenericArguments()[0];
                }
            }
            return null;
        }

        static T TryFirst<T>(this IEnumerable<T> enumerable, int tryAgain = 10)
        {
            try
            {
                // An InvalidOperationException, from an empty sequence or one changed during
                // enumeration, is retried up to ten more times; after that a plain Exception is
                // thrown, which the caller in Render turns into its marker text.
                return enumerable.First();
            } catch(InvalidOperationException)
            {
                if(tryAgain > 0)
                {
                    return enumerable.TryFirst(tryAgain - 1);
                }
                throw new Exception("Unable to fetch first element");
            }
        }

        public static object Serialize(NodeContext context, object value, bool includeDefaults = false, bool throwOnError = true, Type staticType = null)
        {
            // The runtime type is used when no static type is given; with a null value and no
            // static type, the result is null.
            staticType = staticType ?? value?.GetType();
            if (staticType == null)
                return null;

            // Both branches pass preserveSharing false and disableUnsafe true. When throwOnError
            // is false, the overload with an out parameter is used and that out value is
            // discarded.
            if (throwOnError)
                return context.AppHost.SerializationService.Serialize(context, value, staticType, includeDefaults, preserveSharing: false, disableUnsafe: true);
            else
                return context.AppHost.SerializationService.Serialize(context, value, staticType, includeDefaults, preserveSharing: false, disableUnsafe: true, out var _);
        }

        public static object Deserialize(NodeContext context, object content, Type staticType)
        {
            return context.AppHost.SerializationService.Deserialize(context, content, staticType, true);
        }

        public static T Deserialize<T>(NodeContext context, object content)
        {
            // A direct cast of the service result, so a null result with a value type for T
            // throws.
            return (T)Deserialize(context, content, typeof(T));
        }
    }
}
