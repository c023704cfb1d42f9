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
            var console = new StringWriter();
            var previousOut = Console.Out;
            Console.SetOut(console);

            var thread = new Thread(() =>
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
                            await runtime.CompletedFrames.Take(3);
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
                            sessionManager.ExitThread();
                        }
                    };
                    sessionManager.Run();
                }
                catch (Exception ex)
                {
                    failure ??= ex;
                }
            });
            thread.SetApartmentState(ApartmentState.STA);
            thread.Start();
            var ended = thread.Join(TimeSpan.FromMinutes(3));
            Console.SetOut(previousOut);

            Assert.True(ended, "the editor did not end: " + console);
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
