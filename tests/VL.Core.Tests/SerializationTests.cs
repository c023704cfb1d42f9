using System;
using System.Collections.Generic;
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
            Assert.Null(back.Next.Levels);
            Assert.Equal("1.5, -2", host.SerializationService.Serialize(context, light.Position, typeof(Vector2)));
        }

        [Fact]
        public void XmlDefaultValueOfGeneratedCode()
        {
            var xml = new XElement("Collection", new XElement("Item", "a"), new XElement("Item", "b")).ToString();
            Assert.Equal(Spread.Create("a", "b"), CompilationHelper.Deserialize<Spread<string>>(xml, true, "Doc", "Id"));
        }
    }
}
