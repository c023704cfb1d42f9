/*
 * Tests the TUIO nodes: a tracker sends two cursors to a client on the loopback address. The
 * client's cursor list is polled until both arrive, then until only the cursor still being sent
 * remains. A separate test checks the 3D point mapping in both directions. The helpers give each
 * test a context on the global host and a free port, as in the OSC tests.
 */
using System;
using System.Diagnostics;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using _VL_IO_TUIO_;
using _VL_IO_TUIO_.IO.TUIO;
using Stride.Core.Mathematics;
using VL.Core;
using Xunit;

namespace OSC.Tests
{
    public class TuioTests
    {
        static NodeContext CreateContext()
        {
            var appHost = AppHost.Global;
            appHost.Initialize(TuioAssemblyInitializer.Default);
            return NodeContext.Create(appHost, "TUIO.Tests");
        }

        static int FreePort()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            var port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }

        [Fact]
        public void CursorsSentByTrackerAreReceivedByClient()
        {
            var context = CreateContext();
            var port = FreePort();
            var tracker = TUIOTracker_P.Create(context.CreateSubContext("TUIO.Tests", "Tracker"));
            var client = TUIOClient_P.Create(context.CreateSubContext("TUIO.Tests", "Client"));
            try
            {
                // The client is opened before the tracker sends, so it is already listening when
                // the cursors arrive.
                client = client.Update("127.0.0.1", port, false, false, false, true, out var cursors, out _, out _, out _, out _, out _, out _, out _, out _, out var clientOpen);
                Assert.True(clientOpen);

                var cursorContext = context.CreateSubContext("TUIO.Tests", "Cursors");
                var sent = new ITuio_I[]
                {
                    TUIOCursor_R.Create(cursorContext, 3, new Vector2(0.25f, 0.5f), new Vector2(0.1f, 0f), 0.5f),
                    TUIOCursor_R.Create(cursorContext, 7, new Vector2(0.75f, 0.125f), new Vector2(0f, -0.2f), 0f),
                };
                tracker = tracker.Update(sent, "127.0.0.1", port, "", false, 1024, true, out var trackerOpen, out var exceeded);
                Assert.True(trackerOpen);
                Assert.False(exceeded);

                var watch = Stopwatch.StartNew();
                // Arrival is asynchronous, so the client's Update is called every 20 ms for up to
                // five seconds; cursors is refreshed only by those Update calls.
                while (cursors.Count < 2 && watch.Elapsed < TimeSpan.FromSeconds(5))
                {
                    Thread.Sleep(20);
                    client = client.Update("127.0.0.1", port, false, false, false, true, out cursors, out _, out _, out _, out _, out _, out _, out _, out _, out _);
                }

                // Sorting by session ID keeps the checks independent of the order in which the
                // cursors arrive.
                var received = cursors.OrderBy(c => c.Session_ID).ToArray();
                Assert.Equal(new[] { 3, 7 }, received.Select(c => c.Session_ID).ToArray());
                Assert.Equal(new Vector2(0.25f, 0.5f), received[0].Position);
                Assert.Equal(new Vector2(0f, -0.2f), received[1].Velocity);
                Assert.Equal(0.5f, received[0].Acceleration);

                // A cursor that is no longer sent drops out of the alive list and so out of the client.
                tracker = tracker.Update(sent.Take(1).ToArray(), "127.0.0.1", port, "", false, 1024, true, out _, out _);
                watch.Restart();
                // The loop waits for exactly one cursor, because the dropped cursor disappears
                // only after the client has processed the tracker's next update.
                while (cursors.Count != 1 && watch.Elapsed < TimeSpan.FromSeconds(5))
                {
                    Thread.Sleep(20);
                    client = client.Update("127.0.0.1", port, false, false, false, true, out cursors, out _, out _, out _, out _, out _, out _, out _, out _, out _);
                }
                Assert.Equal(new[] { 3 }, cursors.Select(c => c.Session_ID).ToArray());
            }
            finally
            {
                tracker.Dispose();
                client.Dispose();
            }
        }

        [Fact]
        public void ThreeDPointsMapTheirZAxisToo()
        {
            // TUIO coordinates run from 0 to 1 on every axis, the patch's from -1 to 1.
            _VL_IO_TUIO_.IO.TUIO._Operations_.FromTUIOPoint__3D(new Vector3(0.5f, 0.25f, 0.75f), new Vector3(-1), new Vector3(1), out var fromTuio);
            // Each axis maps linearly from 0..1 onto -1..1: 0.5 goes to 0, 0.25 to -1 + 0.25 * 2 =
            // -0.5, and 0.75 to 0.5.
            Assert.Equal(new Vector3(0, -0.5f, 0.5f), fromTuio);

            _VL_IO_TUIO_.IO.TUIO._Operations_.ToTUIOPoint__3D(new Vector3(0, -0.5f, 0.5f), new Vector3(-1), new Vector3(1), out var toTuio);
            // The inverse mapping brings the same point back to its TUIO coordinates.
            Assert.Equal(new Vector3(0.5f, 0.25f, 0.75f), toTuio);
        }
    }
}
