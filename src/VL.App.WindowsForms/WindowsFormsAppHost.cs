using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using VL.Core;
using VL.Lib.Animation;

namespace VL.App.WindowsForms
{
    /// <summary>
    /// Runs an exported application on a Windows Forms main loop. Run sets up the host (current on
    /// the UI thread, root node context), runs the initializers of the libraries the app builds on,
    /// creates the app once and then, on each tick of the main-loop timer (the frame clock's
    /// DesiredTimeDifference apart), sets the frame time, runs the tasks enqueued to the host,
    /// updates the app (keeping the instance the update returns) and notifies the frame clock.
    /// The loop ends when the app's last window closes or Exit is called; disposing the host
    /// disposes the app.
    /// </summary>
    public class WindowsFormsAppHost : AppHost
    {
        readonly Func<NodeContext, object> create;
        readonly Func<object, object> update;
        readonly Assembly appAssembly;
        readonly string appName;
        readonly FrameClock frameClock = Clocks.FrameClock;
        readonly FrameSynchronizationContext synchronizationContext = new FrameSynchronizationContext();
        readonly Stopwatch stopwatch = new Stopwatch();
        readonly ApplicationContext applicationContext = new ApplicationContext();
        System.Windows.Forms.Timer timer;
        Form mainForm;
        object instance;
        volatile bool exitRequested;

        public WindowsFormsAppHost(Func<NodeContext, object> create, Func<object, object> update)
            : this(create, update, create?.Method.Module.Assembly)
        {
        }

        protected WindowsFormsAppHost(Func<NodeContext, object> create, Func<object, object> update, Assembly appAssembly, string appName = null)
        {
            this.create = create ?? throw new ArgumentNullException(nameof(create));
            this.update = update ?? throw new ArgumentNullException(nameof(update));
            this.appAssembly = appAssembly;
            this.appName = appName;
        }

        /// <summary>
        /// The app instance (the one the last update returned).
        /// </summary>
        public object Instance => instance;

        public override IVLObject App => instance as IVLObject;

        /// <summary>
        /// Work posted here runs on the main loop at the start of the next frame.
        /// </summary>
        public override SynchronizationContext SynchronizationContext => synchronizationContext;

        /// <summary>
        /// Runs the app until its last window closes or Exit is called.
        /// </summary>
        public void Run()
        {
            using (MakeCurrent())
            {
                InitializeLibraries();

                stopwatch.Start();
                frameClock.SetFrameTime(stopwatch.Elapsed);
                instance = create(RootContext);

                timer = new System.Windows.Forms.Timer() { Interval = IntervalOf(frameClock.DesiredTimeDifference) };
                timer.Tick += (s, e) => Step();
                timer.Start();
                try
                {
                    Application.Run(applicationContext);
                }
                finally
                {
                    timer.Stop();
                }
            }
        }

        /// <summary>
        /// Ends the main loop at its next tick (may be called from any thread).
        /// </summary>
        public void Exit() => exitRequested = true;

        void Step()
        {
            if (exitRequested)
            {
                applicationContext.ExitThread();
                return;
            }

            frameClock.SetFrameTime(stopwatch.Elapsed);
            synchronizationContext.RunEnqueuedTasks();
            instance = update(instance);
            frameClock.NotifyFrameFinished();

            timer.Interval = IntervalOf(frameClock.DesiredTimeDifference);

            // An app that opens no window of its own gets the host's window, so there is one to close.
            if (Application.OpenForms.Count == 0)
            {
                if (mainForm is null)
                    ShowMainForm();
                else
                    applicationContext.ExitThread();
            }
        }

        void ShowMainForm()
        {
            mainForm = new Form() { Text = appName ?? instance?.GetType().Name ?? "App", ClientSize = new System.Drawing.Size(400, 300) };
            mainForm.Show();
        }

        static int IntervalOf(double desiredTimeDifference) => Math.Max(1, (int)Math.Round(desiredTimeDifference * 1000));

        /// <summary>
        /// Runs the initializers ([assembly: AssemblyInitializer]) of the app's assembly and of the
        /// libraries it references, referenced ones first.
        /// </summary>
        void InitializeLibraries()
        {
            if (appAssembly is null)
                return;
            foreach (var assembly in ReferencedLibraries(appAssembly))
                InitializeAssembly(assembly);
        }

        static IEnumerable<Assembly> ReferencedLibraries(Assembly root)
        {
            var visited = new HashSet<string>();
            var result = new List<Assembly>();
            void Visit(Assembly assembly)
            {
                if (!visited.Add(assembly.FullName) || assembly.GlobalAssemblyCache)
                    return;
                foreach (var name in assembly.GetReferencedAssemblies())
                {
                    Assembly reference;
                    try
                    {
                        reference = Assembly.Load(name);
                    }
                    catch (Exception)
                    {
                        continue;
                    }
                    Visit(reference);
                }
                result.Add(assembly);
            }
            Visit(root);
            return result;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                using (MakeCurrent())
                    (instance as IDisposable)?.Dispose();
                instance = null;
                timer?.Dispose();
                mainForm?.Dispose();
                applicationContext.Dispose();
            }
            base.Dispose(disposing);
        }

        sealed class FrameSynchronizationContext : SynchronizationContext
        {
            readonly System.Collections.Concurrent.ConcurrentQueue<(SendOrPostCallback, object)> tasks = new System.Collections.Concurrent.ConcurrentQueue<(SendOrPostCallback, object)>();

            public override void Post(SendOrPostCallback d, object state) => tasks.Enqueue((d, state));

            public override SynchronizationContext CreateCopy() => this;

            /// <summary>
            /// Runs the tasks enqueued so far; tasks they enqueue run in the next frame.
            /// </summary>
            public void RunEnqueuedTasks()
            {
                for (var count = tasks.Count; count > 0 && tasks.TryDequeue(out var task); count--)
                    task.Item1(task.Item2);
            }
        }
    }
}
