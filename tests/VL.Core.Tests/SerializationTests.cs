/*
 * Round-trips values through the serialization paths. An object graph goes through the host's
 * SerializationService to an XElement and back. XML default values are read through
 * CompilationHelper.Deserialize. An immutable dictionary is written and read back as a spread of
 * pairs. Text with control characters is encoded so that XML can hold it, then decoded.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using Stride.Core.Mathematics;
using VL.AppServices;
using VL.Lib.Collections;
using Xunit;

namespace VL.Core.Tests
{
    public class SerializationTests
    {
        [Serializable]
        public sealed class Light_R : PatchedObject<Light_R>
        {
            public string Name;
            public Vector2 Position;
            public Spread<float> Levels;
            /// <summary>
            /// Next nests a second Light_R, so serialization has to recurse into a child object of
            /// the same type.
            /// </summary>
            public Light_R Next;

            protected override IVLObject __With__(IReadOnlyDictionary<string, object> values) => this;

            protected override object __ReadProperty__(string key) => null;
        }

        [Fact]
        public void ObjectGoesToXmlAndBack()
        {
            using var host = new TestHost();
            var context = NodeContext.Create(host, "Doc");
            var light = new Light_R { Name = "Key", Position = new Vector2(1.5f, -2f), Levels = Spread.Create(0.1f, 1f), Next = new Light_R { Name = "Fill" } };

            var content = host.SerializationService.Serialize(context, light, typeof(Light_R));
            var back = (Light_R)host.SerializationService.Deserialize(context, content, typeof(Light_R));

            Assert.IsType<XElement>(content);
            Assert.Equal(("Key", new Vector2(1.5f, -2f)), (back.Name, back.Position));
            Assert.Equal(light.Levels, back.Levels);
            Assert.Equal("Fill", back.Next.Name);
            // The inner object never had Levels set, and it comes back as null rather than as an
            // empty spread.
            Assert.Null(back.Next.Levels);
            // A lone Vector2 serializes to comma-separated text, "1.5, -2", not to an element.
            Assert.Equal("1.5, -2", host.SerializationService.Serialize(context, light.Position, typeof(Vector2)));
        }

        [Fact]
        public void XmlDefaultValueOfGeneratedCode()
        {
            // As 002's VisualizerGUI passes it.
            var xml = "<Value xmlns=\"property\">\n  <Item xmlns=\"\">Linear</Item>\n  <Item xmlns=\"\">Logarithmic</Item>\n</Value>";
            // Items sit under a root in the property namespace, and each item resets its namespace
            // with xmlns="".
            Assert.Equal(Spread.Create("Linear", "Logarithmic"), CompilationHelper.Deserialize<Spread<string>>(xml, true, "RSFE1WvlyuUNvRZSB4UdJS", "DXBIxDR4YLQPmafrf1K8lx"));
            // As 002's VolumeWidget_View and 012's TUIOTracker pass them.
            Assert.Equal(Spread.Create(new Color4(0.5f, 0f, 0f, 1f)), CompilationHelper.Deserialize<Spread<Color4>>("<Value xmlns=\"property\">\r\n  <Item xmlns=\"\">0.5, 0, 0, 1</Item>\r\n</Value>", true, "Doc", "Id"));
            // A root element with no items yields an empty spread, not null.
            Assert.Empty(CompilationHelper.Deserialize<Spread<string>>("<DefaultValue xmlns=\"property\" />", true, "AZ908mWZ2z6L9D48TsQ9JW", "EChVVMXlCsXQP5Wfp1EM4I"));
        }

        [Fact]
        public void DictionaryComesBackAsSpreadOfPairs()
        {
            using var host = new TestHost();
            var keys = System.Collections.Immutable.ImmutableDictionary<float, string>.Empty.Add(0.5f, "a").Add(1f, "b");

            // The dictionary is written as XML and read back as a different type, a spread of
            // key/value pairs.
            var xml = Serialization.Serialize(host.Factory, keys);
            var pairs = Serialization.Deserialize<Spread<KeyValuePair<float, string>>>(host.Factory, xml);

            // Both sides are sorted by key because neither the dictionary nor the read spread has
            // a fixed order.
            Assert.Equal(keys.OrderBy(p => p.Key), pairs.OrderBy(p => p.Key));
        }

        [Fact]
        public void TextWithControlCharactersIsEscapedForXml()
        {
            var text = "a\u0001b\u241Bc\td";
            // The string mixes a control character, a non-ASCII character and a tab, alongside
            // plain letters.
            var encoded = Serialization.Encode(text);

            Assert.DoesNotContain('\u0001', encoded);
            Assert.Equal(text, Serialization.Decode(encoded));
            // Text without control characters passes through unchanged.
            Assert.Equal("plain", Serialization.Encode("plain"));
            // The encoded text also survives being stored in an XElement and read back through
            // Value.
            Assert.Equal(text, Serialization.Decode(new XElement("S", encoded).Value));
        }
    }
}
