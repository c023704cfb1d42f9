/*
 * Tests the ArtNet sender and universe receiver nodes over loopback UDP, with a test-owned socket
 * standing in for the network. The sender is aimed at the UdpReceiver's port, and every datagram
 * that arrives is pushed into a Subject. Two receivers read that Subject each frame, and
 * Frames.RunUntil repeats the frame until the matching receiver reports data. A second test checks
 * that a sender whose last flag is false reports no open socket. Both tests set
 * ArtNet_Sender_P.LocalPort to 0 before creating the sender, so its own socket binds a free port.
 */
using System;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reactive.Subjects;
using _VL_IO_ArtNet_.IO.ArtNet;
using VL.Core;
using VL.Lib.Collections;
using VL.Lib.IO.Socket;
using Xunit;

namespace IO.Tests
{
    public class ArtNetTests
    {
        /// <summary>The UDP receiving side of a patch: datagrams that arrive at a loopback port.</summary>
        sealed class UdpReceiver : IDisposable
        {
            /// <summary>
            /// Binding port 0 lets the OS pick a free loopback port, which Port reads back, so the
            /// test never depends on a fixed port being free.
            /// </summary>
            readonly UdpClient udp = new UdpClient(new IPEndPoint(IPAddress.Loopback, 0));
            /// <summary>
            /// Subject does not replay, so a datagram reaches only the receivers subscribed when it
            /// arrives.
            /// </summary>
            public readonly Subject<Datagram> Datagrams = new Subject<Datagram>();
            /// <summary>
            /// Dispose writes this on the test thread while the receive loop reads it in its
            /// exception filter on another thread.
            /// </summary>
            volatile bool disposed;
            public int Port => ((IPEndPoint)udp.Client.LocalEndPoint).Port;

            /// <summary>
            /// The async void loop returns to the constructor at its first await, so construction
            /// does not block.
            /// </summary>
            public UdpReceiver() { Receive(); }

            async void Receive()
            {
                try
                {
                    while (true)
                    {
                        // The loop has no exit of its own; it ends only through the exceptions
                        // below, once the client is disposed.
                        var result = await udp.ReceiveAsync();
                        Datagrams.OnNext(new Datagram(result.RemoteEndPoint, result.Buffer.ToSpread()));
                    }
                }
                catch (ObjectDisposedException) { }
                // Under Mono the receive pending when the client is disposed ends as "interrupted", at times before
                // Dispose has cleared the client's socket.
                catch (SocketException) when (disposed) { }
            }

            public void Dispose()
            {
                // Set before disposing, so the SocketException filter already sees true when the
                // pending receive fails.
                disposed = true;
                udp.Dispose();
            }
        }

        [Fact]
        public void UniverseSentIsReceivedOnLoopback()
        {
            using (var host = new TestHost())
            using (host.MakeCurrent())
            using (var udp = new UdpReceiver())
            {
                host.InitializeAssembly(typeof(ArtNet_Sender_P).Assembly);
                var context = NodeContext.Create(host, "SfFuTIrHNxBQddPFnkruPS");
                // The sender's own socket takes any free local port (its setting names 6454).
                ArtNet_Sender_P.LocalPort = 0;
                // Created after LocalPort is set to 0, so the sender opens its socket on a free
                // port.
                var sender = ArtNet_Sender_P.Create(context.CreateSubContext("Test", "Sender"));
                var receiver = UniversereReceiver_P.Create(context.CreateSubContext("Test", "Receiver"));
                // Reads the same datagrams but passes 4 where the sender and the first receiver
                // pass 3; the test requires that it never reports data.
                var other = UniversereReceiver_P.Create(context.CreateSubContext("Test", "Other"));
                Spread<float> received = null;
                var otherGotData = false;
                try
                {
                    Assert.True(Frames.RunUntil(() =>
                    {
                        // Sends again on every frame. Three values come back as four channels, and
                        // 0.5 returns as 128/255 (byte 128). The returned instance replaces the
                        // old one, as with every node update here.
                        sender = sender.Update("127.0.0.1", udp.Port, new[] { 0f, 0.5f, 1f }, 3, true, true, out var isOpen);
                        Assert.True(isOpen);
                        receiver = receiver.Update(udp.Datagrams, 3, out var result, out var onData);
                        other = other.Update(udp.Datagrams, 4, out _, out var otherOnData);
                        // OR-ing keeps data from any single frame from being overwritten by later
                        // frames without data.
                        otherGotData |= otherOnData;
                        if (onData) received = result;
                        // Ends the loop on the first frame in which the matching receiver has
                        // data.
                        return received != null;
                    }));
                    // Three values go out as four channels (an even count), scaled to bytes and back.
                    Assert.Equal(new[] { 0f, 128f / 255f, 1f, 0f }, received.ToArray());
                    // The receiver with the other number saw nothing over all frames, so datagrams
                    // are told apart by that number.
                    Assert.False(otherGotData);
                }
                finally
                {
                    ((IDisposable)sender).Dispose();
                    ((IDisposable)receiver).Dispose();
                    ((IDisposable)other).Dispose();
                }
            }
        }

        [Fact]
        public void DisabledSenderHasNoOpenSocket()
        {
            using (var host = new TestHost())
            using (host.MakeCurrent())
            {
                host.InitializeAssembly(typeof(ArtNet_Sender_P).Assembly);
                ArtNet_Sender_P.LocalPort = 0;
                var sender = ArtNet_Sender_P.Create(NodeContext.Create(host, "SfFuTIrHNxBQddPFnkruPS"));
                // The last argument false leaves the socket closed even though the target address
                // and port are valid.
                sender = sender.Update("127.0.0.1", 6454, new[] { 1f }, 0, true, false, out var isOpen);
                Assert.False(isOpen);
                ((IDisposable)sender).Dispose();
            }
        }
    }
}
