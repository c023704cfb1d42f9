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
    /// Starts the editor ONCE per test class as Program.Main does (SessionManager on an STA thread) with a copy of AddAndCount.vl
    /// (a second SessionManager in the same process does not initialize), runs each test's job on its UI thread, exits it at the end.
    /// The jobs reach the editor through its own classes.
    /// </summary>
    public sealed class EditorHost : IDisposable
    {
        public const string DocumentFile = "AddAndCount.vl";

        readonly Thread thread;
        readonly StringWriter console = new StringWriter();
        readonly TextWriter previousOut = Console.Out;
        readonly TaskCompletionSource<bool> initialized = new TaskCompletionSource<bool>();
        Exception failure;
        internal SessionManager SessionManager;
        internal VLSession Session;
        SynchronizationContext uiContext;
        public readonly string Document;

        public EditorHost()
        {
            var folder = Path.Combine(Path.GetTempPath(), "EditorJobs.Tests", Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            Document = Path.Combine(folder, DocumentFile);
            File.Copy(Path.Combine(Path.GetDirectoryName(typeof(EditorHost).Assembly.Location), DocumentFile), Document);
            // No version check online; everything the editor writes goes to the folder.
            var settings = Path.Combine(folder, "settings.xml");
            File.WriteAllText(settings, "<Settings><Setting Name=\"CheckVersionOnStartup\">False</Setting></Settings>");
            var args = new[] { "--settings", settings, "--layout", Path.Combine(folder, "layout.xml"),
                "--user-packages-folder", Path.Combine(folder, "Packages"), "--allowmultiple", "--noextensions", Document };
            Console.SetOut(console);
            thread = new Thread(() =>
            {
                try
                {
                    Application.EnableVisualStyles();
                    Application.SetCompatibleTextRenderingDefault(defaultValue: false);
                    using var sessionManager = new SessionManager(args);
                    sessionManager.OnInitialized += (s, e) =>
                    {
                        SessionManager = sessionManager;
                        Session = e.session;
                        uiContext = SynchronizationContext.Current;
                        initialized.TrySetResult(true);
                        return Task.CompletedTask;
                    };
                    sessionManager.Run();
                }
                catch (Exception ex)
                {
                    failure = ex;
                    initialized.TrySetException(ex);
                }
            });
            thread.SetApartmentState(ApartmentState.STA);
            thread.Start();
        }

        /// <summary>Runs the job on the editor's UI thread and waits for it.</summary>
        public void Run(Func<EditorHost, Task> job)
        {
            Assert.True(initialized.Task.Wait(TimeSpan.FromSeconds(90)), $"the editor did not start: {failure} {console}");
            var done = new TaskCompletionSource<bool>();
            uiContext.Post(async _ =>
            {
                try
                {
                    await job(this);
                    done.TrySetResult(true);
                }
                catch (Exception ex)
                {
                    done.TrySetException(ex);
                }
            }, null);
            if (!done.Task.Wait(TimeSpan.FromSeconds(90)))
                throw new TimeoutException("the job did not end; console: " + console);
        }

        public void Dispose()
        {
            if (uiContext != null)
                uiContext.Post(_ => SessionManager.ExitThread(), null);
            thread.Join(TimeSpan.FromSeconds(60));
            Console.SetOut(previousOut);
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

        /// <summary>What the editor wrote to the console (reported errors) and the session's compile state, for failure messages.</summary>
        internal string Output => console.ToString() + " " + State();

        /// <summary>No compilation runs or waits: every update the last edits started has been handed on to the views.</summary>
        internal bool Settled => CompilationTask() == null && Member(Session, "FNextCompilationTask") == null;

        /// <summary>The running compilation's task state, whether another one is queued, whether the session is idle.</summary>
        string State()
        {
            var task = CompilationTask();
            return $"[cur={(task == null ? "none" : task.Status.ToString())} next={Member(Session, "FNextCompilationTask") != null} idle={Member(Session, "IsIdle")} sem={Member(Member(Session, "workonRuntimesSemaphore"), "CurrentCount")} ]";
        }

        /// <summary>The session's running compilation, null when none runs.</summary>
        Task CompilationTask()
        {
            var cur = Member(Session, "FCurrentCompilationTask");
            return cur?.GetType().GetField("Item3")?.GetValue(cur) as Task;
        }

        /// <summary>A field or property of the object or its bases, public or not ("?" when there is none).</summary>
        static object Member(object o, string name)
        {
            var bf = BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public;
            for (var t = o?.GetType(); t != null; t = t.BaseType)
            {
                var f = t.GetField(name, bf);
                if (f != null)
                    return f.GetValue(o);
                var p = t.GetProperty(name, bf);
                if (p != null)
                    return p.GetValue(o);
            }
            return "?";
        }

        internal CanvasView TheCanvasView() => SessionManager.EditorControl.CanvasViews.Single();

        /// <summary>A mouse event on the canvas control, as WinForms hands it on (device pixels), for a point in world space.</summary>
        internal static void Mouse(CanvasView view, string what, PointF world, MouseButtons button = MouseButtons.Left, int clicks = 1)
        {
            // The canvas takes at most one move per frame (1/60 s) and drops the others: a pointer takes that long to travel.
            if (what == "MouseMove")
                Thread.Sleep(20);
            var p = view.ToViewSpace(new System.Drawing.PointF(world.X, world.Y));
            var args = new MouseEventArgs(button, clicks, (int)Math.Round(p.X), (int)Math.Round(p.Y), 0);
            typeof(Control).GetMethod("On" + what, BindingFlags.Instance | BindingFlags.NonPublic, null, new[] { typeof(MouseEventArgs) }, null)
                .Invoke(view.GraphEditor, new object[] { args });
        }

        internal static void Click(CanvasView view, PointF world, MouseButtons button = MouseButtons.Left)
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
