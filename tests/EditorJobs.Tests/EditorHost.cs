using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using VL.Lang.View;
using VL.Model;
using VL.UI.Forms;
using Xunit;

namespace EditorJobs.Tests
{
    /// <summary>
    /// Starts the editor as Program.Main does (SessionManager on an STA thread) with a copy of AddAndCount.vl, runs a job on its UI
    /// thread once it is initialized, then exits it. The job reaches the editor through its own classes.
    /// </summary>
    static class EditorHost
    {
        public const string DocumentFile = "AddAndCount.vl";

        public static string Run(Func<SessionManager, VLSession, string, Task> job)
        {
            var folder = Path.Combine(Path.GetTempPath(), "EditorJobs.Tests", Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            var document = Path.Combine(folder, DocumentFile);
            File.Copy(Path.Combine(Path.GetDirectoryName(typeof(EditorHost).Assembly.Location), DocumentFile), document);
            // No version check online; everything the editor writes goes to the folder.
            var settings = Path.Combine(folder, "settings.xml");
            File.WriteAllText(settings, "<Settings><Setting Name=\"CheckVersionOnStartup\">False</Setting></Settings>");
            var args = new[] { "--settings", settings, "--layout", Path.Combine(folder, "layout.xml"),
                "--user-packages-folder", Path.Combine(folder, "Packages"), "--allowmultiple", "--noextensions", document };

            Exception failure = null;
            var console = new StringWriter();
            var previousOut = Console.Out;
            Console.SetOut(console);
            var initialized = false;
            var thread = new Thread(() =>
            {
                try
                {
                    Application.EnableVisualStyles();
                    Application.SetCompatibleTextRenderingDefault(defaultValue: false);
                    using var sessionManager = new SessionManager(args);
                    sessionManager.OnInitialized += async (s, e) =>
                    {
                        initialized = true;
                        try
                        {
                            await job(sessionManager, e.session, document);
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
            var ended = thread.Join(TimeSpan.FromSeconds(120));
            Console.SetOut(previousOut);
            Assert.True(ended, $"the editor did not end (initialized: {initialized}): {failure} {console}");
            Assert.True(initialized);
            if (failure != null)
                throw new Exception("editing job failed; console: " + console, failure);
            return document;
        }

        /// <summary>Lets the editor's message loop run until the condition holds (or the time is up).</summary>
        public static async Task<bool> Until(Func<bool> condition, int seconds = 20)
        {
            var end = DateTime.Now.AddSeconds(seconds);
            while (!condition())
            {
                if (DateTime.Now > end)
                    return false;
                await Task.Delay(50);
            }
            return true;
        }

        public static CanvasView TheCanvasView(SessionManager sessionManager) => sessionManager.EditorControl.CanvasViews.Single();

        /// <summary>A mouse event on the canvas control, as WinForms hands it on (device pixels), for a point in world space.</summary>
        public static void Mouse(CanvasView view, string what, PointF world, MouseButtons button = MouseButtons.Left, int clicks = 1)
        {
            var p = view.ToViewSpace(new System.Drawing.PointF(world.X, world.Y));
            var args = new MouseEventArgs(button, clicks, (int)Math.Round(p.X), (int)Math.Round(p.Y), 0);
            typeof(Control).GetMethod("On" + what, BindingFlags.Instance | BindingFlags.NonPublic, null, new[] { typeof(MouseEventArgs) }, null)
                .Invoke(view.GraphEditor, new object[] { args });
        }

        public static void Click(CanvasView view, PointF world, MouseButtons button = MouseButtons.Left)
        {
            Mouse(view, "MouseMove", world, MouseButtons.None, 0);
            Mouse(view, "MouseDown", world, button);
            Mouse(view, "MouseUp", world, button);
        }
    }

    struct PointF
    {
        public float X, Y;
        public PointF(float x, float y) { X = x; Y = y; }
    }
}
