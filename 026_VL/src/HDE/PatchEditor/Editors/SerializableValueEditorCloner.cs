/*
 * Clones a value of type T by round-tripping it through VL's Values serialization. Clone
 * serializes the value to a string and parses it back with TryDeserialize. If every attempt fails,
 * Clone hands back the original object instead of a copy.
 */
using System;
using System.Xml.Linq;
using System.Linq;
using VL.Core;
using VL.Lang.Symbols;
using VL.Lang.View;
using Stride.Core.Mathematics;

namespace VL.HDE.PatchEditor.Editors
{
    class SerializableValueEditorCloner<T> : IValueCloner
    {
        public bool IsActuallyCloning => true;

        public object Clone(object value, NodeContext nodeContext) =>
            TryDeserialize(Serialize(nodeContext, (T)value), nodeContext, out var result) ? result : value;

        public static bool TryDeserialize(string x, NodeContext nodeContext, out T value)
        {
            try
            {
                // XML is tried first. Any exception from parsing or XML deserialization falls
                // through to deserializing from the raw string.
                try
                {
                    var xml = XElement.Parse(x);
                    value = Values.Deserialize<T>(nodeContext, xml);
                    return true;
                }
                catch (Exception)
                {   //If we can't parse to XML: plan B deserialize from string
                    value = Values.Deserialize<T>(nodeContext, x);
                    return true;
                }
            }

            catch (Exception)
            {
                // Both attempts threw, so the out value is default(T) and callers must rely on the
                // false result.
                value = default(T);
                return false;
            }
    }

        /// <summary>
        /// A null serialization result becomes an empty string, which fails XML parsing and so goes
        /// to the string fallback.
        /// </summary>
        public static string Serialize(NodeContext nodeContext, T value)
            => Values.Serialize(nodeContext, value)?.ToString() ?? string.Empty;
    }
}
