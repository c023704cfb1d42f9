using System;
using System.IO;
using System.Linq;
using System.Reactive.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using VL.Lang.PublicAPI;
using VL.Lang.Symbols;
using VL.Lang.View;
using VL.Model;
using VL.UI.Forms;
using Xunit;

namespace Start.Tests
{
    /// <summary>
    /// The start job as Program.Main runs it: `fenrolio [options] some.vl` on an STA thread through the editor's own
    /// SessionManager; then the rules of the command line it rests on. (One start per process: the editor binds process-wide
    /// state to its first session, e.g. the Trace listener to its log recorder.)
    /// </summary>
    public class StartTests
    {
        /// <summary>
        /// One STA thread runs every start of this process, one after another, as Program.Main's thread would: under Mono
        /// WinForms posts every WindowsFormsSynchronizationContext to a control of the first thread that made one (a
        /// static), so a start on a second thread would wait for a thread that is gone.
        /// </summary>
        static class StartThread
        {
            static readonly System.Collections.Concurrent.BlockingCollection<Action> work = new();

            static StartThread()
            {
                var thread = new Thread(() =>
                {
                    foreach (var action in work.GetConsumingEnumerable())
                        action();
                }) { IsBackground = true, Name = "Start" };
                thread.SetApartmentState(ApartmentState.STA);
                thread.Start();
            }

            public static bool Run(Action action, TimeSpan timeout)
            {
                using var done = new ManualResetEventSlim();
                work.Add(() =>
                {
                    try { action(); }
                    finally { done.Set(); }
                });
                return done.Wait(timeout);
            }
        }

        const string DocumentFile = "AddAndCount.vl";

        sealed class Start
        {
            public Exception Failure;
            public bool Initialized, MainFormVisible, ExceptionReported;
            public string[] RootDocuments, CanvasWindowDocuments, ShownCanvasNodes;
            public RunMode RunMode;
            public object Counter, Sum;
            // The Counter pad's live values in the editor (frame by frame) and the runtime's Counter at the start of each frame.
            public object[] LiveCounter, CounterAtFrameStart;
            public Exception LiveFailure;
        }

