/*
 * Converts between channel values and Redis values. Json goes through Newtonsoft using the
 * channel's declared type in both directions. Raw stores bytes and strings unchanged and other
 * values as invariant-culture text, which Deserialize parses back according to the target type.
 */
using System;
using System.Globalization;
using Newtonsoft.Json;
using StackExchange.Redis;

namespace VL.IO.Redis
{
    /// <summary>Turns a channel's value into a Redis value and back, in the binding's format.</summary>
    static class ValueSerializer
    {
        public static RedisValue Serialize(object value, Type type, SerializationFormat format)
        {
            if (format == SerializationFormat.Json)
                return JsonConvert.SerializeObject(value, type, null);
            switch (value)
            {
                case null: return RedisValue.Null;
                case byte[] bytes: return bytes;
                case string s: return s;
                // Invariant culture keeps the text the same on every machine: 1.5f is stored as
                // "1.5", never "1,5", and an enum value as its name.
                case IConvertible c: return c.ToString(CultureInfo.InvariantCulture);
                default: return value.ToString();
            }
        }

        public static object Deserialize(RedisValue value, Type type, SerializationFormat format)
        {
            if (value.IsNull)
                return null;
            if (format == SerializationFormat.Json)
                return JsonConvert.DeserializeObject((string)value, type);
            if (type == typeof(byte[]))
                return (byte[])value;
            if (type == typeof(string) || type == typeof(object))
                return (string)value;
            // Accepts the name that Raw writes for an enum, e.g. "InOut", as well as a numeric
            // string.
            if (type.IsEnum)
                return Enum.Parse(type, value);
            // Covers the base types a string converts to, e.g. "True" to true or "42" to an int.
            return Convert.ChangeType((string)value, type, CultureInfo.InvariantCulture);
        }
    }
}
