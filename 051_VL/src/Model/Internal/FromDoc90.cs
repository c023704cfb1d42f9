/*
 * Upgrades an XML document in place by rewriting JSON-encoded values held in attributes. Every
 * descendant element is checked, and only Pin DefaultValue, Pad Value and Slot Value attributes
 * are converted. Each value is parsed as JSON and reduced to either plain text or XML content.
 * Text replaces the attribute's value, while any other result replaces the attribute with a child
 * element under the property namespace. A value that fails to parse is traced as an error and left
 * unchanged.
 */
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Xml.Linq;

namespace VL.Model.Internal
{
    static class FromDoc90
    {
        public static void Convert(XElement doc)
        {
            foreach (var e in doc.Descendants())
            {
                ConvertElement(e);
            }
        }

        private static void ConvertElement(XElement e)
        {
            switch (e.Name.LocalName)
            {
                case "Pin":
                    Convert(e, e.Attribute("DefaultValue"));
                    break;

                case "Pad":
                    Convert(e, e.Attribute("Value"));
                    break;

                case "Slot":
                    Convert(e, e.Attribute("Value"));
                    break;
            }
        }

        private static void Convert(XElement element, XAttribute attr)
        {
            // Elements lacking the attribute are skipped without change.
            if (attr == null)
                return;

            try
            {
                // A value that is not valid JSON makes Parse throw. The catch below traces the
                // error and leaves the attribute as it was.
                var token = JToken.Parse(attr.Value);
                var result = Convert(token);

                var xml = result as string;
                // A string result replaces the attribute's text. Any other result, such as an
                // array of Item elements or null, removes the attribute and adds a child element
                // with the attribute's local name; a null result gives an empty element.
                if (xml != null)
                {
                    attr.Value = xml;
                }
                else
                {
                    attr.Remove();
                    element.Add(new XElement(SerializationNames.PropertyNamespace + attr.Name.LocalName, result));
                }
            }
            catch (Exception ex)
            {
                Trace.TraceError(ex.ToString());
            }
        }

        private static object Convert(JToken token)
        {
            switch (token.Type)
            {
                case JTokenType.Object:
                    var obj = (JObject)token;
                    if (obj.HasValues)
                    {
                        var firstProperty = obj.First as JProperty;
                        if (firstProperty != null)
                        {
                            // An object whose first property is Red becomes its property values
                            // joined by ", ". For example, values 1, 0.5 and 0 give "1, 0.5, 0".
                            if (firstProperty.Name == "Red")
                                return string.Join(", ", obj.Children<JProperty>().Select(p => p.Value.ToString()));

                            // For objects led by _path or FValue, only that first property's value
                            // is kept.
                            if (firstProperty.Name == "_path")
                                return firstProperty.Value.ToString();

                            if (firstProperty.Name == "FValue")
                                return firstProperty.Value.ToString();

                            // An object running from x to height is flattened the same way. For
                            // example, x 0, y 0, width 10 and height 5 give "0, 0, 10, 5".
                            if (firstProperty.Name == "x" && (obj.Last as JProperty)?.Name == "height")
                                return string.Join(", ", obj.Children<JProperty>().Select(p => p.Value.ToString()));
                        }
                    }
                    // Objects matching no pattern fall through to their JSON text.
                    break;
                case JTokenType.Array:
                    var array = (JArray)token;
                    if (array.Count > 0)
                    {
                        var firstItem = array[0];
                        switch (firstItem.Type)
                        {
                            case JTokenType.Boolean:
                            case JTokenType.Integer:
                            case JTokenType.Float:
                                // The first item's type decides the form of the whole array.
                                // Scalar arrays become text joined by commas without spaces, so
                                // [1, 2, 3] gives "1,2,3".
                                return string.Join(",", array.Select(t => Convert(t)));

                            default:
                                // Any other array becomes one Item element per entry, each holding
                                // that entry's own converted value, so nesting is kept.
                                var result = new object[array.Count];
                                for (int i = 0; i < result.Length; i++)
                                {
                                    result[i] = new XElement("Item", (Convert(array[i])));
                                }
                                return result;
                        }
                    }
                    // An empty array converts to an empty string, which then replaces the
                    // attribute text.
                    return string.Empty;
                case JTokenType.Constructor:
                    var cons = (JConstructor)token;
                    // A vec constructor becomes its arguments joined by ", ". Constructors with
                    // any other name fall through to their JSON text.
                    if (cons.Name == "vec")
                        return string.Join(", ", cons.Select(t => t.ToString()));
                    break;
                case JTokenType.Boolean:
                case JTokenType.Integer:
                case JTokenType.Float:
                case JTokenType.String:
                    return token.ToString();

                case JTokenType.Null:
                    // Null is returned as null, which is not a string, so the caller turns it into
                    // an empty child element.
                    return null;
            }
            return token.ToString();
        }
    }
}