        static string NewFolder()
        {
            var folder = Path.Combine(Path.GetTempPath(), "Start.Tests", Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            // No version check online.
            File.WriteAllText(Path.Combine(folder, "settings.xml"), "<Settings><Setting Name=\"CheckVersionOnStartup\">False</Setting></Settings>");
            return folder;
        }

        // Everything the start writes goes to the folder.
        static string[] Args(string folder, params string[] files) =>
            new[] { "--settings", Path.Combine(folder, "settings.xml"), "--layout", Path.Combine(folder, "layout.xml"),
                "--user-packages-folder", Path.Combine(folder, "Packages"), "--allowmultiple", "--noextensions" }.Concat(files).ToArray();

        /// <summary>
        /// Runs the editor with the arguments until it is initialized; records what it shows, lets the user runtime
        /// step (when there is an entry point) and exits the editor's thread as closing its main window does.
        /// </summary>
        static Start Run(string[] args)
        {
            var start = new Start();

            var ended = StartThread.Run(() =>
            {
                try
                {
                    // As Program.Main
                    Application.EnableVisualStyles();
                    Application.SetCompatibleTextRenderingDefault(defaultValue: false);

                    using var sessionManager = new SessionManager(args);
                    sessionManager.OnInitialized += async (s, e) =>
                    {
                        try
                        {
                            start.Initialized = true;
                            var session = e.session;
                            start.RootDocuments = session.RootDocuments.Select(d => d.FilePath).ToArray();
                            start.MainFormVisible = sessionManager.MainForm.Visible;
                            var editor = sessionManager.EditorControl;
                            start.CanvasWindowDocuments = editor.CanvasWindows.Select(w => w.ViewModel.Document).ToArray();
                            start.ShownCanvasNodes = editor.CanvasViews.SelectMany(v => v.Canvas.Nodes).Select(n => n.Name.ToString()).ToArray();

                            var runtime = session.UserRuntime;
                            start.RunMode = runtime.Mode;
                            if (start.RootDocuments.Length > 0)
                            {
                                // The user runtime steps the document's entry point (Counter += 1, Sum = 2.5 + 4.5 each frame).
                                await runtime.CompletedFrames.Take(3);
                                var instance = runtime.ImplicitEntryPointInstances.Single();
                                start.Counter = instance.App.ReadProperty("Counter");
                                start.Sum = instance.App.ReadProperty("Sum");

                                // The Counter pad's live value as the editor listens to it (the pad view's live element, as
                                // its tooltip does): the value the pad held in a frame (read at the frame's start, before the
                                // + wrote one more). The values come once the canvas window's debug mode is compiled and swapped in.
                                var padView = editor.CanvasViews.SelectMany(v => v.ModelToViewMap.Values).OfType<PadView>().Single(p => p.Pad.Slot?.Name == "Counter");
                                // (CreateLiveElement, as ShowTooltip calls it; by reflection: its result type is VL.Lang's own.)
                                var live = (ILiveElement)typeof(ElementView).GetMethod("CreateLiveElement", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic)
                                    .Invoke(padView, new object[] { SymbolRendering.ElementPart.Undecided });
                                object counterAtFrameStart = null;
                                using (runtime.StartedFrames.Subscribe(_ => counterAtFrameStart = runtime.ImplicitEntryPointInstances.Single().App.ReadProperty("Counter")))
                                {
                                    try
                                    {
                                        var frames = await live.DataStream.Select(v => new[] { v, counterAtFrameStart }).Take(3).ToList().Timeout(TimeSpan.FromSeconds(30));
                                        start.LiveCounter = frames.Select(f => f[0]).ToArray();
                                        start.CounterAtFrameStart = frames.Select(f => f[1]).ToArray();
                                    }
                                    catch (TimeoutException ex)
                                    {
                                        start.LiveFailure = ex;
                                    }
                                }
                            }
                            // SessionManager.ReportException shows every exception it reports in the console window.
                            start.ExceptionReported = sessionManager.IsConsoleVisible;
                        }
                        catch (Exception ex)
                        {
                            start.Failure = ex;
                        }
                        finally
                        {
                            sessionManager.ExitThread();
                        }
                    };
                    sessionManager.Run();
                }
                catch (Exception ex)
                {
                    start.Failure ??= ex;
                }
            }, TimeSpan.FromMinutes(2));

            Assert.True(ended, $"the editor did not end (initialized: {start.Initialized}): {start.Failure}");
            Assert.Null(start.Failure);
            Assert.True(start.Initialized);
            Assert.False(start.ExceptionReported);
            Assert.True(start.MainFormVisible);
            return start;
        }

        // One full start per process (see the class): the start with the document, shared by the tests that look at it.
        static readonly Lazy<(string Folder, string Document, Start Start)> DocumentStart = new(() =>
        {
            var folder = NewFolder();
            var document = Path.Combine(folder, DocumentFile);
            File.Copy(Path.Combine(Path.GetDirectoryName(typeof(StartTests).Assembly.Location), DocumentFile), document);
            return (folder, document, Run(Args(folder, document)));
        });

        [Fact]
        public void StartingWithADocumentShowsItsPatchRunsItAndExitsCleanly()
        {
            var (folder, document, start) = DocumentStart.Value;

            Assert.Equal(new[] { document }, start.RootDocuments);
            Assert.Equal(new[] { document }, start.CanvasWindowDocuments);
            // The canvas shows the application's patch: its two + nodes.
            Assert.Equal(new[] { "+", "+" }, start.ShownCanvasNodes);
            Assert.Equal(RunMode.Running, start.RunMode);
            Assert.True((int)start.Counter >= 3);
            Assert.Equal(7f, start.Sum);
            // Exiting wrote the window layout, with the document's canvas window in it (a start with it restores it).
            var layout = File.ReadAllText(Path.Combine(folder, "layout.xml"));
            Assert.Contains("CanvasViewModel", layout);
            Assert.Contains(DocumentFile, layout);
        }

        [Fact]
        public void TheEditorShowsTheLiveValuesOfTheRunningPatch()
        {
            var start = DocumentStart.Value.Start;

            Assert.Null(start.LiveFailure);
            // Frame by frame the Counter pad's live value in the editor is the runtime's Counter of that frame: counting on.
            Assert.Equal(start.CounterAtFrameStart, start.LiveCounter);
            Assert.All(start.LiveCounter, v => Assert.IsType<int>(v));
            Assert.Equal((int)start.LiveCounter[0] + 2, (int)start.LiveCounter[2]);
        }

        [Fact]
        public void TheCommandLineBecomesTheSessionConfiguration()
        {
            var previousDirectory = Environment.CurrentDirectory;
            var folder = NewFolder();
            Environment.CurrentDirectory = folder;
            try
            {
                // A document named relative to the working directory is opened under its full path.
                SessionConfiguration configuration = null;
                StartThread.Run(() =>
                {
                    using var sessionManager = new SessionManager(new[] { "--settings", "s.xml", "--layout", "l.xml", "--allowmultiple", "--stoppedonstartup", "--noextensions", DocumentFile });
                    configuration = sessionManager.Configuration;
                }, TimeSpan.FromMinutes(1));
                Assert.Equal(new[] { Path.Combine(folder, DocumentFile) }, configuration.FilesToOpen);
                Assert.Equal("s.xml", configuration.SettingsFile);
                Assert.Equal("l.xml", configuration.WindowLayoutFile);
                Assert.True(configuration.AllowMultiple);
                Assert.True(configuration.StoppedOnStartup);
                Assert.True(configuration.NoExtensions);

                // A command line that does not parse (an unknown option) starts with the defaults: no document, nothing stopped.
                StartThread.Run(() =>
                {
                    using var sessionManager = new SessionManager(new[] { "--no-such-option", DocumentFile });
                    configuration = sessionManager.Configuration;
                }, TimeSpan.FromMinutes(1));
                Assert.Empty(configuration.FilesToOpen);
                Assert.Null(configuration.SettingsFile);
                Assert.False(configuration.StoppedOnStartup);
            }
            finally
            {
                Environment.CurrentDirectory = previousDirectory;
            }
        }
    }
}
