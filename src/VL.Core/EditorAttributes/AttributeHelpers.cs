using System;
using System.Xml.Linq;
using VL.AppServices;

namespace VL.Core.EditorAttributes
{
    /// <summary>
    /// Encoding values into the text the editor attributes (Default, Min, Max) keep, and back.
    /// </summary>
    public static class AttributeHelpers
    {
        /// <summary>
        /// Whether values of the type have a text form the attributes can keep (numbers, booleans,
        /// enums, strings, vectors).
        /// </summary>
        public static bool IsOfSupportedType(Type type) => type != null && SerializationService.HasTextForm(type);

        public static Optional<string> EncodeValueForAttribute(object value)
        {
            if (value is null || !SerializationService.HasTextForm(value.GetType()))
                return default;
            return SerializationService.ToText(value, value.GetType());
        }

        internal static object DecodeValue(string encodedValue, Type type, NodeContext nodeContext)
        {
            if (encodedValue != null && encodedValue.StartsWith("<"))
                return nodeContext.AppHost.SerializationService.Deserialize(nodeContext, XElement.Parse(encodedValue), type);
            return nodeContext.AppHost.SerializationService.Deserialize(nodeContext, encodedValue, type);
        }
    }
}
