/*
 * Serializes values with one shared set of options: spreads are written as MessagePack arrays by a
 * formatter of this file, and every other type goes to the contractless resolver, which writes
 * objects by their members, private ones included. The JSON methods go through the same binary
 * form, converting it to or from JSON text, and Prettify only re-indents that text.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MessagePack;
using MessagePack.Formatters;
using MessagePack.Resolvers;
using VL.Lib.Collections;

namespace VL.Serialization.MessagePack
{
    /// <summary>
    /// The C# half of the MessagePack nodes: any value to MessagePack bytes and back (types without
    /// MessagePack attributes by their members), and the same as JSON text.
    /// </summary>
    public static class MessagePackSerialization
    {
        /// <summary>
        /// SpreadResolver comes first, so a Spread&lt;T&gt; is written as an array of items rather
        /// than by its members; for any other type it returns null and the contractless resolver
        /// answers.
        /// </summary>
        static readonly MessagePackSerializerOptions s_options = MessagePackSerializerOptions.Standard.WithResolver(
            CompositeResolver.Create(SpreadResolver.Instance, ContractlessStandardResolverAllowPrivate.Instance));

        public static byte[] Serialize<T>(T value) => MessagePackSerializer.Serialize(value, s_options);

        public static T Deserialize<T>(IEnumerable<byte> input)
        {
            // An array is used as it is; any other sequence is copied into one.
            var bytes = input as byte[] ?? input.ToArray();
            return MessagePackSerializer.Deserialize<T>(bytes, s_options);
        }

        public static string SerializeJson<T>(T value, bool prettify)
        {
            var json = MessagePackSerializer.SerializeToJson(value, s_options);
            return prettify ? Prettify(json) : json;
        }

        public static T DeserializeJson<T>(string input)
        {
            // JSON text becomes MessagePack bytes first, then is read like any other input, so
            // both paths share the same formatters.
            var bytes = MessagePackSerializer.ConvertFromJson(input, s_options);
            return MessagePackSerializer.Deserialize<T>(bytes, s_options);
        }

        /// <summary>
        /// Puts each member and item of the JSON text on its own line, indented by nesting.
        /// </summary>
        static string Prettify(string json)
        {
            var sb = new System.Text.StringBuilder();
            var indent = 0;
            var inString = false;
            for (int i = 0; i < json.Length; i++)
            {
                var c = json[i];
                // Inside a string every character is copied as it is; a backslash also copies the
                // character after it, so an escaped quote does not end the string.
                if (inString)
                {
                    sb.Append(c);
                    if (c == '\\' && i + 1 < json.Length)
                        sb.Append(json[++i]);
                    else if (c == '"')
                        inString = false;
                    continue;
                }
                switch (c)
                {
                    case '"':
                        inString = true;
                        sb.Append(c);
                        break;
                    case '{':
                    case '[':
                        // Openers start a new line one level deeper and closers go back a level
                        // before them: {"a":1} becomes {, then two spaces and "a": 1, then }, each
                        // on its own line.
                        sb.Append(c).AppendLine().Append(' ', ++indent * 2);
                        break;
                    case '}':
                    case ']':
                        sb.AppendLine().Append(' ', --indent * 2).Append(c);
                        break;
                    case ',':
                        sb.Append(c).AppendLine().Append(' ', indent * 2);
                        break;
                    case ':':
                        sb.Append(": ");
                        break;
                    default:
                        sb.Append(c);
                        break;
                }
            }
            return sb.ToString();
        }

        /// <summary>
        /// Spreads as MessagePack arrays.
        /// </summary>
        sealed class SpreadResolver : IFormatterResolver
        {
            public static readonly SpreadResolver Instance = new SpreadResolver();

            public IMessagePackFormatter<T> GetFormatter<T>()
            {
                var type = typeof(T);
                if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(Spread<>))
                    return (IMessagePackFormatter<T>)Activator.CreateInstance(typeof(SpreadFormatter<>).MakeGenericType(type.GetGenericArguments()));
                return null;
            }
        }

        sealed class SpreadFormatter<T> : IMessagePackFormatter<Spread<T>>
        {
            public void Serialize(ref MessagePackWriter writer, Spread<T> value, MessagePackSerializerOptions options)
            {
                if (value is null)
                {
                    writer.WriteNil();
                    return;
                }
                // The item formatter comes from the same resolver, so spreads of spreads also go
                // through this formatter.
                var formatter = options.Resolver.GetFormatterWithVerify<T>();
                writer.WriteArrayHeader(value.Count);
                foreach (var item in value)
                    formatter.Serialize(ref writer, item, options);
            }

            public Spread<T> Deserialize(ref MessagePackReader reader, MessagePackSerializerOptions options)
            {
                // A nil stands for a null spread, matching WriteNil above.
                if (reader.TryReadNil())
                    return null;
                var formatter = options.Resolver.GetFormatterWithVerify<T>();
                var count = reader.ReadArrayHeader();
                // The builder is sized to the array header's count.
                var builder = new SpreadBuilder<T>(count);
                for (int i = 0; i < count; i++)
                    builder.Add(formatter.Deserialize(ref reader, options));
                return builder.ToSpread();
            }
        }
    }
}
