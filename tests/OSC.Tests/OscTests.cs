/*
 * Tests the OSC nodes: a client sends a three-argument message to a server on the loopback
 * address, and the server's data stream and its preview are both checked. Other tests cover
 * address pattern matching, int/float conversion while reading, decoding of nested bundles and the
 * oversize flag of SendBundle. Each test takes its context from CreateContext. The network tests
 * also take a port from FreePort and dispose their nodes in finally blocks.
 */
using System;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reactive.Linq;
using System.Reactive.Threading.Tasks;
using _VL_IO_OSC_;
using _VL_IO_OSC_.IO.OSC;
using Stride.Core.Mathematics;
using VL.Core;
using VL.Lib.Collections;
using Xunit;

namespace OSC.Tests
{
    public class OscTests
    {
        static NodeContext CreateContext()
        {
            var appHost = AppHost.Global;
            // The global host is initialized with the assembly's initializer before any node is
            // created from a context on it.
            appHost.Initialize(PYeC1D5pKUjQHdP2zDAMaBInitializer.Default);
            return NodeContext.Create(appHost, "OSC.Tests");
        }

        static int FreePort()
        {
            // Port 0 makes the system pick an unused port; stopping the listener frees that number
            // for the code under test.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            var port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }

        [Fact]
        public async System.Threading.Tasks.Task MessageSentByClientIsReceivedByServer()
        {
            var context = CreateContext();
            var port = FreePort();
            var server = OSCServer_P.Create(context.CreateSubContext("OSC.Tests", "Server"));
            var client = OSCClient_C.Create(context.CreateSubContext("OSC.Tests", "Client"));
            try
            {
                // Update returns the node to keep using, so it is reassigned; isOpen must be true
                // before anything is sent.
                server = server.Update("127.0.0.1", port, true, true, false, true, out var data, out _, out var isOpen);
                Assert.True(isOpen);
                // The task subscribes before the client sends, so the first message cannot be
                // missed. SelectMany flattens each received spread into single messages, and the
                // timeout fails the test instead of hanging it.
                var received = data.SelectMany(s => s).FirstAsync().Timeout(TimeSpan.FromSeconds(5)).ToTask();

                client = client.Update("127.0.0.1", port, Spread<string>.Empty, Spread<int>.Empty, 1024, true, out _, out var clientOpen, out _);
                Assert.True(clientOpen);
                // Arguments are appended after the address, and each ArgsToData call adds data and
                // type tags: s for the string, i for 42 and two f tags for the Vector2, giving the
                // siff checked below.
                var message = SerializationContext_C.Create(context.CreateSubContext("OSC.Tests", "Message")).Clear().SetAddress("/test/values");
                _Operations_.ArgsToData(message, "hello", out message);
                _Operations_.ArgsToData(message, 42, out message);
                _Operations_.ArgsToData(message, new Vector2(0.25f, -1.5f), out message);
                message.GetBytes(out var bytes);
                client.SendBundle(new[] { bytes }, 1024, true, out var exceeded);
                Assert.False(exceeded);

                var result = await received;
                result.Split(out var address, out var typeTags, out var arguments);
                Assert.Equal("/test/values", address);
                Assert.Equal("siff", typeTags);
                // Each DataToArgs call reads one value and hands out the byte and tag indices of
                // the next one, so the three reads must run in this order.
                _Operations_.DataToArgs(arguments, 0, typeTags, 0, out string text, out var byteIndex, out var tagIndex);
                _Operations_.DataToArgs(arguments, byteIndex, typeTags, tagIndex, out int number, out byteIndex, out tagIndex);
                _Operations_.DataToArgs(arguments, byteIndex, typeTags, tagIndex, out Vector2 vector, out byteIndex, out tagIndex);
                Assert.Equal("hello", text);
                Assert.Equal(42, number);
                Assert.Equal(new Vector2(0.25f, -1.5f), vector);
                // A byte index equal to the argument count shows that the reads consumed every
                // argument byte.
                Assert.Equal(arguments.Count, byteIndex);

                server.Update("127.0.0.1", port, true, true, false, true, out _, out var preview, out _);
                Assert.Equal(new[] { "/test/values", "siff", "hello 42 0.25 -1.5" }, preview.Single().ToArray());
            }
            finally
            {
                client.Dispose();
                server.Dispose();
            }
        }

        /// <summary>
        /// A star matches inside one path segment only, a question mark one character, brackets a
        /// set (or its complement with !), and braces a list of alternatives.
        /// </summary>
        [Theory]
        [InlineData("/tuio/2Dcur", "/tuio/2Dcur", true)]
        [InlineData("/tuio/2Dcur", "/tuio/2Dobj", false)]
        [InlineData("/tuio/2Dcur", "/tuio/*", true)]
        [InlineData("/tuio/2Dcur/x", "/tuio/*", false)]
        [InlineData("/tuio/2Dcur", "/tuio/?Dcur", true)]
        [InlineData("/tuio/3Dcur", "/tuio/[23]Dcur", true)]
        [InlineData("/tuio/4Dcur", "/tuio/[!23]Dcur", true)]
        [InlineData("/tuio/25Dblb", "/tuio/{2D,25D}blb", true)]
        [InlineData("/tuio/3Dblb", "/tuio/{2D,25D}blb", false)]
        public void MatchAddressFollowsOscPatterns(string address, string pattern, bool expected)
        {
            _Operations_.MatchAddress(address, pattern, out var match);
            Assert.Equal(expected, match);
        }

        [Fact]
        public void ReadingConvertsBetweenIntAndFloatTags()
        {
            var message = SerializationContext_C.Create(CreateContext()).SetAddress("/a");
            _Operations_.ArgsToData(message, 3, out message);
            _Operations_.ArgsToData(message, 2.5f, out message);
            var arguments = message.Data.ToSpread();
            // With the tags if, the int 3 read as a float gives 3f, and the float 2.5 read as an
            // int gives 2.
            _Operations_.DataToArgs(arguments, 0, "if", 0, out float asFloat, out var byteIndex, out var tagIndex);
            _Operations_.DataToArgs(arguments, byteIndex, "if", tagIndex, out int asInt, out _, out _);
            Assert.Equal(3f, asFloat);
            Assert.Equal(2, asInt);
        }

        [Fact]
        public void NestedBundlesAreDecodedIntoTheirMessages()
        {
            var inner = VL.OSC.OSCCodec.EncodeBundle(new[] { VL.OSC.OSCCodec.EncodeMessage("/b", "", new byte[0]) });
            var outer = VL.OSC.OSCCodec.EncodeBundle(new[] { VL.OSC.OSCCodec.EncodeMessage("/a", "", new byte[0]), inner });
            // The outer bundle holds a message and the inner bundle; decoding flattens them in
            // order, /a then /b.
            var messages = VL.OSC.OSCCodec.DecodePacket(outer);
            Assert.Equal(new[] { "/a", "/b" }, messages.Select(m => m.Address).ToArray());
        }

        [Fact]
        public void SendBundleReportsOversizedBundle()
        {
            var client = OSCClient_C.Create(CreateContext());
            try
            {
                client.Update("127.0.0.1", FreePort(), Spread<string>.Empty, Spread<int>.Empty, 1024, true, out _, out _, out _);
                var big = new byte[200].ToSpread();
                // A 200-byte element against a limit of 100 bytes sets exceeded; no receiver needs
                // to listen on the port.
                client.SendBundle(new[] { big }, 100, false, out var exceeded);
                Assert.True(exceeded);
            }
            finally
            {
                client.Dispose();
            }
        }
    }
}
