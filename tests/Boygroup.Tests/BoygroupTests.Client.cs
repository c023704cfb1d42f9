using System;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using VL.Applications;
using VL.Core.Boygrouping;
using VL.Lang.Symbols;
using VL.Model;
using VL.UI.Forms;
using Xunit;

namespace Boygroup.Tests
{
    public partial class BoygroupTests
    {
        /// <summary>
        /// fenrolio as Program.Main runs it, in an AppDomain of its own (one SessionManager per domain, as per process): the
        /// server edits and saves through its session as the editor does; the client reports what it shows.
        /// </summary>
        public sealed class Fenrolio : MarshalByRefObject
        {
            Thread thread;
            Exception failure;
            bool ended;

            public override object InitializeLifetimeService() => null;

            public void Start(string[] args)
            {
                thread = new Thread(() =>
                {
                    try
                    {
                        // fenrolio.exe is the domain's entry assembly, as in its own process (the package provider reads it).
                        AppDomain.CurrentDomain.ExecuteAssembly(typeof(Program).Assembly.Location, args);
                    }
                    catch (Exception e)
                    {
                        failure = e;
                    }
                    ended = true;
                });
                thread.SetApartmentState(ApartmentState.STA);
                thread.Start();
            }

            static VLSession Session => SessionManager.Instance.Session;

            static bool IsStarted()
            {
                try
                {
                    return Session.SynchronizationContext != null;
                }
                catch (InvalidOperationException)
                {
                    return false;
                }
            }

            public bool IsServing()
            {
                if (failure != null)
                    throw new Exception(failure.ToString());
                try
                {
                    return Session.Services.GetService<IBoygroupServerStatusProvider>()?.ConnectedClients.Length == 1;
                }
                catch (InvalidOperationException)
                {
                    return false;
                }
            }

            /// <summary>The server's Counter pad gets the comment; with save, the document is saved then.</summary>
            public void Edit(string document, string comment, bool save) => OnSessionThread(Session, async () =>
            {
                var pad = Session.CurrentSolution.DocumentMap[document].GetDescendents().OfType<Pad>().First(p => p.Name == "Counter");
                var edited = await Session.UpdateAsync(pad.WithComment(comment).Solution);
                if (save)
                    await Session.UpdateAsync(Session.Save(edited.DocumentMap[document]).Solution);
                return true;
            }).Wait();

            /// <summary>The client's document of the server's file: its Counter pad's comment, whether it is saved, the canvas its window shows.</summary>
            public string Shows(string document) => failure?.ToString() ?? (!IsStarted() ? "not started" : OnSessionThread(Session, async () =>
            {
                if (!Session.CurrentSolution.DocumentMap.TryGetValue(document, out var doc))
                    return "no document";
                var window = SessionManager.Instance.EditorControl.CanvasWindows.FirstOrDefault(w => w.ViewModel.Document == document);
                var comment = doc.GetDescendents().OfType<Pad>().First(p => p.Name == "Counter").Comment;
                return $"comment={comment} saved={doc.IsSaved} canvas={window?.CanvasView?.Canvas.Identity}";
            }).Result);

            public void Exit()
            {
                // (A start that has not come so far is waited for.)
                for (var i = 0; i < 600 && !ended && !IsStarted(); i++)
                    Thread.Sleep(50);
                if (!ended && IsStarted())
                    Session.SynchronizationContext.Post(_ => SessionManager.Instance.ExitThread(), null);
                // (Thread.Join across domains crashes Mono.)
                for (var i = 0; i < 600 && !ended; i++)
                    Thread.Sleep(50);
            }
        }

        static Fenrolio StartInDomain(string name, string[] args)
        {
            var domain = AppDomain.CreateDomain(name, null, new AppDomainSetup
            {
                ApplicationBase = Path.GetDirectoryName(typeof(BoygroupTests).Assembly.Location),
                ConfigurationFile = typeof(BoygroupTests).Assembly.Location + ".config",
            });
            var fenrolio = (Fenrolio)domain.CreateInstanceAndUnwrap(typeof(Fenrolio).Assembly.FullName, typeof(Fenrolio).FullName);
            fenrolio.Start(args);
            return fenrolio;
        }

        /// <summary>
        /// A client (fenrolio --client) shows the server's document unchanged, follows an edit, a save and an edit
        /// after the save, in the same canvas window, and is unchanged after the server's save as the server is.
        /// </summary>
        [Fact]
        public void AClientFollowsTheServersEditsAndSaves()
        {
            var folder = NewFolder();
            var document = Path.Combine(folder, DocumentFile);
            File.Copy(Path.Combine(Path.GetDirectoryName(typeof(BoygroupTests).Assembly.Location), DocumentFile), document);
            var port = FreePort();
            var server = StartInDomain("server", EditorArgs(folder).Concat(new[] { "--server", "--binding-address", "127.0.0.1:" + port,
                "--working-directory", folder, document }).ToArray());
            var clientFolder = NewFolder();
            Fenrolio client = null;
            try
            {
                client = StartInDomain("client", EditorArgs(clientFolder).Concat(new[] { "--client", "--server-address", "127.0.0.1:" + port,
                    "--working-directory", clientFolder }).ToArray());
                WaitUntil(() => server.IsServing(), "the client's join", seconds: 180);
                var shown = Share + DocumentFile;
                string Shows() => client.Shows(shown);
                WaitUntil(() => Shows().Contains("canvas=") && !Shows().EndsWith("canvas="), "the client's window: " + Shows(), seconds: 120);
                Assert.Contains("saved=True", Shows());
                var canvas = Shows().Split(' ').Last();

                server.Edit(document, "first edit", save: false);
                WaitUntil(() => Shows().StartsWith("comment=first edit"), "the first edit: " + Shows());
                Assert.Equal($"comment=first edit saved=False {canvas}", Shows());

                server.Edit(document, "saved edit", save: true);
                WaitUntil(() => Shows().StartsWith("comment=saved edit saved=True"), "the save: " + Shows());

                server.Edit(document, "second edit", save: false);
                WaitUntil(() => Shows().StartsWith("comment=second edit"), "the second edit: " + Shows());
                Thread.Sleep(1000);
                Assert.Equal($"comment=second edit saved=False {canvas}", Shows());
            }
            finally
            {
                client?.Exit();
                server.Exit();
            }
        }
    }
}
