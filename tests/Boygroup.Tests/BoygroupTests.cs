/*
 * Runs the editor's Program.Main in server mode on a thread of the test process and drives it with
 * a client built from gRPC and MagicOnion pieces. The client checks file serving, joining, run
 * modes, document updates, reconnecting and shutdown. Helpers make a temporary working folder,
 * editor arguments with a settings file, a free loopback port, and a polling wait. Receiver queues
 * every call from the server, and Next takes calls in arrival order until one matches, so the
 * calls it skips are gone for later lookups. OnSessionThread posts work to the session's
 * synchronization context and returns its outcome as a task.
 */
using System;
using System.Collections.Concurrent;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Threading;
using System.Threading.Tasks;
using FENROLIO.Boygroup;
using Grpc.Core;
using Grpc.Net.Client;
using MagicOnion.Client;
using VL.Applications;
using VL.Core;
using VL.Core.Boygrouping;
using VL.Lang.Symbols;
using VL.Model;
using VL.UI.Forms;
using Xunit;

namespace Boygroup.Tests
{
    /// <summary>
    /// `fenrolio --server` as Program.Main starts it (SessionManager, DocumentManager, CreateServerAsync on 127.0.0.1), and a
    /// client made of the program's own client pieces as CreateClientAsync joins them: the server's file system mounted
    /// under \\127.0.0.1\boygroup\ in a VirtualFileSystem, and the BoygroupHub with a receiver of the server's commands.
    /// </summary>
    public partial class BoygroupTests
    {
        /// <summary>
        /// The document is copied from the test assembly's folder into each working folder and
        /// reached on the share as Share + DocumentFile.
        /// </summary>
        const string DocumentFile = "AddAndCount.vl";
        /// <summary>
        /// This must equal the prefix registered from the parsed server address, whose host is
        /// 127.0.0.1.
        /// </summary>
        const string Share = @"\\127.0.0.1\boygroup\";

