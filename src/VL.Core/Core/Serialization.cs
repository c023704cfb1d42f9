using System;
using System.Linq;
using System.Text;
using System.Xml.Linq;

namespace VL.Core
{
    /// <summary>
    /// Serializing values to XML through the app host's serialization service, and the escaping of
    /// text the documents keep.
    /// </summary>
    public static class Serialization
    {
        // Marks an escaped character; itself written twice.
        const char Escape = '\u241B';

        /// <summary>
        /// Whether values of the type can be kept in a document (its type arguments are checked by
        /// the caller).
        /// </summary>
        public static bool CanSerialize(IVLFactory factory, Type type)
        {
            if (type is null || typeof(Delegate).IsAssignableFrom(type) || type.IsPointer || type == typeof(IntPtr) || type == typeof(UIntPtr))
                return false;
            if (SerializationService.HasTextForm(type) || type.IsArray || type == typeof(object))
                return true;
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(VL.Lib.Collections.Spread<>))
                return true;
            return !type.IsAbstract && !type.IsInterface && (type.IsSerializable || typeof(PatchedObject).IsAssignableFrom(type));
        }

        /// <summary>
        /// The value as an XML element (a value with a text form becomes a Value element holding it).
        /// </summary>
        public static XElement Serialize<T>(IVLFactory factory, T value, bool includeDefaults = false)
        {
            var appHost = factory?.AppHost ?? AppHost.CurrentOrGlobal;
            var content = appHost.SerializationService.Serialize(appHost.RootContext, value, typeof(T), includeDefaults);
            return content as XElement ?? new XElement(XNamespace.Get("property") + "Value", content);
        }

        /// <summary>
        /// The value as an XML element in the app of the node context. Whether the caller parses the text again lazily
        /// (lazyParse) or keeps only the text, the element is the same complete one.
        /// </summary>
        public static XElement Serialize<T>(NodeContext nodeContext, T value, bool lazyParse = false)
            => Serialize((nodeContext?.AppHost ?? AppHost.CurrentOrGlobal).Factory, value);

        public static T Deserialize<T>(IVLFactory factory, XElement content)
        {
            var appHost = factory?.AppHost ?? AppHost.CurrentOrGlobal;
            return (T)appHost.SerializationService.Deserialize(appHost.RootContext, content, typeof(T));
        }

        public static T Deserialize<T>(NodeContext nodeContext, XElement content)
        {
            var appHost = nodeContext?.AppHost ?? AppHost.CurrentOrGlobal;
            return (T)appHost.SerializationService.Deserialize(nodeContext ?? appHost.RootContext, content, typeof(T));
        }

        /// <summary>
        /// Text made fit for XML: the characters XML 1.0 does not allow (control characters other
        /// than tab, line feed and carriage return) become the escape mark and four hex digits.
        /// </summary>
        public static string Encode(string text)
        {
            if (text is null || !text.Any(c => c == Escape || !IsXmlChar(c)))
                return text;
            var sb = new StringBuilder(text.Length + 8);
            foreach (var c in text)
            {
                if (c == Escape)
                    sb.Append(Escape).Append(Escape);
                else if (!IsXmlChar(c))
                    sb.Append(Escape).Append(((int)c).ToString("X4"));
                else
                    sb.Append(c);
            }
            return sb.ToString();
        }

        public static string Decode(string text)
        {
            if (text is null || text.IndexOf(Escape) < 0)
                return text;
            var sb = new StringBuilder(text.Length);
            for (int i = 0; i < text.Length; i++)
            {
                var c = text[i];
                if (c == Escape && i + 1 < text.Length && text[i + 1] == Escape)
                {
                    sb.Append(Escape);
                    i++;
                }
                else if (c == Escape && i + 4 < text.Length)
                {
                    sb.Append((char)Convert.ToInt32(text.Substring(i + 1, 4), 16));
                    i += 4;
                }
                else
                    sb.Append(c);
            }
            return sb.ToString();
        }

        static bool IsXmlChar(char c) => c == '\t' || c == '\n' || c == '\r' || (c >= 0x20 && c <= 0xD7FF) || (c >= 0xE000 && c <= 0xFFFD) || char.IsSurrogate(c);
    }
}
