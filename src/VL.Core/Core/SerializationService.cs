/*
 * Writing goes from Serialize through Write, which returns bare text for a text-form value of
 * exactly its static type, into WriteContent, which recurses over items and fields and collects a
 * message for each field that fails instead of stopping. Reading mirrors it: Deserialize hands
 * content to Read, which turns a string into a value through ReadText and an element through
 * ReadContent, recursing the same way. HasTextForm, GetItemType and GetFields decide the shape on
 * both sides, so changing one of them changes both what is written and what can be read back.
 * Apart from its app host, the service holds nothing between calls; the XML names are static.
 */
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
    /// types that convert from text) becomes that text; any other value a Value element in the
    /// "property" namespace holding an Item element per item (collections) or an element per field
    /// (objects), with p:Type/p:Assembly where the runtime type is not the static one and p:IsNull
    /// for null - the form the generated code and the editor's templates hold.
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
            // Any field that failed makes the whole call throw, with one message per line; the
            // other overload returns the partial result instead.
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
            // With no static type the value's runtime type stands in, so Write sees the two types
            // equal and a text-form value comes out as bare text; a null value is written as null
            // either way.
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
                // Only when throwOnError is false: any exception thrown while reading yields the
                // app host's default value for the type instead.
                return AppHost.GetDefaultValue(type);
            }
        }

        internal static bool HasTextForm(Type type)
        {
            // A nullable is judged by its underlying type, so int? has a text form just as int
            // does.
            type = Nullable.GetUnderlyingType(type) ?? type;
            if (type.IsPrimitive || type.IsEnum || type == typeof(string) || type == typeof(decimal))
                return true;
            var converter = System.ComponentModel.TypeDescriptor.GetConverter(type);
            // A converter counts only when it is more than the base TypeConverter and converts
            // both to and from string; otherwise text could be written that cannot be read back.
            if (converter.GetType() != typeof(TypeConverter) && converter.CanConvertFrom(typeof(string)) && converter.CanConvertTo(typeof(string)))
                return true;
            if (type.IsValueType)
            {
                var fields = type.GetFields(BindingFlags.Public | BindingFlags.Instance);
                // A struct counts only if its fields are all public and primitive, with at least
                // one, because ToText joins just the public fields and a private one would be
                // lost.
                return fields.Length > 0 && fields.All(f => f.FieldType.IsPrimitive) && fields.Length == type.GetFields(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance).Length;
            }
            // A class counts when it has a string constructor and overrides ToString itself;
            // GetMethod returns the most derived ToString, so an override inherited from a base
            // class does not qualify.
            return type.GetConstructor(new[] { typeof(string) }) != null && type.GetMethod(nameof(ToString), Type.EmptyTypes)?.DeclaringType == type;
        }

        internal static string ToText(object value, Type type)
        {
            type = Nullable.GetUnderlyingType(type) ?? type;
            if (value is null)
                return null;
            if (value is string s)
                return s;
            // Floats and doubles use the round-trip format in the invariant culture, so the value
            // read back equals the one written and a culture with decimal commas does not break
            // it.
            if (value is float f)
                return f.ToString("R", CultureInfo.InvariantCulture);
            if (value is double d)
                return d.ToString("R", CultureInfo.InvariantCulture);
            if (value is IConvertible convertible && (type.IsPrimitive || type.IsEnum || type == typeof(decimal)))
                return type.IsEnum ? value.ToString() : convertible.ToString(CultureInfo.InvariantCulture);
            var converter = System.ComponentModel.TypeDescriptor.GetConverter(type);
            if (converter.GetType() != typeof(TypeConverter) && converter.CanConvertTo(typeof(string)))
                return converter.ConvertToInvariantString(value);
            if (type.IsValueType)
                return string.Join(", ", type.GetFields(BindingFlags.Public | BindingFlags.Instance).Select(field => ToText(field.GetValue(value), field.FieldType)));
            return value.ToString();
        }

        /// <summary>
        /// The item type of a collection (an array, a spread, any other sequence; not a string).
        /// </summary>
        static Type GetItemType(Type type)
        {
            if (type.IsArray)
                return type.GetElementType();
            // A string is a sequence of chars but is kept as text, not as a collection.
            if (type == typeof(string))
                return null;
            // The type may itself be IEnumerable<T>; otherwise the first IEnumerable<T> interface
            // reflection lists gives the item type.
            var enumerable = type.IsGenericType && type.GetGenericTypeDefinition() == typeof(IEnumerable<>)
                ? type
                : type.GetInterfaces().FirstOrDefault(i => i.IsGenericType && i.GetGenericTypeDefinition() == typeof(IEnumerable<>));
            return enumerable?.GetGenericArguments()[0];
        }

        static readonly XNamespace PropertyNamespace = "property";
        static readonly XName TypeAttribute = PropertyNamespace + "Type";
        static readonly XName AssemblyAttribute = PropertyNamespace + "Assembly";
        static readonly XName IsNullAttribute = PropertyNamespace + "IsNull";

        object Write(object value, Type staticType, bool includeDefaults, List<string> errors)
        {
            if (value is null)
                return null;
            var type = value.GetType();
            // Bare text only when the runtime type is the unwrapped static type; e.g. 5 as an int
            // gives "5", but 5 held in an object gives a Value element carrying p:Type, so the
            // reader knows it is an Int32.
            if (HasTextForm(type) && type == (Nullable.GetUnderlyingType(staticType) ?? staticType))
                return ToText(value, type);
            var element = new XElement(PropertyNamespace + "Value");
            WriteContent(element, value, staticType, includeDefaults, errors);
            return element;
        }

        /// <summary>
        /// Fills the element with the value: its type (when not the static one), then its text, its
        /// items (Item elements) or its fields (elements in the property namespace).
        /// </summary>
        void WriteContent(XElement element, object value, Type staticType, bool includeDefaults, List<string> errors)
        {
            if (value is null)
            {
                // A null item, or a null field when defaults are included, is kept as an element
                // marked IsNull and reads back as null.
                element.SetAttributeValue(IsNullAttribute, true);
                return;
            }
            var type = value.GetType();
            if (type != (Nullable.GetUnderlyingType(staticType) ?? staticType))
            {
                // The runtime type is named by full name and assembly name so that ReadContent can
                // make the actual type rather than the declared one.
                element.SetAttributeValue(TypeAttribute, type.FullName);
                element.SetAttributeValue(AssemblyAttribute, type.Assembly.GetName().Name);
            }
            if (HasTextForm(type))
            {
                element.Value = ToText(value, type);
                return;
            }
            var itemType = GetItemType(type);
            if (itemType != null)
            {
                foreach (var item in (IEnumerable)value)
                {
                    // Items carry no namespace, so ReadContent's field loop, which only takes
                    // property-namespace elements, never mistakes them for fields.
                    var itemElement = new XElement("Item");
                    WriteContent(itemElement, item, itemType, includeDefaults, errors);
                    element.Add(itemElement);
                }
                return;
            }
            foreach (var field in GetFields(type))
            {
                var fieldValue = field.GetValue(value);
                // A field equal to its type's default is left out unless includeDefaults is set;
                // reading leaves it at that default, since the object starts zeroed.
                if (!includeDefaults && Equals(fieldValue, field.FieldType.IsValueType ? Activator.CreateInstance(field.FieldType) : null))
                    continue;
                try
                {
                    var fieldElement = new XElement(PropertyNamespace + GetName(field));
                    WriteContent(fieldElement, fieldValue, field.FieldType, includeDefaults, errors);
                    element.Add(fieldElement);
                }
                catch (Exception e)
                {
                    // A field that fails is dropped and reported as Type.Field: message; its
                    // sibling fields are still written.
                    errors.Add($"{type.Name}.{field.Name}: {e.Message}");
                }
            }
        }

        object Read(object content, Type type)
        {
            if (content is null)
                return type.IsValueType ? Activator.CreateInstance(type) : null;
            // Bare text stays a string only when object is asked for; otherwise it is parsed as
            // the given type.
            if (content is string text)
                return type == typeof(object) ? text : ReadText(text, type);
            // Content that is neither null, a string nor an XElement fails this cast.
            return ReadContent((XElement)content, type);
        }

        object ReadContent(XElement element, Type type)
        {
            if ((bool?)element.Attribute(IsNullAttribute) == true)
                return null;
            var typeName = (string)element.Attribute(TypeAttribute);
            if (typeName != null)
                type = FindType(typeName, (string)element.Attribute(AssemblyAttribute)) ?? type;

            // An object-typed element with no child elements holds plain text and reads back as a
            // string.
            if (HasTextForm(type) || (type == typeof(object) && !element.HasElements))
                return type == typeof(object) ? element.Value : ReadText(element.Value, type);

            var itemType = GetItemType(type);
            if (itemType != null)
            {
                // Item elements are read in order with the item type, then copied into an array of
                // that type.
                var items = element.Elements("Item").Select(item => ReadContent(item, itemType)).ToArray();
                var array = Array.CreateInstance(itemType, items.Length);
                Array.Copy(items, array, items.Length);
                if (type.IsArray)
                    return array;
                // The Spread.Create overload that takes an array builds the spread, which is
                // returned when the requested type accepts it, e.g. Spread<T> itself.
                var create = typeof(Spread).GetMethods().First(m => m.Name == nameof(Spread.Create) && m.GetParameters()[0].ParameterType.IsArray);
                var spread = create.MakeGenericMethod(itemType).Invoke(null, new object[] { array });
                if (type.IsInstanceOfType(spread))
                    return spread;
                // Another collection type takes the items in its constructor (a list, a set).
                return Activator.CreateInstance(type, spread);
            }

            // Classes are made without running a constructor, so field initializers do not run and
            // fields absent from the element stay zero or null; structs start from their default.
            var value = type.IsValueType ? Activator.CreateInstance(type) : FormatterServices.GetUninitializedObject(type);
            var fields = GetFields(type).ToDictionary(f => GetName(f));
            // Only property-namespace children are fields; a name that matches no field is
            // skipped, so a removed or renamed field does not fail the read.
            foreach (var fieldElement in element.Elements().Where(e => e.Name.Namespace == PropertyNamespace))
                if (fields.TryGetValue(fieldElement.Name.LocalName, out var field))
                    field.SetValue(value, ReadContent(fieldElement, field.FieldType));
            return value;
        }

        /// <summary>
        /// A type by its full name (or the short name of a System type, e.g. "Int32") and assembly.
        /// </summary>
        static Type FindType(string typeName, string assemblyName)
        {
            var type = assemblyName != null ? Type.GetType($"{typeName}, {assemblyName}") : null;
            // Tried in order: assembly-qualified, the name alone, the name with a System prefix,
            // then every loaded assembly; e.g. "Int32" with no assembly resolves on the third try.
            type ??= Type.GetType(typeName) ?? Type.GetType("System." + typeName);
            if (type != null)
                return type;
            foreach (var assembly in AppDomain.CurrentDomain.GetAssemblies())
            {
                type = assembly.GetType(typeName);
                if (type != null)
                    return type;
            }
            return null;
        }

        static object ReadText(string text, Type type)
        {
            var method = typeof(CompilationHelper).GetMethod(nameof(CompilationHelper.Deserialize)).MakeGenericMethod(type);
            try
            {
                // Parsing is left to CompilationHelper.Deserialize for the type; the reflection
                // wrapper is peeled off below, so callers see the parser's own exception.
                return method.Invoke(null, new object[] { text, false, null, null });
            }
            catch (TargetInvocationException e)
            {
                throw e.InnerException;
            }
        }

        /// <summary>
        /// The name a field is written under: an auto-property's backing field ("&lt;Name&gt;k__BackingField", e.g. of a record)
        /// goes by its property's name (an XML name cannot hold '&lt;').
        /// </summary>
        static string GetName(FieldInfo field)
        {
            var name = field.Name;
            // E.g. "<Age>k__BackingField" (20 characters) gives Substring(1, 20 - 16 - 1), which
            // is "Age"; other names stay as they are.
            return name.StartsWith("<") && name.EndsWith(">k__BackingField") ? name.Substring(1, name.Length - ">k__BackingField".Length - 1) : name;
        }

        static IEnumerable<FieldInfo> GetFields(Type type)
        {
            // Walks from the type up through its bases, each level's own fields once, stopping
            // before PatchedObject so its context and identity are not written; [NonSerialized]
            // fields are skipped.
            for (var t = type; t != null && t != typeof(object) && t != typeof(PatchedObject) && t != typeof(ValueType); t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (!f.IsNotSerialized)
                        yield return f;
        }
    }
}