        static string NewFolder()
        {
            // Each call makes a GUID-named folder, so every server and client keeps its settings,
            // layout and packages apart.
            var folder = Path.Combine(Path.GetTempPath(), "Boygroup.Tests", Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            return folder;
        }

        static string[] EditorArgs(string folder) => new[] { "--settings", WriteSettings(folder), "--layout", Path.Combine(folder, "layout.xml"),
            "--user-packages-folder", Path.Combine(folder, "Packages"), "--allowmultiple", "--noextensions", "--no-splash" };

        static string WriteSettings(string folder)
        {
            // No version check online.
            var settings = Path.Combine(folder, "settings.xml");
            File.WriteAllText(settings, "<Settings><Setting Name=\"CheckVersionOnStartup\">False</Setting></Settings>");
            return settings;
        }

        static int FreePort()
        {
            // Port 0 lets the OS choose a free loopback port, which is read back before the
            // listener is released.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            var port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }

        /// <summary>
        /// Polls every 50 ms until the condition holds or the deadline passes. An exception from
        /// the condition propagates unchanged, which is how the server wait surfaces a failed
        /// start.
        /// </summary>
        static void WaitUntil(Func<bool> condition, string what, int seconds = 60)
        {
            var end = DateTime.UtcNow.AddSeconds(seconds);
            while (!condition())
            {
                if (DateTime.UtcNow > end)
                    throw new TimeoutException("waited in vain for " + what);
                Thread.Sleep(50);
            }
        }

        static string ReadShared(string file)
        {
            // FileShare.ReadWrite allows reading the log while the server still holds it open for
            // writing.
            using var reader = new StreamReader(new FileStream(file, FileMode.Open, FileAccess.Read, FileShare.ReadWrite));
            return reader.ReadToEnd();
        }

        static string Md5(byte[] bytes)
        {
            using var md5 = MD5.Create();
            // Gives uppercase hex without dashes: the bytes 0x0A 0xFF become "0AFF". The tests
            // compare this with the hashes the server sends.
            return BitConverter.ToString(md5.ComputeHash(bytes)).Replace("-", "");
        }

        /// <summary>What the server sends a joined client (IBoygroupClient as BoygroupClient receives it).</summary>
        public sealed class Receiver : IBoygroupClient
        {
            /// <summary>
            /// A thread-safe queue, so hub callbacks can add calls from any thread while Next takes
            /// them in order.
            /// </summary>
            readonly BlockingCollection<object> calls = new();

            public void OnStart() => calls.Add(nameof(OnStart));
            public void OnStop() => calls.Add(nameof(OnStop));
            public void OnPause() => calls.Add(nameof(OnPause));
            public void OnStep() => calls.Add(nameof(OnStep));
            public void OnShutdown() => calls.Add(nameof(OnShutdown));
            /// <summary>
            /// Commands are queued as their method names, and updates and pad events as the objects
            /// themselves, so the type argument of Next selects the kind of call.
            /// </summary>
            public void OnDocumentsUpdated(ModelUpdate modelUpdate) => calls.Add(modelUpdate);
            public void OnPadPressedOrBanged(PadEvent padEvent) => calls.Add(padEvent);

            /// <summary>The next call that matches (others are skipped).</summary>
            public T Next<T>(Func<T, bool> match = null, int seconds = 30)
            {
                var end = DateTime.UtcNow.AddSeconds(seconds);
                // Each take waits for the time left, clamped at zero. Past the deadline, TryTake
                // still returns a call already queued and gives false only when the queue is
                // empty.
                while (calls.TryTake(out var call, end - DateTime.UtcNow < TimeSpan.Zero ? TimeSpan.Zero : end - DateTime.UtcNow))
                {
                    // Calls of another type, or calls the match rejects, are dropped. For example,
                    // an OnStart queued before an OnPause is lost to Expect("OnPause").
                    if (call is T t && (match is null || match(t)))
                        return t;
                }
                throw new TimeoutException($"no {typeof(T).Name} call arrived");
            }

            public void Expect(string command) => Next<string>(c => c == command);
        }

        /// <summary>Runs on the session's thread (where the editor edits, saves and switches run modes).</summary>
        static Task<T> OnSessionThread<T>(VLSession session, Func<Task<T>> action)
        {
            // RunContinuationsAsynchronously keeps the awaiting test's continuation off the
            // session thread that sets the result.
            var result = new TaskCompletionSource<T>(TaskCreationOptions.RunContinuationsAsynchronously);
            // The async lambda runs as a posted callback, so its exceptions are caught here and
            // put on the task, not thrown on the session thread.
            session.SynchronizationContext.Post(async _ =>
            {
                try
                {
                    result.SetResult(await action());
                }
                catch (Exception e)
                {
                    result.SetException(e);
                }
            }, null);
            return result.Task;
        }

        [Fact]
        public async Task AClientJoinsTheServerReadsItsFilesFollowsItAndReconnects()
        {
            var folder = NewFolder();
            var document = Path.Combine(folder, DocumentFile);
            File.Copy(Path.Combine(Path.GetDirectoryName(typeof(BoygroupTests).Assembly.Location), DocumentFile), document);
            // Writes a file in the parent of the working folder, used below to check that a path
            // leaving the working directory is refused.
            File.WriteAllText(Path.Combine(Path.GetDirectoryName(folder), "outside.txt"), "not served");
            var port = FreePort();
            var args = EditorArgs(folder).Concat(new[] { "--server", "--binding-address", "127.0.0.1:" + port, "--working-directory", folder, "--log", "--enable-boygroup-logging", document }).ToArray();

            // The server: fenrolio as Program.Main runs it, on an STA thread of its own.
            Exception failure = null;
            var server = new Thread(() =>
            {
                try
                {
                    Program.Main(args);
                }
                catch (Exception e)
                {
                    failure = e;
                }
            });
            server.SetApartmentState(ApartmentState.STA);
            server.Start();

            SessionManager sessionManager = null;
            IBoygroupServerStatusProvider status = null;
            // The server counts as ready once its session has the status service and its user
            // runtime is running. InvalidOperationException, raised while no session exists yet,
            // means not ready. A failure on the server thread is rethrown.
            WaitUntil(() =>
            {
                if (failure != null)
                    throw failure;
                try
                {
                    sessionManager = SessionManager.Instance;
                    status = sessionManager.Session.Services.GetService<IBoygroupServerStatusProvider>();
                    return status != null && sessionManager.Session.UserRuntime?.Mode == RunMode.Running;
                }
                catch (InvalidOperationException)
                {
                    return false;
                }
            }, "the server", seconds: 120);
            var session = sessionManager.Session;

            try
            {
                // The client's pieces, as CreateClientAsync makes them.
                var serverAddress = BoygroupUtils.ParseServerAddress("127.0.0.1:" + port);
                using var channel = GrpcChannel.ForAddress(serverAddress, new GrpcChannelOptions());
                var fileSystemService = MagicOnionClient.Create<IFileSystemService>(channel);
                var vfs = new VirtualFileSystem();
                vfs.RegisterFileSystem(@"\\" + serverAddress.Host + @"\boygroup\", NewFolder(), new BoygroupFileSystem(fileSystemService));

                // Files of the server's working directory, read through the share.
                var bytes = File.ReadAllBytes(document);
                using (var stream = await vfs.OpenReadOrNullAsync(Share + DocumentFile))
                {
                    var read = new MemoryStream();
                    stream.CopyTo(read);
                    Assert.Equal(bytes, read.ToArray());
                }
                // A missing file comes back as null through the share instead of throwing.
                Assert.Null(await vfs.OpenReadOrNullAsync(Share + "Missing.vl"));
                Assert.Equal(Md5(bytes), await fileSystemService.GetHashCodeAsync(DocumentFile));
                // The hash service answers with an empty string for a missing file, while an
                // existing file's hash equals Md5 of its bytes.
                Assert.Equal("", await fileSystemService.GetHashCodeAsync("Missing.vl"));
                // Nothing outside the working directory is served.
                var refused = await Assert.ThrowsAsync<RpcException>(async () => await fileSystemService.GetHashCodeAsync("../outside.txt"));
                Assert.Contains("outside of working directory", refused.Status.Detail);

                // Joining: the hub first sends the documents of the working directory, then the client is listed.
                var receiver = new Receiver();
                // Connecting alone already brings the initial ModelUpdate; the client is listed
                // only after JoinAsync.
                var hub = await StreamingHubClient.ConnectAsync<IBoygroupHub, IBoygroupClient>(channel, receiver);
                var initial = receiver.Next<ModelUpdate>();
                // Single holds because the working directory has one document, the copied root.
                var state = Assert.Single(initial.ChangedDocuments);
                Assert.Equal(DocumentFile, state.FilePath);
                Assert.True(Md5(bytes) == state.Hash, "initial hash");
                Assert.True(state.IsRoot);
                await hub.JoinAsync("client-1", "1.0");
                WaitUntil(() => status.ConnectedClients.Length == 1, "the join");
                var joined = status.ConnectedClients[0];
                Assert.Equal("client-1", joined.Name);
                Assert.Contains("127.0.0.1", joined.Address);
                // The server logs it (--log --enable-boygroup-logging: the session's log file).
                var log = new DirectoryInfo(VLSession.UserDocumentFolder).GetFiles("fenrolio_*.log").OrderBy(f => f.LastWriteTimeUtc).Last().FullName;
                // The newest matching log in the user document folder is taken as this server's
                // log. It is polled with a shared read until it holds the join entry for the
                // client's id.
                WaitUntil(() => ReadShared(log).Contains("IBoygroupHub.JoinAsync called by " + joined.Id), "the join in the log " + log);

                // Run modes of the server's user runtime go to the client.
                await OnSessionThread(session, async () => session.UserRuntime.SwitchMode(RunMode.Paused));
                // Expect skips other queued calls, so only OnPause arriving before OnStart is
                // checked.
                receiver.Expect(nameof(IBoygroupClient.OnPause));
                await OnSessionThread(session, async () => session.UserRuntime.SwitchMode(RunMode.Running));
                receiver.Expect(nameof(IBoygroupClient.OnStart));

                // A change of the document goes to the client as diffs against the file it read.
                await OnSessionThread(session, async () =>
                {
                    var pad = session.CurrentSolution.DocumentMap[document].GetDescendents().OfType<Pad>().First(p => p.Name == "Counter");
                    return await session.UpdateAsync(pad.WithComment("changed on the server").Solution);
                });
                // The first update with diffs is the edit. Its Hash is still the baseline the
                // client read, the original file.
                var changed = receiver.Next<ModelUpdate>(u => u.ChangedDocuments.Any(d => d.Diffs.Length > 0)).ChangedDocuments.Single();
                Assert.True(Md5(bytes) == changed.Hash, "hash of the changed document's baseline");
                Assert.Contains(changed.Diffs, d => d.NewElementAsXml?.Contains("changed on the server") == true);

                // Once saved, the file is the new baseline: its hash.
                await OnSessionThread(session, async () =>
                {
                    var saved = session.Save(session.CurrentSolution.DocumentMap[document]);
                    return await session.UpdateAsync(saved.Solution);
                });
                // The update whose hash differs from the original carries the hash of the saved
                // file, read back from disk.
                var savedState = receiver.Next<ModelUpdate>(u => u.ChangedDocuments.Any(d => d.Hash != Md5(bytes))).ChangedDocuments.Single();
                Assert.Equal(Md5(File.ReadAllBytes(document)), savedState.Hash);
                // The change is in the baseline now (the file read back, as a client reads it): the saved document's flag
                // does not differ from it.
                Assert.DoesNotContain(savedState.Diffs, d => d.Path.IsEmpty && d.ChangedProperties.Contains("isSaved"));

                // A client that goes away is no longer listed; connecting again joins again.
                await hub.DisposeAsync();
                WaitUntil(() => status.ConnectedClients.IsEmpty, "the leave");
                var receiver2 = new Receiver();
                var hub2 = await StreamingHubClient.ConnectAsync<IBoygroupHub, IBoygroupClient>(channel, receiver2);
                await hub2.JoinAsync("client-1", "1.0");
                WaitUntil(() => status.ConnectedClients.Length == 1, "the second join");
                // AllClients has two entries: the first connection, no longer connected, and the
                // new one under the same name.
                Assert.Equal(2, status.AllClients.Length);

                // The editor exits: the server tells its clients to shut down, their connection ends normally.
                session.SynchronizationContext.Post(_ => sessionManager.ExitThread(), null);
                receiver2.Expect(nameof(IBoygroupClient.OnShutdown));
                Assert.Equal(DisconnectionType.CompletedNormally, (await hub2.WaitForDisconnectAsync()).Type);
            }
            finally
            {
                // If an assertion failed earlier, the server may still be running, so it is told
                // to exit. Join waits at most 30 seconds, and the checks after the finally block
                // report a server that did not end or that failed.
                if (server.IsAlive)
                    session.SynchronizationContext.Post(_ => sessionManager.ExitThread(), null);
                server.Join(TimeSpan.FromSeconds(30));
            }
            Assert.False(server.IsAlive, "the editor did not end");
            Assert.Null(failure);
        }

        [Fact]
        public void AServerRefusesABindingAddressThatIsNoIPAddress()
        {
            var folder = NewFolder();
            var args = EditorArgs(folder).Concat(new[] { "--server", "--binding-address", "localhost:5000" }).ToArray();
            // A host name is rejected before the server starts, and the ArgumentException's
            // message repeats the given address.
            var e = Assert.Throws<ArgumentException>(() => Program.Main(args));
            Assert.Equal("Invalid binding address: localhost:5000", e.Message);
        }
    }
}
