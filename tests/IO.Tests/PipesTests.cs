/*
 * Tests named pipe server and client nodes in one process. A local Frame function updates both
 * nodes once, and Frames.RunUntil repeats it until both report connected. The first test then
 * writes a string with the write node on the client stream and reads the raw bytes straight from
 * the server stream. The second test disables the client and checks that it stays disconnected.
 * Each test uses a fresh GUID pipe name, so separate runs never share a pipe.
 */
using System;
using System.IO.Pipes;
using System.Text;
using _VL_IO_Pipes_.IO.Pipes;
using VL.Core;
using Xunit;

namespace IO.Tests
{
    public class PipesTests
    {
        [Fact]
        public void StringWrittenByTheClientArrivesAtTheServer()
        {
            using (var host = new TestHost())
            using (host.MakeCurrent())
            {
                host.InitializeAssembly(typeof(NamedPipeClient_C).Assembly);
                var context = NodeContext.Create(host, "L3EMmzJBycQLG1OUIr10yA");
                // A unique name per run, so the client cannot connect to a pipe left over from
                // another run.
                var pipeName = "fenrolio-test-" + Guid.NewGuid().ToString("N");
                var server = NamedPipeServer_C.Create(context.CreateSubContext("Test", "Server"));
                var client = NamedPipeClient_C.Create(context.CreateSubContext("Test", "Client"));
                var writer = WriteStringAsync_P.Create(context.CreateSubContext("Test", "Writer"));
                try
                {
                    // Every Frame call overwrites these streams, so after the connect loop they
                    // hold the streams from the latest frame.
                    NamedPipeServerStream serverStream = null;
                    NamedPipeClientStream clientStream = null;
                    bool serverConnected = false, clientConnected = false;
                    void Frame()
                    {
                        // Mono has no message read mode, which a PipeReader sets: the client only writes
                        // (Out: no reader), the server reports its refused reader on Exception, and the
                        // test reads the pipe's bytes itself.
                        server = server.Update(pipeName, PipeDirection.InOut, 512, true, out serverStream, out _, out _, out serverConnected);
                        client = client.Update(".", pipeName, PipeDirection.Out, 512, 5000, true, out clientStream, out _, out _, out clientConnected);
                    }

                    // Both ends are updated every frame, and the loop ends only on a frame in
                    // which both report connected.
                    Assert.True(Frames.RunUntil(() => { Frame(); return serverConnected && clientConnected; }));

                    // True only for the first writer frame, so the string is written once; later
                    // frames only poll sent.
                    var apply = true;
                    Assert.True(Frames.RunUntil(() =>
                    {
                        Frame();
                        // Frame runs before the writer, so the writer always receives the client
                        // stream from the current frame.
                        writer = writer.Update(clientStream, "through the pipe", apply, out var sent, out _);
                        apply = false;
                        return sent;
                    }));
                    // 64 bytes holds the 16-byte UTF-8 message, and the test expects all of it
                    // from one read.
                    var buffer = new byte[64];
                    // Reads the server stream directly, because no node reads it; Wait(5000)
                    // bounds the test if nothing arrives.
                    var read = serverStream.ReadAsync(buffer, 0, buffer.Length);
                    Assert.True(read.Wait(5000));
                    // read.Result is the byte count, so only the bytes that were received are
                    // decoded.
                    Assert.Equal("through the pipe", Encoding.UTF8.GetString(buffer, 0, read.Result));
                }
                finally
                {
                    ((IDisposable)writer).Dispose();
                    ((IDisposable)client).Dispose();
                    // The server is disposed last, after the writer and the client that connects
                    // to it.
                    server.Dispose();
                }
            }
        }

        [Fact]
        public void DisablingTheClientDisconnectsIt()
        {
            using (var host = new TestHost())
            using (host.MakeCurrent())
            {
                host.InitializeAssembly(typeof(NamedPipeClient_C).Assembly);
                var context = NodeContext.Create(host, "L3EMmzJBycQLG1OUIr10yA");
                var pipeName = "fenrolio-test-" + Guid.NewGuid().ToString("N");
                var server = NamedPipeServer_C.Create(context.CreateSubContext("Test", "Server"));
                var client = NamedPipeClient_C.Create(context.CreateSubContext("Test", "Client"));
                try
                {
                    bool serverConnected = false, clientConnected = false;
                    // clientEnabled is the only input that changes between frames.
                    void Frame(bool clientEnabled)
                    {
                        server = server.Update(pipeName, PipeDirection.InOut, 512, true, out _, out _, out _, out serverConnected);
                        client = client.Update(".", pipeName, PipeDirection.Out, 512, 5000, clientEnabled, out _, out _, out _, out clientConnected);
                    }

                    // Both ends must report connected in the same frame before the client is
                    // disabled.
                    Assert.True(Frames.RunUntil(() => { Frame(true); return serverConnected && clientConnected; }));

                    // The frame that disables the client must already report it disconnected.
                    Frame(false);
                    Assert.False(clientConnected);
                    // A second disabled frame checks that the client stays disconnected and does
                    // not reconnect.
                    Frame(false);
                    Assert.False(clientConnected);
                }
                finally
                {
                    ((IDisposable)client).Dispose();
                    server.Dispose();
                }
            }
        }
    }
}
