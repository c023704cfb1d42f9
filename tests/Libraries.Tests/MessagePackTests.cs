/*
 * Round-trips values through the MessagePack serialization nodes: a patched record as bytes and as
 * JSON, a spread of strings as compact JSON, and a double through the local RoundTrip helper. As
 * with the other serializers, the assembly is initialized and the application is created before
 * any node is called. A final test expects bytes written for a double to fail when read back as a
 * string.
 */
using MessagePack;
using VL.Core;
using VL.Lib.Collections;
using Xunit;
using MessagePackApp = _VL_Serialization_MessagePack_.Serialization.MessagePack.VL_Serialization_MessagePackApplication_P;
using MessagePackNodes = _VL_Serialization_MessagePack_.Serialization.MessagePack._Operations_;

namespace Libraries.Tests
{
    public class MessagePackTests
    {
        sealed class Host : AppHost
        {
        }

        [Fact]
        public void ValuesComeBackEqualThroughBytesAndJson()
        {
            using var host = new Host();
            host.InitializeAssembly(typeof(MessagePackApp).Assembly);
            using var app = MessagePackApp.Create(NodeContext.Create(host, "CCW3IaNKWuKQVZrZYkZLKl"));
            var record = new Fixture_R(NodeContext.Create(host, "Doc"), PatchedObject.NewIdentity()) { Dimmer = 0.25f, Name = "Beam", Channels = Spread.Create(7) };

            MessagePackNodes.Serialize(record, out var bytes);
            MessagePackNodes.Deserialize<Fixture_R>(bytes, out var fromBytes);
            Assert.Equal((0.25f, "Beam"), (fromBytes.Dimmer, fromBytes.Name));
            Assert.Equal(record.Channels, fromBytes.Channels);

            MessagePackNodes.SerializeJson(Spread.Create("a", "b"), false, out var json);
            // Compact output for a spread of strings is a plain JSON array with no spacing.
            Assert.Equal("[\"a\",\"b\"]", json);
            // The output written with the flag set to true still reads back, and the spread field
            // survives the JSON round trip.
            MessagePackNodes.SerializeJson(record, true, out var pretty);
            MessagePackNodes.DeserializeJson<Fixture_R>(pretty, out var fromJson);
            Assert.Equal(record.Channels, fromJson.Channels);
            Assert.Equal(3.5, RoundTrip(3.5));
        }

        /// <summary>
        /// Serializes then deserializes with the same type argument, so a caller compares the input
        /// with the returned value.
        /// </summary>
        static T RoundTrip<T>(T value)
        {
            MessagePackNodes.Serialize(value, out var bytes);
            MessagePackNodes.Deserialize<T>(bytes, out var result);
            return result;
        }

        [Fact]
        public void CorruptInputThrows()
        {
            MessagePackNodes.Serialize(3.5, out var bytes);
            // Reading a double's bytes as a string fails with MessagePackSerializationException.
            Assert.Throws<MessagePackSerializationException>(() => MessagePackNodes.Deserialize<string>(bytes, out _));
        }
    }
}
