using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;
using System.Xml.Linq;
using VL.AppServices;
using VL.Lib.Collections;

namespace VL.Core
{
    /// <summary>
    /// Turns values into what a document keeps of them and back: a value that has a text form
    /// (numbers, booleans, enums, strings, vectors and colours as their comma separated components,
    /// types that convert from text) becomes that text; a collection becomes a Collection element
    /// with an Item element per item; any other object an Object element with a Property element
    /// per field. CompilationHelper.Deserialize reads the text form.
    /// </summary>
    public sealed class SerializationService
    {
        public SerializationService(AppHost appHost)
        {
            AppHost = appHost;
        }

        public AppHost AppHost { get; }

        public object Serialize(NodeContext context, object value, Type staticType, bool includeDefaults = false, bool preserveSharing = false, bool disableUnsafe = false)
        {
            var result = Serialize(context, value, staticType, includeDefaults, preserveSharing, disableUnsafe, out var errors);
            if (errors.Count > 0)
                throw new SerializationException(string.Join(Environment.NewLine, errors));
            return result;
        }

        /// <summary>
        /// Serializes what it can; what it can't is left out and named in the errors.
        /// </summary>
        public object Serialize(NodeContext context, object value, Type staticType, bool includeDefaults, bool preserveSharing, bool disableUnsafe, out IReadOnlyList<string> errors)
        {
            var errorList = new List<string>();
            errors = errorList;
            return Write(value, staticType ?? value?.GetType() ?? typeof(object), includeDefaults, errorList);
        }

        public object Deserialize(NodeContext context, object content, Type type, bool throwOnError = true)
        {
            try
            {
                return Read(content, type);
            }
            catch when (!throwOnError)
            {
                return AppHost.GetDefaultValue(type);
            }
        }

        static bool HasTextForm(Type type)
        {
            type = Nullable.GetUnderlyingType(type) ?? type;
            if (type.IsPrimitive || type.IsEnum || type == typeof(string) || type == typeof(decimal))
                return true;
            var converter = TypeDescriptor.GetConverter(type);
            if (converter.GetType() != typeof(TypeConverter) && converter.CanConvertFrom(typeof(string)) && converter.CanConvertTo(typeof(string)))
                return true;
            if (type.IsValueType)
            {
                var fields = type.GetFields(BindingFlags.Public | BindingFlags.Instance);
                return fields.Length > 0 && fields.All(f => f.FieldType.IsPrimitive) && fields.Length == type.GetFields(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance).Length;
            }
            return type.GetConstructor(new[] { typeof(string) }) != null && type.GetMethod(nameof(ToString), Type.EmptyTypes)?.DeclaringType == type;
        }

        static string ToText(object value, Type type)
        {
            type = Nullable.GetUnderlyingType(type) ?? type;
            if (value is null)
                return null;
            if (value is string s)
                return s;
            if (value is float f)
                return f.ToString("R", CultureInfo.InvariantCulture);
            if (value is double d)
                return d.ToString("R", CultureInfo.InvariantCulture);
            if (value is IConvertible convertible && (type.IsPrimitive || type.IsEnum || type == typeof(decimal)))
                return type.IsEnum ? value.ToString() : convertible.ToString(CultureInfo.InvariantCulture);
            var converter = TypeDescriptor.GetConverter(type);
            if (converter.GetType() != typeof(TypeConverter) && converter.CanConvertTo(typeof(string)))
                return converter.ConvertToInvariantString(value);
            if (type.IsValueType)
                return string.Join(", ", type.GetFields(BindingFlags.Public | BindingFlags.Instance).Select(field => ToText(field.GetValue(value), field.FieldType)));
            return value.ToString();
        }

        static Type GetItemType(Type type)
        {
            if (type.IsArray)
                return type.GetElementType();
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(Spread<>))
                return type.GetGenericArguments()[0];
            return null;
        }

        object Write(object value, Type staticType, bool includeDefaults, List<string> errors)
        {
            if (value is null)
                return null;
            var type = value.GetType();
            if (HasTextForm(type))
                return ToText(value, type);

            var itemType = GetItemType(type);
            if (itemType != null)
            {
                var collection = new XElement("Collection");
                foreach (var item in (IEnumerable)value)
                    collection.Add(new XElement("Item", Write(item, itemType, includeDefaults, errors)));
                return collection;
            }

            var element = new XElement("Object");
            if (type != staticType)
                element.SetAttributeValue("Type", type.AssemblyQualifiedName);
            foreach (var field in GetFields(type))
            {
                var fieldValue = field.GetValue(value);
                if (!includeDefaults && Equals(fieldValue, field.FieldType.IsValueType ? Activator.CreateInstance(field.FieldType) : null))
                    continue;
                try
                {
                    element.Add(new XElement("Property", new XAttribute("Name", field.Name), Write(fieldValue, field.FieldType, includeDefaults, errors)));
                }
                catch (Exception e)
                {
                    errors.Add($"{type.Name}.{field.Name}: {e.Message}");
                }
            }
            return element;
        }

        object Read(object content, Type type)
        {
            if (content is null)
                return type.IsValueType ? Activator.CreateInstance(type) : null;
            if (content is string text)
                return type == typeof(object) ? text : ReadText(text, type);

            var element = (XElement)content;
            if (element.Name == "Collection")
            {
                var itemType = GetItemType(type) ?? typeof(object);
                var items = element.Elements("Item").Select(item => Read(ContentOf(item), itemType)).ToArray();
                var array = Array.CreateInstance(itemType, items.Length);
                Array.Copy(items, array, items.Length);
                if (type.IsArray)
                    return array;
                var create = typeof(Spread).GetMethods().First(m => m.Name == nameof(Spread.Create) && m.GetParameters()[0].ParameterType.IsArray);
                return create.MakeGenericMethod(itemType).Invoke(null, new object[] { array });
            }

            var typeName = (string)element.Attribute("Type");
            var objectType = typeName != null ? Type.GetType(typeName, throwOnError: true) : type;
            var value = objectType.IsValueType ? Activator.CreateInstance(objectType) : FormatterServices.GetUninitializedObject(objectType);
            var fields = GetFields(objectType).ToDictionary(f => f.Name);
            foreach (var property in element.Elements("Property"))
                if (fields.TryGetValue((string)property.Attribute("Name"), out var field))
                    field.SetValue(value, Read(ContentOf(property), field.FieldType));
            return value;
        }

        static object ContentOf(XElement element) => element.HasElements ? element.Elements().First() : element.IsEmpty ? null : element.Value;

        static object ReadText(string text, Type type)
        {
            var method = typeof(CompilationHelper).GetMethod(nameof(CompilationHelper.Deserialize)).MakeGenericMethod(type);
            try
            {
                return method.Invoke(null, new object[] { text, false, null, null });
            }
            catch (TargetInvocationException e)
            {
                throw e.InnerException;
            }
        }

        static IEnumerable<FieldInfo> GetFields(Type type)
        {
            for (var t = type; t != null && t != typeof(object) && t != typeof(PatchedObject) && t != typeof(ValueType); t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (!f.IsNotSerialized)
                        yield return f;
        }
    }
}
