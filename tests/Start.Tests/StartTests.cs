using System;
using System.IO;
using System.Linq;
using System.Reactive.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using VL.Lang.Symbols;
using VL.Model;
using VL.UI.Forms;
using Xunit;

namespace Start.Tests
{
    /// <summary>
    /// The start job as Program.Main runs it: `fenrolio [options] some.vl` on an STA thread through the editor's own
    /// SessionManager, then the rules of the command line it rests on.
    /// </summary>
    public class StartTests
    {
        const string DocumentFile = "AddAndCount.vl";

        static string NewFolder()
        {
            var folder = Path.Combine(Path.GetTempPath(), "Start.Tests", Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            return folder;
        }

        static int QueueThread(IntPtr handle)
        {
            var bf = System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.Instance;
            var hwndType = typeof(Form).Assembly.GetType("System.Windows.Forms.Hwnd");
            var hwnd = hwndType.GetMethod("ObjectFromHandle", bf).Invoke(null, new object[] { handle });
            var queue = hwndType.GetProperty("Queue", bf).GetValue(hwnd);
            return ((Thread)queue.GetType().GetProperty("Thread", bf).GetValue(queue)).ManagedThreadId;
        }

        [Fact]
        public void StartingWithADocumentShowsItsPatchRunsItAndExitsCleanly()
        {
            var folder = NewFolder();
            var document = Path.Combine(folder, DocumentFile);
            File.Copy(Path.Combine(Path.GetDirectoryName(typeof(StartTests).Assembly.Location), DocumentFile), document);
            // No version check online; everything the start writes goes to the folder.
            var settings = Path.Combine(folder, "settings.xml");
            File.WriteAllText(settings, "<Settings><Setting Name=\"CheckVersionOnStartup\">False</Setting></Settings>");
            var layout = Path.Combine(folder, "layout.xml");
            var args = new[] { "--settings", settings, "--layout", layout, "--user-packages-folder", Path.Combine(folder, "Packages"),
                "--allowmultiple", "--noextensions", document };

            Exception failure = null;
            bool initialized = false, mainFormVisible = false;
            string[] rootDocuments = null, canvasWindowDocuments = null, shownCanvasNodes = null;
            object counter = null, sum = null;
            RunMode runMode = default;
            string stage = "start";
            var console = new StringWriter();
            var previousOut = Console.Out;
            Console.SetOut(console);

            Thread thread = null;
            thread = new Thread(() =>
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
                            initialized = true;
                            var session = e.session;
                            rootDocuments = session.RootDocuments.Select(d => d.FilePath).ToArray();
                            mainFormVisible = sessionManager.MainForm.Visible;
                            var editor = sessionManager.EditorControl;
                            canvasWindowDocuments = editor.CanvasWindows.Select(w => w.ViewModel.Document).ToArray();
                            shownCanvasNodes = editor.CanvasViews.SelectMany(v => v.Canvas.Nodes).Select(n => n.Name.ToString()).ToArray();

                            // The user runtime steps the document's entry point (Counter += 1 and Sum = 2.5 + 4.5 each frame).
                            var runtime = session.UserRuntime;
                            runMode = runtime.Mode;
                            stage = "frames";
                            await runtime.CompletedFrames.Take(3);
                            stage = "frames done";
                            var instance = runtime.ImplicitEntryPointInstances.Single();
                            counter = instance.App.ReadProperty("Counter");
                            sum = instance.App.ReadProperty("Sum");
                        }
                        catch (Exception ex)
                        {
                            failure = ex;
                        }
                        finally
                        {
                            var mwf = typeof(Application).GetNestedType("MWFThread", System.Reflection.BindingFlags.NonPublic);
                            var cur = mwf.GetProperty("Current", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Static).GetValue(null);
                            var ctx = mwf.GetProperty("Context", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Instance).GetValue(cur);
                            stage = "exit ctx same: " + ReferenceEquals(ctx, sessionManager) + " ctx: " + ctx + " main: " + sessionManager.MainForm + " qthread: " + QueueThread(sessionManager.MainForm.Handle);
                            sessionManager.ExitThread();
                            stage += Environment.StackTrace + " exited on " + Thread.CurrentThread.ManagedThreadId + " of " + thread.ManagedThreadId;
                        }
                    };
                    sessionManager.Run();
                    stage = "run returned";
                }
                catch (Exception ex)
                {
                    failure ??= ex;
                }
            });
            thread.SetApartmentState(ApartmentState.STA);
            thread.Start();
            var ended = thread.Join(TimeSpan.FromSeconds(90));
            Console.SetOut(previousOut);

            Assert.True(ended, $"the editor did not end (initialized: {initialized}, run mode: {runMode}, stage: {stage}): {failure} {console}");
            Assert.Null(failure);
            // SessionManager.ReportException writes every exception it reports to the console.
            Assert.DoesNotContain("Exception", console.ToString());
            Assert.True(initialized);
            Assert.True(mainFormVisible);
            Assert.Equal(new[] { document }, rootDocuments);
            Assert.Equal(new[] { document }, canvasWindowDocuments);
            // The canvas shows the application's patch: its two + nodes.
            Assert.Equal(new[] { "+", "+" }, shownCanvasNodes);
            Assert.Equal(RunMode.Running, runMode);
            Assert.True((int)counter >= 3);
            Assert.Equal(7f, sum);
            // Exiting wrote the window layout: the document's canvas window in it.
            Assert.Contains(DocumentFile, File.ReadAllText(layout));
        }
    }
}
