/*
 * Round-trips values through the FsPickler serialization nodes: a patched record in binary, a
 * spread of doubles as XML slice by slice, and a non-ASCII string as XML. The host must initialize
 * the serialization application's assembly, and the application must be created, before the nodes
 * run. A second test checks the error paths: bytes read back as the wrong type throw
 * FsPicklerException, and the Json node throws NotSupportedException.
 */
using System;
using MBrace.FsPickler;
using VL.Core;
using VL.Lib.Collections;
using Xunit;
using FSPicklerApp = _VL_Serialization_FSPickler_.Serialization.FSPickler.VL_Serialization_FSPicklerApplication_P;
using FSPicklerNodes = _VL_Serialization_FSPickler_.Serialization.FSPickler._Operations_;

namespace Libraries.Tests
{
    public class FSPicklerTests
    {
        sealed class Host : AppHost
        {
        }

        [Fact]
        public void ValuesComeBackEqualThroughBinaryAndXml()
        {
            using var host = new Host();
            host.InitializeAssembly(typeof(FSPicklerApp).Assembly);
            using var app = FSPicklerApp.Create(NodeContext.Create(host, "FlDNYiCFGIPLJgVMSmQnyV"));
            // The record gets a node context and a fresh identity; its three fields are set by the
            // initializer, and these are what the asserts compare after the round trip.
            var record = new Fixture_R(NodeContext.Create(host, "Doc"), PatchedObject.NewIdentity()) { Dimmer = 0.5f, Name = "Wash", Channels = Spread.Create(1, 2) };

            FSPicklerNodes.Serialize_Binary(record, true, out var bytes);
            FSPicklerNodes.Deserialize_Binary<Fixture_R>(bytes, true, out var fromBinary);
            Assert.Equal((0.5f, "Wash"), (fromBinary.Dimmer, fromBinary.Name));
            Assert.Equal(record.Channels, fromBinary.Channels);

            // Slicewise serialization writes one XML text per element, so the result is a spread
            // of strings. The next line reads it back through a Spread<string> input.
            FSPicklerNodes.Serialize_Xml_Slicewise<Spread<double>, double>(Spread.Create(1.5, -2.0), false, out var texts);
            FSPicklerNodes.Deserialize_Xml_Slicewise<Spread<string>, double>(texts, false, out var numbers);
            Assert.Equal(Spread.Create(1.5, -2.0), numbers);
            FSPicklerNodes.Serialize_Xml("grüße", true, out var xml);
            FSPicklerNodes.Deserialize_Xml<string>(xml, true, out var text);
            Assert.Equal("grüße", text);
        }

        [Fact]
        public void CorruptInputThrowsAndJsonIsNotAvailable()
        {
            FSPicklerNodes.Serialize_Binary(42, false, out var bytes);
            // Bytes written for an int do not deserialize as a string, and the node lets the
            // FsPicklerException through.
            Assert.Throws<FsPicklerException>(() => FSPicklerNodes.Deserialize_Binary<string>(bytes, false, out _));
            // The Json node throws instead of producing output.
            Assert.Throws<NotSupportedException>(() => FSPicklerNodes.Serialize_Json(42, false, true, out _));
        }
    }
}
